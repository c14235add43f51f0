// Stand-in for Unity's SceneManager: a load (at the end of the frame, as in Unity) destroys every
// object not kept by DontDestroyOnLoad, makes a new active scene of that name, runs the host's
// builder for that name if one is registered, then raises sceneLoaded.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static Scene s_Active;
        static readonly List<AsyncOperation> s_Pending = new List<AsyncOperation>();
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => s_Active;

        public static void LoadScene(string sceneName) => World.s_PendingScene = sceneName;

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            s_Pending.Add(op);
            World.s_PendingScene = sceneName;
            return op;
        }

        internal static void Reset()
        {
            sceneLoaded = null;
            s_Pending.Clear();
            s_Active = default;
        }

        internal static void Load(string sceneName)
        {
            foreach (var go in World.SceneObjects().Where(g => g.transform.m_Parent is null && !g.m_DontDestroy))
                World.DestroyNow(go);
            s_Active = new Scene { name = sceneName };
            Engine.Scenes.Add(sceneName);
            Debug.Log("[scene] " + sceneName);
            if (Engine.s_Builders.TryGetValue(sceneName, out var build)) build();
            foreach (var op in s_Pending) op.isDone = true;
            s_Pending.Clear();
            if (sceneLoaded != null)
                foreach (Action<Scene, LoadSceneMode> handler in sceneLoaded.GetInvocationList())
                {
                    try { handler(s_Active, LoadSceneMode.Single); }
                    catch (Exception e) { Debug.LogException(e); }
                }
        }
    }
}
