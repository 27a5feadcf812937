/*
 * Tracks a capture value for one deployment area that runs from -100 (fully red) to 100 (fully
 * blue). Any client may call GetTeamPoint to push the value 10 toward a team. The new value is
 * broadcast through CurrentConquestValue, which moves the flag, recolors the fill images and sets
 * the area's capture state. While the value is past ±50, the master client awards the holding team
 * a point every 7 seconds. Newly joined players get the current value and scores from the master.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ConquestPoint : MonoBehaviour
{
	public DeploymentManager dm;

	public int deployAreaIndex;

	public DeploymentManager.DeploymentArea conquestArea;

	public Color redForceColor;

	public Color blueForceColor;

	public int conquestValue;

	public Transform flagTrans;

	public Material redForceMaterial;

	public Material blueForceMaterial;

	private Vector3 targetFlagPos;

	[SerializeField]
	private bool isLongFlagPole;

	private float currentSendPointTimer;

	private float sendPointTimer = 7f;

	private PhotonView pv;

	private PhotonView scoreManagerPV;

	private ScoreManager sm;

	private void Awake()
	{
		// The int overload of Random.Range excludes 7, so the first send happens after a whole
		// number of seconds from 0 to 6.
		currentSendPointTimer = Random.Range(0, 7);
		pv = GetComponent<PhotonView>();
		scoreManagerPV = dm.GetComponent<PhotonView>();
		sm = dm.GetComponent<ScoreManager>();
		targetFlagPos = flagTrans.localPosition;
		conquestArea = dm.deployAreas[deployAreaIndex];
		redForceColor = dm.forces[0].color;
		blueForceColor = dm.forces[1].color;
	}

	private void Update()
	{
		// Lerp with a deltaTime factor covers part of the remaining gap each frame, so the flag
		// eases toward targetFlagPos.
		flagTrans.localPosition = Vector3.Lerp(flagTrans.localPosition, targetFlagPos, Time.deltaTime);
		if (!PhotonNetwork.isMasterClient)
		{
			return;
		}
		// Only the master counts down and sends points, so each interval produces one point rather
		// than one per client.
		currentSendPointTimer += Time.deltaTime;
		if (currentSendPointTimer > sendPointTimer)
		{
			currentSendPointTimer = 0f;
			if (conquestValue < -50)
			{
				// The RPC carries the new total (current score + 1) rather than an increment.
				int point = sm.redPoint + 1;
				scoreManagerPV.RPC("AddPointRedTeam", PhotonTargets.All, point);
			}
			else if (conquestValue > 50)
			{
				int point = sm.bluePoint + 1;
				scoreManagerPV.RPC("AddPointBlueTeam", PhotonTargets.All, point);
			}
		}
	}

	[PunRPC]
	public void GetTeamPoint(string team)
	{
		if (team == "Red Force")
		{
			print("cp-redforce");
			// Checking before subtracting keeps the value at -100: from -90 it becomes -100, and
			// from -100 it returns without any broadcast.
			if (conquestValue <= -100)
			{
				conquestValue = -100;
				return;
			}
			conquestValue -= 10;
		}
		else
		{
			print("cp-blueforce");
			if (conquestValue >= 100)
			{
				conquestValue = 100;
				return;
			}
			conquestValue += 10;
		}
		GetComponent<PhotonView>().RPC("CurrentConquestValue", PhotonTargets.All, conquestValue);
	}

	[PunRPC]
	public void CurrentConquestValue(int _value)
	{
		conquestValue = _value;
		// Starting from the current position means only y changes below.
		targetFlagPos = flagTrans.localPosition;
		if (_value < 0)
		{
			// Example: _value -70 gives fill 0.7, so the flag y is 0.7*10+6 = 13 on a long pole or
			// 9 on a short one.
			float fill = _value / -100f;
			if (isLongFlagPole)
			{
				targetFlagPos.y = fill * 10f + 6f;
			}
			else
			{
				targetFlagPos.y = fill * 10f + 2f;
			}
			conquestArea.capturingImage.fillAmount = fill;
			conquestArea.topCapturingImage.fillAmount = fill;
			conquestArea.topCapturingImage.color = redForceColor;
			conquestArea.worldCapturingImage.fillAmount = fill;
			conquestArea.worldCapturingImage.color = redForceColor;
			conquestArea.capturingImage.color = redForceColor;
			flagTrans.GetComponent<MeshRenderer>().material = redForceMaterial;
			if (_value < -50)
			{
				// Every client sets isCaptured, but only the master sends CaptureFlagRed, so the
				// capture score rises once per crossing of -50.
				if (!dm.deployAreas[deployAreaIndex].isCaptured)
				{
					if (PhotonNetwork.isMasterClient)
					{
						scoreManagerPV.RPC("CaptureFlagRed", PhotonTargets.All, sm.redCaptureFlagScore + 1);
					}
					dm.deployAreas[deployAreaIndex].isCaptured = true;
					dm.deployAreas[deployAreaIndex].capturedForce = dm.forces[0];
				}
			}
			else if (dm.deployAreas[deployAreaIndex].isCaptured)
			{
				// Falling back to -50..-1 clears the capture flag, so crossing -50 again scores a
				// fresh capture.
				dm.deployAreas[deployAreaIndex].isCaptured = false;
			}
		}
		else if (_value == 0)
		{
			// At exactly 0 the flag drops and the images go white. The flag material and
			// isCaptured are left as they were.
			targetFlagPos.y = -1f;
			conquestArea.capturingImage.fillAmount = 0f;
			conquestArea.topCapturingImage.fillAmount = 0f;
			conquestArea.topCapturingImage.color = Color.white;
			conquestArea.worldCapturingImage.fillAmount = 0f;
			conquestArea.worldCapturingImage.color = Color.white;
			conquestArea.capturingImage.color = Color.white;
		}
		else
		{
			float fill = _value / 100f;
			if (isLongFlagPole)
			{
				targetFlagPos.y = fill * 10f + 6f;
			}
			else
			{
				targetFlagPos.y = fill * 10f + 2f;
			}
			conquestArea.capturingImage.fillAmount = fill;
			conquestArea.topCapturingImage.fillAmount = fill;
			conquestArea.topCapturingImage.color = blueForceColor;
			conquestArea.worldCapturingImage.fillAmount = fill;
			conquestArea.worldCapturingImage.color = blueForceColor;
			conquestArea.capturingImage.color = blueForceColor;
			flagTrans.GetComponent<MeshRenderer>().material = blueForceMaterial;
			if (_value > 50)
			{
				if (!dm.deployAreas[deployAreaIndex].isCaptured)
				{
					if (PhotonNetwork.isMasterClient)
					{
						scoreManagerPV.RPC("CaptureFlagBlue", PhotonTargets.All, sm.blueCaptureFlagScore + 1);
					}
					dm.deployAreas[deployAreaIndex].isCaptured = true;
					dm.deployAreas[deployAreaIndex].capturedForce = dm.forces[1];
				}
			}
			else if (dm.deployAreas[deployAreaIndex].isCaptured)
			{
				dm.deployAreas[deployAreaIndex].isCaptured = false;
			}
		}
	}

	private void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
	{
		// Sends to the new player only, using current totals without +1, so the existing scores
		// are copied rather than increased.
		if (PhotonNetwork.isMasterClient)
		{
			GetComponent<PhotonView>().RPC("CurrentConquestValue", newPlayer, conquestValue);
			int redPoint = sm.redPoint;
			scoreManagerPV.RPC("AddPointRedTeam", newPlayer, redPoint);
			int bluePoint = sm.bluePoint;
			scoreManagerPV.RPC("AddPointBlueTeam", newPlayer, bluePoint);
			scoreManagerPV.RPC("CaptureFlagRed", newPlayer, sm.redCaptureFlagScore);
			scoreManagerPV.RPC("CaptureFlagBlue", newPlayer, sm.blueCaptureFlagScore);
		}
	}
}
