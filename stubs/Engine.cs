// Stand-in for the Unity engine's frame loop and its static services (Time, Input, Random, Mathf,
// Debug, PlayerPrefs, Resources, Screen, Application, AudioListener). Engine is the host's handle:
// it clears the world and runs one frame at a time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<(MonoBehaviour target, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new List<(MonoBehaviour, IEnumerator)>();

        /// <summary>
        /// Clears every object, scene, pending call and registered asset, and reads the preferences
        /// saved in the data folder.
        /// </summary>
        public static void Reset(string dataPath)
        {
            GameObject.live.Clear();
            invokes.Clear();
            coroutines.Clear();
            SceneManager.Reset();
            Application.persistentDataPath = dataPath;
            PlayerPrefs.Load();
            Resources.assets.Clear();
            Input.pressed.Clear();
            Time.timeScale = 1;
            Time.time = Time.deltaTime = Time.unscaledTime = 0;
            AudioListener.pause = false;
        }

        /// <summary>One frame: Start, Update, due Invokes, coroutines, LateUpdate, then the bodies move.</summary>
        public static void Step(float seconds)
        {
            Time.unscaledTime += seconds;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (MonoBehaviour script in Running())
            {
                if (!script.started)
                {
                    script.started = true;
                    script.Call("Start");
                }
            }
            Call("Update");
            foreach (var due in invokes.Where(i => i.due <= Time.time).OrderBy(i => i.due).ToList())
            {
                invokes.Remove(due);
                due.target.Call(due.method);
            }
            // In this stub a coroutine stops only when its object is destroyed. Unity also stops
            // every coroutine on a GameObject when it is deactivated.
            foreach (var coroutine in coroutines.ToList())
            {
                if (coroutine.owner.gameObject.destroyed || !coroutine.routine.MoveNext())
                {
                    coroutines.Remove(coroutine);
                }
            }
            Call("LateUpdate");
            // Bodies move once per frame after LateUpdate, by that frame's delta, under gravity
            // alone with no collisions. Unity steps physics at a fixed interval before Update.
            foreach (Rigidbody2D body in GameObject.Live<Rigidbody2D>())
            {
                body.velocity.y -= 9.81f * body.gravityScale * Time.deltaTime;
                body.transform.position += (Vector3)(body.velocity * Time.deltaTime);
            }
            Input.pressed.Clear();
        }

        private static List<MonoBehaviour> Running() => GameObject.Live<MonoBehaviour>().Where(s => s.enabled).ToList();

        private static void Call(string methodName)
        {
            foreach (MonoBehaviour script in Running().Where(s => s.started))
            {
                script.Call(methodName);
            }
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime;
        public static float time;
        public static float unscaledTime;
    }

    public enum KeyCode { Space, P, Q }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();

        /// <summary>The host presses a key; GetKeyDown sees it in the next frame.</summary>
        public static void Press(KeyCode key) => pressed.Add(key);

        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);
    }

    public static class Random
    {
        private static System.Random generator = new System.Random();

        public static void InitState(int seed) => generator = new System.Random(seed);

        /// <summary>Both ends can come out.</summary>
        public static float Range(float min, float max) => min + (max - min) * generator.Next(16777217) / 16777216f;

        /// <summary>The top is left out.</summary>
        public static int Range(int min, int max) => max > min ? generator.Next(min, max) : min;
    }

    public static class Mathf
    {
        public const float Deg2Rad = (float)(Math.PI / 180);

        public static float Ceil(float f) => (float)Math.Ceiling(f);
        public static int CeilToInt(float f) => (int)Math.Ceiling(f);
        public static float Sin(float f) => (float)Math.Sin(f);
        public static float Cos(float f) => (float)Math.Cos(f);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    /// <summary>Kept in a file in the data folder, written at each change.</summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        private static string FilePath => Application.persistentDataPath + "/playerprefs.json";

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object value) && value is int number ? number : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value);
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out object value) && value is string text ? text : defaultValue;
        public static void SetString(string key, string value) => Set(key, value);

        private static void Set(string key, object value)
        {
            values[key] = value;
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
        }

        internal static void Load()
        {
            values.Clear();
            if (File.Exists(FilePath))
            {
                foreach (var saved in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)))
                {
                    values[saved.Key] = saved.Value.ValueKind == JsonValueKind.Number ? saved.Value.GetInt32() : saved.Value.GetString();
                }
            }
        }
    }

    /// <summary>Serves what the host registered; a registered GameObject is a prefab, outside the world.</summary>
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static void Register(string path, Object asset)
        {
            (asset as GameObject)?.Unlist(false);
            assets[path] = asset;
        }

        public static Object Load(string path) => assets.TryGetValue(path, out Object asset) ? asset : null;
        public static T Load<T>(string path) where T : Object => Load(path) as T;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080 in this stub. Unity reports the actual screen or window size.
        /// </summary>
        public static int width = 1920;
        public static int height = 1080;
    }

    public static class Application
    {
        /// <summary>
        /// Set by Engine.Reset to the host's folder. In Unity it is read-only and chosen by the
        /// platform.
        /// </summary>
        public static string persistentDataPath = "";
    }

    public static class AudioListener
    {
        public static bool pause;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpaceAttribute : Attribute
    {
    }
}
