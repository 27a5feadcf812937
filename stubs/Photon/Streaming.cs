// Stand-in for Photon PUN's view synchronisation: observed components write a PhotonStream ten times a second for the other players, and a remote copy reads what its owner sent.
using UnityEngine;

public static class PhotonStreaming
{
    public static float interval = 0.1f;
    static float next;
    public static readonly Action tick = Tick;

    /// <summary>
    /// With no ObservedComponents, every enabled behaviour that has OnPhotonSerializeView is used,
    /// whereas PUN serializes only the observed list.
    /// </summary>
    static IEnumerable<UnityEngine.MonoBehaviour> Observers(PhotonView v) =>
        (v.ObservedComponents.Count > 0 ? v.ObservedComponents.OfType<UnityEngine.MonoBehaviour>() : v.GetComponents<UnityEngine.MonoBehaviour>())
        .Where(b => b.isActiveAndEnabled && Engine.FindMethod(b.GetType(), "OnPhotonSerializeView", 2)?.GetParameters().Length == 2);

    public static object[] Write(PhotonView v)
    {
        var data = new List<object>();
        var stream = new PhotonStream(true, data);
        foreach (var b in Observers(v)) Engine.Call(b, "OnPhotonSerializeView", stream, new PhotonMessageInfo());
        return data.ToArray();
    }

    public static void Read(PhotonView v, params object[] values)
    {
        var stream = new PhotonStream(false, values.ToList());
        foreach (var b in Observers(v)) Engine.Call(b, "OnPhotonSerializeView", stream, new PhotonMessageInfo());
    }

    static void Tick()
    {
        if (Time.time < next || PhotonNetwork.room == null) return;
        next = Time.time + interval;
        var others = PhotonNetwork.otherPlayers;
        if (others.Length == 0) return;
        foreach (var v in UnityEngine.Object.FindObjectsOfType<PhotonView>().Where(v => v.isMine && v.gameObject.activeInHierarchy))
        {
            var data = Write(v);
            if (data.Length == 0) continue;
            foreach (var p in others) p.received.Add(new Sent { viewID = v.viewID, method = "OnPhotonSerializeView", args = data });
        }
    }

    public static void Reset()
    {
        next = 0;
        if (!Engine.tickers.Contains(tick)) Engine.tickers.Add(tick);
    }
}
