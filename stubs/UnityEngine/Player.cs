// Stand-in for Unity's player loop (the Unity engine is not on this machine): Awake/Start/Update/
// FixedUpdate messages, Invoke by name, coroutines and end-of-frame destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Runs frames of the scene; Run drives it from a text screen (see TextScreen.cs).</summary>
    public static partial class Player
    {
        class PendingInvoke { public MonoBehaviour target; public string method; public float due; }

        static readonly List<GameObject> sceneObjects = new List<GameObject>();
        static readonly HashSet<GameObject> sceneSet = new HashSet<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static double lastFrameAt = -1;
        static int frameCount;

        /// <summary>Frames run since the last Reset.</summary>
        public static int FrameCount { get { return frameCount; } }

        // ---- registration ------------------------------------------------------------------

        internal static void RegisterObject(GameObject go) {
            if (sceneSet.Add(go)) sceneObjects.Add(go);
        }

        internal static List<GameObject> Roots() {
            var roots = new List<GameObject>();
            foreach (var go in sceneObjects) if (!go.destroyed && (object)go.transform.parent == null) roots.Add(go);
            return roots;
        }

        internal static int RootIndex(GameObject go) { return Roots().IndexOf(go); }

        internal static void SetRootIndex(GameObject go, int index) {
            var roots = Roots();
            roots.Remove(go);
            index = Math.Max(0, Math.Min(index, roots.Count));
            sceneObjects.Remove(go);
            if (index >= roots.Count) sceneObjects.Add(go);
            else sceneObjects.Insert(sceneObjects.IndexOf(roots[index]), go);
        }

        internal static void ComponentAdded(Component c) {
            if (c is MonoBehaviour mb) { behaviours.Add(mb); pendingStart.Add(mb); }
        }

        // ---- messages ------------------------------------------------------------------------

        static MethodInfo FindMethod(Type type, string name) {
            var key = (type, name);
            if (methodCache.TryGetValue(key, out var found)) return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
                found = t.GetMethod(name, flags, null, Type.EmptyTypes, null);
                if (found != null) break;
            }
            methodCache[key] = found;
            return found;
        }

        /// <summary>Calls a parameterless method by name (any visibility); exceptions are logged, as Unity does.</summary>
        internal static bool SendMessage(Component target, string name) {
            var m = FindMethod(target.GetType(), name);
            if (m == null) return false;
            try {
                m.Invoke(target, null);
            } catch (TargetInvocationException e) {
                Debug.LogException(e.InnerException ?? e);
            }
            return true;
        }

        static bool Alive(Component c) { return !c.destroyed && (object)c.gameObject != null && !c.gameObject.destroyed; }

        // ---- invoke ----------------------------------------------------------------------------

        internal static void AddInvoke(MonoBehaviour target, string method, float delay) {
            invokes.Add(new PendingInvoke { target = target, method = method, due = Time.time + Math.Max(0f, delay) });
        }

        internal static void CancelInvokes(MonoBehaviour target, string method) {
            invokes.RemoveAll(i => i.target == (object)target && (method == null || i.method == method));
        }

        internal static bool HasInvoke(MonoBehaviour target, string method) {
            return invokes.Exists(i => i.target == (object)target && i.method == method);
        }

        // ---- coroutines ----------------------------------------------------------------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
            // The routine runs up to its first yield even when the owner's object is inactive.
            // Unity refuses to start a coroutine on an inactive GameObject and logs an error.
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            Step(co);
            if (!co.done) coroutines.Add(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner) {
            foreach (var co in coroutines) if (co.owner == (object)owner) co.done = true;
        }

        static void Step(Coroutine co) {
            co.lastStepFrame = frameCount;
            co.waitingOn = null;
            while (!co.done) {
                if (co.stack.Count == 0) { co.done = true; return; }
                var e = co.stack.Peek();
                bool moved;
                try {
                    moved = e.MoveNext();
                } catch (Exception ex) {
                    Debug.LogException(ex);
                    co.done = true;
                    return;
                }
                if (!moved) { co.stack.Pop(); continue; }
                if (e.Current is IEnumerator sub) { co.stack.Push(sub); continue; }
                co.waitingOn = e.Current;
                return;
            }
        }

        static bool Ready(Coroutine co) {
            var w = co.waitingOn;
            if (w is WaitForEndOfFrame) return false;
            if (w is WWW www) return www.isDone;
            if (w is Coroutine other) return other.done;
            return co.lastStepFrame != frameCount;
        }

        // ---- frame -----------------------------------------------------------------------------

        /// <summary>Runs one frame: Start, FixedUpdate, Update, due Invokes, coroutines, end of frame, destroys.</summary>
        public static void Frame() {
            frameCount++;
            double now = clock.Elapsed.TotalSeconds;
            float dt = lastFrameAt < 0 ? 0.02f : (float)(now - lastFrameAt);
            lastFrameAt = now;
            // Time.deltaTime is held between 0.001 and 0.1 s of real time. Unity caps it by
            // Time.maximumDeltaTime, a third of a second by default.
            Time.Advance(Math.Min(Math.Max(dt, 0.001f), 0.1f));
            Input.BeginFrame();

            RunStarts();
            // FixedUpdate runs exactly once per frame with the same varying step as Update. Unity
            // runs it on a fixed timestep, zero or more times per frame.
            foreach (var b in behaviours.ToArray()) if (Started(b) && b.isActiveAndEnabled) SendMessage(b, "FixedUpdate");
            foreach (var b in behaviours.ToArray()) if (Started(b) && b.isActiveAndEnabled) SendMessage(b, "Update");
            RunInvokes();

            foreach (var co in coroutines.ToArray()) {
                if (co.done) continue;
                if (!Alive(co.owner)) { co.done = true; continue; }
                // A coroutine on an inactive object is paused here and resumes when the object is
                // active again. Unity stops the coroutines of a GameObject that is deactivated.
                if (!co.owner.gameObject.activeInHierarchy) continue;
                if (Ready(co)) Step(co);
            }
            foreach (var co in coroutines.ToArray()) {
                if (co.done || !(co.waitingOn is WaitForEndOfFrame)) continue;
                if (!Alive(co.owner)) { co.done = true; continue; }
                if (co.owner.gameObject.activeInHierarchy) Step(co);
            }
            coroutines.RemoveAll(c => c.done);

            Input.EndFrame();
            ProcessDestroys();
        }

        static bool Started(MonoBehaviour b) { return Alive(b) && !pendingStart.Contains(b); }

        static void RunStarts() {
            for (int pass = 0; pass < 20; pass++) {
                bool any = false;
                foreach (var b in pendingStart.ToArray()) {
                    if (!Alive(b)) { pendingStart.Remove(b); continue; }
                    if (!b.isActiveAndEnabled) continue;
                    pendingStart.Remove(b);
                    any = true;
                    SendMessage(b, "Start");
                }
                if (!any) return;
            }
        }

        static void RunInvokes() {
            foreach (var inv in invokes.ToArray()) {
                if (inv.due > Time.time || !invokes.Contains(inv)) continue;
                if (!Alive(inv.target)) { invokes.Remove(inv); continue; }
                if (!inv.target.gameObject.activeInHierarchy) continue;
                invokes.Remove(inv);
                if (!SendMessage(inv.target, inv.method))
                    Debug.LogError("Trying to Invoke method: " + inv.target.GetType().Name + "." + inv.method + " couldn't be called.");
            }
        }

        // ---- destroy ---------------------------------------------------------------------------

        internal static void QueueDestroy(Object o) { if (!destroyQueue.Contains(o)) destroyQueue.Add(o); }

        static void ProcessDestroys() {
            for (int pass = 0; pass < 50 && destroyQueue.Count > 0; pass++) {
                var batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (var o in batch) {
                    if (o.destroyed) continue;
                    if (o is GameObject go) DestroyObject(go);
                    else if (o is Component c && !(c is Transform)) DestroyComponent(c);
                }
            }
        }

        static void DestroyComponent(Component c) {
            // Only OnDestroy is sent. Unity first sends OnDisable to a behaviour that is enabled
            // on an active object, and it skips OnDestroy for a behaviour whose object was never
            // active.
            if (c is MonoBehaviour mb) SendMessage(mb, "OnDestroy");
            c.destroyed = true;
            if ((object)c.gameObject != null) c.gameObject.components.Remove(c);
            Forget(c);
        }

        static void Forget(Component c) {
            if (c is MonoBehaviour mb) {
                behaviours.Remove(mb);
                pendingStart.Remove(mb);
                invokes.RemoveAll(i => i.target == (object)mb);
                foreach (var co in coroutines) if (co.owner == (object)mb) co.done = true;
            }
        }

        static void DestroyObject(GameObject go) {
            var all = new List<GameObject>();
            Subtree(go, all);
            foreach (var g in all)
                foreach (var c in g.components.ToArray()) if (c is MonoBehaviour mb && !mb.destroyed) SendMessage(mb, "OnDestroy");
            foreach (var g in all) {
                foreach (var c in g.components) { c.destroyed = true; Forget(c); }
                g.destroyed = true;
                sceneSet.Remove(g);
            }
            sceneObjects.RemoveAll(g => g.destroyed);
            var parent = go.transform.parent;
            if ((object)parent != null) parent.RemoveChild(go.transform);
        }

        static void Subtree(GameObject go, List<GameObject> into) {
            into.Add(go);
            foreach (var t in go.transform.ChildList()) Subtree(t.gameObject, into);
        }

        // ---- idle / reset ----------------------------------------------------------------------

        static bool WaitingOnWeb() {
            foreach (var co in coroutines)
                if (!co.done && co.waitingOn is WWW w && !w.isDone && Alive(co.owner) && co.owner.gameObject.activeInHierarchy) return true;
            return false;
        }

        static bool Busy() {
            if (destroyQueue.Count > 0) return true;
            foreach (var b in pendingStart) if (Alive(b) && b.isActiveAndEnabled) return true;
            foreach (var co in coroutines) if (!co.done && Alive(co.owner) && co.owner.gameObject.activeInHierarchy) return true;
            foreach (var i in invokes) if (i.due <= Time.time + 0.25f && Alive(i.target) && i.target.gameObject.activeInHierarchy) return true;
            return false;
        }

        /// <summary>
        /// Runs frames until nothing is pending (Start, coroutines, short Invokes, destroys): at least two,
        /// at most maxFrames, longer only while a web request is still running (up to 30 s).
        /// </summary>
        public static void RunUntilIdle(int maxFrames = 1000) {
            var started = clock.Elapsed.TotalSeconds;
            for (int n = 0; ; n++) {
                if (n >= 2 && !Busy()) return;
                bool web = WaitingOnWeb();
                if (n >= maxFrames && !(web && clock.Elapsed.TotalSeconds - started < 30)) return;
                if (n >= 2 && (web || !Input.HasQueued())) System.Threading.Thread.Sleep(web ? 5 : 2);
                Frame();
                if (QuitRequested) return;
            }
        }

        /// <summary>Runs frames for the given real time.</summary>
        public static void RunFor(float seconds) {
            var end = clock.Elapsed.TotalSeconds + seconds;
            while (clock.Elapsed.TotalSeconds < end && !QuitRequested) {
                Frame();
                System.Threading.Thread.Sleep(5);
            }
        }

        /// <summary>Destroys every object and clears all queues and static state, for a fresh boot.</summary>
        public static void Reset() {
            foreach (var go in Roots()) QueueDestroy(go);
            ProcessDestroys();
            sceneObjects.Clear();
            sceneSet.Clear();
            behaviours.Clear();
            pendingStart.Clear();
            invokes.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            frameCount = 0;
            lastFrameAt = -1;
            Time.ResetClock();
            Input.ResetState();
            UnityEngine.Screen.orientation = ScreenOrientation.Portrait;
            QuitRequested = false;
            output = null;
        }
    }
}
