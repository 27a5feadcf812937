/*
 * Drives a plane's machine gun and bombs over Photon. On the owning client, Update turns the held
 * fire button into alternating left and right machine-gun shots. A heat meter locks firing at
 * maxHeat until the heat has cooled back to zero. A click or act_Bombardment sends a Bombardment
 * RPC once the bomb cooldown has passed. Remote copies learn only isShooting through
 * OnPhotonSerializeView and replay muzzle effects, sound and tracers, while raycasts, damage and
 * bomb arming happen only where pv.isMine. Both weapons share the Weapon record, whose
 * currentFireRate counts seconds since the last shot and is compared against fireRate.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;

public class PlaneWeapons : MonoBehaviour {

    public PlaneNetwork pn;
    public Weapon machineWeapon;
    public Weapon bombWeapon;

    public PhotonView pv;

    /// <summary>
    /// Set true only on frames where the owner actually fires. OnPhotonSerializeView sends this
    /// value, and on remote copies it alone triggers FireWeapon.
    /// </summary>
    public bool isShooting;
    /// <summary>
    /// Set by act_FireDown and cleared by act_FireUP. Update reads it every frame, so the gun keeps
    /// firing for as long as the button is held.
    /// </summary>
    public bool buttonPressing;

    public RepairingSystem rs;


    public GameObject heatScreen;
    public Image heatFiller;
    public Image icon_Fire;
    public float heatingSpeed;
    public float coolingSpeed;
    public float maxHeat;
    public float currentHeat;
    /// <summary>
    /// Becomes true once currentHeat reaches maxHeat and blocks machine-gun fire. It is cleared
    /// only when the heat has cooled to zero while heatScreen is still active.
    /// </summary>
    public bool isBurning;
    public AudioClip heatUpSFX;

    public bool hasBombWeapon=true;
    public bool isBigBomber=true;
    public bool hasMachineGun=true;

    private Color heatColor;

    [Header("MachineGun Damage Variables")]
    public int mg_damage;

    [Header("Bomb Damage Variables")]
    public int bomb_damage;

    public DG.Tweening.DOTweenAnimation tw_hitCrosshair;
    public Image img_hitCrosshair;

    public enum WeaponType
    {
        MachineGun,
        Bomb
    };

    /// <summary>
    /// Holds the settings and runtime state of one weapon. The machine gun uses the fire points,
    /// effects, sources and bullet pool; the bomb uses the spawn point, prefab, cooldown image and
    /// release clips.
    /// </summary>
    [System.Serializable]
    public class Weapon
    {
        public string name;
        public WeaponType weaponType;
        public float fireRate;
        /// <summary>
        /// Seconds since the last shot, advanced every frame in Update. A shot is allowed once this
        /// strictly exceeds fireRate, and the shot then resets it to 0.
        /// </summary>
        public float currentFireRate;

        public Transform leftFirePoint;
        public Transform rightFirePoint;
        /// <summary>
        /// The side that takes the next machine-gun shot; FireWeapon flips it after every shot.
        /// </summary>
        public bool isRightShooting;

        public ParticleSystem leftShootingFX;
        public ParticleSystem rightShootingFX;
        public AudioSource rightSource;
        public AudioSource leftSource;

        public List<AudioClip> shootSFXS;

        public List<BulletFX> bullets;
        /// <summary>
        /// Index of the next pooled BulletFX to fire; it wraps back to 0 after the last entry.
        /// </summary>
        public int currentBullet;
        /// <summary>
        /// Counts shots on the left side since its last tracer; MachineGunFire compares it against
        /// a random threshold.
        /// </summary>
        public int leftBulletFXTimer;
        public int rightBulletFXTimer;

        public Transform bombSpawnPoint;
        public GameObject bomb;
        public Image img_bombardFillCD;
        public AudioSource bombSource;
        public List<AudioClip> bombReleaseMetalSFXS;
    }


    /// <summary>
    /// UI-button path for dropping bombs, with the same cooldown and repair checks as the click
    /// path in Update. Resetting the timer before the RPC starts the cooldown right away, so the
    /// fill image restarts from 0.
    /// </summary>
    public void act_Bombardment()
    {
        if (bombWeapon.currentFireRate > bombWeapon.fireRate && !rs.isRepairing)
        {
            bombWeapon.currentFireRate = 0;
            pv.RPC("Bombardment", PhotonTargets.All, null); 
        }
    }


    /// <summary>
    /// These button hooks only record the held state; Update does the firing and the heat checks.
    /// </summary>
    public void act_FireDown()
    {
        buttonPressing = true;
    }
    public void act_FireUP()
    {
        buttonPressing = false;
    }


    void Update()
    {
        // Both cooldown timers advance on every client, so remote copies also pace their replayed
        // shots by fireRate.
        machineWeapon.currentFireRate += Time.deltaTime;
        bombWeapon.currentFireRate += Time.deltaTime;

        if (pv.isMine)
        {
            if (hasBombWeapon)
            {
                // The fill ratio goes past 1 once the bomb is ready. For example, fireRate 4 with
                // 2 s elapsed gives 0.5.
                bombWeapon.img_bombardFillCD.fillAmount = bombWeapon.currentFireRate / bombWeapon.fireRate;
            }

            if (hasMachineGun)
            {
                if (heatScreen.activeSelf)
                {
                    if (!isBurning)
                    {
                        // The tint moves toward red as heat rises. At half of maxHeat the green
                        // and blue channels equal 1, at full heat they are 0.5, and below half
                        // they exceed 1.
                        heatColor = new Color(1f, 1.5f - currentHeat / maxHeat, 1.5f - currentHeat / maxHeat);
                    }
                    else
                    {
                        heatColor = Color.red;
                    }
                    heatFiller.color = heatColor;
                    icon_Fire.color = heatColor;
                }

                heatFiller.fillAmount = currentHeat / maxHeat;
                
                // Cooling reads isShooting from the previous frame, because isShooting is only
                // updated further down.
                if (!isShooting)
                {
                    if (currentHeat > 0)
                    {
                        currentHeat -= Time.deltaTime * coolingSpeed;
                    }
                    else
                    {
                        // This is the only place that clears the overheat lock and lowers the gun
                        // volumes again. The heatScreen check makes it run once per cooldown.
                        if (heatScreen.activeSelf)
                        {
                            currentHeat = 0;
                            heatScreen.SetActive(false);
                            isBurning = false;
                            machineWeapon.leftSource.volume = 0.5f;
                            machineWeapon.rightSource.volume = 0.5f;
                        }
                    }
                }
            }


            // The machine gun takes priority here. While the button is held and the gun is usable,
            // a click does not release bombs in the same frame.
            if (hasMachineGun && buttonPressing && !isBurning && !rs.isRepairing)
            {
                isShooting = true;

                FireWeapon();

                if (!heatScreen.activeSelf)
                {
                    heatScreen.SetActive(true);
                }

                // Heat grows with time held, not with shots fired. For example, heatingSpeed 20
                // with maxHeat 100 overheats after 5 s of holding.
                currentHeat += Time.deltaTime * heatingSpeed;
                if (currentHeat >= maxHeat)
                {
                    // Overheating raises both gun sources to full volume for the warning clip.
                    // They drop back to 0.5 once the heat has cooled to zero.
                    isBurning = true;
                    machineWeapon.leftSource.volume = 1f;
                    machineWeapon.rightSource.volume = 1f;
                    machineWeapon.leftSource.PlayOneShot(heatUpSFX);
                    machineWeapon.rightSource.PlayOneShot(heatUpSFX);
                }
            }
            else if (hasBombWeapon && Input.GetKeyDown(KeyCode.Mouse0) && bombWeapon.currentFireRate > bombWeapon.fireRate && !rs.isRepairing)
            {
                // On this frame isShooting keeps its previous value.
                bombWeapon.currentFireRate = 0;
                pv.RPC("Bombardment", PhotonTargets.All, null);
            }
            else
            {
                isShooting = false;
            }
        }
        else if (isShooting == true)
        {
            FireWeapon();
        }
    }

    /// <summary>
    /// Gates shots by fireRate and alternates sides, so each side fires at half the overall rate.
    /// For example, fireRate 0.1 gives about ten shots a second, five per side.
    /// </summary>
    void FireWeapon()
    {
        if (machineWeapon.currentFireRate > machineWeapon.fireRate)
        {
            machineWeapon.currentFireRate = 0;
            MachineGunFire();
            machineWeapon.isRightShooting = !machineWeapon.isRightShooting;
        }
    }

    /// <summary>
    /// Fires one shot from the side chosen by isRightShooting. The muzzle effect and a random clip
    /// play on every client, and a pooled tracer goes out on every first or second shot. Only the
    /// owner then raycasts straight ahead from the fire point and applies damage at the hit point.
    /// </summary>
    void MachineGunFire()
    {
        if (machineWeapon.isRightShooting)
        {
            machineWeapon.rightBulletFXTimer++;
            machineWeapon.rightShootingFX.time = 0;
            machineWeapon.rightShootingFX.Play();
            machineWeapon.rightSource.PlayOneShot(machineWeapon.shootSFXS[Random.Range(0,machineWeapon.shootSFXS.Count)]);

            // Random.Range with ints excludes the upper bound, so the threshold is 1 or 2. A
            // tracer therefore follows either every shot or every second shot on this side.
            if (machineWeapon.rightBulletFXTimer >= Random.Range(1, 3))
            {
                machineWeapon.rightBulletFXTimer = 0;
                
                // Both sides share the bullet pool and walk it round-robin; with 3 entries the
                // index runs 0, 1, 2, 0.
                machineWeapon.bullets[machineWeapon.currentBullet].FireBullet(machineWeapon.rightFirePoint);
                if (machineWeapon.currentBullet < machineWeapon.bullets.Count - 1)
                {
                    machineWeapon.currentBullet++;
                }
                else
                {
                    machineWeapon.currentBullet = 0;
                }
            }

            // Remote copies stop here, so the owner alone computes and reports each hit.
            if (!pv.isMine) return;

            RaycastHit hit;
            if (Physics.Raycast(machineWeapon.rightFirePoint.position, machineWeapon.rightFirePoint.TransformDirection(Vector3.forward), out hit, Mathf.Infinity))
            {
                MachineGunHit(hit.point);
            }
        }
        else
        {
            machineWeapon.leftBulletFXTimer++;
            machineWeapon.leftShootingFX.time = 0;
            machineWeapon.leftShootingFX.Play();
            machineWeapon.leftSource.PlayOneShot(machineWeapon.shootSFXS[Random.Range(0,machineWeapon.shootSFXS.Count)]);

            if (machineWeapon.leftBulletFXTimer >= Random.Range(1, 3))
            {
                machineWeapon.leftBulletFXTimer = 0;
                
                machineWeapon.bullets[machineWeapon.currentBullet].FireBullet(machineWeapon.leftFirePoint);
                if (machineWeapon.currentBullet < machineWeapon.bullets.Count - 1)
                {
                    machineWeapon.currentBullet++;
                }
                else
                {
                    machineWeapon.currentBullet = 0;
                }
            }

            if (!pv.isMine) return;

            RaycastHit hit;
            if (Physics.Raycast(machineWeapon.leftFirePoint.position, machineWeapon.leftFirePoint.TransformDirection(Vector3.forward), out hit, Mathf.Infinity))
            {
                MachineGunHit(hit.point);
            }
        }
    } 
    /// <summary>
    /// Applies splash damage to every tagged collider within
    /// GameSettings.plane_bullet_explode_range of the hit point. A vehicle with several colliders
    /// in range is asked once per collider. isHit records whether any call reported a hit and
    /// drives the metal sound and the hit crosshair.
    /// </summary>
    void MachineGunHit(Vector3 hitPoint)
    {
        Collider[] cols = Physics.OverlapSphere(hitPoint, GameSettings.plane_bullet_explode_range);
        bool isHit = false;
        bool playMetalHitSound = true;
        foreach (Collider c in cols)
        {
            if (c.tag == "BombHitbox")
            {
                // For soldier hitboxes the returned value is inverted, so a false result counts as
                // a hit. Any soldier in range also mutes the metal sound for this whole shot.
                isHit |= !c.GetComponent<SoldierHitBox>().TakeDamageFromSoldier(mg_damage, pv.viewID,true);
                playMetalHitSound = false;
            }
            else if (c.tag == "Tank")
            {
                isHit |= c.GetComponentInParent<VehicleHitBox>().TakeDamage(mg_damage, pv.viewID);
            } 
            else if (c.tag == "Plane")
            {
                isHit |= c.GetComponentInParent<VehicleHitBox>().TakeDamage(mg_damage, pv.viewID);
            }
            else if (c.tag == "Turret")
            {
                isHit |= c.GetComponentInParent<VehicleHitBox>().TakeDamage(mg_damage, pv.viewID);
            }
        }

        if (isHit)
        {
            if (playMetalHitSound)
            {
                // Restarting by name cancels any pending sound. Hits that come less than 0.05 s
                // apart therefore play the sound only after the last of them.
                StopCoroutine("HitSfx");
                StartCoroutine("HitSfx");
            }
            HitCrosshairProcess();
        }
    }

    IEnumerator HitSfx()
    {
        yield return new WaitForSeconds(.05f);
        HitSoundEffects.MetalHitSound();
    }

    /// <summary>
    /// Runs on every client through the RPC, and each client spawns its own bomb copy at the spawn
    /// point. Only the owner's copy gets SetBomb with true, the view ID and bomb_damage, and only
    /// the owner hears the release clip. Big bombers hand off to BigBomberProcess instead.
    /// </summary>
    [PunRPC]
    public void Bombardment()
    {
        if(isBigBomber){
            StartCoroutine("BigBomberProcess");
            return;
        } 
        GameObject planeBomb = Instantiate(bombWeapon.bomb, bombWeapon.bombSpawnPoint.position, bombWeapon.bombSpawnPoint.rotation);
        if (pv.isMine)
        {
            bombWeapon.bombSource.PlayOneShot(bombWeapon.bombReleaseMetalSFXS[Random.Range(0,bombWeapon.bombReleaseMetalSFXS.Count)]);
            planeBomb.GetComponent<PlaneBomb>().SetBomb(true, pv.viewID, this, bomb_damage);
        }
    }

    /// <summary>
    /// Drops five bombs 0.1 s apart, so the stick spans about 0.4 s. Each bomb gets the same
    /// owner-only arming and sound as in Bombardment.
    /// </summary>
    IEnumerator BigBomberProcess()
    { 
        for (int i = 0; i < 5; i++)
        {
            GameObject planeBomb = Instantiate(bombWeapon.bomb, bombWeapon.bombSpawnPoint.position, bombWeapon.bombSpawnPoint.rotation);
            if (pv.isMine)
            {
                bombWeapon.bombSource.PlayOneShot(bombWeapon.bombReleaseMetalSFXS[Random.Range(0,bombWeapon.bombReleaseMetalSFXS.Count)]);
                planeBomb.GetComponent<PlaneBomb>().SetBomb(true, pv.viewID, this, bomb_damage);
            }

            yield return new WaitForSeconds(.1f);
        }
    }

    /// <summary>
    /// Syncs only isShooting, and only while the PlaneNetwork pn is in use. This is what lets
    /// remote copies replay the firing.
    /// </summary>
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (pn.isUsing)
        {
            if (stream.isWriting)
            {
                stream.SendNext(isShooting);
            }
            else
            {
                isShooting = (bool)stream.ReceiveNext();
            }
        }
    }


    /// <summary>
    /// Restarting the coroutine keeps the hit marker visible until 1 s after the latest hit.
    /// </summary>
    public void HitCrosshairProcess()
    {
        StopCoroutine("CrosshairProcessing");
        StartCoroutine("CrosshairProcessing");
    }

    IEnumerator CrosshairProcessing()
    {
        img_hitCrosshair.enabled = true;
        tw_hitCrosshair.DORestart();
        tw_hitCrosshair.DOPlay();
        yield return new WaitForSeconds(1f);
        img_hitCrosshair.enabled = false;
    }
}
