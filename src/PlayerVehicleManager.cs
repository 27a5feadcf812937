/*
 * Lets the local soldier find and board vehicles, and broadcasts the player's rank icon. Update
 * counts a short delay, then casts a 2-unit ray from vehicleFinder every frame and caches the last
 * tank or turret it hit. It also shows the enter button with a matching icon. The UI button calls
 * act_EnterVehicle, which boards that cached target. Boarding hides the soldier's camera and UI,
 * parks the soldier high above the map and passes control to the vehicle. ExitVehicle and
 * ExitPlane restore the camera, controls, physics and UI.
 */
using CoverShooter;
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PlayerVehicleManager : MonoBehaviour
{
    public Transform vehicleFinder;
    public GameObject playerCam;
    /// <summary>
    /// Counts up each frame until it passes driveTimer; until then no vehicle search runs and the
    /// enter button stays hidden.
    /// </summary>
    public float currentDriveTimer;
    float driveTimer = 3;
    public GameObject soldierUI;
    public Rigidbody myRigid;
    public string myTeam;
    public PlayerNetwork playerNetwork;
    public Sprite tankSprite;
    public Sprite turretSprite;
    public Image vehicleEnterIcon;
    public GameObject vehicleEnterButton;
    public List<DOTweenAnimation> tweenEnterVehicles;
    /// <summary>
    /// Last tank or turret hit by the finder ray, kept with hitVehicletype so a later button press
    /// can still board it.
    /// </summary>
    public RaycastHit latestHit;
    public string hitVehicletype;
    public Image rankImage;

    void Update()
    {
        if (currentDriveTimer < driveTimer)
        {
            currentDriveTimer += Time.deltaTime;
        }
        // Once the 3-second delay has passed, the ray is cast every frame. Until then the else
        // branch below hides the button on every frame.
        if (currentDriveTimer > driveTimer)
        {
            RaycastHit hit;

            // The ray is 2 units long, so the player must stand close and face the vehicle for the
            // button to appear.
            if (Physics.Raycast(vehicleFinder.position, vehicleFinder.forward, out hit, 2))
            {
                if (hit.collider.tag == "Tank")
                {
                    if (!vehicleEnterButton.activeSelf)
                    {
                        vehicleEnterButton.SetActive(true);
                    }

                    hitVehicletype = "Tank";
                    latestHit = hit;
                    vehicleEnterIcon.sprite = tankSprite;
                }
                else if (hit.collider.tag == "Turret")
                {
                    hitVehicletype = "Turret";
                    latestHit = hit;                 
                    if (!vehicleEnterButton.activeSelf)
                    {
                        vehicleEnterButton.SetActive(true);
                    }
                    vehicleEnterIcon.sprite = turretSprite;
                }
                else
                {
                    if (vehicleEnterButton.activeSelf)
                    {
                        vehicleEnterButton.SetActive(false);
                    }
                }

            }
            else if (vehicleEnterButton.activeSelf)
            {
                vehicleEnterButton.SetActive(false);
            }
        }
        else
        {
            vehicleEnterButton.SetActive(false);
        }
    }
    /// <summary>
    /// Button handler: boards whatever the finder ray last cached.
    /// </summary>
    public void act_EnterVehicle()
    {
        EnterVehicle(hitVehicletype, latestHit);


    }
    /// <summary>
    /// Boards a tank or turret found through the hit collider's parent network component. Any other
    /// vehicleType does nothing.
    /// </summary>
    void EnterVehicle(string vehicleType, RaycastHit hit)
    {
        if (vehicleType == "Tank")
        {
            TankNetwork tn = hit.collider.GetComponentInParent<TankNetwork>();
            // An occupied tank replays the enter-button tweens as feedback and stops. An occupied
            // turret below just returns.
            if (tn.isUsing)
            {
                foreach (DOTweenAnimation dot in tweenEnterVehicles)
                {
                    dot.DORestart();
                    dot.DOPlay();
                }
                return;
            }
            // The player camera is looked up lazily from ThirdPersonInput the first time a vehicle
            // is entered.
            if (!playerCam)
            {
                playerCam = GetComponent<ThirdPersonInput>().CameraOverride.gameObject;
            }
            playerCam.SetActive(false);
            playerNetwork.DisablePlayerFunctions();
            // The vehicle is given this player's PhotonView id.
            tn.EnterTank(GetComponent<PhotonView>().viewID);
            Vector3 pos = transform.position;
            // The body is made kinematic before it is moved, so it does not fall back down from
            // the parking height.
            GetComponent<Rigidbody>().isKinematic = true;
            // Keeps x and z but lifts the soldier to a random integer height from 1000 to 2999,
            // because Random.Range excludes its int upper bound. This takes the soldier off the
            // battlefield while the vehicle is driven.
            transform.position = new Vector3(pos.x, Random.Range(1000, 3000), pos.z);
            WorldManager.currentCamera = tn.tankCamera.transform;
            soldierUI.SetActive(false);
            tn.tankUI.SetActive(true);
            WorldManager.btn_suicide.SetActive(false);
            // Tells every client which team now owns this vehicle's health bar.
            tn.photonView.RPC("SetHealthBar", PhotonTargets.All, myTeam);
        }

        if (vehicleType == "Turret")
        {
            TurretNetwork tun = hit.collider.GetComponentInParent<TurretNetwork>();
            if (tun.isUsing)
            {
                return;
            }
            if (!playerCam)
            {
                playerCam = GetComponent<ThirdPersonInput>().CameraOverride.gameObject;
            }
            playerCam.SetActive(false);
            playerNetwork.DisablePlayerFunctions();
            tun.EnterTurret(GetComponent<PhotonView>().viewID);
            Vector3 pos = transform.position;
            GetComponent<Rigidbody>().isKinematic = true;
            transform.position = new Vector3(pos.x, Random.Range(1000, 3000), pos.z);
            WorldManager.currentCamera = tun.turretCamera.transform;
            soldierUI.SetActive(false);
            tun.turretUI.SetActive(true);
            WorldManager.btn_suicide.SetActive(false);
            tun.photonView.RPC("SetHealthBar", PhotonTargets.All, myTeam);
        }
    }
    /// <summary>
    /// Same boarding steps as the tank branch of EnterVehicle, but with no occupancy check, for a
    /// tank handed over directly.
    /// </summary>
    public void EnterVehicleFromStart(TankNetwork tankNetwork)
    {
        if (!playerCam)
        {
            playerCam = GetComponent<ThirdPersonInput>().CameraOverride.gameObject;
        }
        playerCam.SetActive(false);
        playerNetwork.DisablePlayerFunctions();
        tankNetwork.EnterTank(GetComponent<PhotonView>().viewID);
        Vector3 pos = transform.position;
        GetComponent<Rigidbody>().isKinematic = true;
        transform.position = new Vector3(pos.x, Random.Range(1000, 3000), pos.z);
        WorldManager.currentCamera = tankNetwork.tankCamera.transform;
        soldierUI.SetActive(false);
        tankNetwork.tankUI.SetActive(true);
        WorldManager.btn_suicide.SetActive(false);
        tankNetwork.photonView.RPC("SetHealthBar", PhotonTargets.All, myTeam);
    }
    /// <summary>
    /// Plane boarding, same sequence as tanks but through PlaneNetwork and the cached myRigid.
    /// </summary>
    public void EnterPlane(PlaneNetwork pn)
    {
        if (!playerCam)
        {
            playerCam = GetComponent<ThirdPersonInput>().CameraOverride.gameObject;
        }
        playerCam.SetActive(false);
        playerNetwork.DisablePlayerFunctions();
        pn.EnterPlane(GetComponent<PhotonView>().viewID);
        Vector3 pos = transform.position;
        myRigid.isKinematic = true;
        transform.position = new Vector3(pos.x, Random.Range(1000, 3000), pos.z);
        WorldManager.currentCamera = pn.planeCamera.transform;
        soldierUI.SetActive(false);
        pn.planeUI.SetActive(true);
        WorldManager.btn_suicide.SetActive(false);
        pn.photonView.RPC("SetHealthBar", PhotonTargets.All, myTeam);
    }

    /// <summary>
    /// Restores the soldier's camera, controls, physics and UI. It does not move the soldier back
    /// from the parking height. Any type other than Tank or Turret is ignored.
    /// </summary>
    public void ExitVehicle(string vehicleType)
    {
        if (vehicleType == "Tank" || vehicleType == "Turret")
        {
            playerCam.SetActive(true);
            playerNetwork.EnablePlayerFunctions();
            myRigid.isKinematic = false;
            WorldManager.currentCamera = playerCam.transform;
            soldierUI.SetActive(true);
        }
    }

    /// <summary>
    /// Same restore as ExitVehicle, without the type check.
    /// </summary>
    public void ExitPlane()
    {
        playerCam.SetActive(true);
        playerNetwork.EnablePlayerFunctions();
        myRigid.isKinematic = false;
        WorldManager.currentCamera = playerCam.transform;
        soldierUI.SetActive(true);
    }
    [PunRPC]
    public void SetRankImage(int level)
    {
        // Ignores level values outside the LevelingManager's level list instead of indexing past
        // it.
        var levels = WorldManager.worldTransform.GetComponent<LevelingManager>().levels;
        if (level < 0 || level >= levels.Count())
        {
            return;
        }
        rankImage.sprite = levels[level].rank.icon;
    }
    /// <summary>
    /// Photon callback when someone joins. The owning client re-sends its current level to all
    /// clients, so the newcomer also shows this player's rank icon.
    /// </summary>
    void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        if (GetComponent<PhotonView>().isMine)
        {
            int level = WorldManager.worldTransform.GetComponent<LevelingManager>().currentLevel.level;
            GetComponent<PhotonView>().RPC("SetRankImage", PhotonTargets.All, level);
        }
    }
}
