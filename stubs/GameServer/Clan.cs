// Stand-in of the game's server: one clan, kept in memory.
using System.Numerics;

public class Clan
{
    public int clan_id;
    public string server;
    public string name;
    public string message;
    public int mark_index;
    public int min_level;
    public int member_max_count = 8;
    /// <summary>The guild's pool of diamonds (donations in, mark/expand/rune box out).</summary>
    public int dia;
    public int prev_raid_level;
    public int current_raid_level;
    public BigInteger current_raid_damage;
    /// <summary>When the raid round ends: its levels move to prev_raid_level and damage starts again.</summary>
    public DateTime reset_at;
    /// <summary>mb_no of the members, in joining order.</summary>
    public List<int> members = new List<int>();
    public List<ClanChat> chats = new List<ClanChat>();

    /// <summary>HP of the current raid level.</summary>
    public long RaidHp { get { return 100000L * (current_raid_level + 1); } }

    /// <summary>Adds raid damage; every HP filled is one raid level.</summary>
    public void AddDamage(BigInteger damage)
    {
        current_raid_damage += damage;
        while (current_raid_damage >= RaidHp)
        {
            current_raid_damage -= RaidHp;
            current_raid_level++;
        }
    }

    /// <summary>Ends the weekly raid round once its time has passed.</summary>
    public void CheckReset(DateTime now, IEnumerable<Dictionary<string, string>> memberAccounts)
    {
        while (now >= reset_at)
        {
            prev_raid_level += current_raid_level;
            current_raid_level = 0;
            current_raid_damage = 0;
            foreach (var acc in memberAccounts) acc["clan_damage"] = "0";
            reset_at = reset_at.AddDays(7);
        }
    }
}
