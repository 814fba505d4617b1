// Stand-in for the Unity player's runtime: it keeps the scene's objects, sends the messages (Awake,
// OnEnable, Start, Update, OnDisable, OnDestroy), runs coroutines, Invoke, tweens and Rigidbody2D
// in a frame of fixed length, clones and destroys objects and loads the scenes that the player
// program registers. Written for this game; not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public static TextWriter Out = Console.Out;
        public static bool Verbose;
        public static bool QuitRequested;
        /// <summary>
        /// Each Frame moves the clock on by this fixed step, however much real time has passed; in
        /// Unity, deltaTime follows the real length of each frame.
        /// </summary>
        public static float FrameTime = 0.02f;
        public static string CurrentScene;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour target, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<(Object target, float due)> destroys = new List<(Object, float)>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly List<Component> pendingAwake = new List<Component>();
        static readonly List<Assembly> gameAssemblies = new List<Assembly>();
        static int buildingAsset, loadingScene;
        static string pendingScene;
        static bool initialized;

        /// <summary>Clears every object, scene and asset, for a new run.</summary>
        public static void Reset(params Assembly[] game)
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                go.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            scenes.Clear();
            assets.Clear();
            pendingAwake.Clear();
            gameAssemblies.Clear();
            gameAssemblies.AddRange(game);
            DG.Tweening.DOTween.Clear();
            buildingAsset = loadingScene = 0;
            pendingScene = CurrentScene = null;
            initialized = QuitRequested = false;
            Time.Reset();
            Input.Reset();
        }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>Builds an asset (a prefab) that Resources.Load finds under path, if one is given;
        /// its scripts get no messages, as in Unity.</summary>
        public static GameObject RegisterPrefab(string path, Func<GameObject> build)
        {
            buildingAsset++;
            try
            {
                GameObject go = build();
                if (path != null)
                {
                    assets[path] = go;
                }
                return go;
            }
            finally
            {
                buildingAsset--;
            }
        }

        internal static Object FindAsset(string path) => assets.TryGetValue(path, out Object o) ? o : null;

        public static void LoadFirstScene(string name)
        {
            DoLoadScene(name);
            if (!initialized)
            {
                initialized = true;
                // These methods run once, after the first scene has been built and its Awake and
                // OnEnable calls are done, whatever load type the attribute names; Unity runs
                // methods marked BeforeSceneLoad before the first scene loads.
                foreach (MethodInfo m in gameAssemblies.SelectMany(a => a.GetTypes())
                             .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                             .Where(m => m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute))))
                {
                    Call(() => m.Invoke(null, null));
                }
            }
        }

        public static IEnumerable<MethodInfo> FindMenuItems() =>
            gameAssemblies.SelectMany(a => a.GetTypes())
                .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .Where(m => m.IsDefined(typeof(UnityEditor.MenuItem)));

        internal static void LoadScene(string name) => pendingScene = name;

        static void DoLoadScene(string name)
        {
            foreach (GameObject root in Roots().Where(g => !g.keepOnLoad).ToList())
            {
                DestroyNow(root);
            }
            if (!scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded");
                return;
            }
            CurrentScene = name;
            loadingScene++;
            try
            {
                Call(build);
            }
            finally
            {
                loadingScene--;
            }
            FlushAwake();
        }

        public static IEnumerable<GameObject> Roots() => objects.Where(g => !g.destroyed && g.transform.parentField == null).ToList();

        public static void Frame()
        {
            Time.Advance(FrameTime);
            Input.BeginFrame();
            for (bool again = true; again;)
            {
                again = false;
                foreach (MonoBehaviour b in behaviours.ToList())
                {
                    if (!b.started && b.awoken && !b.destroyed && b.isActiveAndEnabled)
                    {
                        b.started = true;
                        again = true;
                        Send(b, "Start");
                    }
                }
            }
            // Only Start and Update are sent each frame; FixedUpdate, LateUpdate and OnGUI are
            // never sent here, unlike in Unity.
            foreach (MonoBehaviour b in behaviours.ToList())
            {
                if (b.started && !b.destroyed && b.isActiveAndEnabled)
                {
                    Send(b, "Update");
                }
            }
            RunCoroutines();
            foreach (var call in invokes.Where(i => i.due <= Time.time).ToList())
            {
                invokes.Remove(call);
                if (call.target)
                {
                    // An Invoke that names no parameterless method does nothing, because Send
                    // returns quietly when it finds no method; Unity logs an error saying the
                    // method couldn't be called.
                    Send(call.target, call.method);
                }
            }
            DG.Tweening.DOTween.Step(Time.deltaTime);
            // A Rigidbody2D only moves by its velocity, slowed by drag; there is no gravity,
            // collision, trigger or rotation here, unlike Unity's 2D physics, which also steps on
            // its own fixed timestep.
            foreach (Rigidbody2D body in FindAll(typeof(Rigidbody2D)))
            {
                body.velocity = (Vector3)body.velocity * (1 / (1 + body.drag * Time.deltaTime));
                body.transform.position += (Vector3)body.velocity * Time.deltaTime;
            }
            foreach (var due in destroys.Where(d => d.due <= Time.time).ToList())
            {
                destroys.Remove(due);
                DestroyNow(due.target);
            }
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                DoLoadScene(name);
            }
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
            for (int i = 0; i < frames && !QuitRequested; i++)
            {
                Frame();
            }
        }

        /// <summary>Runs an action as Unity runs a message: an exception is printed and play goes on.</summary>
        public static void Call(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Report(e);
            }
        }

        public static void Report(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null)
            {
                e = e.InnerException;
            }
            // The exception is printed as one line on Out, showing only the first stack frame
            // outside System, whereas Unity's console logs the whole stack trace.
            string[] frames = e.StackTrace?.Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("at ")).ToArray() ?? new string[0];
            string where = frames.FirstOrDefault(l => !l.StartsWith("at System.")) ?? frames.FirstOrDefault() ?? string.Empty;
            Out.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message + " " + where);
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo m))
            {
                for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 0);
                }
                methods[(type, name)] = m;
            }
            return m;
        }

        /// <summary>Sends a message by name, as Unity does, whatever its access level.</summary>
        public static void Send(Component target, string message)
        {
            MethodInfo m = FindMethod(target.GetType(), message);
            if (m == null)
            {
                return;
            }
            try
            {
                object result = m.Invoke(target, null);
                if (result is IEnumerator routine && target is MonoBehaviour mb)
                {
                    StartCoroutine(mb, routine);
                }
            }
            catch (Exception e)
            {
                Report(e);
            }
        }

        internal static void Register(GameObject go)
        {
            if (buildingAsset > 0)
            {
                go.isAsset = true;
            }
            else
            {
                objects.Add(go);
            }
        }

        internal static void ComponentAdded(Component c)
        {
            if (c.gameObject.isAsset || !(c is MonoBehaviour || c is Behaviour))
            {
                return;
            }
            if (c is MonoBehaviour mb)
            {
                behaviours.Add(mb);
            }
            if (c.gameObject.activeInHierarchy)
            {
                Wake(c);
            }
        }

        static void Wake(Component c)
        {
            if (loadingScene > 0)
            {
                pendingAwake.Add(c);
                return;
            }
            if (c is MonoBehaviour mb)
            {
                if (!mb.awoken)
                {
                    mb.awoken = true;
                    Send(mb, "Awake");
                }
                if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy)
                {
                    Send(mb, "OnEnable");
                }
            }
        }

        static void FlushAwake()
        {
            List<Component> list = pendingAwake.ToList();
            pendingAwake.Clear();
            foreach (Component c in list)
            {
                if (!c.destroyed && c.gameObject.activeInHierarchy && !(c is MonoBehaviour mb && mb.awoken))
                {
                    Wake(c);
                }
            }
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.activeSelfField == value)
            {
                return;
            }
            bool was = go.activeInHierarchy;
            go.activeSelfField = value;
            if (!go.isAsset && was != go.activeInHierarchy)
            {
                Propagate(go, value);
            }
        }

        internal static void HierarchyChanged(GameObject go, bool wasActive)
        {
            if (!go.isAsset && wasActive != go.activeInHierarchy)
            {
                Propagate(go, !wasActive);
            }
        }

        static void Propagate(GameObject go, bool active)
        {
            foreach (Component c in go.components.ToList())
            {
                if (c.destroyed)
                {
                    continue;
                }
                if (active)
                {
                    Wake(c);
                }
                else if (c is MonoBehaviour mb)
                {
                    StopCoroutines(mb);
                    if (mb.awoken && mb.enabled)
                    {
                        Send(mb, "OnDisable");
                    }
                }
            }
            foreach (Transform child in go.transform.children.ToList())
            {
                if (child.gameObject.activeSelfField)
                {
                    Propagate(child.gameObject, active);
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b is MonoBehaviour mb && mb.awoken && mb.gameObject.activeInHierarchy && !mb.gameObject.isAsset)
            {
                Send(mb, mb.enabled ? "OnEnable" : "OnDisable");
            }
        }

        internal static GameObject GameObjectOf(Object o) => o is GameObject go ? go : (o as Component)?.gameObject;

        internal static List<Object> FindAll(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in objects)
            {
                if (go.destroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                if (type == typeof(GameObject))
                {
                    found.Add(go);
                    continue;
                }
                found.AddRange(go.components.Where(c => !c.destroyed && type.IsInstanceOfType(c)));
            }
            return found;
        }

        // ------------------------------------------------------------------ coroutines and Invoke

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            c.lastStepFrame = Time.frameCount;
            c.resumeAt = 0;
            while (c.stack.Count > 0)
            {
                IEnumerator top = c.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Report(e);
                    moved = false;
                    c.stack.Clear();
                }
                if (c.done)
                {
                    return;
                }
                if (!moved)
                {
                    if (c.stack.Count > 0)
                    {
                        c.stack.Pop();
                    }
                    continue;
                }
                switch (top.Current)
                {
                    case IEnumerator nested:
                        c.stack.Push(nested);
                        continue;
                    case Coroutine other:
                        c.waitingFor = other;
                        return;
                    case WaitForSeconds wait:
                        c.resumeAt = Time.time + wait.seconds;
                        return;
                    // Any other yielded value, null or not, such as WaitForEndOfFrame, WaitUntil
                    // or a CustomYieldInstruction, resumes on the next frame here; Unity waits for
                    // whatever such an instruction describes.
                    default:
                        return;
                }
            }
            c.done = true;
            coroutines.Remove(c);
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.done || c.lastStepFrame >= Time.frameCount)
                {
                    continue;
                }
                if (!c.owner || !c.owner.gameObject.activeInHierarchy)
                {
                    Stop(c);
                    continue;
                }
                if (c.waitingFor != null)
                {
                    if (!c.waitingFor.done)
                    {
                        continue;
                    }
                    c.waitingFor = null;
                }
                if (Time.time + 1e-5f >= c.resumeAt)
                {
                    Step(c);
                }
            }
        }

        static void Stop(Coroutine c)
        {
            c.done = true;
            coroutines.Remove(c);
        }

        static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner == (object)owner).ToList())
            {
                Stop(c);
            }
        }

        internal static void Invoke(MonoBehaviour target, string method, float delay) => invokes.Add((target, method, Time.time + delay));

        // ------------------------------------------------------------------ destroy

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (obj is null || obj.destroyed)
            {
                return;
            }
            destroys.Add((obj, Time.time + delay));
        }

        static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                // Destroying a prefab asset is ignored here without a message; Unity also refuses
                // to destroy an asset, but it logs an error when asked to.
                if (go.isAsset)
                {
                    return;
                }
                if (go.activeInHierarchy)
                {
                    Propagate(go, false);
                }
                SendDestroy(go);
                go.transform.parentField?.children.Remove(go.transform);
                go.transform.parentField = null;
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    StopCoroutines(mb);
                    if (mb.awoken && mb.isActiveAndEnabled)
                    {
                        Send(mb, "OnDisable");
                    }
                    if (mb.awoken)
                    {
                        Send(mb, "OnDestroy");
                    }
                    behaviours.Remove(mb);
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else
            {
                // Any other object, such as a ScriptableObject, is only marked as destroyed and
                // gets no OnDestroy message; Unity does send OnDestroy to a ScriptableObject.
                obj.destroyed = true;
            }
        }

        static void SendDestroy(GameObject go)
        {
            foreach (Component c in go.components)
            {
                if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed)
                {
                    Send(mb, "OnDestroy");
                }
                c.destroyed = true;
                if (c is MonoBehaviour b)
                {
                    behaviours.Remove(b);
                }
            }
            go.destroyed = true;
            objects.Remove(go);
            foreach (Transform child in go.transform.children.ToList())
            {
                SendDestroy(child.gameObject);
            }
        }

        // ------------------------------------------------------------------ Instantiate

        internal static Object Clone(Object original)
        {
            if (original is null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = GameObjectOf(original);
            if (source == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<Object, Object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            loadingScene++;
            GameObject clone;
            try
            {
                clone = CloneTree(source, map);
                foreach (KeyValuePair<Object, Object> pair in map)
                {
                    if (pair.Key is Component)
                    {
                        CopyFields(pair.Key, pair.Value, map);
                    }
                }
                clone.name = source.name + "(Clone)";
            }
            finally
            {
                loadingScene--;
            }
            if (loadingScene == 0)
            {
                FlushAwake();
            }
            return map.TryGetValue(original, out Object result) ? result : clone;
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            // Only the name, tag and active state of the source object itself are copied to the
            // clone; Unity's Instantiate also keeps the object's layer.
            GameObject clone = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            clone.tag = source.tag;
            clone.activeSelfField = source.activeSelfField;
            map[source] = clone;
            map[source.transform] = clone.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform)
                {
                    continue;
                }
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                InitSerialized(copy);
                copy.gameObjectField = clone;
                clone.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childClone = CloneTree(child.gameObject, map);
                childClone.transform.parentField = clone.transform;
                clone.transform.children.Add(childClone.transform);
            }
            foreach (Component c in clone.components)
            {
                ComponentAdded(c);
            }
            return clone;
        }

        /// <summary>Copies the fields Unity serializes: public or [SerializeField], of serializable
        /// types; references into the cloned hierarchy are pointed at the clone.</summary>
        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
            {
                f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map));
            }
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && Serializable(f.FieldType, true))
                    {
                        yield return f;
                    }
                }
            }
        }

        static bool Serializable(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Quaternion) || t == typeof(Color))
            {
                return true;
            }
            if (t.IsArray)
            {
                return allowCollection && t.GetArrayRank() == 1 && Serializable(t.GetElementType(), false);
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return allowCollection && Serializable(t.GetGenericArguments()[0], false);
            }
            return !t.IsGenericType && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && t.Namespace != "System";
        }

        /// <summary>As Unity's serializer leaves them: no serialized string, list, array or
        /// [Serializable] object field is null; references to objects stay null.</summary>
        internal static void InitSerialized(object obj)
        {
            foreach (FieldInfo f in SerializedFields(obj.GetType()))
            {
                Type t = f.FieldType;
                if (f.GetValue(obj) != null || typeof(Object).IsAssignableFrom(t))
                {
                    continue;
                }
                object value = t == typeof(string) ? string.Empty
                    : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0)
                    : t.IsValueType ? null
                    : Activator.CreateInstance(t, true);
                if (value != null)
                {
                    f.SetValue(obj, value);
                    if (!(value is string) && !(value is System.Collections.IEnumerable))
                    {
                        InitSerialized(value);
                    }
                }
            }
        }

        static object CopyValue(object value, Type type, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case string _:
                    return value;
                case Array array:
                    Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        copy.SetValue(CopyValue(array.GetValue(i), copy.GetType().GetElementType(), map), i);
                    }
                    return copy;
                case IList list:
                    IList newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list)
                    {
                        newList.Add(CopyValue(item, null, map));
                    }
                    return newList;
            }
            if (value.GetType().IsValueType)
            {
                return value;
            }
            object plain = Activator.CreateInstance(value.GetType(), true);
            CopyFields(value, plain, map);
            return plain;
        }
    }
}
