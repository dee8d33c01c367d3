// Stand-in of the game's server: one line of a clan's chat (a message, a donation or a raid's damage).
public class ClanChat
{
    public int chat_id;
    public int mb_no;
    public string nickname;
    public string message;
    public int donate_cash;
    /// <summary>"-1" for a plain line, else the raid damage as a decimal.</summary>
    public string damage = "-1";
}
