// Stand-in of the game's server: the payment REST (getGooglePayLoad, verifyGooglePayLoad, verifyiOSPurchase; JSON bodies).
// It verifies nothing as paid unless the server's paymentPays is set by a test's own call.
using System.Text.Json;
using System.Text.Json.Nodes;

public class PaymentEndpoints
{
    readonly GameServer server;
    /// <summary>Developer payloads handed out and not yet verified: payload -> itemId.</summary>
    readonly Dictionary<string, int> pending = new Dictionary<string, int>();

    public PaymentEndpoints(GameServer server) { this.server = server; }

    static string Api(string path) { return path.Substring(path.LastIndexOf('/') + 1); }

    public bool Handles(string path)
    {
        string api = Api(path);
        return api == "getGooglePayLoad" || api == "verifyGooglePayLoad" || api == "verifyiOSPurchase";
    }

    public string Post(string path, string body)
    {
        JsonNode json = JsonNode.Parse(body);
        switch (Api(path))
        {
            case "getGooglePayLoad":
                string payload = Guid.NewGuid().ToString("N");
                pending[payload] = (int)json["itemId"];
                return JsonSerializer.Serialize(new { developerPayLoad = payload });
            case "verifyGooglePayLoad":
                JsonNode purchase = json["purchaseData"];
                string developerPayload = (string)purchase?["developerPayload"] ?? "";
                bool paid = server.paymentPays && pending.Remove(developerPayload) && (int?)purchase["purchaseState"] is null or 0;
                if (!paid)
                    return JsonSerializer.Serialize(new { success = false });
                return JsonSerializer.Serialize(new { success = true, result = new { product_id = (string)purchase["productId"] } });
            default:
                bool ok = server.paymentPays && !string.IsNullOrEmpty(json["receipt"]?.ToString());
                return JsonSerializer.Serialize(new { success = ok, detail = ok ? 0 : 1 });
        }
    }
}
