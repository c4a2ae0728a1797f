// Stand-in for the Unity engine (UnityEngine.SceneManagement). There is one scene here: loading
// only records the name of the scene asked for (and logs it). Written from the game's calls, not from Unity's source.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool isLoaded => true;
        public bool IsValid() => true;
    }

    public static class SceneManager
    {
        static Scene active = new Scene { name = "Main", buildIndex = 0 };
        /// <summary>Every scene load that completed, in order (for the host and tests).</summary>
        public static readonly List<string> Loaded = new List<string>();
        public static int sceneCount => 1;
        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Complete(sceneName, -1);
        public static void LoadScene(int buildIndex) => Complete(null, buildIndex);

        /// <summary>Completes when polled while allowSceneActivation is true (progress holds at 0.9 before).</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            Debug.Log("[SceneManager] LoadSceneAsync " + sceneName);
            var op = new AsyncOperation(true);
            op.onActivate = () => Complete(sceneName, -1);
            return op;
        }
        public static AsyncOperation LoadSceneAsync(int buildIndex)
        {
            var op = new AsyncOperation(true);
            op.onActivate = () => Complete(null, buildIndex);
            return op;
        }

        static void Complete(string name, int index)
        {
            active = new Scene { name = name ?? ("Scene" + index), buildIndex = index };
            Loaded.Add(active.name);
            Time.LevelLoaded();
            Debug.Log("[SceneManager] LoadScene " + active.name);
        }

        internal static void Reset() { active = new Scene { name = "Main", buildIndex = 0 }; Loaded.Clear(); }
    }
}
