// Stand-in for the Unity engine: UnityEngine.SceneManagement; the host builds each scene through SceneManager.sceneBuilder.
using System;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        readonly string sceneName;
        internal Scene(string name) { sceneName = name; }
        public string name { get { return sceneName ?? ""; } }
    }

    public static class SceneManager
    {
        /// <summary>The host's scene builder: makes the objects of the named scene (Unity reads scene files instead).</summary>
        public static Action<string> sceneBuilder;

        internal static string activeName = "";

        public static event UnityAction<Scene, Scene> activeSceneChanged;

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void LoadScene(string sceneName) { Engine.pendingScene = sceneName; }

        public static Scene GetActiveScene() { return new Scene(activeName); }

        internal static void RaiseActiveSceneChanged(Scene old, Scene now)
        {
            foreach (UnityAction<Scene, Scene> h in activeSceneChanged?.GetInvocationList() ?? new Delegate[0])
            {
                try { h(old, now); }
                catch (Exception e) { Engine.LogException(e); }
            }
        }

        internal static void Reset() { activeName = ""; activeSceneChanged = null; }
    }
}
