// Stand-in for Unity's runtime services: Time, Input (fed by play), Screen, Application, Debug, WWW (the store page: a local file),
// Resources (files under <bin>/Resources, placeholders for art and sound, prefabs from play) and PlayerPrefs (a file).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale = 1;
    }

    public enum KeyCode { None = 0, Escape = 27 }

    public static class Input
    {
        static bool m_Down, m_Up, m_Escape;
        public static Vector3 mousePosition { get; private set; }

        /// <summary> 다음 프레임의 입력 (play가 넣어 줌) </summary>
        public static void Feed(bool _down, bool _up, Vector3 _position) { m_Down = _down; m_Up = _up; mousePosition = _position; }
        public static void FeedEscape() { m_Escape = true; }
        internal static void Clear() { m_Down = m_Up = m_Escape = false; }

        public static bool GetMouseButtonDown(int _button) { return _button == 0 && m_Down; }
        public static bool GetMouseButtonUp(int _button) { return _button == 0 && m_Up; }
        public static bool GetKeyDown(KeyCode _key) { return _key == KeyCode.Escape && m_Escape; }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; }

    public static class Screen
    {
        public static int sleepTimeout;
        public static void SetResolution(int _width, int _height, bool _fullscreen) { }   // 화면 없음
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Application
    {
        /// <summary> 스토어 페이지 대신 읽는 파일 ($MIXDEFENCE_MARKET); 없으면 인터넷 없음 </summary>
        internal static string Market { get { string f = Environment.GetEnvironmentVariable("MIXDEFENCE_MARKET"); return string.IsNullOrEmpty(f) ? null : f; } }
        public static NetworkReachability internetReachability { get { return Market == null ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static event Action<string, string, LogType> logMessageReceived;
        public static void OpenURL(string _url) { Debug.Log("OpenURL: " + _url); }
        internal static void Report(string _message, string _stack, LogType _type)
        {
            Console.WriteLine(_type == LogType.Log ? _message : _type + ": " + _message + (_stack == null ? "" : "\n" + _stack));
            logMessageReceived?.Invoke(_message, _stack, _type);
        }
    }

    public static class Debug
    {
        public static void Log(object _message) { Application.Report(_message + "", null, LogType.Log); }
        public static void LogError(object _message) { Application.Report(_message + "", null, LogType.Error); }
        public static void LogException(Exception _e) { Application.Report(_e.GetType().Name + ": " + _e.Message, _e.StackTrace, LogType.Exception); }
    }

    /// <summary> 어느 주소든 $MIXDEFENCE_MARKET 파일의 글, 만들 때 한 번 읽는다 (없으면 빈 응답) </summary>
    public class WWW
    {
        public readonly string url;
        public string text { get; }
        public WWW(string _url) { url = _url; text = Application.Market == null ? "" : File.ReadAllText(Application.Market); }
    }

    public class TextAsset : Object { public string text { get; internal set; } }
    public class Sprite : Object { }
    public class AudioClip : Object { public float length { get { return 1f; } } }

    public static class Resources
    {
        /// <summary> 프리팹 경로 → play가 등록한 프리팹 </summary>
        public static Func<string, Object> prefabProvider;
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string _path) { return prefabProvider?.Invoke(_path); }

        public static T Load<T>(string _path) where T : Object
        {
            if (typeof(T) == typeof(GameObject)) return (T)Load(_path);
            string key = typeof(T).Name + ":" + _path;
            if (cache.TryGetValue(key, out Object o)) return (T)o;
            if (typeof(T) == typeof(TextAsset))
            {
                string dir = Path.Combine(Root, Path.GetDirectoryName(_path));
                string file = Directory.Exists(dir) ? Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(_path)) : null;
                if (file == null) return null;
                o = new TextAsset { name = Path.GetFileName(_path), text = File.ReadAllText(file) };
            }
            else o = Placeholder(typeof(T), Path.GetFileName(_path));
            return (T)(cache[key] = o);
        }

        public static T[] LoadAll<T>(string _path) where T : Object
        {
            string dir = Path.Combine(Root, _path);
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => Load<T>(_path + "/" + Path.GetFileNameWithoutExtension(f))).ToArray();
        }

        static Object Placeholder(Type _type, string _name)
        {
            Object o = (Object)Activator.CreateInstance(_type, true);
            o.name = _name;
            return o;
        }
    }

    /// <summary> $MIXDEFENCE_SAVE/PlayerPrefs.json (기본 ~/.mixdefence) 에 값이 바뀔 때마다 저장 </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> m_Values;
        static string m_File;

        static Dictionary<string, object> Values
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("MIXDEFENCE_SAVE");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".mixdefence");
                string file = Path.Combine(dir, "PlayerPrefs.json");
                if (m_Values == null || file != m_File)
                {
                    m_File = file;
                    m_Values = File.Exists(file) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(file)) : new Dictionary<string, object>();
                }
                return m_Values;
            }
        }

        static void Set(string _key, object _value)
        {
            Values[_key] = _value;
            Save();
        }

        public static void Save()
        {
            string json = JsonConvert.SerializeObject(Values);
            Directory.CreateDirectory(Path.GetDirectoryName(m_File));
            File.WriteAllText(m_File, json);
        }

        public static void SetInt(string _key, int _value) { Set(_key, (long)_value); }
        public static void SetFloat(string _key, float _value) { Set(_key, (double)_value); }
        public static void SetString(string _key, string _value) { Set(_key, _value); }
        public static int GetInt(string _key, int _default = 0) { return Values.TryGetValue(_key, out object v) && v is long l ? (int)l : _default; }
        public static float GetFloat(string _key, float _default = 0) { return Values.TryGetValue(_key, out object v) && (v is double || v is long) ? Convert.ToSingle(v) : _default; }
        public static string GetString(string _key, string _default = "") { return Values.TryGetValue(_key, out object v) && v is string s ? s : _default; }
    }
}
