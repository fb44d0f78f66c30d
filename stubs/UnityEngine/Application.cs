// Unity engine stand-in: time, input, logging, levels, saved preferences and resources. Input is
// state the host sets for one frame; PlayerPrefs live in a file under persistentDataPath;
// Resources.Load reads Resources/<path>.xml (or .txt) beside the build.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }

        public static float deltaTime { get; internal set; }

        public static float unscaledDeltaTime { get; internal set; }

        public static float timeScale { get; set; } = 1f;
    }

    public enum KeyCode
    {
        None,
        Space,
        UpArrow,
        DownArrow
    }

    public static class Input
    {
        private static readonly HashSet<string> keysDown = new HashSet<string>();
        private static bool buttonHeld;
        private static bool buttonDown;
        private static bool buttonUp;

        public static Vector3 mousePosition { get; set; }

        /// <summary>
        /// Host: a click (button down and up) in the next frame.
        /// </summary>
        public static void Click()
        {
            buttonDown = true;
            buttonUp = true;
        }

        /// <summary>
        /// Host: holds or releases mouse button 0 until said otherwise.
        /// </summary>
        public static void Hold(bool held)
        {
            if (held && !buttonHeld)
                buttonDown = true;
            if (!held && buttonHeld)
                buttonUp = true;
            buttonHeld = held;
        }

        /// <summary>
        /// Host: a key pressed in the next frame, by Unity's key name ("space", "up", "down").
        /// </summary>
        public static void PressKey(string name)
        {
            keysDown.Add(name);
        }

        internal static void Clear(bool all)
        {
            keysDown.Clear();
            buttonDown = false;
            buttonUp = false;
            if (all)
                buttonHeld = false;
        }

        /// <summary>
        /// Only button 0 is tracked here, so any other button index reads false, whereas Unity also
        /// reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button)
        {
            return button == 0 && (buttonHeld || buttonDown);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && buttonUp;
        }

        public static bool GetKeyDown(string name)
        {
            return keysDown.Contains(name);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key == KeyCode.Space ? "space" : key == KeyCode.UpArrow ? "up" : key == KeyCode.DownArrow ? "down" : "");
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Engine.Output(Convert.ToString(message));
        }

        public static void LogError(object message)
        {
            Engine.Output("Error: " + message);
        }

        /// <summary>
        /// Unlike Unity, the exception is also kept in Engine.Errors, so the host can check
        /// afterwards whether a script failed.
        /// </summary>
        public static void LogException(Exception exception)
        {
            Engine.Errors.Add(exception);
            Engine.Output("Exception: " + exception.GetType().Name + ": " + exception.Message + " " + FirstFrame(exception));
        }

        private static string FirstFrame(Exception exception)
        {
            string trace = exception.StackTrace ?? string.Empty;
            int end = trace.IndexOf('\n');
            return (end < 0 ? trace : trace.Substring(0, end)).Trim();
        }
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        private static string dataPath = Path.Combine(Path.GetTempPath(), "game-data");

        /// <summary>
        /// Reachable unless the host or a test says not.
        /// </summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>
        /// Set by the host and the tests; PlayerPrefs follow it.
        /// </summary>
        public static string persistentDataPath
        {
            get { return dataPath; }
            set { dataPath = value; }
        }

        public static int loadedLevel
        {
            get { return Engine.loadedLevel; }
        }

        public static string loadedLevelName
        {
            get { return Engine.LevelName(Engine.loadedLevel); }
        }

        public static void LoadLevel(string name)
        {
            Engine.LoadLevel(name);
        }

        public static void LoadLevel(int index)
        {
            Engine.LoadLevel(index);
        }

        /// <summary>
        /// Unlike Unity, which returns an AsyncOperation and loads over later frames, this queues
        /// the same end-of-frame load as LoadLevel and returns nothing.
        /// </summary>
        public static void LoadLevelAsync(string name)
        {
            Engine.LoadLevel(name);
        }

        /// <summary>
        /// Nothing is opened: the address only goes to Engine.Output, where Unity hands it to the
        /// system browser.
        /// </summary>
        public static void OpenURL(string url)
        {
            Engine.Output("[url] " + url);
        }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, object> values;
        private static string loadedFrom;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (values != null && loadedFrom == FilePath)
                    return values;
                loadedFrom = FilePath;
                values = new Dictionary<string, object>();
                if (File.Exists(loadedFrom))
                {
                    using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(loadedFrom)))
                    {
                        foreach (JsonProperty property in document.RootElement.EnumerateObject())
                        {
                            if (property.Value.ValueKind == JsonValueKind.Number)
                                values[property.Name] = property.Value.GetInt32();
                            else
                                values[property.Name] = property.Value.GetString();
                        }
                    }
                }
                return values;
            }
        }

        private static void Set(string key, object value)
        {
            Values[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            // The whole dictionary is rewritten to the file on every set, unlike Unity, which
            // keeps changes in memory until PlayerPrefs.Save or quit.
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static int GetInt(string key)
        {
            object value;
            return Values.TryGetValue(key, out value) && value is int ? (int)value : 0;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static string GetString(string key)
        {
            object value;
            return Values.TryGetValue(key, out value) && value is string ? (string)value : string.Empty;
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            string basePath = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            foreach (string extension in new[] { ".xml", ".txt" })
            {
                if (File.Exists(basePath + extension))
                    return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(basePath + extension) };
            }
            return null;
        }
    }
}
