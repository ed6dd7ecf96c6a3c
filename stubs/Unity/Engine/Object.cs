// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, RectTransform). Plain: objects, hierarchy, components and messages as the
// project's scripts use them. Simulator runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        private string mname;
        public virtual string name { get { return mname; } set { mname = value; } }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b) { return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return o is Object u ? this == u : o == null && destroyed; }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object obj) { Simulator.DestroyLater(obj, 0); }
        public static void Destroy(Object obj, float t) { Simulator.DestroyLater(obj, t); }
        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            // This stub keeps the whole root of a child object. Unity applies DontDestroyOnLoad
            // only to root GameObjects or to components on them, and logs a warning otherwise.
            if (go != null) { go.transform.root.gameObject.MoveTo(SceneManager.dontDestroy); }
        }

        public static T Instantiate<T>(T original) where T : Object { return Clone(original, null, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return Clone(original, parent, null); }
        /// <summary>
        /// In this overload and the next, the rotation argument is ignored, so the copy keeps the
        /// original's rotation. Unity gives the copy the rotation passed in.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return Clone(original, null, position); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return Clone(original, parent, position); }

        static T Clone<T>(T original, Transform parent, Vector3? position) where T : Object
        {
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            // This stub gives back the same instance for an Object that is neither a GameObject
            // nor a Component. Unity returns a new copy of it.
            if (src == null) { return original; }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = src.CopyTree(map);
            foreach (Component c in map.Values.OfType<Component>().ToList()) { Remap(c, map); }
            copy.name = src.name + "(Clone)";
            if (parent != null) { copy.transform.SetParent(parent, false); }
            else { copy.MoveTo(SceneManager.target); }
            if (position.HasValue) { copy.transform.position = position.Value; }
            copy.Activate();
            return original is GameObject ? (T)(Object)copy : (T)map[original];
        }

        // Fields of a copied component that point inside the copied tree point at the copies.
        static void Remap(Component c, Dictionary<object, object> map)
        {
            for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.Name == "<gameObject>k__BackingField") { continue; }
                    object v = f.GetValue(c);
                    object nv = RemapValue(v, map);
                    if (!ReferenceEquals(nv, v)) { f.SetValue(c, nv); }
                }
            }
        }

        static object RemapValue(object v, Dictionary<object, object> map)
        {
            if (v == null) { return null; }
            if (map.TryGetValue(v, out object m)) { return m; }
            if (v is Array a && (typeof(Object).IsAssignableFrom(a.GetType().GetElementType())))
            {
                Array na = (Array)a.Clone();
                for (int i = 0; i < na.Length; i++) { na.SetValue(RemapValue(na.GetValue(i), map), i); }
                return na;
            }
            if (v is IList l && v.GetType().IsGenericType && typeof(Object).IsAssignableFrom(v.GetType().GetGenericArguments()[0]))
            {
                IList nl = (IList)Activator.CreateInstance(v.GetType());
                foreach (object o in l) { nl.Add(RemapValue(o, map)); }
                return nl;
            }
            if (v is Events.UnityEventBase e) { return e.CloneFor(d => RemapValue(d, map)); }
            return v;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal SceneData scene;
        private bool mactive = true;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }

        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            transform = (Transform)AddInternal(Array.IndexOf(types, typeof(RectTransform)) >= 0 ? typeof(RectTransform) : typeof(Transform));
            scene = SceneManager.target;
            scene.roots.Add(this);
            foreach (Type t in types) { if (!typeof(Transform).IsAssignableFrom(t)) { AddComponent(t); } }
        }

        public bool activeSelf { get { return mactive; } }
        public bool activeInHierarchy { get { return mactive && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (mactive == value) { return; }
            bool was = activeInHierarchy;
            if (!value) { foreach (MonoBehaviour b in Behaviours(true)) { b.Deactivate(); } }
            mactive = value;
            if (!was && activeInHierarchy) { Activate(); }
        }

        // Behaviours of this object and its children that are active in the hierarchy.
        internal IEnumerable<MonoBehaviour> Behaviours(bool onlyActive)
        {
            if (onlyActive && !activeInHierarchy) { yield break; }
            foreach (Component c in components.ToArray()) { if (c is MonoBehaviour m) { yield return m; } }
            foreach (Transform child in transform.children.ToArray())
            {
                foreach (MonoBehaviour m in child.gameObject.Behaviours(onlyActive)) { yield return m; }
            }
        }

        internal void Activate()
        {
            if (Simulator.building > 0) { return; }
            foreach (MonoBehaviour b in Behaviours(true).OrderBy(Simulator.Order).ToList()) { b.Activate(); }
        }

        internal void MoveTo(SceneData s)
        {
            scene.roots.Remove(this);
            scene = s;
            if (!s.roots.Contains(this)) { s.roots.Add(this); }
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            Component c = AddInternal(type);
            if (c is MonoBehaviour m && activeInHierarchy && Simulator.building == 0) { m.Activate(); }
            return c;
        }

        Component AddInternal(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (c is Renderer || c is Collider || c is Camera) { Simulator.tracked.Add(c); }
            return c;
        }

        internal GameObject CopyTree(Dictionary<object, object> map)
        {
            GameObject go = new GameObject(name);
            go.scene.roots.Remove(go);
            go.tag = tag;
            go.layer = layer;
            go.mactive = mactive;
            map[this] = go;
            go.components.Clear();
            foreach (Component c in components)
            {
                Component n = c.Copy(go);
                if (n is Transform t) { go.transform = t; }
                if (n is Renderer || n is Collider || n is Camera) { Simulator.tracked.Add(n); }
                go.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in transform.children)
            {
                GameObject cc = child.gameObject.CopyTree(map);
                cc.transform.parentInternal = go.transform;
                go.transform.children.Add(cc.transform);
            }
            return go;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type t) { return components.FirstOrDefault(c => t.IsInstanceOfType(c) && !c.destroyed); }
        internal IEnumerable<T> All<T>() { return components.Where(c => !c.destroyed).OfType<T>(); }
        /// <summary>
        /// This stub also searches inactive objects. Unity's GetComponentInChildren without
        /// includeInactive returns only a component found on an active GameObject.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            T t = GetComponent<T>();
            if (t != null) { return t; }
            foreach (Transform child in transform.children)
            {
                t = child.gameObject.GetComponentInChildren<T>();
                if (t != null) { return t; }
            }
            return default(T);
        }

        /// <summary>
        /// This stub logs no error when no behaviour has the method, unlike Unity's default
        /// SendMessageOptions.RequireReceiver, which logs one. It also sends to an inactive object,
        /// which Unity does not.
        /// </summary>
        public void SendMessage(string method, object value = null)
        {
            foreach (MonoBehaviour b in All<MonoBehaviour>().ToList()) { b.Message(method, value == null ? null : new[] { value }); }
        }

        public static GameObject Find(string name)
        {
            // Objects kept by DontDestroyOnLoad first: a scene's second copy of a kept object is on its way out.
            foreach (SceneData s in new[] { SceneManager.dontDestroy }.Concat(SceneManager.loaded).ToList())
            {
                foreach (GameObject root in s.roots.ToList())
                {
                    if (!root.activeSelf) { continue; }
                    Transform t = root.name == name ? root.transform : name.Contains("/") && name.StartsWith(root.name + "/") ? root.transform.Find(name.Substring(root.name.Length + 1)) : root.transform.FindDeep(name);
                    if (t != null && t.gameObject.activeInHierarchy) { return t.gameObject; }
                }
            }
            return null;
        }

        /// <summary>
        /// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws
        /// a UnityException.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            foreach (SceneData s in SceneManager.Loaded())
            {
                foreach (GameObject root in s.roots.ToList()) { root.transform.Collect(list, g => g.tag == tag && g.activeInHierarchy); }
            }
            return list.ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }

        internal virtual Component Copy(GameObject owner)
        {
            Component c = (Component)MemberwiseClone();
            c.gameObject = owner;
            return c;
        }
    }

    public class Behaviour : Component
    {
        private bool menabled = true;
        public bool enabled
        {
            get { return menabled; }
            set
            {
                if (menabled == value) { return; }
                menabled = value;
                if (this is MonoBehaviour m) { m.EnabledChanged(); }
            }
        }
        public bool isActiveAndEnabled { get { return menabled && gameObject.activeInHierarchy; } }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentInternal;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        internal override Component Copy(GameObject owner)
        {
            Transform t = (Transform)base.Copy(owner);
            t.children = new List<Transform>();
            t.parentInternal = null;
            return t;
        }

        public Transform parent { get { return parentInternal; } set { SetParent(value, true); } }
        public Transform root { get { return parentInternal == null ? this : parentInternal.root; } }
        public int childCount { get { return children.Count; } }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        public Vector3 position
        {
            // The parent's rotation and scale are not applied here: world position is the parent's
            // position plus localPosition. Unity transforms localPosition by them. Example: a
            // parent at (1, 0, 0) scaled by 2 with localPosition (1, 0, 0) gives (2, 0, 0) here
            // and (3, 0, 0) in Unity.
            get { return parentInternal == null ? localPosition : parentInternal.position + localPosition; }
            set { localPosition = parentInternal == null ? value : value - parentInternal.position; }
        }
        /// <summary>
        /// Here rotation is just the local rotation. In Unity it is the world rotation, which
        /// includes the parents' rotations.
        /// </summary>
        public Quaternion rotation { get { return localRotation; } set { localRotation = value; } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 world = position;
            bool was = gameObject.activeInHierarchy;
            if (parentInternal != null) { parentInternal.children.Remove(this); }
            else { gameObject.scene.roots.Remove(gameObject); }
            parentInternal = p;
            if (p != null) { p.children.Add(this); gameObject.scene = p.gameObject.scene; }
            else { gameObject.scene = SceneManager.target; gameObject.scene.roots.Add(gameObject); }
            if (worldPositionStays) { position = world; }
            if (was && !gameObject.activeInHierarchy) { foreach (MonoBehaviour b in gameObject.Behaviours(false)) { b.Deactivate(); } }
            else if (!was && gameObject.activeInHierarchy) { gameObject.Activate(); }
        }
        public void SetSiblingIndex(int i)
        {
            // For a root object, Siblings() returns a new list, so this stub leaves the scene's
            // root order as it is. Unity reorders the root objects.
            List<Transform> l = Siblings();
            l.Remove(this);
            l.Insert(Math.Max(0, Math.Min(i, l.Count)), this);
        }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
        List<Transform> Siblings() { return parentInternal != null ? parentInternal.children : gameObject.scene.roots.Select(g => g.transform).ToList(); }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.gameObject.name == part);
                if (t == null) { return null; }
            }
            return t;
        }
        internal Transform FindDeep(string n)
        {
            foreach (Transform c in children)
            {
                if (c.name == n && c.gameObject.activeSelf) { return c; }
                Transform f = c.gameObject.activeSelf ? c.FindDeep(n) : null;
                if (f != null) { return f; }
            }
            return null;
        }
        internal void Collect(List<GameObject> list, Func<GameObject, bool> pred)
        {
            if (pred(gameObject)) { list.Add(gameObject); }
            foreach (Transform c in children) { c.Collect(list, pred); }
        }

        /// <summary>
        /// Adds the move to localPosition along unturned axes. Unity's Translate, with its default
        /// Space.Self, first turns the move by the object's rotation.
        /// </summary>
        public void Translate(float x, float y, float z) { localPosition += new Vector3(x, y, z); }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            localRotation = q * localRotation;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public void GetWorldCorners(Vector3[] corners)
        {
            Vector3 p = position;
            float w = sizeDelta.x * localScale.x, h = sizeDelta.y * localScale.y;
            corners[0] = new Vector3(p.x - w * pivot.x, p.y - h * pivot.y, p.z);
            corners[1] = new Vector3(corners[0].x, corners[0].y + h, p.z);
            corners[2] = new Vector3(corners[0].x + w, corners[0].y + h, p.z);
            corners[3] = new Vector3(corners[0].x + w, corners[0].y, p.z);
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, onEnabledCalled;
        internal readonly List<Coroutine> routines = new List<Coroutine>();

        internal override Component Copy(GameObject owner)
        {
            MonoBehaviour m = (MonoBehaviour)base.Copy(owner);
            typeof(MonoBehaviour).GetField(nameof(routines), BindingFlags.Instance | BindingFlags.NonPublic).SetValue(m, new List<Coroutine>());
            m.awoken = m.started = m.onEnabledCalled = false;
            return m;
        }

        internal void Activate()
        {
            if (destroyed) { return; }
            // OnValidate: as when the editor loads the script, before Awake.
            if (!awoken) { awoken = true; Message("OnValidate", null); Message("Awake", null); }
            if (enabled && !onEnabledCalled && gameObject.activeInHierarchy && !destroyed) { onEnabledCalled = true; Simulator.Track(this); Message("OnEnable", null); }
        }
        internal void Deactivate()
        {
            if (onEnabledCalled) { onEnabledCalled = false; Message("OnDisable", null); }
            StopAllCoroutines();
        }
        internal void EnabledChanged()
        {
            if (!gameObject.activeInHierarchy || Simulator.building > 0) { return; }
            if (enabled) { Activate(); }
            else if (onEnabledCalled) { onEnabledCalled = false; Message("OnDisable", null); }
        }

        // Calls a Unity message (public or private, declared anywhere up the type chain); a message
        // that returns IEnumerator is started as a coroutine, as Unity does for Start.
        internal object Message(string method, object[] args)
        {
            MethodInfo m = Simulator.FindMethod(GetType(), method, args == null ? 0 : args.Length);
            if (m == null) { return null; }
            object r;
            try { r = m.Invoke(this, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException ex)
            {
                // As in Unity, an exception in a message is logged and the frame goes on.
                Debug.LogException(ex.InnerException);
                return null;
            }
            if (r is IEnumerator e) { return StartCoroutine(e); }
            return r;
        }

        public Coroutine StartCoroutine(IEnumerator routine) { return Simulator.Start(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Simulator.FindMethod(GetType(), methodName, value == null ? 0 : 1) ?? Simulator.FindMethod(GetType(), methodName, 1);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            IEnumerator e = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            return Simulator.Start(this, e, methodName);
        }
        public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in routines.ToList()) { if (c.Holds(routine)) { c.Stop(); } } }
        public void StopCoroutine(Coroutine routine) { routine?.Stop(); }
        public void StopCoroutine(string methodName) { foreach (Coroutine c in routines.ToList()) { if (c.methodName == methodName) { c.Stop(); } } }
        public void StopAllCoroutines() { foreach (Coroutine c in routines.ToList()) { c.Stop(); } }

        public static void print(object message) { Debug.Log(message); }
    }

    public class ScriptableObject : Object { }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class DefaultExecutionOrder : Attribute
    {
        public int order;
        public DefaultExecutionOrder(int order) { this.order = order; }
    }
    [AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    [AttributeUsage(AttributeTargets.Class)] public class CreateAssetMenu : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }
}
