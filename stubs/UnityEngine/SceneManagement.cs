// Stand-in for the Unity engine (UnityEngine.SceneManagement). There is one scene here: a load only
// records (and logs) the name of the scene asked for. Written from the game's calls, not from Unity's source.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Every scene load that completed, in order (for the host and tests).</summary>
        public static readonly List<string> Loaded = new List<string>();

        public static void LoadScene(string sceneName) => Complete(sceneName);

        /// <summary>Completes when polled while allowSceneActivation is true (progress holds at 0.9 before).</summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            Debug.Log("[SceneManager] LoadSceneAsync " + sceneBuildIndex);
            return new AsyncOperation(true) { onActivate = () => Complete("Scene" + sceneBuildIndex) };
        }

        static void Complete(string name)
        {
            Loaded.Add(name);
            Debug.Log("[SceneManager] LoadScene " + name);
        }

        internal static void Reset() => Loaded.Clear();
    }
}
