// Engine stand-in: the Unity engine's Application, Time, PlayerPrefs, Resources, Debug, WWW and SystemInfo, not the engine.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown
    }

    public static class Application
    {
        internal static bool quitRequested;

        public static bool isPlaying { get { return true; } }
        public static bool isLoadingLevel { get { return Engine.IsLoadingLevel; } }
        /// <summary>
        /// This always reports a local-network connection, whatever the machine's real state. Unity
        /// reports the device's current reachability.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static SystemLanguage systemLanguage { get { return MachineLanguage(); } }

        /// <summary>The language of this machine's user interface culture (Unknown when it has no such name).</summary>
        static SystemLanguage MachineLanguage()
        {
            var culture = CultureInfo.CurrentUICulture;
            while (!culture.IsNeutralCulture && !culture.Equals(CultureInfo.InvariantCulture)) culture = culture.Parent;
            return Enum.TryParse(culture.EnglishName, out SystemLanguage l) ? l : SystemLanguage.Unknown;
        }

        /// <summary>At the end of the frame: destroys all but DontDestroyOnLoad objects and builds the scene.</summary>
        public static void LoadLevel(string name) { Engine.RequestLoad(name, false); }
        /// <summary>At the end of the frame: builds the scene beside the loaded ones.</summary>
        public static void LoadLevelAdditive(string name) { Engine.RequestLoad(name, true); }

        /// <summary>
        /// The address is only written to the log and nothing is opened, unlike Unity, which hands
        /// it to the system's browser.
        /// </summary>
        public static void OpenURL(string url) { Engine.Log("[url] " + url); }

        /// <summary>Logged; sends OnApplicationQuit to every active behaviour.</summary>
        public static void Quit()
        {
            // Unlike Unity, nothing is shut down here; the flag is only set. PlayerPrefs are not
            // written either, whereas Unity saves them to disk on quit, so values set without an
            // explicit Save are lost.
            Engine.Log("[quit]");
            quitRequested = true;
            Engine.SendToAll("OnApplicationQuit", null);
        }
    }

    public static class Time
    {
        internal static float scaledTime, delta, realTime;
        internal static int frames;
        public static float time { get { return scaledTime; } }
        public static float deltaTime { get { return delta; } }
        public static float timeScale { get; set; } = 1f;
        public static float realtimeSinceStartup { get { return realTime; } }

        internal static void Reset() { scaledTime = delta = realTime = 0f; frames = 0; timeScale = 1f; }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Log(message == null ? "Null" : message.ToString()); }
        /// <summary>
        /// Errors go to the same log line as plain messages and carry no error marking, unlike
        /// Unity's error level.
        /// </summary>
        public static void LogError(object message) { Log(message); }
    }

    /// <summary>key=value file named by PLAYER_PREFS_FILE (default PlayerPrefs.prefs in the working directory).</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string FilePath
        {
            get { var p = Environment.GetEnvironmentVariable("PLAYER_PREFS_FILE"); return string.IsNullOrEmpty(p) ? "PlayerPrefs.prefs" : p; }
        }

        internal static void Unload() { values = null; }

        static Dictionary<string, string> Values
        {
            get {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath)) {
                        int i = line.IndexOf('=');
                        if (i > 0) values[Unescape(line.Substring(0, i))] = Unescape(line.Substring(i + 1));
                    }
                return values;
            }
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r"); }
        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++) {
                if (s[i] == '\\' && i + 1 < s.Length) {
                    char c = s[++i];
                    sb.Append(c == 'n' ? '\n' : c == 'r' ? '\r' : c == 'e' ? '=' : c);
                } else sb.Append(s[i]);
            }
            return sb.ToString();
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); }
        public static string GetString(string key) { return Values.TryGetValue(key, out var v) ? v : ""; }
        public static void SetString(string key, string value) { Values[key] = value ?? ""; }
        /// <summary>
        /// Ints and strings share one string store, so GetInt parses a key set with SetString, and
        /// GetString returns the digits of a key set with SetInt. Unity keeps each key's type, and
        /// a getter of the wrong type gives its default.
        /// </summary>
        public static int GetInt(string key)
        {
            return Values.TryGetValue(key, out var v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int r) ? r : 0;
        }
        public static void SetInt(string key, int value) { Values[key] = value.ToString(CultureInfo.InvariantCulture); }

        public static void Save()
        {
            var sb = new StringBuilder();
            foreach (var kv in Values) sb.Append(Escape(kv.Key).Replace("=", "\\e")).Append('=').Append(Escape(kv.Value)).Append('\n');
            string path = FilePath;
            string dir = Path.GetDirectoryName(Path.GetFullPath(path));
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllText(path, sb.ToString());
            Engine.Log("[prefs] saved " + path);
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();

        /// <summary>A registered asset, else a TextAsset from Resources/&lt;path&gt;.txt beside the running assembly, else null.</summary>
        public static Object Load(string path)
        {
            if (registered.TryGetValue(path, out var asset) && asset) return asset;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            if (!File.Exists(file)) return null;
            return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
        }
    }

    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
    }

    /// <summary>Real HTTP through HttpClient, in the background; the http_proxy setting is honoured.</summary>
    public sealed class WWW : IDisposable
    {
        readonly Task task;
        string body, err;
        volatile bool done;

        public WWW(string url) : this(url, (WWWForm)null) { }
        public WWW(string url, WWWForm form)
        {
            task = Task.Run(async () => {
                try {
                    using (var client = CreateClient()) {
                        HttpResponseMessage resp = form == null
                            ? await client.GetAsync(url)
                            : await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
                        body = await resp.Content.ReadAsStringAsync();
                        if (!resp.IsSuccessStatusCode) err = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                    }
                } catch (Exception e) {
                    err = e.InnerException != null ? e.InnerException.Message : e.Message;
                    body = "";
                }
                done = true;
            });
        }

        static HttpClient CreateClient()
        {
            var handler = new HttpClientHandler();
            string proxy = Environment.GetEnvironmentVariable("http_proxy") ?? Environment.GetEnvironmentVariable("HTTP_PROXY");
            if (!string.IsNullOrEmpty(proxy)) { handler.UseProxy = true; handler.Proxy = new WebProxy(proxy); }
            return new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(30) };
        }

        public bool isDone { get { return done; } }
        public string error { get { return done ? err : null; } }
        public string text { get { return done ? body ?? "" : ""; } }
        /// <summary>
        /// This does nothing, so a running request keeps going. Unity's Dispose aborts an ongoing
        /// download.
        /// </summary>
        public void Dispose() { }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// These are fixed values, with zero graphics memory, not the device figures Unity reports.
        /// </summary>
        public static string graphicsDeviceVendor { get { return "Stand-in"; } }
        public static string graphicsDeviceName { get { return "Stand-in renderer"; } }
        public static string graphicsDeviceVersion { get { return "None"; } }
        public static int graphicsMemorySize { get { return 0; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
    }
}
