/*
 * While the soldier stays inside a collider tagged as a conquest area, it reports its team to the
 * master client at most once every five seconds. It also raises a capture score notice unless the
 * point is already fully held by that team.
 */
using UnityEngine;

public class ConquestSoldier : MonoBehaviour
{
    private float currentSendRPCTimer;
    public string teamName;
    /// <summary>
    /// Seconds between reports. Update adds frame time to the timer, so the first report waits
    /// until more than 5 seconds have passed since spawn.
    /// </summary>
    private float sendRPCTimer = 5;

    private void OnTriggerStay(Collider other)
    {
        if (other.tag == "ConquestArea" && currentSendRPCTimer > sendRPCTimer)
        {
            currentSendRPCTimer = 0;
            print("Cc.myteam=" + teamName);
            other.GetComponentInParent<PhotonView>().RPC("GetTeamPoint", PhotonTargets.MasterClient, teamName);

            ConquestPoint conquestPoint = other.GetComponentInParent<ConquestPoint>();
            // "Red Force" pushes the value toward -100 and any other team toward +100. The notice
            // shows only while the value hasn't reached that team's end, so Red at -100 gets no
            // notice.
            if (teamName == "Red Force")
            {
                if (conquestPoint.conquestValue > -100)
                {
                    ScoreHudManager.HudResult("capture", string.Empty, string.Empty, GameSettings.captureFlagPoint, false, false);
                }
            }
            else if (conquestPoint.conquestValue < 100)
            {
                ScoreHudManager.HudResult("capture", string.Empty, string.Empty, GameSettings.captureFlagPoint, false, false);
            }
        }
    }

    private void Update()
    {
        currentSendRPCTimer += Time.deltaTime;
    }
}
