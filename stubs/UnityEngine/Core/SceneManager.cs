// Stand-in for UnityEngine.SceneManagement: scenes are builder methods the host registers by name and build index (no scene files).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public bool allowSceneActivation = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        readonly int handle;
        internal Scene(int handle) { this.handle = handle; }
        public string name { get { return handle >= 0 && handle < SceneManager.scenes.Count ? SceneManager.scenes[handle].Key : "DontDestroyOnLoad"; } }
    }

    public static class SceneManager
    {
        internal static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        internal static readonly HashSet<int> loaded = new HashSet<int>();
        static readonly List<(int index, LoadSceneMode mode, AsyncOperation op)> pending = new List<(int, LoadSceneMode, AsyncOperation)>();
        internal static int activeIndex;
        internal static int? building;

        /// <summary>Host: registers a scene's builder under the next build index.</summary>
        public static void AddScene(string name, Action build) { scenes.Add(new KeyValuePair<string, Action>(name, build)); }

        public static Scene GetActiveScene() { return new Scene(activeIndex); }

        public static void LoadScene(string sceneName) { LoadScene(IndexOf(sceneName), LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadScene(IndexOf(sceneName), mode); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { LoadSceneAsync(sceneBuildIndex, mode); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(IndexOf(sceneName), LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= scenes.Count) { Debug.LogError("Scene " + sceneBuildIndex + " couldn't be loaded: not in the build settings"); return null; }
            var op = new AsyncOperation();
            pending.Add((sceneBuildIndex, mode, op));
            return op;
        }

        /// <summary>Destroys the scene's objects at the end of the frame.</summary>
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            int index = IndexOf(sceneName);
            if (!loaded.Remove(index)) return null;
            foreach (GameObject go in Engine.SceneObjects()) if (go.transform.parent == null && go.sceneIndex == index) Object.Destroy(go);
            if (activeIndex == index) foreach (int other in loaded) { activeIndex = other; break; }
            return new AsyncOperation { isDone = true };
        }

        static int IndexOf(string name)
        {
            for (int i = 0; i < scenes.Count; i++) if (scenes[i].Key == name) return i;
            return -1;
        }

        internal static void ApplyPending()
        {
            while (pending.Count > 0 && pending[0].op.allowSceneActivation)
            {
                var (index, mode, op) = pending[0];
                pending.RemoveAt(0);
                Debug.Log("Loading scene " + scenes[index].Key);
                if (mode == LoadSceneMode.Single)
                {
                    foreach (GameObject go in Engine.SceneObjects())
                        if (go.transform.parent == null && go.sceneIndex != Engine.DontDestroyScene) Engine.DestroyNow(go);
                    loaded.Clear();
                    activeIndex = index;
                }
                loaded.Add(index);
                building = index;
                Engine.BeginDefer();
                try { scenes[index].Value(); }
                finally { building = null; Engine.EndDefer(); }
                op.isDone = true;
            }
        }

        internal static void Reset() { scenes.Clear(); loaded.Clear(); pending.Clear(); activeIndex = 0; building = null; }
    }
}
