// Stand-in of the game's server: clan endpoints (clan/*.php), answered from the clans held in memory.
using System.Numerics;
using System.Text.Json.Nodes;

public class ClanEndpoints
{
    readonly GameServer server;
    readonly AccountStore accounts;
    readonly ClanStore clans;

    public ClanEndpoints(GameServer server, AccountStore accounts, ClanStore clans)
    {
        this.server = server;
        this.accounts = accounts;
        this.clans = clans;
    }

    public void Register(Dictionary<string, GameServer.Endpoint> endpoints)
    {
        endpoints["clan/get.php"] = GameServer.WithAccount(Get);
        endpoints["clan/join.list.php"] = GameServer.WithAccount(JoinList);
        endpoints["clan/join.php"] = GameServer.WithAccount(Join);
        endpoints["clan/found.php"] = GameServer.WithAccount(Found);
        endpoints["clan/invite.php"] = GameServer.WithAccount(Invite);
        endpoints["clan/setting.php"] = Member(Setting, true);
        endpoints["clan/fire.php"] = Member(Fire, true);
        endpoints["clan/mark.change.php"] = Member(MarkChange, false);
        endpoints["clan/expand.php"] = Member(Expand, false);
        endpoints["clan/exit.php"] = Member(Exit, false);
        endpoints["clan/donate.php"] = Member(Donate, false);
        endpoints["clan/buy.rune.php"] = Member(BuyRune, false);
        endpoints["clan/chat.submit.php"] = Member(ChatSubmit, false);
        endpoints["clan/raid.start.php"] = Member(RaidStart, false);
        endpoints["clan/raid.end.php"] = Member(RaidEnd, false);
    }

    delegate Dictionary<string, object> ClanCall(PostForm form, Dictionary<string, string> acc, Clan clan);

    /// <summary>A call of a clan member (of its leader only when leaderOnly).</summary>
    GameServer.Endpoint Member(ClanCall call, bool leaderOnly)
    {
        return GameServer.WithAccount((form, acc) =>
        {
            Clan clan = clans.Of(acc);
            if (clan == null)
                return GameServer.Fail(404, "no clan");
            if (leaderOnly && acc["clan_position"] != ClanStore.LEADER.ToString())
                return GameServer.Fail(403, "leader only");
            return call(form, acc, clan);
        });
    }

    Dictionary<string, object> Get(PostForm form, Dictionary<string, string> acc)
    {
        Clan clan = clans.Of(acc);
        if (clan == null)
            return new Dictionary<string, object> { { "resultCode", 200 }, { "clan_id", -1 } };
        return clans.ToJson(clan, acc, form.Int("prev_chat_id"), server.Now);
    }

    /// <summary>Open clans of this server (min_level -1 = closed) that are not full; the client hides Join below a clan's min_level.</summary>
    Dictionary<string, object> JoinList(PostForm form, Dictionary<string, string> acc)
    {
        var list = clans.All.Values.Where(c => c.server == acc["server"] && c.members.Count < c.member_max_count
            && c.min_level >= 0 && c.clan_id.ToString() != acc["clan_id"]).Take(20);
        return new Dictionary<string, object>
        {
            { "resultCode", 200 }, { "clans", list.Select(c => clans.ToJson(c, null, int.MaxValue, server.Now)).ToList() },
        };
    }

    Dictionary<string, object> Join(PostForm form, Dictionary<string, string> acc)
    {
        Clan clan = clans.Get(form.Int("clan_id", -1));
        if (clan == null || clan.server != acc["server"])
            return GameServer.Fail(404, "no such clan");
        if (clans.Of(acc) != null)
            return GameServer.Fail(409, "already in a clan");
        if (clan.members.Count >= clan.member_max_count)
            return GameServer.Fail(409, "clan is full");
        if (clan.min_level < 0 || int.Parse(acc["level"]) < clan.min_level)
            return GameServer.Fail(403, "level too low");
        clans.Join(clan, acc, 0);
        AccountStore.SetMails(acc, AccountStore.Mails(acc).Where(m => (string)m["type"] != "clan"));
        return Ok(acc, clan);
    }

    Dictionary<string, object> Found(PostForm form, Dictionary<string, string> acc)
    {
        string name = form.Str("name").Trim();
        if (name.Length == 0)
            return GameServer.Fail(400, "no name");
        if (clans.Of(acc) != null)
            return GameServer.Fail(409, "already in a clan");
        if (clans.All.Values.Any(c => c.server == acc["server"] && c.name == name))
            return GameServer.Fail(409, "name taken");
        var reply = SaveEndpoints.Save(form, acc);
        if ((int)reply["resultCode"] != 200)
            return reply;
        Clan clan = clans.Found(acc, name, form.Str("message"), form.Int("min_level"), server.Now);
        reply["clan_id"] = clan.clan_id;
        return reply;
    }

    /// <summary>The invited player must be on this server and in no clan; the invitation waits in the player's mail.</summary>
    Dictionary<string, object> Invite(PostForm form, Dictionary<string, string> acc)
    {
        if (clans.Of(acc) == null)
            return GameServer.Fail(404, "no clan");
        var target = accounts.FindByMbNo(acc["server"], form.Int("target_mb_no", -1));
        if (target == null)
            return GameServer.Fail(404, "no such player");
        if (clans.Of(target) != null)
            return GameServer.Fail(409, "player is in a clan");
        Clan clan = clans.Of(acc);
        var mails = AccountStore.Mails(target).ToList();
        mails.Add(new JsonObject { ["type"] = "clan", ["clan_id"] = clan.clan_id, ["message"] = clan.name + " - " + acc["nickname"] });
        AccountStore.SetMails(target, mails);
        return Ok(acc, clan);
    }

    Dictionary<string, object> Setting(PostForm form, Dictionary<string, string> acc, Clan clan)
    {
        clan.message = form.Str("message");
        clan.min_level = form.Int("min_level");
        return Ok(acc, clan);
    }

    Dictionary<string, object> Fire(PostForm form, Dictionary<string, string> acc, Clan clan)
    {
        var target = accounts.FindByMbNo(acc["server"], form.Int("target_mb_no", -1));
        if (target == null || target == acc || clans.Of(target) != clan)
            return GameServer.Fail(404, "not a member");
        clans.Leave(clan, target);
        return Ok(acc, clan);
    }

    /// <summary>Guild-pool costs arrive as needCash; they come out of the clan's dia, not the player's cash.</summary>
    Dictionary<string, object> PayFromPool(Clan clan, int price, Dictionary<string, string> acc)
    {
        if (price < 0 || clan.dia < price)
            return GameServer.Fail(409, "not enough clan dia");
        clan.dia -= price;
        return Ok(acc, clan);
    }

    Dictionary<string, object> MarkChange(PostForm form, Dictionary<string, string> acc, Clan clan)
    {
        var reply = PayFromPool(clan, form.Int("needCash"), acc);
        if ((int)reply["resultCode"] == 200)
            clan.mark_index = form.Int("mark_index", clan.mark_index);
        return reply;
    }

    /// <summary>Each slot beyond 7 costs 100 more: (member_max_count - 7) * 100.</summary>
    Dictionary<string, object> Expand(PostForm form, Dictionary<string, string> acc, Clan clan)
    {
        var reply = PayFromPool(clan, (clan.member_max_count - 7) * 100, acc);
        if ((int)reply["resultCode"] == 200)
            clan.member_max_count++;
        return reply;
    }

    Dictionary<string, object> Exit(PostForm form, Dictionary<string, string> acc, Clan clan)
    {
        clans.Leave(clan, acc);
        return SaveEndpoints.Ok(acc);
    }

    /// <summary>The player's cash goes into the clan's pool; every 100 is one contribution point.</summary>
    Dictionary<string, object> Donate(PostForm form, Dictionary<string, string> acc, Clan clan)
    {
        int dia = form.Int("needCash");
        var reply = SaveEndpoints.Save(form, acc);
        if ((int)reply["resultCode"] != 200)
            return reply;
        clan.dia += dia;
        acc["clan_point"] = (int.Parse(acc["clan_point"]) + dia / 100).ToString();
        clans.Chat(clan, acc, "", dia, "-1");
        return reply;
    }

    Dictionary<string, object> BuyRune(PostForm form, Dictionary<string, string> acc, Clan clan)
    {
        return PayFromPool(clan, clan.members.Count * 140, acc);
    }

    Dictionary<string, object> ChatSubmit(PostForm form, Dictionary<string, string> acc, Clan clan)
    {
        string message = form.Str("message");
        if (message.Length == 0)
            return GameServer.Fail(400, "empty message");
        clans.Chat(clan, acc, message, 0, form.Str("damage", "-1"));
        return Ok(acc, clan);
    }

    /// <summary>A raid is free once the cooldown is over, else it costs RAID_NEED_DIA of the player's cash.</summary>
    Dictionary<string, object> RaidStart(PostForm form, Dictionary<string, string> acc, Clan clan)
    {
        DateTime now = server.Now;
        if (clans.RemainSecondsRaid(acc, now) > 0)
        {
            long cash = long.Parse(acc["cash"]);
            if (cash < ClanStore.RAID_NEED_DIA)
                return GameServer.Fail(409, "not enough cash");
            acc["cash"] = (cash - ClanStore.RAID_NEED_DIA).ToString();
        }
        acc["raid_at"] = now.ToString("yyyy-MM-dd HH:mm:ss");
        return Ok(acc, clan);
    }

    /// <summary>The round's damage goes to the clan's raid and the member's total, with a chat line; a raid is one contribution point.</summary>
    Dictionary<string, object> RaidEnd(PostForm form, Dictionary<string, string> acc, Clan clan)
    {
        BigInteger damage = BigInteger.Max(BigInteger.Zero, form.Big("damage"));
        clan.CheckReset(server.Now, clans.Members(clan));
        clan.AddDamage(damage);
        acc["clan_damage"] = (BigInteger.Parse(acc["clan_damage"]) + damage).ToString();
        acc["clan_point"] = (int.Parse(acc["clan_point"]) + 1).ToString();
        clans.Chat(clan, acc, "", 0, damage.ToString());
        return Ok(acc, clan);
    }

    static Dictionary<string, object> Ok(Dictionary<string, string> acc, Clan clan)
    {
        var reply = SaveEndpoints.Ok(acc);
        reply["clan_id"] = clan.clan_id;
        reply["dia"] = clan.dia;
        return reply;
    }
}
