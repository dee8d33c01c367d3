using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// The scenes the game leaves for when it cannot go on: a network error (a retry button back to
        /// the start-up scene, and an exit button), a banned account and a screen held upright (exit).
        /// </summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void RegisterErrorScenes()
        {
            builders["NetworkingError"] = b =>
            {
                var canvas = b.Root("NetworkingErrorCanvas", "Canvas");
                var retry = (GoLoadingSceneBtn)b.Child(canvas, "RetryBtn", "GoLoadingSceneBtn");
                retry.gameObject.AddComponent<Button>().onClick.AddListener(retry.GoLoadingScene);
                ExitButton(b, canvas);
            };
            builders["Ban"] = b => ExitButton(b, b.Root("BanCanvas", "Canvas"));
            builders["ScreenBan"] = b => ExitButton(b, b.Root("ScreenBanCanvas", "Canvas"));
        }

        static void ExitButton(Builder b, UnityEngine.GameObject canvas)
        {
            b.Child(canvas, "ExitBtn", "ExitBtn").gameObject.AddComponent<Button>();
        }
    }
}
