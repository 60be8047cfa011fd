// Stand-in for Unity's engine: Input, Screen, Application, LayerMask, PlayerPrefs, JsonUtility, Resources, Gizmos, Analytics, attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public static class Input
    {
        static HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
        static HashSet<string> nextDown = new HashSet<string>(), nextUp = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        // Down (or up) holds for the next frame's FixedUpdate steps and Update.
        public static void SetButton(string name, bool down)
        {
            if (down) { held.Add(name); nextDown.Add(name); }
            else { held.Remove(name); nextUp.Add(name); }
        }

        public static void SetAxis(string name, float value) => axes[name] = value;
        /// <summary>
        /// Any axis name that was never set reads as 0 here. Unity's Input.GetAxis throws an
        /// ArgumentException for an axis that is not set up in the Input Manager.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0;
        /// <summary>
        /// A button name that was never pressed just reads as false in GetButton, GetButtonDown and
        /// GetButtonUp. Unity throws an ArgumentException for a button that is not set up.
        /// </summary>
        public static bool GetButton(string buttonName) => held.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => down.Contains(buttonName);
        public static bool GetButtonUp(string buttonName) => up.Contains(buttonName);

        internal static void Next()
        {
            (down, nextDown) = (nextDown, down);
            (up, nextUp) = (nextUp, up);
            nextDown.Clear();
            nextUp.Clear();
        }

        internal static void Clear()
        {
            foreach (var s in new[] { held, down, up, nextDown, nextUp }) s.Clear();
            axes.Clear();
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        /// <summary>
        /// The new size shows at once in width and height, and fullscreen is ignored. In Unity, a
        /// resolution switch takes effect only when the current frame finishes.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>
        /// Only sets Engine.quitRequested. Unity's Application.Quit shuts down the running player.
        /// </summary>
        public static void Quit() => Engine.quitRequested = true;
    }

    public struct LayerMask
    {
        public static string[] layerNames = new string[32];
        /// <summary>
        /// Only layer 0 gets a name here. In Unity, the built-in layers 1, 2, 4 and 5 are also
        /// named, so NameToLayer gives -1 for them here unless layerNames is filled in.
        /// </summary>
        static LayerMask() { layerNames[0] = "Default"; }
        public static int NameToLayer(string layerName) => Array.IndexOf(layerNames, layerName);
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Prefs live in one JSON file, found through this path relative to the working directory.
        /// Unity keeps them in a store that depends on the platform.
        /// </summary>
        public static string FilePath = "PlayerPrefs.json";
        static Dictionary<string, string> prefs;

        // Read on first use (and again after Engine.Reset).
        static Dictionary<string, string> Prefs => prefs ??= File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
            : new Dictionary<string, string>();

        public static string GetString(string key, string defaultValue = "") => Prefs.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetString(string key, string value) => Prefs[key] = value;
        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs));
        internal static void Reload() => prefs = null;
    }

    // Over fields only (public or [SerializeField]); object references are left out.
    public static class JsonUtility
    {
        public static string ToJson(object obj, bool prettyPrint = false)
        {
            var ms = new MemoryStream();
            using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = prettyPrint, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                Write(w, obj);
            return Encoding.UTF8.GetString(ms.ToArray());
        }

        /// <summary>
        /// An instance is created for any type, including ScriptableObject and MonoBehaviour types.
        /// Unity's JsonUtility.FromJson throws for types derived from UnityEngine.Object.
        /// </summary>
        public static T FromJson<T>(string json) => (T)Read(JsonDocument.Parse(json).RootElement, typeof(T), null);

        // Nested objects already there are filled in place.
        public static void FromJsonOverwrite(string json, object objectToOverwrite) =>
            Read(JsonDocument.Parse(json).RootElement, objectToOverwrite.GetType(), objectToOverwrite);

        static void Write(Utf8JsonWriter w, object v)
        {
            switch (v)
            {
                case string s: w.WriteStringValue(s); break;
                case bool b: w.WriteBooleanValue(b); break;
                case Enum e: w.WriteNumberValue(Convert.ToInt64(e)); break;
                case float f: w.WriteNumberValue(f); break;
                case double d: w.WriteNumberValue(d); break;
                case IList l:
                    w.WriteStartArray();
                    foreach (var e in l) Write(w, e);
                    w.WriteEndArray();
                    break;
                default:
                    if (v.GetType().IsPrimitive) { w.WriteNumberValue(Convert.ToInt64(v)); break; }
                    w.WriteStartObject();
                    foreach (var f in Serial.Fields(v.GetType()))
                        if (!typeof(Object).IsAssignableFrom(f.FieldType))
                        {
                            w.WritePropertyName(f.Name);
                            Write(w, f.GetValue(v) ?? (f.FieldType == typeof(string) ? "" : typeof(IList).IsAssignableFrom(f.FieldType) ? new object[0] : new object()));
                        }
                    w.WriteEndObject();
                    break;
            }
        }

        static object Read(JsonElement e, Type t, object old)
        {
            if (t == typeof(string)) return e.GetString();
            if (t.IsEnum) return Enum.ToObject(t, e.GetInt64());
            if (t.IsPrimitive) return Convert.ChangeType(e.GetRawText(), t, CultureInfo.InvariantCulture);
            if (t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var ol = old as IList;
                var items = e.EnumerateArray().Select((x, i) => Read(x, et, ol != null && i < ol.Count ? ol[i] : null)).ToList();
                if (t.IsArray)
                {
                    var a = Array.CreateInstance(et, items.Count);
                    for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
                    return a;
                }
                var l = (IList)Activator.CreateInstance(t);
                foreach (var x in items) l.Add(x);
                return l;
            }
            var o = old ?? Activator.CreateInstance(t, true);
            foreach (var f in Serial.Fields(t))
                if (!typeof(Object).IsAssignableFrom(f.FieldType) && e.TryGetProperty(f.Name, out var p))
                    f.SetValue(o, Read(p, f.FieldType, f.GetValue(o)));
            return o;
        }
    }

    public static class Resources
    {
        // Reads Resources/<path>.json beside the game's assembly; null when missing.
        public static T Load<T>(string path) where T : Object
        {
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!File.Exists(file)) return null;
            var o = (T)Activator.CreateInstance(typeof(T), true);
            o.name = path;
            JsonUtility.FromJsonOverwrite(File.ReadAllText(file), o);
            return o;
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        /// <summary>
        /// Prints a line to the console instead of drawing in the Scene view, as Unity does.
        /// </summary>
        public static void DrawWireSphere(Vector3 center, float radius) =>
            Console.Out.WriteLine("Gizmos: DrawWireSphere center=" + center + " radius=" + radius.ToString(CultureInfo.InvariantCulture) + " color=" + color);
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    /// <summary>
    /// The header text, space height and range limits are discarded. Unity's attributes keep them
    /// in public fields.
    /// </summary>
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public sealed class SpaceAttribute : Attribute { public SpaceAttribute(float height = 8) { } }
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        /// <summary>
        /// Only the one- and two-type constructors exist. Unity's RequireComponent also takes three
        /// types.
        /// </summary>
        public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
    }
}

namespace UnityEngine.Serialization
{
    /// <summary>
    /// The old name is discarded, and JsonUtility here reads fields only by their current names.
    /// </summary>
    public sealed class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        // One line per event: "Analytics: NAME" or "Analytics: NAME {k=v, k=v}".
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData = null)
        {
            // Prints the event and always returns Ok. Unity sends it to the Analytics service.
            Console.Out.WriteLine("Analytics: " + customEventName + (eventData == null ? "" :
                " {" + string.Join(", ", eventData.Select(p => p.Key + "=" + Convert.ToString(p.Value, CultureInfo.InvariantCulture))) + "}"));
            return AnalyticsResult.Ok;
        }
    }
}
