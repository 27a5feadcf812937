// Stand-in for UnityEngine's object model: Object, GameObject, Component, Transform, Behaviour, MonoBehaviour.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] public string name = "";
        [NonSerialized] internal bool destroyed;
        [NonSerialized] internal float destroyAt = -1;

        public static implicit operator bool(Object o) => !IsNull(o);
        static bool IsNull(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) && IsNull(b) || !IsNull(a) && !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object u ? this == u : o is null && IsNull(this);
        public override int GetHashCode() => base.GetHashCode();
        /// <summary>
        /// ToString gives only the name, while Unity's also appends the type in parentheses.
        /// </summary>
        public override string ToString() => name;

        public static T Instantiate<T>(T original) where T : Object => Cloner.Clone(original, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Cloner.Clone(original, position, rotation);

        public static void Destroy(Object obj, float t = 0)
        {
            if (IsNull(obj)) return;
            obj.destroyAt = Time.time + t;
            Engine.destroyQueue.Add(obj);
        }
        /// <summary>
        /// Live keeps inactive GameObjects, so this also returns components on inactive objects,
        /// which Unity's FindObjectsOfType leaves out by default.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.Live().SelectMany(g => g.components.OfType<T>()).ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new();
        internal bool activeSelf_ = true;
        internal bool isAsset;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; private set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            isAsset = Engine.buildingPrefab;
            transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            Attach(transform);
            if (!isAsset) Engine.roots.Add(this);
            foreach (var t in types) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }
        internal GameObject(string name, Transform tr, bool asset)
        {
            this.name = name; isAsset = asset; transform = tr; Attach(tr);
        }
        internal void Attach(Component c) { c.gameObject = this; c.name = name; components.Add(c); }

        public GameObject gameObject => this;
        public bool activeSelf => activeSelf_;
        public bool activeInHierarchy => !destroyed && activeSelf_ && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public bool isLive => !isAsset && !destroyed;
        public void SetActive(bool value)
        {
            if (activeSelf_ == value) return;
            activeSelf_ = value;
            if (value) Engine.Wake(this);
            else Engine.StopCoroutinesBelow(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type t)
        {
            var c = (Component)Activator.CreateInstance(t);
            Attach(c);
            if (!Engine.loading && isLive && activeInHierarchy) Engine.Wake(this);
            return c;
        }
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault(c => !(c as Object).destroyed);
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(transform, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(Transform t, bool inactive, List<T> list)
        {
            // Only activeSelf of each visited object is checked, so an inactive ancestor above the
            // starting object does not hide it as it would in Unity, where includeInactive refers
            // to being inactive in the hierarchy.
            if (!inactive && !t.gameObject.activeSelf_) return;
            list.AddRange(t.gameObject.components.OfType<T>().Where(c => !(c as Object).destroyed));
            foreach (var ch in t.children.ToArray()) Collect(ch, inactive, list);
        }
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent) { var c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
            return default;
        }
        /// <summary>
        /// A method that no component has is silently ignored here, while Unity's SendMessage
        /// requires a receiver by default and logs an error.
        /// </summary>
        public void SendMessage(string method, object arg = null) => Engine.Send(this, method, arg == null ? Array.Empty<object>() : new[] { arg });

    }

    public class Component : Object
    {
        [NonSerialized] public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public new string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
        public void SendMessage(string method, object arg = null) => gameObject.SendMessage(method, arg);
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class Coroutine
    {
        internal string name;
        internal IEnumerator routine;
        internal object wait;
        internal bool done;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;
        [NonSerialized] internal List<Coroutine> coroutines = new();

        public Coroutine StartCoroutine(string method, object arg = null)
        {
            var m = Engine.FindMethod(GetType(), method, arg == null ? 0 : 1);
            if (m == null) { Debug.LogError("Coroutine '" + method + "' couldn't be started!"); return null; }
            if (Application.quitRequested) return null;
            var c = new Coroutine { name = method, routine = (IEnumerator)m.Invoke(this, arg == null ? null : new[] { arg }) };
            coroutines.Add(c);
            Engine.Advance(this, c);
            return c;
        }
        public void StopCoroutine(string method) { foreach (var c in coroutines.Where(c => c.name == method)) c.done = true; coroutines.RemoveAll(c => c.done); }
        public void StopAllCoroutines() { foreach (var c in coroutines) c.done = true; coroutines.Clear(); }
        public static void print(object message) => Debug.Log(message);
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parent_;
        [NonSerialized] internal readonly List<Transform> children = new();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => parent_; set => SetParent(value); }
        public int childCount => children.Count;
        public Transform GetChild(int i) => children[i];
        public Transform root => parent_ == null ? this : parent_.root;
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public Vector3 position
        {
            get => parent_ == null ? localPosition : parent_.TransformPoint(localPosition);
            set => localPosition = parent_ == null ? value : parent_.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parent_ == null ? localRotation : parent_.rotation * localRotation;
            set => localRotation = parent_ == null ? value : Quaternion.Inverse(parent_.rotation) * value;
        }
        public Vector3 lossyScale => parent_ == null ? localScale : Vector3.Scale(parent_.lossyScale, localScale);
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var s = lossyScale; var v = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
        }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            var pos = position; var rot = rotation;
            if (parent_ != null) parent_.children.Remove(this); else Engine.roots.Remove(gameObject);
            parent_ = p;
            if (p != null) p.children.Add(this); else if (!gameObject.isAsset) Engine.roots.Add(gameObject);
            if (worldPositionStays) { position = pos; rotation = rot; }
            if (gameObject.isLive && gameObject.activeInHierarchy) Engine.Wake(gameObject);
        }
        /// <summary>
        /// On a root transform this does nothing, while Unity reorders root objects within the
        /// scene.
        /// </summary>
        public void SetSiblingIndex(int i) { var l = parent_?.children; if (l == null) return; l.Remove(this); l.Insert(Math.Clamp(i, 0, l.Count), this); }
        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/')) { t = t.children.FirstOrDefault(c => c.gameObject.name == part); if (t == null) return null; }
            return t;
        }
        public void Rotate(Vector3 euler, Space space = Space.Self)
        {
            var q = Quaternion.Euler(euler);
            if (space == Space.Self) localRotation = localRotation * q; else rotation = q * rotation;
        }
        public void Translate(Vector3 v, Space space = Space.Self) => position += space == Space.Self ? TransformDirection(v) : v;
        public void LookAt(Transform target) => LookAt(target.position);
        public void LookAt(Vector3 p) { var d = p - position; if (d != Vector3.zero) rotation = Quaternion.LookRotation(d); }
    }

    public class RectTransform : Transform { }
}
