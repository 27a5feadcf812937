// Stand-in for Photon PUN and its cloud: one in-process server with regions, rooms, players, views and RPC routing.
using Stopwatch = System.Diagnostics.Stopwatch;
using System.Reflection;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public enum CloudRegionCode { eu, us, asia }
public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }

[AttributeUsage(AttributeTargets.Method)] public class PunRPC : Attribute { }

public class TypedLobby { public static readonly TypedLobby Default = new(); }

public class RoomOptions
{
    public int MaxPlayers;
    public bool IsVisible = true, IsOpen = true;
    public Hashtable CustomRoomProperties = new();
    public string[] CustomRoomPropertiesForLobby;
}

public class Sent
{
    public int viewID;
    public string method;
    public object[] args;
    public override string ToString() => method + "(" + string.Join(", ", args.Select(a => a is Array x ? "[" + string.Join(",", x.Cast<object>()) + "]" : a)) + ") on " + viewID;
}

public class PhotonPlayer
{
    public int ID;
    public string NickName = "";
    public bool IsLocal;
    public readonly Hashtable CustomProperties = new();
    public readonly List<Sent> received = new();
    public PhotonPlayer(bool local, int id, string name) { IsLocal = local; ID = id; NickName = name; }
    public override string ToString() => "#" + ID + " " + NickName;
}

public class PunTeams { public enum Team : byte { none, red, blue } }

public static class PhotonPlayerExtensions
{
    public static void SetScore(this PhotonPlayer p, int score, string key) => p.CustomProperties[key] = score;
    public static void AddScore(this PhotonPlayer p, int add, string key) => p.SetScore(p.GetScore(key) + add, key);
    public static int GetScore(this PhotonPlayer p, string key) => p.CustomProperties[key] is int i ? i : 0;
    public static void SetTeam(this PhotonPlayer p, PunTeams.Team team) => p.CustomProperties["team"] = (byte)team;
    public static PunTeams.Team GetTeam(this PhotonPlayer p) => p.CustomProperties["team"] is byte b ? (PunTeams.Team)b : PunTeams.Team.none;
}

public class Room
{
    public string name;
    public CloudRegionCode region;
    public bool open = true, visible = true;
    public int MaxPlayers;
    public Hashtable CustomProperties = new();
    public readonly List<PhotonPlayer> players = new();
    public readonly List<Sent> buffered = new();
    public PhotonPlayer master;
    internal int nextActor = 1, nextView = 1;
    public bool IsOpen { get => open; set => open = value; }
    public bool IsVisible { get => visible; set => visible = value; }
    public int PlayerCount => players.Count;
}

public class PhotonMessageInfo { }

public class PhotonStream
{
    readonly List<object> data;
    int read;
    public bool isWriting { get; }
    public bool isReading => !isWriting;
    public PhotonStream(bool write, List<object> data) { isWriting = write; this.data = data; }
    public void SendNext(object o) => data.Add(o);
    public object ReceiveNext() => data[read++];
}

public static class PhotonNetwork
{
    public static readonly Dictionary<string, GameObject> prefabs = new();
    public static readonly Dictionary<CloudRegionCode, List<Room>> server = new();
    public static PhotonPlayer player = new(true, -1, "");
    public static Room room;
    public static CloudRegionCode region;
    public static bool connected, isMessageQueueRunning = true;
    static readonly Queue<Action> callbacks = new();
    static readonly Action dispatch = Dispatch;
    public static bool callbacksPending => isMessageQueueRunning && callbacks.Count > 0;

    public static bool isMasterClient => room != null && room.master == player;
    public static PhotonPlayer masterClient => room?.master;
    public static PhotonPlayer[] playerList => room?.players.ToArray() ?? new[] { player };
    public static PhotonPlayer[] otherPlayers => room?.players.Where(p => p != player).ToArray() ?? new PhotonPlayer[0];
    public static int countOfPlayers => Rooms(region).Sum(r => r.players.Count(p => !p.IsLocal)) + (connected ? 1 : 0);
    public static List<Room> Rooms(CloudRegionCode r) => server.TryGetValue(r, out var l) ? l : server[r] = new List<Room>();

    static void Post(string message, params object[] args)
    {
        if (!Engine.tickers.Contains(dispatch)) Engine.tickers.Add(dispatch);
        callbacks.Enqueue(() => Engine.Broadcast(message, args));
    }
    static void Dispatch()
    {
        if (!isMessageQueueRunning) return;
        for (int n = callbacks.Count; n > 0 && isMessageQueueRunning; n--) callbacks.Dequeue()();
    }

    /// <summary>
    /// Sends only OnJoinedLobby, with connected set on the next dispatch; PUN calls
    /// OnConnectedToPhoton first. gameVersion is ignored, so any versions meet.
    /// </summary>
    public static bool ConnectToRegion(CloudRegionCode code, string gameVersion)
    {
        if (connected) Leave();
        region = code;
        callbacks.Enqueue(() => { connected = true; Debug.Log("Photon: connected to " + region); });
        Post("OnJoinedLobby");
        return true;
    }
    /// <summary>
    /// Times a local room count, so it reads near zero, unlike PUN's round trip to the server.
    /// </summary>
    public static int GetPing()
    {
        var sw = Stopwatch.StartNew();
        Rooms(region).Count();
        return (int)sw.ElapsedMilliseconds;
    }
    public static void Disconnect()
    {
        if (!connected) return;
        Leave();
        connected = false;
        Debug.Log("Photon: disconnected");
        Post("OnDisconnectedFromPhoton");
    }
    static void Leave()
    {
        if (room == null) return;
        room.players.Remove(player);
        if (room.master == player) room.master = room.players.FirstOrDefault();
        if (room.players.Count == 0) Rooms(room.region).Remove(room);
        room = null;
    }

    public static bool JoinRandomRoom() => JoinRandomRoom(null, 0);
    /// <summary>
    /// Returns false when nothing matches, where PUN returns true once the request is sent;
    /// expected keys match any room property, not only those in CustomRoomPropertiesForLobby.
    /// </summary>
    public static bool JoinRandomRoom(Hashtable expected, int maxPlayers)
    {
        var r = Rooms(region).FirstOrDefault(x => x.open && x.visible && (x.MaxPlayers == 0 || x.players.Count < x.MaxPlayers)
            && (maxPlayers == 0 || x.MaxPlayers == maxPlayers)
            && (expected == null || expected.All(e => Equals(x.CustomProperties[e.Key], e.Value))));
        if (r == null) { Post("OnPhotonRandomJoinFailed"); return false; }
        Join(r);
        return true;
    }
    /// <summary>
    /// A null or taken name is kept as given, where PUN generates one or fails with
    /// OnPhotonCreateRoomFailed; OnCreatedRoom is never sent.
    /// </summary>
    public static bool CreateRoom(string name, RoomOptions options, TypedLobby lobby)
    {
        var r = new Room { name = name, region = region, open = options.IsOpen, visible = options.IsVisible, MaxPlayers = options.MaxPlayers };
        foreach (var p in options.CustomRoomProperties ?? new Hashtable()) r.CustomProperties[p.Key] = p.Value;
        Rooms(region).Add(r);
        Join(r);
        return true;
    }
    static void Join(Room r)
    {
        player.ID = r.nextActor++;
        r.players.Add(player);
        r.master ??= player;
        room = r;
        Debug.Log("Photon: joined room " + r.name);
        Post("OnJoinedRoom");
    }

    /// <summary>
    /// The object exists only here: nothing reaches other players, group is ignored, and prefabs
    /// come from the prefabs dictionary, not Resources.
    /// </summary>
    public static GameObject Instantiate(string path, Vector3 pos, Quaternion rot, int group) => Spawn(path, pos, rot, player);
    public static GameObject InstantiateSceneObject(string path, Vector3 pos, Quaternion rot, int group, object[] data) => isMasterClient ? Spawn(path, pos, rot, null) : null;
    public static GameObject Spawn(string path, Vector3 pos, Quaternion rot, PhotonPlayer owner)
    {
        if (!prefabs.TryGetValue(path, out var prefab)) { Debug.LogError("Photon: no prefab at " + path); return null; }
        var used = UnityEngine.Object.FindObjectsOfType<PhotonView>().Select(v => v.viewID).ToHashSet();
        return Engine.Instantiate(prefab, pos, rot, go =>
        {
            foreach (var v in go.GetComponentsInChildren<PhotonView>(true))
            {
                do v.viewID = (owner?.ID ?? 0) * 1000 + (room == null ? 1 : room.nextView++); while (room != null && used.Contains(v.viewID));
                v.ownerId = owner?.ID ?? 0;
                v.instantiated = true;
                v.prefabPath = path;
            }
        });
    }
    /// <summary>
    /// Destroys the local object only, with no ownership check and nothing sent to others.
    /// </summary>
    public static void Destroy(PhotonView view) { if (view) Destroy(view.gameObject); }
    public static void Destroy(GameObject go) { if (go) UnityEngine.Object.Destroy(go); }
    public static void DestroyPlayerObjects(PhotonPlayer p)
    {
        foreach (var v in UnityEngine.Object.FindObjectsOfType<PhotonView>().Where(v => v.instantiated && v.ownerId == p.ID)) Destroy(v.gameObject);
    }

    /// <summary>
    /// ViaServer targets run the local call at once, where PUN waits for the server's echo.
    /// </summary>
    internal static void Route(PhotonView view, string method, object target, object[] args)
    {
        var sent = new Sent { viewID = view.viewID, method = method, args = args };
        var others = room?.players.Where(p => p != player).ToList() ?? new List<PhotonPlayer>();
        bool local;
        switch (target)
        {
            case PhotonPlayer p: local = p == player; if (!local) p.received.Add(sent); break;
            case PhotonTargets.MasterClient: local = room == null || isMasterClient; if (!local) room.master.received.Add(sent); break;
            case PhotonTargets t:
                local = t != PhotonTargets.Others && t != PhotonTargets.OthersBuffered;
                foreach (var p in others) p.received.Add(sent);
                if (t == PhotonTargets.AllBuffered || t == PhotonTargets.OthersBuffered || t == PhotonTargets.AllBufferedViaServer) room?.buffered.Add(sent);
                break;
            default: local = false; break;
        }
        if (local) Execute(view, method, args);
    }

    public static void Execute(PhotonView view, string method, params object[] args)
    {
        bool found = false;
        foreach (var b in view.GetComponents<UnityEngine.MonoBehaviour>())
        {
            var m = b.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(x => x.Name == method && x.IsDefined(typeof(PunRPC), true) && Fits(x, args));
            if (m == null) continue;
            found = true;
            try { m.Invoke(b, args); } catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }
        if (!found) Debug.LogError("PhotonView with ID " + view.viewID + " has no method \"" + method + "\" marked with the [PunRPC]");
    }
    static bool Fits(MethodInfo m, object[] args)
    {
        var ps = m.GetParameters();
        return ps.Length == args.Length && ps.Zip(args).All(z => z.Second == null ? !z.First.ParameterType.IsValueType : z.First.ParameterType.IsInstanceOfType(z.Second));
    }

    public static PhotonPlayer AddRemotePlayer(string name)
    {
        var p = new PhotonPlayer(false, room.nextActor++, name);
        room.players.Add(p);
        p.received.AddRange(room.buffered);
        Engine.Broadcast("OnPhotonPlayerConnected", p);
        return p;
    }
    /// <summary>
    /// Switches at once with no master-client check, unlike PUN, where only the current master may
    /// ask.
    /// </summary>
    public static void SetMasterClient(PhotonPlayer p)
    {
        room.master = p;
        Engine.Broadcast("OnMasterClientSwitched", p);
    }
    public static void Reset()
    {
        server.Clear(); callbacks.Clear(); room = null; connected = false; isMessageQueueRunning = true;
        player = new PhotonPlayer(true, -1, ""); prefabs.Clear();
    }
}
