// Engine stand-in: the core of the Unity engine's player loop (object registry, lifecycle messages, coroutines, cloning, scene loads), not the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<string> loadedScenes = new List<string>();
        static readonly List<KeyValuePair<string, bool>> pendingLoads = new List<KeyValuePair<string, bool>>();
        internal static readonly List<Object> pendingDestroys = new List<Object>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static Dictionary<PairKey, PairKey> contacts = new Dictionary<PairKey, PairKey>();
        static readonly List<GameObject> deferred = new List<GameObject>();
        static readonly HashSet<GameObject> deferredSet = new HashSet<GameObject>(ReferenceEqualityComparer.Instance);
        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
        static int deferDepth, prefabDepth;
        static readonly Assembly engineAssembly = typeof(Engine).Assembly;
        const float TimeEpsilon = 1e-4f;

        sealed class InvokeEntry { public MonoBehaviour target; public string method; public float due; }

        struct PairKey : IEquatable<PairKey>
        {
            public BoxCollider a, b;
            public bool Equals(PairKey o) { return (ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b)) || (ReferenceEquals(a, o.b) && ReferenceEquals(b, o.a)); }
            public override bool Equals(object o) { return o is PairKey p && Equals(p); }
            public override int GetHashCode() { return RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b); }
        }

        internal static void Log(string line) { EngineHost.Log.WriteLine(line); }

        internal static void LogException(Exception e, string where)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            string frame = e.StackTrace == null ? "" : e.StackTrace.Split('\n')[0].Trim();
            Log(e.GetType().Name + ": " + e.Message + " (" + where + (frame.Length > 0 ? "; " + frame : "") + ")");
        }

        #region Registry
        internal static void Register(GameObject go)
        {
            if (prefabDepth > 0) { go.isPrefab = true; return; }
            objects.Add(go);
            if (deferDepth > 0) { deferred.Add(go); deferredSet.Add(go); }
        }

        internal static GameObject[] LiveObjects() { return objects.ToArray(); }

        internal static IEnumerable<Collider> ActiveColliders()
        {
            foreach (var go in LiveObjects())
                if (go.isActive && !go.destroyed)
                    foreach (var c in go.components.ToArray())
                        if (c is Collider col && !col.destroyed) yield return col;
        }

        internal static string PathOf(GameObject go)
        {
            var t = go.transform;
            string p = go.name;
            for (t = t.parent; t != null; t = t.parent) p = t.gameObject.name + "/" + p;
            return p;
        }

        internal static void BeginDefer() { deferDepth++; }
        internal static void EndDefer()
        {
            if (--deferDepth > 0) return;
            var list = deferred.ToArray();
            deferred.Clear(); deferredSet.Clear();
            foreach (var go in list) ActivateObject(go);
        }

        internal static GameObject BuildPrefab(Func<GameObject> build)
        {
            prefabDepth++;
            try { return build(); } finally { prefabDepth--; }
        }
        #endregion

        #region Components and activation
        internal static Component AddComponentRaw(GameObject go, Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.owner = go;
            go.components.Add(c);
            return c;
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (go.destroyed || type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type == typeof(Transform)) {
                Debug.LogError("AddComponent failed for " + (type == null ? "null" : type.Name));
                return null;
            }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { rc.m_Type0, rc.m_Type1 })
                    if (req != null && !req.IsAbstract && go.GetComponent(req) == null) AddComponent(go, req);
            var c = AddComponentRaw(go, type);
            if (!go.isPrefab && go.isActive && !deferredSet.Contains(go)) ActivateComponent(c);
            return c;
        }

        static void ActivateObject(GameObject go)
        {
            if (go.destroyed || go.isPrefab || !go.isActive) return;
            foreach (var c in go.components.ToArray()) ActivateComponent(c);
        }

        /// <summary>Awake once, then OnEnable (an Animation plays its default clip if set to).</summary>
        static void ActivateComponent(Component c)
        {
            if (c.destroyed || !c.owner.isActive) return;
            if (!c.awoken) {
                c.awoken = true;
                if (c is MonoBehaviour mb) Call(mb, "Awake");
            }
            if (c is Behaviour b && !b.enableSent && !b.destroyed && b.owner.isActive) {
                b.enableSent = true;
                if (b is MonoBehaviour m) Call(m, "OnEnable");
                else if (b is Animation a && a.playAutomatically && a.clip != null) a.Play();
            }
        }

        static void DisableBehaviours(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                if (c is Behaviour b && b.enableSent) {
                    b.enableSent = false;
                    if (b is MonoBehaviour m) Call(m, "OnDisable");
                }
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.destroyed || go.isActive == value) return;
            go.isActive = value;
            if (go.isPrefab || deferredSet.Contains(go)) return;
            if (value) ActivateObject(go);
            else {
                DisableBehaviours(go);
                foreach (var c in go.components) if (c is MonoBehaviour mb) StopCoroutines(mb);
            }
        }

        #endregion

        #region Messages
        /// <summary>The most derived method of that name and parameter count, any access level, declared in game code.</summary>
        internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            var key = (type, name, parameterCount);
            if (methodCache.TryGetValue(key, out var cached)) return cached;
            MethodInfo found = null;
            for (Type t = type; t != null && found == null; t = t.BaseType) {
                if (t.Assembly == engineAssembly || t == typeof(object)) continue;
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == parameterCount) { found = m; break; }
            }
            methodCache[key] = found;
            return found;
        }

        /// <summary>Calls a parameterless message; returns its result (a Start may return an IEnumerator).</summary>
        internal static object Call(MonoBehaviour mb, string name)
        {
            var m = FindMethod(mb.GetType(), name, 0);
            if (m == null) return null;
            try { return m.Invoke(mb, null); } catch (Exception e) { LogException(e, mb.GetType().Name + "." + name); return null; }
        }

        /// <summary>SendMessage: every MonoBehaviour on the object with a matching method (with the value, or without parameters).</summary>
        internal static bool Send(GameObject go, string name, object value)
        {
            if (go == null || go.destroyed || go.isPrefab || name == null) return false;
            bool received = false;
            foreach (var c in go.components.ToArray()) {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                Type t = mb.GetType();
                MethodInfo m1 = FindMethod(t, name, 1), m0 = FindMethod(t, name, 0);
                Type p = m1?.GetParameters()[0].ParameterType;
                object[] args;
                MethodInfo m;
                if (m1 != null && (value == null ? (!p.IsValueType && m0 == null) : p.IsInstanceOfType(value))) { m = m1; args = new[] { value }; }
                else if (m0 != null) { m = m0; args = null; }
                else continue;
                received = true;
                try { m.Invoke(mb, args); } catch (Exception e) { LogException(e, t.Name + "." + name); }
            }
            return received;
        }

        /// <summary>
        /// When no behaviour on the object has the named method, nothing is logged. Unity reports
        /// an animation event with no receiver as an error.
        /// </summary>
        internal static void SendAnimationEvent(GameObject go, AnimationEvent e)
        {
            foreach (var c in go.components.ToArray()) {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                Type t = mb.GetType();
                MethodInfo m1 = FindMethod(t, e.functionName, 1), m0 = FindMethod(t, e.functionName, 0);
                try {
                    if (m1 != null) {
                        Type p = m1.GetParameters()[0].ParameterType;
                        // Only an AnimationEvent or string parameter is served. A one-parameter
                        // receiver of any other type is skipped silently, whereas Unity can also
                        // pass a float, int or object parameter.
                        object arg = p == typeof(AnimationEvent) ? e : (object)(e.stringParameter ?? "");
                        if (p.IsInstanceOfType(arg)) m1.Invoke(mb, new[] { arg });
                    } else if (m0 != null) m0.Invoke(mb, null);
                } catch (Exception ex) { LogException(ex, t.Name + "." + e.functionName); }
            }
        }

        internal static void SendToAll(string name, object value)
        {
            foreach (var go in LiveObjects()) if (go.isActive && !go.destroyed) Send(go, name, value);
        }
        #endregion

        #region Coroutines and Invoke
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) return null;
            if (mb.destroyed || mb.owner.isPrefab || !mb.owner.isActive) {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = mb, routine = routine };
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            bool more;
            try { more = co.routine.MoveNext(); } catch (Exception e) { LogException(e, "coroutine of " + co.owner.GetType().Name); more = false; }
            if (!more || co.done) { co.done = true; coroutines.Remove(co); return; }
            object y = co.routine.Current;
            co.resumeFrame = Time.frames + 1;
            co.resumeTime = float.NegativeInfinity;
            co.waitOn = y is WWW || y is Coroutine ? y : null;
            if (y is WaitForSeconds w) co.resumeTime = Time.scaledTime + w.seconds;
        }

        static void TickCoroutines()
        {
            foreach (var co in coroutines.ToArray()) {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.owner.isActive) { co.done = true; coroutines.Remove(co); continue; }
                if (Time.frames < co.resumeFrame || Time.scaledTime + TimeEpsilon < co.resumeTime) continue;
                if (co.waitOn is WWW www && !www.isDone) continue;
                if (co.waitOn is Coroutine inner && !inner.done) continue;
                Advance(co);
            }
        }

        internal static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (var co in coroutines.ToArray())
                if (co.owner == (object)mb) { co.done = true; coroutines.Remove(co); }
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float time)
        {
            invokes.Add(new InvokeEntry { target = mb, method = method, due = Time.scaledTime + time });
        }

        internal static void CancelInvoke(MonoBehaviour mb, string method)
        {
            invokes.RemoveAll(i => i.target == (object)mb && (method == null || i.method == method));
        }

        static void TickInvokes()
        {
            foreach (var inv in invokes.ToArray()) {
                if (!invokes.Contains(inv)) continue;
                if (inv.target.destroyed) { invokes.Remove(inv); continue; }
                if (Time.scaledTime + TimeEpsilon < inv.due) continue;
                invokes.Remove(inv);
                if (FindMethod(inv.target.GetType(), inv.method, 0) == null)
                    Debug.LogError("Trying to Invoke method: " + inv.target.GetType().Name + "." + inv.method + " couldn't be called.");
                else Call(inv.target, inv.method);
            }
        }
        #endregion

        #region Frame
        static bool Runnable(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.awoken && mb.owner.isActive && !mb.owner.destroyed;
        }

        internal static void Step()
        {
            Time.frames++;
            // Every frame advances by the fixed EngineHost.FixedStep, scaled by timeScale, and
            // realtimeSinceStartup also grows by that fixed step. In Unity, both follow measured
            // time.
            Time.delta = EngineHost.FixedStep * Time.timeScale;
            Time.scaledTime += Time.delta;
            Time.realTime += EngineHost.FixedStep;
            Input.BeginFrame();

            var behaviours = new List<MonoBehaviour>();
            foreach (var go in LiveObjects())
                if (go.isActive)
                    foreach (var c in go.components.ToArray()) if (c is MonoBehaviour mb) behaviours.Add(mb);

            foreach (var mb in behaviours)
                if (Runnable(mb) && !mb.started) {
                    mb.started = true;
                    if (Call(mb, "Start") is IEnumerator routine) StartCoroutine(mb, routine);
                }
            // Only Start and Update are called each frame. Unity also calls FixedUpdate,
            // LateUpdate and OnGUI, which this loop never calls.
            foreach (var mb in behaviours) if (Runnable(mb) && mb.started) Call(mb, "Update");

            TickCoroutines();
            TickInvokes();
            foreach (var go in LiveObjects())
                if (go.isActive)
                    foreach (var c in go.components.ToArray()) {
                        if (c.destroyed || !go.isActive) continue;
                        if (c is Animation a) a.Tick(Time.delta);
                        else if (c is NavMeshAgent n) n.Move(Time.delta);
                    }
            // Trigger messages are worked out after Update, coroutines, invokes and animation.
            // Unity sends its OnTrigger messages in the physics step, before Update.
            TickTriggers();
            ProcessDestroys();
            ProcessLoads();
        }

        static void TickTriggers()
        {
            // Only BoxColliders take part, while Unity also reports triggers for its other
            // collider shapes.
            var cols = ActiveColliders().OfType<BoxCollider>().ToList();
            int n = cols.Count;
            var centers = new Vector3[n]; var axes = new Vector3[n][]; var halves = new Vector3[n]; var radius = new float[n];
            for (int i = 0; i < n; i++) { cols[i].GetBox(out centers[i], out axes[i], out halves[i]); radius[i] = halves[i].magnitude; }
            var now = new Dictionary<PairKey, PairKey>();
            for (int i = 0; i < n; i++)
                for (int j = i + 1; j < n; j++) {
                    BoxCollider a = cols[i], b = cols[j];
                    // A pair counts when either box is a trigger. The Rigidbody that Unity needs
                    // on one of the two objects before it sends trigger messages is not required
                    // here.
                    if ((!a.isTrigger && !b.isTrigger) || a.owner == (object)b.owner) continue;
                    if ((centers[i] - centers[j]).magnitude >= radius[i] + radius[j]) continue;
                    if (BoxCollider.Overlaps(centers[i], axes[i], halves[i], centers[j], axes[j], halves[j])) { var k = new PairKey { a = a, b = b }; now[k] = k; }
                }
            var before = contacts;
            contacts = now;
            foreach (var k in now.Keys) Contact(k.a, k.b, before.ContainsKey(k) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach (var k in before.Keys)
                if (!now.ContainsKey(k) && Touchable(k.a) && Touchable(k.b)) Contact(k.a, k.b, "OnTriggerExit");
        }

        static bool Touchable(Collider c) { return !c.destroyed && c.owner.isActive && !c.owner.destroyed; }

        static void Contact(BoxCollider a, BoxCollider b, string message)
        {
            if (!Touchable(a) || !Touchable(b)) return;
            Send(a.owner, message, b);
            if (!b.owner.destroyed && b.owner.isActive) Send(b.owner, message, a);
        }
        #endregion

        #region Destroy
        static void ProcessDestroys()
        {
            var due = pendingDestroys.ToArray();
            pendingDestroys.Clear();
            foreach (var d in due) DestroyNow(d);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go) DestroyGameObject(go);
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the game object instead.");
            else if (obj is Component c) {
                DestroyComponent(c);
                c.owner.components.Remove(c);
            } else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is Behaviour b && b.enableSent) {
                b.enableSent = false;
                if (b is MonoBehaviour m) Call(m, "OnDisable");
            }
            if (c is MonoBehaviour mb) {
                if (mb.awoken) Call(mb, "OnDestroy");
                StopCoroutines(mb);
                CancelInvoke(mb, null);
            }
            c.destroyed = true;
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go.destroyed) return;
            foreach (Transform child in go.transform.ChildrenSnapshot()) DestroyGameObject(child.gameObject);
            DisableBehaviours(go);
            foreach (var c in go.components.ToArray()) DestroyComponent(c);
            go.destroyed = true;
            go.transform.DetachFromParent();
            objects.Remove(go);
            if (deferredSet.Remove(go)) deferred.Remove(go);
        }
        #endregion

        #region Scenes
        internal static bool IsLoadingLevel { get { return pendingLoads.Count > 0; } }

        internal static void RequestLoad(string name, bool additive) { pendingLoads.Add(new KeyValuePair<string, bool>(name, additive)); }

        internal static void ProcessLoads()
        {
            while (pendingLoads.Count > 0) {
                var load = pendingLoads[0];
                pendingLoads.RemoveAt(0);
                LoadNow(load.Key, load.Value);
            }
        }

        static void LoadNow(string name, bool additive)
        {
            Log((additive ? "[scene] load additive " : "[scene] load ") + name);
            if (!scenes.TryGetValue(name, out var build)) {
                Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been registered.");
                return;
            }
            if (!additive) {
                foreach (var go in LiveObjects())
                    if (!go.destroyed && go.transform.parent == null && !go.dontDestroyOnLoad && (go.hideFlags & HideFlags.DontSave) == 0) DestroyGameObject(go);
                loadedScenes.Clear();
            }
            loadedScenes.Add(name);
            BeginDefer();
            try { build(); } catch (Exception e) { LogException(e, "building scene " + name); } finally { EndDefer(); }
        }
        #endregion

        #region Instantiate
        internal static GameObject Clone(GameObject original, Vector3? position, Quaternion? rotation)
        {
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            BeginDefer();
            try {
                GameObject root = CloneTree(original, null, map);
                root.name = original.name + "(Clone)";
                root.transform.localPosition = position ?? original.transform.position;
                root.transform.localRotation = rotation ?? original.transform.rotation;
                Func<object, object> remap = v => {
                    var o = v as Object;
                    if (!o) return null;
                    return map.TryGetValue(o, out var c) ? c : o;
                };
                foreach (var pair in map.ToArray()) {
                    if (!(pair.Key is Component oc) || oc is Transform) continue;
                    var cc = (Component)pair.Value;
                    oc.CopyTo(cc, remap);
                    if (oc.GetType().Assembly != engineAssembly) CopyFields(oc, cc, oc.GetType(), remap, 0);
                }
                return root;
            } finally { EndDefer(); }
        }

        static GameObject CloneTree(GameObject orig, GameObject parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(orig.name) { tag = orig.tag, layer = orig.layer, isStatic = orig.isStatic, hideFlags = orig.hideFlags };
            go.isActive = orig.isActive;
            map[orig] = go;
            map[orig.transform] = go.transform;
            if (parent != null) go.transform.SetParent(parent.transform, false);
            orig.transform.CopyTo(go.transform, null);
            foreach (var c in orig.components)
                if (!(c is Transform) && !c.destroyed) map[c] = AddComponentRaw(go, c.GetType());
            foreach (Transform child in orig.transform.ChildrenSnapshot())
                if (!child.destroyed) CloneTree(child.gameObject, go, map);
            return go;
        }

        internal static Component Counterpart(Component original, GameObject cloneRoot)
        {
            int index = original.owner.components.Where(c => !c.destroyed).ToList().IndexOf(original);
            return cloneRoot.components[index];
        }

        static void CopyFields(object from, object to, Type type, Func<object, object> remap, int depth)
        {
            for (Type t = type; t != null && t != typeof(object) && t.Assembly != engineAssembly; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || !IsSerializable(f.FieldType)) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), remap, depth));
                }
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface) return false;
            if (t.IsValueType && t.Assembly == engineAssembly) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsElement(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsElement(t.GetGenericArguments()[0]);
            return !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != engineAssembly && t.Assembly != typeof(object).Assembly;
        }
        static bool IsElement(Type t) { return !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializable(t); }

        static object CopyValue(object v, Func<object, object> remap, int depth)
        {
            if (v == null) return null;
            if (v is Object) return remap(v);
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || (t.IsValueType && t.Assembly == engineAssembly)) return v;
            if (v is Array a) {
                var copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), remap, depth), i);
                return copy;
            }
            if (v is IList list && t.IsGenericType) {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (var e in list) copy.Add(CopyValue(e, remap, depth));
                return copy;
            }
            if (depth >= 7) return null;
            object obj = t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null
                ? RuntimeHelpers.GetUninitializedObject(t) : Activator.CreateInstance(t, true);
            CopyFields(v, obj, t, remap, depth + 1);
            return obj;
        }
        #endregion

        #region Host
        internal static void Reset()
        {
            foreach (var go in objects) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
            objects.Clear(); scenes.Clear(); loadedScenes.Clear(); pendingLoads.Clear(); pendingDestroys.Clear();
            coroutines.Clear(); invokes.Clear(); contacts.Clear(); deferred.Clear(); deferredSet.Clear();
            deferDepth = 0; prefabDepth = 0;
            Resources.registered.Clear();
            Input.Reset(); Screen.Reset(); Time.Reset(); PlayerPrefs.Unload();
            Application.quitRequested = false;
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            var result = new List<GameObject>();
            foreach (var go in LiveObjects()) if (go.transform.parent == null) AddTree(go, result);
            return result;
        }
        static void AddTree(GameObject go, List<GameObject> result)
        {
            if (go.destroyed || go.isPrefab) return;
            result.Add(go);
            foreach (Transform child in go.transform.ChildrenSnapshot()) AddTree(child.gameObject, result);
        }

        internal static FieldInfo FindField(Type type, string field)
        {
            for (Type t = type; t != null; t = t.BaseType) {
                var f = t.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null) return f;
            }
            throw new ArgumentException("No field '" + field + "' on " + type.Name);
        }
        #endregion
    }
}
