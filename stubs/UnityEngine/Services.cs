// Stand-in for Unity's engine services that the game calls: Debug, Time, Input, PlayerPrefs,
// Application, Resources, WWW, UnityWebRequest, Texture2D, Screen, SystemInfo, Animator, audio,
// Camera, Social and Analytics. Written here; no Unity code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message?.ToString() ?? "Null");
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            deltaTime = step * timeScale;
            time += deltaTime;
            // realtimeSinceStartup grows only by the steps passed to Advance, not by wall-clock
            // time as in Unity.
            realtimeSinceStartup += step;
        }
    }

    public enum KeyCode { None = 0, Escape = 27 }

    /// <summary>Input as the host passes it on: one finger (mouse button 0) and keys pressed this frame.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();
        static bool _finger;
        public static Vector3 mousePosition;
        public static int touchCount => _finger ? 1 : 0;
        public static bool GetMouseButton(int button) => button == 0 && _finger;
        public static bool GetKeyDown(KeyCode key) => _down.Contains(key);

        public static void SetFinger(bool down, Vector3 screenPosition) { _finger = down; mousePosition = screenPosition; }
        public static void PressKey(KeyCode key) => _down.Add(key);
        internal static void EndFrame() => _down.Clear();
    }

    /// <summary>Kept in a JSON file under persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> _data;
        static string _file;
        static Dictionary<string, object> Data
        {
            get
            {
                var f = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (_data == null || _file != f)
                {
                    _file = f;
                    _data = new Dictionary<string, object>();
                    if (File.Exists(f))
                        foreach (var p in Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(f)).Properties())
                            _data[p.Name] = ((Newtonsoft.Json.Linq.JValue)p.Value).Value;
                }
                return _data;
            }
        }
        /// <summary>
        /// Each Set writes the whole file at once, whereas Unity keeps changes in memory until Save
        /// or quitting.
        /// </summary>
        static void Set(string key, object v) { Data[key] = v; Save(); }
        public static void Save() => File.WriteAllText(_file, Newtonsoft.Json.JsonConvert.SerializeObject(Data));
        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static void DeleteAll() { Data.Clear(); Save(); }
        public static void SetInt(string key, int v) => Set(key, (long)v);
        public static void SetString(string key, string v) => Set(key, v);
        public static int GetInt(string key, int d = 0) => Data.TryGetValue(key, out var v) && v is long l ? (int)l : d;
        public static string GetString(string key, string d = "") => Data.TryGetValue(key, out var v) && v is string s ? s : d;
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum SystemLanguage { Chinese = 6, English = 10, Japanese = 22, Korean = 23, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }

    public static class Application
    {
        /// <summary>BAZUKA_DATA, else a folder under the machine's temp folder.</summary>
        public static string persistentDataPath
        {
            get
            {
                var p = Environment.GetEnvironmentVariable("BAZUKA_DATA");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Path.GetTempPath(), "bazuka");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        /// <summary>
        /// Always Android, whatever machine runs it, while Unity reports the platform it really
        /// runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static string identifier = "com.studio.bazuka";
        public static string version = "1.0";
        public static int targetFrameRate = -1;
        public static readonly List<string> OpenedUrls = new List<string>();

        public static void Quit() { Debug.Log("Application.Quit"); Host.QuitRequested = true; }
        /// <summary>
        /// The index is ignored and the scene is reloaded through Host; Unity loads the scene with
        /// that build index.
        /// </summary>
        public static void LoadLevel(int index) => Host.Reload();
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); OpenedUrls.Add(url); }
        /// <summary>
        /// Writes an empty file, where Unity saves a PNG image of the screen.
        /// </summary>
        public static void CaptureScreenshot(string file) => File.WriteAllBytes(Path.Combine(persistentDataPath, file), new byte[0]);
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    /// <summary>Files copied from src/Assets/Resources to the build output.</summary>
    public static class Resources
    {
        public static Object Load(string path, Type type)
        {
            var dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            var file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            // The type is ignored and any match comes back as a TextAsset of the file's text;
            // Unity returns an asset of the requested type.
            return file == null ? null : new TextAsset(File.ReadAllText(file));
        }
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
    }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    public class Texture2D : Object
    {
        public int width, height;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true) { }
        public void Apply() { }
        public override string ToString() => $"Texture2D {width}x{height}";
    }

    /// <summary>Reads local files (file:// or a path); there is no network here.</summary>
    public class WWW : YieldInstruction
    {
        public readonly string url;
        public byte[] bytes { get; }
        public string error { get; }
        public WWW(string url)
        {
            this.url = url;
            var path = url.StartsWith("file://") ? url.Substring(7) : url;
            if (File.Exists(path)) bytes = File.ReadAllBytes(path);
            else { bytes = new byte[0]; error = "not found: " + url; }
        }
        public string text => System.Text.Encoding.UTF8.GetString(bytes);
        /// <summary>
        /// A blank texture of screen size that ignores the downloaded bytes, unlike Unity, which
        /// decodes them into an image.
        /// </summary>
        public Texture2D texture => new Texture2D(Screen.width, Screen.height);
        public static string EscapeURL(string s) => System.Net.WebUtility.UrlEncode(s);
    }

    public static class Screen { public static int width = 720, height = 1280; }

    public static class SystemInfo
    {
        public static string deviceModel => "Stand-in device";
        public static string operatingSystem => Environment.OSVersion.ToString();
        public static string deviceUniqueIdentifier => Environment.MachineName;
    }

    public class Animator : Behaviour
    {
        /// <summary>
        /// These do nothing, so no animation state changes here as it would in Unity.
        /// </summary>
        public void SetTrigger(string name) { }
        public void SetFloat(string name, float value) { }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public bool mute;
        public void PlayOneShot(AudioClip clip) { }
    }

    public class Camera : Behaviour { }

    public class AnimationCurve { }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    /// <summary>3D collider, as NGUI's UICamera reports what a touch hit.</summary>
    public class Collider : Component { }
    public struct RaycastHit { public Collider collider; public Vector3 point; }

    public static class Social
    {
        public static SocialPlatforms.ISocialPlatform Active { get; set; } = new SocialPlatforms.NoPlatform();
        public static SocialPlatforms.ILocalUser localUser => Active.localUser;
        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
        public static void ReportProgress(string id, double progress, Action<bool> callback) => Active.ReportProgress(id, progress, callback);
        public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser { bool authenticated { get; } }
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ReportProgress(string id, double progress, Action<bool> callback);
        void ShowAchievementsUI();
    }
    internal class NoPlatform : ISocialPlatform, ILocalUser
    {
        public ILocalUser localUser => this;
        public bool authenticated => false;
        public void ReportScore(long score, string board, Action<bool> callback) => callback(false);
        public void ReportProgress(string id, double progress, Action<bool> callback) => callback(false);
        public void ShowAchievementsUI() { }
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter { internal static class GameCenterPlatform { } }
namespace UnityEngine.SocialPlatforms.Impl { internal static class Local { } }
namespace UnityEngine.SceneManagement { public static class SceneManager { } }

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void Transaction(string productId, decimal amount, string currency, string receipt, string signature)
            => Debug.Log($"Analytics.Transaction {productId} {amount} {currency}");
    }
}

namespace UnityEngine.Networking
{
    /// <summary>No network here: answers as a local web server would, with this machine's clock.</summary>
    public class UnityWebRequest : IDisposable
    {
        public string url;
        readonly Dictionary<string, string> _headers = new Dictionary<string, string>();
        public UnityWebRequest(string url) { this.url = url; }
        public AsyncOperation Send()
        {
            _headers["Date"] = DateTime.UtcNow.ToString("R");
            return new AsyncOperation();
        }
        public string GetResponseHeader(string name) => _headers.TryGetValue(name, out var v) ? v : null;
        public void Dispose() { }
    }
}
