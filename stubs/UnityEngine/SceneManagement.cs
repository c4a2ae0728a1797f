// Stand-in for the Unity engine (UnityEngine.SceneManagement). The host registers the scenes it can
// build (Scenes, in build-index order). A load in single mode destroys the open scene's root objects,
// except those marked with DontDestroyOnLoad, then builds the new scene; a load of a scene that is not
// registered only records (and logs) its name. Written from the game's calls, not from Unity's source.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Every scene load that completed, in order (for the host and tests).</summary>
        public static readonly List<string> Loaded = new List<string>();
        /// <summary>Stub-only: the builders of the scenes the host holds, by name, in build-index order.</summary>
        public static readonly OrderedDictionary<string, Action> Scenes = new OrderedDictionary<string, Action>();

        public static void LoadScene(string sceneName) => Complete(sceneName);

        /// <summary>Completes when polled while allowSceneActivation is true (progress holds at 0.9 before).</summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            Debug.Log("[SceneManager] LoadSceneAsync " + sceneBuildIndex);
            string name = sceneBuildIndex < Scenes.Count ? Scenes.GetAt(sceneBuildIndex).Key : "Scene" + sceneBuildIndex;
            return new AsyncOperation(true) { onActivate = () => Complete(name) };
        }

        static void Complete(string name)
        {
            Loaded.Add(name);
            Debug.Log("[SceneManager] LoadScene " + name);
            if (Scenes.TryGetValue(name, out Action build))
            {
                EngineHost.UnloadScene();
                build();
            }
        }

        internal static void Reset() => Loaded.Clear();
    }
}
