// Stand-ins for Unity's runtime statics: Time (fixed 1/30 s step), Input (touches and keys fed
// by the device), Screen (1280x720), Application (levels, quit, URLs), PlayerPrefs (kept in
// playerprefs.xml in the working folder), Debug (printed), Handheld, QualitySettings.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

namespace UnityEngine
{
    public static class Time
    {
        internal const float Step = 1f / 30f;
        internal static float now;
        internal static int frame;

        public static float time { get { return now; } }
        /// <summary>
        /// Always 1/30 s, whereas Unity's deltaTime is the measured frame time scaled by timeScale;
        /// setting timeScale here changes none of these values.
        /// </summary>
        public static float deltaTime { get { return Step; } }
        public static float fixedDeltaTime { get { return Step; } }
        public static float smoothDeltaTime { get { return Step; } }
        /// <summary>
        /// Returns the stepped game clock, whereas Unity's realtimeSinceStartup is wall-clock time
        /// that ignores timeScale.
        /// </summary>
        public static float realtimeSinceStartup { get { return now; } }
        /// <summary>
        /// Returns the same clock as time, whereas Unity counts from the last level load.
        /// </summary>
        public static float timeSinceLevelLoad { get { return now; } }
        public static int frameCount { get { return frame; } }
        public static float timeScale = 1f;
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public float deltaTime;
        public int tapCount;
        public TouchPhase phase;
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Return = 13,
        Escape = 27,
        Space = 32,
        Menu = 319
    }

    public static class Input
    {
        internal static List<Touch> touches = new List<Touch>();
        internal static HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> keysUp = new HashSet<KeyCode>();

        // The device rests in the hand, tilted half-way, which the game's tilt filter reads as no
        // tilt.
        internal static Vector3 accel = new Vector3(0f, -0.5f, -0.866f);

        public static int touchCount { get { return touches.Count; } }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }

        public static Vector3 acceleration { get { return accel; } }

        public static bool GetKey(KeyCode key) { return keysHeld.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }

        public static bool GetMouseButton(int button) { return button == 0 && touches.Count > 0 && touches[0].phase != TouchPhase.Ended; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && touches.Count > 0 && touches[0].phase == TouchPhase.Began; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && touches.Count > 0 && touches[0].phase == TouchPhase.Ended; }
        public static Vector3 mousePosition { get { return touches.Count > 0 ? (Vector3)touches[0].position : Vector3.zero; } }
        /// <summary>
        /// Always 0 for every axis, unlike Unity, which reads the named input axis.
        /// </summary>
        public static float GetAxis(string name) { return 0f; }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280x720 here, whereas Unity reports the actual screen size.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
        public static int sleepTimeout;
    }

    public static class Handheld
    {
        /// <summary>
        /// Only logs a line, whereas Unity makes the device vibrate.
        /// </summary>
        public static void Vibrate()
        {
            Debug.Log("device: vibrate");
        }
    }

    public static class QualitySettings
    {
        public static int currentLevel { get { return 0; } }
    }

    public sealed class AsyncOperation : YieldInstruction
    {
        internal int level;
        internal bool isDoneFlag;
        internal float progressValue;

        public bool isDone { get { return isDoneFlag; } internal set { isDoneFlag = value; } }
        public float progress { get { return progressValue; } internal set { progressValue = value; } }
        public bool allowSceneActivation = true;
    }

    public static class Application
    {
        internal static bool quitRequested;

        public static int loadedLevel { get { return Engine.loadedLevel; } }
        public static string loadedLevelName { get { return Engine.loadedLevelName; } }
        public static int levelCount { get { return AssetFormat.LevelCount(); } }
        public static bool isPlaying { get { return true; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        public static bool CanStreamedLevelBeLoaded(int levelIndex)
        {
            return levelIndex >= 0 && levelIndex < AssetFormat.LevelCount();
        }

        /// <summary>The level is loaded at the start of the next frame.</summary>
        public static AsyncOperation LoadLevelAsync(int index)
        {
            AsyncOperation op = new AsyncOperation();
            op.level = index;
            Engine.pendingLoad = op;
            return op;
        }

        public static void LoadLevel(int index)
        {
            Engine.LoadLevel(index);
        }

        /// <summary>
        /// Only sets a flag and logs once, whereas Unity's Quit closes the running player.
        /// </summary>
        public static void Quit()
        {
            if (quitRequested)
            {
                return;
            }
            Debug.Log("application: quit");
            quitRequested = true;
        }

        public static void OpenURL(string url)
        {
            // Only logs the address, whereas Unity hands it to the system to open.
            Debug.Log("application: open url " + url);
        }
    }

    public enum RuntimePlatform
    {
        Android = 11
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Player.Print(message == null ? "Null" : message.ToString());
        }

        public static void LogWarning(object message)
        {
            Player.Print("warning: " + message);
        }

        public static void LogError(object message)
        {
            Player.Print("error: " + message);
        }

        public static void LogException(Exception e)
        {
            string where = "";
            if (e.StackTrace != null)
            {
                string[] lines = e.StackTrace.Split('\n');
                where = lines.Length > 0 ? " " + lines[0].Trim() : "";
            }
            Player.Print("exception: " + e.GetType().Name + ": " + e.Message + where);
        }
    }

    /// <summary>
    /// Saved in playerprefs.xml in the device's working folder on every change, so a later start in
    /// the same folder reads them back.
    /// </summary>
    public static class PlayerPrefs
    {
        internal static Dictionary<string, string> values = new Dictionary<string, string>();
        internal static Dictionary<string, string> kinds = new Dictionary<string, string>();
        internal static string file;

        internal static void Open(string folder)
        {
            values.Clear();
            kinds.Clear();
            file = Path.Combine(folder, "playerprefs.xml");
            if (!File.Exists(file))
            {
                return;
            }
            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            foreach (XmlElement e in doc.DocumentElement.ChildNodes)
            {
                values[e.GetAttribute("key")] = e.InnerText;
                kinds[e.GetAttribute("key")] = e.Name;
            }
        }

        public static void Save()
        {
            if (file == null)
            {
                return;
            }
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("PlayerPrefs");
            doc.AppendChild(root);
            foreach (KeyValuePair<string, string> pair in values)
            {
                XmlElement e = doc.CreateElement(kinds[pair.Key]);
                e.SetAttribute("key", pair.Key);
                e.InnerText = pair.Value;
                root.AppendChild(e);
            }
            doc.Save(file);
        }

        /// <summary>
        /// Every setter and delete writes the whole file at once, whereas Unity keeps changes in
        /// memory until Save is called or the player quits.
        /// </summary>
        static void Set(string key, string kind, string value)
        {
            values[key] = value;
            kinds[key] = kind;
            Save();
        }

        public static void SetInt(string key, int value) { Set(key, "int", value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, "float", value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, "string", value ?? ""); }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static string GetString(string key) { return GetString(key, ""); }

        public static int GetInt(string key, int defaultValue)
        {
            int v;
            string s;
            return values.TryGetValue(key, out s) && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue)
        {
            float v;
            string s;
            return values.TryGetValue(key, out s) && float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
        }

        public static string GetString(string key, string defaultValue)
        {
            string s;
            return values.TryGetValue(key, out s) ? s : defaultValue;
        }

        public static bool HasKey(string key) { return values.ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            values.Remove(key);
            kinds.Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            values.Clear();
            kinds.Clear();
            Save();
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type type)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }
}
