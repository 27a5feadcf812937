// The console host: plays the Unity player's part (scenes, frame loop, typed input).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    public const float FrameTime = 0.02f;

    public static void Reset()
    {
        Engine.Reset();
        PhotonNetwork.Reset();
        Application.quitRequested = false;
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Application.openedURLs.Clear();
        Debug.lines.Clear();
        UnityEngine.Advertisements.Advertisement.Reset();
        PhotonStreaming.Reset();
        Scenes.Register();
    }

    public static void Start(int scene = 0)
    {
        SceneManager.Load(scene);
        Frame();
    }

    public static void Frame() => Engine.Step(FrameTime);

    static void Ready()
    {
        for (int i = 0; i < 10 && (Engine.Starting() || SceneManager.loadPending || PhotonNetwork.callbacksPending); i++) Frame();
    }

    public static void Wait(float seconds)
    {
        for (float t = 0; t < seconds - 1e-4f && !Application.quitRequested; t += FrameTime) Frame();
    }

    public static void Run(TextReader input)
    {
        string line;
        while (!Application.quitRequested && (line = input.ReadLine()) != null)
            if (!Command(line)) break;
    }

    public static bool Command(string line)
    {
        var parts = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0) return true;
        switch (parts[0])
        {
            case "quit": return false;
            case "look": Look(); return true;
            case "wait" when parts.Length > 1 && float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var s): Wait(s); return true;
            case "axis" when parts.Length > 2: Axis(parts[1] + " " + parts[2]); return true;
            case "key" when parts.Length > 1 && Enum.TryParse<KeyCode>(parts[1], out var k): Ready(); Input.PressKey(k); Frame(); return true;
            case "type" when parts.Length > 1:
                Ready();
                var target = Find(parts[1]);
                var field = target?.GetComponent<InputField>();
                var slider = target?.GetComponent<Slider>();
                if (field != null) field.Type(parts.Length > 2 ? parts[2] : "");
                else if (slider != null && parts.Length > 2 && float.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out var v)) slider.Move(v);
                else { Console.WriteLine("no input field or slider " + parts[1]); return true; }
                Frame();
                return true;
            case "click" when parts.Length > 2:
                Ready();
                Click(parts[1], parts[2]);
                Frame();
                return true;
            default: Console.WriteLine("unknown command: " + line); return true;
        }
    }

    public static GameObject Find(string name) => Engine.Live().FirstOrDefault(g => g.name == name && g.activeInHierarchy);

    static void Axis(string rest)
    {
        var i = rest.LastIndexOf(' ');
        if (float.TryParse(rest[(i + 1)..], NumberStyles.Float, CultureInfo.InvariantCulture, out var v)) { Input.SetAxis(rest[..i].Trim(), v); Frame(); }
        else Console.WriteLine("no axis value in " + rest);
    }

    static void Click(string target, string rest)
    {
        var go = Find(target);
        if (go == null) { Console.WriteLine("no active object " + target); return; }
        var words = rest.Split(' ', 2);
        foreach (var c in go.GetComponents<MonoBehaviour>())
        {
            var m = c.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(x => x.Name == words[0] && x.GetParameters().Length == (words.Length > 1 ? 1 : 0));
            if (m == null) continue;
            try
            {
                foreach (var h in go.GetComponents<UnityEngine.EventSystems.IPointerClickHandler>()) h.OnPointerClick(new UnityEngine.EventSystems.PointerEventData());
                m.Invoke(c, words.Length > 1 ? new[] { Arg(words[1], m.GetParameters()[0].ParameterType) } : null);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            catch (Exception e) { Debug.LogException(e); }
            return;
        }
        Console.WriteLine("no method " + rest + " on " + target);
    }

    static object Arg(string s, Type t) =>
        t == typeof(string) ? s : t.IsEnum ? Enum.Parse(t, s) : Convert.ChangeType(s, t, CultureInfo.InvariantCulture);

    public static void Look()
    {
        Console.WriteLine("scene " + SceneManager.GetActiveScene().name);
        foreach (var g in Engine.Live().Where(g => g.activeInHierarchy))
        {
            var parent = g.transform.parent;
            if (parent != null && parent.parent == null && parent.gameObject.name == "Canvas" && g.transform.childCount > 0) Console.WriteLine("screen " + g.name);
            var text = g.GetComponent<Text>();
            if (text != null && text.enabled && text.text != "") Console.WriteLine("  " + g.name + ": " + text.text);
            var field = g.GetComponent<InputField>();
            if (field != null) Console.WriteLine("  " + g.name + ": [" + field.text + "]");
        }
    }
}
