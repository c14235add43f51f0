// The host's part: what Unity's player does around the scripts (reset the world, run frames,
// build scenes, supply assets, deliver physics messages, set the device). Used by example/ and
// tests, never by src/.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        public static float FrameTime = 1f / 60f;
        public static readonly List<string> Logs = new List<string>();
        public static readonly List<Exception> Errors = new List<Exception>();
        public static readonly List<string> OpenedUrls = new List<string>();
        /// <summary>Clip names in the order they started playing.</summary>
        public static readonly List<string> Sounds = new List<string>();
        /// <summary>Scene names in the order they were loaded.</summary>
        public static readonly List<string> Scenes = new List<string>();
        public static int QuitCount;
        internal static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();

        /// <summary>Empties the world and restores every setting; PlayerPrefs are wiped unless kept,
        /// in which case they are read back from their file as after a restart.</summary>
        public static void Reset(int seed = 1, bool keepPlayerPrefs = false)
        {
            foreach (var go in World.s_Objects.ToArray()) go.m_Destroyed = true;
            World.Clear();
            Logs.Clear(); Errors.Clear(); OpenedUrls.Clear(); Sounds.Clear(); Scenes.Clear();
            QuitCount = 0;
            s_Builders.Clear();
            Resources.s_Assets.Clear();
            Random.s_Random = new System.Random(seed);
            Screen.width = 1280; Screen.height = 720; Screen.s_SafeArea = null;
            Input.s_Keys.Clear(); Input.s_Down.Clear(); Input.mousePosition = Vector3.zero;
            Application.systemLanguage = SystemLanguage.English;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Physics2D.s_Ignored.Clear();
            SceneManagement.SceneManager.Reset();
            UIPopupList.current = null;
            FingerGestures.Reset();
            Prime31.GoogleIAB.Reset();
            PlayerPrefs.Reload();
            if (!keepPlayerPrefs) PlayerPrefs.DeleteAll();
        }

        public static void Frame(int count = 1)
        {
            for (int i = 0; i < count; i++) World.Frame(FrameTime);
        }

        public static void Run(float seconds) => Frame(Math.Max(1, (int)Math.Ceiling(seconds / FrameTime - 1e-4)));

        public static void RegisterScene(string name, Action builder) => s_Builders[name] = builder;
        public static void RegisterResource(string path, Object asset) => Resources.s_Assets[path] = asset;

        /// <summary>A new object kept out of the scene, as a prefab asset is: it gets no messages
        /// until it is instantiated.</summary>
        public static GameObject Prefab(string name)
        {
            var go = new GameObject(name) { m_IsAsset = true };
            return go;
        }

        public static void TriggerEnter(GameObject target, Collider2D other) => Deliver(target, "OnTriggerEnter2D", other, other);
        public static void TriggerStay(GameObject target, Collider2D other) => Deliver(target, "OnTriggerStay2D", other, other);
        public static void TriggerExit(GameObject target, Collider2D other) => Deliver(target, "OnTriggerExit2D", other, other);
        public static void CollisionEnter(GameObject target, Collision2D collision) => Deliver(target, "OnCollisionEnter2D", collision, collision.collider);

        static void Deliver(GameObject target, string message, object arg, Collider2D other)
        {
            var own = target.GetComponents<Collider2D>().Where(c => c.enabled).ToArray();
            if (own.Length == 0 || !target.activeInHierarchy) return;
            if (other != null && own.All(c => Physics2D.GetIgnoreCollision(c, other))) return;
            target.SendMessage(message, arg);
        }

        public static void SetScreen(int width, int height, Rect? safeArea = null)
        {
            Screen.width = width;
            Screen.height = height;
            Screen.s_SafeArea = safeArea;
        }

        public static void SetLanguage(SystemLanguage language) => Application.systemLanguage = language;
        public static void SetReachability(NetworkReachability reachability) => Application.internetReachability = reachability;
        public static void SetMouse(Vector3 screenPosition) => Input.mousePosition = screenPosition;
        /// <summary>Holds the key down; GetKeyDown sees it in the next frame only.</summary>
        public static void PressKey(KeyCode key) { if (Input.s_Keys.Add(key)) Input.s_Down.Add(key); }
        public static void ReleaseKey(KeyCode key) => Input.s_Keys.Remove(key);
    }
}
