// Stand-in for the Unity player's frame loop: the scene's objects, the messages sent to
// MonoBehaviours (found by name, most derived declaration first), coroutines, physics steps and
// deferred destroys, run one frame at a time by Engine.Frame / Engine.Run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<(Object obj, float time)> destroys = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static float fixedAccumulator;

        /// <summary>Every exception thrown by a message or coroutine, as Unity logs them.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        /// <summary>Called with each logged exception (the host prints it to standard error).</summary>
        public static Action<Exception> OnError;

        public static IEnumerable<GameObject> SceneObjects => objects.Where(o => !o.destroyed);

        public static void Reset()
        {
            // The old scene's objects count as destroyed, so statics still holding them read null.
            foreach (var go in objects)
            {
                foreach (var c in go.components) c.destroyed = true;
                go.destroyed = true;
            }
            objects.Clear(); behaviours.Clear(); destroys.Clear(); Errors.Clear();
            Physics2D.contacts.Clear();
            Resources.cache.Clear();
            Time.time = 0; Time.frameCount = 0; fixedAccumulator = 0;
            Application.targetFrameRate = 60;
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds * Application.targetFrameRate);
            for (int i = 0; i < frames; i++) Frame();
        }

        public static void Frame()
        {
            // deltaTime is always 1 / targetFrameRate here, not measured time as in Unity, so
            // every frame advances Time.time by the same step: 1/60 s at 60.
            Time.deltaTime = 1f / Application.targetFrameRate;
            Time.time += Time.deltaTime;
            Time.frameCount++;
            RunStarts();
            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                float dt = Time.deltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                SendAll("FixedUpdate");
                Physics2D.Step(Time.fixedDeltaTime);
                ResumeAll(c => c.waiting is WaitForFixedUpdate);
                Time.deltaTime = dt;
                RunStarts();
            }
            SendAll("Update");
            ResumeAll(c => (c.waiting == null && c.frame < Time.frameCount) || (c.waiting is WaitForSeconds && Time.time >= c.resumeAt - 1e-5f)
                || (c.waiting is Coroutine w && w.done));
            SendAll("LateUpdate");
            var due = destroys.Where(d => d.time <= Time.time + 1e-5f).ToList();
            foreach (var d in due) { destroys.Remove(d); DestroyNow(d.obj); }
        }

        /// <summary>A message to every started behaviour that is still active when its turn comes.</summary>
        static void SendAll(string message)
        {
            foreach (var mb in behaviours.Where(b => b.started).ToList())
                if (!mb.destroyed && mb.isActiveAndEnabled) Send(mb, message);
        }

        static void RunStarts()
        {
            while (true)
            {
                var pending = behaviours.Where(b => !b.destroyed && !b.started && b.awoken && b.enabled && b.gameObject.activeInHierarchy).ToList();
                if (pending.Count == 0) return;
                foreach (var mb in pending)
                {
                    if (mb.started || mb.destroyed) continue;
                    mb.started = true;
                    Send(mb, "Start");
                }
            }
        }

        static void ResumeAll(Func<Coroutine, bool> ready)
        {
            var waiting = behaviours.Where(mb => !mb.destroyed).SelectMany(mb => mb.coroutines).ToList();
            foreach (var co in waiting)
                if (!co.done && co.owner.gameObject.activeInHierarchy && ready(co)) Step(co);
        }

        /// <summary>Runs a coroutine to its next yield.</summary>
        internal static void Step(Coroutine co)
        {
            co.frame = Time.frameCount;
            while (co.stack.Count > 0)
            {
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { LogError(e); more = false; co.stack.Clear(); break; }
                if (co.done) return;
                if (!more) { co.stack.Pop(); continue; }
                var y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.waiting = y;
                if (y is WaitForSeconds ws) co.resumeAt = Time.time + ws.seconds;
                // A yielded WWW is treated as finished at once and resumes next frame, whereas
                // Unity waits until its download is done.
                if (y is WWW www) co.waiting = null;
                return;
            }
            co.done = true;
            co.owner.coroutines.Remove(co);
        }

        internal static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return methods[(type, name)] = m;
        }

        internal static void Send(MonoBehaviour mb, string name, object arg = null)
        {
            var m = Method(mb.GetType(), name);
            if (m == null) return;
            try
            {
                var r = m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { arg } : null);
                if (r is IEnumerator e) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { LogError(e.InnerException); }
        }

        internal static void LogError(Exception e)
        {
            Errors.Add(e);
            OnError?.Invoke(e);
        }

        internal static void Register(MonoBehaviour mb) => behaviours.Add(mb);

        /// <summary>Awake for every behaviour under go that is now active and has not woken.</summary>
        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (var c in go.components.ToList())
                if (c is MonoBehaviour mb && !mb.awoken && !mb.destroyed)
                {
                    mb.awoken = true;
                    Send(mb, "Awake");
                }
            foreach (var ch in go.transform.children.ToList())
                if (ch.gameObject.activeSelf) Activate(ch.gameObject);
        }

        /// <summary>Stops the coroutines and trigger contacts of everything under go.</summary>
        internal static void Deactivate(GameObject go)
        {
            // No OnDisable is sent when an object is deactivated or destroyed, unlike Unity, which
            // calls it on each enabled behaviour.
            foreach (var c in go.components)
            {
                if (c is MonoBehaviour mb) mb.StopAllCoroutines();
                if (c is Collider2D col) Physics2D.Drop(col);
            }
            foreach (var ch in go.transform.children) Deactivate(ch.gameObject);
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                go.transform.parentT?.children.Remove(go.transform);
                DestroyTree(go);
            }
            else if (o is Component c)
            {
                if (c is Collider2D col) Physics2D.Drop(col);
                c.gameObject.components.Remove(c);
                Kill(c);
            }
            else o.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            if (go.activeInHierarchy) Deactivate(go);
            foreach (var c in go.components.ToList()) Kill(c);
            foreach (var ch in go.transform.children.ToList()) DestroyTree(ch.gameObject);
            go.destroyed = true;
            objects.Remove(go);
        }

        static void Kill(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
                if (mb.awoken) Send(mb, "OnDestroy");
                behaviours.Remove(mb);
            }
            c.destroyed = true;
        }

        internal static bool PathEndsWith(Transform t, string path)
        {
            var parts = path.Split('/');
            for (int i = parts.Length - 1; i >= 0; i--, t = t.parentT)
                if (t == null || t.name != parts[i]) return false;
            return true;
        }

        /// <summary>As Unity's serializer: null public lists and arrays of a new behaviour become empty.</summary>
        internal static void InitSerialized(Component c)
        {
            if (!(c is MonoBehaviour)) return;
            foreach (var f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (f.GetValue(c) != null) continue;
                if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                    f.SetValue(c, Activator.CreateInstance(f.FieldType));
            }
        }

        /// <summary>Deep copy of a tree: its objects, their components and the values they hold;
        /// references into the tree point at the copies. The copy is in the scene, not yet woken.</summary>
        internal static GameObject Clone(GameObject src, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            var copy = CloneTree(src, parent, map);
            foreach (var pair in map)
                if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
            copy.name = src.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Value is MonoBehaviour mb) Register(mb);
            return copy;
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag };
            go.SetActiveRaw(src.activeSelf);
            map[src] = go;
            foreach (var c in src.components)
            {
                Component n;
                if (c is Transform)
                {
                    if (c is RectTransform) go.AddComponentRaw(typeof(RectTransform));
                    n = go.transform;
                }
                else n = go.AddComponentRaw(c.GetType());
                map[c] = n;
            }
            var t = go.transform;
            t.parentT = parent;
            parent?.children.Add(t);
            foreach (var ch in src.transform.children) CloneTree(ch.gameObject, t, map);
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            bool stub = from.GetType().Assembly == typeof(Engine).Assembly;
            for (var t = from.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.GetCustomAttribute<NonSerializedAttribute>() != null || (!stub && !f.IsPublic)) continue;
                    if (t == typeof(Transform) && (f.Name == "parentT" || f.Name == "children")) continue;
                    var v = f.GetValue(from);
                    if (v is Object o && map.TryGetValue(o, out var mapped)) v = mapped;
                    else if (v is Events.UnityEventBase ev) v = Activator.CreateInstance(ev.GetType());
                    else if (v is ICloneable cl && !(v is string)) v = cl.Clone();
                    else if (v is IList list && v.GetType().IsGenericType)
                    {
                        var nl = (IList)Activator.CreateInstance(v.GetType());
                        foreach (var item in list) nl.Add(item is Object io && map.TryGetValue(io, out var m2) ? m2 : item);
                        v = nl;
                    }
                    f.SetValue(to, v);
                }
            if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
        }
    }

    public static class Time
    {
        public static float deltaTime = 1f / 60;
        public static float fixedDeltaTime = 0.02f;
        public static float time;
        public static int frameCount;
    }

    public enum RuntimePlatform { Android, IPhonePlayer }

    public static class Application
    {
        /// <summary>
        /// Starts at 60, where Unity's default is -1; Frame and Run divide by it or multiply by it,
        /// so it must stay above zero.
        /// </summary>
        public static int targetFrameRate = 60;
        /// <summary>
        /// Always Android, whatever the host runs on, where Unity reports the platform the player
        /// actually runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
    }

    public static class Debug
    {
        /// <summary>Called with each logged message (the host prints it).</summary>
        public static Action<string> OnLog;
        /// <summary>
        /// Only forwards to OnLog; with no handler the message is dropped, where Unity always
        /// writes it to its log.
        /// </summary>
        public static void Log(object message) => OnLog?.Invoke(message?.ToString());
    }
}
