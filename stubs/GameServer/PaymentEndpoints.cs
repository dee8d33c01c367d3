// Stand-in of the game's server: the payment REST (getGooglePayLoad, verifyGooglePayLoad, verifyiOSPurchase; JSON bodies).
// It verifies nothing as paid unless the server's paymentPays is set by a test's own call; billing/buy.inapp.php
// credits only a purchase it verified.
using System.Text.Json;
using System.Text.Json.Nodes;

public class PaymentEndpoints
{
    readonly GameServer server;
    /// <summary>Developer payloads handed out and not yet verified: payload -> "userId/itemId".</summary>
    readonly Dictionary<string, string> pending = new Dictionary<string, string>();
    /// <summary>Purchases verified as paid and not yet credited: "userId/itemId" (member number, package index), once each.</summary>
    readonly List<string> verified = new List<string>();

    public PaymentEndpoints(GameServer server) { this.server = server; }

    static string Api(string path) { return path.Substring(path.LastIndexOf('/') + 1); }

    public bool Handles(string path)
    {
        string api = Api(path);
        return api == "getGooglePayLoad" || api == "verifyGooglePayLoad" || api == "verifyiOSPurchase";
    }

    /// <summary>Uses up a verified purchase of package itemId by member userId; false when none is waiting.</summary>
    public bool TakeVerified(string userId, int itemId) { return verified.Remove(userId + "/" + itemId); }

    public string Post(string path, string body)
    {
        JsonNode json = JsonNode.Parse(body);
        switch (Api(path))
        {
            case "getGooglePayLoad":
                string payload = Guid.NewGuid().ToString("N");
                pending[payload] = json["userId"] + "/" + (int)json["itemId"];
                return JsonSerializer.Serialize(new { developerPayLoad = payload });
            case "verifyGooglePayLoad":
                JsonNode purchase = json["purchaseData"];
                string developerPayload = (string)purchase?["developerPayload"] ?? "";
                string bought = null;
                bool paid = server.paymentPays && pending.Remove(developerPayload, out bought) && (int?)purchase["purchaseState"] is null or 0;
                if (!paid)
                    return JsonSerializer.Serialize(new { success = false });
                verified.Add(bought);
                return JsonSerializer.Serialize(new { success = true, result = new { product_id = (string)purchase["productId"] } });
            default:
                bool ok = server.paymentPays && !string.IsNullOrEmpty(json["receipt"]?.ToString());
                return JsonSerializer.Serialize(new { success = ok, detail = ok ? 0 : 1 });
        }
    }
}
