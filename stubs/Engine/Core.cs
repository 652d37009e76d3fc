// Stand-in for the engine's (Unity's) object model: objects, game objects with their components,
// behaviours and their message methods, the transform hierarchy, Instantiate, Destroy and the
// attributes the game's scripts carry. The frame loop that drives them is in Simulation.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName = "";
        internal bool destroyed;
        internal bool pendingDestroy;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        internal static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool aa = Alive(a), ba = Alive(b);
            if (!aa && !ba) return true;
            if (!aa || !ba) return false;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return Alive(o); }
        public override bool Equals(object o) { return this == (o as Object); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        /// <summary>
        /// Only the name is returned. Unity's Object.ToString also appends the type in parentheses.
        /// </summary>
        public override string ToString() { return name; }

        /// <summary>Takes effect at the end of the frame; null or an already dead object is ignored.</summary>
        public static void Destroy(Object obj)
        {
            if (!Alive(obj) || obj.pendingDestroy) return;
            obj.pendingDestroy = true;
            Simulation.destroyQueue.Add(obj);
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go != null) go.transform.Root.gameObject.keptOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Clone(original, position, rotation);
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }

        public override string name
        {
            get { return owner.name; }
            set { owner.name = value; }
        }

        public string tag
        {
            get { return owner.tag; }
            set { owner.tag = value; }
        }

        public bool CompareTag(string t) { return owner.CompareTag(t); }
        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public Component GetComponent(Type type) { return owner.GetComponent(type); }
        public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }

        internal virtual void OnAttached() { }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (owner == null || !owner.activeInHierarchy || owner.isAsset || Simulation.building) return;
                if (value)
                {
                    Simulation.Awaken(this);
                    Simulation.Send(this, "OnEnable");
                }
                else if (awoken)
                {
                    Simulation.Send(this, "OnDisable");
                }
            }
        }

        internal bool awoken;
        internal bool started;

        internal void SetEnabledQuietly(bool value) { isEnabled = value; }
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message) { Debug.Log(message); }

        public void Invoke(string methodName, float time)
        {
            Simulation.invokes.Add(new Simulation.PendingInvoke { owner = this, method = methodName, due = Time.time + time });
        }

        public bool IsInvoking(string methodName)
        {
            return Simulation.invokes.Exists(i => i.owner == (object)this && i.method == methodName);
        }

        public void CancelInvoke() { Simulation.invokes.RemoveAll(i => i.owner == (object)this); }
        public void CancelInvoke(string methodName) { Simulation.invokes.RemoveAll(i => i.owner == (object)this && i.method == methodName); }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine(this, routine);
            Simulation.coroutines.Add(c);
            c.Step();
            return c;
        }

        /// <summary>Starts the coroutine method of that name on this script.</summary>
        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = Simulation.FindMessage(GetType(), methodName);
            return StartCoroutine((IEnumerator)m.Invoke(this, null));
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.finished = true;
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool finished;
        internal float resumeAt = -1;
        internal bool atEndOfFrame;
        internal int resumeFrame;
        internal Coroutine waitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool Ready(bool endOfFrame)
        {
            if (finished) return false;
            if (waitFor != null) return waitFor.finished;
            if (atEndOfFrame) return endOfFrame;
            if (resumeAt >= 0) return Time.time >= resumeAt;
            return Simulation.frameCount >= resumeFrame;
        }

        /// <summary>Runs the routine up to its next yield and records what it waits for.</summary>
        internal void Step()
        {
            resumeAt = -1;
            atEndOfFrame = false;
            waitFor = null;
            while (stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                if (!top.MoveNext())
                {
                    stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                if (current is WaitForSeconds wait) resumeAt = Time.time + wait.seconds;
                else if (current is WaitForEndOfFrame) atEndOfFrame = true;
                else if (current is Coroutine other) waitFor = other;
                resumeFrame = Simulation.frameCount + 1;
                return;
            }
            finished = true;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool keptOnLoad;
        internal bool isAsset;
        string objectTag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, new Type[0]) { }

        /// <summary>Asking for a RectTransform among the types gives the object one in place of the plain transform.</summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            isAsset = Simulation.buildingAsset;
            bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
            Transform t = rect ? new RectTransform() : new Transform();
            t.owner = this;
            this.components.Add(t);
            if (!isAsset) Simulation.objects.Add(this);
            foreach (Type type in components)
            {
                if (type != typeof(Transform) && type != typeof(RectTransform)) AddComponent(type);
            }
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    if (!t.gameObject.active) return false;
                }
                return true;
            }
        }

        public string tag
        {
            get { return objectTag; }
            set { objectTag = value; }
        }

        public bool CompareTag(string t) { return objectTag == t; }

        public void SetActive(bool value)
        {
            if (active == value) return;
            if (isAsset || Simulation.building)
            {
                active = value;
                return;
            }
            List<GameObject> tree = new List<GameObject>();
            Collect(tree);
            List<bool> before = tree.ConvertAll(g => g.activeInHierarchy);
            active = value;
            for (int i = 0; i < tree.Count; i++)
            {
                bool now = tree[i].activeInHierarchy;
                if (now == before[i]) continue;
                foreach (Component c in tree[i].components.ToArray())
                {
                    // A disabled script is skipped entirely, so it gets no Awake when its object
                    // turns active. Unity runs Awake on the disabled scripts of an object that
                    // becomes active and holds back only OnEnable.
                    if (!(c is Behaviour b) || !b.enabled) continue;
                    if (now)
                    {
                        Simulation.Awaken(b);
                        Simulation.Send(b, "OnEnable");
                    }
                    else if (b.awoken)
                    {
                        Simulation.Send(b, "OnDisable");
                    }
                }
            }
        }

        internal void Collect(List<GameObject> list)
        {
            list.Add(this);
            foreach (Transform child in transform.children) child.gameObject.Collect(list);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        /// <summary>Adds what the type requires first; on an active object Awake and OnEnable run at once.</summary>
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(req.type) == null) AddComponent(req.type);
            }
            if (typeof(UI.Graphic).IsAssignableFrom(type) || typeof(UI.Selectable).IsAssignableFrom(type)) transform.MakeRect();
            Component c = (Component)Activator.CreateInstance(type, true);
            c.owner = this;
            Serialization.FillDefaults(c);
            components.Add(c);
            c.OnAttached();
            if (c is Behaviour b && !isAsset && !Simulation.building && activeInHierarchy)
            {
                Simulation.Awaken(b);
                if (b.enabled) Simulation.Send(b, "OnEnable");
            }
            return c;
        }

        /// <summary>Matches the type itself, its base classes and its interfaces.</summary>
        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }

        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default(T);
        }

        /// <summary>This object and its descendants that are active.</summary>
        public T[] GetComponentsInChildren<T>()
        {
            List<T> result = new List<T>();
            List<GameObject> tree = new List<GameObject>();
            Collect(tree);
            foreach (GameObject g in tree)
            {
                if (!g.activeInHierarchy && !g.isAsset) continue;
                foreach (Component c in g.components)
                {
                    if (!c.destroyed && c is T t) result.Add(t);
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// The whole name is compared. Unity treats a name containing '/' as a path through the
        /// hierarchy, which this stub does not.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject g in Simulation.objects)
            {
                if (!g.destroyed && g.name == name && g.activeInHierarchy) return g;
            }
            return null;
        }

        /// <summary>
        /// A tag that is not defined gives an empty array here. Unity throws a UnityException for
        /// it.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Simulation.objects.FindAll(g => !g.destroyed && g.objectTag == tag && g.activeInHierarchy).ToArray();
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPos = Vector3.zero;
        internal Quaternion localRot = Quaternion.identity;
        internal Vector3 localScl = Vector3.one;

        internal Transform Root { get { Transform t = this; while (t.parentTransform != null) t = t.parentTransform; return t; } }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        /// <summary>The world position, rotation and scale are kept, as the engine does.</summary>
        public void SetParent(Transform newParent)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
            position = pos;
            rotation = rot;
            Vector3 ps = newParent != null ? newParent.lossyScale : Vector3.one;
            localScl = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
        }

        static float Div(float a, float b) { return Math.Abs(b) < 1e-8f ? a : a / b; }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; } }
        public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }

        public Vector3 lossyScale
        {
            get { return parentTransform == null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl); }
        }

        public Vector3 position
        {
            get
            {
                if (parentTransform == null) return localPos;
                return parentTransform.position + parentTransform.rotation * Vector3.Scale(parentTransform.lossyScale, localPos);
            }
            set
            {
                if (parentTransform == null) { localPos = value; return; }
                Vector3 local = Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
                Vector3 s = parentTransform.lossyScale;
                localPos = new Vector3(Div(local.x, s.x), Div(local.y, s.y), Div(local.z, s.z));
            }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
            set { localRot = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public void Rotate(Vector3 eulers) { localRot = localRot * Quaternion.Euler(eulers); }

        public void Rotate(float x, float y, float z, Space relativeTo)
        {
            if (relativeTo == Space.Self) Rotate(new Vector3(x, y, z));
            else rotation = Quaternion.Euler(x, y, z) * rotation;
        }

        public void Rotate(Vector3 axis, float angle) { localRot = localRot * Quaternion.AngleAxis(angle, axis); }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        /// <summary>Moves along the object's own axes.</summary>
        public void Translate(Vector3 translation) { position = position + rotation * translation; }

        /// <summary>Replaces a plain transform with a RectTransform holding the same values, as adding a UI part does.</summary>
        internal void MakeRect()
        {
            if (this is RectTransform) return;
            RectTransform r = new RectTransform { owner = owner, parentTransform = parentTransform, localPos = localPos, localRot = localRot, localScl = localScl };
            r.children.AddRange(children);
            foreach (Transform c in children) c.parentTransform = r;
            if (parentTransform != null) parentTransform.children[parentTransform.children.IndexOf(this)] = r;
            owner.components[0] = r;
        }
    }

    public enum Space { World, Self }

    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        public Vector2 sizeDelta = new Vector2(100, 100);

        /// <summary>
        /// Anchors and pivot are ignored: the rect is always centred, with the size in sizeDelta.
        /// In Unity that holds only with a centre pivot and anchors at one point; stretched anchors
        /// make the rect differ from sizeDelta.
        /// </summary>
        public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }

        /// <summary>
        /// Writes sizeDelta directly. Unity works sizeDelta out from the current anchors, so the
        /// two agree only when the anchors meet at one point.
        /// </summary>
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            if (axis == Axis.Horizontal) sizeDelta.x = size; else sizeDelta.y = size;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        internal Type type;
        public RequireComponent(Type requiredComponent) { type = requiredComponent; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }

    /// <summary>What the engine's loader does with a script's saved fields.</summary>
    internal static class Serialization
    {
        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) yield return f;
                }
            }
        }

        static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false) && t != typeof(string) && !t.IsArray && !typeof(Delegate).IsAssignableFrom(t);
        }

        /// <summary>Saved fields are never null after loading: empty arrays and lists, new plain serializable objects.</summary>
        internal static void FillDefaults(object target)
        {
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                if (f.GetValue(target) != null) continue;
                Type t = f.FieldType;
                if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(t));
                else if (t == typeof(AnimationCurve)) f.SetValue(target, new AnimationCurve());
                else if (IsSerializableClass(t) && t.GetConstructor(Type.EmptyTypes) != null)
                {
                    object inner = Activator.CreateInstance(t);
                    FillDefaults(inner);
                    f.SetValue(target, inner);
                }
            }
        }

        /// <summary>The engine's own parts copy all their state.</summary>
        internal static void CopyEngineFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly) continue;
                    object v = f.GetValue(src);
                    // Listeners added at run time stay with the original.
                    if (v is Events.UnityEvent) v = Activator.CreateInstance(v.GetType());
                    f.SetValue(dst, v is Object o && map.TryGetValue(o, out Object copy) ? copy : v);
                }
            }
        }

        /// <summary>A copy of a saved value, with references into the copied tree pointed at the copies.</summary>
        internal static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out Object copy) ? copy : o;
            Type t = value.GetType();
            if (t.IsArray)
            {
                Array src = (Array)value;
                Array dst = Array.CreateInstance(t.GetElementType(), src.Length);
                for (int i = 0; i < src.Length; i++) dst.SetValue(CopyValue(src.GetValue(i), map), i);
                return dst;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList src = (IList)value;
                IList dst = (IList)Activator.CreateInstance(t);
                foreach (object item in src) dst.Add(CopyValue(item, map));
                return dst;
            }
            if (IsSerializableClass(t) && t.GetConstructor(Type.EmptyTypes) != null)
            {
                object dst = Activator.CreateInstance(t);
                foreach (FieldInfo f in Fields(t)) f.SetValue(dst, CopyValue(f.GetValue(value), map));
                return dst;
            }
            return value;
        }
    }

    /// <summary>Instantiate: a deep copy of the object tree and its components.</summary>
    internal static class Cloner
    {
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            bool wasAsset = Simulation.buildingAsset;
            Simulation.buildingAsset = false;
            GameObject copy;
            try { copy = CopyTree(source, null, map); }
            finally { Simulation.buildingAsset = wasAsset; }
            copy.name = source.name + "(Clone)";
            List<GameObject> sources = new List<GameObject>();
            source.Collect(sources);
            foreach (GameObject from in sources)
            {
                for (int i = 1; i < from.components.Count; i++)
                {
                    Component src = from.components[i], dst = (Component)map[src];
                    if (src is Behaviour sb) ((Behaviour)dst).SetEnabledQuietly(sb.enabled);
                    if (src.GetType().Assembly == typeof(Object).Assembly) Serialization.CopyEngineFields(src, dst, map);
                    else foreach (FieldInfo f in Serialization.Fields(src.GetType())) f.SetValue(dst, Serialization.CopyValue(f.GetValue(src), map));
                }
            }
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            if (!Simulation.building) Simulation.WakeTree(copy);
            return original is GameObject ? copy : map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            copy.active = source.active;
            copy.tag = source.tag;
            copy.layer = source.layer;
            map[source] = copy;
            map[source.transform] = copy.transform;
            Transform t = copy.transform;
            t.parentTransform = parent;
            if (parent != null) parent.children.Add(t);
            t.localPos = source.transform.localPos;
            t.localRot = source.transform.localRot;
            t.localScl = source.transform.localScl;
            if (source.transform is RectTransform sr) ((RectTransform)t).sizeDelta = sr.sizeDelta;
            for (int i = 1; i < source.components.Count; i++)
            {
                Component c = (Component)Activator.CreateInstance(source.components[i].GetType(), true);
                c.owner = copy;
                copy.components.Add(c);
                c.OnAttached();
                map[source.components[i]] = c;
            }
            foreach (Transform child in source.transform.children) CopyTree(child.gameObject, t, map);
            return copy;
        }
    }
}
