// Stand-in for Unity's engine services (UnityEngine): time, input, application, prefs, resources, logging,
// immediate-mode GUI and gizmos (nothing drawn), and components that only keep state.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale = 1f;
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> down = new HashSet<KeyCode>(), pendingDown = new HashSet<KeyCode>();
        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        internal static bool quit;
        public static string loadedLevelName { get; internal set; }
        /// <summary>
        /// Always true; Unity gives false in the editor outside play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        /// <summary>Set by the host or a test; this machine has no internet, so NotReachable by default.</summary>
        public static NetworkReachability internetReachability { get; set; }
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
        /// <summary>The scene changes at the end of the frame.</summary>
        public static void LoadLevel(string name) { World.pendingLevel = name; }
        /// <summary>
        /// Only records and logs the URL; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Host.OpenedUrls.Add(url); Debug.Log("OpenURL " + url); }
        /// <summary>
        /// Only sets a flag, counts and logs; Unity closes the player.
        /// </summary>
        public static void Quit() { quit = true; Host.QuitCount++; Debug.Log("Application.Quit"); }
    }

    /// <summary>Kept in memory for the process.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static int GetInt(string key, int defaultValue = 0) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static string GetString(string key, string defaultValue = "") { object v; return values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteAll() { values.Clear(); }
    }

    public static class Resources
    {
        /// <summary>What the host registered; a texture or clip nobody registered is a blank placeholder (missing art).</summary>
        public static T Load<T>(string path) where T : Object
        {
            Object asset;
            if (World.resources.TryGetValue(path, out asset))
            {
                var go = asset as GameObject;
                if (go != null && typeof(Component).IsAssignableFrom(typeof(T))) return (T)(object)go.GetComponent(typeof(T));
                return asset as T;
            }
            // Unity returns null when no asset is found; here a texture or clip named after the
            // path comes back.
            if (typeof(T) == typeof(Texture2D)) return (T)(Object)new Texture2D(1, 1) { name = path };
            if (typeof(T) == typeof(AudioClip)) return (T)(Object)new AudioClip { name = path };
            return null;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed; Unity reports the real screen size.
        /// </summary>
        public static int width { get { return 800; } }
        public static int height { get { return 480; } }
    }

    /// <summary>No renderer: nothing is drawn.</summary>
    public static class GUI
    {
        public static Color color = Color.white;
        public static void DrawTexture(Rect position, Texture image) { }
    }

    /// <summary>No editor: nothing is drawn.</summary>
    public static class Gizmos
    {
        public static Color color = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        internal byte[] data;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, mute;
        public float volume = 1f;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop, even past a non-looping clip's end, where Unity's turns
        /// false.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip oneShot) { isPlaying = true; }
    }

    public class Camera : Behaviour
    {
        public Color backgroundColor;
    }

    public class MeshRenderer : Component
    {
        public bool enabled = true;
    }

    public class LineRenderer : Component
    {
        public readonly Vector3[] positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
    }

    public class HingeJoint2D : Behaviour
    {
        public Vector2 anchor, connectedAnchor;
    }

    /// <summary>Keeps the state last played.</summary>
    public class Animator : Behaviour
    {
        public int playedState { get; private set; }
        public void Play(int stateNameHash) { playedState = stateNameHash; }
        /// <summary>
        /// A 17/31 fold over the characters; values need not match Unity's.
        /// </summary>
        public static int StringToHash(string name) { int h = 17; foreach (char c in name) h = h * 31 + c; return h; }
    }
}
