// Stand-in for the Unity player loop: scenes, lifecycle, coroutines, messages, destroy queue and cloning.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static List<GameObject> roots = new();
        internal static List<Object> destroyQueue = new();
        public static bool loading, buildingPrefab;
        public static readonly List<Action> tickers = new();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new();

        public static IEnumerable<GameObject> Live()
        {
            var list = new List<GameObject>();
            foreach (var r in roots.ToArray()) Walk(r.transform, list);
            return list;
        }
        static void Walk(Transform t, List<GameObject> list)
        {
            if (t.gameObject.destroyed) return;
            list.Add(t.gameObject);
            foreach (var c in t.children.ToArray()) Walk(c, list);
        }
        static IEnumerable<MonoBehaviour> Behaviours(GameObject root)
        {
            var list = new List<GameObject>();
            Walk(root.transform, list);
            return list.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>().ToArray()).Where(b => !b.destroyed);
        }

        public static GameObject Prefab(string name, Action<GameObject> build = null)
        {
            var was = buildingPrefab; buildingPrefab = true;
            try { var g = new GameObject(name); build?.Invoke(g); return g; } finally { buildingPrefab = was; }
        }

        public static void Wake(GameObject go)
        {
            // Only Awake is sent here and in Step, never OnEnable or OnDisable, while Unity sends
            // OnEnable right after Awake to each enabled behaviour and OnDisable when it is
            // deactivated.
            if (loading || !go.isLive || !go.activeInHierarchy) return;
            foreach (var b in Behaviours(go).ToArray())
                if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
        }
        internal static void StopCoroutinesBelow(GameObject go)
        {
            foreach (var b in go.GetComponentsInChildren<MonoBehaviour>(true)) b.StopAllCoroutines();
        }

        public static MethodInfo FindMethod(Type t, string name, int args)
        {
            if (methods.TryGetValue((t, name, args), out var m)) return m;
            for (var x = t; x != null && m == null; x = x.BaseType)
                m = x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length == args);
            if (m == null && args > 0) m = FindMethod(t, name, 0);
            return methods[(t, name, args)] = m;
        }
        public static object Call(object target, string name, params object[] args)
        {
            var m = FindMethod(target.GetType(), name, args.Length);
            if (m == null) return null;
            try { return m.Invoke(target, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }
        public static void Send(GameObject go, string name, params object[] args)
        {
            foreach (var b in go.components.OfType<MonoBehaviour>().ToArray()) if (!b.destroyed) Call(b, name, args);
        }
        public static void Broadcast(string name, params object[] args)
        {
            foreach (var g in Live().Where(g => g.activeInHierarchy).ToArray()) Send(g, name, args);
        }

        internal static void Advance(MonoBehaviour b, Coroutine c)
        {
            while (!c.done)
            {
                if (c.wait is WaitForSeconds w && Time.time < w.until) return;
                // A yielded WWW is waited on synchronously inside this same Step, so the routine
                // goes on at once, while Unity keeps the coroutine suspended across frames until
                // the download is done.
                if (c.wait is WWW www) www.Wait();
                c.wait = null;
                bool more;
                try { more = c.routine.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); more = false; }
                if (!more) { c.done = true; b.coroutines.Remove(c); return; }
                if (c.routine.Current is WaitForSeconds ws) ws.until = Time.time + ws.seconds;
                c.wait = c.routine.Current;
                // Any other yielded value, a Coroutine included, resumes the routine on the next
                // Step, while Unity holds a routine that yields a nested coroutine until that one
                // finishes.
                if (!(c.wait is WWW)) return;
            }
        }

        public static void Step(float dt)
        {
            Time.Advance(dt);
            foreach (var t in tickers.ToArray()) t();
            var all = Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>().ToArray()).ToArray();
            foreach (var b in all) if (!b.awoken && b.gameObject.activeInHierarchy) { b.awoken = true; Call(b, "Awake"); }
            foreach (var b in all) if (Runs(b) && !b.started) { b.started = true; Call(b, "Start"); }
            // FixedUpdate runs exactly once per Step whatever dt is, while Unity runs it zero or
            // more times per frame on its fixed timestep.
            foreach (var b in all) if (Runs(b)) Call(b, "FixedUpdate");
            foreach (var b in all) if (Runs(b)) Call(b, "Update");
            foreach (var b in all) if (!b.destroyed && b.gameObject.activeInHierarchy)
                    foreach (var c in b.coroutines.ToArray()) Advance(b, c);
            foreach (var b in all) if (Runs(b)) Call(b, "LateUpdate");
            Input.EndFrame();
            foreach (var o in destroyQueue.ToArray()) if (o.destroyAt <= Time.time) { destroyQueue.Remove(o); DestroyNow(o); }
            SceneManagement.SceneManager.LoadPending();
        }
        public static bool Starting() => Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Any(b => !b.destroyed && b.enabled && !b.started);
        static bool Runs(MonoBehaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy && b.awoken;

        public static void DestroyNow(Object o)
        {
            if (o == null) return;
            if (o is GameObject go)
            {
                foreach (var b in go.GetComponentsInChildren<MonoBehaviour>(true)) { b.StopAllCoroutines(); if (b.awoken) Call(b, "OnDestroy"); }
                var t = go.transform;
                if (t.parent_ != null) t.parent_.children.Remove(t); else roots.Remove(go);
                foreach (var g in go.GetComponentsInChildren<Transform>(true)) { g.gameObject.destroyed = true; foreach (var c in g.gameObject.components) c.destroyed = true; }
            }
            else if (o is Component c)
            {
                if (c is MonoBehaviour b) { b.StopAllCoroutines(); if (b.awoken) Call(b, "OnDestroy"); }
                c.destroyed = true;
                // No check keeps a Transform from being removed here, while Unity refuses to
                // destroy a Transform component and logs an error.
                c.gameObject.components.Remove(c);
            }
            else o.destroyed = true;
        }

        public static void LoadScene(Action build)
        {
            foreach (var r in roots.ToArray()) DestroyNow(r);
            destroyQueue.Clear();
            loading = true;
            try { build(); } finally { loading = false; }
            foreach (var r in roots.ToArray()) Wake(r);
        }

        public static GameObject Instantiate(GameObject original, Vector3 pos, Quaternion rot, Action<GameObject> beforeAwake) => Cloner.Clone(original, pos, rot, beforeAwake);

        public static void Reset()
        {
            roots.Clear(); destroyQueue.Clear(); loading = false;
            Time.Reset(); Input.EndFrame();
        }
    }

    static class Cloner
    {
        public static T Clone<T>(T original, Vector3? pos, Quaternion? rot, Action<GameObject> beforeAwake = null) where T : Object
        {
            var srcGo = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var was = Engine.buildingPrefab; Engine.buildingPrefab = false;
            GameObject copy;
            try
            {
                copy = CopyTree(srcGo.transform, null, map);
                foreach (var pair in map.ToArray()) if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
            }
            finally { Engine.buildingPrefab = was; }
            copy.name = srcGo.name + "(Clone)";
            var t = copy.transform;
            Engine.roots.Add(copy);
            t.localPosition = pos ?? srcGo.transform.position;
            t.localRotation = rot ?? srcGo.transform.rotation;
            beforeAwake?.Invoke(copy);
            Engine.Wake(copy);
            return original is GameObject ? (T)(object)copy : (T)map[original];
        }

        static GameObject CopyTree(Transform src, Transform parent, Dictionary<object, object> map)
        {
            var tr = (Transform)Activator.CreateInstance(src.GetType());
            var go = new GameObject(src.gameObject.name, tr, false) { tag = src.gameObject.tag, layer = src.gameObject.layer, activeSelf_ = src.gameObject.activeSelf_ };
            map[src.gameObject] = go; map[src] = tr;
            tr.localPosition = src.localPosition; tr.localRotation = src.localRotation; tr.localScale = src.localScale;
            if (parent != null) { tr.parent_ = parent; parent.children.Add(tr); }
            foreach (var c in src.gameObject.components)
            {
                if (c is Transform) continue;
                var n = (Component)Activator.CreateInstance(c.GetType());
                go.Attach(n); map[c] = n;
            }
            foreach (var ch in src.children) CopyTree(ch, tr, map);
            return go;
        }

        static bool Serialized(FieldInfo f) => !f.IsStatic && !f.IsNotSerialized && !f.IsInitOnly
            && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null || f.DeclaringType.Assembly == typeof(Object).Assembly);

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (var t = src.GetType(); t != null && t != typeof(Transform) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialized(f)) { var v = Remap(f.GetValue(src) ?? Empty(f.FieldType), map); if (v != Skip) f.SetValue(dst, v); }
        }

        static readonly object Skip = new();
        static object Empty(Type t) =>
            t.IsArray ? Array.CreateInstance(t.GetElementType(), 0)
            : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) || !typeof(Object).IsAssignableFrom(t) && t.IsClass && t != typeof(string) && t.IsDefined(typeof(SerializableAttribute), false) && t.GetConstructor(Type.EmptyTypes) != null
            ? Activator.CreateInstance(t) : null;
        static object Remap(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
            if (v is Object) return map.TryGetValue(v, out var m) ? m : v;
            if (v is Array a)
            {
                var n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { var r = Remap(a.GetValue(i), map); n.SetValue(r == Skip ? a.GetValue(i) : r, i); }
                return n;
            }
            var type = v.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var l = (IList)Activator.CreateInstance(type);
                foreach (var x in (IList)v) { var r = Remap(x, map); l.Add(r == Skip ? x : r); }
                return l;
            }
            // Every struct value is copied as is, whether or not it is marked [Serializable],
            // while Unity's serializer skips custom structs that lack the attribute.
            if (type.IsValueType) return v;
            if (!type.IsDefined(typeof(SerializableAttribute), false)) return Skip;
            var copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            CopyFields(v, copy, map);
            return copy;
        }
    }
}
