// Stand-in for the engine's runtime: Time, Input, Application, Screen, Debug, Handheld and the
// Android bridge, plus the host side (class Host) that the example and the tests drive it with.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Host side, not part of the engine's API: loads the scene, runs frames, sets the input and the
    /// Application paths, and keeps what reached the Android side and the device.
    /// </summary>
    public static class Host
    {
        internal static List<GameObject> scene = new List<GameObject>();
        internal static List<Object> pendingDestroy = new List<Object>();
        internal static bool awake;

        public const float FrameTime = 1f / 60f;

        /// <summary>Messages sent to the Android side (getUnityMessage), in order.</summary>
        public static readonly List<string> Sent = new List<string>();
        /// <summary>Paths handed to the device's full-screen movie player.</summary>
        public static readonly List<string> Movies = new List<string>();
        /// <summary>Exceptions thrown by scripts; the engine logs them and goes on.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        /// <summary>Called with each message to the Android side.</summary>
        public static Action<string> OnSent;
        /// <summary>Where console dialogs read their answers.</summary>
        public static TextReader In = Console.In;

        /// <summary>Destroys every object and clears time, input and what was kept.</summary>
        public static void Reset()
        {
            foreach (GameObject g in scene.Where(g => g.transform.parent == null).ToList())
                g.DestroyNow();
            scene.Clear();
            pendingDestroy.Clear();
            awake = false;
            Sent.Clear();
            Movies.Clear();
            Exceptions.Clear();
            Time.timeScale = 1;
            Time.time = 0;
            Time.frameCount = 0;
            Input.Clear();
        }

        /// <summary>Ends the scene's loading: Awake and OnEnable run on every active object.</summary>
        public static void Load()
        {
            awake = true;
            foreach (GameObject g in scene.Where(g => g.Running).ToList())
                g.Wake();
        }

        /// <summary>Marks an object as an asset (a prefab): it is not in the scene and does not run.</summary>
        public static void MakeAsset(GameObject go)
        {
            foreach (GameObject g in go.Tree())
            {
                g.isAsset = true;
                scene.Remove(g);
            }
        }

        public static void Frame()
        {
            Time.frameCount++;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (MonoBehaviour b in Behaviours().OfType<MonoBehaviour>().Where(b => !b.started))
            {
                b.started = true;
                b.Call("Start", null);
            }
            Each("FixedUpdate");
            Each("Update");
            Resume(false);
            Each("LateUpdate");
            Resume(true);
            foreach (Object o in pendingDestroy.ToList())
                Object.DestroyImmediate(o);
            pendingDestroy.Clear();
            Input.EndFrame();
        }

        /// <summary>Runs frames for the given seconds of real (unscaled) time.</summary>
        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - 1e-4f; t += FrameTime)
                Frame();
        }

        static IEnumerable<Behaviour> Behaviours()
        {
            return scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Behaviour>()
                .Where(b => b.enabled && b.awoken && !b.destroyed).ToList();
        }

        static void Each(string method)
        {
            foreach (Behaviour b in Behaviours())
                if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy && (!(b is MonoBehaviour) || ((MonoBehaviour)b).started))
                    b.Call(method, null);
        }

        static void Resume(bool endOfFrame)
        {
            foreach (MonoBehaviour b in scene.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList())
                foreach (Coroutine c in b.coroutines.ToList())
                    if (c.Ready(endOfFrame))
                        c.Step();
        }

        /// <summary>Runs script code; an exception is logged and kept, as the engine goes on.</summary>
        public static object Guard(Func<object> call)
        {
            try
            {
                return call();
            }
            catch (Exception e)
            {
                Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                Exceptions.Add(inner);
                Console.Error.WriteLine("Exception: " + inner);
                return null;
            }
        }

        /// <summary>The fields the engine serializes: public ones and those marked SerializeField.</summary>
        public static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute))) || f.IsDefined(typeof(SerializeField)))
                        yield return f;
        }

        /// <summary>
        /// As the engine's serializer leaves them: no null string, array or serializable class in a
        /// component's serialized fields.
        /// </summary>
        internal static object Fill(object o, int depth)
        {
            foreach (FieldInfo f in depth > 7 ? new FieldInfo[0] : SerializedFields(o.GetType()))
            {
                Type t = f.FieldType;
                object v = f.GetValue(o);
                if (t == typeof(string) && v == null)
                    f.SetValue(o, string.Empty);
                else if (t.IsArray && v == null)
                    f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsDefined(typeof(SerializableAttribute), false) && !t.IsPrimitive && !t.IsEnum && !typeof(Object).IsAssignableFrom(t)
                    && (v != null || t.GetConstructor(Type.EmptyTypes) != null))
                    f.SetValue(o, Fill(v ?? Activator.CreateInstance(t), depth + 1));
            }
            return o;
        }

        public static void SetPaths(string dataPath, string persistentDataPath)
        {
            Application.dataPath = dataPath;
            Application.persistentDataPath = persistentDataPath;
            Application.streamingAssetsPath = Path.Combine(dataPath, "StreamingAssets");
            Application.temporaryCachePath = Path.Combine(persistentDataPath, "Cache");
        }

        public static void SetMouse(Vector2 position, bool leftButton)
        {
            Input.mouse = position;
            Input.buttons[0] = leftButton;
        }

        public static void SetMouseButton(int button, bool held) { Input.buttons[button] = held; }

        /// <summary>Moves the pointer to from, then with the left button held to to over the given frames, then releases it.</summary>
        public static void Drag(Vector2 from, Vector2 to, int frames)
        {
            SetMouse(from, false);
            Frame();
            SetMouse(from, true);
            Frame();
            for (int i = 1; i <= frames; i++)
            {
                SetMouse(Vector3.Lerp(from, to, (float)i / frames), true);
                Frame();
            }
            SetMouse(to, false);
            Frame();
        }

        public static void PressKey(string name) { Input.keys.Add(name); }
        public static void Scroll(float amount) { Input.scroll = amount; }
        public static void SetTouches(params Touch[] touches) { Input.touchList = touches; }

        internal static void Send(string message)
        {
            Sent.Add(message);
            if (OnSent != null)
                OnSent(message);
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;

        public Touch(int fingerId, Vector2 position, TouchPhase phase)
        {
            this.fingerId = fingerId;
            this.position = position;
            this.phase = phase;
        }
    }

    public static class Input
    {
        internal static Vector3 mouse, lastMouse;
        internal static bool[] buttons = new bool[3], lastButtons = new bool[3];
        internal static float scroll;
        internal static HashSet<string> keys = new HashSet<string>();
        internal static Touch[] touchList = new Touch[0];

        public static Vector3 mousePosition { get { return mouse; } }
        public static Touch[] touches { get { return touchList.ToArray(); } }
        public static int touchCount { get { return touchList.Length; } }
        public static Touch GetTouch(int index) { return touchList[index]; }
        public static bool GetMouseButton(int button) { return buttons[button]; }
        public static bool GetMouseButtonDown(int button) { return buttons[button] && !lastButtons[button]; }
        public static bool GetMouseButtonUp(int button) { return !buttons[button] && lastButtons[button]; }
        public static bool GetKeyDown(string name) { return keys.Contains(name); }

        /// <summary>Mouse X and Y follow the pointer's move since the last frame; the wheel is set by the host.</summary>
        public static float GetAxis(string axisName)
        {
            switch (axisName)
            {
                case "Mouse X": return (mouse.x - lastMouse.x) * 0.1f;
                case "Mouse Y": return (mouse.y - lastMouse.y) * 0.1f;
                case "Mouse ScrollWheel": return scroll;
                default: return 0;
            }
        }

        internal static void EndFrame()
        {
            lastMouse = mouse;
            Array.Copy(buttons, lastButtons, buttons.Length);
            scroll = 0;
            keys.Clear();
            touchList = touchList.Where(t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
                .Select(t => new Touch(t.fingerId, t.position, TouchPhase.Stationary)).ToArray();
        }

        internal static void Clear()
        {
            mouse = lastMouse = Vector3.zero;
            buttons = new bool[3];
            lastButtons = new bool[3];
            scroll = 0;
            keys.Clear();
            touchList = new Touch[0];
        }
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor, WebGLPlayer }

    public static class Application
    {
        public static string dataPath { get; internal set; } = "Assets";
        public static string persistentDataPath { get; internal set; } = Path.Combine(Path.GetTempPath(), "persistent");
        public static string streamingAssetsPath { get; internal set; } = "Assets/StreamingAssets";
        public static string temporaryCachePath { get; internal set; } = Path.GetTempPath();
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static string bundleIdentifier = string.Empty;
        public static int targetFrameRate;

        /// <summary>Nothing renders here: writes a blank 1x1 PNG at persistentDataPath/filename.</summary>
        public static void CaptureScreenshot(string filename)
        {
            string path = Path.Combine(persistentDataPath, filename);
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllBytes(path, Convert.FromBase64String(
                "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR4nGNgYGBgAAAABQABpfZFQAAAAABJRU5ErkJggg=="));
        }
    }

    public struct Resolution
    {
        public int width;
        public int height;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
        public static bool fullScreen;
        public static int sleepTimeout;
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
    }

    public static class QualitySettings
    {
        public static int vSyncCount;
    }

    public static class Debug
    {
        public static void Log(object message) { Log(message, null); }
        public static void Log(object message, Object context) { Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { LogWarning(message, null); }
        public static void LogWarning(object message, Object context) { Console.Error.WriteLine("Warning: " + message); }
        public static void LogError(object message) { LogError(message, null); }
        public static void LogError(object message, Object context) { Console.Error.WriteLine("Error: " + message); }
    }

    public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }
    public enum FullScreenMovieScalingMode { None, AspectFit, AspectFill, Fill }

    /// <summary>The device's player: here it only reports the call.</summary>
    public static class Handheld
    {
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
        {
            Host.Movies.Add(path);
            Console.WriteLine("PlayFullScreenMovie " + path);
            return true;
        }
    }

    /// <summary>The Android bridge: a static call is handed to the host, which plays the Android app.</summary>
    public class AndroidJavaClass : IDisposable
    {
        string className;

        public AndroidJavaClass(string className) { this.className = className; }

        public void CallStatic(string methodName, params object[] args)
        {
            if (className.EndsWith(".UnityActivity") && methodName == "getUnityMessage")
                Host.Send((string)args[0]);
        }

        public void Dispose() { }
    }
}
