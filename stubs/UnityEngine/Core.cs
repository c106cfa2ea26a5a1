// Stand-in of the Unity 5 engine: objects, components, the object tree, script messages,
// coroutines, the frame loop and the host API that drives it (no rendering, physics or sound).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's object model and frame loop in memory. GameObjects register in
    /// Engine.s_Objects, and Engine.Sync and SyncOne bring each Behaviour's Awake, OnEnable and
    /// OnDisable in line with its enabled flag and the object's place in the live scene. Both hold
    /// off while s_Defer is above zero, so that Instantiate and level builders finish first.
    /// Messages are found by reflection and cached per type and name. CEngineHost drives the loop:
    /// each Step advances Time, sends Start, Update, FixedUpdate, LateUpdate and OnGUI, resumes
    /// coroutines, carries out queued destroys and then any pending level load.
    /// </summary>
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }
    public enum Space { World = 0, Self = 1 }

    public class SerializeField : Attribute { }
    public class PropertyAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : PropertyAttribute
    {
        public readonly float min, max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }

    public class Object
    {
        static int s_NextId = 1;
        int m_Id = s_NextId++;
        string m_Name = "";
        internal bool m_Destroyed;
        public HideFlags hideFlags { get; set; }
        public virtual string name { get { return m_Name; } set { m_Name = value; } }
        public int GetInstanceID() { return m_Id; }
        public override int GetHashCode() { return m_Id; }
        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (other != null && !(other is Object)) return false;
            return Same(this, o);
        }
        static bool Same(Object a, Object b)
        {
            bool an = ReferenceEquals(a, null) || a.m_Destroyed, bn = ReferenceEquals(b, null) || b.m_Destroyed;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator ==(Object a, Object b) { return Same(a, b); }
        public static bool operator !=(Object a, Object b) { return !Same(a, b); }
        public static implicit operator bool(Object o) { return !Same(o, null); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static Object Instantiate(Object original) { return Engine.Instantiate(original); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object o = Engine.Instantiate(original);
            Transform t = o is GameObject ? ((GameObject)o).transform : o is Component ? ((Component)o).transform : null;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return o;
        }
        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Instantiate(original); }
        public static void Destroy(Object obj) { Engine.Destroy(obj); }
        /// <summary>
        /// The delay t is ignored and the object goes at the end of the current frame, unlike
        /// Unity, which waits t seconds.
        /// </summary>
        public static void Destroy(Object obj, float t) { Engine.Destroy(obj); }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is GameObject ? (GameObject)target : target is Component ? ((Component)target).gameObject : null;
            if (go != null) go.transform.root.gameObject.m_DontDestroy = true;
        }
        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.Live().SelectMany(g => g.m_Components).OfType<T>().ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true, m_InScene = true, m_DontDestroy, m_PendingDestroy;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type t in components) AddComponent(t);
        }
        internal GameObject(string name, bool inScene)
        {
            this.name = name ?? "";
            m_InScene = inScene;
            // Every object gets a RectTransform, unlike Unity, where a new GameObject has a plain
            // Transform.
            m_Transform = new RectTransform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            Engine.s_Objects.Add(this);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy
        {
            get { return m_ActiveSelf && (m_Transform.m_Parent == null || m_Transform.m_Parent.gameObject.activeInHierarchy); }
        }
        internal bool Live { get { return m_InScene && !m_Destroyed && activeInHierarchy; } }
        public bool isStatic { get; set; }
        public bool CompareTag(string t) { return tag == t; }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            Engine.Sync(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return m_Transform;
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            if (c is Behaviour) Engine.s_Behaviours.Add((Behaviour)c);
            Engine.Sync(this, false);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components) if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
            return null;
        }
        public Component GetComponent(string type)
        {
            foreach (Component c in m_Components) if (c.GetType().Name == type && !c.m_Destroyed) return c;
            return null;
        }
        public T[] GetComponents<T>() { return m_Components.Where(c => !c.m_Destroyed).OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> r = new List<T>();
            foreach (GameObject g in m_Transform.Subtree())
                if (includeInactive || g.activeInHierarchy) r.AddRange(g.GetComponents<T>());
            return r.ToArray();
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null && !c.Equals(null)) return c;
            }
            return default(T);
        }

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool rooted = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject g in Engine.Live())
            {
                if (g.name != parts[parts.Length - 1]) continue;
                Transform t = g.m_Transform;
                bool ok = true;
                for (int i = parts.Length - 2; i >= 0 && ok; i--)
                {
                    t = t.m_Parent;
                    ok = t != null && t.name == parts[i];
                }
                if (ok && (!rooted || t.m_Parent == null)) return g;
            }
            return null;
        }
        public static GameObject FindWithTag(string tag) { return Engine.Live().FirstOrDefault(g => g.tag == tag); }
        public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;
        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject == null ? null : m_GameObject.m_Transform; } }
        public override string name
        {
            get { return m_GameObject == null ? base.name : m_GameObject.name; }
            set { if (m_GameObject == null) base.name = value; else m_GameObject.name = value; }
        }
        public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }
        public bool CompareTag(string t) { return m_GameObject.tag == t; }
        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
        public Component GetComponent(string type) { return m_GameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;
        internal bool m_Awoken, m_EnabledState, m_Started;
        public bool enabled
        {
            get { return m_Enabled; }
            set { if (m_Enabled == value) return; m_Enabled = value; if (m_GameObject != null) Engine.SyncOne(this); }
        }
        public bool isActiveAndEnabled { get { return m_EnabledState; } }
        internal virtual void EngineOnEnable() { }
    }

    public class MonoBehaviour : Behaviour
    {
        internal List<Coroutine> m_Coroutines = new List<Coroutine>();
        public bool useGUILayout = true;
        public static void print(object message) { Debug.Log(message); }
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            if (m_GameObject == null || !m_GameObject.Live)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(this, routine);
            m_Coroutines.Add(co);
            Engine.s_Coroutines.Add(co);
            Engine.Advance(co);
            return co;
        }
        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = Engine.FindMethod(GetType(), methodName);
            Coroutine co = m == null ? null : StartCoroutine(m.Invoke(this, null) as IEnumerator);
            if (co != null) co.m_Method = methodName;
            return co;
        }
        public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in m_Coroutines.ToArray()) if (c.m_Root == routine) c.Stop(); }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
        public void StopCoroutine(string methodName) { foreach (Coroutine c in m_Coroutines.ToArray()) if (c.m_Method == methodName) c.Stop(); }
        public void StopAllCoroutines() { foreach (Coroutine c in m_Coroutines.ToArray()) c.Stop(); }
    }

    public class YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    /// <summary>
    /// Advance gives WaitForFixedUpdate no special case, so it resumes on the next frame like a
    /// yielded null, unlike Unity, which resumes after the next fixed step.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Root;
        internal string m_Method;
        internal Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done, m_EndOfFrame;
        internal int m_ResumeFrame;
        internal float m_ResumeTime;
        internal object m_Wait;
        internal Coroutine(MonoBehaviour owner, IEnumerator root)
        {
            m_Owner = owner; m_Root = root; m_Stack.Push(root);
        }
        internal void Stop()
        {
            m_Done = true;
            m_Owner.m_Coroutines.Remove(this);
        }
        internal bool Ready()
        {
            if (Time.frameCount < m_ResumeFrame || Time.time < m_ResumeTime) return false;
            if (m_Wait is Coroutine) return ((Coroutine)m_Wait).m_Done;
            if (m_Wait is CustomYieldInstruction) return !((CustomYieldInstruction)m_Wait).keepWaiting;
            return true;
        }
    }

    // The engine core: scene registry, messages, lifecycle, coroutines, destruction, the frame.
    internal static class Engine
    {
        internal static List<GameObject> s_Objects = new List<GameObject>();
        internal static List<Behaviour> s_Behaviours = new List<Behaviour>();
        internal static List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static List<Object> s_ToDestroy = new List<Object>();
        internal static int s_Defer;
        internal static string s_PendingLevel;
        static Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();

        internal static IEnumerable<GameObject> Live() { return s_Objects.Where(g => g.Live).ToArray(); }

        internal static MethodInfo FindMethod(Type t, string name)
        {
            MethodInfo m;
            if (s_Methods.TryGetValue((t, name), out m)) return m;
            for (Type x = t; x != null && x != typeof(MonoBehaviour); x = x.BaseType)
            {
                m = x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length == 0 && !mi.IsGenericMethodDefinition);
                if (m != null) break;
            }
            s_Methods[(t, name)] = m;
            return m;
        }

        internal static bool Has(Behaviour b, string msg) { return b is MonoBehaviour && FindMethod(b.GetType(), msg) != null; }

        internal static void Send(Behaviour b, string msg)
        {
            if (!(b is MonoBehaviour)) return;
            MethodInfo m = FindMethod(b.GetType(), msg);
            if (m == null) return;
            try
            {
                object r = m.Invoke(b, null);
                if (r is IEnumerator && b.m_GameObject != null && b.m_GameObject.Live) ((MonoBehaviour)b).StartCoroutine((IEnumerator)r);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static void Sync(GameObject go, bool subtree = true)
        {
            if (s_Defer > 0) return;
            IEnumerable<GameObject> gos = subtree ? go.m_Transform.Subtree() : new[] { go };
            foreach (GameObject g in gos.ToArray())
                foreach (Component c in g.m_Components.ToArray())
                    if (c is Behaviour) SyncOne((Behaviour)c);
        }

        internal static void SyncOne(Behaviour b)
        {
            if (s_Defer > 0 || b.m_Destroyed || b.m_GameObject == null) return;
            bool live = b.m_GameObject.Live;
            if (live && !b.m_Awoken)
            {
                b.m_Awoken = true;
                Send(b, "Awake");
                if (b.m_Destroyed) return;
                live = b.m_GameObject.Live;
            }
            bool on = live && b.m_Enabled;
            if (on && !b.m_EnabledState)
            {
                b.m_EnabledState = true;
                b.EngineOnEnable();
                Send(b, "OnEnable");
            }
            else if (!on && b.m_EnabledState)
            {
                b.m_EnabledState = false;
                Send(b, "OnDisable");
            }
            if (!b.m_GameObject.Live && b is MonoBehaviour) ((MonoBehaviour)b).StopAllCoroutines();
        }

        internal static void Advance(Coroutine co)
        {
            while (!co.m_Done)
            {
                if (co.m_Owner.m_Destroyed || co.m_Owner.m_GameObject == null || !co.m_Owner.m_GameObject.Live) { co.Stop(); return; }
                IEnumerator top = co.m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.Stop(); return; }
                if (co.m_Done) return;
                if (!moved)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0) { co.Stop(); return; }
                    continue;
                }
                object cur = top.Current;
                co.m_Wait = null; co.m_EndOfFrame = false; co.m_ResumeTime = 0;
                co.m_ResumeFrame = Time.frameCount + 1;
                if (cur is IEnumerator && !(cur is CustomYieldInstruction)) { co.m_Stack.Push((IEnumerator)cur); continue; }
                if (cur is WaitForSeconds) co.m_ResumeTime = Time.time + ((WaitForSeconds)cur).m_Seconds;
                else if (cur is WaitForEndOfFrame) { co.m_EndOfFrame = true; co.m_ResumeFrame = Time.frameCount; }
                else if (cur is Coroutine || cur is CustomYieldInstruction) co.m_Wait = cur;
                return;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
                if (!co.m_Done && co.m_EndOfFrame == endOfFrame && co.Ready()) Advance(co);
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        // ---- Instantiate: deep copy of the tree, serialized fields copied with references remapped.
        internal static Object Instantiate(Object original)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
            if (src == null)
            {
                // For an asset or other non-scene object this is a shallow MemberwiseClone, so
                // reference fields such as a Mesh's arrays and submesh list are shared with the
                // original, unlike Unity, which duplicates the asset's data.
                Object copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            s_Defer++;
            GameObject root;
            try
            {
                root = CloneTree(src, null, map);
                root.name = src.name + "(Clone)";
                foreach (KeyValuePair<Object, Object> kv in map.ToArray())
                    if (kv.Key is Component && !(kv.Key is Transform)) Serializer.CopyFields(kv.Key, kv.Value, map);
            }
            finally { s_Defer--; }
            Sync(root);
            return original is Component ? map[original] : root;
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject g = new GameObject(src.name, true);
            map[src] = g;
            g.m_ActiveSelf = src.m_ActiveSelf; g.tag = src.tag; g.layer = src.layer;
            g.m_Transform.CopyLocal(src.m_Transform);
            map[src.m_Transform] = g.m_Transform;
            if (parent != null) g.m_Transform.Attach(parent);
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.m_GameObject = g;
                g.m_Components.Add(n);
                if (n is Behaviour) { s_Behaviours.Add((Behaviour)n); ((Behaviour)n).m_Enabled = ((Behaviour)c).m_Enabled; }
                map[c] = n;
            }
            foreach (Transform ch in src.m_Transform.m_Children.ToArray()) CloneTree(ch.gameObject, g.m_Transform, map);
            return g;
        }

        // ---- Destroy
        internal static void Destroy(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject) ((GameObject)obj).m_PendingDestroy = true;
            if (!s_ToDestroy.Contains(obj)) s_ToDestroy.Add(obj);
        }

        internal static void ProcessDestroys()
        {
            while (s_ToDestroy.Count > 0)
            {
                Object o = s_ToDestroy[0];
                s_ToDestroy.RemoveAt(0);
                DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is Transform) { Debug.LogError("Can't destroy Transform component of '" + obj.name + "'."); return; }
            if (obj is GameObject)
            {
                GameObject go = (GameObject)obj;
                GameObject[] all = go.m_Transform.Subtree().ToArray();
                foreach (GameObject g in all)
                    foreach (Component c in g.m_Components.ToArray()) Kill(c, false);
                if (go.m_Transform.m_Parent != null) go.m_Transform.m_Parent.m_Children.Remove(go.m_Transform);
                foreach (GameObject g in all)
                {
                    g.m_Destroyed = true;
                    foreach (Component c in g.m_Components) c.m_Destroyed = true;
                    s_Objects.Remove(g);
                }
            }
            else if (obj is Component) Kill((Component)obj, true);
            else obj.m_Destroyed = true;
        }

        static void Kill(Component c, bool remove)
        {
            if (c.m_Destroyed) return;
            Behaviour b = c as Behaviour;
            if (b != null)
            {
                if (b.m_EnabledState) { b.m_EnabledState = false; Send(b, "OnDisable"); }
                if (b is MonoBehaviour) ((MonoBehaviour)b).StopAllCoroutines();
                if (b.m_Awoken) Send(b, "OnDestroy");
                s_Behaviours.Remove(b);
            }
            if (c is Transform) return;
            c.m_Destroyed = true;
            if (remove) c.m_GameObject.m_Components.Remove(c);
        }

        // ---- Levels
        internal static void LoadLevel(string name)
        {
            Action builder;
            if (!CEngineHost.s_Levels.TryGetValue(name ?? "", out builder))
            {
                Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (GameObject g in s_Objects.Where(g => g.m_InScene && g.m_Transform.m_Parent == null && !g.m_DontDestroy).ToArray())
                DestroyNow(g);
            Application.s_LoadedLevel = name;
            Time.s_LevelLoadTime = Time.time;
            RunDeferred(builder);
        }

        internal static void RunDeferred(Action builder)
        {
            int before = s_Objects.Count;
            s_Defer++;
            try { builder(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { s_Defer--; }
            if (s_Defer == 0)
                foreach (GameObject g in s_Objects.Where(g => g.m_InScene && g.m_Transform.m_Parent == null).ToArray()) Sync(g);
        }

        // ---- The frame
        internal static void Step(float dt)
        {
            Time.Advance(dt);
            foreach (Behaviour b in s_Behaviours.ToArray())
            {
                if (b.m_Started || b.m_Destroyed || !b.m_EnabledState || !(b is MonoBehaviour)) continue;
                b.m_Started = true;
                Send(b, "Start");
            }
            Behaviour[] ready = s_Behaviours.Where(b => b.m_Started && b is MonoBehaviour).ToArray();
            foreach (Behaviour b in ready) if (b.m_EnabledState && !b.m_Destroyed) Send(b, "Update");
            // FixedUpdate runs exactly once per Step, after Update, whatever dt is, unlike Unity,
            // which runs it zero or more times per frame at a fixed timestep before Update.
            foreach (Behaviour b in ready) if (b.m_EnabledState && !b.m_Destroyed) Send(b, "FixedUpdate");
            RunCoroutines(false);
            foreach (Behaviour b in ready) if (b.m_EnabledState && !b.m_Destroyed) Send(b, "LateUpdate");
            Behaviour[] gui = s_Behaviours.Where(b => b.m_EnabledState && Has(b, "OnGUI")).ToArray();
            if (gui.Length > 0 || CEngineHost.s_Events.Count > 0)
            {
                List<Event> evs = new List<Event>(CEngineHost.s_Events);
                CEngineHost.s_Events.Clear();
                // Only the queued events and this one Repaint reach OnGUI, with no Layout event,
                // unlike Unity, which sends a Layout event ahead of the others.
                evs.Add(new Event { type = EventType.Repaint, mousePosition = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y) });
                foreach (Event e in evs)
                {
                    Event.current = e;
                    foreach (Behaviour b in gui) if (b.m_EnabledState && !b.m_Destroyed) Send(b, "OnGUI");
                }
                Event.current = null;
            }
            RunCoroutines(true);
            ProcessDestroys();
            if (s_PendingLevel != null)
            {
                string lvl = s_PendingLevel;
                s_PendingLevel = null;
                LoadLevel(lvl);
            }
            Input.EndFrame();
        }
    }

    public static class CEngineHost
    {
        internal static Dictionary<string, Action> s_Levels = new Dictionary<string, Action>();
        internal static List<Event> s_Events = new List<Event>();
        public static bool QuitRequested { get; set; }
        internal static void Quit() { QuitRequested = true; }

        public static void RegisterLevel(string name, Action builder) { s_Levels[name] = builder; }
        public static void LoadLevelNow(string name) { Engine.LoadLevel(name); }
        public static void Step(float deltaTime) { Engine.Step(deltaTime); }
        public static void Run(float seconds, float deltaTime = 1f / 30)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / deltaTime));
            for (int i = 0; i < frames; i++) { WaitNet(); Engine.Step(deltaTime); }
        }
        public static bool RunUntil(Func<bool> condition, float maxSeconds = 30)
        {
            const float dt = 1f / 30;
            float t = 0;
            while (!condition())
            {
                if (t >= maxSeconds) return false;
                WaitNet();
                Engine.Step(dt);
                t += dt;
            }
            return true;
        }
        static void WaitNet() { if (WWW.AnyPending()) System.Threading.Thread.Sleep(3); }

        public static GameObject CreatePrefab(string name) { return new GameObject(name, false); }
        public static void QueueEvent(Event e) { s_Events.Add(e); }
        public static GameObject[] Roots
        {
            get { return Engine.s_Objects.Where(g => g.m_InScene && g.transform.parent == null).ToArray(); }
        }
        public static void Reset()
        {
            // as a quitting app: OnDisable and OnDestroy first, so that listeners come off
            foreach (GameObject g in Engine.s_Objects.Where(g => g.m_InScene && g.m_Transform.m_Parent == null).ToArray())
            {
                try { Engine.DestroyNow(g); } catch (Exception e) { Debug.LogException(e); }
            }
            foreach (GameObject g in Engine.s_Objects.ToArray())
            {
                g.m_Destroyed = true;
                foreach (Component c in g.m_Components) c.m_Destroyed = true;
            }
            Engine.s_Objects.Clear();
            Engine.s_Behaviours.Clear();
            Engine.s_Coroutines.Clear();
            Engine.s_ToDestroy.Clear();
            Engine.s_PendingLevel = null;
            Engine.s_Defer = 0;
            s_Events.Clear();
            Input.ResetAll();
            Time.ResetAll();
            Application.s_LoadedLevel = "";
            Application.s_Reachability = null;
            Screen.SetResolution(1080, 1920, true);
            QuitRequested = false;
            UnityEngine.EventSystems.EventSystem.s_Current = null;
            WWW.s_Pending.Clear();
        }
    }
}
