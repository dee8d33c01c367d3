// Stand-in of the game's server: the fields of one POST (form-urlencoded, as NETForm/WWWForm send them).
using System.Net;

public class PostForm
{
    public readonly Dictionary<string, string> Fields = new Dictionary<string, string>();

    public PostForm(string body)
    {
        foreach (string pair in (body ?? "").Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            int eq = pair.IndexOf('=');
            string name = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
            Fields[name] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
        }
    }

    public bool Has(string name) { return Fields.ContainsKey(name); }

    public string Str(string name, string def = "")
    {
        string v;
        return Fields.TryGetValue(name, out v) ? v : def;
    }

    public long Long(string name, long def = 0)
    {
        long v;
        return long.TryParse(Str(name), out v) ? v : def;
    }

    public int Int(string name, int def = 0) { return (int)Long(name, def); }

    public System.Numerics.BigInteger Big(string name)
    {
        System.Numerics.BigInteger v;
        return System.Numerics.BigInteger.TryParse(Str(name), out v) ? v : System.Numerics.BigInteger.Zero;
    }

    /// <summary>The account of a request: NETForm sends server and DEVICE_ID, which the client escapes itself before the form does.</summary>
    public string AccountKey { get { return AccountStore.Key(Str("server"), WebUtility.UrlDecode(Str("DEVICE_ID"))); } }
}
