// Stand-in of the game's server, CDN and payment REST, on loopback (System.Net.HttpListener).
// GET serves the files under the data folder; POST *.php answers the game API from the accounts and
// clans it holds; the payment REST verifies nothing as paid unless paymentPays is set.
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;

public class GameServer
{
    public delegate Dictionary<string, object> Endpoint(PostForm form, Dictionary<string, string> acc);

    readonly string dataDir;
    readonly string dbFile;
    readonly object sync = new object();
    readonly Dictionary<string, Endpoint> endpoints = new Dictionary<string, Endpoint>();
    readonly AccountStore accountStore = new AccountStore();
    internal readonly PaymentEndpoints payment;
    HttpListener listener;
    Thread thread;

    public int Port { get; private set; }
    /// <summary>Whether the payment REST verifies a purchase as paid; only a test's own call sets it.</summary>
    public bool paymentPays;
    /// <summary>The server's clock (time/current.php, hot time, raid timers).</summary>
    public Func<DateTime> Clock = () => DateTime.Now;
    public readonly ClanStore Clans;

    /// <summary>Accounts keyed AccountStore.Key(server, DEVICE_ID) = "server/DEVICE_ID"; values are the JsonMember keys and the server's own.</summary>
    public Dictionary<string, Dictionary<string, string>> Accounts { get { return accountStore.All; } }

    public GameServer(string dataDir, int port, string dbFile = null)
    {
        this.dataDir = Path.GetFullPath(dataDir);
        this.dbFile = dbFile;
        Port = port;
        Clans = new ClanStore(accountStore);
        payment = new PaymentEndpoints(this);
        new UserEndpoints(this, accountStore).Register(endpoints);
        new SaveEndpoints(this).Register(endpoints);
        new ClanEndpoints(this, accountStore, Clans).Register(endpoints);
    }

    public DateTime Now { get { return Clock(); } }

    /// <summary>Makes the account of server/deviceId (as join.php does) and sets the given fields on it.</summary>
    public Dictionary<string, string> CreateAccount(string server, string deviceId, IDictionary<string, string> fields = null)
    {
        lock (sync) return accountStore.Create(server, deviceId, fields);
    }

    public Dictionary<string, string> GetAccount(string server, string deviceId)
    {
        lock (sync) return accountStore.Find(AccountStore.Key(server, deviceId));
    }

    public Clan GetClan(int clanId)
    {
        lock (sync) return Clans.Get(clanId);
    }

    public void Start()
    {
        if (dbFile != null && File.Exists(dbFile))
            accountStore.LoadFile(dbFile);
        if (Port == 0)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
        }
        listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
        listener.Prefixes.Add("http://localhost:" + Port + "/");
        listener.Start();
        thread = new Thread(Serve) { IsBackground = true, Name = "GameServer" };
        thread.Start();
    }

    public void Stop()
    {
        if (listener == null) return;
        listener.Stop();
        listener.Close();
        thread.Join();
        listener = null;
    }

    void Serve()
    {
        while (true)
        {
            HttpListenerContext ctx;
            try { ctx = listener.GetContext(); }
            catch (Exception) { return; }
            try
            {
                lock (sync) Handle(ctx);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("GameServer: " + e);
                try { Send(ctx, 500, "text/plain", Encoding.UTF8.GetBytes(e.Message)); }
                catch (Exception) { }
            }
        }
    }

    void Handle(HttpListenerContext ctx)
    {
        // The engine sends every host here with the path kept; a doubled slash collapses.
        string raw = Regex.Replace(ctx.Request.RawUrl, "^https?://[^/]*", "");
        int query = raw.IndexOf('?');
        string path = Regex.Replace(WebUtility.UrlDecode(query < 0 ? raw : raw.Substring(0, query)), "/{2,}", "/").TrimStart('/');
        // The game API and the CDN tables sit under a version folder (…/ver18/).
        string api = Regex.Replace(path, @"^ver\d+/", "");
        string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();

        if (api == "time/current.php")
        {
            Send(ctx, 200, "text/plain", Encoding.UTF8.GetBytes(Now.ToString("yyyy-MM-dd HH:mm:ss")));
            return;
        }
        if (api.EndsWith(".php"))
        {
            Send(ctx, 200, "application/json", Encoding.UTF8.GetBytes(JsonSerializer.Serialize(Post(api, new PostForm(body)))));
            return;
        }
        if (ctx.Request.HttpMethod == "POST" && payment.Handles(api))
        {
            Send(ctx, 200, "application/json", Encoding.UTF8.GetBytes(payment.Post(api, body)));
            return;
        }
        string file = DataFile(path) ?? DataFile(api);
        if (file == null)
            Send(ctx, 404, "text/plain", Encoding.UTF8.GetBytes("not found: " + path));
        else
            Send(ctx, 200, "text/plain; charset=utf-8", File.ReadAllBytes(file));
    }

    string DataFile(string path)
    {
        string file = Path.GetFullPath(Path.Combine(dataDir, path));
        return file.StartsWith(dataDir + Path.DirectorySeparatorChar) && File.Exists(file) ? file : null;
    }

    Dictionary<string, object> Post(string api, PostForm form)
    {
        Dictionary<string, string> acc = accountStore.Find(form.AccountKey);
        if (acc != null && api != "server/is.my.id.php")
        {
            acc["last_play_at"] = Now.ToString("yyyy-MM-dd HH:mm:ss");
            if (form.Has("UPDATE_COUNT")) acc["update_count"] = form.Str("UPDATE_COUNT");
            if (form.Has("level")) acc["level"] = form.Str("level");
        }
        Endpoint endpoint;
        if (endpoints.TryGetValue(api, out endpoint))
            return endpoint(form, acc);
        // Any other call of a known account is a save: the posted state and amounts.
        return acc == null ? Fail(204, "no account") : SaveEndpoints.Save(form, acc);
    }

    /// <summary>An endpoint of a known account; an unknown one is answered 204.</summary>
    public static Endpoint WithAccount(Endpoint endpoint)
    {
        return (form, acc) => acc == null ? Fail(204, "no account") : endpoint(form, acc);
    }

    public static Dictionary<string, object> Fail(int code, string error)
    {
        return new Dictionary<string, object> { { "resultCode", code }, { "error", error } };
    }

    static void Send(HttpListenerContext ctx, int status, string type, byte[] bytes)
    {
        ctx.Response.StatusCode = status;
        ctx.Response.ContentType = type;
        ctx.Response.ContentLength64 = bytes.Length;
        ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
        ctx.Response.Close();
    }
}
