// Stand-in for Unity's player loop: the objects of the running scene, their life cycle (Awake,
// OnEnable, Start, FixedUpdate, Update, coroutines, LateUpdate, OnBecameVisible, OnDisable,
// OnDestroy), messages sent by reflection, Instantiate and end-of-frame Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Frame drives one frame: it advances the frame count and time, runs pending Start calls,
    /// spends the accumulated time in fixed steps (FixedUpdate, then each active body's Step), runs
    /// Start again, then Update, the due coroutines and LateUpdate, sends visibility messages,
    /// flushes the destroy queue and last loads any requested scene. Activation changes go through
    /// RefreshActivation, which s_Suspend holds off while Instantiate builds a clone, so no Awake
    /// runs on a half-copied object.
    /// </summary>
    internal static class World
    {
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<Object> s_DestroyQueue = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        internal static long s_Frame;
        internal static double s_Time;
        static double s_FixedAccumulator;
        static int s_Suspend;
        internal static string s_PendingScene;

        internal static void Register(GameObject go) => s_Objects.Add(go);

        internal static IEnumerable<GameObject> SceneObjects() =>
            s_Objects.Where(g => !g.m_Destroyed && !g.transform.root.gameObject.m_IsAsset).ToArray();

        internal static void Clear()
        {
            s_Objects.Clear();
            s_DestroyQueue.Clear();
            s_Frame = 0;
            s_Time = 0;
            s_FixedAccumulator = 0;
            s_Suspend = 0;
            s_PendingScene = null;
        }

        // ---- messages ----

        static MethodInfo Method(Type type, string name)
        {
            if (s_Methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1)
                    .OrderByDescending(x => x.GetParameters().Length).FirstOrDefault();
            return s_Methods[(type, name)] = m;
        }

        internal static bool Has(MonoBehaviour mb, string name) => Method(mb.GetType(), name) != null;

        /// <summary>Calls a message on a behaviour; an exception is logged, as Unity does.</summary>
        internal static object Invoke(MonoBehaviour mb, string name, object arg = null)
        {
            var m = Method(mb.GetType(), name);
            if (m == null || mb.m_Destroyed) return null;
            try
            {
                return m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { arg } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        // ---- activation ----

        internal static void RefreshActivation(GameObject go)
        {
            if (s_Suspend > 0 || go.m_Destroyed) return;
            foreach (var t in go.transform.Subtree().ToArray())
            {
                bool active = t.gameObject.activeInHierarchy;
                foreach (var mb in t.gameObject.Live.OfType<MonoBehaviour>().ToArray())
                {
                    if (active && !mb.m_Awoken)
                    {
                        mb.m_Awoken = true;
                        Invoke(mb, "Awake");
                    }
                    bool on = active && mb.enabled && !mb.m_Destroyed;
                    if (on && !mb.m_IsOn)
                    {
                        mb.m_IsOn = true;
                        Invoke(mb, "OnEnable");
                    }
                    else if (!on && mb.m_IsOn)
                    {
                        mb.m_IsOn = false;
                        Invoke(mb, "OnDisable");
                    }
                    if (!active) mb.StopAllCoroutines();
                }
            }
        }

        static IEnumerable<MonoBehaviour> Running() =>
            SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.Live.OfType<MonoBehaviour>()).ToArray();

        static void RunStarts()
        {
            for (int guard = 0; guard < 8; guard++)
            {
                var pending = Running().Where(mb => mb.m_IsOn && !mb.m_Started).ToArray();
                if (pending.Length == 0) return;
                foreach (var mb in pending)
                {
                    if (!mb.m_IsOn || mb.m_Started) continue;
                    mb.m_Started = true;
                    if (Invoke(mb, "Start") is IEnumerator routine) StartCoroutine(mb, routine);
                }
            }
        }

        static void Call(string message)
        {
            foreach (var mb in Running())
                if (mb.m_IsOn && mb.m_Started && Has(mb, message)) Invoke(mb, message);
        }

        // ---- the frame ----

        internal static void Frame(float dt)
        {
            s_Frame++;
            s_Time += dt;
            RunStarts();
            s_FixedAccumulator += dt;
            Time.deltaTime = Time.fixedDeltaTime;
            while (s_FixedAccumulator >= Time.fixedDeltaTime - 1e-7)
            {
                s_FixedAccumulator -= Time.fixedDeltaTime;
                Call("FixedUpdate");
                foreach (var body in SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Rigidbody2D>()))
                    body.Step(Time.fixedDeltaTime);
            }
            Time.deltaTime = dt;
            RunStarts();
            Call("Update");
            StepCoroutines();
            Call("LateUpdate");
            Input.s_Down.Clear();
            foreach (var r in SceneObjects().SelectMany(g => g.GetComponents<Renderer>()))
            {
                bool visible = r.isVisible;
                // Only the change to visible sends a message; OnBecameInvisible, which Unity sends
                // when a renderer stops being visible, is never sent here.
                if (visible && !r.m_WasVisible) r.gameObject.SendMessage("OnBecameVisible");
                r.m_WasVisible = visible;
            }
            FlushDestroyed();
            if (s_PendingScene != null)
            {
                string scene = s_PendingScene;
                s_PendingScene = null;
                SceneManagement.SceneManager.Load(scene);
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { m_Owner = owner, m_Root = routine };
            c.m_Stack.Push(routine);
            owner.m_Coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            while (!c.m_Done)
            {
                if (c.m_Owner.m_Destroyed || !c.m_Owner.gameObject.activeInHierarchy) { c.m_Done = true; break; }
                var top = c.m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); c.m_Done = true; break; }
                if (!more)
                {
                    c.m_Stack.Pop();
                    if (c.m_Stack.Count == 0) { c.m_Done = true; break; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { c.m_Stack.Push(nested); continue; }
                c.m_Wait = y;
                c.m_ResumeFrame = s_Frame + 1;
                if (y is WaitForSeconds w) c.m_ResumeTime = s_Time + w.m_Seconds;
                break;
            }
            if (c.m_Done) c.m_Owner.m_Coroutines.Remove(c);
        }

        static bool Ready(Coroutine c)
        {
            if (s_Frame < c.m_ResumeFrame) return false;
            switch (c.m_Wait)
            {
                case WaitForSeconds _: return s_Time >= c.m_ResumeTime - 1e-6;
                case WWW www: return www.isDone;
                case Coroutine other: return other.m_Done;
                case AsyncOperation op: return op.isDone;
                // Any other yielded value resumes at the next coroutine pass after Update, so a
                // wait that Unity times to the end of the frame or to a fixed step is not kept
                // here.
                default: return true;
            }
        }

        static void StepCoroutines()
        {
            foreach (var mb in Running())
                foreach (var c in mb.m_Coroutines.ToArray())
                    if (!c.m_Done && Ready(c)) Advance(c);
        }

        // ---- destroy ----

        internal static void Destroy(Object obj)
        {
            if (!Object.IsNull(obj) && !s_DestroyQueue.Contains(obj)) s_DestroyQueue.Add(obj);
        }

        internal static void FlushDestroyed()
        {
            while (s_DestroyQueue.Count > 0)
            {
                var obj = s_DestroyQueue[0];
                s_DestroyQueue.RemoveAt(0);
                if (obj is GameObject go) DestroyNow(go);
                else if (obj is Component c && !c.m_Destroyed) DestroyComponent(c);
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.m_IsOn) { mb.m_IsOn = false; Invoke(mb, "OnDisable"); }
                if (mb.m_Awoken) Invoke(mb, "OnDestroy");
                mb.StopAllCoroutines();
            }
            c.m_Destroyed = true;
        }

        internal static void DestroyNow(GameObject go)
        {
            if (go.m_Destroyed) return;
            foreach (var t in go.transform.Subtree().Reverse().ToArray())
            {
                foreach (var c in t.gameObject.m_Components.ToArray()) DestroyComponent(c);
                t.gameObject.m_Destroyed = true;
                s_Objects.Remove(t.gameObject);
            }
            go.transform.m_Parent?.m_Children.Remove(go.transform);
            go.transform.m_Parent = null;
        }

        // ---- instantiate ----

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            var source = original is Component comp ? comp.gameObject : original as GameObject;
            // Objects other than GameObjects and components, such as assets, are refused here,
            // while Unity's Instantiate copies any Object.
            if (source == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>();
            s_Suspend++;
            GameObject clone;
            try
            {
                clone = CloneTree(source, null, map);
                foreach (var pair in map)
                    if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            }
            finally { s_Suspend--; }
            clone.name = source.name + "(Clone)";
            clone.transform.m_LocalPosition = position ?? source.transform.position;
            clone.transform.m_LocalRotation = rotation ?? source.transform.rotation;
            RefreshActivation(clone);
            return original is Component ? map[original] : clone;
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { m_Tag = src.m_Tag, layer = src.layer, m_ActiveSelf = src.m_ActiveSelf };
            map[src] = go;
            map[src.transform] = go.transform;
            var t = go.transform;
            t.m_LocalPosition = src.transform.m_LocalPosition;
            t.m_LocalRotation = src.transform.m_LocalRotation;
            t.m_LocalScale = src.transform.m_LocalScale;
            if (parent != null) { t.m_Parent = parent; parent.m_Children.Add(t); }
            foreach (var c in src.Live.Where(c => !(c is Transform)))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_GameObject = go;
                go.m_Components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in src.transform.m_Children) CloneTree(child.gameObject, t, map);
            return go;
        }

        static readonly Assembly s_EngineAssembly = typeof(World).Assembly;

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (var type = from.GetType(); type != null && type != typeof(Object); type = type.BaseType)
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField)) || type.Assembly == s_EngineAssembly;
                    if (!serialized || !Serializable(f.FieldType)) continue;
                    f.SetValue(to, CloneValue(f.GetValue(from), map));
                }
        }

        static bool Serializable(Type t) =>
            t.IsPrimitive || t.IsEnum || t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) ||
            (t.IsArray && Serializable(t.GetElementType())) ||
            (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0])) ||
            t.IsDefined(typeof(SerializableAttribute), false) && t.IsClass && !t.IsGenericType;

        static object CloneValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var c) ? c : o;
                case string _: return value;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CloneValue(a.GetValue(i), map), i);
                    return arr;
                case IList list when value.GetType().IsGenericType:
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) copy.Add(CloneValue(item, map));
                    return copy;
            }
            var type = value.GetType();
            // A struct is copied whole, so an object reference held inside it keeps pointing at
            // the original rather than the clone, unlike Unity, which remaps references to objects
            // in the instantiated hierarchy.
            if (type.IsValueType) return value;
            var inst = Activator.CreateInstance(type, true);
            CopyFields(value, inst, map);
            return inst;
        }
    }
}
