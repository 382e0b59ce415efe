// Stand-in for the Unity player loop (not a Unity API): object registry, MonoBehaviour lifecycle, coroutines, destruction, frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public const int DontDestroyScene = -1;
        /// <summary>Length of one frame in seconds (the host's fixed step).</summary>
        public static float deltaTime = 1f / 30f;
        /// <summary>Raised once a frame after Update and coroutines (DOTween advances here).</summary>
        public static event Action tick;
        /// <summary>Raised by Reset: stand-ins clear their static state.</summary>
        public static event Action reset;
        /// <summary>Exceptions thrown by scripts (logged and collected, as Unity logs them and goes on).</summary>
        public static readonly List<Exception> errors = new List<Exception>();
        public static bool quitRequested;

        internal static int creatingAssets;
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> live = new List<Component>();
        static readonly List<Component> pendingStart = new List<Component>();
        static readonly List<GameObject> deferred = new List<GameObject>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        internal static readonly List<Coroutine> running = new List<Coroutine>();
        static int defer;
        static bool booted;

        internal static int CurrentSceneIndex { get { return SceneManager.building ?? SceneManager.activeIndex; } }

        /// <summary>A fresh world: no objects, time 0, no scenes, no input (for tests).</summary>
        public static void Reset()
        {
            objects.Clear(); live.Clear(); pendingStart.Clear(); deferred.Clear(); destroyQueue.Clear(); running.Clear();
            errors.Clear();
            defer = 0; creatingAssets = 0; booted = false; quitRequested = false;
            Time.Reset(); Input.Reset(); SceneManager.Reset(); Resources.Reset();
            reset?.Invoke();
        }

        /// <summary>Loads the first scene, then runs the [RuntimeInitializeOnLoadMethod] methods once (after Awake, before Start).</summary>
        public static void Boot(string scene)
        {
            SceneManager.LoadScene(scene);
            SceneManager.ApplyPending();
            if (booted) return;
            booted = true;
            foreach (Type t in typeof(Engine).Assembly.GetTypes())
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    if (m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>() != null) Guard(() => m.Invoke(null, null));
        }

        /// <summary>Runs frames for the given game seconds, or until Application.Quit.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / deltaTime);
            for (int i = 0; i < frames && !quitRequested; i++) Step();
        }

        /// <summary>One frame.</summary>
        public static void Step()
        {
            SceneManager.ApplyPending();
            Time.Advance(deltaTime);
            while (pendingStart.Count > 0)
            {
                Component[] starting = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (Component c in starting)
                {
                    if (!c || !c.enableCalled || c.started) continue;
                    c.started = true;
                    if (Call(c, "Start") is IEnumerator routine) ((MonoBehaviour)c).StartCoroutine(routine);
                }
            }
            Component[] all = live.ToArray();
            foreach (Component c in all) if (Active(c)) Call(c, "Update");
            RunCoroutines(false);
            Guard(() => tick?.Invoke());
            foreach (Component c in all) if (Active(c)) Guard(c.EngineUpdate);
            foreach (Component c in all) if (Active(c)) Call(c, "LateUpdate");
            GUI.BeginFrame();
            foreach (Component c in all) if (Active(c)) Call(c, "OnGUI");
            RunCoroutines(true);
            for (int i = 0; i < destroyQueue.Count; i++)
            {
                if (destroyQueue[i].Value > Time.time) continue;
                Object o = destroyQueue[i].Key;
                destroyQueue.RemoveAt(i--);
                DestroyNow(o);
            }
            objects.RemoveAll(g => g.destroyed);
            live.RemoveAll(c => c.destroyed);
            Input.EndFrame();
        }

        /// <summary>Sends OnApplicationFocus to every active script, as the player does when the app gains or loses focus.</summary>
        public static void Focus(bool hasFocus)
        {
            foreach (Component c in live.ToArray()) if (Active(c)) Call(c, "OnApplicationFocus", hasFocus);
        }

        static bool Active(Component c) { return c.enableCalled && !c.destroyed; }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (!co.owner) co.done = true;
                if (co.Ready(endOfFrame)) Guard(co.Step);
            }
            running.RemoveAll(co => co.done);
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            foreach (GameObject g in objects.ToArray()) if (!g.destroyed && !g.transform.root.gameObject.isAsset) yield return g;
        }

        /// <summary>Host: makes a GameObject tree a prefab asset (no lifecycle, not in the scene), as a scene's prefab references are.</summary>
        public static GameObject Prefab(GameObject go)
        {
            go.transform.root.gameObject.isAsset = true;
            Refresh(go);
            return go;
        }

        internal static IEnumerable<GameObject> AllObjects() { return objects.FindAll(g => !g.destroyed); }

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static void Added(Component c)
        {
            live.Add(c);
            Guard(c.EngineAwake);
            Refresh(c.gameObject);
        }

        internal static void BeginDefer() { defer++; }
        internal static void EndDefer()
        {
            if (--defer > 0) return;
            GameObject[] list = deferred.ToArray();
            deferred.Clear();
            foreach (GameObject go in list) if (!go.destroyed) Walk(go.transform);
        }

        /// <summary>Brings Awake/OnEnable/OnDisable up to date for a GameObject tree after a change of activation.</summary>
        internal static void Refresh(GameObject go)
        {
            if (defer > 0) { deferred.Add(go); return; }
            Walk(go.transform);
        }

        static void Walk(Transform t)
        {
            GameObject go = t.gameObject;
            if (go.destroyed) return;
            bool active = go.activeInHierarchy;
            foreach (Component c in go.components.ToArray())
            {
                if (c.destroyed || c.gameObjectField != go) continue;
                if (active && !c.awoken) { c.awoken = true; Call(c, "Awake"); }
                bool on = active && !c.destroyed && go.activeInHierarchy && !(c is Behaviour b && !b.enabled);
                if (on && !c.enableCalled)
                {
                    c.enableCalled = true;
                    Call(c, "OnEnable");
                    if (!c.started) pendingStart.Add(c);
                }
                else if (!on && c.enableCalled) { c.enableCalled = false; Call(c, "OnDisable"); }
                if (!active && c is MonoBehaviour m) m.StopAllCoroutines();
            }
            foreach (Transform child in t.children.ToArray()) Walk(child);
        }

        internal static void ScheduleDestroy(Object obj, float delay) { destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay)); }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                Kill(go);
                go.transform.AttachTo(null);
            }
            else if (obj is Component c)
            {
                Kill(c);
                c.gameObjectField.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        /// <summary>OnDisable for all, then OnDestroy for all (siblings can still be found in OnDestroy), then gone.</summary>
        static void Kill(GameObject go)
        {
            var comps = new List<Component>();
            var gos = new List<GameObject>();
            Collect(go, gos, comps);
            foreach (Component c in comps) if (c.enableCalled) { c.enableCalled = false; Call(c, "OnDisable"); }
            foreach (Component c in comps) if (c.awoken && !c.destroyed) { c.awoken = false; Call(c, "OnDestroy"); }
            foreach (Component c in comps) Kill(c);
            foreach (GameObject g in gos) g.destroyed = true;
        }

        static void Collect(GameObject go, List<GameObject> gos, List<Component> comps)
        {
            gos.Add(go);
            comps.AddRange(go.components);
            foreach (Transform child in go.transform.children) Collect(child.gameObject, gos, comps);
        }

        static void Kill(Component c)
        {
            if (c.destroyed) return;
            if (c.enableCalled) { c.enableCalled = false; Call(c, "OnDisable"); }
            if (c.awoken) { c.awoken = false; Call(c, "OnDestroy"); }
            if (c is MonoBehaviour m) m.StopAllCoroutines();
            c.destroyed = true;
        }

        static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Report(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e); }
        }

        internal static void Report(Exception e)
        {
            errors.Add(e);
            Debug.LogException(e);
        }

        static readonly Dictionary<(Type, string), Func<Component, object, object>> hooks = new Dictionary<(Type, string), Func<Component, object, object>>();

        /// <summary>Calls a Unity message (Awake, Start, Update...) on a script if its class declares it, any visibility.</summary>
        static object Call(Component c, string message, object arg = null)
        {
            if (!(c is MonoBehaviour)) return null;
            Func<Component, object, object> f;
            if (!hooks.TryGetValue((c.GetType(), message), out f)) hooks[(c.GetType(), message)] = f = Compile(c.GetType(), message);
            if (f == null) return null;
            try { return f(c, arg); }
            catch (Exception e) { Report(e); return null; }
        }

        static Func<Component, object, object> Compile(Type type, string message)
        {
            MethodInfo m = null;
            for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == message && mi.GetParameters().Length <= 1 && !mi.IsGenericMethod) { m = mi; break; }
            if (m == null) return null;
            ParameterExpression c = Expression.Parameter(typeof(Component)), a = Expression.Parameter(typeof(object));
            ParameterInfo[] ps = m.GetParameters();
            Expression call = Expression.Call(Expression.Convert(c, type), m, ps.Length == 0 ? new Expression[0] : new Expression[] { Expression.Convert(a, ps[0].ParameterType) });
            Expression body = m.ReturnType == typeof(void) ? (Expression)Expression.Block(call, Expression.Constant(null)) : Expression.Convert(call, typeof(object));
            return Expression.Lambda<Func<Component, object, object>>(body, c, a).Compile();
        }
    }
}
