// Stand-in of the game's server: save endpoints. Every save (stage/save.php, mask|glove|cape|pet|rune/save.php,
// box/open.php, mail/reward.php, ...) stores the posted state, applies the reward*/need* amounts and answers
// the REMAIN_* balances; deck, billing, box and ad saves do a little more. Billing pays only a verified purchase.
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
        endpoints["ad/show.boost.php"] = GameServer.WithAccount(AdBoost);
        endpoints["ad/show.php"] = GameServer.WithAccount(AdShow);
        endpoints["user/sns.share.count.php"] = GameServer.WithAccount(SnsShare);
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

    /// <summary>A paid package: its rewards, its timer slot (startAtId 1..6, seconds) and the purchase totals; refused
    /// unless the payment REST verified a purchase of that package by this member.</summary>
    Dictionary<string, object> BuyInApp(PostForm form, Dictionary<string, string> acc)
    {
        if (!server.payment.TakeVerified(acc["mb_no"], form.Int("packageId", -1)))
            return GameServer.Fail(402, "no verified purchase");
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

    public const int AD_REWARD_CASH = 10;
    public const int AD_DAILY_COUNT = 10;
    public const int AD_WAIT_SECONDS = 300;
    public const int SNS_REWARD_CASH = 50;

    /// <summary>A watched diamond ad pays AD_REWARD_CASH while today's ads are under AD_DAILY_COUNT and the wait is over; show_ads_date is the next wait.</summary>
    Dictionary<string, object> AdShow(PostForm form, Dictionary<string, string> acc)
    {
        DateTime now = server.Now;
        string today = now.ToString("yyyy-MM-dd");
        int count = acc.GetValueOrDefault("ads_date") == today ? int.Parse(acc["ads_today_show_count"]) : 0;
        if (count >= AD_DAILY_COUNT)
            return GameServer.Fail(409, "no more ads today");
        if (UserEndpoints.Left(acc, "ad_dia_end", now) > 0)
            return GameServer.Fail(409, "ad not ready");
        acc["ads_date"] = today;
        acc["ads_today_show_count"] = (count + 1).ToString();
        acc["ad_dia_end"] = (UserEndpoints.Unix(now) + AD_WAIT_SECONDS).ToString();
        acc["cash"] = (long.Parse(acc["cash"]) + AD_REWARD_CASH).ToString();
        var reply = Ok(acc);
        reply["show_ads_date"] = AD_WAIT_SECONDS;
        reply["ads_today_show_count"] = count + 1;
        return reply;
    }

    /// <summary>A share is counted; the first one pays SNS_REWARD_CASH.</summary>
    Dictionary<string, object> SnsShare(PostForm form, Dictionary<string, string> acc)
    {
        int count = int.Parse(acc["sns_share_count"]);
        if (count == 0)
            acc["cash"] = (long.Parse(acc["cash"]) + SNS_REWARD_CASH).ToString();
        acc["sns_share_count"] = (count + 1).ToString();
        var reply = Ok(acc);
        reply["sns_share_count"] = count + 1;
        return reply;
    }
}
