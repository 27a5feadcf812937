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
		if (pv.isMine)
		{
			txt_Health.text = currentHealth.ToString();
			worldHealthUI.SetActive(false);
			int num = Mathf.RoundToInt((int)health * 0.25f);
			if ((int)currentHealth < num)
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
		currentHealth = (int)currentHealth - amount;
		Vector3 localScale = myHealthBar.localScale;
		float num = currentHealth;
		float num2 = health;
		if ((int)health > 0)
		{
			localScale.x = num / num2;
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
		int num3 = Mathf.RoundToInt((int)health * 0.25f);
		int num4 = Mathf.RoundToInt((int)health * 0.5f);
		if ((int)currentHealth < num4)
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
			foreach (ParticleSystem damagedParticle2 in damagedParticles)
			{
				damagedParticle2.time = 0f;
				damagedParticle2.Stop();
			}
		}
		if (pv.isMine)
		{
			if ((int)currentHealth < num3)
			{
				myHealthBar.GetComponent<Image>().color = lowHealthColor;
				WorldManager.img_vignette.color = WorldManager.vignetteRed;
			}
			else
			{
				PhotonView attackerView = PhotonView.Find(viewID);
				if (attackerView != null)
				{
					StartCoroutine("HurtEffect", attackerView.transform);
				}
				myHealthBar.GetComponent<Image>().color = normalHealthColor;
				WorldManager.img_vignette.color = WorldManager.vignetteBlack;
			}
		}
		PhotonView photonView;
		if (viewID == 123456)
		{
			photonView = PhotonView.Find(1);
		}
		else if ((bool)PhotonView.Find(viewID))
		{
			photonView = PhotonView.Find(viewID);
		}
		else
		{
			photonView = PhotonView.Find(1);
			viewID = 123456;
		}
		if (viewID != 123456 && photonView.owner.ID == PhotonNetwork.player.ID)
		{
			ScoreHudManager.HudResult("damage", ScoreHud_Name, photonView.owner.NickName, amount, isHeadshot: false, isDestroyed: false);
		}
		if ((int)currentHealth <= 0 && !isExploded)
		{
			isExploded = true;
			Explode(viewID, photonView);
		}
		else if ((int)currentHealth < -200 && !isExploded)
		{
			Explode(viewID, photonView);
		}
	}

	public void ExplodeExitPlane()
	{
		Object.Instantiate(destroyFX, base.transform.position, Quaternion.Euler(new Vector3(-90f, 0f, 0f)));
		if (pv.isMine)
		{
			PhotonNetwork.Destroy(base.gameObject);
		}
	}

	private void Explode(int killerID, PhotonView killerView)
	{
		if (killerID != 123456 && killerView.owner.ID == PhotonNetwork.player.ID)
		{
			PhotonNetwork.player.AddScore(1, "kills");
			print("myKills=" + PhotonNetwork.player.GetScore("kills"));
			WorldManager.worldTransform.GetComponent<PhotonView>().RPC("AddNotification", PhotonTargets.All, 1500, killerView.owner.NickName, vehicleTeam, pv.owner.NickName);
			ScoreHudManager.HudResult("damage", ScoreHud_Name, killerView.owner.NickName, ScoreHud_ExplodePoint, isHeadshot: false, isDestroyed: true);
			ScoreManager component = WorldManager.worldTransform.GetComponent<ScoreManager>();
			if (vehicleTeam != "Red Force")
			{
				int num = (int)component.redPoint + 1;
				WorldManager.worldTransform.GetComponent<PhotonView>().RPC("AddPointRedTeam", PhotonTargets.All, num);
			}
			else
			{
				int num2 = (int)component.bluePoint + 1;
				WorldManager.worldTransform.GetComponent<PhotonView>().RPC("AddPointBlueTeam", PhotonTargets.All, num2);
			}
		}
		GameObject gameObject = Object.Instantiate(destroyFX, base.transform.position, Quaternion.Euler(new Vector3(-90f, 0f, 0f)));
		if (pv.isMine)
		{
			ScoreHudManager.myVehicle = string.Empty;
			WorldManager.img_vignette.color = WorldManager.vignetteBlack;
			txt_Health.text = "0";
			ScoreManager.CloseScoreboard();
			Transform transform = killerView.transform;
			if (vehicleType == VehicleType.Tank)
			{
				PlayerHealth component2 = GetComponent<TankNetwork>().currentDriver.GetComponent<PlayerHealth>();
				component2.TakeDamage(100000, killerID, false);
				component2.deathCam.target = transform;
				WorldManager.currentCamera = component2.deathCam.transform;
				Vector3 position = transform.position;
				position.y += 7f;
				component2.deathCam.transform.position = position;
				component2.deathCam.gameObject.SetActive(value: true);
				Object.Destroy(GetComponent<TankNetwork>().tankCamera);
			}
			else if (vehicleType == VehicleType.Plane)
			{
				PlayerHealth component3 = GetComponent<PlaneNetwork>().currentDriver.GetComponent<PlayerHealth>();
				component3.TakeDamage(100000, killerID, false);
				component3.deathCam.target = gameObject.transform;
				WorldManager.currentCamera = component3.deathCam.transform;
				Vector3 position2 = transform.position;
				position2.y += 7f;
				component3.deathCam.transform.position = position2;
				component3.deathCam.gameObject.SetActive(value: true);
				Object.Destroy(GetComponent<PlaneNetwork>().planeCamera);
			}
			else if (vehicleType == VehicleType.Turret)
			{
				PlayerHealth component4 = GetComponent<TurretNetwork>().currentDriver.GetComponent<PlayerHealth>();
				component4.TakeDamage(100000, killerID, false);
				component4.deathCam.target = transform.transform;
				WorldManager.currentCamera = component4.deathCam.transform;
				Vector3 position3 = transform.position;
				position3.y += 7f;
				component4.deathCam.transform.position = position3;
				component4.deathCam.gameObject.SetActive(value: true);
				Object.Destroy(GetComponent<TurretNetwork>().turretCamera);
			}
			PhotonNetwork.Destroy(base.gameObject);
		}
	}

	[PunRPC]
	public void SyncHealth(int amount)
	{
		currentHealth = amount;
		Vector3 localScale = myHealthBar.localScale;
		float num = currentHealth;
		float num2 = health;
		if ((int)health > 0)
		{
			localScale.x = num / num2;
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
		int num3 = Mathf.RoundToInt((int)health * 0.25f);
		int num4 = Mathf.RoundToInt((int)health * 0.5f);
		if ((int)currentHealth < num4)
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
			foreach (ParticleSystem damagedParticle2 in damagedParticles)
			{
				damagedParticle2.time = 0f;
				damagedParticle2.Stop();
			}
		}
		if (pv.isMine)
		{
			if ((int)currentHealth < num3)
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
			int amount = currentHealth;
			pv.RPC("SyncHealth", newPlayer, amount);
		}
		StartCoroutine("WaitEndSync");
	}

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
		Vector3 vector = trans.position - base.transform.position;
		Quaternion b = Quaternion.LookRotation(vector);
		float num = Quaternion.Angle(b, base.transform.localRotation);
		if (Vector3.Dot(base.transform.right, vector) > 0f)
		{
			num = 0f - num;
		}
		direction.localRotation = Quaternion.Euler(0f, 0f, num);
		yield return new WaitForSeconds(2f);
		img_direction.enabled = false;
	}
}
