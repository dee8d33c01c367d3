// Stand-in of the game's server: save endpoints. Every save (stage/save.php, mask|glove|cape|pet|rune/save.php,
// box/open.php, mail/reward.php, ...) stores the posted state, applies the reward*/need* amounts and answers
// the REMAIN_* balances; deck, billing, box, quest and ad saves do a little more.
public class SaveEndpoints
{
    readonly GameServer server;

    public SaveEndpoints(GameServer server) { this.server = server; }

    public void Register(Dictionary<string, GameServer.Endpoint> endpoints)
    {
        endpoints["deck/save.php"] = GameServer.WithAccount(DeckSave);
        endpoints["deck/buy.php"] = GameServer.WithAccount(DeckBuy);
        endpoints["billing/buy.inapp.php"] = GameServer.WithAccount(BuyInApp);
        endpoints["box/open.php"] = GameServer.WithAccount(BoxOpen);
        endpoints["quest/complete.php"] = GameServer.WithAccount(QuestComplete);
        endpoints["ad/show.boost.php"] = GameServer.WithAccount(AdBoost);
    }

    public static Dictionary<string, object> Ok(Dictionary<string, string> acc)
    {
        var reply = new Dictionary<string, object> { { "resultCode", 200 } };
        AccountStore.AddRemain(reply, acc);
        return reply;
    }

    public static Dictionary<string, object> Save(PostForm form, Dictionary<string, string> acc)
    {
        string error = AccountStore.ApplyAmounts(acc, form);
        if (error != null)
            return GameServer.Fail(409, error);
        AccountStore.StoreState(acc, form);
        return Ok(acc);
    }

    Dictionary<string, object> DeckSave(PostForm form, Dictionary<string, string> acc)
    {
        int deck = form.Int("deckIndex");
        if (deck < 0 || deck > int.Parse(acc["max_deck_index"]))
            return GameServer.Fail(403, "deck not owned");
        acc["used_deck_index"] = deck.ToString();
        return Save(form, acc);
    }

    /// <summary>Three decks at most (max_deck_index 0..2).</summary>
    Dictionary<string, object> DeckBuy(PostForm form, Dictionary<string, string> acc)
    {
        int max = int.Parse(acc["max_deck_index"]);
        if (max >= 2)
            return GameServer.Fail(409, "no more decks");
        var reply = Save(form, acc);
        if ((int)reply["resultCode"] == 200)
            acc["max_deck_index"] = (max + 1).ToString();
        reply["max_deck_index"] = int.Parse(acc["max_deck_index"]);
        return reply;
    }

    /// <summary>A paid package: its rewards, its timer slot (startAtId 1..6, seconds) and the purchase totals.</summary>
    Dictionary<string, object> BuyInApp(PostForm form, Dictionary<string, string> acc)
    {
        var reply = Save(form, acc);
        if ((int)reply["resultCode"] != 200)
            return reply;
        acc["buy_cash"] = (int.Parse(acc["buy_cash"]) + 1).ToString();
        acc["buy_money"] = (int.Parse(acc["buy_money"]) + form.Int("price")).ToString();
        int slot = form.Int("startAtId", -1);
        if (slot >= 1 && slot <= 6 && form.Long("seconds") > 0)
        {
            long now = UserEndpoints.Unix(server.Now);
            string end;
            long from = acc.TryGetValue("package_end_" + slot, out end) ? Math.Max(now, long.Parse(end)) : now;
            acc["package_end_" + slot] = (from + form.Long("seconds")).ToString();
            reply["package_buy_at_" + slot] = from + form.Long("seconds") - now;
        }
        reply["buy_cash"] = int.Parse(acc["buy_cash"]);
        reply["buy_money"] = int.Parse(acc["buy_money"]);
        return reply;
    }

    /// <summary>A free box (no needCash) is a mail's: that mail is used up.</summary>
    Dictionary<string, object> BoxOpen(PostForm form, Dictionary<string, string> acc)
    {
        var reply = Save(form, acc);
        if ((int)reply["resultCode"] == 200 && form.Long("needCash") == 0)
        {
            var mails = AccountStore.Mails(acc).ToList();
            var used = mails.FirstOrDefault(m => (string)m["type"] != "clan" && (int?)m["box_id"] == form.Int("box_id", -1));
            if (used != null)
                AccountStore.SetMails(acc, mails.Where(m => m != used));
        }
        return reply;
    }

    /// <summary>The quest chain of questType (0..4) moves on by one.</summary>
    Dictionary<string, object> QuestComplete(PostForm form, Dictionary<string, string> acc)
    {
        int type = form.Int("questType", -1);
        if (type < 0 || type > 4)
            return GameServer.Fail(400, "no such quest type");
        var reply = Save(form, acc);
        if ((int)reply["resultCode"] == 200)
            acc["quest_level" + type] = (int.Parse(acc["quest_level" + type]) + 1).ToString();
        return reply;
    }

    /// <summary>A watched boost ad: ten minutes of boost (boost_ads_show_time at the next load) and one more ad today.</summary>
    Dictionary<string, object> AdBoost(PostForm form, Dictionary<string, string> acc)
    {
        DateTime now = server.Now;
        string today = now.ToString("yyyy-MM-dd");
        int count = acc.GetValueOrDefault("ads_date") == today ? int.Parse(acc["ads_today_show_count"]) : 0;
        acc["ads_date"] = today;
        acc["ads_today_show_count"] = (count + 1).ToString();
        acc["boost_end"] = (UserEndpoints.Unix(now) + 600).ToString();
        return Save(form, acc);
    }
}
