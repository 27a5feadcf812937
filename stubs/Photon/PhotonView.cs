// Stand-in for Photon PUN's view components: PhotonView, Photon.MonoBehaviour, PhotonTransformView, PhotonAnimatorView.
using UnityEngine;

public class PhotonView : Photon.MonoBehaviour
{
    public int viewID;
    public int ownerId;
    public bool instantiated;
    public string prefabPath;
    public List<Component> ObservedComponents = new();

    public bool isSceneView => ownerId == 0;
    public PhotonPlayer owner => isSceneView ? PhotonNetwork.masterClient : PhotonNetwork.playerList.FirstOrDefault(p => p.ID == ownerId);
    public bool isMine => ownerId == PhotonNetwork.player.ID && PhotonNetwork.room != null || isSceneView && PhotonNetwork.isMasterClient;

    public void RPC(string method, PhotonTargets target, params object[] args) => PhotonNetwork.Route(this, method, target, args ?? new object[0]);
    public void RPC(string method, PhotonPlayer target, params object[] args) => PhotonNetwork.Route(this, method, target, args ?? new object[0]);
    /// <summary>
    /// Sets the owner locally only, with no ownership option check and nothing sent to others.
    /// </summary>
    public void TransferOwnership(PhotonPlayer p) => ownerId = p?.ID ?? 0;
    public void TransferOwnership(int id) => ownerId = id;
    public static PhotonView Find(int id) => FindObjectsOfType<PhotonView>().FirstOrDefault(v => v.viewID == id);
}

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView => GetComponent<PhotonView>();
    }
}

public class PhotonTransformView : UnityEngine.MonoBehaviour { }
public class PhotonAnimatorView : UnityEngine.MonoBehaviour { }
