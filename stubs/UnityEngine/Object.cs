// Stand-in for the engine's object model: Object, GameObject, Component, Transform, Behaviour and
// MonoBehaviour with coroutines. Objects run as the engine runs them (see Host for the frame loop).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string _name = string.Empty;
        internal bool destroyed;

        public string name
        {
            get { return _name; }
            set { _name = value; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !(o == null); }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object obj)
        {
            if (obj != null)
                Host.pendingDestroy.Add(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj is GameObject)
                ((GameObject)obj).DestroyNow();
            else if (obj is Component)
                ((Component)obj).DestroyNow(true);
            else if ((object)obj != null)
                obj.destroyed = true;
        }

        /// <summary>
        /// Does nothing in this stub; Unity keeps the object alive through a scene load. Host.Reset
        /// still destroys the object here.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T Instantiate<T>(T original) where T : Object
        {
            if (original is GameObject)
                return (T)(Object)((GameObject)(Object)original).Clone(null);
            if (original is Component)
                return (T)(Object)((Component)(Object)original).gameObject.Clone(null).GetComponent(original.GetType());
            // Copies every field with MemberwiseClone, so references are shared, and keeps the
            // name unchanged. Unity copies such an object through its serialized fields and
            // appends "(Clone)" to the name.
            return (T)((Object)original).MemberwiseClone();
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject go = original is Component ? ((Component)original).gameObject : (GameObject)original;
            GameObject copy = go.Clone(t => { t.position = position; t.rotation = rotation; });
            return original is Component ? (Object)copy.GetComponent(original.GetType()) : copy;
        }

        /// <summary>
        /// Searches only the components of active objects, so T = GameObject gives an empty array
        /// here. Unity returns the active game objects in that case.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Host.scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
        }

    }

    public enum Space { World, Self }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool isAsset;
        bool _activeSelf = true;
        /// <summary>
        /// Any string is accepted as a tag here; Unity throws when the tag is not defined in the
        /// project's tag list.
        /// </summary>
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            components.Add(new Transform { gameObject = this });
            if (!asset)
                Host.scene.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeSelf { get { return _activeSelf; } }

        public bool activeInHierarchy
        {
            get { return !destroyed && _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        internal bool Running { get { return !isAsset && Host.awake && activeInHierarchy; } }

        public void SetActive(bool value)
        {
            if (value == _activeSelf)
                return;
            List<GameObject> tree = Tree().Where(g => g.Running).ToList();
            _activeSelf = value;
            if (value)
                Tree().Where(g => g.Running).ToList().ForEach(g => g.Wake());
            else
                tree.Where(g => !g.Running).ToList().ForEach(g => g.Sleep());
        }

        internal IEnumerable<GameObject> Tree()
        {
            yield return this;
            foreach (Transform child in transform.children.ToList())
                foreach (GameObject g in child.gameObject.Tree())
                    yield return g;
        }

        internal void Wake()
        {
            foreach (Component c in components.ToList())
                c.Wake();
        }

        internal void Sleep()
        {
            foreach (Behaviour b in components.OfType<Behaviour>().ToList())
                b.Sleep();
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes<RequireComponent>(true))
                if (GetComponent(req.m_Type0) == null)
                    AddComponent(req.m_Type0);
            if (type == typeof(RectTransform) || type == typeof(Transform))
            {
                if (!(transform is RectTransform) && type == typeof(RectTransform))
                    transform.BecomeRect();
                return transform;
            }
            Component c = (Component)Host.Fill(Activator.CreateInstance(type, true), 0);
            c.gameObject = this;
            components.Add(c);
            if (Running)
                c.Wake();
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        }

        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>(false).FirstOrDefault(); }

        public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return Tree().Where(g => includeInactive || g.activeInHierarchy)
                .SelectMany(g => g.components).Where(c => !c.destroyed).OfType<T>().ToArray();
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null); }

        /// <summary>
        /// The options argument is ignored: no receiver passes silently here, while Unity logs an
        /// error under RequireReceiver.
        /// </summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!activeInHierarchy)
                return;
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
                b.Call(methodName, value);
        }

        /// <summary>
        /// Compares the whole name only, so a path such as "Parent/Child" finds nothing here; Unity
        /// also resolves names with slashes as hierarchy paths.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Host.scene.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        internal GameObject Clone(Action<Transform> place)
        {
            GameObject copy = CloneTree(null, name + "(Clone)");
            if (place != null)
                place(copy.transform);
            foreach (GameObject g in copy.Tree().Where(g => g.Running).ToList())
                g.Wake();
            return copy;
        }

        GameObject CloneTree(Transform parent, string newName)
        {
            GameObject copy = new GameObject(newName) { tag = tag, _activeSelf = _activeSelf };
            if (transform is RectTransform)
                copy.transform.BecomeRect();
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            copy.transform.localScale = transform.localScale;
            foreach (Component c in components.Skip(1))
            {
                // A new instance with the serialized fields copied, as the engine instantiates.
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.gameObject = copy;
                foreach (FieldInfo f in Host.SerializedFields(c.GetType()))
                    f.SetValue(cc, f.GetValue(c));
                copy.components.Add(cc);
            }
            if (parent != null)
                copy.transform.SetParent(parent, false);
            foreach (Transform child in transform.children)
                child.gameObject.CloneTree(copy.transform, child.gameObject.name);
            return copy;
        }

        internal void DestroyNow()
        {
            if (destroyed)
                return;
            Transform t = transform;
            foreach (GameObject g in Tree().Reverse().ToList())
            {
                foreach (Component c in g.components.ToList())
                    c.DestroyNow(false);
                g.destroyed = true;
                Host.scene.Remove(g);
            }
            if (t.parent != null)
                t.parent.children.Remove(t);
        }
    }

    public class Component : Object
    {
        internal GameObject gameObject_;

        public GameObject gameObject
        {
            get { return gameObject_; }
            internal set { gameObject_ = value; }
        }

        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public new string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
        public void SendMessage(string methodName, object value = null) { gameObject.SendMessage(methodName, value); }

        internal virtual void Wake() { }

        internal virtual void DestroyNow(bool detach)
        {
            if (destroyed)
                return;
            if (this is Behaviour && gameObject.Running)
                ((Behaviour)this).Sleep();
            if (this is Behaviour && ((Behaviour)this).awoken)
                Call("OnDestroy", null);
            destroyed = true;
            if (detach)
                gameObject.components.Remove(this);
        }

        static Dictionary<Tuple<Type, string>, MethodInfo> methods = new Dictionary<Tuple<Type, string>, MethodInfo>();

        /// <summary>Calls a message method by name, as the engine does, public or not.</summary>
        internal void Call(string method, object value)
        {
            Tuple<Type, string> key = Tuple.Create(GetType(), method);
            MethodInfo m;
            if (!methods.TryGetValue(key, out m))
            {
                for (Type t = GetType(); t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(x => x.Name == method && x.GetParameters().Length <= 1)
                        .OrderBy(x => x.GetParameters().Length == (value == null ? 0 : 1) ? 0 : 1).FirstOrDefault();
                methods[key] = m;
            }
            if (m == null)
                return;
            object result = Host.Guard(() => m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }));
            if (result is IEnumerator && this is MonoBehaviour)
                ((MonoBehaviour)this).StartCoroutine((IEnumerator)result);
        }
    }

    public class Transform : Component
    {
        internal Transform parent_;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        Quaternion localRotation_ = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Quaternion localRotation
        {
            get { return localRotation_; }
            set { localRotation_ = Quaternion.Normalize(value); }
        }

        public Transform parent
        {
            get { return parent_; }
            set { SetParent(value, true); }
        }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public Vector3 lossyScale
        {
            get { return parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale); }
        }

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.TransformPoint(localPosition); }
            set { localPosition = parent == null ? value : parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parent == null ? localRotation : parent.rotation * localRotation; }
            set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * Quaternion.Normalize(value); }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale;
            Vector3 v = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
        }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool wasRunning = gameObject.Running;
            if (parent_ != null)
                parent_.children.Remove(this);
            parent_ = p;
            if (p != null)
                p.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(ps.x == 0 ? 0 : scale.x / ps.x, ps.y == 0 ? 0 : scale.y / ps.y, ps.z == 0 ? 0 : scale.z / ps.z);
            }
            if (!wasRunning && gameObject.Running)
                gameObject.Tree().Where(g => g.Running).ToList().ForEach(g => g.Wake());
            else if (wasRunning && !gameObject.Running)
                gameObject.Tree().ToList().ForEach(g => g.Sleep());
        }

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            if (relativeTo == Space.Self)
                localRotation = localRotation * Quaternion.Euler(eulers);
            else
                rotation = Quaternion.Euler(eulers) * rotation;
        }

        public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) { Rotate(new Vector3(x, y, z), relativeTo); }

        public void Translate(Vector3 translation, Space relativeTo = Space.Self)
        {
            position += relativeTo == Space.Self ? rotation * translation : translation;
        }

        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }

        public void LookAt(Transform target, Vector3 worldUp)
        {
            rotation = Quaternion.LookRotation(target.position - position, worldUp);
        }

        internal void BecomeRect()
        {
            RectTransform r = new RectTransform();
            r.gameObject = gameObject;
            r.localPosition = localPosition;
            r.localRotation = localRotation;
            r.localScale = localScale;
            r.parent_ = parent_;
            r.children = children;
            if (parent_ != null)
                parent_.children[parent_.children.IndexOf(this)] = r;
            foreach (Transform c in children)
                c.parent_ = r;
            gameObject.components[0] = r;
        }
    }

    public class RectTransform : Transform { }

    public class Behaviour : Component
    {
        [SerializeField]
        bool _enabled = true;
        internal bool awoken;
        bool enabledCalled;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                    return;
                _enabled = value;
                if (gameObject != null && gameObject.Running && awoken)
                {
                    if (value)
                        Enable();
                    else
                        Sleep();
                }
            }
        }

        internal override void Wake()
        {
            if (!awoken)
            {
                awoken = true;
                Call("Awake", null);
            }
            if (_enabled && !destroyed)
                Enable();
        }

        void Enable()
        {
            if (enabledCalled)
                return;
            enabledCalled = true;
            Call("OnEnable", null);
        }

        internal virtual void Sleep()
        {
            if (!enabledCalled)
                return;
            enabledCalled = false;
            Call("OnDisable", null);
        }

    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        internal List<Coroutine> coroutines = new List<Coroutine>();

        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine(this, routine);
            coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            coroutines.Where(c => c.routine == routine).ToList().ForEach(c => c.Stop());
        }

        /// <summary>Stops coroutines started by name; nothing here starts one by name.</summary>
        public void StopCoroutine(string methodName) { }

        public void StopAllCoroutines() { coroutines.ToList().ForEach(c => c.Stop()); }

        internal override void Sleep()
        {
            base.Sleep();
            if (!gameObject.activeInHierarchy || destroyed)
                StopAllCoroutines();
        }

        internal override void DestroyNow(bool detach)
        {
            base.DestroyNow(detach);
            StopAllCoroutines();
        }
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>A running coroutine: it resumes in the frame loop once what it yielded is done.</summary>
    public class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        MonoBehaviour owner;
        internal bool done;
        internal bool atEndOfFrame;
        float resumeAt;
        Func<bool> waiting;
        int steppedFrame = -1;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal void Stop()
        {
            done = true;
            owner.coroutines.Remove(this);
        }

        internal bool Ready(bool endOfFrame)
        {
            return !done && steppedFrame != Time.frameCount && endOfFrame == atEndOfFrame
                && Time.time >= resumeAt && (waiting == null || waiting());
        }

        internal void Step()
        {
            steppedFrame = Time.frameCount;
            bool more = false;
            Host.Guard(() => more = routine.MoveNext());
            if (!more || done)
            {
                Stop();
                return;
            }
            object y = routine.Current;
            atEndOfFrame = y is WaitForEndOfFrame;
            resumeAt = y is WaitForSeconds ? Time.time + ((WaitForSeconds)y).seconds : 0;
            waiting = null;
            if (y is WWW)
                waiting = () => ((WWW)y).isDone;
            else if (y is Coroutine)
                waiting = () => ((Coroutine)y).done;
            else if (y is IEnumerator)
            {
                Coroutine inner = owner.StartCoroutine((IEnumerator)y);
                waiting = () => inner.done;
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        /// <summary>
        /// The bounds are discarded in this stub; Unity's attribute keeps them in public min and
        /// max fields.
        /// </summary>
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }

    /// <summary>
    /// Takes a single type here; Unity's attribute also has constructors for two and three required
    /// types.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }
}
