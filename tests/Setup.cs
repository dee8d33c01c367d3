using System.Runtime.CompilerServices;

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
}
