// Stand-in for the Unity engine (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, RectTransform): only the members the game's scripts call, doing the
// engine's work where the game relies on it. Not Unity's code.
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
        [NonSerialized] internal bool destroyed;
        [NonSerialized] internal bool destroyQueued;
        private string objName = string.Empty;

        public virtual string name { get { return objName; } set { objName = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return o != null; }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }

        public override int GetHashCode() { return base.GetHashCode(); }

        public override string ToString() { return name; }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        public static Object Instantiate(Object original)
        {
            var go = original as GameObject ?? ((Component)original).gameObject;
            var clone = Cloner.Clone(go);
            if (original is GameObject) return clone;
            int index = go.components.IndexOf((Component)original);
            return clone.components[index];
        }

        public static void Destroy(Object obj)
        {
            if ((object)obj == null || obj.destroyQueued) return;
            obj.destroyQueued = true;
            EngineLoop.destroyQueue.Add(obj);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var root in SceneManager.roots.ToArray())
            {
                if (!root.activeSelf || root.destroyed) continue;
                var found = root.GetComponentInChildren(typeof(T), false);
                if (found != null) return (T)(Object)found;
            }
            return null;
        }
    }

    public class GameObject : Object
    {
        [NonSerialized] internal List<Component> components = new List<Component>();
        [NonSerialized] internal bool isAsset;
        private bool active = true;

        /// <summary>
        /// Any string is accepted as a tag here, while Unity throws when a tag not defined in the
        /// project is set.
        /// </summary>
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            // Every object here gets a RectTransform as its transform, where Unity gives a plain
            // Transform to objects made this way, so GetComponent<RectTransform>() finds one on
            // any object in this stub.
            components.Add(new RectTransform { gameObject = this });
            SceneManager.roots.Add(this);
        }

        /// <summary>Host-only: a prefab asset, outside the scene (no Awake/Start/Update).</summary>
        public static GameObject CreateAsset(string name)
        {
            var go = new GameObject(name);
            SceneManager.roots.Remove(go);
            go.isAsset = true;
            return go;
        }

        public Transform transform { get { return (Transform)components[0]; } }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || InAsset) return false;
                for (var t = transform; t != null; t = t.parentTF)
                    if (!t.gameObject.active) return false;
                return true;
            }
        }

        internal bool InAsset
        {
            get
            {
                var t = transform;
                while (t.parentTF != null) t = t.parentTF;
                return t.gameObject.isAsset;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool before = activeInHierarchy;
            active = value;
            bool after = activeInHierarchy;
            if (before && !after) Lifecycle.Deactivated(this);
            if (!before && after) Lifecycle.Activated(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return transform;
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            Lifecycle.Added(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (var c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in components) if (!c.destroyed && c is T t) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parentTF)
            {
                // This walk also returns components on inactive objects, while Unity's
                // GetComponentInParent without includeInactive only returns components on active
                // ones.
                var c = t.gameObject.GetComponent(typeof(T));
                if (c != null) return (T)(object)c;
            }
            return default(T);
        }

        public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T), false); }

        internal Component GetComponentInChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy && !isAsset) return null;
            var own = GetComponent(type);
            if (own != null) return own;
            foreach (var child in transform.children)
            {
                if (!includeInactive && !child.gameObject.activeSelf) continue;
                var found = child.gameObject.GetComponentInChildren(type, includeInactive);
                if (found != null) return found;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            CollectInChildren(list, includeInactive);
            return list.ToArray();
        }

        private void CollectInChildren<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeSelf) return;
            foreach (var c in components)
                if (!c.destroyed && c is T t) list.Add(t);
            foreach (var child in transform.children)
                child.gameObject.CollectInChildren(list, includeInactive);
        }

        /// <summary>Finds an active object by name, or by a path from a root when it holds '/'.</summary>
        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                var parts = name.Trim('/').Split('/');
                foreach (var root in SceneManager.roots.ToArray())
                {
                    if (root.name != parts[0] || !root.activeSelf || root.destroyed) continue;
                    var t = root.transform;
                    for (int i = 1; i < parts.Length && t != null; i++) t = t.Find(parts[i]);
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            foreach (var root in SceneManager.roots.ToArray())
            {
                var found = FindDeep(root, name);
                if (found != null) return found;
            }
            return null;
        }

        private static GameObject FindDeep(GameObject go, string name)
        {
            if (!go.activeSelf || go.destroyed) return null;
            if (go.name == name) return go;
            foreach (var child in go.transform.children)
            {
                var found = FindDeep(child.gameObject, name);
                if (found != null) return found;
            }
            return null;
        }

        public void SendMessage(string methodName, object value)
        {
            foreach (var c in components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.destroyed) continue;
                var m = Lifecycle.FindMethod(c.GetType(), methodName);
                // A message that no script on the object answers is dropped silently here, while
                // Unity's SendMessage, which requires a receiver by default, logs an error.
                if (m == null) continue;
                m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value });
            }
        }
    }

    public class Component : Object
    {
        [NonSerialized] public GameObject gameObject;

        public Transform transform { get { return gameObject.transform; } }

        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }

        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool m_Enabled = true;

        /// <summary>
        /// Setting enabled here only changes the flag and calls no OnEnable or OnDisable, unlike
        /// Unity.
        /// </summary>
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = this, routine = routine };
            EngineLoop.coroutines.Add(co);
            co.Step();
            return co;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (var co in EngineLoop.coroutines)
                if (co.owner == (object)this) co.done = true;
        }

        public void Invoke(string methodName, float time)
        {
            EngineLoop.invokes.Add(new EngineLoop.PendingInvoke { owner = this, method = methodName, at = Time.time + time });
        }
    }

    public class Transform : Component
    {
        [NonSerialized] internal Transform parentTF;
        [NonSerialized] internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return parentTF; } set { SetParent(value); } }

        public Vector3 position
        {
            // World position here is the sum of local positions up the parent chain, ignoring the
            // parents' scale, and there is no rotation; Unity applies both.
            get { return parentTF == null ? localPosition : parentTF.position + localPosition; }
            set { localPosition = parentTF == null ? value : value - parentTF.position; }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        public Transform Find(string childName)
        {
            // Only a direct child with exactly this name matches here, while Unity's
            // Transform.Find also takes a path such as a/b.
            foreach (var c in children)
                if (c.gameObject.name == childName && !c.destroyed) return c;
            return null;
        }

        public void SetParent(Transform newParent) { SetParent(newParent, true); }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            var go = gameObject;
            bool before = go.activeInHierarchy;
            var world = position;
            if (parentTF != null) parentTF.children.Remove(this);
            else SceneManager.roots.Remove(go);
            parentTF = newParent;
            if (newParent != null) newParent.children.Add(this);
            else SceneManager.roots.Add(go);
            if (worldPositionStays) position = world;
            bool after = go.activeInHierarchy;
            if (before && !after) Lifecycle.Deactivated(go);
            if (!before && after) Lifecycle.Activated(go);
        }
    }

    public struct Rect
    {
        public float width;
        public float height;
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);

        /// <summary>
        /// rect here is simply sizeDelta. Unity's rect also depends on the anchors and the parent's
        /// size, and equals sizeDelta only when the anchors meet at one point.
        /// </summary>
        public Rect rect { get { return new Rect { width = sizeDelta.x, height = sizeDelta.y }; } }
    }

    /// <summary>Awake/Start/Update found on the scripts' own (also private) methods, as Unity does.</summary>
    internal static class Lifecycle
    {
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name)
        {
            lock (methods)
            {
                if (methods.TryGetValue((type, name), out var m)) return m;
                for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                    if (m != null) break;
                }
                methods[(type, name)] = m;
                return m;
            }
        }

        internal static void Call(MonoBehaviour mb, string name)
        {
            var m = FindMethod(mb.GetType(), name);
            if (m == null) return;
            try
            {
                var result = m.Invoke(mb, null);
                if (result is IEnumerator routine) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                throw new Exception(mb.GetType().Name + "." + name + " on '" + mb.name + "' failed: " + e.InnerException.Message, e.InnerException);
            }
        }

        internal static void Awake(MonoBehaviour mb)
        {
            if (mb.awoken || mb.destroyed) return;
            mb.awoken = true;
            if (FindMethod(mb.GetType(), "Start") != null || FindMethod(mb.GetType(), "Update") != null)
                EngineLoop.behaviours.Add(mb);
            // No OnEnable follows Awake in this stub, here or on a later activation, while Unity
            // calls OnEnable for an enabled script right after Awake and again whenever it becomes
            // active.
            Call(mb, "Awake");
        }

        internal static void Added(Component c)
        {
            if (c is MonoBehaviour mb && !EngineLoop.loading && c.gameObject.activeInHierarchy) Awake(mb);
        }

        /// <summary>Awake for every not yet awoken script under go, children before their parent.</summary>
        internal static void Activated(GameObject go)
        {
            if (EngineLoop.loading) return;
            AwakeTree(go);
        }

        internal static void AwakeTree(GameObject go)
        {
            if (!go.activeSelf || go.destroyed) return;
            foreach (var child in go.transform.children.ToArray()) AwakeTree(child.gameObject);
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb && go.activeInHierarchy) Awake(mb);
        }

        internal static void Deactivated(GameObject go)
        {
            foreach (var co in EngineLoop.coroutines)
                if (co.owner.gameObject == (object)go || IsUnder(co.owner.transform, go.transform)) co.done = true;
            // OnDisable goes to disabled scripts too in this stub, since no enabled check is made,
            // while Unity sends it only to enabled ones.
            foreach (var mb in go.GetComponentsInChildren<MonoBehaviour>(true))
                if (mb.awoken && !mb.destroyed && WasActive(mb.transform, go.transform)) Call(mb, "OnDisable");
        }

        /// <summary>Whether t was active before root went inactive: every object from t up to root is active itself.</summary>
        private static bool WasActive(Transform t, Transform root)
        {
            for (; t != root; t = t.parentTF) if (!t.gameObject.activeSelf) return false;
            return true;
        }

        internal static bool IsUnder(Transform t, Transform root)
        {
            for (; t != null; t = t.parentTF) if (t == (object)root) return true;
            return false;
        }
    }

    /// <summary>Instantiate: clones a hierarchy, copying serialized fields and remapping inner references.</summary>
    internal static class Cloner
    {
        internal static GameObject Clone(GameObject original)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            bool wasLoading = EngineLoop.loading;
            EngineLoop.loading = true;
            var clone = CloneTree(original, null, map);
            clone.name = original.name + "(Clone)";
            foreach (var pair in map.ToArray())
                if (pair.Key is Component src) CopyFields(src, (Component)pair.Value, map);
            EngineLoop.loading = wasLoading;
            if (!wasLoading && clone.activeInHierarchy) Lifecycle.AwakeTree(clone);
            return clone;
        }

        private static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag };
            go.SetActive(src.activeSelf);
            map[src] = go;
            map[src.transform] = go.transform;
            if (parent != null) go.transform.SetParent(parent, false);
            for (int i = 1; i < src.components.Count; i++)
            {
                var c = (Component)Activator.CreateInstance(src.components[i].GetType(), true);
                c.gameObject = go;
                go.components.Add(c);
                map[src.components[i]] = c;
            }
            foreach (var child in src.transform.children) CloneTree(child.gameObject, go.transform, map);
            return go;
        }

        private static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                        yield return f;
        }

        private static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (var f in SerializedFields(src.GetType()))
            {
                if (!Copyable(f.FieldType)) continue;
                f.SetValue(dst, CopyValue(f.GetValue(src), map));
            }
        }

        private static bool Copyable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return Copyable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Copyable(t.GetGenericArguments()[0]);
            return t.IsClass && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t);
        }

        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value.GetType().IsValueType) return value;
            if (value is Object uo) return map.TryGetValue(uo, out var mapped) ? mapped : uo;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            var obj = Activator.CreateInstance(value.GetType(), true);
            CopyFields(value, obj, map);
            return obj;
        }
    }
}
