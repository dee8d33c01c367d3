// Stand-in of the game's server: the accounts, kept in memory by server and DEVICE_ID, and the balances.
using System.Numerics;
using System.Text.Json;
using System.Text.Json.Nodes;

public class AccountStore
{
    /// <summary>The keys load.php answers (the client's JsonMember) with their defaults; an int default makes the key a JSON number.</summary>
    public static readonly Dictionary<string, object> Member = new Dictionary<string, object>
    {
        {"coin", "200"}, {"score", "0"}, {"point", 0}, {"maskToken", 5}, {"cash", 0}, {"buy_cash", 0}, {"update_count", 0},
        {"exp", "0"}, {"exp_string", "0"}, {"challenge_best_level", 0}, {"challenge_map_index", 0}, {"current_stage_index", 0},
        {"current_map_index", 0}, {"point_damage_level", 0}, {"point_cri_damage_level", 0}, {"point_cri_rate_level", 0},
        {"point_coin_plus_level", 0}, {"point_attack_speed_level", 0}, {"mb_no", 0}, {"ban_code", 0}, {"hotRewardCash", 0},
        {"sns_share_count", 0}, {"ads_today_show_count", 0}, {"rankIndex", 0}, {"level", 0}, {"challenge_stages", ""},
        {"obtain_box_data", ""}, {"obtain_mask_data", ""}, {"obtain_mask_used_index", -1}, {"obtain_mask_used_index2", -1},
        {"obtain_mask_used_index3", -1}, {"obtain_glove_data", ""}, {"obtain_glove_used_index", -1}, {"obtain_glove_used_index2", -1},
        {"obtain_glove_used_index3", -1}, {"obtain_cape_data", ""}, {"obtain_cape_used_index", -1}, {"obtain_cape_used_index2", -1},
        {"obtain_cape_used_index3", -1}, {"obtain_pet_data", ""}, {"pet_used_index", -1}, {"pet_used_index2", -1}, {"pet_used_index3", -1},
        {"used_deck_index", 0}, {"max_deck_index", 0}, {"skill_level_array", ""}, {"skill_rating_array", ""}, {"skill_unlock_level", 1},
        {"skill_used_array", ""}, {"skill_used_array2", ""}, {"skill_used_array3", ""}, {"buy_money", 0}, {"error_msg", ""},
        {"message", ""}, {"token", ""}, {"challenge_rank", -1}, {"story_rank", -1}, {"member_count", 100}, {"hot_time", ""},
        {"package_buy_at_1", -1}, {"package_buy_at_2", -1}, {"package_buy_at_3", -1}, {"package_buy_at_4", -1}, {"package_buy_at_5", -1},
        {"package_buy_at_6", -1}, {"box_start_at_0", -1}, {"box_start_at_1", -1}, {"box_start_at_2", -1}, {"box_start_at_3", -1},
        {"box_start_at_4", -1}, {"nickname", ""}, {"show_ads_date", -1}, {"boost_ads_show_time", -1}, {"current_time", ""},
        {"obtain_rune_data", ""}, {"clan_id", -1}, {"clan_position", -1}, {"clanMarkIndex", -1}, {"clanName", ""},
        {"quest_level0", 1}, {"quest_level1", 1}, {"quest_level2", 1}, {"quest_level3", 1}, {"quest_level4", 1},
    };

    /// <summary>Keys only the server sets (balances, identity, clan, purchases, ranks); a posted value of these is not stored.</summary>
    static readonly HashSet<string> ServerOwned = new HashSet<string>
    {
        "coin", "cash", "maskToken", "exp", "exp_string", "point", "mb_no", "token", "nickname", "update_count", "buy_cash", "buy_money",
        "ban_code", "error_msg", "message", "hot_time", "hotRewardCash", "current_time", "challenge_rank", "story_rank", "member_count",
        "rankIndex", "clan_id", "clan_position", "clanMarkIndex", "clanName", "max_deck_index",
        "package_buy_at_1", "package_buy_at_2", "package_buy_at_3", "package_buy_at_4", "package_buy_at_5", "package_buy_at_6",
    };

    public readonly Dictionary<string, Dictionary<string, string>> All = new Dictionary<string, Dictionary<string, string>>();

    public static string Key(string server, string deviceId) { return server + "/" + deviceId; }

    public Dictionary<string, string> Find(string key)
    {
        Dictionary<string, string> acc;
        return All.TryGetValue(key, out acc) ? acc : null;
    }

    public Dictionary<string, string> FindByMbNo(string server, int mbNo)
    {
        return OnServer(server).FirstOrDefault(a => a["mb_no"] == mbNo.ToString());
    }

    public IEnumerable<Dictionary<string, string>> OnServer(string server)
    {
        return All.Values.Where(a => a["server"] == server);
    }

    /// <summary>Makes (or overwrites the given fields of) the account of server/deviceId; a new one gets every member key at its default and the next mb_no.</summary>
    public Dictionary<string, string> Create(string server, string deviceId, IDictionary<string, string> fields = null)
    {
        string key = Key(server, deviceId);
        Dictionary<string, string> acc = Find(key);
        if (acc == null)
        {
            acc = new Dictionary<string, string>();
            foreach (var kv in Member) acc[kv.Key] = kv.Value.ToString();
            int mbNo = All.Values.Select(a => int.Parse(a["mb_no"])).DefaultIfEmpty(0).Max() + 1;
            acc["mb_no"] = mbNo.ToString();
            acc["server"] = server;
            acc["DEVICE_ID"] = deviceId;
            acc["last_play_at"] = "";
            acc["clan_damage"] = "0";
            acc["clan_point"] = "0";
            All[key] = acc;
        }
        if (fields != null)
            foreach (var kv in fields) acc[kv.Key] = kv.Value;
        return acc;
    }

    /// <summary>Reads a JSON object of accounts keyed "server/DEVICE_ID" (values strings or numbers).</summary>
    public void LoadFile(string path)
    {
        using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path));
        foreach (JsonProperty account in doc.RootElement.EnumerateObject())
        {
            int slash = account.Name.IndexOf('/');
            var fields = new Dictionary<string, string>();
            foreach (JsonProperty f in account.Value.EnumerateObject())
                fields[f.Name] = f.Value.ValueKind == JsonValueKind.String ? f.Value.GetString() : f.Value.GetRawText();
            Create(account.Name.Substring(0, slash), account.Name.Substring(slash + 1), fields);
        }
    }

    /// <summary>Stores every posted member key the client may set (its own state, e.g. obtain_mask_data, current_map_index).</summary>
    public static void StoreState(Dictionary<string, string> acc, PostForm form)
    {
        foreach (var kv in form.Fields)
            if (Member.ContainsKey(kv.Key) && !ServerOwned.Contains(kv.Key))
                acc[kv.Key] = kv.Value;
    }

    /// <summary>Applies the posted reward*/need* amounts; returns an error text and changes nothing when a balance would fall below zero.</summary>
    public static string ApplyAmounts(Dictionary<string, string> acc, PostForm form)
    {
        long coin = long.Parse(acc["coin"]) + form.Long("rewardCoin") - form.Long("needCoin");
        long cash = long.Parse(acc["cash"]) + form.Long("rewardCash") - form.Long("needCash");
        long token = long.Parse(acc["maskToken"]) + form.Long("rewardToken") - form.Long("needToken");
        long point = long.Parse(acc["point"]) - form.Long("needPoint");
        if (coin < 0) return "not enough coin";
        if (cash < 0) return "not enough cash";
        if (token < 0) return "not enough token";
        if (point < 0) return "not enough point";
        acc["coin"] = coin.ToString();
        acc["cash"] = cash.ToString();
        acc["maskToken"] = token.ToString();
        acc["point"] = point.ToString();
        acc["exp_string"] = (Exp(acc) + form.Big("rewardExp")).ToString();
        return null;
    }

    /// <summary>The account's mails: {"type":"clan","clan_id",...} or {"type":"box","box_id","challenge_level",...}, each with a message.</summary>
    public static JsonArray Mails(Dictionary<string, string> acc)
    {
        string mails;
        return acc.TryGetValue("mails", out mails) && mails.Length > 0 ? JsonNode.Parse(mails).AsArray() : new JsonArray();
    }

    public static void SetMails(Dictionary<string, string> acc, IEnumerable<JsonNode> mails)
    {
        acc["mails"] = new JsonArray(mails.Select(m => m.DeepClone()).ToArray()).ToJsonString();
    }

    public static BigInteger Exp(Dictionary<string, string> acc)
    {
        BigInteger exp;
        return BigInteger.TryParse(acc["exp_string"], out exp) ? exp : BigInteger.Zero;
    }

    /// <summary>The balances after a change (Const.REMAIN_* on the client).</summary>
    public static void AddRemain(Dictionary<string, object> reply, Dictionary<string, string> acc)
    {
        reply["REMAIN_COIN"] = long.Parse(acc["coin"]);
        reply["REMAIN_CASH"] = long.Parse(acc["cash"]);
        reply["REMAIN_MASKTOKEN"] = long.Parse(acc["maskToken"]);
        reply["REMAIN_EXP"] = Exp(acc).ToString();
        reply["REMAIN_POINT"] = long.Parse(acc["point"]);
    }

    /// <summary>The account as the client's JsonMember: every key, typed as the client declares it.</summary>
    public static Dictionary<string, object> ToMember(Dictionary<string, string> acc)
    {
        var json = new Dictionary<string, object>();
        foreach (var kv in Member)
        {
            string v;
            acc.TryGetValue(kv.Key, out v);
            long n;
            if (kv.Value is int)
                json[kv.Key] = long.TryParse(v, out n) ? n : (int)kv.Value;
            else
                json[kv.Key] = v ?? (string)kv.Value;
        }
        return json;
    }
}
