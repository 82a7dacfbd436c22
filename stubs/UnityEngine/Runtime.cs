// Stand-in for the Unity engine's runtime services (Time, Debug, Application, PlayerPrefs,
// JsonUtility, Resources, GUI, Screen, Cursor, Input, Display) and its attributes. Not game logic.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Time
    {
        public const float fixedStep = 0.02f;
        public static float timeScale = 1f;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// Each call moves time on by a fixed 0.02 s times timeScale, while Unity's deltaTime is
        /// the measured length of the last frame.
        /// </summary>
        internal static void Advance()
        {
            deltaTime = fixedStep * timeScale; unscaledDeltaTime = fixedStep;
            time += deltaTime; unscaledTime += unscaledDeltaTime;
        }
        internal static void Reset() { timeScale = 1f; time = deltaTime = unscaledTime = unscaledDeltaTime = 0f; }
    }

    public enum LogType { Error, Log }

    public static class Debug
    {
        static void Write(LogType type, object message)
        {
            string line = (type == LogType.Log ? "" : type + ": ") + message;
            Engine.Logs.Add(line);
            Console.WriteLine(line);
        }
        public static void Log(object message) { Write(LogType.Log, message); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }
    }

    public static class Application
    {
        /// <summary>True, as in the editor: the 3D slots licence check stays in force.</summary>
        public static bool isEditor { get { return true; } }
        public static string unityVersion { get { return "stand-in"; } }
        /// <summary>
        /// Only records and logs the URL; Unity opens it with the system.
        /// </summary>
        public static void OpenURL(string url) { Engine.OpenedURLs.Add(url); Debug.Log("OpenURL: " + url); }
        /// <summary>
        /// Only sets QuitRequested and logs; Unity closes the player.
        /// </summary>
        public static void Quit() { Engine.QuitRequested = true; Debug.Log("Application.Quit"); }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Prefs live only in this dictionary for the life of the process; Unity stores them
        /// persistently.
        /// </summary>
        static readonly Dictionary<string, string> prefs = new Dictionary<string, string>();
        public static string GetString(string key, string defaultValue = "") { return prefs.TryGetValue(key, out var v) ? v : defaultValue; }
        public static void SetString(string key, string value) { prefs[key] = value; }
        public static bool HasKey(string key) { return prefs.ContainsKey(key); }
        public static void DeleteAll() { prefs.Clear(); }
    }

    public static class JsonUtility
    {
        class FieldsOnly : DefaultContractResolver
        {
            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                return Engine.SerializedFields(type).Where(f => !typeof(Object).IsAssignableFrom(f.FieldType)).Select(f =>
                {
                    var p = CreateProperty(f, memberSerialization);
                    p.Readable = p.Writable = true;
                    return p;
                }).ToList();
            }
        }
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new FieldsOnly(), ObjectCreationHandling = ObjectCreationHandling.Replace };

        public static string ToJson(object obj) { return JsonConvert.SerializeObject(obj, settings); }
        public static T FromJson<T>(string json) { return JsonConvert.DeserializeObject<T>(json, settings); }
        public static void FromJsonOverwrite(string json, object objectToOverwrite) { JsonConvert.PopulateObject(json, objectToOverwrite, settings); }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        /// <summary>Reads the text files copied from src/Resources next to the program.</summary>
        public static T Load<T>(string path) where T : Object
        {
            var dir = Path.Combine(AppContext.BaseDirectory, "Resources");
            // Folders in path are ignored and the first file with that name and any extension is
            // read; a T other than TextAsset gives null, while Unity loads other asset types too.
            var file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            if (file == null || typeof(T) != typeof(TextAsset)) return null;
            return (T)(Object)new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
        }
    }

    public enum TextAnchor { UpperLeft, MiddleCenter }
    public enum FontStyle { Normal, Bold }
    public class GUIStyle
    {
        public int fontSize;
        public TextAnchor alignment;
        public FontStyle fontStyle;
        public bool richText;
    }
    public static class GUI
    {
        /// <summary>
        /// Draws nothing and only keeps the last text in Engine.LastLabel.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style) { Engine.LastLabel = text; }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; }
    public static class Screen
    {
        public static int width = 1920, height = 1080;
        public static int sleepTimeout;
    }

    public enum CursorLockMode { None, Locked, Confined }
    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public enum KeyCode { Space, Return, Escape }
    public static class Input
    {
        public static bool GetKey(KeyCode key) { return Engine.held.Contains(key.ToString()); }
        public static bool GetButton(string buttonName) { return Engine.held.Contains(buttonName); }
        public static bool GetButtonDown(string buttonName) { return Engine.down.Contains(buttonName); }
    }

    public class Display
    {
        public static Display[] displays = { new Display() };
        public bool active { get; private set; }
        public void Activate() { active = true; }
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class PropertyAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : PropertyAttribute { public SpaceAttribute(float height = 8) { } }
    public class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    public class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
    public class TextAreaAttribute : PropertyAttribute { }
    public class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName, menuName;
        public int order;
    }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
