/*
 * Lets a vehicle repair itself, from the Y key or a UI button, with a 4 second cooldown. A repair
 * ticks a sound every half second while a fill bar runs for 4 seconds, then restores 10% of
 * maximum health up to the maximum. It syncs the result to all clients and flashes the health bar.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class RepairingSystem : MonoBehaviour
{
	public VehicleHealth vehicleHealth;

	public DOTweenAnimation dotween_RepairIcon;
	public Image img_Fill;

	public Color repairColor, standartColor;

	/// <summary>
	/// Both start at 4, so the first repair is allowed at once.
	/// </summary>
	private float repairingTime = 4, currentRepairingTime = 4;

	public bool isRepairing = false;

	private AudioSource repairSource;
	public List<AudioClip> repairClips;

	public static float repairingAmount = 25;
	private void Update()
	{
		if(currentRepairingTime < repairingTime)
		{
			currentRepairingTime += Time.deltaTime;
		}

		if (Input.GetKeyDown(KeyCode.Y))
		{
			act_Repair();
		}
	}
	public void act_Repair()
	{
		if(currentRepairingTime >= repairingTime)
		{
			StartCoroutine("Repair");
			print("TEST");
			
		}
	}

	IEnumerator Repair()
	{
		isRepairing = true;

		if (!repairSource)
			repairSource = WorldManager.worldTransform.GetChild(3).GetComponent<AudioSource>();

		// Reset before any wait, so act_Repair refuses a second start while this one runs.
		currentRepairingTime = 0;
		dotween_RepairIcon.DOPlay();

		img_Fill.fillAmount = 0;
		img_Fill.DOFillAmount(1, repairingTime);

		// 8 ticks at 0.5 s cover the same 4 s as the fill tween.
		for (int i = 0; i < (repairingTime * 2); i++)
		{
			repairSource.PlayOneShot(repairClips[0]);
			yield return new WaitForSeconds(0.5f);
		}

		repairSource.PlayOneShot(repairClips[1]);
		dotween_RepairIcon.DORestart();
		dotween_RepairIcon.DOPause();
		// Example: max 500 gives 50; from 470 that would be 520, so health is set to 500.
		float healingAmount = vehicleHealth.health * 0.1f;
		int tmpHealth = vehicleHealth.currentHealth + Mathf.RoundToInt(healingAmount);

		if(tmpHealth >= vehicleHealth.health)
		{
			vehicleHealth.currentHealth = vehicleHealth.health;
		}
		else
		{
			vehicleHealth.currentHealth = tmpHealth;
		}

		int tmpCH = vehicleHealth.currentHealth;
		vehicleHealth.pv.RPC("SyncHealth", PhotonTargets.All, tmpCH);
		Image img_bar = vehicleHealth.myHealthBar.GetComponent<Image>();
		img_bar.DOColor(repairColor, 0.2f);
		yield return new WaitForSeconds(0.2f);
		img_bar.DOColor(standartColor, 0.2f);

		isRepairing = false;

	}
}
