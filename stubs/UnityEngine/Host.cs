// Stand-in for the Unity engine: the host's part. In Unity the engine loads scenes, wakes the
// objects in them and calls their behaviours frame by frame; here a host (the tests, the example)
// does that through this class: register scene builders, load a scene, step frames, set the input,
// make prefabs, and fill a component's unset references with blank placeholders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        class Invocation { public MonoBehaviour target; public string method; public double due; }

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> comps = new List<Component>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<KeyValuePair<Object, double>> doomed = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly Dictionary<int, string> sceneNames = new Dictionary<int, string>();
        static readonly Dictionary<string, int> sceneIndices = new Dictionary<string, int>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static readonly List<Component> toWake = new List<Component>();
        static int building;
        static double fixedDue;
        static Scene active = new Scene("untitled", -1);
        static readonly Scene keptScene = new Scene("DontDestroyOnLoad", -1);
        static string pendingName;
        static int pendingIndex = -1;
        static AsyncOperation pendingOp;

        /// <summary>Everything Debug logged, and the errors and exceptions among it.</summary>
        public static readonly List<string> Log = new List<string>();
        public static readonly List<string> Errors = new List<string>();

        /// <summary>Set by Application.Quit().</summary>
        public static bool QuitRequested { get; internal set; }

        public static string DataPath
        {
            get { return Application.persistentDataPath; }
            set { Application.persistentDataPath = value; }
        }

        // ---- scenes --------------------------------------------------------------------------

        /// <summary>Registers the builder that makes a scene's objects, under its name and build index.</summary>
        public static void Register(string scene, int buildIndex, Action build)
        {
            builders[scene] = build;
            sceneNames[buildIndex] = scene;
            sceneIndices[scene] = buildIndex;
        }

        /// <summary>Loads a scene now, between frames.</summary>
        public static void Load(string scene) { DoLoad(scene, -1); }
        public static void Load(int buildIndex) { DoLoad(null, buildIndex); }

        /// <summary>Runs a builder in the active scene: its objects wake together when it returns.</summary>
        public static void Build(Action build)
        {
            building++;
            try { build(); }
            finally { if (--building == 0) FlushWake(); }
        }

        /// <summary>A prefab: an object in no scene, never woken; Instantiate makes live copies.</summary>
        public static GameObject Prefab(string name)
        {
            GameObject go = new GameObject(name);
            go.prefab = true;
            return go;
        }

        internal static void RequestLoad(string name, int index, AsyncOperation op)
        {
            pendingName = name;
            pendingIndex = index;
            pendingOp = op;
        }

        static void DoLoad(string name, int index)
        {
            if (name == null) sceneNames.TryGetValue(index, out name);
            else if (!sceneIndices.TryGetValue(name, out index)) index = -1;
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parentT == null && !go.kept && !go.prefab) DestroyNow(go);
            active = new Scene(name ?? index.ToString(), index);
            if (name != null && builders.TryGetValue(name, out Action build)) Build(build);
            else Debug.Log("Scene '" + (name ?? index.ToString()) + "' has no builder here: it is an empty scene.");
        }

        internal static Scene ActiveScene { get { return active; } }

        internal static Scene SceneOf(GameObject go)
        {
            GameObject root = go.transform.root.gameObject;
            return root.prefab ? default(Scene) : root.kept ? keptScene : active;
        }

        // ---- frames --------------------------------------------------------------------------

        /// <summary>One frame: input, Start, FixedUpdate and physics, Update, coroutines, LateUpdate,
        /// OnGUI, then the destroys and the scene load asked for during the frame.</summary>
        public static void Step(float delta = 1f / 60f)
        {
            Input.NextFrame();
            Time.frameCount++;
            Time.unscaledDeltaTime = delta;
            Time.unscaled += delta;
            float scaled = delta * Time.timeScale;
            Time.deltaTime = scaled;
            Time.now += scaled;
            RunStarts();
            // No cap on catch-up applies here: a long delta runs as many FixedUpdate and physics
            // steps as fit in it. Unity limits a frame's fixed steps through
            // Time.maximumDeltaTime.
            while (fixedDue + Time.fixedDeltaTime <= Time.now + 1e-7)
            {
                fixedDue += Time.fixedDeltaTime;
                Time.fixedTime = (float)fixedDue;
                Time.deltaTime = Time.fixedDeltaTime;
                Call("FixedUpdate");
                Physics.Step();
            }
            Time.deltaTime = scaled;
            Call("Update");
            foreach (Component c in comps.ToArray())
                if (c is Behaviour b && b.started && !b.destroyed && b.isActiveAndEnabled) b.EngineUpdate();
            RunCoroutines();
            RunInvokes();
            Call("LateUpdate");
            // OnGUI runs once per frame here. Unity calls OnGUI several times a frame: once for
            // layout, once for repaint, and again for each input event.
            Call("OnGUI");
            foreach (KeyValuePair<Object, double> d in doomed.ToArray())
                if (Time.now >= d.Value - 1e-9) { doomed.Remove(d); if (d.Key) DestroyNow(d.Key); }
            if (pendingName != null || pendingIndex >= 0)
            {
                string name = pendingName;
                int index = pendingIndex;
                AsyncOperation op = pendingOp;
                pendingName = null; pendingIndex = -1; pendingOp = null;
                DoLoad(name, index);
                if (op != null) op.isDone = true;
            }
        }

        /// <summary>Steps frames of the given delta until that many seconds have passed.</summary>
        public static void Run(float seconds, float delta = 1f / 60f)
        {
            for (double t = delta; t <= seconds + delta / 2; t += delta) Step(delta);
        }

        // ---- input and focus -----------------------------------------------------------------

        /// <summary>Keys down for the next frame only.</summary>
        public static void Press(params KeyCode[] keys) { foreach (KeyCode k in keys) Input.next.Add(k); }

        /// <summary>A key held down (or let go) from the next frame on.</summary>
        public static void Hold(KeyCode key, bool down) { if (down) Input.held.Add(key); else Input.held.Remove(key); }

        /// <summary>Text typed in the next frame (Input.inputString).</summary>
        public static void Type(string text) { Input.nextTyped += text; }

        /// <summary>An axis value, kept until changed.</summary>
        public static void Axis(string name, float value) { Input.axes[name] = value; }

        public static void Focus(bool focus)
        {
            Application.isFocused = focus;
            foreach (Component c in comps.ToArray())
                if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed && mb.isActiveAndEnabled) Send(mb, "OnApplicationFocus", focus);
        }

        // ---- placeholders --------------------------------------------------------------------

        /// <summary>Fills a component's unset serialized references with blank placeholders, as a scene
        /// whose art is missing would: an object for a GameObject or Transform, an engine component
        /// on a new object, a blank asset (clip, texture, material...), an empty array or string, a
        /// new instance of a serializable class. The game's own scripts are never made up.</summary>
        public static T Fill<T>(T component) where T : Component
        {
            FillFields(component, 0);
            return component;
        }

        static void FillFields(object target, int depth)
        {
            for (Type t = target.GetType(); t != null && t.Assembly != typeof(Host).Assembly && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!JsonUtility.Serialized(f) || f.IsInitOnly) continue;
                    object v = f.GetValue(target);
                    if (f.FieldType.IsArray)
                    {
                        Type e = f.FieldType.GetElementType();
                        Array a = (Array)v ?? Array.CreateInstance(e, 0);
                        for (int i = 0; i < a.Length; i++) if (a.GetValue(i) == null) a.SetValue(Blank(e, f.Name + i, depth), i);
                        f.SetValue(target, a);
                    }
                    else if (v == null) f.SetValue(target, Blank(f.FieldType, f.Name, depth));
                }
        }

        static object Blank(Type type, string name, int depth)
        {
            if (type == typeof(string)) return "";
            if (type == typeof(GameObject)) return new GameObject(name);
            if (type == typeof(Transform)) return new GameObject(name).transform;
            if (typeof(Component).IsAssignableFrom(type))
                return type.Assembly == typeof(Host).Assembly && !type.IsAbstract ? new GameObject(name).AddComponent(type) : null;
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (type.IsAbstract) return null;
                Object o = (Object)Activator.CreateInstance(type, true);
                o.name = name;
                return o;
            }
            if (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type) && type.GetConstructor(System.Type.EmptyTypes) != null)
            {
                object o = Activator.CreateInstance(type);
                if (depth < 3 && !type.IsGenericType) FillFields(o, depth + 1);
                return o;
            }
            return null;
        }

        /// <summary>A clean slate: every object gone (kept ones and prefabs too), time, input and
        /// the engine's settings back to their start, the log emptied.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) if (!go.destroyed && go.transform.parentT == null) DestroyNow(go);
            objects.Clear(); comps.Clear(); routines.Clear(); invokes.Clear(); doomed.Clear(); toWake.Clear();
            builders.Clear(); sceneNames.Clear(); sceneIndices.Clear();
            building = 0; fixedDue = 0;
            pendingName = null; pendingIndex = -1; pendingOp = null;
            active = new Scene("untitled", -1);
            Time.Reset(); Input.Reset(); Application.Reset(); Screen.Reset(); Physics.Reset();
            AudioListener.volume = 1f; AudioListener.pause = false;
            Cursor.visible = true; Cursor.lockState = CursorLockMode.None;
            QualitySettings.vSyncCount = 1; QualitySettings.SetQualityLevel(3);
            Graphics.activeTier = Rendering.GraphicsTier.Tier3;
            QuitRequested = false;
            Log.Clear(); Errors.Clear();
        }

        // ---- objects, for the engine's own types ---------------------------------------------

        internal static void Register(GameObject go) { objects.Add(go); }

        /// <summary>Live objects in the loaded scenes (prefabs left out).</summary>
        public static List<GameObject> Live()
        {
            List<GameObject> live = new List<GameObject>();
            foreach (GameObject go in objects) if (!go.destroyed && !go.transform.root.gameObject.prefab) live.Add(go);
            return live;
        }

        internal static List<GameObject> Tree(GameObject go)
        {
            List<GameObject> list = new List<GameObject> { go };
            for (int i = 0; i < list.Count; i++)
                foreach (Transform c in list[i].transform.children) list.Add(c.gameObject);
            return list;
        }

        static bool InPrefab(GameObject go) { return go.transform.root.gameObject.prefab; }

        internal static void Added(Component c)
        {
            comps.Add(c);
            if (!c.owner.activeInHierarchy || InPrefab(c.owner)) return;
            if (building > 0) toWake.Add(c); else Wake(c);
        }

        static void FlushWake()
        {
            while (toWake.Count > 0)
            {
                Component[] list = toWake.ToArray();
                toWake.Clear();
                foreach (Component c in list)
                    if (!c.destroyed && !c.awoken && c.owner.activeInHierarchy && !InPrefab(c.owner)) Wake(c);
            }
        }

        static void Wake(Component c)
        {
            if (c.awoken || c.destroyed) return;
            c.awoken = true;
            if (!(c is MonoBehaviour mb)) return;
            Send(mb, "Awake");
            if (mb.enabled && mb.owner.activeInHierarchy && !mb.destroyed) Send(mb, "OnEnable");
        }

        internal static void ActiveChanged(List<GameObject> tree, List<bool> before)
        {
            for (int i = 0; i < tree.Count; i++)
            {
                GameObject go = tree[i];
                bool now = go.activeInHierarchy;
                if (now == before[i] || InPrefab(go)) continue;
                foreach (Component c in go.components.ToArray())
                {
                    if (now && !c.awoken) { if (building > 0) toWake.Add(c); else Wake(c); }
                    else if (c is MonoBehaviour mb && mb.awoken && mb.enabled) Send(mb, now ? "OnEnable" : "OnDisable");
                    if (!now && c is MonoBehaviour stopped) StopCoroutines(stopped, r => true);
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b is MonoBehaviour mb && mb.awoken && mb.owner.activeInHierarchy && !InPrefab(mb.owner))
                Send(mb, mb.enabled ? "OnEnable" : "OnDisable");
        }

        internal static void QueueDestroy(Object o, float t) { doomed.Add(new KeyValuePair<Object, double>(o, Time.now + t)); }

        internal static void DestroyNow(Object o)
        {
            if (o is GameObject go)
            {
                List<GameObject> tree = Tree(go);
                foreach (GameObject g in tree)
                {
                    bool wasActive = g.activeInHierarchy;
                    foreach (Component c in g.components.ToArray()) Retire(c, wasActive);
                }
                if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
                foreach (GameObject g in tree) { g.destroyed = true; objects.Remove(g); }
            }
            else if (o is Component c)
            {
                // Destroying a Transform is ignored silently here. Unity logs an error and asks
                // for the game object to be destroyed instead.
                if (c is Transform) return;
                Retire(c, c.owner.activeInHierarchy);
                c.owner.components.Remove(c);
            }
            else o.destroyed = true;
        }

        static void Retire(Component c, bool wasActive)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb && mb.awoken)
            {
                if (wasActive && mb.enabled) Send(mb, "OnDisable");
                Send(mb, "OnDestroy");
                StopCoroutines(mb, r => true);
            }
            c.destroyed = true;
            comps.Remove(c);
        }

        internal static Object Clone(Object original, Transform parent)
        {
            if (original is GameObject go) return CloneTree(go, parent);
            if (original is Component c)
            {
                GameObject copy = CloneTree(c.owner, parent);
                return copy.components[c.owner.components.IndexOf(c)];
            }
            return original.CloneAsset();
        }

        /// <summary>Copies the object with its children and components, their field values copied
        /// and references inside the copied tree pointed at the copies, as Unity's Instantiate does.</summary>
        static GameObject CloneTree(GameObject original, Transform parent)
        {
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy;
            building++;
            try
            {
                copy = CopyObject(original, map);
                copy.name = original.name + "(Clone)";
                // Every instance field of each copied component is carried over through
                // CopyFields, private and non-serialized ones too. Unity's Instantiate copies only
                // serialized fields and leaves the others as a new instance has them.
                foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
                    if (pair.Value is Component c && !(c is Transform)) CopyFields(pair.Key, c, map);
                if (parent != null) copy.transform.SetParent(parent, false);
                foreach (GameObject g in Tree(copy))
                    if (g.activeInHierarchy && !InPrefab(g)) toWake.AddRange(g.components);
            }
            finally { if (--building == 0) FlushWake(); }
            return copy;
        }

        static GameObject CopyObject(GameObject src, Dictionary<object, object> map)
        {
            GameObject dst = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            dst.activeFlag = src.activeFlag;
            map[src] = dst;
            map[src.transform] = dst.transform;
            dst.transform.localPosition = src.transform.localPosition;
            dst.transform.localRotation = src.transform.localRotation;
            dst.transform.localScale = src.transform.localScale;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.owner = dst;
                dst.components.Add(n);
                comps.Add(n);
                map[c] = n;
            }
            foreach (Transform child in src.transform.children.ToArray())
            {
                GameObject c = CopyObject(child.gameObject, map);
                c.transform.parentT = dst.transform;
                dst.transform.children.Add(c.transform);
            }
            return dst;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (Type t = src.GetType(); t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
            Type t = v.GetType();
            if (t.IsValueType || v is string || v is Delegate || depth > 6) return v;
            if (v is Array a)
            {
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return n;
            }
            if (v is IList list && t.IsGenericType)
            {
                IList n = (IList)Activator.CreateInstance(t);
                foreach (object x in list) n.Add(CopyValue(x, map, depth + 1));
                return n;
            }
            if (v is IDictionary d)
            {
                IDictionary n = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in d) n[e.Key] = CopyValue(e.Value, map, depth + 1);
                return n;
            }
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return v;
            object copy = RuntimeHelpers.GetUninitializedObject(t);
            for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
                foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(copy, CopyValue(f.GetValue(v), map, depth + 1));
            return copy;
        }

        // ---- messages, coroutines, invokes ---------------------------------------------------

        internal static MethodInfo Method(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name) { found = m; break; }
            methods[key] = found;
            return found;
        }

        /// <summary>Calls a message on a behaviour; an exception is logged and the loop goes on.</summary>
        internal static object Send(MonoBehaviour mb, string message, params object[] args)
        {
            MethodInfo m = Method(mb.GetType(), message);
            if (m == null) return null;
            try { return m.Invoke(mb, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }

        /// <summary>Sends a message to the behaviours of an object (trigger contacts).</summary>
        internal static void SendAll(GameObject go, string message, object arg)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Send(mb, message, arg);
        }

        static void Call(string message)
        {
            foreach (Component c in comps.ToArray())
                if (c is MonoBehaviour mb && mb.started && !mb.destroyed && mb.isActiveAndEnabled) Send(mb, message);
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 8; pass++)
            {
                bool any = false;
                foreach (Component c in comps.ToArray())
                    if (c is Behaviour b && b.awoken && !b.started && !b.destroyed && b.isActiveAndEnabled)
                    {
                        b.started = any = true;
                        if (b is MonoBehaviour mb && Send(mb, "Start") is IEnumerator e) StartCoroutine(mb, e, null);
                    }
                if (!any) break;
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, routine = routine, method = method };
            routines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            c.frame = Time.frameCount;
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more || c.done) { c.done = true; return; }
            object current = c.routine.Current;
            c.wait = current;
            if (current is WaitForSeconds w) c.until = Time.now + w.seconds;
            else if (current is IEnumerator nested)
                c.wait = c.child = StartCoroutine(c.owner, nested, null);
        }

        static bool Ready(Coroutine c)
        {
            switch (c.wait)
            {
                case WaitForSeconds _: return Time.now >= c.until - 1e-9;
                case Coroutine other: return other.done;
                case AsyncOperation op: return op.isDone;
                default: return Time.frameCount > c.frame;
            }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in routines.ToArray())
            {
                if (c.done) continue;
                if (!c.owner || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
                if (Ready(c)) Advance(c);
            }
            // A coroutine waiting on one that just ended goes on in the same frame.
            for (bool more = true; more;)
            {
                more = false;
                foreach (Coroutine c in routines.ToArray())
                    if (!c.done && c.wait is Coroutine w && w.done && c.owner) { Advance(c); more = true; }
            }
            routines.RemoveAll(c => c.done);
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (Coroutine c in routines)
                if (c.owner == (object)owner && !c.done && which(c))
                    for (Coroutine x = c; x != null; x = x.child) x.done = true;
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float time)
        {
            invokes.Add(new Invocation { target = target, method = method, due = Time.now + time });
        }

        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            invokes.RemoveAll(i => i.target == (object)target && (method == null || i.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour target, string method)
        {
            return invokes.Exists(i => i.target == (object)target && i.method == method);
        }

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                if (!i.target) { invokes.Remove(i); continue; }
                if (Time.now < i.due - 1e-9) continue;
                invokes.Remove(i);
                Send(i.target, i.method);
            }
        }
    }
}
