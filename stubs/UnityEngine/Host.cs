// Stand-in for the Unity engine's player loop: it keeps the scene's objects, sends the lifecycle
// and frame messages, runs Invoke, coroutines, physics and end-of-frame destruction on simulated
// time, and holds the input of one frame. The example and the tests drive it through Frame().
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Time advances only when Host.Frame runs: by 1/60 s of real time and by 1/60 s times
    /// timeScale of game time. Host keeps the registered GameObjects and Components in static lists
    /// and rebuilds the per-type list of active components lazily, whenever a version counter has
    /// moved. A frame first swaps in the input queued since the last frame and runs the queued
    /// service answers. It then runs Start, as many FixedUpdate and physics steps as the
    /// accumulated scaled time allows, Update, animator ticks, due Invokes, coroutine steps, and
    /// the scroll and visibility checks. Due destroys come last, and Reset clears all of this
    /// static state for a new scene.
    /// </summary>
    public static class Time
    {
        public const float frameStep = 1f / 60f;
        internal static bool inFixedStep;
        static float scale = 1f;

        public static float timeScale
        {
            get { return scale; }
            set { scale = Math.Max(0f, value); }
        }

        public static float fixedDeltaTime = 0.02f;
        /// <summary>
        /// Unlike Unity, where Time.time read inside FixedUpdate returns fixedTime, this value
        /// keeps the frame's time during the fixed steps.
        /// </summary>
        public static float time { get; internal set; }
        public static float fixedTime { get; internal set; }
        /// <summary>
        /// Grows by frameStep each frame, not by wall-clock time as in Unity.
        /// </summary>
        public static float realtimeSinceStartup { get; internal set; }

        /// <summary>
        /// Outside fixed steps this is always 1/60 s times timeScale, not the measured frame time
        /// that Unity gives.
        /// </summary>
        public static float deltaTime
        {
            get { return inFixedStep ? fixedDeltaTime : frameStep * scale; }
        }

        public static float unscaledDeltaTime
        {
            get { return frameStep; }
        }
    }

    public static class Host
    {
        class Pending
        {
            public MonoBehaviour owner;
            public string method;
            public Object target;
            public float due;
        }

        static List<GameObject> objects = new List<GameObject>();
        static List<Component> components = new List<Component>();
        static List<Pending> invokes = new List<Pending>();
        static List<Pending> destroys = new List<Pending>();
        static List<Coroutine> coroutines = new List<Coroutine>();
        static List<Action> nextFrame = new List<Action>();
        static Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static double fixedAccumulator;

        internal static HashSet<string> buttonsDown = new HashSet<string>();
        internal static HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        internal static List<Touch> touches = new List<Touch>();
        static HashSet<string> nextButtons = new HashSet<string>();
        static HashSet<KeyCode> nextKeys = new HashSet<KeyCode>();
        static List<Touch> nextTouches = new List<Touch>();

        /// <summary>Set by Application.Quit: the host's loop ends.</summary>
        public static bool QuitRequested;

        /// <summary>Exceptions thrown by the game's messages; each is also logged, as Unity does.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        // ---- registry ----

        // What is active is worked out again only after something was added, destroyed, switched
        // on or off, or moved to an active or inactive parent.
        static int version, cachedVersion = -1;
        static Dictionary<Type, IList> live = new Dictionary<Type, IList>();

        internal static void Changed() { version++; }
        internal static void Register(GameObject go) { objects.Add(go); version++; }
        internal static void Register(Component c) { components.Add(c); version++; }

        internal static IEnumerable<GameObject> ActiveObjects()
        {
            return objects.Where(go => go.activeInHierarchy).ToList();
        }

        internal static IEnumerable<Object> FindActive(Type type)
        {
            return Live<Component>().Where(type.IsInstanceOfType);
        }

        internal static List<T> Live<T>() where T : Component
        {
            if (cachedVersion != version)
            {
                live.Clear();
                cachedVersion = version;
            }
            IList list;
            if (!live.TryGetValue(typeof(T), out list))
            {
                list = components.OfType<T>().Where(c => !c.destroyed && c.gameObject.activeInHierarchy).ToList();
                live[typeof(T)] = list;
            }
            return (List<T>)list;
        }

        /// <summary>Drops every object at once, sending nothing, and clears time, input and pending work, for a new scene.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects)
                go.destroyed = true;
            foreach (Component c in components)
                c.destroyed = true;
            objects.Clear();
            components.Clear();
            invokes.Clear();
            destroys.Clear();
            coroutines.Clear();
            nextFrame.Clear();
            Physics2D.Reset();
            Camera.current = null;
            nextButtons.Clear();
            nextKeys.Clear();
            nextTouches.Clear();
            buttonsDown.Clear();
            keysUp.Clear();
            touches.Clear();
            Time.timeScale = 1f;
            Time.time = Time.fixedTime = 0f;
            fixedAccumulator = 0;
            QuitRequested = false;
            Errors.Clear();
            version++;
        }

        // ---- messages ----

        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (!methods.TryGetValue(key, out MethodInfo found))
            {
                for (Type t = type; t != null && found == null; t = t.BaseType)
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount);
                methods[key] = found;
            }
            return found;
        }

        internal static void Send(Object target, string name, params object[] args)
        {
            MethodInfo m = FindMethod(target.GetType(), name, args.Length);
            if (m == null)
                return;
            try
            {
                m.Invoke(target, args.Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Errors.Add(e.InnerException);
                Console.WriteLine("Exception in " + target.GetType().Name + "." + name + ": " + e.InnerException);
            }
        }

        internal static void SendToObject(GameObject go, string name, params object[] args)
        {
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                if (mb.isActiveAndEnabled || name.StartsWith("OnTrigger") || name.StartsWith("OnCollision"))
                    Send(mb, name, args);
        }

        /// <summary>Sends OnApplicationPause to every active script, as going to or coming from the background does.</summary>
        public static void ApplicationPause(bool paused)
        {
            foreach (MonoBehaviour mb in Live<MonoBehaviour>())
                Send(mb, "OnApplicationPause", paused);
        }

        // ---- lifecycle ----

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            version++;
            if (nowActive)
            {
                foreach (GameObject g in go.Tree(false).ToList())
                    foreach (Component c in g.components.ToList())
                        if (g.activeInHierarchy && !c.destroyed)
                            c.Activate();
            }
            else
            {
                foreach (GameObject g in Subtree(go))
                    foreach (Component c in g.components.ToList())
                        c.Deactivate();
            }
        }

        // Every object below go whose own active flags are set: those that were active with it.
        static List<GameObject> Subtree(GameObject go)
        {
            var list = new List<GameObject> { go };
            foreach (Transform child in go.transform.children.ToList())
                if (child.gameObject.activeSelf)
                    list.AddRange(Subtree(child.gameObject));
            return list;
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            destroys.Add(new Pending { target = obj, due = Time.time + delay });
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            version++;
            GameObject go = obj as GameObject;
            if (go == null)
            {
                Component c = (Component)obj;
                if (c.gameObject.activeInHierarchy)
                    c.Deactivate();
                if (c is MonoBehaviour mb && mb.awoken)
                    Send(mb, "OnDestroy");
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                CancelInvokes(c as MonoBehaviour, null);
                return;
            }
            if (go.activeInHierarchy)
                ActivationChanged(go, false);
            List<GameObject> tree = go.Tree(true).ToList();
            foreach (GameObject g in tree)
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
                    if (mb.awoken)
                        Send(mb, "OnDestroy");
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.components)
                {
                    c.destroyed = true;
                    if (c is MonoBehaviour mb)
                        CancelInvokes(mb, null);
                }
                g.destroyed = true;
            }
            if (go.transform.parent != null)
                go.transform.parent.children.Remove(go.transform);
            objects.RemoveAll(g => g.destroyed);
            components.RemoveAll(c => c.destroyed);
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, null, map);
            if (position.HasValue)
            {
                copy.transform.localPosition = position.Value;
                copy.transform.localRotation = rotation.Value;
            }
            else
            {
                copy.transform.localPosition = source.transform.position;
            }
            copy.name = source.name + "(Clone)";
            foreach (Component c in map.Values.OfType<Component>().ToList())
                Remap(c, map);
            copy.SetActive(source.activeSelf);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            go.SetActiveQuietly(parent != null && source.activeSelf);
            go.tag = source.tag;
            go.layer = source.layer;
            Transform t = go.transform;
            t.localPosition = source.transform.localPosition;
            t.localRotation = source.transform.localRotation;
            t.localScale = source.transform.localScale;
            if (t is RectTransform rt)
                rt.sizeDelta = ((RectTransform)source.transform).sizeDelta;
            if (parent != null)
                t.SetParent(parent, false);
            map[source] = go;
            map[source.transform] = t;
            foreach (Component c in source.components)
            {
                if (c is Transform)
                    continue;
                Component cc = c.CloneFor(go);
                go.components.Add(cc);
                Register(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children.ToList())
                CloneTree(child.gameObject, t, map);
            return go;
        }

        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (Type type = c.GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(c);
                    if (value is Object o && map.TryGetValue(o, out Object mapped))
                        f.SetValue(c, mapped);
                    else if (value is Object[] array && array.Any(e => !ReferenceEquals(e, null) && map.ContainsKey(e)))
                    {
                        Object[] copy = (Object[])array.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (!ReferenceEquals(copy[i], null) && map.TryGetValue(copy[i], out Object m))
                                copy[i] = m;
                        f.SetValue(c, copy);
                    }
                }
            }
        }

        // ---- Invoke and coroutines ----

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add(new Pending { owner = owner, method = method, due = Time.time + delay });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(p => ReferenceEquals(p.owner, owner) && (method == null || p.method == method));
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, string name, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, methodName = name, routine = routine };
            // On an inactive object the routine is neither stepped nor kept, and nothing is
            // logged, where Unity logs an error.
            if (owner.gameObject.activeInHierarchy && Step(co))
                coroutines.Add(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string name)
        {
            coroutines.RemoveAll(co => ReferenceEquals(co.owner, owner) && (name == null || co.methodName == name));
        }

        /// <summary>
        /// Only MoveNext is called and Current is never read, so each kept routine resumes once per
        /// frame whatever it yielded; Unity waits on the values it yields, such as WaitForSeconds
        /// or a nested coroutine.
        /// </summary>
        static bool Step(Coroutine co)
        {
            try
            {
                return co.routine.MoveNext();
            }
            catch (Exception e)
            {
                Errors.Add(e);
                Console.WriteLine("Exception in coroutine " + co.methodName + ": " + e);
                return false;
            }
        }

        /// <summary>Runs an answer of a stand-in service at the start of the next frame.</summary>
        internal static void NextFrame(Action action)
        {
            nextFrame.Add(action);
        }

        // ---- input, held for one frame ----

        public static void Press(string button) { nextButtons.Add(button); }
        public static void KeyUp(KeyCode key) { nextKeys.Add(key); }

        /// <summary>A touch that begins at screen x on the next frame; only a mobile platform gets touches.</summary>
        public static void Touch(float x)
        {
            if (Application.isMobilePlatform)
                nextTouches.Add(new Touch { position = new Vector2(x, 0.5f * Screen.height), phase = TouchPhase.Began });
        }

        // ---- the frame ----

        static void RunStarts()
        {
            foreach (MonoBehaviour mb in Live<MonoBehaviour>())
            {
                if (!mb.started && mb.awoken && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
            }
        }

        static void SendAll(string message)
        {
            foreach (MonoBehaviour mb in Live<MonoBehaviour>())
                if (mb.started && mb.isActiveAndEnabled)
                    Send(mb, message);
        }

        /// <summary>Runs one frame of 1/60 s (scaled by Time.timeScale).</summary>
        public static void Frame()
        {
            buttonsDown = nextButtons; nextButtons = new HashSet<string>();
            keysUp = nextKeys; nextKeys = new HashSet<KeyCode>();
            touches = nextTouches; nextTouches = new List<Touch>();

            Time.realtimeSinceStartup += Time.frameStep;
            Time.time += Time.deltaTime;

            List<Action> answers = nextFrame;
            nextFrame = new List<Action>();
            foreach (Action answer in answers)
                answer();
            RunStarts();
            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.fixedTime += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                SendAll("FixedUpdate");
                Physics2D.Step(Time.fixedDeltaTime);
                Time.inFixedStep = false;
            }
            RunStarts();
            // No LateUpdate is sent after Update, unlike Unity's frame.
            SendAll("Update");
            foreach (Animator a in Live<Animator>())
                if (a.enabled)
                    a.Tick();

            foreach (Pending p in invokes.Where(p => p.due <= Time.time + 1e-5f).OrderBy(p => p.due).ToList())
            {
                if (!invokes.Remove(p) || p.owner.destroyed)
                    continue;
                Send(p.owner, p.method);
            }
            foreach (Coroutine co in coroutines.ToList())
                if (coroutines.Contains(co) && !Step(co))
                    coroutines.Remove(co);

            foreach (UI.ScrollRect s in Live<UI.ScrollRect>())
                if (s.enabled)
                    s.CheckMoved();
            Renderer.CheckVisibility();

            foreach (Pending p in destroys.Where(p => p.due <= Time.time + 1e-5f).ToList())
            {
                destroys.Remove(p);
                DestroyNow(p.target);
            }
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count && !QuitRequested; i++)
                Frame();
        }
    }
}
