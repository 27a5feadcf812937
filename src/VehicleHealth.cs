/*
 * Holds the health of a tank, plane or turret and drives its health bars, damage effects and
 * destruction over Photon. A hit calls TakeDamage on every client. That lowers health, scales both
 * bars, starts smoke below half health and, on the owner, shows a red vignette below a quarter or
 * a hit-direction arrow otherwise. At zero health, Explode gives kill credit on the killer's
 * client and, on the owner, kills the driver, switches to a death camera and network-destroys the
 * vehicle. SetHealthBar colors the bars by team, and the master replays it for players who join.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class VehicleHealth : MonoBehaviour
{
	public enum VehicleType
	{
		Tank,
		Plane,
		Turret
	}

	public PhotonView pv;

	public ObscuredInt health;

	public ObscuredInt currentHealth;

	public Color redColor;

	public Color blueColor;

	public Text txt_Health;

	public GameObject worldHealthUI;

	public Text txt_PlayerName;

	public RectTransform myHealthBar;

	public RectTransform othersHealthBar;

	private bool isExploded;

	public string vehicleTeam = string.Empty;

	public VehicleType vehicleType;

	public Color lowHealthColor;

	public Color normalHealthColor;

	public string ScoreHud_Name;

	public int ScoreHud_ExplodePoint;

	public TankNetwork tankNetwork;

	public PlaneNetwork planeNetwork;

	public TurretNetwork turretNetwork;

	private bool isDamaged;

	public List<ParticleSystem> damagedParticles;

	public GameObject destroyFX;

	public RectTransform direction;

	public Image img_direction;

	public DOTweenAnimation imageTweener;

	private void Start()
	{
		// Only turrets take health from GameSettings. Tanks and planes keep the values set on the
		// component.
		if (vehicleType == VehicleType.Turret)
		{
			health = GameSettings.turret_health;
			currentHealth = health;
		}
	}

	[PunRPC]
	public void SetHealthBar(string name)
	{
		vehicleTeam = name;
		// The owner sees the numeric HUD and hides the floating bar. Everyone else sees the
		// floating bar.
		if (pv.isMine)
		{
			txt_Health.text = currentHealth.ToString();
			worldHealthUI.SetActive(false);
			// Example: health 1000 gives 250, so a currentHealth of 249 shows the low color and
			// the red vignette.
			int quarterHealth = Mathf.RoundToInt(health * 0.25f);
			if (currentHealth < quarterHealth)
			{
				myHealthBar.GetComponent<Image>().color = lowHealthColor;
				WorldManager.img_vignette.color = WorldManager.vignetteRed;
			}
			else
			{
				myHealthBar.GetComponent<Image>().color = normalHealthColor;
				WorldManager.img_vignette.color = WorldManager.vignetteBlack;
			}
		}
		else
		{
			worldHealthUI.SetActive(true);
		}
		if (vehicleType == VehicleType.Tank)
		{
			if (tankNetwork.isUsing)
			{
				txt_PlayerName.text = tankNetwork.currentDriver.playerNetwork.photonView.owner.NickName;
			}
		}
		else if (vehicleType == VehicleType.Plane)
		{
			if (planeNetwork.isUsing)
			{
				txt_PlayerName.text = planeNetwork.currentDriver.playerNetwork.photonView.owner.NickName;
			}
		}
		else if (turretNetwork.isUsing)
		{
			txt_PlayerName.text = turretNetwork.currentDriver.playerNetwork.photonView.owner.NickName;
		}
		// Any team name other than "Red Force" gets the blue colors.
		if (name == "Red Force")
		{
			othersHealthBar.GetComponent<Image>().color = redColor;
			txt_PlayerName.color = redColor;
		}
		else
		{
			othersHealthBar.GetComponent<Image>().color = blueColor;
			txt_PlayerName.color = blueColor;
		}
	}

	public void DisableHealthBar()
	{
		worldHealthUI.SetActive(false);
	}

	[PunRPC]
	public void TakeDamage(int amount, int viewID)
	{
		// Damage to an unoccupied vehicle is dropped before health changes.
		if (vehicleType == VehicleType.Tank && !GetComponent<TankNetwork>().isUsing)
		{
			return;
		}
		if (vehicleType == VehicleType.Plane && !GetComponent<PlaneNetwork>().isUsing)
		{
			return;
		}
		if (vehicleType == VehicleType.Turret && !GetComponent<TurretNetwork>().isUsing)
		{
			return;
		}
		currentHealth = currentHealth - amount;
		Vector3 localScale = myHealthBar.localScale;
		float current = currentHealth;
		float max = health;
		// The ratio is clamped at 0, and a non-positive max also gives 0 so there is no division
		// by zero. Example: 300 of 1200 gives a bar scale of 0.25.
		if (health > 0)
		{
			localScale.x = current / max;
			if (localScale.x < 0f)
			{
				localScale.x = 0f;
			}
		}
		else
		{
			localScale.x = 0f;
		}
		myHealthBar.localScale = localScale;
		othersHealthBar.localScale = localScale;
		if (pv.isMine)
		{
			txt_Health.text = currentHealth.ToString();
		}
		int quarterHealth = Mathf.RoundToInt(health * 0.25f);
		int halfHealth = Mathf.RoundToInt(health * 0.5f);
		if (currentHealth < halfHealth)
		{
			// Particles restart only when crossing the half-health line, not on every hit below
			// it.
			if (!isDamaged)
			{
				isDamaged = true;
				foreach (ParticleSystem damagedParticle in damagedParticles)
				{
					damagedParticle.time = 0f;
					damagedParticle.Play();
				}
			}
		}
		else if (isDamaged)
		{
			isDamaged = false;
			foreach (ParticleSystem damagedParticle in damagedParticles)
			{
				damagedParticle.time = 0f;
				damagedParticle.Stop();
			}
		}
		if (pv.isMine)
		{
			if (currentHealth < quarterHealth)
			{
				myHealthBar.GetComponent<Image>().color = lowHealthColor;
				WorldManager.img_vignette.color = WorldManager.vignetteRed;
			}
			else
			{
				// The direction arrow appears only above a quarter health and only if the
				// attacker's view still exists.
				PhotonView attackerView = PhotonView.Find(viewID);
				if (attackerView != null)
				{
					StartCoroutine("HurtEffect", attackerView.transform);
				}
				myHealthBar.GetComponent<Image>().color = normalHealthColor;
				WorldManager.img_vignette.color = WorldManager.vignetteBlack;
			}
		}
		PhotonView killerView;
		// If the ID is 123456 or matches no view, view 1 becomes the killer view and viewID is set
		// to 123456. Later checks then skip damage and kill credit.
		if (viewID == 123456)
		{
			killerView = PhotonView.Find(1);
		}
		else if (PhotonView.Find(viewID))
		{
			killerView = PhotonView.Find(viewID);
		}
		else
		{
			killerView = PhotonView.Find(1);
			viewID = 123456;
		}
		// Only the client that owns the attacking view records the damage on its score HUD.
		if (viewID != 123456 && killerView.owner.ID == PhotonNetwork.player.ID)
		{
			ScoreHudManager.HudResult("damage", ScoreHud_Name, killerView.owner.NickName, amount, false, false);
		}
		if (currentHealth <= 0 && !isExploded)
		{
			// isExploded makes later hits after zero health not explode the vehicle again on this
			// client.
			isExploded = true;
			Explode(viewID, killerView);
		}
		else if (currentHealth < -200 && !isExploded)
		{
			Explode(viewID, killerView);
		}
	}

	public void ExplodeExitPlane()
	{
		Instantiate(destroyFX, transform.position, Quaternion.Euler(new Vector3(-90f, 0f, 0f)));
		// The effect spawns on each client that calls this, but only the owner removes the
		// networked object.
		if (pv.isMine)
		{
			PhotonNetwork.Destroy(gameObject);
		}
	}

	private void Explode(int killerID, PhotonView killerView)
	{
		// Kill credit, the kill notification and the team point are sent only from the killer's
		// own client.
		if (killerID != 123456 && killerView.owner.ID == PhotonNetwork.player.ID)
		{
			PhotonNetwork.player.AddScore(1, "kills");
			print("myKills=" + PhotonNetwork.player.GetScore("kills"));
			WorldManager.worldTransform.GetComponent<PhotonView>().RPC("AddNotification", PhotonTargets.All, 1500, killerView.owner.NickName, vehicleTeam, pv.owner.NickName);
			ScoreHudManager.HudResult("damage", ScoreHud_Name, killerView.owner.NickName, ScoreHud_ExplodePoint, false, true);
			ScoreManager scoreManager = WorldManager.worldTransform.GetComponent<ScoreManager>();
			// The point goes to the team opposite the vehicle's team. A vehicle not on "Red Force"
			// scores for red.
			if (vehicleTeam != "Red Force")
			{
				int point = scoreManager.redPoint + 1;
				WorldManager.worldTransform.GetComponent<PhotonView>().RPC("AddPointRedTeam", PhotonTargets.All, point);
			}
			else
			{
				int point = scoreManager.bluePoint + 1;
				WorldManager.worldTransform.GetComponent<PhotonView>().RPC("AddPointBlueTeam", PhotonTargets.All, point);
			}
		}
		GameObject explosion = Instantiate(destroyFX, transform.position, Quaternion.Euler(new Vector3(-90f, 0f, 0f)));
		// The owner tears down the vehicle. The driver gets lethal damage, and a death camera is
		// placed 7 units above the killer view. It targets the killer for tanks and turrets, and
		// the explosion for planes.
		if (pv.isMine)
		{
			ScoreHudManager.myVehicle = string.Empty;
			WorldManager.img_vignette.color = WorldManager.vignetteBlack;
			txt_Health.text = "0";
			ScoreManager.CloseScoreboard();
			Transform killerTransform = killerView.transform;
			if (vehicleType == VehicleType.Tank)
			{
				PlayerHealth driverHealth = GetComponent<TankNetwork>().currentDriver.GetComponent<PlayerHealth>();
				driverHealth.TakeDamage(100000, killerID, false);
				driverHealth.deathCam.target = killerTransform;
				WorldManager.currentCamera = driverHealth.deathCam.transform;
				Vector3 newCamPos = killerTransform.position;
				newCamPos.y += 7f;
				driverHealth.deathCam.transform.position = newCamPos;
				driverHealth.deathCam.gameObject.SetActive(true);
				Destroy(GetComponent<TankNetwork>().tankCamera);
			}
			else if (vehicleType == VehicleType.Plane)
			{
				PlayerHealth driverHealth = GetComponent<PlaneNetwork>().currentDriver.GetComponent<PlayerHealth>();
				driverHealth.TakeDamage(100000, killerID, false);
				driverHealth.deathCam.target = explosion.transform;
				WorldManager.currentCamera = driverHealth.deathCam.transform;
				Vector3 newCamPos = killerTransform.position;
				newCamPos.y += 7f;
				driverHealth.deathCam.transform.position = newCamPos;
				driverHealth.deathCam.gameObject.SetActive(true);
				Destroy(GetComponent<PlaneNetwork>().planeCamera);
			}
			else if (vehicleType == VehicleType.Turret)
			{
				PlayerHealth driverHealth = GetComponent<TurretNetwork>().currentDriver.GetComponent<PlayerHealth>();
				driverHealth.TakeDamage(100000, killerID, false);
				driverHealth.deathCam.target = killerTransform;
				WorldManager.currentCamera = driverHealth.deathCam.transform;
				Vector3 newCamPos = killerTransform.position;
				newCamPos.y += 7f;
				driverHealth.deathCam.transform.position = newCamPos;
				driverHealth.deathCam.gameObject.SetActive(true);
				Destroy(GetComponent<TurretNetwork>().turretCamera);
			}
			PhotonNetwork.Destroy(gameObject);
		}
	}

	[PunRPC]
	public void SyncHealth(int amount)
	{
		// Sets an absolute value. It shares the bar and particle logic with TakeDamage but never
		// gives credit, shows the arrow or explodes. The owner's bar color is also left unchanged.
		currentHealth = amount;
		Vector3 localScale = myHealthBar.localScale;
		float current = currentHealth;
		float max = health;
		if (health > 0)
		{
			localScale.x = current / max;
			if (localScale.x < 0f)
			{
				localScale.x = 0f;
			}
		}
		else
		{
			localScale.x = 0f;
		}
		myHealthBar.localScale = localScale;
		othersHealthBar.localScale = localScale;
		if (pv.isMine)
		{
			txt_Health.text = currentHealth.ToString();
		}
		int quarterHealth = Mathf.RoundToInt(health * 0.25f);
		int halfHealth = Mathf.RoundToInt(health * 0.5f);
		if (currentHealth < halfHealth)
		{
			if (!isDamaged)
			{
				isDamaged = true;
				foreach (ParticleSystem damagedParticle in damagedParticles)
				{
					damagedParticle.time = 0f;
					damagedParticle.Play();
				}
			}
		}
		else if (isDamaged)
		{
			isDamaged = false;
			foreach (ParticleSystem damagedParticle in damagedParticles)
			{
				damagedParticle.time = 0f;
				damagedParticle.Stop();
			}
		}
		if (pv.isMine)
		{
			if (currentHealth < quarterHealth)
			{
				WorldManager.img_vignette.color = WorldManager.vignetteRed;
			}
			else
			{
				WorldManager.img_vignette.color = WorldManager.vignetteBlack;
			}
		}
	}

	private void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
	{
		// Only the master responds, and only for a vehicle that hasn't exploded.
		if (!PhotonNetwork.isMasterClient || isExploded)
		{
			return;
		}
		if (vehicleType == VehicleType.Tank)
		{
			if (!GetComponent<TankNetwork>().isUsing)
			{
				worldHealthUI.SetActive(false);
				return;
			}
		}
		else if (vehicleType == VehicleType.Plane)
		{
			if (!GetComponent<PlaneNetwork>().isUsing)
			{
				worldHealthUI.SetActive(false);
				return;
			}
		}
		else if (vehicleType == VehicleType.Turret)
		{
			if (!GetComponent<TurretNetwork>().isUsing)
			{
				worldHealthUI.SetActive(false);
				return;
			}
			// Only the turret branch sends SyncHealth. Tanks and planes in use go straight to the
			// delayed SetHealthBar.
			int amount = currentHealth;
			pv.RPC("SyncHealth", newPlayer, amount);
		}
		StartCoroutine("WaitEndSync");
	}

	/// <summary>
	/// After a one-second wait, SetHealthBar goes to all clients with the stored team, which also
	/// refreshes the driver name.
	/// </summary>
	private IEnumerator WaitEndSync()
	{
		yield return new WaitForSeconds(1f);
		pv.RPC("SetHealthBar", PhotonTargets.All, vehicleTeam);
	}

	private IEnumerator HurtEffect(Transform trans)
	{
		imageTweener.DORestart();
		imageTweener.DOPlay();
		img_direction.enabled = true;
		Vector3 relativePos = trans.position - transform.position;
		Quaternion rotation = Quaternion.LookRotation(relativePos);
		// Quaternion.Angle has no sign. It is negated when the attacker lies on the vehicle's
		// right side (positive dot with transform.right), so the Z rotation points the arrow
		// toward the attacker.
		float rot = Quaternion.Angle(rotation, transform.localRotation);
		if (Vector3.Dot(transform.right, relativePos) > 0f)
		{
			rot = -rot;
		}
		direction.localRotation = Quaternion.Euler(0f, 0f, rot);
		yield return new WaitForSeconds(2f);
		img_direction.enabled = false;
	}
}
