/*
 * Shared fixtures for the game tests. Each GameTest constructor points PlayerPrefs at a fresh temp
 * file, writes back the starting values of the game's static fields, resets the Host and sets the
 * keys again, so every test starts from the same state. DataServer copies the rf2 data into a temp
 * folder, serves it with a local Python process and routes WWW requests through it as a proxy.
 * Scene resolves live objects by name, and MatchTest.StartMatch connects, builds a room and loads
 * the map scene.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    readonly string prefs = Path.GetTempFileName();
    /// <summary>
    /// Holds the value of each static field in the game assembly that is neither const nor
    /// readonly, taken once on first use of GameTest; each constructor writes these back.
    /// </summary>
    static readonly (FieldInfo, object)[] statics = typeof(GameSettings).Assembly.GetTypes()
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
        .Where(f => !f.IsLiteral && !f.IsInitOnly).Select(f => (f, f.GetValue(null))).ToArray();

    protected GameTest()
    {
        // GetTempFileName creates the file, so it is deleted to let PlayerPrefs start with no
        // saved keys.
        File.Delete(prefs);
        PlayerPrefs.path = prefs;
        foreach (var (field, value) in statics) field.SetValue(null, value);
        Host.Reset();
        GameSettings.SetKeys();
    }

    public virtual void Dispose() => File.Delete(prefs);

    protected static GameObject Obj(string name) => Host.Find(name);
    protected static bool Active(string name) => Host.Find(name) != null;
    protected static void Do(string command) => Host.Command(command);
}

public sealed class DataServer : IDisposable
{
    public readonly string root = Directory.CreateTempSubdirectory("gamedata").FullName;
    readonly Process process;

    public DataServer()
    {
        var stand = Path.Combine(AppContext.BaseDirectory, "../../../../stubs/gamedata");
        Directory.CreateDirectory(Path.Combine(root, "rf2"));
        foreach (var f in Directory.GetFiles(Path.Combine(stand, "rf2"))) File.Copy(f, Path.Combine(root, "rf2", Path.GetFileName(f)));
        process = Process.Start(new ProcessStartInfo("python3", $"\"{Path.Combine(stand, "server.py")}\" 0 \"{root}\"") { RedirectStandardOutput = true });
        // The server is started with a port argument of 0, and the last word of its first output
        // line is taken as the port it listens on.
        var port = process.StandardOutput.ReadLine().Split(' ')[^1];
        // WWW reads http_proxy when each request is made, so later requests go through this
        // server.
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + port);
    }

    public void Write(string file, string text) => File.WriteAllText(Path.Combine(root, "rf2", file), text);
    public string Read(string file) => File.ReadAllText(Path.Combine(root, "rf2", file));

    public void Dispose()
    {
        process.Kill();
        Environment.SetEnvironmentVariable("http_proxy", null);
        Directory.Delete(root, true);
    }
}

public static class Scene
{
    public static string Name => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
    /// <summary>
    /// Enumerable.First throws when no live object has that name, which fails the test.
    /// </summary>
    public static GameObject Find(string obj) => System.Linq.Enumerable.First(Engine.Live(), g => g.name == obj);
    public static T Get<T>(string obj) => Find(obj).GetComponent<T>();
    public static string Text(string obj) => Get<UnityEngine.UI.Text>(obj).text;
}

public abstract class MatchTest : GameTest
{
    protected ScoreManager sm => Scene.Get<ScoreManager>("World");
    protected DeploymentManager dm => Scene.Get<DeploymentManager>("World");
    protected PhotonView world => Scene.Get<PhotonView>("World");

    /// <summary>
    /// Example: StartMatch(1, false, red) adds one red player named Other0 with actor number 90,
    /// makes it master and starts scene 2, which the tests expect to be Map1.
    /// </summary>
    protected static Room StartMatch(int map = 1, bool master = true, params PunTeams.Team[] others)
    {
        PhotonNetwork.player.NickName = "Robert";
        PhotonNetwork.ConnectToRegion(CloudRegionCode.eu, GameSettings.GAME_VERSION);
        Host.Frame();
        var room = new Room { name = "Test", region = CloudRegionCode.eu, MaxPlayers = 14 };
        room.CustomProperties["map"] = map;
        for (int i = 0; i < others.Length; i++)
        {
            var p = new PhotonPlayer(false, 90 + i, "Other" + i);
            p.SetTeam(others[i]);
            room.players.Add(p);
        }
        if (!master) room.master = room.players[0];
        PhotonNetwork.Rooms(CloudRegionCode.eu).Add(room);
        PhotonNetwork.JoinRandomRoom();
        Host.Frame();
        Host.Start(map + 1);
        return room;
    }
}
