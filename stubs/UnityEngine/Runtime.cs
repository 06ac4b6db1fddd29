// Stand-in for Unity 4's runtime statics: Time (a fixed frame step scaled by timeScale), Random
// (seeded, so runs repeat), Input (the keys the host pressed), Debug (logged through PlayerLoop),
// Application (an Android build on this machine), Screen, SystemInfo and AudioListener.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get { return PlayerLoop.s_time; } }
        public static float deltaTime { get { return PlayerLoop.s_deltaTime; } }
        /// <summary>
        /// Gives the plain frame step with no smoothing over recent frames, unlike Unity's
        /// smoothDeltaTime, which averages recent steps.
        /// </summary>
        public static float smoothDeltaTime { get { return PlayerLoop.s_deltaTime; } }
        public static float unscaledDeltaTime { get { return PlayerLoop.FrameStep; } }
        public static float realtimeSinceStartup { get { return PlayerLoop.s_realtime; } }
        public static int frameCount { get { return PlayerLoop.s_frameCount; } }

        public static float timeScale
        {
            get { return PlayerLoop.s_timeScale; }
            set { PlayerLoop.s_timeScale = Math.Max(0f, value); }
        }
    }

    public static class Random
    {
        private static int s_seed;
        /// <summary>
        /// The same seed gives a different series of numbers here than in Unity, because
        /// System.Random makes them.
        /// </summary>
        private static System.Random s_random = new System.Random(0);

        public static int seed
        {
            get { return s_seed; }
            set
            {
                s_seed = value;
                s_random = new System.Random(value);
            }
        }

        /// <summary>A whole number from min up to but not including max.</summary>
        public static int Range(int min, int max)
        {
            return max <= min ? min : s_random.Next(min, max);
        }

        /// <summary>A number from min to max, both included.</summary>
        public static float Range(float min, float max)
        {
            return min + (float)s_random.NextDouble() * (max - min);
        }

        /// <summary>A point on the sphere of radius 1, evenly spread.</summary>
        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Range(-1f, 1f);
                float angle = Range(0f, Mathf.PI * 2f);
                float radius = Mathf.Sqrt(1f - z * z);
                return new Vector3(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius, z);
            }
        }
    }

    public static class Input
    {
        public static bool GetKey(KeyCode key) { return PlayerLoop.s_keysHeld.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return PlayerLoop.s_keysDown.Contains(key); }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        Menu = 319
    }

    public static class Debug
    {

        public static void Log(object message) { PlayerLoop.Write("" + message); }
        public static void LogWarning(object message) { PlayerLoop.Write("Warning: " + message); }
        /// <summary>
        /// The context object is ignored here, whereas Unity uses it to link the message to that
        /// object in the editor.
        /// </summary>
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { PlayerLoop.Write("Error: " + message); }

        /// <summary>Pauses the editor in Unity; a built player, as here, goes on.</summary>
        public static void Break() { PlayerLoop.Write("Debug.Break"); }

    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11
    }

    public enum SystemLanguage
    {
        Arabic = 1,
        Chinese = 6,
        English = 10,
        French = 14,
        Italian = 21,
        Japanese = 22,
        Korean = 23,
        Portuguese = 28,
        Russian = 30,
        Spanish = 34,
        Turkish = 37,
        Unknown = 43
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isPlaying { get { return true; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.NotReachable; } }

        public static string temporaryCachePath
        {
            get { return PlayerLoop.DataPath == null ? Path.GetTempPath() : Path.Combine(PlayerLoop.DataPath, "cache"); }
        }

        /// <summary>
        /// Only records and logs the link, whereas Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url)
        {
            PlayerLoop.OpenedUrls.Add(url);
            Debug.Log("OpenURL " + url);
        }

        /// <summary>
        /// Only sets a flag and logs it, whereas a Unity player ends the application.
        /// </summary>
        public static void Quit()
        {
            PlayerLoop.QuitRequested = true;
            Debug.Log("Application.Quit");
        }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1280 by 720 whatever the display, whereas Unity reports the real screen size.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    public static class SystemInfo
    {
        public static string operatingSystem { get { return "Android OS 4.4.2 / API-19"; } }
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }
}
