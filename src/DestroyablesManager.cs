/*
 * Keeps the destroyed state of the scene's walls the same on every client. Damage travels by RPC
 * as a list index, and the master client sends late joiners a snapshot array.
 */
using System.Collections.Generic;
using UnityEngine;

public class DestroyablesManager : MonoBehaviour
{
    public PhotonView pv;
    /// <summary>
    /// Each wall's index in this list must equal its id, because DamageToWall uses the id as the
    /// index.
    /// </summary>
    public List<DestroyableWall> destroyableWalls;


    [PunRPC]
    public void DamageToWall(int wallId)
    {
        // Ids outside the list are ignored instead of throwing.
        if (wallId < 0 || wallId >= destroyableWalls.Count)
        {
            return;
        }
        destroyableWalls[wallId].SyncDamage();
    }
    [PunRPC]
    public void SyncHealths(bool[] _destroyes)
    {
        if (_destroyes == null)
        {
            return;
        }
        // Only the overlapping length is applied. An entry of false resets the flag but does not
        // re-enable a wall that is already hidden.
        int count = Mathf.Min(destroyableWalls.Count, _destroyes.Length);
        for (int i = 0; i < count; i++)
        {
            DestroyableWall currentWall = destroyableWalls[i];
            currentWall.isDestroyed = _destroyes[i];
            if (currentWall.isDestroyed)
            {
                currentWall.DirectDisable();
            }
        }
    }

    void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        // Only the master client answers, and only the joining player receives the snapshot.
        if (PhotonNetwork.isMasterClient)
        {
            bool[] _boolIsDestroyes = new bool[destroyableWalls.Count];

            for (int i = 0; i < destroyableWalls.Count; i++)
            {
                _boolIsDestroyes[i] = destroyableWalls[i].isDestroyed;
                if (_boolIsDestroyes[i])
                {
                    print("Destroyed Wall ID= " + i);
                }
            }

            pv.RPC("SyncHealths", newPlayer, _boolIsDestroyes);
        }
    }
}
