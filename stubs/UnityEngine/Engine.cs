// Stand-in for the Unity engine's player loop, serializer and instantiation: the host side that
// builds scenes in code and steps frames (Engine.Step/Reset/Prefab). Not game logic.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> all = new List<GameObject>();
        internal static List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<(MonoBehaviour owner, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static int frame;
        internal static HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), pendingDown = new HashSet<string>();

        /// <summary>Every Debug line of the run, newest last.</summary>
        public static List<string> Logs = new List<string>();
        /// <summary>URLs handed to Application.OpenURL.</summary>
        public static List<string> OpenedURLs = new List<string>();
        public static bool QuitRequested;
        /// <summary>The text of the last GUI.Label drawn.</summary>
        public static string LastLabel;

        /// <summary>Empties the world, time, input, prefs and logs.</summary>
        public static void Reset()
        {
            foreach (var g in all.ToList()) MarkDestroyed(g);
            all.Clear(); destroyQueue.Clear(); coroutines.Clear(); invokes.Clear();
            held.Clear(); down.Clear(); pendingDown.Clear();
            Logs.Clear(); OpenedURLs.Clear(); QuitRequested = false; LastLabel = null;
            Time.Reset(); PlayerPrefs.DeleteAll(); Random.InitState(0);
            Display.displays = new[] { new Display() };
            Advertisements.Advertisement.isInitialized = false; Advertisements.Advertisement.Shown.Clear(); Advertisements.Advertisement.Result = Advertisements.ShowResult.Finished;
            Combu.CombuManager.ResetServer();
            frame = 0;
        }

        /// <summary>An object outside the scene: never updated or found, only instantiated.</summary>
        public static GameObject Prefab(string name) { return new GameObject(name) { isPrefab = true }; }

        public static void Press(string button) { held.Add(button); pendingDown.Add(button); }
        public static void Release(string button) { held.Remove(button); }

        public static void Step(int frames = 1)
        {
            for (int f = 0; f < frames; f++) StepOnce();
        }

        static void StepOnce()
        {
            frame++;
            down = pendingDown; pendingDown = new HashSet<string>();
            Time.Advance();
            var live = Behaviours().ToList();
            foreach (var b in live) if (Alive(b) && !b.started) { b.started = true; Call(b, "Start"); }
            // FixedUpdate runs exactly once per stepped frame, just before Update, whereas Unity
            // runs it zero or more times per frame according to the fixed time step.
            foreach (var msg in new[] { "FixedUpdate", "Update" })
                foreach (var b in live) if (Alive(b) && b.started) Call(b, msg);
            foreach (var inv in invokes.Where(i => i.at <= Time.time).ToList())
            {
                invokes.Remove(inv);
                if (inv.owner) Call(inv.owner, inv.method);
            }
            foreach (var co in coroutines.ToList()) if (co.frame < frame) Resume(co);
            coroutines.RemoveAll(c => c.done);
            foreach (var msg in new[] { "LateUpdate", "OnGUI" })
                foreach (var b in live) if (Alive(b) && b.started) Call(b, msg);
            foreach (var d in destroyQueue.Where(d => d.at <= Time.time).ToList())
            {
                destroyQueue.Remove(d);
                if (d.obj) DestroyNow(d.obj);
            }
        }

        static bool Alive(Behaviour b) { return b && b.enabled && b.gameObject.activeInHierarchy && b.gameObject.InScene; }

        internal static IEnumerable<GameObject> SceneObjects() { return all.Where(g => g.InScene && g.activeInHierarchy).ToList(); }
        static IEnumerable<MonoBehaviour> Behaviours() { return SceneObjects().SelectMany(g => g.components.OfType<MonoBehaviour>().ToList()); }

        internal static IEnumerable<GameObject> Hierarchy(GameObject root)
        {
            yield return root;
            foreach (var child in root.transform.children.ToList())
                foreach (var g in Hierarchy(child.gameObject)) yield return g;
        }

        // ---- messages ----
        static MethodInfo Find(Type t, string name, int args)
        {
            for (; t != null; t = t.BaseType)
            {
                var m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
                if (m != null) return m;
            }
            return null;
        }

        internal static bool Call(Component c, string name, object arg = null, bool withArg = false)
        {
            var m = withArg ? Find(c.GetType(), name, 1) ?? Find(c.GetType(), name, 0) : Find(c.GetType(), name, 0);
            if (m == null) return false;
            try { m.Invoke(c, m.GetParameters().Length == 1 ? new[] { arg } : null); }
            catch (TargetInvocationException ex) { Debug.LogError(ex.InnerException.ToString()); ExceptionHook?.Invoke(ex.InnerException); }
            return true;
        }

        /// <summary>Called with every exception a script throws inside a message; tests may rethrow.</summary>
        public static Action<Exception> ExceptionHook;

        internal static void Message(IEnumerable<GameObject> targets, string name, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (var g in targets.ToList())
                foreach (var c in g.components.ToList()) received |= Call(c, name, value, value != null);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        // ---- lifecycle ----
        internal static void Awaken(Component c)
        {
            if (!(c is MonoBehaviour b)) return;
            if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
            if (b && b.enabled && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
        }

        internal static void Activate(GameObject root)
        {
            foreach (var g in Hierarchy(root).Where(g => g.activeInHierarchy).ToList())
                foreach (var c in g.components.ToList()) if (c) Awaken(c);
        }

        internal static void Deactivate(GameObject root)
        {
            var objects = Hierarchy(root).ToList();
            foreach (var g in objects)
                foreach (var b in g.components.OfType<MonoBehaviour>().ToList())
                    if (b.awoken && b.enabled) Call(b, "OnDisable");
            foreach (var co in coroutines) if (objects.Contains(co.owner.gameObject)) co.done = true;
        }

        static void DestroyNow(Object obj)
        {
            if (obj is GameObject g)
            {
                if (g.activeInHierarchy && g.InScene) Deactivate(g);
                foreach (var x in Hierarchy(g).ToList()) foreach (var b in x.components.OfType<MonoBehaviour>().ToList()) if (b.awoken) Call(b, "OnDestroy");
                g.transform.SetParent(null, false);
                MarkDestroyed(g);
            }
            else if (obj is Component c)
            {
                // Destroying a single component calls only OnDisable here, while Unity also calls
                // OnDestroy on a MonoBehaviour removed this way.
                if (c is Behaviour b && b.awoken && b.enabled && c.gameObject.activeInHierarchy) Call(c, "OnDisable");
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        static void MarkDestroyed(GameObject g)
        {
            foreach (var x in Hierarchy(g).ToList())
            {
                x.destroyed = true;
                foreach (var c in x.components) c.destroyed = true;
                all.Remove(x);
            }
            foreach (var co in coroutines) if (!co.owner || co.owner.gameObject.destroyed) co.done = true;
        }

        // ---- coroutines ----
        internal static void Advance(Coroutine co)
        {
            co.frame = frame;
            if (co.done) return;
            if (!co.owner || !co.owner.gameObject.activeInHierarchy) { co.done = true; return; }
            if (Time.time < co.resumeAt) return;
            if (!co.routine.MoveNext()) { co.done = true; return; }
            // Only WaitForSeconds delays the routine; any other yielded value, including a nested
            // coroutine or WaitUntil, resumes it on the next frame, whereas Unity waits for those
            // to complete.
            co.resumeAt = co.routine.Current is WaitForSeconds ws ? Time.time + ws.seconds : 0f;
        }

        static void Resume(Coroutine co)
        {
            try { Advance(co); }
            catch (Exception ex) { co.done = true; Debug.LogError(ex.ToString()); ExceptionHook?.Invoke(ex); }
        }

        // ---- serializer ----
        static bool IsSerialized(FieldInfo f)
        {
            return !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute))
                && (f.IsPublic || f.IsDefined(typeof(SerializeField)));
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type t)
        {
            for (; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerialized(f)) yield return f;
        }

        static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t);
        }

        static object NewInstance(Type t)
        {
            return t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t) : RuntimeHelpers.GetUninitializedObject(t);
        }

        internal static void ApplySerializerDefaults(object target, int depth = 0)
        {
            // Nested serializable objects get defaults only down to depth 7, which is shallower
            // than Unity's serializer, whose limit is ten levels.
            if (depth > 7) return;
            foreach (var f in SerializedFields(target.GetType()))
            {
                if (f.GetValue(target) != null) continue;
                var t = f.FieldType;
                object value = null;
                if (t == typeof(string)) value = "";
                else if (t.IsArray) value = Array.CreateInstance(t.GetElementType(), 0);
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(t);
                else if (IsSerializableClass(t)) { value = NewInstance(t); ApplySerializerDefaults(value, depth + 1); }
                if (value != null) f.SetValue(target, value);
            }
        }

        // ---- instantiation ----
        internal static T Clone<T>(T original, Transform parent, bool worldPose, Vector3 position, Quaternion rotation) where T : Object
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType());
                CopyFields(so, copy, new Dictionary<Object, Object>());
                copy.name = so.name + "(Clone)";
                return (T)(Object)copy;
            }
            var source = original is Component comp ? comp.gameObject : (GameObject)(Object)original;
            var map = new Dictionary<Object, Object>();
            var root = CopyHierarchy(source, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map);
            root.name = source.name + "(Clone)";
            if (parent != null) root.transform.SetParent(parent, worldPose);
            if (worldPose) { root.transform.position = position; root.transform.rotation = rotation; }
            if (root.InScene && root.activeInHierarchy) Activate(root);
            return (T)map[original];
        }

        static GameObject CopyHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            map[source] = copy;
            if (!source.activeSelf) copy.SetActive(false);
            foreach (var c in source.components)
            {
                Component n;
                if (c is Transform t)
                {
                    if (t is RectTransform src)
                    {
                        var rt = copy.AddComponent<RectTransform>();
                        // Only anchoredPosition and sizeDelta carry over to the copy's
                        // RectTransform, whereas Unity's Instantiate also copies anchors and
                        // pivot.
                        rt.anchoredPosition = src.anchoredPosition; rt.sizeDelta = src.sizeDelta;
                    }
                    n = copy.transform;
                    copy.transform.localPosition = t.localPosition; copy.transform.localRotation = t.localRotation; copy.transform.localScale = t.localScale;
                }
                else
                {
                    n = (Component)Activator.CreateInstance(c.GetType());
                    n.gameObject = copy;
                    copy.components.Add(n);
                    if (c is Behaviour b) ((Behaviour)n).enabled = b.enabled;
                }
                map[c] = n;
            }
            foreach (var child in source.transform.children)
                CopyHierarchy(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (var f in SerializedFields(from.GetType())) f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
            if (v is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            if (v is Array a)
            {
                var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
                return copy;
            }
            if (v is IList list && v.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (var item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            if (IsSerializableClass(v.GetType()))
            {
                var copy = NewInstance(v.GetType());
                CopyFields(v, copy, map);
                return copy;
            }
            return v;
        }
    }
}
