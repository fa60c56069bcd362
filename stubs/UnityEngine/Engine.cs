// Stand-in for the Unity engine's player loop: awakening, frames, invokes, coroutines, destroys,
// instantiation from prefab layouts and clones, scene loading, and the host's entry points.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static bool buildingAsset;
        static int suspend;
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<(MonoBehaviour target, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Object> pending = new List<Object>();
        static readonly List<(Object obj, float time)> timed = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float wake;
            public bool endOfFrame;
            public int frame;
        }

        // Messages are found by name on the object's real type, private and hiding ones included.
        internal static bool Call(object target, string name, out object result)
        {
            result = null;
            var key = (target.GetType(), name);
            if (!methods.TryGetValue(key, out var m))
            {
                for (var t = target.GetType(); m == null && t != null; t = t.BaseType)
                    m = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                methods[key] = m;
            }
            if (m == null) return false;
            try
            {
                result = m.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        internal static void Awake(Component c)
        {
            if (suspend > 0 || !(c is MonoBehaviour mb) || mb.awoken || mb.destroyed) return;
            mb.awoken = true;
            behaviours.Add(mb);
            // Only Awake is sent; Unity follows it with OnEnable on an enabled component, and no
            // OnEnable or OnDisable message is ever sent here.
            Call(mb, "Awake", out _);
        }

        internal static void AwakeTree(GameObject go)
        {
            if (suspend > 0 || !go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray()) Awake(c);
            foreach (var child in go.transform.children.ToArray()) AwakeTree(child.gameObject);
        }

        internal static void Invoke(MonoBehaviour target, string method, float time) => invokes.Add((target, method, Time.time + time));

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var r = new Routine { owner = owner, body = body };
            if (Step(r)) routines.Add(r);
            return new Coroutine();
        }

        static bool Step(Routine r)
        {
            if (r.owner == null || !r.owner.gameObject.activeInHierarchy) return false;
            bool more;
            try
            {
                more = r.body.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return false;
            }
            if (!more) return false;
            r.frame = Time.frameCount;
            r.endOfFrame = r.body.Current is WaitForEndOfFrame;
            // A yielded Coroutine, nested IEnumerator or any other value resumes on the next frame
            // here; Unity waits for a nested coroutine to finish first.
            r.wake = r.body.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
            return true;
        }

        static void RunRoutines(bool endOfFrame)
        {
            foreach (var r in routines.ToArray())
            {
                if (r.endOfFrame != endOfFrame || (!endOfFrame && r.frame >= Time.frameCount) || r.wake > Time.time) continue;
                if (!Step(r)) routines.Remove(r);
            }
        }

        internal static void Frame()
        {
            Time.frameCount++;
            // Each frame advances game time by the fixed Host.step scaled by timeScale, for
            // example 1/60 at scale 0.5 gives about 0.0083; Unity measures the real time elapsed
            // between frames.
            Time.deltaTime = Host.step * Time.timeScale;
            Time.time += Time.deltaTime;
            behaviours.RemoveAll(b => b.destroyed);
            var live = behaviours.ToArray();
            foreach (var b in live)
            {
                if (b.started || !b.isActiveAndEnabled) continue;
                b.started = true;
                Call(b, "Start", out _);
            }
            foreach (var b in live)
                if (b.started && b.isActiveAndEnabled) Call(b, "Update", out _);
            foreach (var inv in invokes.Where(i => i.time <= Time.time).ToArray())
            {
                invokes.Remove(inv);
                if (inv.target != null) Call(inv.target, inv.method, out _);
            }
            RunRoutines(false);
            foreach (var b in behaviours.ToArray())
                if (b.started && b.isActiveAndEnabled) Call(b, "LateUpdate", out _);
            RunRoutines(true);
            RunDestroys();
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            if (t > 0) timed.Add((obj, Time.time + t));
            else pending.Add(obj);
        }

        static void RunDestroys()
        {
            foreach (var d in timed.Where(d => d.time <= Time.time).ToArray())
            {
                timed.Remove(d);
                pending.Add(d.obj);
            }
            while (pending.Count > 0)
            {
                var batch = pending.ToArray();
                pending.Clear();
                foreach (var o in batch) DestroyNow(o);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (var c in go.components.ToArray())
                    if (!(c is Transform)) DestroyNow(c);
                var parent = go.transform.parent;
                if (parent != null) parent.children.Remove(go.transform);
                else roots.Remove(go);
                go.destroyed = go.transform.destroyed = true;
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy", out _);
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
        }

        internal static GameObject Find(string path)
        {
            var parts = path.Split(new[] { '/' }, 2);
            foreach (var go in All().Where(g => g.name == parts[0]))
            {
                if (parts.Length == 1) return go;
                var t = go.transform.Find(parts[1]);
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        // Active scene objects, depth first in hierarchy order.
        internal static IEnumerable<GameObject> All()
        {
            var stack = new Stack<GameObject>(roots.AsEnumerable().Reverse());
            while (stack.Count > 0)
            {
                var go = stack.Pop();
                if (!go.activeSelf || go.destroyed) continue;
                yield return go;
                for (int i = go.transform.childCount - 1; i >= 0; i--) stack.Push(go.transform.GetChild(i).gameObject);
            }
        }

        internal static Object Instantiate(Object original)
        {
            // Unity also clones a lone component, returning the copy's matching component, as well
            // as other assets; here only game objects can be instantiated.
            if (!(original is GameObject source)) throw new NotSupportedException("Instantiate takes a game object here");
            GameObject go;
            suspend++;
            try
            {
                go = source.prefab != null ? Build(source.prefab.layout) : Clone(source);
            }
            finally
            {
                suspend--;
            }
            go.name = source.name + "(Clone)";
            AwakeTree(go);
            return go;
        }

        static GameObject Build(JObject node)
        {
            var go = new GameObject((string)node["name"] ?? "GameObject");
            foreach (JObject spec in node["components"] ?? new JArray())
            {
                var c = go.AddComponent(FindType((string)spec["component"]));
                foreach (var p in spec.Properties().Where(p => p.Name != "component")) SetMember(c, p.Name, p.Value);
            }
            if (node["pos"] != null) go.transform.localPosition = (Vector3)ConvertValue(node["pos"], typeof(Vector3));
            if (node["scale"] != null) go.transform.localScale = (Vector3)ConvertValue(node["scale"], typeof(Vector3));
            go.active = (bool?)node["active"] ?? true;
            foreach (JObject child in node["children"] ?? new JArray())
                Build(child).transform.SetParent(go.transform, false);
            return go;
        }

        // Clones a scene hierarchy: public and [SerializeField] fields are copied, references into
        // the cloned hierarchy pointing at their copies; other fields start fresh.
        static GameObject Clone(GameObject source)
        {
            var map = new Dictionary<Object, Object>();
            var copy = CloneTree(source, map);
            foreach (var pair in map.ToArray())
                if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
            return copy;
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { active = source.active };
            map[source] = go;
            foreach (var c in source.components)
                map[c] = go.AddComponent(c.GetType());
            foreach (var child in source.transform.children)
                CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    // Serialized UnityEvent fields are left as the new component made them;
                    // Unity's Instantiate copies them, persistent listeners included.
                    if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly
                        || typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType)) continue;
                    var v = f.GetValue(from);
                    // Lists and arrays get new containers but share their elements, and instances
                    // of plain serializable classes are shared outright; Unity's serializer gives
                    // the clone its own copies. Object references inside a list or array are not
                    // redirected to their copies either, whereas Unity redirects them.
                    if (v is Object o && map.TryGetValue(o, out var mapped)) v = mapped;
                    else if (v is IList list && !(v is Array)) v = Activator.CreateInstance(list.GetType(), list);
                    else if (v is Array arr) v = arr.Clone();
                    f.SetValue(to, v);
                }
            }
        }

        internal static Type FindType(string name)
        {
            if (types.TryGetValue(name, out var found)) return found;
            try
            {
                Assembly.Load(new AssemblyName("Assembly-CSharp"));
            }
            catch (Exception) { }
            found = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                .FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t))
                ?? throw new ArgumentException("no component type " + name);
            return types[name] = found;
        }

        internal static bool SetMember(object target, string name, JToken value)
        {
            var t = target.GetType();
            var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
            for (var ty = t; ty != null; ty = ty.BaseType)
            {
                var f = ty.GetField(name, flags | BindingFlags.DeclaredOnly);
                if (f != null)
                {
                    f.SetValue(target, ConvertValue(value, f.FieldType));
                    return true;
                }
                var p = ty.GetProperty(name, flags | BindingFlags.DeclaredOnly);
                if (p != null && p.CanWrite)
                {
                    p.SetValue(target, ConvertValue(value, p.PropertyType));
                    return true;
                }
            }
            return false;
        }

        static object ConvertValue(JToken tok, Type t)
        {
            if (typeof(Object).IsAssignableFrom(t)) return Resources.Load((string)tok, t);
            if (t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Color))
            {
                var a = tok.ToObject<float[]>();
                if (t == typeof(Vector2)) return new Vector2(a[0], a[1]);
                if (t == typeof(Vector3)) return new Vector3(a[0], a[1], a.Length > 2 ? a[2] : 0);
                return new Color(a[0], a[1], a[2], a.Length > 3 ? a[3] : 1);
            }
            return tok.ToObject(t);
        }

        internal static void Quit()
        {
            foreach (var b in behaviours.ToArray())
                if (b.isActiveAndEnabled) Call(b, "OnApplicationQuit", out _);
        }

        internal static void LoadScene(string name)
        {
            // Old roots are removed at once, without waiting for the end of the frame, and the new
            // scene is built within this call; Unity's SceneManager.LoadScene completes on the
            // next frame.
            foreach (var root in roots.ToArray()) DestroyNow(root);
            invokes.Clear();
            routines.Clear();
            pending.Clear();
            timed.Clear();
            if (Resources.Load(name) is GameObject scene) Instantiate(scene).name = name;
        }

        internal static IEnumerable<T> Active<T>() where T : Component =>
            All().SelectMany(g => g.components.OfType<T>()).Where(c => !(c is Behaviour b) || b.enabled);
    }

    /// <summary>
    /// What a host does for the engine: starts the main scene, runs frames, taps, sets inspector
    /// fields and prints the active hierarchy. play/ and the tests drive the game through it.
    /// </summary>
    public static class Host
    {
        public static float step = 1f / 60f;

        public static void Start(string persistentDataPath, string scene = "Main")
        {
            Application.persistentDataPath = persistentDataPath;
            Time.timeScale = 1;
            Input.touches = new Touch[0];
            SceneManagement.SceneManager.LoadScene(scene);
            Frame();
        }

        public static void Frame() => Engine.Frame();

        public static void Wait(float seconds)
        {
            for (int i = 0, n = Mathf.CeilToInt(seconds / step - 0.001f); i < n; i++) Frame();
        }

        /// <summary>
        /// The player quits: the running behaviours get OnApplicationQuit.
        /// </summary>
        public static void Quit() => Engine.Quit();

        public static GameObject Find(string name) => Engine.Find(name);

        /// <summary>
        /// A touch that begins on the object (its collider's centre), ends on the next frame and is
        /// gone on the one after.
        /// </summary>
        public static bool Tap(string name)
        {
            var go = Find(name);
            if (go == null) return false;
            var col = go.GetComponent<BoxCollider2D>();
            Vector2 pos = col != null ? col.WorldRect().center : (Vector2)go.transform.position;
            Input.touches = new[] { new Touch { position = pos, phase = TouchPhase.Began } };
            Frame();
            Input.touches = new[] { new Touch { position = pos, phase = TouchPhase.Ended } };
            Frame();
            Input.touches = new Touch[0];
            Frame();
            return true;
        }

        /// <summary>
        /// "Type.member value" sets it on the first active component of that type, as the inspector
        /// does; "Object/Type.member" on that object's.
        /// </summary>
        public static bool Set(string target, string value)
        {
            int slash = target.LastIndexOf('/'), dot = target.LastIndexOf('.');
            if (dot < 0) return false;
            string type = target.Substring(slash + 1, dot - slash - 1);
            var objects = slash < 0 ? Engine.All() : new[] { Find(target.Substring(0, slash)) }.Where(g => g != null);
            var c = objects.SelectMany(g => g.components).FirstOrDefault(x => x.GetType().Name == type);
            return c != null && Engine.SetMember(c, target.Substring(dot + 1), new JValue(value));
        }

        /// <summary>
        /// The active hierarchy (or one object's): names, positions, texts and sprite names.
        /// </summary>
        public static string Tree(string name = null)
        {
            var sb = new StringBuilder();
            var from = name == null ? Engine.roots.Where(r => r.activeSelf) : new[] { Find(name) }.Where(g => g != null);
            foreach (var go in from) Print(go, 0, sb);
            return sb.ToString();
        }

        static void Print(GameObject go, int depth, StringBuilder sb)
        {
            var p = go.transform.localPosition;
            sb.Append(' ', depth * 2).Append(go.name).Append(string.Format(CultureInfo.InvariantCulture, " ({0:0.#}, {1:0.#})", p.x, p.y));
            foreach (var c in go.components)
            {
                if (c is UI.Text text) sb.Append(" \"").Append(text.text).Append('"');
                var sprite = (c as UI.Image)?.sprite ?? (c as SpriteRenderer)?.sprite;
                if (sprite != null) sb.Append(" [").Append(sprite.name).Append(']');
            }
            sb.Append('\n');
            foreach (var child in go.transform.children)
                if (child.gameObject.activeSelf) Print(child.gameObject, depth + 1, sb);
        }
    }
}
