// Stand-in for the engine's global services: time, log, screen, cursor, saved prefs, scene
// loading and input. Not the engine itself: only the members the scripts call; the host feeds
// input through the Set... members.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime, time, timeScale = 1f, fixedDeltaTime = 0.02f;
        internal static void Reset() { deltaTime = 0; time = 0; timeScale = 1f; fixedDeltaTime = 0.02f; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public static class Screen
    {
        public static int width = 1280, height = 720;
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState;
    }

    /// <summary>
    /// Values live only in memory for the process, unlike Unity, which saves them to disk.
    /// </summary>
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, int> values = new Dictionary<string, int>();
        public static int GetInt(string key, int defaultValue) { return values.TryGetValue(key, out int v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value; }
    }

    public static class Application
    {
        /// <summary>
        /// Only records the name; no scene is loaded or unloaded, unlike Unity.
        /// </summary>
        public static void LoadLevel(string name) { EngineHost.LoadedLevel = name; }
    }

    public enum KeyCode { None, E, Q }

    public class Gyroscope
    {
        public bool enabled;
        public Quaternion attitude = Quaternion.identity;
    }

    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<string> held = new HashSet<string>(), before = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();

        public static Vector3 mousePosition;
        public static Gyroscope gyro = new Gyroscope();

        /// <summary>
        /// Returns the value the host set, with no smoothing. An unknown name gives 0, whereas
        /// Unity throws for an axis that is not set up.
        /// </summary>
        public static float GetAxis(string name) { return axes.TryGetValue(name, out float v) ? v : 0f; }
        public static bool GetButton(string name) { return held.Contains(name); }
        public static bool GetButtonUp(string name) { return up.Contains(name); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains("key:" + key); }
        public static bool GetMouseButtonDown(int button) { return down.Contains("mouse:" + button); }

        /// <summary>Host: sets an axis value until changed.</summary>
        public static void SetAxis(string name, float value) { axes[name] = value; }
        /// <summary>Host: holds or releases a button; Up and Down answer in the next frame.</summary>
        public static void SetButton(string name, bool pressed) { if (pressed) { held.Add(name); } else { held.Remove(name); } }
        public static void SetKey(KeyCode key, bool pressed) { SetButton("key:" + key, pressed); }
        public static void SetMouseButton(int button, bool pressed) { SetButton("mouse:" + button, pressed); }

        internal static void BeginFrame()
        {
            down.Clear();
            up.Clear();
            foreach (string h in held) { if (!before.Contains(h)) { down.Add(h); } }
            foreach (string b in before) { if (!held.Contains(b)) { up.Add(b); } }
        }

        internal static void EndFrame() { before.Clear(); before.UnionWith(held); }

        internal static void Reset()
        {
            axes.Clear(); held.Clear(); before.Clear(); down.Clear(); up.Clear();
            mousePosition = Vector3.zero;
            gyro = new Gyroscope();
        }
    }
}
