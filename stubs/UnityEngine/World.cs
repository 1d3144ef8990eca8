// Stand-in for Unity's engine (the player loop): messages, Instantiate, Destroy, Invoke, coroutines,
// the frame and fixed step, and scene loading, following Unity's documented order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class World
    {
        /// <summary>
        /// Every frame advances exactly 0.02 s scaled by timeScale, whatever real time passed,
        /// unlike Unity's measured frame time. At timeScale 1, each frame therefore runs one fixed
        /// step.
        /// </summary>
        internal const float FixedStep = 0.02f;
        internal const float FrameStep = 0.02f;

        internal static List<GameObject> objects = new List<GameObject>();
        internal static bool loading;
        internal static int frameCount;
        internal static float time, fixedTime, deltaTime, timeScale = 1f, fixedAccumulator;
        internal static int fixedSteps;
        internal static double unscaledTime => frameCount / 50.0;
        internal static bool quit;
        internal static Scene activeScene;
        internal static string pendingScene;

        static List<(MonoBehaviour owner, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        static List<Coroutine> coroutines = new List<Coroutine>();
        static List<(Object obj, float at)> toDestroy = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) DestroyNow(go);
            objects = new List<GameObject>();
            invokes = new List<(MonoBehaviour, string, float)>();
            coroutines = new List<Coroutine>();
            toDestroy = new List<(Object, float)>();
            loading = quit = false;
            frameCount = 0;
            time = fixedTime = deltaTime = fixedAccumulator = 0f;
            fixedSteps = 0;
            timeScale = 1f;
            pendingScene = null;
            activeScene = default;
        }

        internal static void Register(GameObject go) => objects.Add(go);

        internal static IEnumerable<GameObject> Live() => objects.Where(g => !g.destroyed);

        // ---- messages ----
        internal static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                if (found != null) break;
            }
            return methods[(type, name)] = found;
        }

        internal static void Call(Object target, MethodInfo method, object arg = null)
        {
            try
            {
                method.Invoke(target, method.GetParameters().Length == 1 ? new[] { arg } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static void Send(Component c, string message, object arg = null)
        {
            // Disabled behaviours get no message of any kind, whereas Unity still sends trigger
            // and collision messages to them.
            if (c is MonoBehaviour b && !b.destroyed && b.enabled && b.gameObject.activeInHierarchy)
            {
                EnsureStarted(b);
                MethodInfo m = Method(b.GetType(), message);
                if (m != null) Call(b, m, arg);
            }
        }

        internal static void SendToObject(GameObject go, string message, object arg)
        {
            foreach (Component c in go.components.ToArray()) Send(c, message, arg);
        }

        static void EnsureStarted(MonoBehaviour b)
        {
            if (b.started || !b.awoken) return;
            b.started = true;
            MethodInfo m = Method(b.GetType(), "Start");
            if (m != null) Call(b, m);
        }

        internal static void Awaken(GameObject root)
        {
            if (loading || root.isPrefab) return;
            foreach (Transform t in root.transform.Subtree())
            {
                if (!t.gameObject.activeInHierarchy) continue;
                foreach (Component c in t.gameObject.components.ToArray()) Awaken(c);
            }
        }

        static void Awaken(Component c)
        {
            if (c.awoken || c.destroyed) return;
            c.awoken = true;
            c.EngineAwake();
            // Only Awake is sent, whereas Unity follows it with OnEnable, which this stub never
            // sends.
            MethodInfo m = c is MonoBehaviour ? Method(c.GetType(), "Awake") : null;
            if (m != null) Call(c, m);
        }

        internal static void Added(Component c)
        {
            if (c.gameObject.activeInHierarchy && !loading && !c.gameObject.isPrefab) Awaken(c);
        }

        internal static void Deactivated(GameObject go)
        {
            var inside = new HashSet<GameObject>(go.transform.Subtree().Select(t => t.gameObject));
            foreach (Coroutine co in coroutines) if (inside.Contains(co.owner.gameObject)) co.done = true;
        }

        static IEnumerable<MonoBehaviour> Behaviours() =>
            objects.ToArray().Where(g => !g.destroyed && g.activeInHierarchy)
                .SelectMany(g => g.components.ToArray()).OfType<MonoBehaviour>();

        // ---- Instantiate ----
        internal static Object Clone(Object original)
        {
            GameObject source = original is Component oc ? oc.gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, null, map);
            copy.name = source.name + "(Clone)";
            copy.transform.localPosition = source.transform.position;
            copy.transform.localRotation = source.transform.rotation;
            foreach (var pair in map)
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            foreach (Transform t in copy.transform.Subtree()) Register(t.gameObject);
            Awaken(copy);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, false) { tag = source.tag };
            copy.activeSelfValue = source.activeSelfValue;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            if (parent != null) copy.transform.SetParent(parent, false);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                var made = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(made);
                map[c] = made;
            }
            foreach (Transform child in source.transform.children) CloneTree(child.gameObject, copy.transform, map);
            return copy;
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Serializable(f.FieldType))
                        yield return f;
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && t.Namespace != "System.Collections";
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType())) f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case string _: return value;
                case Array a:
                    Array array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) array.SetValue(CopyValue(a.GetValue(i), map), i);
                    return array;
                case IList list:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) newList.Add(CopyValue(item, map));
                    return newList;
            }
            if (value.GetType().IsValueType) return value;
            object made = Activator.CreateInstance(value.GetType(), true);
            CopyFields(value, made, map);
            return made;
        }

        // ---- Destroy ----
        internal static void Destroy(Object obj, float delay)
        {
            if (obj is null || obj.destroyed) return;
            toDestroy.Add((obj, time + delay));
        }

        /// <summary>
        /// No OnDestroy message is sent, unlike Unity.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform t in go.transform.Subtree().ToArray())
                {
                    t.gameObject.destroyed = true;
                    foreach (Component c in t.gameObject.components) c.destroyed = true;
                }
                go.transform.parent?.children.Remove(go.transform);
                objects.RemoveAll(g => g.destroyed);
            }
            else if (obj is Component c)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
            coroutines.RemoveAll(co => co.owner.destroyed);
        }

        // ---- Invoke and coroutines ----
        internal static void AddInvoke(MonoBehaviour owner, string method, float delay) => invokes.Add((owner, method, time + delay));

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine, lastFrame = frameCount };
            Advance(co);
            if (!co.done) coroutines.Add(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            co.lastFrame = frameCount;
            try
            {
                if (!co.routine.MoveNext()) { co.done = true; return; }
            }
            catch (Exception e)
            {
                co.done = true;
                Debug.LogException(e);
                return;
            }
            // Any yielded value other than WaitForSeconds, a nested Coroutine included, resumes
            // after one frame, whereas Unity waits for a yielded coroutine to finish.
            co.resumeAt = co.routine.Current is WaitForSeconds w ? time + w.seconds : time;
        }

        // ---- the frame ----
        internal static void Frame()
        {
            frameCount++;
            foreach (MonoBehaviour b in Behaviours()) if (b.enabled) EnsureStarted(b);

            fixedAccumulator += FrameStep * timeScale;
            while (fixedAccumulator >= FixedStep - 1e-6f)
            {
                fixedAccumulator -= FixedStep;
                time = fixedTime;
                deltaTime = FixedStep;
                foreach (MonoBehaviour b in Behaviours()) Send(b, "FixedUpdate");
                Physics.Step(FixedStep);
                fixedTime = (float)(++fixedSteps / 50.0);
            }

            deltaTime = FrameStep * timeScale;
            time = fixedTime + fixedAccumulator;
            // No LateUpdate is sent, unlike Unity, which calls it after Update and coroutines.
            foreach (MonoBehaviour b in Behaviours()) Send(b, "Update");

            foreach (var call in invokes.Where(i => i.at <= time + 1e-5f).ToArray())
            {
                invokes.Remove(call);
                if (call.owner.destroyed) continue;
                MethodInfo m = Method(call.owner.GetType(), call.method);
                if (m != null) Call(call.owner, m);
            }
            foreach (Coroutine co in coroutines.ToArray())
                if (!co.done && co.lastFrame < frameCount && time + 1e-5f >= co.resumeAt) Advance(co);
            coroutines.RemoveAll(co => co.done);

            foreach (var d in toDestroy.Where(d => d.at <= time + 1e-5f).ToArray())
            {
                toDestroy.Remove(d);
                DestroyNow(d.obj);
            }
            invokes.RemoveAll(i => i.owner.destroyed);

            if (pendingScene != null)
            {
                string next = pendingScene;
                pendingScene = null;
                LoadNow(next);
            }
        }

        internal static void LoadNow(string sceneName)
        {
            int index = Host.SceneIndex(sceneName);
            foreach (GameObject go in objects.Where(g => g.transform.parent is null && !g.keepOnLoad).ToArray()) DestroyNow(go);
            activeScene = new Scene(sceneName, index);
            int first = objects.Count;
            loading = true;
            try
            {
                Host.Build(sceneName);
            }
            finally
            {
                loading = false;
            }
            foreach (GameObject go in objects.Skip(first).ToArray())
                if (go.transform.parent is null) Awaken(go);
            Host.SceneLoaded?.Invoke(sceneName);
        }
    }
}
