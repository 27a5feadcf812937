/*
 * Applies a soldier's team and its random cosmetics so every client shows them the same way.
 * SetTeamMesh passes the team string to the capture, health and vehicle components. Only the
 * owning client then rolls the random props and broadcasts them through SetProps, so all copies
 * show the same puro and beard. The rolls are kept so the master client can replay both calls to a
 * player who joins later. SetLevelCloths is separate and swaps helmets for clothing based on
 * level.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterCustimization : MonoBehaviour
{
    public string myTeam;
    [SerializeField] private ConquestSoldier conquestSoldier;
    [SerializeField] private PlayerHealth ph;
    [SerializeField] private PlayerVehicleManager playerVehicleManager;
    [SerializeField] private List<GameObject> beards;
    [SerializeField] private GameObject puro;
    [SerializeField] private List<GameObject> level4cloths;
    [SerializeField] private List<GameObject> level6cloths;
    [SerializeField] private List<GameObject> helmets;

    /// <summary>
    /// The last rolls received, kept so OnPhotonPlayerConnected can resend them to a newcomer.
    /// </summary>
    private int _rndpuro;
    private int _rndbeard;

    [PunRPC]
    public void SetTeamMesh(string team, string playerName)
    {
        gameObject.name = playerName;
        myTeam = team;
        conquestSoldier.teamName = team;
        ph.SetColor(team);
        playerVehicleManager.myTeam = team;

        // On a newcomer's client this object is not owned, so a replayed SetTeamMesh sets the team
        // without rolling new props.
        if (ph.pv.isMine)
        {
            // The integer Range excludes its maximum, so this gives 0..99, and SetProps shows the
            // puro for 0..20, which is 21 values out of 100.
            int l_rndpuro = UnityEngine.Random.Range(0, 100);
            // With an empty beards list, Range(0, 0) returns 0, and the bounds check in SetProps
            // then rejects it.
            int l_rndbeard = UnityEngine.Random.Range(0, beards.Count);

            ph.pv.RPC("SetProps", PhotonTargets.All, l_rndpuro, l_rndbeard);
        }
        
    }

    [PunRPC]
    public void SetProps(int rndpuro, int rndbeard)
    {
        _rndpuro = rndpuro;
        _rndbeard = rndbeard;

        puro.SetActive(rndpuro <= 20);
        // This only activates the chosen beard and never hides other beards.
        if (rndbeard >= 0 && rndbeard < beards.Count)
        {
            beards[rndbeard].SetActive(true);
        }
    }

    public void SetLevelCloths(int level)
    {
        // Levels 3 to 5 hide the first helmet and show the level-4 set. Level 6 also shows the
        // level-6 set and hides the second helmet, so helmets needs at least two entries. Any
        // other level changes nothing.
        if (level == 3 || level == 4 || level == 5)
        {
            helmets[0].SetActive(false);
            foreach (var p_prop in level4cloths)
            {
                p_prop.SetActive(true);
            }
        }
        else if (level == 6)
        {
            helmets[0].SetActive(false);
            foreach (var p_prop in level4cloths)
            {
                p_prop.SetActive(true);
            }

            foreach (var p_prop in level6cloths)
            {
                p_prop.SetActive(true);
            }

            helmets[1].SetActive(false);
        }
    }

    void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        if (PhotonNetwork.isMasterClient)
        {
            // Sent only to the joining player. SetTeamMesh goes first, then SetProps, which
            // carries the master's stored rolls so no new random values are drawn.
            ph.pv.RPC("SetTeamMesh", newPlayer, myTeam, gameObject.name);
            ph.pv.RPC("SetProps", newPlayer, _rndpuro, _rndbeard);
        }

    }
}
