// Stand-in for Unity's objects, components and transforms (UnityEngine): only what the game and its example use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        string objectName = "";
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static implicit operator bool(Object o) { return !(o is null) && !o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a, bNull = !b;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        internal Object ShallowCopy() { return (Object)MemberwiseClone(); }

        /// <summary>
        /// The delay t is ignored in this stub. The object is only queued and goes at the next
        /// ProcessDestroys, at the end of this frame or the start of the next, whereas Unity waits
        /// t seconds first.
        /// </summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj) Engine.destroyQueue.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go) go.transform.root.gameObject.keep = true;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            GameObject copy = Engine.Copy(source);
            if (original is GameObject) return copy as T;
            return copy.GetComponents<Component>()[source.GetComponents<Component>().IndexOf(original as Component)] as T;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = Instantiate(original);
            Transform t = (copy as GameObject)?.transform ?? (copy as Component).transform;
            t.position = position;
            t.rotation = rotation;
            return copy;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (Component c in Engine.Components(false))
                if (c is T found) return found;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (Component c in Engine.Components(false))
                if (c is T t) found.Add(t);
            return found.ToArray();
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool keep, asset;
        bool active = true;

        public string tag = "Untagged";
        public Transform transform { get; internal set; }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && !InAsset && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        internal bool InAsset { get { return transform.root.gameObject.asset; } }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Engine.roots.Add(this);
        }

        internal GameObject(string name, Transform t)
        {
            this.name = name;
            transform = t;
            Attach(t);
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        // Makes the object an asset (a prefab): never awake, updated or found; Instantiate copies it into the world.
        public GameObject AsPrefab()
        {
            asset = true;
            Engine.roots.Remove(this);
            return this;
        }

        /// <summary>
        /// Deactivating sends no OnDisable in this stub, unlike Unity, which calls OnDisable on the
        /// enabled scripts of an object that leaves the active hierarchy.
        /// </summary>
        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            if (value && activeInHierarchy && Engine.building == 0) Engine.Wake(this, true);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            if (typeof(T) == typeof(RectTransform) || typeof(T).IsSubclassOf(typeof(Transform)))
            {
                T replacement = new T();
                (replacement as Transform).TakeOver(transform);
                components[components.IndexOf(transform)] = replacement;
                replacement.gameObject = this;
                transform = replacement as Transform;
                return replacement;
            }
            // The new component is only attached here. Its Awake and OnEnable wait for the next
            // frame's WakeAll, whereas Unity calls them inside AddComponent on an active object.
            T c = new T();
            Attach(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t && !c.destroyed) return t;
            return default(T);
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in components)
                if (c.GetType().Name == type && !c.destroyed) return c;
            return null;
        }

        /// <summary>
        /// This stub returns a List&lt;T&gt;, while Unity's GetComponents&lt;T&gt;() returns an
        /// array.
        /// </summary>
        public List<T> GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in components)
                if (c is T t && !c.destroyed) found.Add(t);
            return found;
        }

        public T GetComponentInChildren<T>()
        {
            T own = GetComponent<T>();
            if (own != null) return own;
            foreach (Transform child in transform.children)
            {
                if (!child.gameObject.activeSelf) continue;
                T found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        public bool CompareTag(string t) { return tag == t; }

        /// <summary>
        /// The whole name is compared in this stub, so a name containing '/' is not followed as a
        /// path, unlike Unity's GameObject.Find.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.Objects(false))
                if (go.name == name) return go;
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string t)
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject go in Engine.Objects(false))
                if (go.tag == t) found.Add(go);
            return found.ToArray();
        }

        public override string ToString() { return name + " (UnityEngine.GameObject)"; }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(string type) { return gameObject.GetComponent(type); }
        public List<T> GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public bool CompareTag(string t) { return gameObject.tag == t; }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        internal bool awoken, started;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (awoken && gameObject.activeInHierarchy) Engine.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in Engine.coroutines)
                if (c.owner == this && c.method == methodName) c.stopped = true;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Engine.coroutines)
                if (c.owner == this) c.stopped = true;
        }

        public static void print(object message) { Debug.Log(message); }
    }

    public class Transform : Component, IEnumerable
    {
        internal List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent { get { return parentTransform; } set { SetParent(value); } }
        public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
        public int childCount { get { return children.Count; } }

        public Vector3 position
        {
            // World position is the parents' positions plus the local one in this stub, with
            // parent rotation and scale ignored, unlike Unity, where they transform the child's
            // position.
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        // Rotation and scale of parents are ignored.
        public Quaternion rotation { get { return localRotation; } set { localRotation = value; } }

        public void Rotate(float x, float y, float z) { localRotation = localRotation * Quaternion.Euler(x, y, z); }

        public Transform GetChild(int index) { return children[index]; }

        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.children)
                    if (child.name == part) { next = child; break; }
                if (next == null) return null;
                current = next;
            }
            return current;
        }

        public void SetParent(Transform newParent) { SetParent(newParent, true); }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 world = position;
            if (parentTransform != null) parentTransform.children.Remove(this);
            else Engine.roots.Remove(gameObject);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
            else if (!gameObject.asset) Engine.roots.Add(gameObject);
            if (worldPositionStays) position = world;
        }

        internal void TakeOver(Transform old)
        {
            children = old.children;
            parentTransform = old.parentTransform;
            localPosition = old.localPosition;
            localRotation = old.localRotation;
            localScale = old.localScale;
            if (parentTransform != null) parentTransform.children[parentTransform.children.IndexOf(old)] = this;
        }

        public IEnumerator GetEnumerator() { return children.GetEnumerator(); }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin, anchorMax, sizeDelta;
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;
        internal double resumeAt;
        internal int resumeFrame;
        internal bool stopped;
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    // The engine's own loop: the world's objects, waking, frames, coroutines, scene loads and destroys.
    public static class Engine
    {
        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<Object> destroyQueue = new List<Object>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static int building;
        internal static double time;
        internal static int frame;
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        public static System.IO.TextWriter Output = Console.Out;

        public static void Reset()
        {
            foreach (GameObject go in Objects(true).ToArray()) DestroyNow(go);
            roots.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            building = 0;
            time = 0;
            frame = 0;
            Time.deltaTime = 0;
            SceneManagement.SceneManager.Reset();
            PlayerPrefs.Load();
            Input.mousePosition = Vector3.zero;
            Input.buttons.Clear();
        }

        public static void Initialize(params Assembly[] assemblies)
        {
            foreach (Assembly assembly in assemblies)
                foreach (Type type in assembly.GetTypes())
                    foreach (MethodInfo m in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>() != null) Call(() => m.Invoke(null, null));
        }

        public static void RunFrame(float deltaTime)
        {
            frame++;
            ProcessDestroys(); // those asked for between frames, as Unity ends the frame they were asked in
            SceneManagement.SceneManager.LoadPending();
            Time.deltaTime = deltaTime;
            time += deltaTime;
            WakeAll();
            foreach (MonoBehaviour b in Behaviours())
                if (!b.started && b.enabled && !b.destroyed) { b.started = true; Send(b, "Start"); }
            foreach (MonoBehaviour b in Behaviours())
                if (b.started && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Send(b, "Update");
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.stopped && c.resumeFrame <= frame && time + 1e-4 >= c.resumeAt) Step(c);
            coroutines.RemoveAll(c => c.stopped);
            ProcessDestroys();
        }

        // World objects in hierarchy order; inactive ones too when asked.
        internal static List<GameObject> Objects(bool inactiveToo)
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject root in roots.ToArray()) Collect(root, inactiveToo, found);
            return found;
        }

        static void Collect(GameObject go, bool inactiveToo, List<GameObject> found)
        {
            if (go.destroyed || (!inactiveToo && !go.activeSelf)) return;
            found.Add(go);
            foreach (Transform child in go.transform.children.ToArray()) Collect(child.gameObject, inactiveToo, found);
        }

        internal static List<Component> Components(bool inactiveToo)
        {
            List<Component> found = new List<Component>();
            foreach (GameObject go in Objects(inactiveToo))
                foreach (Component c in go.components)
                    if (!c.destroyed) found.Add(c);
            return found;
        }

        static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> found = new List<MonoBehaviour>();
            foreach (Component c in Components(false))
                if (c is MonoBehaviour b) found.Add(b);
            return found;
        }

        internal static void WakeAll()
        {
            foreach (GameObject root in roots.ToArray())
                if (root.activeSelf) Wake(root, false);
        }

        // Awake (once) and OnEnable for the active part of a hierarchy.
        internal static void Wake(GameObject go, bool enabling)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is Behaviour b) || b.destroyed) continue;
                bool first = !b.awoken;
                b.awoken = true;
                if (first) Send(b, "Awake");
                if ((first || enabling) && b.enabled && !b.destroyed) Send(b, "OnEnable");
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf && !child.gameObject.destroyed) Wake(child.gameObject, enabling);
        }

        // Calls a message (Awake, Start, Update...) the way Unity does: by name, any access, errors logged.
        internal static void Send(Component target, string message)
        {
            MethodInfo m = Message(target.GetType(), message);
            if (m != null) Call(() => m.Invoke(target, null));
        }

        static MethodInfo Message(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            messages[(type, name)] = found;
            return found;
        }

        // Runs an action; an exception is written to the log and the frame goes on.
        public static void Call(Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Debug.LogException(e);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            string typeName = routine.GetType().Name;
            int close = typeName.IndexOf('>');
            Coroutine c = new Coroutine { owner = owner, routine = routine, method = typeName.StartsWith("<") && close > 0 ? typeName.Substring(1, close - 1) : typeName };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            if (!c.owner) { c.stopped = true; return; }
            bool more = false;
            Call(() => more = c.routine.MoveNext());
            if (!more) { c.stopped = true; return; }
            if (c.routine.Current is WaitForSeconds wait) { c.resumeAt = time + wait.seconds; c.resumeFrame = frame + 1; }
            else { c.resumeAt = 0; c.resumeFrame = frame + 1; }
        }

        static void ProcessDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                Object[] queue = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object obj in queue)
                {
                    if (obj is GameObject go) DestroyNow(go);
                    else if (obj is Component c && !c.destroyed)
                    {
                        // Destroying a single component sends OnDestroy without OnDisable in this
                        // stub, even to a component never awoken. Unity calls OnDisable first on
                        // an enabled component and calls OnDestroy only after Awake.
                        c.gameObject.components.Remove(c);
                        Send(c, "OnDestroy");
                        c.destroyed = true;
                    }
                }
            }
        }

        internal static void DestroyNow(GameObject go)
        {
            if (go.destroyed) return;
            foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
            foreach (Component c in go.components.ToArray())
                if (c is Behaviour b && b.awoken)
                {
                    if (b.enabled && go.activeInHierarchy) Send(c, "OnDisable");
                    Send(c, "OnDestroy");
                }
            foreach (Component c in go.components) c.destroyed = true;
            go.destroyed = true;
            Transform parent = go.transform.parent;
            if (parent != null) parent.children.Remove(go.transform);
            roots.Remove(go);
            foreach (Coroutine co in coroutines)
                if (co.owner != null && co.owner.gameObject == go) co.stopped = true;
        }

        // Instantiate: an independent copy of the hierarchy; references inside it point into the copy.
        internal static GameObject Copy(GameObject source)
        {
            building++;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CopyHierarchy(source, null, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component && !(pair.Key is Transform)) Remap(pair.Value, map);
            building--;
            roots.Add(copy);
            if (copy.activeSelf && building == 0) Wake(copy, false);
            return copy;
        }

        static GameObject CopyHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            Transform t = (Transform)Activator.CreateInstance(source.transform.GetType());
            GameObject copy = new GameObject(source.name, t);
            copy.tag = source.tag;
            copy.SetActive(source.activeSelf);
            t.localPosition = source.transform.localPosition;
            t.localRotation = source.transform.localRotation;
            t.localScale = source.transform.localScale;
            if (t is RectTransform rt && source.transform is RectTransform srt)
            {
                rt.anchorMin = srt.anchorMin; rt.anchorMax = srt.anchorMax; rt.sizeDelta = srt.sizeDelta;
            }
            if (parent != null) t.SetParent(parent, false);
            map[source] = copy;
            map[source.transform] = t;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                // MemberwiseClone carries over every field, private and non-serialized ones
                // included. Unity's Instantiate copies only serialized fields and leaves the
                // others at their initial values.
                Component cc = (Component)c.ShallowCopy();
                if (cc is Behaviour b) { b.awoken = false; b.started = false; }
                copy.Attach(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children) CopyHierarchy(child.gameObject, t, map);
            return copy;
        }

        static void Remap(Object target, Dictionary<Object, Object> map)
        {
            for (Type type = target.GetType(); type != typeof(Component) && type != null; type = type.BaseType)
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(target);
                    object mapped = RemapValue(value, map);
                    if (!ReferenceEquals(value, mapped)) f.SetValue(target, mapped);
                }
        }

        static object RemapValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            if (value is UnityEventBase e) return e.Copy();
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(RemapValue(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && value.GetType().GetConstructor(Type.EmptyTypes) != null)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(RemapValue(item, map));
                return copy;
            }
            return value;
        }
    }
}
