// Stands in for the engine's player loop: the host side that steps frames, loads scenes, feeds input and physics messages.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>What the engine's player does, for the example program and the tests: frames, scenes, input, messages, log.</summary>
    public static class EngineHost
    {
        /// <summary>Restores the lifecycle when disposed.</summary>
        private sealed class LifecycleDeferral : IDisposable
        {
            private bool m_disposed;

            public void Dispose()
            {
                if (!m_disposed)
                {
                    m_disposed = true;
                    s_deferDepth--;
                }
            }
        }

        /// <summary>A destroy waiting for its time.</summary>
        private struct ScheduledDestroy
        {
            public Object m_target;
            public float m_dueTime;
        }

        private const float k_defaultFrameDeltaTime = 1f / 60f;

        private static readonly List<GameObject> s_objects = new List<GameObject>();
        private static readonly List<ScheduledDestroy> s_destroys = new List<ScheduledDestroy>();
        private static readonly Dictionary<string, Action> s_sceneBuilders = new Dictionary<string, Action>();
        private static readonly List<string> s_sceneNames = new List<string>();
        private static readonly List<AsyncOperation> s_asyncLoads = new List<AsyncOperation>();
        private static readonly Dictionary<string, Type> s_typesByName = new Dictionary<string, Type>();
        private static int s_deferDepth;
        private static bool s_inFrame;
        private static bool s_loadingLevel;
        private static string s_pendingLevelName;
        private static int s_pendingLevelIndex;
        private static AsyncOperation s_activatingLoad;

        /// <summary>Every log line (with its level prefix) since the last Reset.</summary>
        public static readonly List<string> Log = new List<string>();

        /// <summary>Raised for every log line (with its level prefix).</summary>
        public static event Action<string> LogMessage;

        /// <summary>Links opened by Application.OpenURL since the last Reset.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();

        /// <summary>True once Application.Quit has been called.</summary>
        public static bool QuitRequested { get; private set; }

        /// <summary>Unscaled seconds of a frame run by Step (default 1/60).</summary>
        public static float FrameDeltaTime { get; set; } = k_defaultFrameDeltaTime;

        /// <summary>Number of Debug.DrawLine/DrawRay calls since the last Reset.</summary>
        public static int DebugLinesDrawn { get; private set; }

        /// <summary>Writes the log to the console as well (default true).</summary>
        public static bool EchoLogToConsole { get; set; } = true;

        internal static string LoadedLevelName { get; private set; } = "";

        internal static int LoadedLevelIndex { get; private set; } = -1;

        internal static bool IsLoadingLevel
        {
            get { return s_asyncLoads.Count > 0 || s_activatingLoad != null; }
        }

        internal static bool IsLifecycleDeferred
        {
            get { return s_deferDepth > 0; }
        }

        /// <summary>Destroys everything, puts time back to 0 and clears scenes, input, log and every engine state.</summary>
        public static void Reset()
        {
            foreach (GameObject root in Roots())
            {
                Object.DestroyNow(root);
            }
            s_objects.Clear();
            s_destroys.Clear();
            s_sceneBuilders.Clear();
            s_sceneNames.Clear();
            s_asyncLoads.Clear();
            s_deferDepth = 0;
            s_inFrame = false;
            s_loadingLevel = false;
            s_pendingLevelName = null;
            s_activatingLoad = null;
            LoadedLevelName = "";
            LoadedLevelIndex = -1;
            QuitRequested = false;
            FrameDeltaTime = k_defaultFrameDeltaTime;
            DebugLinesDrawn = 0;
            Log.Clear();
            OpenedUrls.Clear();
            MonoBehaviour.ResetAll();
            Time.Reset();
            Input.Reset();
            Resources.Reset();
        }

        /// <summary>Runs frames of FrameDeltaTime seconds each.</summary>
        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                Frame(FrameDeltaTime);
            }
        }

        /// <summary>Runs frames of FrameDeltaTime until the given unscaled seconds have passed.</summary>
        public static void StepSeconds(float seconds)
        {
            float end = Time.realtimeSinceStartup + seconds - 1e-4f;
            while (Time.realtimeSinceStartup < end)
            {
                Frame(FrameDeltaTime);
            }
        }

        /// <summary>Runs one frame of dt unscaled seconds: Starts, FixedUpdate, Update, Invokes, coroutines, agents, LateUpdate, OnGUI, end of frame, destroys, level loads.</summary>
        public static void Frame(float dt)
        {
            if (s_inFrame)
            {
                throw new InvalidOperationException("EngineHost.Frame can't run inside a frame.");
            }
            s_inFrame = true;
            try
            {
                Time.BeginFrame(dt);
                Input.BeginFrame();
                AdvanceAsyncLoads();
                foreach (MonoBehaviour behaviour in ActiveBehaviours())
                {
                    behaviour.EnsureStarted();
                }
                while (Time.NextFixedStep())
                {
                    RunPhase("FixedUpdate");
                }
                RunPhase("Update");
                MonoBehaviour.RunDueInvokes();
                MonoBehaviour.RunCoroutines(false);
                MoveAgents();
                RunPhase("LateUpdate");
                Event.current.type = EventType.Layout;
                RunPhase("OnGUI");
                Event.current.type = EventType.Repaint;
                RunPhase("OnGUI");
                MonoBehaviour.RunCoroutines(true);
                RunDueDestroys();
            }
            finally
            {
                s_inFrame = false;
            }
            if (s_activatingLoad != null)
            {
                AsyncOperation load = s_activatingLoad;
                s_activatingLoad = null;
                LoadLevelNow(load.m_levelName, load.m_levelIndex);
                load.MarkDone();
            }
            RunPendingLevel();
        }

        /// <summary>Registers the builder of a scene: it creates the scene's objects when the level loads (index = registration order).</summary>
        public static void RegisterScene(string name, Action builder)
        {
            if (!s_sceneNames.Contains(name))
            {
                s_sceneNames.Add(name);
            }
            s_sceneBuilders[name] = builder;
        }

        /// <summary>Runs the builder as scene content: Awake/OnEnable of what it creates run after it returns.</summary>
        public static void BuildScene(Action builder)
        {
            using (DeferLifecycle())
            {
                try
                {
                    builder();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            foreach (GameObject root in Roots())
            {
                root.WakeHierarchy();
            }
        }

        /// <summary>A prefab asset: a GameObject outside the scene (never active, updated, found or unloaded) to Instantiate; build adds its parts, woken only in clones.</summary>
        public static GameObject CreatePrefab(string name, Action<GameObject> build = null)
        {
            GameObject prefab = new GameObject(name);
            prefab.m_isPrefab = true;
            prefab.m_keepOnLoad = true;
            if (build != null)
            {
                using (DeferLifecycle())
                {
                    build(prefab);
                }
                foreach (GameObject root in Roots())
                {
                    root.WakeHierarchy();
                }
            }
            return prefab;
        }

        /// <summary>An engine asset (such as a prefab from CreatePrefab) that Resources.Load and LoadAll find at path, as the project's Resources folder would hold it.</summary>
        public static void AddResource(string path, Object asset)
        {
            Resources.Add(path, asset);
        }

        /// <summary>Sets an axis value (-1..1) read by Input.GetAxis from the next frame.</summary>
        public static void SetAxis(string name, float value)
        {
            Input.SetAxis(name, value);
        }

        /// <summary>Holds or releases a virtual button from the next frame.</summary>
        public static void SetButton(string name, bool held)
        {
            Input.SetButton(name, held);
        }

        /// <summary>Holds or releases a key from the next frame.</summary>
        public static void SetKey(KeyCode key, bool held)
        {
            Input.SetKey(key, held);
        }

        /// <summary>Holds or releases a mouse button (0 left, 1 right, 2 middle) from the next frame.</summary>
        public static void SetMouseButton(int button, bool held)
        {
            Input.SetMouseButton(button, held);
        }

        /// <summary>The mouse position in pixels from the next frame.</summary>
        public static Vector3 MousePosition
        {
            get { return Input.mousePosition; }
            set { Input.SetMousePosition(value); }
        }

        /// <summary>The names Input.GetJoystickNames returns (pads plugged in).</summary>
        public static void SetJoystickNames(params string[] names)
        {
            Input.SetJoystickNames(names);
        }

        /// <summary>Sends OnCollisionEnter(Collision with other) to target's scripts.</summary>
        public static void SendCollisionEnter(GameObject target, GameObject other)
        {
            target.Deliver("OnCollisionEnter", new Collision(target, other), true);
        }

        /// <summary>Sends OnCollisionStay(Collision with other) to target's scripts.</summary>
        public static void SendCollisionStay(GameObject target, GameObject other)
        {
            target.Deliver("OnCollisionStay", new Collision(target, other), true);
        }

        /// <summary>Sends OnCollisionExit(Collision with other) to target's scripts.</summary>
        public static void SendCollisionExit(GameObject target, GameObject other)
        {
            target.Deliver("OnCollisionExit", new Collision(target, other), true);
        }

        /// <summary>Sends OnTriggerEnter(other) to target's scripts.</summary>
        public static void SendTriggerEnter(GameObject target, Collider other)
        {
            target.Deliver("OnTriggerEnter", other, true);
        }

        /// <summary>Sends OnTriggerStay(other) to target's scripts.</summary>
        public static void SendTriggerStay(GameObject target, Collider other)
        {
            target.Deliver("OnTriggerStay", other, true);
        }

        /// <summary>Sends OnTriggerExit(other) to target's scripts.</summary>
        public static void SendTriggerExit(GameObject target, Collider other)
        {
            target.Deliver("OnTriggerExit", other, true);
        }

        /// <summary>Sends OnMouseDown to target's scripts.</summary>
        public static void SendMouseDown(GameObject target)
        {
            target.Deliver("OnMouseDown", null, false);
        }

        /// <summary>Sends OnMouseUp to target's scripts.</summary>
        public static void SendMouseUp(GameObject target)
        {
            target.Deliver("OnMouseUp", null, false);
        }

        /// <summary>Sends OnMouseEnter to target's scripts.</summary>
        public static void SendMouseEnter(GameObject target)
        {
            target.Deliver("OnMouseEnter", null, false);
        }

        /// <summary>Sends OnMouseExit to target's scripts.</summary>
        public static void SendMouseExit(GameObject target)
        {
            target.Deliver("OnMouseExit", null, false);
        }

        /// <summary>Sends OnMouseOver to target's scripts.</summary>
        public static void SendMouseOver(GameObject target)
        {
            target.Deliver("OnMouseOver", null, false);
        }

        /// <summary>Sends a message (e.g. OnApplicationFocus, OnApplicationPause) to every script of every active object.</summary>
        public static void SendToAll(string methodName, object value = null)
        {
            foreach (GameObject go in s_objects.ToArray())
            {
                if (!go.m_destroyed)
                {
                    go.Deliver(methodName, value, value != null);
                }
            }
        }

        internal static void WriteLog(string line)
        {
            Log.Add(line);
            if (EchoLogToConsole)
            {
                Console.WriteLine(line);
            }
            Action<string> handler = LogMessage;
            if (handler != null)
            {
                handler(line);
            }
        }

        internal static void CountDebugLine()
        {
            DebugLinesDrawn++;
        }

        internal static IDisposable DeferLifecycle()
        {
            s_deferDepth++;
            return new LifecycleDeferral();
        }

        internal static void Register(GameObject go)
        {
            s_objects.Add(go);
        }

        internal static void Unregister(GameObject go)
        {
            s_objects.Remove(go);
        }

        /// <summary>Every live GameObject, in creation order.</summary>
        internal static List<GameObject> AllObjects()
        {
            return s_objects;
        }

        /// <summary>The GameObjects without a parent.</summary>
        internal static List<GameObject> Roots()
        {
            return s_objects.FindAll(go => go.transform.parent == null);
        }

        /// <summary>Active GameObjects of the type, or the components of the type on active GameObjects.</summary>
        internal static List<Object> FindObjects(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in s_objects)
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    found.Add(go);
                }
                foreach (Component component in go.ComponentList)
                {
                    if (type.IsInstanceOfType(component))
                    {
                        found.Add(component);
                    }
                }
            }
            return found;
        }

        internal static Type FindType(string className)
        {
            Type type;
            if (s_typesByName.TryGetValue(className, out type))
            {
                return type;
            }
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = assembly.GetType(className);
                if (type != null && typeof(Object).IsAssignableFrom(type))
                {
                    break;
                }
                type = null;
            }
            s_typesByName[className] = type;
            return type;
        }

        internal static void ScheduleDestroy(Object target, float dueTime)
        {
            s_destroys.Add(new ScheduledDestroy { m_target = target, m_dueTime = dueTime });
        }

        internal static void KeepOnLoad(GameObject root)
        {
            root.m_keepOnLoad = true;
        }

        internal static int SceneIndex(string name)
        {
            return s_sceneNames.IndexOf(name);
        }

        internal static string SceneName(int index)
        {
            return index >= 0 && index < s_sceneNames.Count ? s_sceneNames[index] : null;
        }

        internal static void RequestLevel(string name, int index)
        {
            s_pendingLevelName = name;
            s_pendingLevelIndex = index;
            if (!s_inFrame && !s_loadingLevel)
            {
                RunPendingLevel();
            }
        }

        internal static AsyncOperation StartAsyncLoad(AsyncOperation load)
        {
            s_asyncLoads.Add(load);
            return load;
        }

        internal static void RequestQuit()
        {
            if (!QuitRequested)
            {
                QuitRequested = true;
                SendToAll("OnApplicationQuit");
            }
        }

        private static List<MonoBehaviour> ActiveBehaviours()
        {
            List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
            foreach (GameObject go in s_objects)
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component component in go.ComponentList)
                {
                    MonoBehaviour behaviour = component as MonoBehaviour;
                    if (behaviour != null && behaviour.IsOn)
                    {
                        behaviours.Add(behaviour);
                    }
                }
            }
            return behaviours;
        }

        private static void RunPhase(string methodName)
        {
            foreach (MonoBehaviour behaviour in ActiveBehaviours())
            {
                behaviour.RunFrameMessage(methodName);
            }
        }

        private static void MoveAgents()
        {
            foreach (Object agent in FindObjects(typeof(NavMeshAgent)))
            {
                ((NavMeshAgent)agent).Move(Time.deltaTime);
            }
        }

        private static void AdvanceAsyncLoads()
        {
            if (s_activatingLoad != null || s_asyncLoads.Count == 0)
            {
                return;
            }
            AsyncOperation load = s_asyncLoads[0];
            if (load.Advance())
            {
                s_asyncLoads.RemoveAt(0);
                s_activatingLoad = load;
            }
        }

        private static void RunDueDestroys()
        {
            ScheduledDestroy[] destroys = s_destroys.ToArray();
            s_destroys.RemoveAll(d => d.m_dueTime <= Time.time);
            foreach (ScheduledDestroy destroy in destroys)
            {
                if (destroy.m_dueTime <= Time.time)
                {
                    Object.DestroyNow(destroy.m_target);
                }
            }
        }

        private static void RunPendingLevel()
        {
            while (s_pendingLevelName != null && !s_loadingLevel)
            {
                string name = s_pendingLevelName;
                s_pendingLevelName = null;
                LoadLevelNow(name, s_pendingLevelIndex);
            }
        }

        /// <summary>Destroys every root not kept, runs the scene's builder (if registered), then sends OnLevelWasLoaded.</summary>
        private static void LoadLevelNow(string name, int index)
        {
            s_loadingLevel = true;
            try
            {
                foreach (GameObject root in Roots())
                {
                    if (!root.m_keepOnLoad)
                    {
                        Object.DestroyNow(root);
                    }
                }
                s_destroys.RemoveAll(d => Object.IsNull(d.m_target));
                LoadedLevelName = name;
                LoadedLevelIndex = index;
                Time.MarkLevelLoaded();
                Action builder;
                if (s_sceneBuilders.TryGetValue(name, out builder))
                {
                    BuildScene(builder);
                }
                SendToAll("OnLevelWasLoaded", index);
            }
            finally
            {
                s_loadingLevel = false;
            }
        }
    }
}
