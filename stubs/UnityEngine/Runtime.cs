// Stand-in for Unity's player loop: keeps the scene's objects, loads levels through the builders that the
// host registers, runs the frames (Start, FixedUpdate + physics, mouse events, Update, coroutines,
// LateUpdate, OnGUI) and calls the scripts' messages by name. An exception in a script is logged and the
// frame goes on, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityStandIn
{
    public static class Runtime
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly HashSet<GameObject> kept = new HashSet<GameObject>();
        static readonly List<MonoBehaviour> toStart = new List<MonoBehaviour>();
        static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        static readonly List<Component> toAwake = new List<Component>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<string, Action> levels = new Dictionary<string, Action>();
        static readonly List<string> levelOrder = new List<string>();
        static bool building;
        static string pendingLevel;
        static float fixedAccumulator;
        static GameObject mouseDownTarget, hoverTarget;

        /// <summary>Every line the game logs (Debug.Log, exceptions, sounds, opened addresses); the host prints them.</summary>
        public static Action<string> Log = s => Console.Error.WriteLine(s);
        public static float FrameTime = 1f / 60f;
        public static bool QuitRequested;
        internal static bool quitAsked, quitCancelled;

        public static IReadOnlyList<GameObject> Objects => objects;
        internal static int LevelIndex(string name) => levelOrder.IndexOf(name);
        public static string LoadedLevel { get; private set; } = string.Empty;

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public object wait;
            public float resumeAt;
            public int steppedFrame; // a routine resumes at most once a frame: one started in Update waits for the next
            public Coroutine handle = new Coroutine();
        }

        /// <summary>Registers a level builder under the name the scripts load it by (the first one registered is level 0).</summary>
        public static void AddLevel(string name, Action build) { levels[name] = build; levelOrder.Add(name); }

        /// <summary>Forgets every object and level, as a fresh start of the player.</summary>
        public static void Reset()
        {
            objects.Clear(); kept.Clear(); toStart.Clear(); started.Clear(); toAwake.Clear(); toDestroy.Clear();
            routines.Clear(); levels.Clear(); levelOrder.Clear(); pendingLevel = null; LoadedLevel = string.Empty;
            QuitRequested = quitAsked = false; fixedAccumulator = 0; mouseDownTarget = hoverTarget = null;
            Time.Reset(); Input.Reset(); GUI.Reset(); Camera.ResetMain(); Physics.Reset(); Network.Reset();
        }

        /// <summary>Counts the changes of the scene's objects, components and active states.</summary>
        internal static int SceneVersion;

        internal static void Register(GameObject g) { objects.Add(g); SceneVersion++; }

        internal static void Added(Component c)
        {
            SceneVersion++;
            if (!(c is MonoBehaviour mb)) return;
            if (building || !c.gameObject.activeInHierarchy) toAwake.Add(c);
            else { Send(mb, "Awake"); toStart.Add(mb); }
        }

        /// <summary>Awakes the scripts that were waiting for their object to be active (or for their level to be built).</summary>
        internal static void AwakePending()
        {
            if (building) return;
            foreach (var c in toAwake.Where(c => c.gameObject.activeInHierarchy).ToList())
            {
                toAwake.Remove(c);
                Send((MonoBehaviour)c, "Awake");
                toStart.Add((MonoBehaviour)c);
            }
        }

        internal static void KeepOnLoad(Object target)
        {
            var g = target is Component c ? c.gameObject : target as GameObject;
            while (g != null && g.transform.parent != null) g = g.transform.parent.gameObject;
            if (g != null) kept.Add(g);
        }

        internal static void Destroy(Object obj) { if (obj) toDestroy.Add(obj); }

        public static void LoadLevel(string name)
        {
            if (!levels.ContainsKey(name)) { Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings."); return; }
            pendingLevel = name;
        }

        /// <summary>Loads a level now: destroys what is not kept, builds the level and awakes its scripts.</summary>
        public static void LoadLevelNow(string name)
        {
            foreach (var g in objects.ToList())
                if (!kept.Contains(Root(g))) DestroyNow(g);
            building = true;
            try { levels[name](); }
            finally { building = false; }
            LoadedLevel = name;
            Camera.ResetMain();
            AwakePending();
            foreach (var g in objects.ToList())
                if (kept.Contains(Root(g)))
                    foreach (var mb in g.components.OfType<MonoBehaviour>().ToList()) Send(mb, "OnLevelWasLoaded", new object[] { LevelIndex(name) });
        }

        static GameObject Root(GameObject g) { while (g.transform.parent != null) g = g.transform.parent.gameObject; return g; }

        static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject g)
            {
                foreach (Transform child in g.transform) DestroyNow(child.gameObject);
                foreach (var c in g.components.ToList()) DestroyNow(c);
                g.transform.parent?.children.Remove(g.transform);
                g.destroyed = true;
                objects.Remove(g);
                SceneVersion++;
                kept.Remove(g);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb) { routines.RemoveAll(r => r.owner == mb); if (started.Contains(mb) || !toAwake.Contains(mb)) Send(mb, "OnDestroy"); }
                c.destroyed = true;
                if (!(c is Transform)) c.gameObject.components.Remove(c);
                SceneVersion++;
                Physics.Forget(c);
            }
            else obj.destroyed = true;
        }

        internal static void StopCoroutinesOf(GameObject g) => routines.RemoveAll(r => r.owner.gameObject == g);

        static bool Live(MonoBehaviour mb) => mb && mb.enabled && mb.gameObject.activeInHierarchy;

        static IEnumerable<MonoBehaviour> Behaviours() =>
            objects.ToList().SelectMany(g => g.components.OfType<MonoBehaviour>().ToList()).Where(Live);

        static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();

        static MethodInfo[] Methods(Type t, string name)
        {
            if (methodCache.TryGetValue((t, name), out var m)) return m;
            var list = new List<MethodInfo>();
            for (var type = t; type != null && type != typeof(MonoBehaviour); type = type.BaseType)
                list.AddRange(type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(mi => mi.Name == name && !list.Any(o => o.GetBaseDefinition() == mi.GetBaseDefinition())));
            return methodCache[(t, name)] = list.ToArray();
        }

        /// <summary>Calls a message on one script as Unity does: by name, public or not, with the arguments it takes;
        /// a method that returns IEnumerator runs as a coroutine. Returns whether the script has the message.</summary>
        public static bool Send(MonoBehaviour mb, string message, object[] args = null)
        {
            args ??= Array.Empty<object>();
            var candidates = Methods(mb.GetType(), message);
            if (candidates.Length == 0) return false;
            var method = candidates.FirstOrDefault(mi => mi.GetParameters().Length == args.Length) ?? candidates[0];
            var ps = method.GetParameters();
            var call = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
                call[i] = i < args.Length ? args[i] : ps[i].ParameterType.IsValueType ? Activator.CreateInstance(ps[i].ParameterType) : null;
            try
            {
                var result = method.Invoke(mb, call);
                if (result is IEnumerator e) StartCoroutine(mb, e);
            }
            catch (TargetInvocationException ex) { LogException(mb, message, ex.InnerException); }
            catch (Exception ex) { LogException(mb, message, ex); }
            return true;
        }

        internal static void LogException(object where, string message, Exception ex) =>
            Log("[exception] " + (where is MonoBehaviour mb ? mb.GetType().Name + " on " + SafeName(mb) : where) + "." + message + ": " + ex);

        static string SafeName(MonoBehaviour mb) { try { return mb.gameObject.name; } catch { return "?"; } }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var r = new Routine { owner = owner, body = body };
            if (Step(r)) routines.Add(r);
            return r.handle;
        }

        static bool Step(Routine r)
        {
            r.steppedFrame = Time.frameCount;
            try
            {
                if (!r.body.MoveNext()) { r.handle.done = true; return false; }
            }
            catch (Exception ex) { LogException(r.owner, "coroutine", ex); r.handle.done = true; return false; }
            r.wait = r.body.Current;
            if (r.wait is WaitForSeconds w) r.resumeAt = Time.time + w.seconds;
            return true;
        }

        static bool Ready(Routine r) => r.wait switch
        {
            WaitForSeconds _ => Time.time >= r.resumeAt,
            WWW www => www.isDone,
            Coroutine c => c.done,
            _ => true,
        };

        static void RunCoroutines()
        {
            foreach (var r in routines.ToList())
            {
                if (!routines.Contains(r)) continue;
                if (!r.owner || !r.owner.gameObject.activeInHierarchy) { routines.Remove(r); continue; }
                if (r.steppedFrame == Time.frameCount || !Ready(r)) continue;
                if (!Step(r)) routines.Remove(r);
            }
        }

        /// <summary>Waits (in real time, the game's clock standing) until the requests that coroutines wait for are answered.</summary>
        public static void WaitForRequests(TimeSpan max)
        {
            var until = DateTime.UtcNow + max;
            while (routines.Any(r => r.wait is WWW w && !w.isDone) && DateTime.UtcNow < until) System.Threading.Thread.Sleep(1);
        }

        /// <summary>Runs one frame of the game.</summary>
        public static void Frame()
        {
            if (pendingLevel != null) { var l = pendingLevel; pendingLevel = null; LoadLevelNow(l); }
            Time.BeginFrame(FrameTime);
            Input.BeginFrame();
            Network.Poll();

            foreach (var mb in toStart.ToList())
            {
                if (!Live(mb)) continue;
                toStart.Remove(mb);
                started.Add(mb);
                Send(mb, "Start");
            }

            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixed = true;
                foreach (var mb in Behaviours()) if (started.Contains(mb)) Send(mb, "FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                Time.inFixed = false;
            }

            MouseEvents();
            foreach (var mb in Behaviours()) if (started.Contains(mb)) Send(mb, "Update");
            RunCoroutines();
            foreach (var mb in Behaviours()) if (started.Contains(mb)) Send(mb, "LateUpdate");
            GUI.RunFrame(Behaviours().Where(mb => started.Contains(mb)).ToList());

            foreach (var o in toDestroy.ToList()) DestroyNow(o);
            toDestroy.Clear();
            Network.Stream();
            Input.EndFrame();
            if (quitAsked) Quit();
        }

        // OnMouseDown / Drag / Up / Over by a ray from the main camera through the mouse to the colliders.
        static void MouseEvents()
        {
            var cam = Camera.main;
            GameObject hit = null;
            if (cam != null && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out RaycastHit h, 10000f))
                hit = h.collider.gameObject;
            if (Input.GetMouseButtonDown(0)) { mouseDownTarget = hit; if (hit) SendAll(hit, "OnMouseDown"); }
            if (mouseDownTarget && Input.GetMouseButton(0) && !Input.GetMouseButtonDown(0)) SendAll(mouseDownTarget, "OnMouseDrag");
            if (Input.GetMouseButtonUp(0))
            {
                if (mouseDownTarget) SendAll(mouseDownTarget, "OnMouseUp");
                mouseDownTarget = null;
            }
            if (hoverTarget && hoverTarget != hit) SendAll(hoverTarget, "OnMouseExit");
            if (hit && hit != hoverTarget) SendAll(hit, "OnMouseEnter");
            hoverTarget = hit;
            if (hit) SendAll(hit, "OnMouseOver");
        }

        internal static void SendAll(GameObject g, string message, params object[] args)
        {
            foreach (var mb in g.components.OfType<MonoBehaviour>().ToList())
                if (Live(mb)) Send(mb, message, args);
        }

        /// <summary>A message to every live script, as Unity sends the network's messages.</summary>
        internal static void Broadcast(string message, params object[] args)
        {
            foreach (var mb in Behaviours().ToList()) Send(mb, message, args);
        }

        /// <summary>Collision and trigger messages reach disabled scripts too, as in Unity.</summary>
        internal static void SendPhysics(GameObject g, string message, object arg)
        {
            foreach (var mb in g.components.OfType<MonoBehaviour>().ToList())
                if (mb && mb.gameObject.activeInHierarchy) Send(mb, message, new[] { arg });
        }

        /// <summary>Runs an [RPC] method of the object's scripts; a last NetworkMessageInfo parameter is filled in.</summary>
        internal static void SendRpc(GameObject g, string name, object[] args, NetworkMessageInfo info)
        {
            foreach (var mb in g.components.OfType<MonoBehaviour>().ToList())
            {
                var m = Methods(mb.GetType(), name).FirstOrDefault(mi => mi.IsDefined(typeof(RPC), true));
                if (m == null) continue;
                var ps = m.GetParameters();
                var call = ps.Length > 0 && ps[ps.Length - 1].ParameterType == typeof(NetworkMessageInfo) ? args.Append(info).ToArray() : args;
                Send(mb, name, call);
            }
        }

        /// <summary>Sends OnApplicationQuit to every script, as Unity does before it closes; the player closes
        /// (QuitRequested) unless a script calls Application.CancelQuit.</summary>
        public static void Quit()
        {
            quitAsked = quitCancelled = false;
            foreach (var mb in Behaviours().ToList()) Send(mb, "OnApplicationQuit");
            PlayerPrefs.Save();
            if (!quitCancelled) QuitRequested = true;
        }
    }
}
