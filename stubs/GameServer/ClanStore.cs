// Stand-in of the game's server: the clans, kept in memory, and their JSON (the client's JsonClan / JsonClanMember / JsonClanChat).
using System.Globalization;

public class ClanStore
{
    public const int LEADER = 10;
    public const int RAID_COOLDOWN_SECONDS = 6 * 3600;
    public const int RAID_NEED_DIA = 50;

    public readonly Dictionary<int, Clan> All = new Dictionary<int, Clan>();
    readonly AccountStore accounts;
    int nextChatId = 1;

    public ClanStore(AccountStore accounts) { this.accounts = accounts; }

    public Clan Get(int clanId)
    {
        Clan clan;
        return All.TryGetValue(clanId, out clan) ? clan : null;
    }

    public Clan Of(Dictionary<string, string> acc) { return Get(int.Parse(acc["clan_id"])); }

    public IEnumerable<Dictionary<string, string>> Members(Clan clan)
    {
        return clan.members.Select(m => accounts.FindByMbNo(clan.server, m)).Where(a => a != null);
    }

    public Clan Found(Dictionary<string, string> leader, string name, string message, int minLevel, DateTime now)
    {
        var clan = new Clan
        {
            clan_id = All.Keys.DefaultIfEmpty(0).Max() + 1, server = leader["server"], name = name, message = message,
            min_level = minLevel, reset_at = now.Date.AddDays(7 - ((int)now.DayOfWeek + 6) % 7),
        };
        All[clan.clan_id] = clan;
        Join(clan, leader, LEADER);
        return clan;
    }

    public void Join(Clan clan, Dictionary<string, string> acc, int position)
    {
        clan.members.Add(int.Parse(acc["mb_no"]));
        acc["clan_id"] = clan.clan_id.ToString();
        acc["clan_position"] = position.ToString();
        acc["clan_damage"] = "0";
        acc["clan_point"] = "0";
    }

    /// <summary>A leaving leader hands the clan to the longest member; the last one out closes it.</summary>
    public void Leave(Clan clan, Dictionary<string, string> acc)
    {
        clan.members.Remove(int.Parse(acc["mb_no"]));
        bool wasLeader = acc["clan_position"] == LEADER.ToString();
        acc["clan_id"] = "-1";
        acc["clan_position"] = "-1";
        if (clan.members.Count == 0)
            All.Remove(clan.clan_id);
        else if (wasLeader)
            Members(clan).First()["clan_position"] = LEADER.ToString();
    }

    public void Chat(Clan clan, Dictionary<string, string> acc, string message, int donateCash, string damage)
    {
        clan.chats.Add(new ClanChat
        {
            chat_id = nextChatId++, mb_no = int.Parse(acc["mb_no"]), nickname = acc["nickname"], message = message,
            donate_cash = donateCash, damage = damage,
        });
    }

    static int ContributeLevel(Dictionary<string, string> acc) { return int.Parse(acc["clan_point"]) / 10; }

    public int Level(Clan clan) { return clan.prev_raid_level + clan.current_raid_level + Members(clan).Sum(ContributeLevel); }

    public int RemainSecondsRaid(Dictionary<string, string> acc, DateTime now)
    {
        string at;
        DateTime last;
        if (!acc.TryGetValue("raid_at", out at) || !DateTime.TryParse(at, CultureInfo.InvariantCulture, DateTimeStyles.None, out last))
            return 0;
        return Math.Max(0, (int)(last.AddSeconds(RAID_COOLDOWN_SECONDS) - now).TotalSeconds);
    }

    /// <summary>The clan as JsonClan for this member: the chats after the member's cursor, oldest first.</summary>
    public Dictionary<string, object> ToJson(Clan clan, Dictionary<string, string> acc, int chatCursor, DateTime now)
    {
        clan.CheckReset(now, Members(clan));
        var ranked = All.Values.Where(c => c.server == clan.server).OrderByDescending(Level).ThenByDescending(c => c.current_raid_damage).ToList();
        int rank = ranked.IndexOf(clan) + 1;
        var chats = clan.chats.Where(c => c.chat_id > chatCursor).TakeLast(50).ToList();
        var json = new Dictionary<string, object>
        {
            {"resultCode", 200}, {"clan_id", clan.clan_id}, {"mark_index", clan.mark_index}, {"prev_raid_level", clan.prev_raid_level},
            {"current_raid_damage", clan.current_raid_damage.ToString()}, {"rank", rank}, {"rank_rate", (float)rank / ranked.Count},
            {"clan_contribute_level", Members(clan).Sum(ContributeLevel)}, {"clan_current_raid_level", clan.current_raid_level},
            {"clan_raid_next_hp", clan.RaidHp}, {"remain_seconds_reset", (int)(clan.reset_at - now).TotalSeconds},
            {"dia", clan.dia}, {"name", clan.name}, {"message", clan.message}, {"min_level", clan.min_level},
            {"member_max_count", clan.member_max_count}, {"prev_chat_id", chats.Count > 0 ? chats[chats.Count - 1].chat_id : -1},
            {"members", Members(clan).Select(m => MemberJson(clan, m, now)).ToList()},
            {"chats", chats.Select(c => new Dictionary<string, object> {
                {"chat_id", c.chat_id}, {"mb_no", c.mb_no}, {"nickname", c.nickname}, {"message", c.message},
                {"donate_cash", c.donate_cash}, {"damage", c.damage} }).ToList()},
        };
        if (acc != null && acc["clan_id"] == clan.clan_id.ToString())
        {
            int remainRaid = RemainSecondsRaid(acc, now);
            json["clan_position"] = int.Parse(acc["clan_position"]);
            json["my_contribute_level"] = ContributeLevel(acc);
            json["my_remain_point"] = int.Parse(acc["clan_point"]) % 10;
            json["my_remain_seconds_raid"] = remainRaid;
            json["my_need_dia_raid"] = remainRaid > 0 ? RAID_NEED_DIA : 0;
            json["my_damage"] = float.Parse(acc["clan_damage"], CultureInfo.InvariantCulture);
        }
        return json;
    }

    Dictionary<string, object> MemberJson(Clan clan, Dictionary<string, string> m, DateTime now)
    {
        DateTime last;
        bool online = DateTime.TryParse(m["last_play_at"], CultureInfo.InvariantCulture, DateTimeStyles.None, out last) && (now - last).TotalMinutes < 10;
        return new Dictionary<string, object>
        {
            {"clan_id", clan.clan_id}, {"mb_no", int.Parse(m["mb_no"])}, {"level", int.Parse(m["level"])},
            {"clan_position", int.Parse(m["clan_position"])}, {"nickname", m["nickname"]}, {"clan_damage", m["clan_damage"]},
            {"clan_point", int.Parse(m["clan_point"])}, {"clan_remain_point", int.Parse(m["clan_point"]) % 10},
            {"clan_contribute_level", ContributeLevel(m)}, {"is_online", online},
        };
    }
}
