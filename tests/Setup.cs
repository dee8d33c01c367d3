using System.Runtime.CompilerServices;
using Example;

static class Setup
{
    /// <summary>Points the engine and the server stand-in at the repository's data/ folder.</summary>
    [ModuleInitializer]
    internal static void Init()
    {
        Environment.SetEnvironmentVariable("GAME_DATA", Path.Combine(Path.GetDirectoryName(Here()), "..", "data"));
        Environment.SetEnvironmentVariable("GAME_SERVER_PORT", "0");
    }

    static string Here([CallerFilePath] string path = "") => path;

    public const string Server = "s3";
    public const string Device = "device-0001";

    /// <summary>
    /// Starts the game with a fresh server store; an account with these fields is seeded first
    /// (null: none, so the game joins), then the start button loads everything into "NewMenu".
    /// </summary>
    public static GameHost Menu(Dictionary<string, string> account = null)
    {
        var host = GameHost.Start();
        GameHost.Server.Accounts.Clear();
        GameHost.Server.Clock = () => new DateTime(2026, 12, 1, 10, 0, 0);
        if (account != null) GameHost.Server.CreateAccount(Server, Device, account);
        return Load(host);
    }

    /// <summary>The next start of the game on the same server store.</summary>
    public static GameHost Reload() => Load(GameHost.Start());

    static GameHost Load(GameHost host)
    {
        host.Run(2);
        // The game's clock follows the server's (as on resume), so no real hour reaches the hot-time check.
        GameHost.Call("TimeCheckManager.OnApplicationPause", "False");
        GameHost.Call("LoadingManager2.StartLoading");
        for (int i = 0; i < 30 && host.Scene != "NewMenu"; i++) host.Run(1);
        host.Run(1);
        return host;
    }

    /// <summary>Account fields from name, value pairs.</summary>
    public static Dictionary<string, string> Fields(params string[] kv)
    {
        var d = new Dictionary<string, string>();
        for (int i = 0; i < kv.Length; i += 2) d[kv[i]] = kv[i + 1];
        return d;
    }

    public static Dictionary<string, string> Account() => GameHost.Server.GetAccount(Server, Device);
}
