// Stand-in for UnityEngine.SceneManagement: scenes are not shipped, so loading a scene gives a valid empty scene and
// completes on the next frame. The objects that code created stay, as nothing of a scene's own is loaded or unloaded.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal int m_Handle;
        internal string m_Name;
        internal int m_BuildIndex;

        public string name => m_Name;
        public int buildIndex => m_BuildIndex;
        public bool IsValid() => m_Handle != 0;
        public bool isLoaded { get { var h = m_Handle; return h != 0 && SceneManager.s_Loaded.Exists(s => s.m_Handle == h); } }

        public override bool Equals(object o) => o is Scene s && s.m_Handle == m_Handle;
        public override int GetHashCode() => m_Handle;
    }

    public static class SceneManager
    {
        internal static readonly List<Scene> s_Loaded = new List<Scene>();
        static readonly List<(AsyncOperation op, Scene scene, LoadSceneMode mode)> s_Pending = new List<(AsyncOperation, Scene, LoadSceneMode)>();
        static Scene s_Active;
        static int s_NextHandle = 1;

        public static Scene GetActiveScene()
        {
            if (s_Active.m_Handle == 0)
            {
                s_Active = new Scene { m_Handle = s_NextHandle++, m_Name = "StartupScene", m_BuildIndex = 0 };
                s_Loaded.Add(s_Active);
            }
            return s_Active;
        }

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            s_Active = scene;
            return true;
        }

        public static Scene GetSceneByName(string name) => s_Loaded.Find(s => s.m_Name == name);
        public static Scene GetSceneByBuildIndex(int index) => s_Loaded.Find(s => s.m_BuildIndex == index);

        /// <summary>
        /// Any name loads here as a new empty scene with build index -1, and any index loads too;
        /// Unity returns null and logs an error for a scene that is not in the build.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Queue(NewScene(sceneName, -1), mode);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => Queue(NewScene("Scene" + sceneBuildIndex, sceneBuildIndex), mode);

        /// <summary>
        /// Unloading finishes within this call, and the active scene is kept even when it is the
        /// one removed; Unity finishes the unload on later frames.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            var op = new AsyncOperation();
            s_Loaded.RemoveAll(s => s.m_Handle == scene.m_Handle);
            op.Finish();
            return op;
        }

        static Scene NewScene(string name, int index) => new Scene { m_Handle = s_NextHandle++, m_Name = name, m_BuildIndex = index };

        static AsyncOperation Queue(Scene scene, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            s_Pending.Add((op, scene, mode));
            return op;
        }

        static void Complete(Scene scene, LoadSceneMode mode)
        {
            Debug.Log("[Scene] loaded " + scene.m_Name + (mode == LoadSceneMode.Additive ? " (additive)" : ""));
            if (mode == LoadSceneMode.Single)
            {
                s_Loaded.Clear();
                s_Active = scene;
                Time.LevelLoaded();
            }
            s_Loaded.Add(scene);
        }

        internal static void Advance()
        {
            foreach (var p in s_Pending.ToArray())
            {
                if (!p.op.allowSceneActivation)
                {
                    p.op.m_Progress = 0.9f;
                    continue;
                }
                s_Pending.Remove(p);
                Complete(p.scene, p.mode);
                p.op.Finish();
            }
        }

        internal static void Reset()
        {
            s_Loaded.Clear();
            s_Pending.Clear();
            s_Active = default;
        }
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal float m_Progress;
        public bool isDone { get; private set; }
        public float progress => m_Progress;
        public bool allowSceneActivation { get; set; } = true;
        public event System.Action<AsyncOperation> completed;

        internal void Finish()
        {
            m_Progress = 1f;
            isDone = true;
            completed?.Invoke(this);
        }
    }
}
