// Stand-in of the game's server: account endpoints (server/is.my.id.php, user/load.php, user/join.php,
// user/nickname.php, event/check.hot.time.php, legacy/exp_to_float.php, user/get.php, mail/list.php).
using System.Globalization;
using System.Numerics;

public class UserEndpoints
{
    public const int HOT_TIME_REWARD_CASH = 100;

    readonly GameServer server;
    readonly AccountStore accounts;

    public UserEndpoints(GameServer server, AccountStore accounts)
    {
        this.server = server;
        this.accounts = accounts;
    }

    public void Register(Dictionary<string, GameServer.Endpoint> endpoints)
    {
        endpoints["server/is.my.id.php"] = IsMyId;
        endpoints["user/load.php"] = Load;
        endpoints["user/join.php"] = Join;
        endpoints["user/nickname.php"] = GameServer.WithAccount(Nickname);
        endpoints["event/check.hot.time.php"] = GameServer.WithAccount(CheckHotTime);
        endpoints["legacy/exp_to_float.php"] = GameServer.WithAccount(ExpToFloat);
        endpoints["user/get.php"] = GameServer.WithAccount(GetMember);
        endpoints["mail/list.php"] = GameServer.WithAccount(MailList);
    }

    /// <summary>The character preview of the server select (the client's SimpleUserData, all strings).</summary>
    Dictionary<string, object> IsMyId(PostForm form, Dictionary<string, string> acc)
    {
        if (acc == null)
            return new Dictionary<string, object> { { "resultCode", "204" } };
        string deck = new[] { "", "2", "3" }[Math.Clamp(int.Parse(acc["used_deck_index"]), 0, 2)];
        string clientVersion;
        acc.TryGetValue("clientVersion", out clientVersion);
        return new Dictionary<string, object>
        {
            {"resultCode", "200"}, {"nickname", acc["nickname"]}, {"level", acc["level"]},
            {"maskIndex", acc["obtain_mask_used_index" + deck]}, {"glovesIndex", acc["obtain_glove_used_index" + deck]},
            {"capeIndex", acc["obtain_cape_used_index" + deck]}, {"last_play_at", acc["last_play_at"]},
            {"obtain_mask_data", acc["obtain_mask_data"]}, {"obtain_glove_data", acc["obtain_glove_data"]},
            {"obtain_cape_data", acc["obtain_cape_data"]}, {"clientVersion", clientVersion ?? ""},
        };
    }

    Dictionary<string, object> Join(PostForm form, Dictionary<string, string> acc)
    {
        acc = accounts.Create(form.Str("server"), System.Net.WebUtility.UrlDecode(form.Str("DEVICE_ID")));
        acc["last_play_at"] = server.Now.ToString("yyyy-MM-dd HH:mm:ss");
        return new Dictionary<string, object> { { "resultCode", 200 }, { "mb_no", int.Parse(acc["mb_no"]) } };
    }

    /// <summary>204 until join.php has made the account; then every JsonMember key, with a new session token and the ranks of this server.</summary>
    Dictionary<string, object> Load(PostForm form, Dictionary<string, string> acc)
    {
        if (acc == null)
            return new Dictionary<string, object> { { "resultCode", 204 } };
        DateTime now = server.Now;
        acc["clientVersion"] = form.Str("clientVersion");
        acc["token"] = Guid.NewGuid().ToString("N");
        int hotReward = HotTime(acc, now);

        var json = AccountStore.ToMember(acc);
        json["resultCode"] = 200;
        json["hotRewardCash"] = hotReward;
        json["current_time"] = now.ToString("yyyy-MM-dd HH:mm:ss");
        var others = accounts.OnServer(acc["server"]).ToList();
        json["member_count"] = others.Count;
        long best = long.Parse(acc["challenge_best_level"]);
        json["challenge_rank"] = best > 0 ? 1 + others.Count(o => long.Parse(o["challenge_best_level"]) > best) : -1;
        long story = StoryScore(acc);
        json["story_rank"] = story > 0 ? 1 + others.Count(o => StoryScore(o) > story) : -1;
        json["boost_ads_show_time"] = Left(acc, "boost_end", now);
        json["show_ads_date"] = Left(acc, "ad_dia_end", now);
        if (acc.GetValueOrDefault("ads_date") != now.ToString("yyyy-MM-dd"))
            json["ads_today_show_count"] = 0;
        for (int slot = 1; slot <= 6; slot++)
            json["package_buy_at_" + slot] = Left(acc, "package_end_" + slot, now);
        Clan clan = server.Clans.Of(acc);
        json["clanName"] = clan != null ? clan.name : "";
        json["clanMarkIndex"] = clan != null ? clan.mark_index : -1;
        return json;
    }

    /// <summary>Seconds until the end time (unix seconds) kept under key, or -1 when none is running.</summary>
    public static long Left(Dictionary<string, string> acc, string key, DateTime now)
    {
        string end;
        long left = acc.TryGetValue(key, out end) ? long.Parse(end) - Unix(now) : -1;
        return left > 0 ? left : -1;
    }

    public static long Unix(DateTime time) { return time.Ticks / TimeSpan.TicksPerSecond; }

    /// <summary>Another player's profile, under the load.php keys.</summary>
    Dictionary<string, object> GetMember(PostForm form, Dictionary<string, string> acc)
    {
        var target = accounts.FindByMbNo(acc["server"], form.Int("target_mb_no", -1));
        if (target == null)
            return GameServer.Fail(404, "no such player");
        return new Dictionary<string, object>
        {
            {"resultCode", 200}, {"mb_no", int.Parse(target["mb_no"])}, {"nickname", target["nickname"]},
            {"level", int.Parse(target["level"])}, {"challenge_best_level", int.Parse(target["challenge_best_level"])},
        };
    }

    /// <summary>The mails held for the account (clan invites, reward boxes): a JSON array kept under "mails".</summary>
    Dictionary<string, object> MailList(PostForm form, Dictionary<string, string> acc)
    {
        return new Dictionary<string, object> { { "resultCode", 200 }, { "mails", AccountStore.Mails(acc) } };
    }

    /// <summary>Story progress: the challengeable map and its cleared stages.</summary>
    static long StoryScore(Dictionary<string, string> acc)
    {
        int map = int.Parse(acc["challenge_map_index"]);
        string[] stages = acc["challenge_stages"].Split(',');
        int stage;
        return map * 1000L + (map < stages.Length && int.TryParse(stages[map], out stage) ? stage : 0);
    }

    /// <summary>Hot time is 13-17 h and 19-21 h of the server's clock; each of its hours pays its reward once per account.</summary>
    public static int HotTime(Dictionary<string, string> acc, DateTime now)
    {
        bool hot = (now.Hour >= 13 && now.Hour < 17) || (now.Hour >= 19 && now.Hour < 21);
        string window = now.ToString("yyyy-MM-dd HH", CultureInfo.InvariantCulture);
        if (!hot || acc["hot_time"] == window)
            return 0;
        acc["hot_time"] = window;
        acc["cash"] = (long.Parse(acc["cash"]) + HOT_TIME_REWARD_CASH).ToString();
        return HOT_TIME_REWARD_CASH;
    }

    Dictionary<string, object> CheckHotTime(PostForm form, Dictionary<string, string> acc)
    {
        int reward = HotTime(acc, server.Now);
        var reply = SaveEndpoints.Ok(acc);
        reply["hottime"] = acc["hot_time"];
        reply["hotRewardCash"] = reward;
        return reply;
    }

    /// <summary>A name is 1-8 characters and not taken on this server; a paid change takes needCash.</summary>
    Dictionary<string, object> Nickname(PostForm form, Dictionary<string, string> acc)
    {
        string nickname = form.Str("nickname").Trim();
        if (nickname.Length == 0 || nickname.Length > 8)
            return GameServer.Fail(400, "invalid nickname");
        if (accounts.OnServer(acc["server"]).Any(o => o != acc && o["nickname"] == nickname))
            return GameServer.Fail(409, "nickname taken");
        var reply = SaveEndpoints.Save(form, acc);
        if ((int)reply["resultCode"] == 200)
        {
            acc["nickname"] = nickname;
            reply["nickname"] = nickname;
        }
        return reply;
    }

    /// <summary>Old accounts kept exp as a float; it becomes the decimal exp_string when larger.</summary>
    Dictionary<string, object> ExpToFloat(PostForm form, Dictionary<string, string> acc)
    {
        double old;
        if (double.TryParse(acc["exp"], NumberStyles.Float, CultureInfo.InvariantCulture, out old) && new BigInteger(old) > AccountStore.Exp(acc))
            acc["exp_string"] = new BigInteger(old).ToString();
        return SaveEndpoints.Ok(acc);
    }
}
