// Stands in for the Unity engine's runtime services: time, input, screen, application, logging,
// PlayerPrefs, JsonUtility, Resources, coroutine yields and the inspector attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        /// <summary>
        /// The value is fixed at 0.02 and has no setter, whereas Unity lets scripts change
        /// fixedDeltaTime.
        /// </summary>
        public static float fixedDeltaTime { get; } = 0.02f;
        public static int frameCount { get; internal set; }
    }

    public enum KeyCode
    {
        P = 112,
        S = 115
    }

    public static class Input
    {
        private static bool held;
        private static bool wasHeld;
        private static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; private set; }

        /// <summary>
        /// Host: where the pointer is and whether button 0 is held, for the next frame.
        /// </summary>
        public static void SetMouse(Vector3 position, bool isHeld)
        {
            mousePosition = position;
            held = isHeld;
        }

        /// <summary>
        /// Host: the key reads as pressed during the next frame.
        /// </summary>
        public static void PressKey(KeyCode key)
        {
            pressed.Add(key);
        }

        /// <summary>
        /// Only button 0 is ever reported as held, so the right and middle buttons always read
        /// false, unlike Unity.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && held && !wasHeld; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !held && wasHeld; }
        public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }

        internal static void EndFrame()
        {
            wasHeld = held;
            pressed.Clear();
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        public static bool isEditor { get; set; }

        public static void Quit()
        {
            // OnApplicationQuit is sent and the prefs are saved, but nothing stops the run,
            // whereas a Unity player shuts down here; the editor ignores Quit.
            Engine.Send("OnApplicationQuit");
            PlayerPrefs.Save();
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    /// <summary>
    /// Kept in PlayerPrefs.json under the folder that FISHING_PREFS_DIR names (default: the
    /// working folder), read back on the next start.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> values;

        private static string FilePath
        {
            get { return Path.Combine(Environment.GetEnvironmentVariable("FISHING_PREFS_DIR") ?? ".", "PlayerPrefs.json"); }
        }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(FilePath)
                        ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, object>();
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out object v) && (v is long || v is int) ? Convert.ToInt32(v) : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }

        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteAll() { Values.Clear(); }

        public static void Save()
        {
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values));
        }
    }

    /// <summary>
    /// Unity's rules handed on to Json.NET: public fields and [SerializeField] private ones.
    /// </summary>
    public static class JsonUtility
    {
        private class FieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type type)
            {
                return type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(f => !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
                    .Cast<MemberInfo>().ToList();
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                return property;
            }

            protected override JsonObjectContract CreateObjectContract(Type type)
            {
                JsonObjectContract contract = base.CreateObjectContract(type);
                if (type.GetConstructor(Type.EmptyTypes) == null)
                    contract.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(type);
                return contract;
            }
        }

        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new FieldResolver() };

        public static string ToJson(object obj)
        {
            return JsonConvert.SerializeObject(obj, settings);
        }

        public static T FromJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, settings);
        }
    }

    public static class Resources
    {
        private static readonly List<(string path, Object asset)> assets = new List<(string, Object)>();

        /// <summary>
        /// Host: registers an asset under a Resources path.
        /// </summary>
        public static void Add(string path, Object asset)
        {
            assets.Add((path, asset));
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            return assets.Where(a => a.path == path && a.asset is T).Select(a => (T)a.asset).ToArray();
        }

        internal static void Clear()
        {
            assets.Clear();
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        private object waitingOn;
        private float resumeTime;
        private int frame;

        internal Coroutine(MonoBehaviour owner)
        {
            this.owner = owner;
        }

        internal void Wait(object instruction)
        {
            waitingOn = instruction;
            frame = Time.frameCount;
            if (instruction is WaitForSeconds w)
                resumeTime = Time.time + w.seconds;
        }

        internal bool Waiting()
        {
            if (Time.frameCount <= frame)
                return true;
            switch (waitingOn)
            {
                case WaitForSeconds _:
                    return Time.time < resumeTime - 0.0001f;
                case CustomYieldInstruction custom:
                    return custom.keepWaiting;
                case Coroutine other:
                    return !other.done;
                default:
                    return false;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// Only keepWaiting is declared here, whereas Unity's CustomYieldInstruction also implements
    /// IEnumerator.
    /// </summary>
    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class SpaceAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        /// <summary>
        /// The limits are dropped, whereas Unity's RangeAttribute keeps them in public min and max
        /// fields.
        /// </summary>
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public static class SceneManager
    {
        private static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
        private static readonly List<(int index, LoadSceneMode mode)> pending = new List<(int, LoadSceneMode)>();

        public static int sceneCount { get; private set; }

        /// <summary>
        /// Host: the builder that makes the scene of this build index.
        /// </summary>
        public static void Register(int buildIndex, Action build)
        {
            builders[buildIndex] = build;
        }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            pending.Add((sceneBuildIndex, mode));
        }

        internal static void LoadPending()
        {
            (int index, LoadSceneMode mode)[] loads = pending.ToArray();
            pending.Clear();
            foreach (var load in loads)
            {
                if (load.mode == LoadSceneMode.Single)
                {
                    Engine.UnloadScenes();
                    sceneCount = 0;
                }
                sceneCount++;
                Engine.Build(builders[load.index]);
            }
        }

        internal static void Clear()
        {
            builders.Clear();
            pending.Clear();
            sceneCount = 0;
        }
    }
}

namespace UnityEngine.Assertions
{
    /// <summary>
    /// Named by PlayerController's usings; nothing calls it.
    /// </summary>
    public static class Assert
    {
    }
}
