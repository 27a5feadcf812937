// Stand-in for Unity's runtime services: Time, Input, Application, Debug, PlayerPrefs, WWW, yield instructions, attributes.
using System.Net.Http;

namespace UnityEngine
{
    public static class Time
    {
        public static float time, deltaTime, unscaledDeltaTime, realtimeSinceStartup;
        public static float timeScale = 1;
        public static int frameCount;
        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt; deltaTime = dt * timeScale;
            time += deltaTime; realtimeSinceStartup += dt; frameCount++;
        }
        internal static void Reset() { time = deltaTime = unscaledDeltaTime = realtimeSinceStartup = 0; timeScale = 1; frameCount = 0; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> down = new();
        static readonly Dictionary<string, float> axes = new();
        public static void PressKey(KeyCode k) => down.Add(k);
        public static void SetAxis(string name, float v) => axes[name] = v;
        internal static void EndFrame() => down.Clear();
        public static bool GetKeyDown(KeyCode k) => down.Contains(k);
        public static float GetAxis(string name) => axes.TryGetValue(name, out var v) ? v : 0;
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor, WebGLPlayer }

    public static class Application
    {
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;
        public static int targetFrameRate = -1;
        public static bool quitRequested;
        public static readonly List<string> openedURLs = new();
        public static void OpenURL(string url) { openedURLs.Add(url); Debug.Log("OpenURL " + url); }
        /// <summary>
        /// Unlike Unity, which ends the player (and does nothing in the editor), this only sets
        /// quitRequested, logs, and broadcasts OnApplicationQuit; any call after the first returns
        /// early.
        /// </summary>
        public static void Quit()
        {
            if (quitRequested) return;
            quitRequested = true;
            Debug.Log("Application.Quit");
            Engine.Broadcast("OnApplicationQuit");
        }
    }

    public static class Debug
    {
        public static readonly List<string> lines = new();
        public static void Log(object m) { var s = m?.ToString() ?? "Null"; lines.Add(s); Console.WriteLine(s); }
        public static void LogError(object m) => Log("Error: " + m);
        public static void LogException(Exception e) => Log("Exception: " + e);
    }

    public static class PlayerPrefs
    {
        public static string path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.txt";
        static Dictionary<string, string> data;
        static string loadedFrom;
        static Dictionary<string, string> Data
        {
            get
            {
                if (data != null && loadedFrom == path) return data;
                data = new(); loadedFrom = path;
                if (File.Exists(path))
                    foreach (var l in File.ReadAllLines(path)) { var i = l.IndexOf('\t'); if (i > 0) data[Uri.UnescapeDataString(l[..i])] = Uri.UnescapeDataString(l[(i + 1)..]); }
                return data;
            }
        }
        public static void Save() => File.WriteAllLines(path, Data.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value)));
        /// <summary>
        /// Every set or delete here writes the whole file at once, whereas Unity keeps PlayerPrefs
        /// changes in memory until Save or a normal quit.
        /// </summary>
        static void Set(string k, string v) { Data[k] = v; Save(); }
        public static bool HasKey(string k) => Data.ContainsKey(k);
        public static void DeleteKey(string k) { Data.Remove(k); Save(); }
        public static void SetInt(string k, int v) => Set(k, v.ToString());
        public static void SetString(string k, string v) => Set(k, v ?? "");
        public static int GetInt(string k, int d = 0) => Data.TryGetValue(k, out var v) && int.TryParse(v, out var i) ? i : d;
        public static string GetString(string k, string d = "") => Data.TryGetValue(k, out var v) ? v : d;
    }

    public class WaitForSeconds
    {
        internal float seconds, until;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WWW : IDisposable
    {
        static readonly Dictionary<string, HttpClient> clients = new();
        readonly Task<string> task;
        public WWW(string url)
        {
            var proxy = Environment.GetEnvironmentVariable("http_proxy") ?? "";
            if (!clients.TryGetValue(proxy, out var client))
                clients[proxy] = client = new HttpClient(new HttpClientHandler { Proxy = proxy == "" ? null : new System.Net.WebProxy(proxy), UseProxy = proxy != "" }) { Timeout = TimeSpan.FromSeconds(10) };
            task = client.GetStringAsync(url);
        }
        internal void Wait() { try { task.Wait(); } catch { } }
        /// <summary>
        /// Reading text or error here blocks until the request ends. Unity's WWW does not wait, so
        /// callers poll isDone or yield it first.
        /// </summary>
        public string text { get { Wait(); return task.IsCompletedSuccessfully ? task.Result : ""; } }
        public string error { get { Wait(); return task.IsCompletedSuccessfully ? null : task.Exception?.GetBaseException().Message ?? "failed"; } }
        public void Dispose() { }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string h) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string t) { } }
    [AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string m) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class RequireComponent : Attribute { public RequireComponent(Type t) { } }

    public static class QualitySettings
    {
        public static int level;
        public static void SetQualityLevel(int l, bool applyExpensive = true) => level = l;
        public static int GetQualityLevel() => level;
    }
    public enum CursorLockMode { None, Locked, Confined }
    public static class Cursor { public static CursorLockMode lockState; }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene { public string name; }
    public class AsyncOperation { }
    public static class SceneManager
    {
        public static readonly Dictionary<int, (string name, Action build)> scenes = new();
        static int current = -1, pending = -1;
        public static bool loadPending => pending >= 0;
        public static Scene GetActiveScene() => new Scene { name = scenes.TryGetValue(current, out var s) ? s.name : "" };
        public static void LoadScene(int index) => pending = index;
        public static AsyncOperation LoadSceneAsync(int index) { LoadScene(index); return new AsyncOperation(); }
        public static void Load(int index)
        {
            current = index;
            Debug.Log("Loaded scene " + index + " " + scenes[index].name);
            Engine.LoadScene(scenes[index].build);
        }
        internal static void LoadPending()
        {
            if (pending < 0) return;
            var i = pending; pending = -1;
            Load(i);
        }
    }
}
