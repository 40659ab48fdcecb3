// Plain stand-in for the Unity engine: StandIn, the player loop and the scene registry that the host and tests drive.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class StandIn
    {
        // Objects and components of the current scene, in creation order (entries that left are dropped after each frame).
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Camera> cameras = new List<Camera>();
        internal static readonly List<AudioSource> audioSources = new List<AudioSource>();

        internal static int sceneId = 1;
        internal static bool inFrame;
        internal static string activeSceneName = "DemoLevel";
        private static string pendingScene;

        // Exceptions that scripts' messages threw.
        public static int ExceptionCount { get; private set; }

        public static int FrameCount { get; private set; }

        public static void Reset()
        {
            LeaveScene();
            FrameCount = 0;
            ExceptionCount = 0;
            inFrame = false;
            pendingScene = null;
            activeSceneName = "DemoLevel";
            Input.ReleaseAll();
            Input.AdvanceFrame();
            Screen.ResetState();
            Application.ResetState();
            Cursor.visible = true;
            Shader.ResetCache();
        }

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n; i++) RunFrame();
        }

        public static void RunFrame()
        {
            inFrame = true;
            try
            {
                // (1) Awake, (2) Start: components made during these passes join them at once.
                for (int i = 0; i < behaviours.Count; i++)
                    AwakeIfReady(behaviours[i]);
                for (int i = 0; i < behaviours.Count; i++)
                {
                    MonoBehaviour b = behaviours[i];
                    if (b.awoken && !b.started && b.enabledField && Live(b))
                    {
                        b.started = true;
                        Call(b.startMessage);
                    }
                }
                // (3) Update, (4) LateUpdate: components made from here on first run next frame.
                int count = behaviours.Count;
                for (int i = 0; i < count; i++)
                {
                    MonoBehaviour b = behaviours[i];
                    if (b.updateMessage != null && b.started && b.enabledField && Live(b))
                        Call(b.updateMessage);
                }
                count = behaviours.Count;
                for (int i = 0; i < count; i++)
                {
                    MonoBehaviour b = behaviours[i];
                    if (b.lateUpdateMessage != null && b.started && b.enabledField && Live(b))
                        Call(b.lateUpdateMessage);
                }
                // (5) End of frame.
                FrameCount++;
                Input.AdvanceFrame();
                foreach (AudioSource a in audioSources)
                    if (a.gameObject.InScene) a.AdvanceFrame();
            }
            finally
            {
                inFrame = false;
            }
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadScene(name);
            }
            Compact();
        }

        public static void MakePrefab(GameObject go)
        {
            SetSceneId(go, -1);
            Compact();
        }

        private static void SetSceneId(GameObject go, int id)
        {
            go.sceneId = id;
            foreach (Transform child in go.transform.children)
                SetSceneId(child.gameObject, id);
        }

        // SceneManager.LoadScene: during a frame the load happens when the frame ends, as in Unity.
        internal static void RequestLoad(string name)
        {
            if (inFrame) pendingScene = name;
            else LoadScene(name);
        }

        private static void LoadScene(string name)
        {
            LeaveScene();
            activeSceneName = name;
        }

        // The current scene's objects are destroyed, as in Unity: they stop getting messages and
        // read as null, but their fields stay readable.
        private static void LeaveScene()
        {
            foreach (GameObject go in objects) go.destroyed = true;
            sceneId++;
            objects.Clear();
            components.Clear();
            behaviours.Clear();
            cameras.Clear();
            audioSources.Clear();
        }

        private static void Compact()
        {
            objects.RemoveAll(go => !go.InScene);
            components.RemoveAll(c => !c.IsAlive() || !c.gameObject.InScene);
            behaviours.RemoveAll(c => !c.IsAlive() || !c.gameObject.InScene);
            cameras.RemoveAll(c => !c.IsAlive() || !c.gameObject.InScene);
            audioSources.RemoveAll(c => !c.IsAlive() || !c.gameObject.InScene);
        }

        internal static void RegisterObject(GameObject go)
        {
            objects.Add(go);
        }

        internal static void RegisterComponent(Component c)
        {
            components.Add(c);
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null)
            {
                BindMessages(b);
                behaviours.Add(b);
            }
            Camera cam = c as Camera;
            if (cam != null) cameras.Add(cam);
            AudioSource audio = c as AudioSource;
            if (audio != null) audioSources.Add(audio);
        }

        private static bool Live(Component c)
        {
            return c.IsAlive() && c.gameObject.InScene && c.gameObject.activeInHierarchy;
        }

        internal static void AwakeIfReady(MonoBehaviour b)
        {
            if (b.awoken || !Live(b)) return;
            b.awoken = true;
            Call(b.awakeMessage);
        }

        // An object became active during a frame: its components that never woke get Awake now.
        internal static void AwakeHierarchy(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b != null) AwakeIfReady(b);
            }
            foreach (Transform child in go.transform.children.ToArray())
                AwakeHierarchy(child.gameObject);
        }

        private static void Call(Action message)
        {
            if (message == null) return;
            try
            {
                message();
            }
            catch (Exception e)
            {
                ExceptionCount++;
                Debug.Log(e);
            }
        }

        private static readonly Dictionary<Type, MethodInfo[]> messageCache = new Dictionary<Type, MethodInfo[]>();
        private static readonly string[] messageNames = { "Awake", "Start", "Update", "LateUpdate" };

        private static void BindMessages(MonoBehaviour b)
        {
            Type type = b.GetType();
            MethodInfo[] methods;
            if (!messageCache.TryGetValue(type, out methods))
            {
                methods = new MethodInfo[messageNames.Length];
                for (int i = 0; i < messageNames.Length; i++)
                    methods[i] = FindMessage(type, messageNames[i]);
                messageCache[type] = methods;
            }
            b.awakeMessage = Bind(b, methods[0]);
            b.startMessage = Bind(b, methods[1]);
            b.updateMessage = Bind(b, methods[2]);
            b.lateUpdateMessage = Bind(b, methods[3]);
        }

        private static MethodInfo FindMessage(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic
                    | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                // A method with a message name whose return type is not void, such as an
                // IEnumerator Start, is dropped here and never called; Unity runs an IEnumerator
                // Start as a coroutine. Because the search stops at the first type up the chain
                // that declares the name, such a method also hides a void one in a base class.
                if (m != null) return m.ReturnType == typeof(void) ? m : null;
            }
            return null;
        }

        private static Action Bind(MonoBehaviour b, MethodInfo m)
        {
            return m == null ? null : (Action)Delegate.CreateDelegate(typeof(Action), b, m);
        }

        // FindObjectsOfType: components (or GameObjects) on active objects of the current scene.
        internal static List<Object> FindAll(Type type)
        {
            List<Object> found = new List<Object>();
            if (type == typeof(GameObject))
            {
                foreach (GameObject go in objects)
                    if (go.InScene && go.activeInHierarchy) found.Add(go);
                return found;
            }
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && c.IsAlive() && c.gameObject.InScene && c.gameObject.activeInHierarchy)
                    found.Add(c);
            return found;
        }

        /// <summary>
        /// The first enabled, live camera in registration order counts as the main one whatever its
        /// tag, unlike Unity's Camera.main, which only picks a camera tagged MainCamera.
        /// </summary>
        internal static Camera MainCamera()
        {
            foreach (Camera c in cameras)
                if (c.enabled && Live(c)) return c;
            return null;
        }
    }
}
