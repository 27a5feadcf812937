/*
 * While the player stands in a medipack zone, it heals at most once per second, and only after 5
 * seconds without damage. In an ammopack zone it refills every weapon at most once per 10 seconds.
 * Update advances all timers and every 3 seconds checks that a pack is still nearby, turning off
 * indicators for packs that are gone. It also shows the suicide button only after 5 damage-free
 * seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PlayerTriggerManager : MonoBehaviour
{
	private float currentTouchingTimer = 0;
	private float touchingCheckTimer = 3;

	/// <summary>
	/// Seconds since the last heal, and the 1 s heal interval; the ammo pair works the same way
	/// with 10 s.
	/// </summary>
	private float currentMedipackTimer,medipackTimer = 1;
	private float currentAmmopackTimer, ammopackTimer = 10;
	public float takeDamageTimer;

	public PlayerHealth playerHealth;
	public CoverShooter.ThirdPersonController tpc;
	
	public Image img_medipackHealing, img_ammopackGetting;
	private bool isHealing = false, isGettingAmmo = false;

	public PlayerWeapons pw;

	void OnTriggerStay(Collider other)
	{
		if(other.tag == "MedipackEffect")
		{
			if (!isHealing)
			{
				isHealing = true;
				img_medipackHealing.enabled = true;
			}
			// If damage came within the last 5 s, no healing happens, but the timer still resets
			// and the icon flashes red. Example: health 80, max 100, healing 30 gives 110, clamped
			// to 100 and synced to all clients.
			if (currentMedipackTimer > medipackTimer && !playerHealth.isDead)
			{
				if (takeDamageTimer > 5)
				{
					isHealing = true;
					int healedHealth = playerHealth.currentHealth + GameSettings.medipack_healingAmount;

					if (healedHealth > playerHealth.health)
					{
						healedHealth = playerHealth.health;
					}

					playerHealth.pv.RPC("SyncHealth", PhotonTargets.All, healedHealth);
					currentMedipackTimer = 0;
					img_medipackHealing.DOComplete();
					img_medipackHealing.color = Color.white;
					img_medipackHealing.DOColor(Color.green, 1);
				}
				else
				{
					currentMedipackTimer = 0;
					img_medipackHealing.DOComplete();
					img_medipackHealing.color = Color.white;
					img_medipackHealing.DOColor(Color.red, 1);
				}
			}
		}

		if(other.tag == "AmmopackEffect")
		{
			if (!isGettingAmmo)
			{
				isGettingAmmo = true;
				img_ammopackGetting.enabled = true;
			}
			if (currentAmmopackTimer > ammopackTimer)
			{
				if (!playerHealth.isDead)
				{
					isGettingAmmo = true;
					tpc.InputReload();

					// Every weapon's bullet inventory is set to its maximum, after a reload call.
					foreach (Weapon weapon in pw.weapons)
					{
						CoverShooter.Gun gun = weapon.mainWeapon.GetComponent<CoverShooter.Gun>();
						gun.BulletInventory = gun.MaxBullet;
					}
					currentAmmopackTimer = 0;
				}
			}
		}
		

	}

	private void Update()
	{
		takeDamageTimer += Time.deltaTime;
		currentMedipackTimer += Time.deltaTime;
		currentTouchingTimer += Time.deltaTime;
		currentAmmopackTimer += Time.deltaTime;

		// Looks for pack colliders within 5 units, so indicators turn off even when no exit event
		// arrives. The timer resets only inside this branch, so after idling the check runs on the
		// first frame a flag is set.
		if(currentTouchingTimer > touchingCheckTimer)
		{
			if(isHealing || isGettingAmmo)
			{
				bool isThereAnyMedipack = false;
				bool isThereAnyAmmoPack = false;
				Collider[] hitColliders = Physics.OverlapSphere(this.transform.position, 5);
				foreach(Collider col in hitColliders)
				{
					if(col.tag == "MedipackEffect")
					{
						isThereAnyMedipack = true;
					}
					if(col.tag == "AmmopackEffect")
					{
						isThereAnyAmmoPack = true;
					}
				}

				if (!isThereAnyMedipack)
				{
					isHealing = false;
					img_medipackHealing.DOComplete();
					img_medipackHealing.enabled = false;
				}
				if (!isThereAnyAmmoPack)
				{
					isGettingAmmo = false;
					img_ammopackGetting.enabled = false;
				}
				currentTouchingTimer = 0;
			}
		}

		// activeSelf is checked first, so SetActive is called only when the state changes.
		if(takeDamageTimer > 5)
		{
			if (!WorldManager.btn_suicide.activeSelf)
				WorldManager.btn_suicide.SetActive(true);
		}
        else
        {
			if (WorldManager.btn_suicide.activeSelf)
				WorldManager.btn_suicide.SetActive(false);
		}
    }


	private void OnTriggerExit(Collider other)
	{
		if(other.tag == "MedipackEffect")
		{
			isHealing = false;
			img_medipackHealing.DOComplete();
			img_medipackHealing.enabled = false;
		}
		else if(other.tag == "AmmopackEffect")
		{
			isGettingAmmo = false;
			img_ammopackGetting.enabled = false;
		}
	}




}
