/*
 * Lets a soldier take and give up control of a networked plane over Photon. EnterPlane runs on the
 * entering client: it enables physics, flight, weapons, camera and HUD, takes ownership of both
 * PhotonViews, then sends a buffered EnterPlaneRPC. That RPC makes every client record the driver
 * and show their rank icon. ExitPlane reverses the local setup and sends a buffered ExitPlaneRPC,
 * which parachutes the driver out on the owner and clears the driver everywhere. The master client
 * checks every three seconds whether an in-use plane has lost its driver, and if so explodes and
 * network-destroys it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using AirStrikeKit; //Flight Controller
using HWRWeaponSystem; //Weapon Core

using UnityEngine.UI;
public class PlaneNetwork : Photon.MonoBehaviour {
    
    public Rigidbody myRigid;
    public PlaneController planeController;
    public FlightSystem flightSystem;
    public WeaponController weaponController;
    public bool isUsing;
    public GameObject planeCamera;
    public PlayerVehicleManager currentDriver;
    public Transform spawnPoint;
    public AudioSource runningSound;


    public GameObject planeUI;

    float currentCheckTimer;
    float checkTimer = 3;

    public VehicleHealth vehicleHealth;

    public Image rankImage;

    public RepairingSystem rs;
    [PunRPC]
    public void EnterPlaneRPC(int viewID,int level) {
        PhotonView driverView = PhotonView.Find(viewID);
        if (driverView == null)
            return;
        PlayerVehicleManager driver = driverView.GetComponent<PlayerVehicleManager>();
        if (driver == null)
            return;
        isUsing = true;
        currentDriver = driver;
        var levels = WorldManager.worldTransform.GetComponent<LevelingManager>().levels;
        if (level >= 0 && level < levels.Count())
            rankImage.sprite = levels[level].rank.icon;
    }
    [PunRPC]
    public void ExitPlaneRPC() {
        isUsing = false;
        // After EnterPlane the owner is the driving client, so only it moves the driver to
        // spawnPoint and sends the parachute and rank RPCs.
        if (photonView.isMine) {
            int level = WorldManager.worldTransform.GetComponent<LevelingManager>().currentLevel.level;
            currentDriver.GetComponent<PhotonView>().RPC("OpenParachute", PhotonTargets.All);
            currentDriver.GetComponent<PhotonView>().RPC("SetRankImage", PhotonTargets.All, level);

            currentDriver.currentDriveTimer = 0;

            currentDriver.transform.position = spawnPoint.position;

            currentDriver.ExitPlane();
        }
        vehicleHealth.DisableHealthBar();
        // Cleared only after the owner block above, which still needs the driver reference.
        currentDriver = null;
        runningSound.volume = 0;
        vehicleHealth.ExplodeExitPlane();
    }
    /// <summary>
    /// viewID is the entering driver's view ID and is forwarded to EnterPlaneRPC with the local
    /// player's level. Ownership of this view and of the PlaneController's view is taken before the
    /// RPC goes out.
    /// </summary>
    public void EnterPlane(int viewID) {
        ScoreHudManager.myVehicle = "plane";
        myRigid.useGravity = true;
        myRigid.isKinematic = false;
        planeController.enabled = true;
        flightSystem.enabled = true;
        weaponController.enabled = true;
        planeCamera.SetActive(true);
        ScoreManager.SetNewUI(planeUI);

        photonView.TransferOwnership(PhotonNetwork.player);
        planeController.GetComponent<PhotonView>().TransferOwnership(PhotonNetwork.player);

        int level = WorldManager.worldTransform.GetComponent<LevelingManager>().currentLevel.level;
        // AllBuffered means players who join later still receive the driver and rank icon.
        photonView.RPC("EnterPlaneRPC", PhotonTargets.AllBuffered, viewID, level);
    }

    public void ExitPlane() {
        // Exiting is refused while repairing. planeController is enabled only on the client flying
        // this plane, so other clients' copies ignore the call.
        if (!rs.isRepairing) {
            if (planeController.enabled) {
                ScoreHudManager.myVehicle = "soldier";
                myRigid.useGravity = false;
                myRigid.isKinematic = true;
                planeController.enabled = false;
                flightSystem.enabled = false;
                weaponController.enabled = false;
                planeCamera.SetActive(false);
                planeUI.SetActive(false);
                ScoreManager.SetNewUI(currentDriver.soldierUI);

                photonView.RPC("ExitPlaneRPC", PhotonTargets.AllBuffered);
                WorldManager.img_vignette.color = WorldManager.vignetteBlack;
            }
        }
        
    }

    private void Update() {
        // Every plane in the scene sees the key; the checks in ExitPlane limit the exit to the
        // plane flown here.
        if(Input.GetKeyDown(KeyCode.F)) {
            ExitPlane();
        }

        if(PhotonNetwork.isMasterClient) {
            if(isUsing) {
                // Accumulates frame time, so the driver check runs roughly once every checkTimer
                // (3) seconds.
                if(currentCheckTimer < checkTimer) {
                    currentCheckTimer += Time.deltaTime;
                }
                else {
                    currentCheckTimer = 0;
                    // Unity's object test is true both for a null reference and for a driver
                    // object that has been destroyed.
                    if(!currentDriver) {
                        photonView.RPC("SpawnExplosion", PhotonTargets.All);
                        isUsing = false;
                        photonView.TransferOwnership(0);
                        currentDriver = null;
                        vehicleHealth.worldHealthUI.SetActive(false);
                        // WaitForDestroy waits 0.2 s before PhotonNetwork.Destroy, after the
                        // SpawnExplosion RPC has been sent.
                        StartCoroutine("WaitForDestroy");

                    }
                    else {
                        MonoBehaviour.print("sürücü burada");
                    }


                }

            }
        }
    }
    [PunRPC]
    public void SpawnExplosion() {
        // Runs on all clients, with the same -90 X rotation as the bomb explosion.
        Instantiate(vehicleHealth.destroyFX, transform.position, Quaternion.Euler(new Vector3(-90, 0, 0)));

    }
    IEnumerator WaitForDestroy() {
        yield return new WaitForSeconds(0.2f);
        PhotonNetwork.Destroy(this.gameObject);
    }
}
