// Stand-in of the Unity engine (UnityEngine.Time, Input, Camera, Debug, Application, SceneManagement): plain behaviour for running the game's scripts under .NET.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        static double s_Time, s_Unscaled;   // summed in double so that frames of 0.02 s add up exactly enough
        public static float time => (float)s_Time;
        public static float deltaTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float unscaledTime => (float)s_Unscaled;
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            s_Unscaled += dt;
            // Each frame overwrites fixedDeltaTime with the scaled frame step, so a frame of 0.05
            // s at timeScale 1 makes it 0.05; in Unity, fixedDeltaTime stays at the interval it is
            // set to (0.02 by default).
            deltaTime = fixedDeltaTime = dt * timeScale;
            s_Time += deltaTime;
        }

        internal static void Reset() { s_Time = s_Unscaled = 0; deltaTime = unscaledDeltaTime = 0f; fixedDeltaTime = 0.02f; timeScale = 1f; frameCount = 0; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_Down = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_NextDown = new HashSet<KeyCode>(), s_NextUp = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }
        public static bool GetKey(KeyCode key) => s_Held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_Down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => s_Up.Contains(key);
        public static bool anyKey => s_Held.Count > 0;
        public static bool anyKeyDown => s_Down.Count > 0;
        public static bool GetMouseButton(int button) => GetKey(Mouse(button));
        public static bool GetMouseButtonDown(int button) => GetKeyDown(Mouse(button));
        public static bool GetMouseButtonUp(int button) => GetKeyUp(Mouse(button));
        static KeyCode Mouse(int button) => button == 0 ? KeyCode.Mouse0 : button == 1 ? KeyCode.Mouse1 : KeyCode.Mouse2;

        public static float GetAxisRaw(string axis)
        {
            bool Any(params KeyCode[] keys) => keys.Any(GetKey);
            switch (axis)
            {
                case "Horizontal": return (Any(KeyCode.D, KeyCode.RightArrow) ? 1f : 0f) - (Any(KeyCode.A, KeyCode.LeftArrow) ? 1f : 0f);
                case "Vertical": return (Any(KeyCode.W, KeyCode.UpArrow) ? 1f : 0f) - (Any(KeyCode.S, KeyCode.DownArrow) ? 1f : 0f);
                default: return 0f;
            }
        }
        /// <summary>
        /// Gives the raw -1, 0 or 1 with no easing, unlike Unity, whose GetAxis glides toward the
        /// key's value over several frames.
        /// </summary>
        public static float GetAxis(string axis) => GetAxisRaw(axis);

        internal static void Press(KeyCode k) { if (s_Held.Add(k)) s_NextDown.Add(k); }
        internal static void Release(KeyCode k) { if (s_Held.Remove(k)) s_NextUp.Add(k); }
        internal static void BeginFrame()
        {
            s_Down.Clear(); s_Down.UnionWith(s_NextDown); s_NextDown.Clear();
            s_Up.Clear(); s_Up.UnionWith(s_NextUp); s_NextUp.Clear();
        }
        internal static void Reset() { s_Held.Clear(); s_Down.Clear(); s_Up.Clear(); s_NextDown.Clear(); s_NextUp.Clear(); mousePosition = Vector3.zero; }
    }

    public sealed class Camera : Behaviour
    {
        [field: SerializeField] public float orthographicSize { get; set; } = 5f;

        public static Camera main
        {
            get
            {
                // Falls back to any enabled camera when none is tagged MainCamera, where Unity's
                // Camera.main gives null.
                var all = Engine.Live<Camera>().Where(c => c.enabled).ToArray();
                return all.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? all.FirstOrDefault();
            }
        }

        // Screen and world are one to one in the stand-in; a screen point's z is its depth in front of the camera, as in Unity.
        public Vector3 ScreenToWorldPoint(Vector3 position) => new Vector3(position.x, position.y, transform.position.z + position.z);
        public Vector3 WorldToScreenPoint(Vector3 position) => new Vector3(position.x, position.y, position.z - transform.position.z);
    }

    public static class Debug
    {
        public static void Log(object message) => Write(message?.ToString() ?? "Null");
        public static void LogWarning(object message) => Write("Warning: " + message);
        public static void LogError(object message) => Write("Error: " + message);
        public static void LogException(Exception exception) => Write("Exception: " + exception);
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0f) { }

        static void Write(string line)
        {
            Console.WriteLine(line);
            Engine.RaiseLog(line);
        }
    }

    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                // Unity chooses this folder per platform and product and offers no environment
                // variable to change it.
                var path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".wedontos");
                Directory.CreateDirectory(path);
                return path;
            }
        }
        public static bool isPlaying => true;
        /// <summary>
        /// A fixed value here, where Unity gives the version set in the player settings.
        /// </summary>
        public static string version => "1.0";
        public static void Quit() => Engine.Quit();
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static int sceneCountInBuildSettings => Engine.SceneCount;
        public static Scene GetActiveScene() => new Scene { name = Engine.SceneName(Engine.s_Scene), buildIndex = Engine.s_Scene };
        // Deferred to the end of the frame, as Unity does.
        public static void LoadScene(int sceneBuildIndex) => Engine.RequestLoad(sceneBuildIndex);
        public static void LoadScene(string sceneName)
        {
            int index = Engine.SceneIndex(sceneName);
            if (index < 0) Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings");
            else Engine.RequestLoad(index);
        }
    }
}
