// Stand-in for the Unity engine (UnityEngine): values, time, input, the application, PlayerPrefs,
// Resources and the yield instructions that the game's scripts use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero { get { return new Vector2(0, 0); } }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            float dx = target.x - current.x, dy = target.y - current.y, dz = target.z - current.z;
            float distance = (float)Math.Sqrt(dx * dx + dy * dy + dz * dz);
            if (distance <= maxDistanceDelta || distance == 0) return target;
            float k = maxDistanceDelta / distance;
            return new Vector3(current.x + dx * k, current.y + dy * k, current.z + dz * k);
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1, 1, 1); } }
        public static Color black { get { return new Color(0, 0, 0); } }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public static class Mathf
    {
        public static readonly float Epsilon = float.Epsilon;
    }

    public static class Random
    {
        static readonly System.Random generator = new System.Random();

        /// <summary>The upper bound is excluded.</summary>
        public static int Range(int min, int max) { return max <= min ? min : generator.Next(min, max); }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1080 by 1920 screen, unlike Unity, where Screen reports the device's current
        /// resolution.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    /// <summary>Writes to standard error, so that standard output stays the player's screen report.</summary>
    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
    }

    public enum KeyCode { None = 0, Escape = 27 }

    /// <summary>A tap or key injected by the host answers for one frame.</summary>
    public static class Input
    {
        static bool tapped;
        static KeyCode key;

        public static Vector3 mousePosition { get; private set; }

        public static bool GetMouseButtonDown(int button) { return button == 0 && tapped; }

        public static bool GetKeyDown(KeyCode k) { return key == k; }

        public static void Tap(float x, float y) { tapped = true; mousePosition = new Vector3(x, y, 0); }

        public static void PressKey(KeyCode k) { key = k; }

        internal static void EndFrame() { tapped = false; key = KeyCode.None; }
    }

    public enum RuntimePlatform { OSXPlayer = 1, IPhonePlayer = 8, Android = 11 }

    /// <summary>The game runs as on a phone: not in the editor, on Android.</summary>
    public static class Application
    {
        public static string persistentDataPath { get; internal set; }
        public static bool isEditor { get { return false; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        /// <summary>
        /// Only adds a report line and opens nothing, unlike Unity, which hands the URL to the
        /// platform to open.
        /// </summary>
        public static void OpenURL(string url) { Engine.Report("opened " + url); }

        /// <summary>
        /// Saves PlayerPrefs and sets a flag that Player's loop checks. Unlike Unity, which ends
        /// the application, code after the call keeps running.
        /// </summary>
        public static void Quit()
        {
            PlayerPrefs.Save();
            Engine.QuitRequested = true;
        }
    }

    /// <summary>Kept in prefs.json in Application.persistentDataPath; Save writes it.</summary>
    public static class PlayerPrefs
    {
        class Stored
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Stored stored = new Stored();
        static string file;

        internal static void Load(string folder)
        {
            file = Path.Combine(folder, "prefs.json");
            stored = File.Exists(file) ? JsonSerializer.Deserialize<Stored>(File.ReadAllText(file)) : new Stored();
        }

        public static int GetInt(string key, int defaultValue = 0) { return stored.ints.TryGetValue(key, out var v) ? v : defaultValue; }

        public static string GetString(string key, string defaultValue = "") { return stored.strings.TryGetValue(key, out var v) ? v : defaultValue; }

        public static void SetInt(string key, int value) { stored.strings.Remove(key); stored.ints[key] = value; }

        public static void SetString(string key, string value) { stored.ints.Remove(key); stored.strings[key] = value; }

        public static bool HasKey(string key) { return stored.ints.ContainsKey(key) || stored.strings.ContainsKey(key); }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, JsonSerializer.Serialize(stored));
        }
    }

    /// <summary>There is no asset database here: nothing is found.</summary>
    public static class Resources
    {
        public static Object Load(string path, Type systemTypeInstance) { return null; }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspectorAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }
}
