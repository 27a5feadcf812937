/*
 * Runs a soldier's consumable skills: grenade, anti-tank grenade, mine, bandage, medipack and
 * ammopack. Each item has its own cooldown, and one shared cooldown sits on top of them. A local
 * act_ method checks the timers, resets them, spends the item, and sends ThrowSomething to every
 * client, including this one. Each client then plays the animation and runs a timed coroutine that
 * spawns the item. Only the owning client sets damage, network-instantiates deployables and clears
 * isUsingSkill. Update advances every timer and fills the cooldown images. The act_ methods read
 * consumables by fixed index, so the list order is part of the contract.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using CoverShooter;
using CodeStage.AntiCheat.ObscuredTypes;

public class PlayerInventory : MonoBehaviour
{
    /// <summary>
    /// Static, so one flag is shared by every PlayerInventory in the scene, remote copies included.
    /// The act_ methods set it. It is cleared only by the owner's coroutines or by HealingTimer.
    /// </summary>
    public static bool isUsingSkill = false;

    public Text txt_warSupply;
    /// <summary>
    /// The act_ methods read fixed positions, whatever each entry's consumableType says: 0 grenade,
    /// 1 bandage, 2 mine, 3 anti-tank, 4 medipack, 5 ammopack.
    /// </summary>
    public List<SoldierConsumable> consumables;

    /// <summary>
    /// Seconds since any consumable was last used. Every act_ method needs it to exceed
    /// generalCooldown. It starts at 0, so no item can be used during the first generalCooldown
    /// seconds after spawn.
    /// </summary>
    private float currentGeneralCooldown;
    public float generalCooldown = 1f;

    public PhotonView pv;

    public GameObject btn_AntiTank;
    public GameObject btn_Ammopack;
    public GameObject btn_Medipack;

    [Header("Grenade")]

    public CharacterMotor _motor;
    public ThirdPersonController _tpsController;
    public ThirdPersonCamera _tpsCamera;
    public ThirdPersonInput _tpsInput;
    public GameObject prefab_Grenade;
    public GameObject prefab_AntiTankGrenade;
    public GameObject prefab_Mine;
    public Transform grenadeThrowPoint;
    public Transform mineThrowPoint;
    public AudioSource grenadeSource;
    public AudioClip grenadeClip;
    public Animator anim;
    public List<GameObject> myMines;
    public List<GameObject> myMedipacks;
    public List<GameObject> myAmmoPacks;
    public AudioClip medipackClip;
    public AudioClip ammopackClip;
    public PlayerHealth playerHealth;
    public AudioClip bandageClip;
    public DOTweenAnimation tw_hitCrosshair;
    public Image img_hitCrosshair;
    public Image img_healingCircle;
    public Image img_hearth;
    public List<DOTweenAnimation> tweenInventory;
    /// <summary>
    /// Tracks which way act_Inventory played the inventory tweens last, so the next press plays
    /// them the other way.
    /// </summary>
    bool isOpen;

    public AudioClip inventoryClip;

    /// <summary>
    /// Loads counts and cooldowns first, then shows only the support button for this soldier type.
    /// A sniper hides all three buttons, and an unlisted type leaves them as authored.
    /// </summary>
    void Start()
    {
        // GetConsumable sets currentCooldown equal to cooldown. After the first Update adds
        // deltaTime, it passes the strict greater-than test, so each item is ready at once.
        foreach (var cons in consumables)
        {
            cons.GetConsumable();
        }

        SetupSoldierStats sss = GetComponent<SetupSoldierStats>();

        switch (sss.soldierType)
        {
            case SetupSoldierStats.SoldierType.assault:
                btn_Ammopack.SetActive(false);
                btn_Medipack.SetActive(false);
                btn_AntiTank.SetActive(true);
                break;

            case SetupSoldierStats.SoldierType.medic:
                btn_Ammopack.SetActive(false);
                btn_AntiTank.SetActive(false);
                btn_Medipack.SetActive(true);
                break;

            case SetupSoldierStats.SoldierType.heavy:
                btn_Medipack.SetActive(false);
                btn_AntiTank.SetActive(false);
                btn_Ammopack.SetActive(true);
                break;

            case SetupSoldierStats.SoldierType.sniper:
                btn_Ammopack.SetActive(false);
                btn_Medipack.SetActive(false);
                btn_AntiTank.SetActive(false);
                break;

            default:
                break;
        }
    }

    void Update()
    {
        txt_warSupply.text = ScoreHudManager.totalWarsupply.ToString();

        // Never clamped. It just keeps growing while idle, which is fine because it is only
        // compared against the threshold.
        currentGeneralCooldown += Time.deltaTime;

        foreach (var cons in consumables)
        {
            cons.currentCooldown += Time.deltaTime;

            // Fill is written only until the timer passes cooldown + 0.1 and is left alone
            // afterwards. For example, with a cooldown of 10 the image shows 0.5 at 5 s.
            if (cons.currentCooldown < cons.cooldown + 0.1f)
            {
                cons.img_cooldown.fillAmount = cons.currentCooldown / cons.cooldown;
            }
        }
    }

    #region Grenade Methods
    /// <summary>
    /// Needs the shared cooldown, the grenade cooldown and a count above zero.
    /// </summary>
    public void act_Grenade()
    {
        SoldierConsumable cons = consumables[0];

        if (currentGeneralCooldown > generalCooldown && cons.currentCooldown > cons.cooldown && cons.count > 0)
        {
            print("Bomb2");

            isUsingSkill = true;
            // Turns the character toward the controller's current body target before the throw
            // animation begins.
            _motor.InputPossibleImmediateTurn(true);
            _motor.SetBodyTarget(_tpsController.BodyTargetInput, 8.0f);
            _motor.SetAimTarget(_tpsController.BodyTargetInput);

            // Timers are reset before the RPC is sent, so a second press in the same frame fails
            // the checks.
            cons.currentCooldown = 0;
            currentGeneralCooldown = 0;
            cons.UseConsumable();
            // PhotonTargets.All includes the sender, so the owner also runs ThrowSomething. Only
            // the direction of the vector matters: it is camera forward scaled by 300, and
            // LookRotation later reads it as a direction.
            pv.RPC("ThrowSomething", PhotonTargets.All, "Grenade", _tpsCamera.transform.forward * 300f);
        }
    }

    /// <summary>
    /// Needs only the shared and anti-tank cooldowns to have elapsed before throwing.
    /// </summary>
    public void act_AntiTankGrenade()
    {
        SoldierConsumable cons = consumables[3];

        if (currentGeneralCooldown > generalCooldown && cons.currentCooldown > cons.cooldown)
        {
            isUsingSkill = true;
            _motor.InputPossibleImmediateTurn(true);
            _motor.SetBodyTarget(_tpsController.BodyTargetInput, 8.0f);
            _motor.SetAimTarget(_tpsController.BodyTargetInput);

            cons.currentCooldown = 0;
            currentGeneralCooldown = 0;
            cons.UseConsumable();
            pv.RPC("ThrowSomething", PhotonTargets.All, "AntiTankGrenade", _tpsCamera.transform.forward * 300f);
        }
    }

    /// <summary>
    /// Needs both cooldowns and a count above zero, like the grenade.
    /// </summary>
    public void act_Mine()
    {
        SoldierConsumable cons = consumables[2];

        if (currentGeneralCooldown > generalCooldown && cons.currentCooldown > cons.cooldown && cons.count > 0)
        {
            isUsingSkill = true;
            _motor.InputPossibleImmediateTurn(true);
            _motor.SetBodyTarget(_tpsController.BodyTargetInput, 8.0f);
            _motor.SetAimTarget(_tpsController.BodyTargetInput);

            cons.currentCooldown = 0;
            currentGeneralCooldown = 0;
            cons.UseConsumable();
            pv.RPC("ThrowSomething", PhotonTargets.All, "Mine", _tpsCamera.transform.forward * 300f);
        }
    }

    /// <summary>
    /// Needs only the shared and medipack cooldowns to have elapsed.
    /// </summary>
    public void act_Medipack()
    {
        SoldierConsumable cons = consumables[4];

        if (currentGeneralCooldown > generalCooldown && cons.currentCooldown > cons.cooldown)
        {
            isUsingSkill = true;
            _motor.InputPossibleImmediateTurn(true);
            _motor.SetBodyTarget(_tpsController.BodyTargetInput, 8.0f);
            _motor.SetAimTarget(_tpsController.BodyTargetInput);

            cons.currentCooldown = 0;
            currentGeneralCooldown = 0;
            cons.UseConsumable();
            pv.RPC("ThrowSomething", PhotonTargets.All, "Medipack", _tpsCamera.transform.forward * 300f);
        }
    }

    /// <summary>
    /// Needs only the shared and ammopack cooldowns to have elapsed.
    /// </summary>
    public void act_Ammopack()
    {
        SoldierConsumable cons = consumables[5];

        if (currentGeneralCooldown > generalCooldown && cons.currentCooldown > cons.cooldown)
        {
            isUsingSkill = true;
            _motor.InputPossibleImmediateTurn(true);
            _motor.SetBodyTarget(_tpsController.BodyTargetInput, 8.0f);
            _motor.SetAimTarget(_tpsController.BodyTargetInput);

            cons.currentCooldown = 0;
            currentGeneralCooldown = 0;
            cons.UseConsumable();
            pv.RPC("ThrowSomething", PhotonTargets.All, "Ammopack", _tpsCamera.transform.forward * 300f);
        }
    }

    #region RPCs
    /// <summary>
    /// Runs on every client. It maps the item name to an animation trigger and a coroutine started
    /// by name with targetpos as its argument. An unknown name does nothing.
    /// </summary>
    [PunRPC]
    public void ThrowSomething(string itemType, Vector3 targetpos)
    {
        switch (itemType)
        {
            case "Grenade":
                anim.SetTrigger("SkillGrenade");
                StartCoroutine("GrenadeProcess", targetpos);
                break;

            case "AntiTankGrenade":
                anim.SetTrigger("SkillGrenade");
                StartCoroutine("AntiTankGrenadeProcess", targetpos);
                break;

            case "Mine":
                anim.SetTrigger("SkillLower");
                StartCoroutine("MineProcess", targetpos);
                break;

            case "Medipack":
                anim.SetTrigger("SkillLower");
                StartCoroutine("MedipackProcess", targetpos);
                break;

            case "Ammopack":
                anim.SetTrigger("SkillLower");
                StartCoroutine("AmmopackProcess", targetpos);
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Timeline: wait 0.3 s, re-aim on the owner, wait 0.1 s, spawn and play the sound. The owner's
    /// flag clears 0.1 s later, about 0.5 s after the RPC arrived.
    /// </summary>
    IEnumerator GrenadeProcess(Vector3 targetpos)
    {
        yield return new WaitForSeconds(0.3f);

        if (pv.isMine)
        {
            _motor.InputPossibleImmediateTurn(true);
            _motor.SetBodyTarget(_tpsController.BodyTargetInput, 8.0f);
            _motor.SetAimTarget(_tpsController.BodyTargetInput);
        }

        yield return new WaitForSeconds(0.1f);

        // LookRotation takes a direction, not a point, so the grenade faces along the camera
        // forward that was sent.
        Quaternion rot = Quaternion.LookRotation(targetpos, Vector3.up);

        // A plain Instantiate, so every client makes its own local grenade. Only the owner's copy
        // is given the viewID, this inventory and the damage value.
        GameObject pb = Instantiate(prefab_Grenade, grenadeThrowPoint.position, rot);
        grenadeSource.PlayOneShot(grenadeClip);

        if (pv.isMine)
        {
            pb.GetComponent<GrenadeBase>().SetGrenade(true, pv.viewID, this, GameSettings.grenade_damage);

            yield return new WaitForSeconds(0.1f);
            isUsingSkill = false;
        }
    }

    /// <summary>
    /// Same sequence as GrenadeProcess, but with the anti-tank prefab and the anti-tank damage
    /// setting.
    /// </summary>
    IEnumerator AntiTankGrenadeProcess(Vector3 targetpos)
    {
        yield return new WaitForSeconds(0.3f);

        if (pv.isMine)
        {
            _motor.InputPossibleImmediateTurn(true);
            _motor.SetBodyTarget(_tpsController.BodyTargetInput, 8.0f);
            _motor.SetAimTarget(_tpsController.BodyTargetInput);
        }

        yield return new WaitForSeconds(0.1f);

        Quaternion rot = Quaternion.LookRotation(targetpos, Vector3.up);

        GameObject pb = Instantiate(prefab_AntiTankGrenade, grenadeThrowPoint.position, rot);
        grenadeSource.PlayOneShot(grenadeClip);

        if (pv.isMine)
        {
            pb.GetComponent<GrenadeBase>().SetGrenade(true, pv.viewID, this, GameSettings.antiTank_damage);

            yield return new WaitForSeconds(0.1f);
            isUsingSkill = false;
        }
    }

    /// <summary>
    /// Unlike grenades, the mine is created once, by the owner, through PhotonNetwork. Other
    /// clients receive it over the network and only play the sound locally.
    /// </summary>
    IEnumerator MineProcess(Vector3 targetpos)
    {
        yield return new WaitForSeconds(0.3f);

        if (pv.isMine)
        {
            _motor.InputPossibleImmediateTurn(true);
            _motor.SetBodyTarget(_tpsController.BodyTargetInput, 8.0f);
            _motor.SetAimTarget(_tpsController.BodyTargetInput);
        }

        yield return new WaitForSeconds(0.1f);

        Quaternion rot = Quaternion.LookRotation(targetpos, Vector3.up);
        grenadeSource.PlayOneShot(grenadeClip);

        if (pv.isMine) 
        {
            // The prefab is looked up by the name "Mine" and spawned at mineThrowPoint in group 0.
            GameObject pb = PhotonNetwork.Instantiate("Mine", mineThrowPoint.position, rot, 0);

            // Physics and MineBase are switched on only on the owner's instance, right after
            // spawn, before SetMine configures it.
            pb.GetComponent<Rigidbody>().isKinematic = false;
            pb.GetComponent<Rigidbody>().useGravity = true;
            pb.GetComponent<MineBase>().enabled = true;
            // Kept so InventoryDie can network-destroy it when this soldier dies.
            myMines.Add(pb);
            
            pb.GetComponent<MineBase>().SetMine(true, pv.viewID, this, GameSettings.mine_damage);

            yield return new WaitForSeconds(0.1f);
            isUsingSkill = false;
        }
    }

    /// <summary>
    /// Owner-only network spawn, like MineProcess. Each client plays the medipack clip instead of
    /// the grenade clip.
    /// </summary>
    IEnumerator MedipackProcess(Vector3 targetpos)
    {
        yield return new WaitForSeconds(0.3f);

        if (pv.isMine) {
            _motor.InputPossibleImmediateTurn(true);
            _motor.SetBodyTarget(_tpsController.BodyTargetInput, 8.0f);
            _motor.SetAimTarget(_tpsController.BodyTargetInput);
        }

        yield return new WaitForSeconds(0.1f);

        Quaternion rot = Quaternion.LookRotation(targetpos, Vector3.up);
        grenadeSource.PlayOneShot(medipackClip);

        if (pv.isMine) {
            GameObject pb = PhotonNetwork.Instantiate("Medipack", mineThrowPoint.position, rot, 0);
            MedipackBase mb = pb.GetComponent<MedipackBase>();
            mb.rigid.isKinematic = false;
            mb.rigid.useGravity = true;
            mb.enabled = true;
            // After the owner enables physics, SetMedipack is sent to all clients, so every copy
            // of the pack runs its own setup.
            mb.pv.RPC("SetMedipack", PhotonTargets.All);
            myMedipacks.Add(pb);

            yield return new WaitForSeconds(0.1f);
            isUsingSkill = false;
        }
    }

    /// <summary>
    /// Same flow as MedipackProcess, but it spawns "Ammopack" and sends SetAmmopack to all clients.
    /// </summary>
    IEnumerator AmmopackProcess(Vector3 targetpos)
    {
        yield return new WaitForSeconds(0.3f);

        if (pv.isMine) {
            _motor.InputPossibleImmediateTurn(true);
            _motor.SetBodyTarget(_tpsController.BodyTargetInput, 8.0f);
            _motor.SetAimTarget(_tpsController.BodyTargetInput);
        }

        yield return new WaitForSeconds(0.1f);

        Quaternion rot = Quaternion.LookRotation(targetpos, Vector3.up);
        grenadeSource.PlayOneShot(ammopackClip);

        if (pv.isMine) {
            GameObject pb = PhotonNetwork.Instantiate("Ammopack", mineThrowPoint.position, rot, 0);
            AmmopackBase ab = pb.GetComponent<AmmopackBase>();
            ab.rigid.isKinematic = false;
            ab.rigid.useGravity = true;
            ab.enabled = true;
            ab.pv.RPC("SetAmmopack", PhotonTargets.All);
            myAmmoPacks.Add(pb);

            yield return new WaitForSeconds(0.1f);
            isUsingSkill = false;
        }
    }

    #endregion
    #endregion

    #region Bandage Methods

    /// <summary>
    /// Does not go through ThrowSomething. It syncs only the animation and sound, and applies the
    /// heal and the HUD locally.
    /// </summary>
    public void act_Bandage()
    {
        SoldierConsumable cons = consumables[1];

        if (currentGeneralCooldown > generalCooldown && cons.currentCooldown > cons.cooldown)
        {
            isUsingSkill = true;
            _motor.InputPossibleImmediateTurn(true);
            _motor.SetBodyTarget(_tpsController.BodyTargetInput, 8.0f);
            _motor.SetAimTarget(_tpsController.BodyTargetInput);

            cons.UseConsumable();
            cons.currentCooldown = 0;
            currentGeneralCooldown = 0;
            pv.RPC("BandageSync", PhotonTargets.All);
            // HealingTimer waits 3 s, and HealingProcessing fills its circle over the same 3 s, so
            // the ring completes when the heal lands.
            StartCoroutine("HealingTimer", GameSettings.bandage_healingAmount);
            HealingProcess();
        }
    }

    /// <summary>
    /// Runs on all clients so every view of this soldier plays the bandage animation and sound.
    /// </summary>
    [PunRPC]
    public void BandageSync()
    {
        anim.SetTrigger("Bandage");
        grenadeSource.PlayOneShot(bandageClip);
    }

    /// <summary>
    /// After 3 s, a living player gets currentHealth + healingAmount, capped at
    /// playerHealth.health. For example, 80 + 30 with a cap of 100 sends 100 through SyncHealth to
    /// all clients. The flag clears even if the player died.
    /// </summary>
    IEnumerator HealingTimer(int healingAmount)
    {
        yield return new WaitForSeconds(3);

        if (!playerHealth.isDead)
        {
            int healedHealth = playerHealth.currentHealth + healingAmount;

            if (healedHealth > playerHealth.health)
            {
                healedHealth = playerHealth.health;
            }

            playerHealth.pv.RPC("SyncHealth", PhotonTargets.All, healedHealth);
        }

        isUsingSkill = false;
    }
    #endregion

    #region Hit Crosshair

    /// <summary>
    /// Stopping by name before restarting means a new hit gives a full second of visibility,
    /// instead of an earlier run hiding the crosshair early.
    /// </summary>
    public void HitCrosshairProcess()
    {
        StopCoroutine("CrosshairProcessing");
        StartCoroutine("CrosshairProcessing");
    }

    /// <summary>
    /// Shows the hit crosshair, replays its tween from the start, and hides it after 1 s.
    /// </summary>
    IEnumerator CrosshairProcessing()
    {
        img_hitCrosshair.enabled = true;

        tw_hitCrosshair.DORestart();
        tw_hitCrosshair.DOPlay();

        yield return new WaitForSeconds(1f);

        img_hitCrosshair.enabled = false;
    }
    #endregion

    #region Healing Process
    /// <summary>
    /// Same stop-then-start pattern, so a new bandage restarts the healing indicator from empty.
    /// </summary>
    public void HealingProcess()
    {
        StopCoroutine("HealingProcessing");
        StartCoroutine("HealingProcessing");
    }

    /// <summary>
    /// Resets both images to white and fill to 0, tweens the fill to 1 over 3 s, then hides both
    /// images.
    /// </summary>
    IEnumerator HealingProcessing()
    {
        img_healingCircle.color = Color.white;
        img_hearth.color = Color.white;
        img_healingCircle.fillAmount = 0f;

        img_healingCircle.enabled = true;
        img_hearth.enabled = true;
        img_healingCircle.DOFillAmount(1f, 3f);

        yield return new WaitForSeconds(3f);

        img_healingCircle.enabled = false;
        img_hearth.enabled = false;
    }
    #endregion

    /// <summary>
    /// Hides the healing circle and network-destroys every mine, ammo pack and medipack this client
    /// spawned and tracked.
    /// </summary>
    public void InventoryDie()
    {
        img_healingCircle.gameObject.SetActive(false);

        foreach (var item in myMines)
        {
            PhotonNetwork.Destroy(item);
        }

        foreach (var item in myAmmoPacks)
        {
            PhotonNetwork.Destroy(item);
        }

        foreach (var item in myMedipacks)
        {
            PhotonNetwork.Destroy(item);
        }
    }

    /// <summary>
    /// Plays the click on every press. A first press restarts the tweens forward, and the next
    /// press plays them backward, alternating through isOpen.
    /// </summary>
    public void act_Inventory()
    {
        grenadeSource.PlayOneShot(inventoryClip);

        if (!isOpen)
        {
            isOpen = true;
            foreach (var item in tweenInventory)
            {
                item.DORestart();
                item.DOPlay();
            }
        }
        else
        {
            isOpen = false;
            foreach (var item in tweenInventory)
            {
                item.DOPlayBackwards();
            }
        }


    }

    /// <summary>
    /// Serializable, so each list entry is set up in the inspector. count is an ObscuredInt from
    /// the anti-cheat library rather than a plain int.
    /// </summary>
    [System.Serializable]
    public class SoldierConsumable
    {
        public string name;
        public ConsumableType consumableType;
        public ObscuredInt count;
        public Image img_cooldown;
        public Text txt_consumableCount;
        public float currentCooldown;
        public float cooldown;
        public bool canBuyable;
        public GameObject button;

        /// <summary>
        /// Sets count to 3 by default and overrides it by type: 2 grenades, 1 mine, 3 bandages. The
        /// other types keep 3. Cooldowns come from GameSettings, with the timer set to full so the
        /// item starts ready. Only buyable entries touch their button and label.
        /// </summary>
        public void GetConsumable()
        {
            count = 3;

            switch (consumableType)
            {
                case ConsumableType.Grenade:
                    cooldown = GameSettings.grenade_cooldown;
                    currentCooldown = GameSettings.grenade_cooldown;
                    count = 2;
                    break;

                case ConsumableType.AntiTankGrenade:
                    cooldown = GameSettings.antiTank_cooldown;
                    currentCooldown = GameSettings.antiTank_cooldown;
                    break;

                case ConsumableType.Mine:
                    count = 1;
                    cooldown = GameSettings.mine_cooldown;
                    currentCooldown = GameSettings.mine_cooldown;
                    break;

                case ConsumableType.Bandage:
                    cooldown = GameSettings.bandage_cooldown;
                    currentCooldown = GameSettings.bandage_cooldown;
                    count = 3;
                    break;

                case ConsumableType.Ammopack:
                    cooldown = GameSettings.ammopack_cooldown;
                    currentCooldown = GameSettings.ammopack_cooldown;
                    break;

                case ConsumableType.Medipack:
                    cooldown = GameSettings.medipack_cooldown;
                    currentCooldown = GameSettings.medipack_cooldown;
                    break;
            }

            if (count <= 0 && canBuyable)
            {
                button.SetActive(false);
            }

            if (canBuyable)
            {
                txt_consumableCount.text = count.ToString();
            }
        }

        /// <summary>
        /// Decrements count and saves it through EncryptedPlayerPrefs under this entry's name.
        /// Buyable entries then hide their button at zero or below and refresh the count label.
        /// </summary>
        public void UseConsumable()
        {
            count--;
            EncryptedPlayerPrefs.SetInt(name, count);

            if (count <= 0 && canBuyable)
            {
                button.SetActive(false);
            }

            if (canBuyable)
            {
                txt_consumableCount.text = count.ToString();
            }
        }

        /// <summary>
        /// The enum order differs from the list indices used by the act_ methods, which rely on
        /// list order, not on these values.
        /// </summary>
        public enum ConsumableType
        {
            Bandage,
            Grenade,
            Mine,
            AntiTankGrenade,
            Medipack,
            Ammopack
        }
    }
}
