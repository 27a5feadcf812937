/*
 * Runs the local player's deployment flow in a networked match: joining a team, choosing a
 * captured area, choosing infantry, a tank or a plane, paying its war-supply cost and spawning.
 * Start prices the vehicles, shows the stars, balances the teams and calls SetMyTeam, which picks
 * the home base and opens the first tab. Tab and unit selection update latestCost and the deploy
 * button, and act_Deploy spends the supply and calls SpawnPlayer. A soldier is instantiated
 * locally through Photon, while a vehicle is requested from the master client, which creates it
 * and sends HelpForEnter so the owning player boards it.
 */
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Utility;

public class DeploymentManager : MonoBehaviour
{

	#region DEPLOYMENT AREA SETTINGS
	/// <summary>
	/// One spawn zone. Its spawn-point lists are set in the inspector, and isCaptured with
	/// capturedForce decides whether the local team may select it and deploy from it.
	/// </summary>
	[System.Serializable]
	public class DeploymentArea
	{
		public string name;

		public enum AreaType
		{
			RedForce,
			BlueForce,
			A,
			B,
			C
		}
		public AreaType areaType;

		public bool isCapturable;

		public List<Transform> playerSpawnPoints;
		public List<Transform> tankSpawnPoints;
		public List<Transform> planeSpawnPoints;

		public bool isSelected;

		public GameObject selectedImage;
		public Image capturingImage;
		public Image topCapturingImage;
		public Image worldCapturingImage;

		public bool isCaptured;
		public Forces capturedForce;

		#region AREA SELECTION
		public void SelectArea()
		{
			selectedImage.SetActive(true);
		}

		public void DeselectArea()
		{
			selectedImage.SetActive(false);
		}
		#endregion
	}

	/// <summary>
	/// SetStartBase and act_Deploy treat index 0 as the red base and index 1 as the blue base.
	/// </summary>
	[Header("Deployment Area Settings")]
	public List<DeploymentArea> deployAreas;
	public DeploymentArea selectedDeployArea;
	#endregion

	#region SOLDIER DEPLOYMENT SETTINGS
	/// <summary>
	/// One unit the player can buy. The prefab's name is appended to "Soldiers/", "Tanks/" or
	/// "Planes/" to form the Photon resource path, and cost is in war supply.
	/// </summary>
	[System.Serializable]
	public class SoldierDeploy
	{
		public string name;

		public enum SoldierType
		{
			Soldier,
			Tank,
			Plane
		}

		public SoldierType soldierType;

		public GameObject prefab;

		/// <summary>
		/// Start overwrites this for tank and plane indices 0-5 from GameSettings.
		/// </summary>
		public ObscuredInt cost;

		public bool isAxis;
	}

	[Header("Soldier Deployment Settings")]
	public GameObject btn_Deploy;
	public Text txt_DeployCost;
	public List<SoldierDeploy> soldiers;
	public List<SoldierDeploy> tanks;
	public List<SoldierDeploy> planes;

	/// <summary>
	/// The infantry prefab is spawned on every deploy, even when a vehicle is bought; the vehicle
	/// is spawned separately and the soldier is put into it.
	/// </summary>
	public SoldierDeploy currentSoldier;
	public SoldierDeploy currentTank;
	public SoldierDeploy currentPlane;
	/// <summary>
	/// Passed to SpawnPlayer as the vehicle to create when hasVehicle is true. The soldier branch
	/// of SelectSoldier leaves it unchanged.
	/// </summary>
	public SoldierDeploy latestSelectedVehicle;
	public List<GameObject> alliedTabs;
	public List<GameObject> axisTabs;
	/// <summary>
	/// 0 is infantry, 1 tanks, 2 planes; SelectSoldier uses it to decide which list its index
	/// refers to.
	/// </summary>
	public int currentTab;
	/// <summary>
	/// Price of the current selection; it is compared with ScoreHudManager.totalWarsupply by both
	/// the button colour and act_Deploy, and stays zero on the infantry tab.
	/// </summary>
	public ObscuredInt latestCost = 0;

	/// <summary>
	/// Lets the first visit to the infantry tab choose a default soldier, while later visits keep
	/// the soldier already chosen.
	/// </summary>
	private bool isSettedSoldier;
	/// <summary>
	/// Set once a tank or plane is picked; it makes act_Deploy use the home base and SpawnPlayer
	/// request a vehicle.
	/// </summary>
	private bool hasVehicle;
	#endregion

	#region DEPLOY BUTTON
	public Image img_DeployButton;
	public Color deployRed;
	public Color deployGreen;
	public Text txt_DeployInfo;
	#endregion

	#region FORCES SETTING
	[System.Serializable]
	public class Forces
	{
		public string name;
		public PunTeams.Team teamType;
		public Color color;
	}

	[Header("Forces Settings")]
	public Image leftTopImage;
	public List<Forces> forces;
	/// <summary>
	/// Static, and compared by name against "Red Force" and "Blue Force" in several methods, so the
	/// names of the forces entries must match those strings.
	/// </summary>
	public static Forces myTeam;
	#endregion

	#region UI REFERENCES
	public GameObject alliedDeployUI;
	public GameObject axisDeployUI;
	public GameObject menuScreen;
	public GameObject deploymentScreen;
	public GameObject scoreboardScreen;
	public GameObject notifyScreen;
	#endregion

	#region CAMERA REFERENCES
	public CoverShooter.ThirdPersonCamera playerCam;

	public static Transform playerCamTransform;
	public CoverShooter.MouseLock mouseLock;
	public SmoothFollow deathCam;

	public PlayerHealth playerHealth;

	/// <summary>
	/// Update eases the camera back while currentZoomOutTimer is below this. Both start at 2, so no
	/// easing runs until ResetDeployment zeroes the counter.
	/// </summary>
	private float zoomOutTimer = 2f;
	private static float currentZoomOutTimer = 2.0f;
	#endregion

	/// <summary>
	/// Next vehicle slot at each base. They cycle 0 to 4 and are broadcast, so every client takes
	/// the same next slot.
	/// </summary>
	private int currentRedBaseTankIndex;
	private int currentBlueBaseTankIndex;

	private Vector3 startCamPos;
	private Quaternion startCamRot;

	private int dieCounter;

	#region AREA TYPE FUNCTIONS
	/// <summary>
	/// Areas the local team doesn't hold are ignored. Otherwise every area with the name is
	/// highlighted, every other area is cleared, and with duplicate names the last match becomes
	/// selectedDeployArea.
	/// </summary>
	public void SelectDeployArea(string _name)
	{
		//Check do I own the area
		if (!CanPlayerSelect(_name)) {
			return;
		}

		foreach (DeploymentArea a in deployAreas) {
			if (a.name != _name) {
				a.DeselectArea();
			} else {
				a.SelectArea();
				selectedDeployArea = a;
			}
		}
	}

	/// <summary>
	/// True only for a captured area held by myTeam's team type. An unknown name or an uncaptured
	/// area gives false, and the first captured area with the name decides.
	/// </summary>
	bool CanPlayerSelect(string _name)
	{

		foreach (DeploymentArea a in deployAreas) {
			if (a.name == _name) {
				if (a.isCaptured) {
					if (a.capturedForce.teamType == myTeam.teamType) {
						return true;
					} else {
						return false;
					}
				}
			}
		}
		return false;
	}
	#endregion

	#region SOLDIER SELECTIONS FUNCTIONS
	/// <summary>
	/// Red Force uses the axis tab set and any other team uses the allied set; the two sets use
	/// different default indices.
	/// </summary>
	public void SelectTab(int index)
	{
		if (myTeam.name == "Red Force") {
			SelectAxisTab(index);
		} else {
			SelectAlliedTab(index);
		}
	}

	public void SelectAlliedTab(int index)
	{
		for (int i = 0; i < alliedTabs.Count; i++) {
			if (i == index) {
				alliedTabs[i].SetActive(true);
			} else {
				alliedTabs[i].SetActive(false);
			}
		}
		currentTab = index;

		// The infantry tab resets the cost to zero and clears hasVehicle before recolouring, so
		// switching back from a vehicle tab makes deployment free again.
		if (currentTab == 0) {
			latestCost = 0;
			txt_DeployCost.text = "0";
			hasVehicle = false;
			SetDeployButtonColor();
			if (!isSettedSoldier) {
				isSettedSoldier = true;
				SelectSoldier(0);
			}
		}
		// Vehicle tabs preselect the first entry of their side, so latestCost matches the visible
		// list straight away.
		if (currentTab == 1) {
			SelectSoldier(0);
		}
		if (currentTab == 2) {
			SelectSoldier(0);
		}
	}

	public void SelectAxisTab(int index)
	{
		for (int i = 0; i < axisTabs.Count; i++) {
			if (i == index) {
				axisTabs[i].SetActive(true);
			} else {
				axisTabs[i].SetActive(false);
			}
		}
		currentTab = index;

		if (currentTab == 0) {
			latestCost = 0;
			txt_DeployCost.text = "0";
			hasVehicle = false;
			SetDeployButtonColor();
			if (!isSettedSoldier) {
				isSettedSoldier = true;
				// Axis selections start at soldiers[4] and at index 3 of the vehicle lists; Start
				// prices tank and plane indices 3-5 with the same three settings as 0-2.
				SelectSoldier(4);
			}
		}
		if (currentTab == 1) {
			SelectSoldier(3);
		}
		if (currentTab == 2) {
			SelectSoldier(3);
		}
	}

	/// <summary>
	/// The index is read against soldiers, tanks or planes according to currentTab. For example, on
	/// tab 1 index 3 sets currentTank and latestSelectedVehicle to tanks[3] and latestCost to that
	/// entry's cost.
	/// </summary>
	public void SelectSoldier(int index)
	{
		if (currentTab == 0) {
			currentSoldier = soldiers[index];
			print("SELECTED SOLDIER=" + currentSoldier.prefab);
			hasVehicle = false;
			latestCost = 0;
		} else if (currentTab == 1) {
			hasVehicle = true;
            currentTank = tanks[index];
			latestSelectedVehicle = tanks[index];
			latestCost = latestSelectedVehicle.cost;
		} else if (currentTab == 2) {
			hasVehicle = true;
            currentPlane = planes[index];
			latestSelectedVehicle = planes[index];
			latestCost = latestSelectedVehicle.cost;
		} else {
			// Reached when currentTab is outside 0-2; the button is still refreshed with the
			// previous cost.
			Debug.LogError("ERROR");
		}

		SetDeployButtonColor();
	}
	#endregion

	#region DEPLOY BUTTON SETTINGS
	/// <summary>
	/// A cost equal to the supply counts as affordable. With 300 supply, a cost of 300 shows green
	/// and a cost of 301 shows red with the shortage text.
	/// </summary>
	void SetDeployButtonColor()
	{
		txt_DeployCost.text = latestCost.ToString();
		if (latestCost > ScoreHudManager.totalWarsupply) {
			img_DeployButton.color = deployRed;
			txt_DeployInfo.text = "NEED MORE WAR SUPPLY";
		} else {
			img_DeployButton.color = deployGreen;
			txt_DeployInfo.text = "DEPLOY"; 
		}
	}

	/// <summary>
	/// The guards run in this order: affordability, then whether the area is captured, then whether
	/// the local team owns it, compared by force name.
	/// </summary>
	public void act_Deploy()
	{
		if (latestCost > ScoreHudManager.totalWarsupply) {
			return;
		}
		if (!selectedDeployArea.isCaptured) {
			return;
		}
		if (selectedDeployArea.capturedForce.name != myTeam.name){
			return;
		}
		// A vehicle always starts from the home base, replacing any forward area: deployAreas[0]
		// for Red Force and deployAreas[1] for Blue Force. Any other team name keeps the current
		// selection.
		if (hasVehicle) {
			if (myTeam.name == "Red Force") {
				selectedDeployArea = deployAreas[0]; 
			} else if(myTeam.name == "Blue Force") {
				selectedDeployArea = deployAreas[1];
			}
		}

		// The supply is deducted, shown and saved under "warSupply" before spawning. With 500
		// supply and a 300 tank, 200 remains, and the refresh below turns the button red for that
		// same tank.
		ScoreHudManager.totalWarsupply -= latestCost;
		ScoreHudManager.txt_MenuWarsupply.text = ScoreHudManager.totalWarsupply.ToString();
		EncryptedPlayerPrefs.SetInt("warSupply", ScoreHudManager.totalWarsupply);
		SpawnPlayer(currentSoldier.prefab.name, selectedDeployArea, hasVehicle, latestSelectedVehicle);
		SetDeployButtonColor();
	}
	#endregion

	#region TEAM SETTINGS
	/// <summary>
	/// Each forces entry whose teamType matches becomes myTeam in turn, so the last match wins, and
	/// each match recolours the corner image and selects the start base.
	/// </summary>
	public void SetMyTeam(PunTeams.Team team)
	{
		foreach (Forces a in forces) {
			if (a.teamType == team) {
				myTeam = a;
				leftTopImage.color = myTeam.color;
				SetStartBase(myTeam.teamType);
			}
		}
		menuScreen.SetActive(true);
		deploymentScreen.SetActive(true);
		scoreboardScreen.SetActive(false);
		notifyScreen.SetActive(false);

		if (myTeam.name == "Red Force") {
			alliedDeployUI.SetActive(false);
			axisDeployUI.SetActive(true);
		} else {
			axisDeployUI.SetActive(false);
			alliedDeployUI.SetActive(true);
		}
		SelectTab(0);

		btn_Deploy.SetActive(true);

		// Kill and death tallies are reset to zero each time the team is set.
		PhotonNetwork.player.SetScore(0, "kills");
		PhotonNetwork.player.SetScore(0, "deaths");
	}

	/// <summary>
	/// Chooses by team type rather than by name: red gets deployAreas[0] and any other team gets
	/// deployAreas[1]. The choice goes through SelectDeployArea, so it only takes effect if the
	/// team holds that base.
	/// </summary>
	void SetStartBase(PunTeams.Team team)
	{
		if (team == PunTeams.Team.red) {
			SelectDeployArea(deployAreas[0].name);
		} else {
			SelectDeployArea(deployAreas[1].name);
		}
	}

	#endregion

	/// <summary>
	/// Does nothing unless WorldManager.currentCamera is the object named "Soldier Camera".
	/// </summary>
	public void act_Suicide()
	{
		if (WorldManager.currentCamera.name == "Soldier Camera") {
			playerHealth.Suicide();
		}
	}

	#region SPAWN FUNCTIONS

	/// <summary>
	/// soldierType is a prefab name under "Soldiers/". The soldier appears at a random player spawn
	/// point, the shared camera, input, inventory, vehicle manager and health are wired to it, its
	/// rank and team look are sent to all clients by RPC, and the menus are hidden.
	/// </summary>
	public void SpawnPlayer(string soldierType, DeploymentArea deploymentArea, bool hasVehicle, SoldierDeploy _vehicle)
	{
		// Random.Range with int arguments excludes the upper bound, so any index from 0 to Count-1
		// can be picked.
		int rndSpawnID = Random.Range(0, deploymentArea.playerSpawnPoints.Count);

		var soldier = PhotonNetwork.Instantiate("Soldiers/" + soldierType, deploymentArea.playerSpawnPoints[rndSpawnID].position, deploymentArea.playerSpawnPoints[rndSpawnID].rotation, 0);

		playerCam.Target = soldier.GetComponent<CoverShooter.CharacterMotor>();
		playerHealth = soldier.GetComponent<PlayerHealth>();
		soldier.GetComponent<CoverShooter.ThirdPersonInput>().CameraOverride = playerCam;
		soldier.GetComponent<PlayerInventory>()._tpsCamera = playerCam;
		soldier.GetComponent<PlayerVehicleManager>().playerCam = playerCam.gameObject;

		int levelID = WorldManager.worldTransform.GetComponent<LevelingManager>().currentLevel.level;
		soldier.GetComponent<PhotonView>().RPC("SetRankImage", PhotonTargets.All, levelID);

		playerHealth.deathCam = deathCam;
		playerHealth.playerCam = playerCam.gameObject;
		playerHealth.deploymentManager = this;

		string _myNickname = PhotonNetwork.player.NickName;
		soldier.GetComponent<PhotonView>().RPC("SetTeamMesh", PhotonTargets.All, myTeam.name, _myNickname);
		soldier.GetComponent<SetupSoldierStats>().SetupMySoldier();

		ScoreManager.SetNewUI(playerHealth.myHealthUI);
		mouseLock.enabled = true;

		menuScreen.SetActive(false);
		deploymentScreen.SetActive(false);
		scoreboardScreen.SetActive(false);
		ScoreManager.generalButtonsScreen.SetActive(true);

		// Without a vehicle the soldier camera becomes the active one. With a vehicle, its type
		// picks the path and spawn list, and anything other than a tank is handled as a plane.
		if (!hasVehicle) {
			WorldManager.currentCamera = playerCam.transform;
			ScoreHudManager.myVehicle = "soldier";
		} else {
			List<Transform> spawnPoints;
			string path = string.Empty;
			if (_vehicle.soldierType == SoldierDeploy.SoldierType.Tank) {
				path = "Tanks/";
				spawnPoints = deploymentArea.tankSpawnPoints;
			} else {
				path = "Planes/";
				spawnPoints = deploymentArea.planeSpawnPoints;
			}
			path += _vehicle.prefab.name;

			int rndTankSpawn = Random.Range(0, spawnPoints.Count);

			int _id = PhotonNetwork.player.ID;
			// The vehicle goes to the team's next base slot, not a random one, and the index then
			// advances and wraps at 5; for example, red index 4 spawns at slot 4 and becomes 0.
			// Each base's spawn list therefore needs at least five points.
			if (myTeam.teamType == PunTeams.Team.red) {
				GetComponent<PhotonView>().RPC("SpawnVehicle", PhotonTargets.MasterClient, path, spawnPoints[currentRedBaseTankIndex].position, spawnPoints[currentRedBaseTankIndex].rotation, soldier.GetComponent<PhotonView>().viewID, _id);
				currentRedBaseTankIndex++;
				if (currentRedBaseTankIndex == 5) {
					currentRedBaseTankIndex = 0;
				}
				GetComponent<PhotonView>().RPC("SetTankSpawnIndex", PhotonTargets.All, currentRedBaseTankIndex, currentBlueBaseTankIndex);
			} else {
				GetComponent<PhotonView>().RPC("SpawnVehicle", PhotonTargets.MasterClient, path, spawnPoints[currentBlueBaseTankIndex].position, spawnPoints[currentBlueBaseTankIndex].rotation, soldier.GetComponent<PhotonView>().viewID, _id);
				currentBlueBaseTankIndex++;
				if (currentBlueBaseTankIndex == 5) {
					currentBlueBaseTankIndex = 0;
				}
				GetComponent<PhotonView>().RPC("SetTankSpawnIndex", PhotonTargets.All, currentRedBaseTankIndex, currentBlueBaseTankIndex);
			}
		}
	}

	/// <summary>
	/// Runs on the master client. It accepts only "Tanks/" or "Planes/" followed by a listed
	/// vehicle prefab name, creates the vehicle as a scene object and tells all clients its soldier
	/// and owner.
	/// </summary>
	[PunRPC]
	public void SpawnVehicle(string path, Vector3 pos, Quaternion rot, int spawnerID, int ownerID)
	{
		if (!IsVehiclePath(path)) {
			return;
		}
		var vehicle = PhotonNetwork.InstantiateSceneObject(path, pos, rot, 0, null);
		GetComponent<PhotonView>().RPC("HelpForEnter", PhotonTargets.All, vehicle.GetComponent<PhotonView>().viewID, spawnerID, ownerID);
	}

	/// <summary>
	/// Builds the allowed paths from both vehicle lists and skips null entries and null prefabs; a
	/// tank whose prefab is named Tiger matches only "Tanks/Tiger".
	/// </summary>
	private bool IsVehiclePath(string path)
	{
		List<SoldierDeploy> vehicles = new List<SoldierDeploy>(tanks);
		vehicles.AddRange(planes);
		foreach (SoldierDeploy v in vehicles) {
			if (v == null || v.prefab == null) {
				continue;
			}
			string prefix = v.soldierType == SoldierDeploy.SoldierType.Tank ? "Tanks/" : "Planes/";
			if (path == prefix + v.prefab.name) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Sent to everyone, but only the player whose ID equals ownerID acts on it. A TankNetwork
	/// component marks a tank and anything else is handled as a plane; the HUD and stats are set up
	/// and the spawning soldier enters the vehicle.
	/// </summary>
	[PunRPC]
	public void HelpForEnter(int vehicleID, int spawnerID, int ownerID)
	{
		if (PhotonNetwork.player.ID != ownerID) {
			return;
		}

		PhotonView vehicle = PhotonView.Find(vehicleID);
		PhotonView spawner = PhotonView.Find(spawnerID);
		if (vehicle.GetComponent<TankNetwork>()) {
			ScoreManager.SetNewUI(vehicle.GetComponent<TankNetwork>().tankUI);
			vehicle.GetComponent<SetupTankStats>().SetupMyTank();
			spawner.GetComponent<PlayerVehicleManager>().EnterVehicleFromStart(vehicle.GetComponent<TankNetwork>());
		} else {
			ScoreManager.SetNewUI(vehicle.GetComponent<PlaneNetwork>().planeUI);
			vehicle.GetComponent<SetupPlaneStats>().SetupMyPlane();
			spawner.GetComponent<PlayerVehicleManager>().EnterPlane(vehicle.GetComponent<PlaneNetwork>());
		}
	}
	#endregion

	/// <summary>
	/// Takes on the broadcast slot indices, so the next vehicle from any client uses the following
	/// slot.
	/// </summary>
	[PunRPC]
	public void SetTankSpawnIndex(int redIndex, int blueIndex)
	{
		currentRedBaseTankIndex = redIndex;
		currentBlueBaseTankIndex = blueIndex;
	}

	/// <summary>
	/// The master client sends its current slot indices to a newly joined player, so that player
	/// continues from the same counters.
	/// </summary>
	void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
	{
		if (PhotonNetwork.isMasterClient) {
			GetComponent<PhotonView>().RPC("SetTankSpawnIndex", newPlayer, currentRedBaseTankIndex, currentBlueBaseTankIndex);
		}
	}

	/// <summary>
	/// Records the camera pose that Update returns to, then prices the vehicles, shows the stars
	/// and joins a team.
	/// </summary>
	void Start()
	{
		GameSettings.SetKeys();
		startCamPos = playerCam.transform.position;
		startCamRot = playerCam.transform.rotation;
		playerCamTransform = playerCam.transform;

		//SET VEHICLE COST
		tanks[0].cost = GameSettings.tank_light_warsupply;
		tanks[1].cost = GameSettings.tank_medium_warsupply;
		tanks[2].cost = GameSettings.tank_heavy_warsupply;
		tanks[3].cost = GameSettings.tank_light_warsupply;
		tanks[4].cost = GameSettings.tank_medium_warsupply;
		tanks[5].cost = GameSettings.tank_heavy_warsupply;

		planes[0].cost = GameSettings.plane_fighter_warsupply;
		planes[1].cost = GameSettings.plane_fighterbomber_warsupply;
		planes[2].cost = GameSettings.plane_bomber_warsupply;
		planes[3].cost = GameSettings.plane_fighter_warsupply;
		planes[4].cost = GameSettings.plane_fighterbomber_warsupply;
		planes[5].cost = GameSettings.plane_bomber_warsupply;

		SetStars();

		// The balance counts only other players. Red is chosen when it has fewer players, or on a
		// tie when startAsAxis is 1; for example, 2 red against 3 blue gives red, and 3 against 3
		// with startAsAxis 0 gives blue.
		int red = PhotonNetwork.otherPlayers.Count(p => p.GetTeam() == PunTeams.Team.red);
		int blue = PhotonNetwork.otherPlayers.Count(p => p.GetTeam() == PunTeams.Team.blue);
		PunTeams.Team team = red < blue || red == blue && GameSettings.startAsAxis == 1 ? PunTeams.Team.red : PunTeams.Team.blue;
		PhotonNetwork.player.SetTeam(team);
		SetMyTeam(team);
	}

	/// <summary>
	/// Called when RESPAWN button pressed. This prepares the UI for deployment
	/// </summary>
	public void ResetDeployment()
	{
		SetDeployButtonColor();
		playerCamTransform.GetComponent<CoverShooter.ThirdPersonCamera>().Target = null;
		playerCamTransform.GetComponent<CoverShooter.MouseLock>().enabled = false;

		// Zeroing the shared counter makes Update ease the camera back to its start pose for the
		// next two seconds.
		currentZoomOutTimer = 0f;

		menuScreen.SetActive(true);
		deploymentScreen.SetActive(true);
		notifyScreen.SetActive(false);
		scoreboardScreen.SetActive(false);
		ScoreManager.generalButtonsScreen.SetActive(false);

		WorldManager.img_vignette.color = WorldManager.vignetteBlack;

		Cursor.lockState = CursorLockMode.None;
	}

	/// <summary>
	/// A Lerp factor of deltaTime*2 moves the camera a fraction of the remaining gap each frame, so
	/// it slows near the target; at 60 fps that is about 3.3% per frame.
	/// </summary>
	void Update()
	{
		currentZoomOutTimer += Time.deltaTime;

		if (currentZoomOutTimer < zoomOutTimer) {
			playerCamTransform.position = Vector3.Lerp(playerCamTransform.position, startCamPos, Time.deltaTime * 2.0f);
			playerCamTransform.rotation = Quaternion.Lerp(playerCamTransform.rotation, startCamRot, Time.deltaTime * 2.0f);
		}
	}

	#region STAR SYSTEM
	/// <summary>
	/// Determine the star object to true.
	/// </summary>
	void SetStars()
	{
		// Each stored level lights that many stars from index 0 upward in both the allied and the
		// axis list, and a missing key lights none. Each list needs at least as many entries as
		// the highest stored level.
		if (EncryptedPlayerPrefs.HasKey("assaultLevel")) {
			int level = EncryptedPlayerPrefs.GetInt("assaultLevel");
			for (int i = 0; i < level; i++) {
				alliedAssault[i].SetActive(true);
				axisAssault[i].SetActive(true);
			}
		}
		if (EncryptedPlayerPrefs.HasKey("medicLevel")) {
			int level = EncryptedPlayerPrefs.GetInt("medicLevel");
			for (int i = 0; i < level; i++) {
				alliedMedic[i].SetActive(true);
				axisMedic[i].SetActive(true);
			}
		}
		if (EncryptedPlayerPrefs.HasKey("heavyLevel")) {
			int level = EncryptedPlayerPrefs.GetInt("heavyLevel");
			for (int i = 0; i < level; i++) {
				alliedHeavy[i].SetActive(true);
				axisHeavy[i].SetActive(true);
			}
		}
		if (EncryptedPlayerPrefs.HasKey("sniperLevel")) {
			int level = EncryptedPlayerPrefs.GetInt("sniperLevel");
			for (int i = 0; i < level; i++) {
				alliedSniper[i].SetActive(true);
				axisSniper[i].SetActive(true);
			}
		}
		if (EncryptedPlayerPrefs.HasKey("lightTankLevel")) {
			int level = EncryptedPlayerPrefs.GetInt("lightTankLevel");
			for (int i = 0; i < level; i++) {
				allied_tank_light[i].SetActive(true);
				axis_tank_light[i].SetActive(true);
			}
		}
		if (EncryptedPlayerPrefs.HasKey("mediumTankLevel")) {
			int level = EncryptedPlayerPrefs.GetInt("mediumTankLevel");
			for (int i = 0; i < level; i++) {
				allied_tank_medium[i].SetActive(true);
				axis_tank_medium[i].SetActive(true);
			}
		}
		if (EncryptedPlayerPrefs.HasKey("heavyTankLevel")) {
			int level = EncryptedPlayerPrefs.GetInt("heavyTankLevel");
			for (int i = 0; i < level; i++) {
				allied_tank_heavy[i].SetActive(true);
				axis_tank_heavy[i].SetActive(true);
			}
		}
		if (EncryptedPlayerPrefs.HasKey("fighterLevel")) {
			int level = EncryptedPlayerPrefs.GetInt("fighterLevel");
			for (int i = 0; i < level; i++) {
				allied_fighter[i].SetActive(true);
				axis_fighter[i].SetActive(true);
			}
		}
		if (EncryptedPlayerPrefs.HasKey("fighterBomberLevel")) {
			int level = EncryptedPlayerPrefs.GetInt("fighterBomberLevel");
			for (int i = 0; i < level; i++) {
				allied_fighterBomber[i].SetActive(true);
				axis_fighterbomber[i].SetActive(true);

			}
		}
		if (EncryptedPlayerPrefs.HasKey("bomberLevel")) {
			int level = EncryptedPlayerPrefs.GetInt("bomberLevel");
			for (int i = 0; i < level; i++) {
				allied_bomber[i].SetActive(true);
				axis_bomber[i].SetActive(true);
			}
		}
	}

	//Assault
	[Header("STARS")]
	public List<GameObject> alliedAssault;
	public List<GameObject> alliedMedic;
	public List<GameObject> alliedHeavy;
	public List<GameObject> alliedSniper;

	/// <summary>
	/// The axis lists pair one to one with the allied lists above, and SetStars lights the same
	/// count in both.
	/// </summary>
	public List<GameObject> axisAssault;
	public List<GameObject> axisMedic;
	public List<GameObject> axisHeavy;
	public List<GameObject> axisSniper;

	//Tanks
	public List<GameObject> allied_tank_light;
	public List<GameObject> allied_tank_medium;
	public List<GameObject> allied_tank_heavy;

	public List<GameObject> axis_tank_light;
	public List<GameObject> axis_tank_medium;
	public List<GameObject> axis_tank_heavy;

	//Planes
	public List<GameObject> allied_fighter;
	public List<GameObject> allied_fighterBomber;
	public List<GameObject> allied_bomber;

	public List<GameObject> axis_fighter;
	public List<GameObject> axis_fighterbomber;
	public List<GameObject> axis_bomber;
	#endregion
}
