// Stand-in for the Unity engine's runtime services: Time, Application, PlayerPrefs (kept in a
// file in the data folder), Resources (loaded from the Resources folder beside the program),
// Debug, Input, Screen, TouchScreenKeyboard, JsonUtility and the attributes the scripts use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float deltaTime { get { return Host.Step; } }
    }

    public enum RuntimePlatform { WindowsEditor, IPhonePlayer, Android }

    public static class Application
    {
        /// <summary>The scripts run as on the phone.</summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static string identifier
        {
            get { return Environment.GetEnvironmentVariable("APP_IDENTIFIER") ?? "com.example.app"; }
        }
        /// <summary>The data folder: APP_DATA_DIR, else "data" in the working directory.</summary>
        public static string persistentDataPath
        {
            get
            {
                string dir = Path.GetFullPath(Environment.GetEnvironmentVariable("APP_DATA_DIR") ?? "data");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
        public static void Quit() { Host.QuitRequested = true; }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        static Dictionary<string, object> Prefs
        {
            get
            {
                if (prefs == null)
                    prefs = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) : new Dictionary<string, object>();
                return prefs;
            }
        }

        static void Set(string key, object value)
        {
            Prefs[key] = value;
            // Rewrites the whole file on every set, whereas Unity holds changes in memory until
            // PlayerPrefs.Save or quitting.
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(prefs));
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }
        public static void SetString(string key, string value) { Set(key, value); }
        public static int GetInt(string key, int defaultValue = 0)
        {
            return Prefs.TryGetValue(key, out object v) && v is long l ? (int)l : defaultValue;
        }
        public static void SetInt(string key, int value) { Set(key, (long)value); }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault();
            if (file == null) return null;
            // Any matching file, whatever its extension, becomes a TextAsset of its text, unlike
            // Unity, which loads an asset of the file's own type, such as a texture.
            return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
        }

        /// <summary>
        /// Does nothing here, whereas Unity frees assets that nothing refers to and returns an
        /// AsyncOperation.
        /// </summary>
        public static void UnloadUnusedAssets() { }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine("log: " + message); }
        public static void LogException(Exception e) { Console.Error.WriteLine("exception: " + e); }
    }

    public enum KeyCode { None, A, Escape }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
    }

    public static class Input
    {
        static readonly List<Touch> touches = new List<Touch>();
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static Vector2? next;
        static bool hasFinger, release;
        static Vector2 at;

        public static int touchCount { get { return touches.Count; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }

        /// <summary>Host: the finger is at this screen point in the next frame.</summary>
        public static void SetFinger(Vector2 screen) { next = screen; }
        /// <summary>Host: the finger lifts in the next frame.</summary>
        public static void ReleaseFinger() { release = true; }
        /// <summary>Host: the key is down for the next frame.</summary>
        public static void PressKey(KeyCode key) { keys.Add(key); }

        internal static void BeginFrame()
        {
            touches.Clear();
            if (release && hasFinger)
            {
                touches.Add(new Touch { position = at, phase = TouchPhase.Ended });
                hasFinger = release = false;
                return;
            }
            release = false;
            if (next == null) { if (hasFinger) touches.Add(new Touch { position = at, phase = TouchPhase.Stationary }); return; }
            Vector2 p = next.Value;
            next = null;
            var t = new Touch { position = p, deltaPosition = hasFinger ? p - at : Vector2.zero, phase = hasFinger ? TouchPhase.Moved : TouchPhase.Began };
            if (t.phase == TouchPhase.Began) TouchScreenKeyboard.visible = false;
            hasFinger = true;
            at = p;
            touches.Add(t);
        }

        internal static void EndFrame() { keys.Clear(); }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed portrait size that callers may overwrite, whereas Unity reports the real screen
        /// and lets no one assign width or height.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
    }

    public enum TouchScreenKeyboardType { Default }

    /// <summary>The on-screen keyboard: open until the next touch on the screen.</summary>
    public class TouchScreenKeyboard
    {
        public string text = string.Empty;
        public static bool visible { get; internal set; }
        public static TouchScreenKeyboard current { get; private set; }

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType type)
        {
            current = new TouchScreenKeyboard { text = text };
            visible = true;
            return current;
        }
    }

    public static class JsonUtility
    {
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            // Json.NET fills public fields and properties and skips private SerializeField fields,
            // whereas Unity's JsonUtility fills public and SerializeField fields and never
            // properties.
            JsonConvert.PopulateObject(json, objectToOverwrite);
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
}
