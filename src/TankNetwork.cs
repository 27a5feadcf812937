/*
 * Hands a tank between a soldier and the physics-driven vehicle and keeps all clients agreed on
 * who drives it. The entering client calls EnterTank, which switches on local control, takes
 * ownership of the tank and main-gun views and broadcasts EnterTankRPC. ExitTank reverses the
 * local setup and broadcasts ExitTankRPC, which releases ownership on every client. The master
 * client checks every checkTimer seconds for a driver that has vanished, and it replays the enter
 * RPC to players who join later.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class TankNetwork : Photon.MonoBehaviour {

    public Rigidbody rigidTank;
    public Rigidbody rigidMainGun;

    public GameObject tankCamera;

    public RTC_TankController tankController;
    public RTC_TankGunController gunController;

    public ConquestSoldier conquestSoldier;

    public AudioSource runningSound;
    public SkinnedMeshRenderer trailR;
    public SkinnedMeshRenderer trailL;

    public bool isUsing;
    public PlayerVehicleManager currentDriver;
    public Transform spawnPoint;
    public GameObject tankUI;
    private float currentCheckTimer;
    private float checkTimer = 3f;
    public VehicleHealth vehicleHealth;
    public Image rankImage;
    public GameObject wheelCollider;
    public GameObject trackBones_left;
    public GameObject trackBones_right;
    public GameObject checkSoldierDestroyer;
    /// <summary>
    /// Kept so the master can replay EnterTankRPC to late joiners.
    /// </summary>
    private int driverViewID;

    public PhotonView mainGunPhotonView;
    public RepairingSystem rs;

    /// <summary>
    /// Runs on every client: it finds the driver from the view ID and shows that driver's rank
    /// icon, skipping levels that are out of range. Only the client that owns this view turns on
    /// conquestSoldier under the driver's team.
    /// </summary>
    [PunRPC]
    public void EnterTankRPC(int viewID, int level)
    {
        driverViewID = viewID;
        isUsing = true;
        currentDriver = PhotonView.Find(driverViewID).GetComponent<PlayerVehicleManager>();
        var levels = WorldManager.worldTransform.GetComponent<LevelingManager>().levels;
        if (level >= 0 && level < levels.Count())
        {
            rankImage.sprite = levels[level].rank.icon;
        }

        if (photonView.isMine)
        {
            conquestSoldier.enabled = true;
            conquestSoldier.teamName = currentDriver.myTeam;
        }
    }


    /// <summary>
    /// The owner restores the rank on the driver's soldier, clears its drive timer and moves it to
    /// spawnPoint before calling ExitVehicle. This needs currentDriver, so it must run before
    /// currentDriver is cleared. Every client then drops the driver and hands both views back to
    /// owner 0.
    /// </summary>
    [PunRPC]
    public void ExitTankRPC()
    {
        isUsing = false;
        if (photonView.isMine)
        {
            int level = WorldManager.worldTransform.GetComponent<LevelingManager>().currentLevel.level;
            currentDriver.GetComponent<PhotonView>().RPC("SetRankImage", PhotonTargets.All, level);

            currentDriver.currentDriveTimer = 0f;
            currentDriver.transform.position = spawnPoint.position;
            currentDriver.ExitVehicle("Tank");
        }
        conquestSoldier.enabled = false;
        conquestSoldier.teamName = string.Empty;

        vehicleHealth.DisableHealthBar();
        currentDriver = null;
        runningSound.volume = 0;
        photonView.TransferOwnership(0);
        mainGunPhotonView.TransferOwnership(0);
    }


    public void EnterTank(int viewID)
    {
        ScoreHudManager.myVehicle = "tank";
        wheelCollider.SetActive(true);
        trackBones_left.SetActive(true);
        trackBones_right.SetActive(true);
        tankController.enabled = true;
        gunController.enabled = true;
        rigidTank.useGravity = true;
        rigidTank.isKinematic = false;
        rigidMainGun.useGravity = true;
        rigidMainGun.isKinematic = false;
        checkSoldierDestroyer.SetActive(true);
        tankCamera.SetActive(true);
        ScoreManager.SetNewUI(tankUI);
        // The tank and main-gun views both have to be owned by this player, so that their state is
        // sent from here.
        photonView.TransferOwnership(PhotonNetwork.player);
        rigidMainGun.GetComponent<PhotonView>().TransferOwnership(PhotonNetwork.player);

        int level = WorldManager.worldTransform.GetComponent<LevelingManager>().currentLevel.level;
        photonView.RPC("EnterTankRPC", PhotonTargets.All, viewID, level);
    }


    public void ExitTank()
    {
        // tankController is enabled only on the client that entered the tank. Pressing H on other
        // clients, or while repairing, does nothing.
        if (tankController.enabled && !rs.isRepairing)
        {
            ScoreHudManager.myVehicle = "soldier";
            wheelCollider.SetActive(false);
            trackBones_left.SetActive(false);
            trackBones_right.SetActive(false);
            tankController.enabled = false;
            gunController.enabled = false;
            rigidTank.useGravity = false;
            rigidTank.isKinematic = true;
            rigidMainGun.useGravity = false;
            rigidMainGun.isKinematic = true;
            tankCamera.SetActive(false);
            tankUI.SetActive(false);
            checkSoldierDestroyer.SetActive(false);
            // Reads currentDriver before the exit RPC clears it.
            ScoreManager.SetNewUI(currentDriver.soldierUI);
            photonView.RPC("ExitTankRPC", PhotonTargets.All, null);
            WorldManager.img_vignette.color = WorldManager.vignetteBlack;
        }
        
    }


    void Update()
    {
        if (Input.GetKeyDown(KeyCode.H))
        {
            ExitTank();
        }

        // Every checkTimer seconds (3 s) the master checks that the driver still exists. A
        // destroyed driver compares as null, and the tank is then reset on all clients.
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
        mainGunPhotonView.TransferOwnership(0);
        currentDriver = null;

        conquestSoldier.enabled = false;
        conquestSoldier.teamName = string.Empty;
        vehicleHealth.DisableHealthBar();
        runningSound.volume = 0;
    }


    /// <summary>
    /// Sends the engine volume, pitch and both track texture offsets, and reads them back in the
    /// same order. The offsets reproduce the tread scrolling on remote copies.
    /// </summary>
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (isUsing)
        {
            if (stream.isWriting)
            {
                stream.SendNext(tankController.engineRunningAudio.volume);
                stream.SendNext(tankController.engineRunningAudio.pitch);
                stream.SendNext(trailR.material.mainTextureOffset.x);
                stream.SendNext(trailL.material.mainTextureOffset.x);
            }
            else
            {
                runningSound.volume = (float)stream.ReceiveNext();
                runningSound.pitch = (float)stream.ReceiveNext();
                trailR.material.SetTextureOffset("_MainTex", new Vector2((float)stream.ReceiveNext(), 0f));
                trailL.material.SetTextureOffset("_MainTex", new Vector2((float)stream.ReceiveNext(), 0f));
            }
        }
    }


    /// <summary>
    /// Late joiners get EnterTankRPC straight from the master, with the owner's "level" score used
    /// for the rank icon.
    /// </summary>
    void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        if (PhotonNetwork.isMasterClient && isUsing)
        {
            int level = photonView.owner.GetScore("level");
            photonView.RPC("EnterTankRPC", newPlayer, driverViewID, level);
        }
    }
}
