// Stand-in for the Unity player's scene and frame loop (UnityEngine): lifecycle messages, invokes, coroutines,
// destroys, level loads, cloning; Host is the stand-in-only side that the example and the tests drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Stand-in only: what the Unity player does for the game (frames, keys, scenes, assets).</summary>
    public static class Host
    {
        public static event Action Resetting;
        public static readonly List<string> OpenedUrls = new List<string>();
        public static int QuitCount { get; internal set; }

        /// <summary>An empty world: no objects, prefs, levels, resources, keys, time, quit or URLs.</summary>
        public static void Reset()
        {
            if (Resetting != null) Resetting();
            foreach (var go in World.objects) { go.destroyed = true; go.components.ForEach(c => c.destroyed = true); }
            World.objects.Clear(); World.built.Clear(); World.destroyQueue.Clear();
            World.invokes.Clear(); World.coroutines.Clear(); World.levels.Clear(); World.resources.Clear();
            World.building = 0; World.frame = 0; World.pendingLevel = null;
            Physics2D.contacts.Clear();
            PlayerPrefs.DeleteAll();
            Time.time = 0; Time.deltaTime = 0; Time.timeScale = 1f;
            Input.held.Clear(); Input.down.Clear(); Input.pendingDown.Clear();
            Application.quit = false; Application.loadedLevelName = "";
            Application.internetReachability = NetworkReachability.NotReachable;
            OpenedUrls.Clear(); QuitCount = 0;
        }

        /// <summary>Runs one frame of the given length (scaled by Time.timeScale); nothing after Application.Quit.</summary>
        public static void Frame(float seconds = 1f / 60f) { World.Frame(seconds); }
        public static void Press(KeyCode key) { Input.held.Add(key); Input.pendingDown.Add(key); }
        public static void Release(KeyCode key) { Input.held.Remove(key); }
        public static void RegisterLevel(string name, Action build) { World.levels[name] = build; }
        public static void RegisterResource(string path, Object asset) { World.resources[path] = asset; }

        /// <summary>A prefab asset: out of the scene until instantiated.</summary>
        public static GameObject NewAsset(string name)
        {
            World.makingAsset = true;
            try { return new GameObject(name); } finally { World.makingAsset = false; }
        }

        /// <summary>Makes objects as one scene load: Awake and OnEnable run once all of them exist.</summary>
        public static void Build(Action build)
        {
            World.building++;
            try { build(); }
            finally { World.building--; }
            if (World.building > 0) return;
            var made = World.built.ToList();
            World.built.Clear();
            foreach (var go in made) World.Activate(go);
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done, atEnd;
        int resumeFrame, endFrame;
        float resumeAt;
        Coroutine waitCoroutine;
        WWW waitDownload;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }

        internal bool Ready(bool endPhase)
        {
            if (endPhase) return atEnd && World.frame >= endFrame;
            return !atEnd && World.frame >= resumeFrame && Time.time >= resumeAt
                && (waitCoroutine == null || waitCoroutine.done) && (waitDownload == null || waitDownload.isDone);
        }

        internal void Step()
        {
            while (stack.Count > 0)
            {
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogError(e); more = false; stack.Clear(); break; }
                if (!more) { stack.Pop(); continue; }
                var y = top.Current;
                if (y is IEnumerator) { stack.Push((IEnumerator)y); continue; }
                atEnd = y is WaitForEndOfFrame;
                endFrame = World.inEndPhase ? World.frame + 1 : World.frame;
                resumeFrame = World.frame + 1;
                resumeAt = y is WaitForSeconds ? Time.time + ((WaitForSeconds)y).seconds : 0;
                waitCoroutine = y as Coroutine;
                waitDownload = y as WWW;
                return;
            }
            done = true;
            World.coroutines.Remove(this);
        }
    }

    internal static class World
    {
        internal class Invoke
        {
            internal readonly MonoBehaviour owner;
            internal readonly string method;
            internal float due;
            internal readonly float rate;
            internal Invoke(MonoBehaviour owner, string method, float due, float rate) { this.owner = owner; this.method = method; this.due = due; this.rate = rate; }
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> built = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Invoke> invokes = new List<Invoke>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly Dictionary<string, Action> levels = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        internal static int building, frame;
        internal static bool makingAsset, inEndPhase;
        internal static string pendingLevel;
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        internal static IEnumerable<Component> Find(Type type)
        {
            return objects.Where(g => g.Live).SelectMany(g => g.components.Where(c => !c.destroyed && type.IsInstanceOfType(c))).ToList();
        }

        static IEnumerable<GameObject> Tree(GameObject go)
        {
            yield return go;
            foreach (var child in go.transform.children.ToList())
                foreach (var g in Tree(child.gameObject)) yield return g;
        }

        /// <summary>Awake then OnEnable for each behaviour of an object that has become active in the scene.</summary>
        internal static void Activate(GameObject root)
        {
            if (building > 0 || !root.Live) return;
            foreach (var go in Tree(root).ToList())
                foreach (var b in go.components.OfType<MonoBehaviour>().ToList())
                {
                    if (b.destroyed || !go.Live) continue;
                    if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
                    if (b.isEnabled && !b.onEnabled && go.Live && !b.destroyed) { b.onEnabled = true; Send(b, "OnEnable"); }
                }
        }

        internal static void Deactivate(GameObject root)
        {
            if (!root.Live) return;
            foreach (var go in Tree(root).Where(g => g.Live).ToList())
                foreach (var b in go.components.OfType<MonoBehaviour>().ToList())
                {
                    coroutines.RemoveAll(c => c.owner == b);
                    if (b.onEnabled) { b.onEnabled = false; Send(b, "OnDisable"); }
                }
        }

        internal static void EnableChanged(MonoBehaviour b)
        {
            if (b.isEnabled && b.awoken && !b.onEnabled && b.gameObject.Live) { b.onEnabled = true; Send(b, "OnEnable"); }
            else if (!b.isEnabled && b.onEnabled) { b.onEnabled = false; Send(b, "OnDisable"); }
        }

        /// <summary>Calls a message by name at any access level, as Unity does; a Start coroutine is started.</summary>
        internal static void Send(MonoBehaviour b, string name, params object[] args)
        {
            string key = b.GetType().FullName + ":" + name + ":" + args.Length;
            MethodInfo m;
            if (!methods.TryGetValue(key, out m))
            {
                for (Type t = b.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
                methods[key] = m;
            }
            if (m == null) return;
            try
            {
                var result = m.Invoke(b, args);
                if (result is IEnumerator) b.StartCoroutine((IEnumerator)result);
            }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
        }

        static List<MonoBehaviour> LiveBehaviours()
        {
            return objects.Where(g => g.Live).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
        }

        static bool Runs(MonoBehaviour b) { return !b.destroyed && b.isEnabled && b.gameObject.Live; }

        internal static void Frame(float seconds)
        {
            if (Application.quit) return;
            frame++;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            Input.down = Input.pendingDown;
            Input.pendingDown = new HashSet<KeyCode>();

            var live = LiveBehaviours();
            foreach (var b in live)
                if (Runs(b) && !b.started) { b.started = true; Send(b, "Start"); }
            foreach (var b in live)
                if (Runs(b) && b.started) Send(b, "Update");

            foreach (var i in invokes.ToList())
            {
                if (i.due > Time.time || !invokes.Contains(i)) continue;
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                if (i.rate < 0) invokes.Remove(i); else i.due += Math.Max(i.rate, 1e-4f);
                Send(i.owner, i.method);
            }
            RunCoroutines(false);

            // Bodies move once per rendered frame by a plain Euler step with that frame's
            // deltaTime, and they pass through every collider. Unity steps physics on its fixed
            // timestep before Update and resolves collisions. No FixedUpdate message is sent here,
            // and trigger messages come after Update instead of before it.
            foreach (var body in Find(typeof(Rigidbody2D)).Cast<Rigidbody2D>())
            {
                if (!body.isKinematic) body.velocity += Physics2D.gravity * body.gravityScale * Time.deltaTime;
                body.transform.position += (Vector3)(body.velocity * Time.deltaTime);
            }
            Physics2D.SendTriggers();

            foreach (var b in LiveBehaviours()) if (Runs(b) && b.started) Send(b, "LateUpdate");
            // OnGUI is called once per frame here. Unity calls it several times per frame, once
            // for each layout, repaint or input event.
            foreach (var b in LiveBehaviours()) if (Runs(b) && b.started) Send(b, "OnGUI");

            inEndPhase = true;
            RunCoroutines(true);
            inEndPhase = false;
            EndOfFrame();
        }

        static void RunCoroutines(bool endPhase)
        {
            foreach (var c in coroutines.ToList())
            {
                if (c.done || !coroutines.Contains(c)) continue;
                if (c.owner.destroyed || !c.owner.gameObject.Live) { coroutines.Remove(c); continue; }
                if (c.Ready(endPhase)) c.Step();
            }
        }

        static void EndOfFrame()
        {
            while (destroyQueue.Count > 0)
            {
                var queued = destroyQueue.ToList();
                destroyQueue.Clear();
                foreach (var o in queued) DestroyNow(o);
            }
            if (pendingLevel == null) return;
            string level = pendingLevel;
            pendingLevel = null;
            foreach (var go in objects.Where(g => g.InScene && g.transform.parent == null && !g.dontDestroy).ToList()) DestroyNow(go);
            Application.loadedLevelName = level;
            Action build;
            if (levels.TryGetValue(level, out build)) Host.Build(build);
            else Debug.LogError("Level '" + level + "' is not registered by the host");
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            var go = o as GameObject;
            if (go == null)
            {
                var c = (Component)o;
                var b = c as MonoBehaviour;
                if (b != null && b.onEnabled) { b.onEnabled = false; Send(b, "OnDisable"); }
                if (b != null && b.awoken) Send(b, "OnDestroy");
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                Forget(c);
                return;
            }
            Deactivate(go);
            foreach (var g in Tree(go).ToList())
            {
                foreach (var b in g.components.OfType<MonoBehaviour>().Where(x => x.awoken).ToList()) Send(b, "OnDestroy");
                g.destroyed = true;
                foreach (var c in g.components) { c.destroyed = true; Forget(c); }
                objects.Remove(g);
            }
            if (go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform);
        }

        static void Forget(Component c)
        {
            invokes.RemoveAll(i => i.owner == c);
            coroutines.RemoveAll(x => x.owner == c);
        }
    }

    /// <summary>Instantiate: the whole hierarchy with its components, references inside re-pointed to the clone.</summary>
    internal static class Cloner
    {
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            var source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var clone = Tree(source, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
            clone.name = source.name + "(Clone)";
            if (position.HasValue) clone.transform.position = position.Value;
            if (rotation.HasValue) clone.transform.rotation = rotation.Value;
            World.Activate(clone);
            return map[original];
        }

        static GameObject Tree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, layer = source.layer, active = source.active };
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localScale = source.transform.localScale;
            go.transform.localRotation = source.transform.localRotation;
            foreach (var c in source.components.Where(x => !(x is Transform)))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (var child in source.transform.children)
            {
                var childCopy = Tree(child.gameObject, map);
                childCopy.transform.parentTransform = go.transform;
                go.transform.children.Add(childCopy.transform);
            }
            return go;
        }

        static void CopyFields(Object source, Object target, Dictionary<Object, Object> map)
        {
            var behaviour = source as Behaviour;
            if (behaviour != null) ((Behaviour)target).isEnabled = behaviour.isEnabled;
            // Every instance field declared below MonoBehaviour is copied, private and
            // non-serialized ones included, and Delegate fields are skipped. Unity's Instantiate
            // copies only serialized fields and leaves the others at their defaults in the clone.
            // Objects of plain classes end up shared between original and clone, while Unity
            // deep-copies serializable ones.
            for (Type t = source.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(target, Remap(f.GetValue(source), map));
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            Object mapped;
            if (!ReferenceEquals(o, null)) return map.TryGetValue(o, out mapped) ? mapped : o;
            var array = value as Array;
            if (array != null)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(Remap(array.GetValue(i), map), i);
                return copy;
            }
            var list = value as IList;
            if (list != null && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }
    }
}
