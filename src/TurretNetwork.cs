/*
 * Tracks who sits in a turret and whether it is broken, across all clients. EnterTurret enables
 * local aiming, takes ownership of the root, horizontal and vertical views, and broadcasts
 * EnterTurretRPC. ExitTurret undoes that and broadcasts ExitTurretRPC, which returns the soldier
 * to spawnPoint and releases all three views. TurretDestroyed and FixTurret swap the visible
 * models, while the master resets abandoned turrets and brings late joiners up to date.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class TurretNetwork : Photon.MonoBehaviour {

    public GameObject turretCamera;

    public bool isUsing;
    public PlayerVehicleManager currentDriver;
    public Transform spawnPoint;
    public GameObject turretUI;
    private float currentCheckTimer;
    private float checkTimer = 3f;
    public VehicleHealth vehicleHealth;
    public TurretController turretController;
    public GameObject destroyedTurret;
    public GameObject workingTurret;

    public GameObject shelterTurret;

    public ParticleSystem destroyFX;
    public ParticleSystem smokeFX;

    public Image rankImage;
    public RepairingSystem rs;
    /// <summary>
    /// Kept so the master can replay EnterTurretRPC to late joiners.
    /// </summary>
    private int driverViewID;

    public PhotonView pvHorizontal;
    public PhotonView pvVertical;

    [PunRPC]
    public void EnterTurretRPC(int viewID, int level)
    {
        driverViewID = viewID;
        isUsing = true;
        currentDriver = PhotonView.Find(viewID).GetComponent<PlayerVehicleManager>();
        var levels = WorldManager.worldTransform.GetComponent<LevelingManager>().levels;
        if (level >= 0 && level < levels.Count())
        {
            rankImage.sprite = levels[level].rank.icon;
        }
    }


    /// <summary>
    /// The owner-only block uses currentDriver, so it must run before currentDriver is cleared
    /// below.
    /// </summary>
    [PunRPC]
    public void ExitTurretRPC()
    {
        isUsing = false;
        if (photonView.isMine)
        {

            int level = WorldManager.worldTransform.GetComponent<LevelingManager>().currentLevel.level;
            currentDriver.GetComponent<PhotonView>().RPC("SetRankImage", PhotonTargets.All, level);

            currentDriver.currentDriveTimer = 0f;
            currentDriver.transform.position = spawnPoint.position;
            currentDriver.ExitVehicle("Turret");
        }
        
        vehicleHealth.DisableHealthBar();
        currentDriver = null;
        photonView.TransferOwnership(0);
        pvHorizontal.TransferOwnership(0);
        pvVertical.TransferOwnership(0);
        
    }

    /// <summary>
    /// Retagging moves shelterTurret out of the "Turret" tag that the machine-gun and shell overlap
    /// checks look for; FixTurret puts the tag back.
    /// </summary>
    [PunRPC]
    public void TurretDestroyed()
    {
        shelterTurret.tag = "DestroyedTurret";
        workingTurret.SetActive(false);
        destroyedTurret.SetActive(true);
        destroyFX.time = 0;
        destroyFX.Play();
        smokeFX.time = 0;
        smokeFX.Play();

    }
    [PunRPC]
    public void FixTurret()
    {
        shelterTurret.tag = "Turret";
        destroyedTurret.SetActive(false);
        workingTurret.SetActive(true);
    }

    public void EnterTurret(int viewID)
    {
        ScoreHudManager.myVehicle = "turret";
        turretController.enabled = true;
        turretCamera.SetActive(true);
        photonView.TransferOwnership(PhotonNetwork.player);
        pvHorizontal.TransferOwnership(PhotonNetwork.player);
        pvVertical.TransferOwnership(PhotonNetwork.player);
        ScoreManager.SetNewUI(turretUI);

        int level = WorldManager.worldTransform.GetComponent<LevelingManager>().currentLevel.level;
        photonView.RPC("EnterTurretRPC", PhotonTargets.All, viewID, level);
        
    }

    public void ExitTurret()
    {
        // Only the entering client has turretController enabled. Pressing H on other clients, or
        // during a repair, is ignored.
        if (turretController.enabled && !rs.isRepairing)
        {
            ScoreHudManager.myVehicle = "soldier";
            turretController.enabled = false;
            turretCamera.SetActive(false);
            turretUI.SetActive(false);
            ScoreManager.SetNewUI(currentDriver.soldierUI);
            photonView.RPC("ExitTurretRPC", PhotonTargets.All, null);
            WorldManager.img_vignette.color = WorldManager.vignetteBlack;
        }
        
    }


    void Update()
    {
        if (Input.GetKeyDown(KeyCode.H))
        {
            ExitTurret();
        }

        // A driver destroyed while seated compares as null. The master then resets the turret for
        // everyone within about 3 s.
        if (PhotonNetwork.isMasterClient && isUsing)
        {
            if (currentCheckTimer < checkTimer)
            {
                currentCheckTimer += Time.deltaTime;
            }
            else
            {
                currentCheckTimer = 0f;
                if (!currentDriver)
                {
                    photonView.RPC("ResetVehicle", PhotonTargets.All, null);
                }
            }
        }
    }


    [PunRPC]
    public void ResetVehicle()
    {
        isUsing = false;
        photonView.TransferOwnership(0);
        pvHorizontal.TransferOwnership(0);
        pvVertical.TransferOwnership(0);
        
        currentDriver = null;
        // Unlike ExitTurretRPC, this does not move or release the soldier; it only hides the world
        // health display.
        vehicleHealth.worldHealthUI.SetActive(false);
    }


    

    void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        if (PhotonNetwork.isMasterClient && isUsing)
        {
            int level = photonView.owner.GetScore("level");
            photonView.RPC("EnterTurretRPC", newPlayer, driverViewID, level);
        }

        // Health goes to every newcomer, whether or not the turret is driven, taken from the
        // master's own copy.
        if (PhotonNetwork.isMasterClient)
        {
            int health = vehicleHealth.currentHealth;
            photonView.RPC("SyncHealth", newPlayer, health);
        }
    }
}
