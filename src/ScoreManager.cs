/*
 * Runs a networked team match's clock, scores, scoreboard and end-of-round screen. The master
 * client counts down once a second and broadcasts the time through SetTimer; team totals arrive
 * through AddPoint RPCs that resize progress bars and, on the master, fire EndGame once a team
 * reaches the win score. EndGame shows the results once per client, pays a reward into the stored
 * "warSupply" and disconnects after a short countdown. Serialized screen references are copied
 * into statics in Start, so the static UI methods depend on Start having run.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;

public class ScoreManager : MonoBehaviour
{

    public ObscuredInt redPoint = 0;
    public ObscuredInt bluePoint = 0;
    public Text txt_Timer;
    public Text txt_blueTeamPoint;
    public Text txt_redTeamPoint;
    // ProgressBars
    public RectTransform blueBG;
    public RectTransform redBG;

    [Header ("ScoreBoard")]
    public GameObject redList;
    public GameObject blueList;
    /// <summary>
    /// Rows spawned by GetScoreboard, kept so the next rebuild can destroy them.
    /// </summary>
    List<GameObject> redScorePrefabs;
    List<GameObject> blueScorePrefabs;
    public GameObject leaderBoardPrefab;
    public Sprite img_Rank;

    //Deployment Managements
    public static GameObject deploymentMainScreen;
    [SerializeField] GameObject s_deploymentMainScreen;
    public static GameObject deploymentScreen;
    [SerializeField] GameObject s_deploymentScreen;
    public static GameObject scoreboardScreen;
    [SerializeField] GameObject s_optionsScreen;
    public static GameObject optionsScreen;
    [SerializeField] GameObject s_scoreboardScreen;
    public static GameObject notifyScreen;
    [SerializeField] GameObject s_notifyScreen;
    public static GameObject generalButtonsScreen;
    [SerializeField] GameObject s_generalButtonsScreen;
    /// <summary>
    /// Gameplay panel that is hidden while the scoreboard or options is open and shown again on
    /// close; it may be null.
    /// </summary>
    public static GameObject currentUI;

    public PhotonView pv;

    public int RoundTimer = 0;
    public ObscuredInt currentTimer = 0;

    public int blueCaptureFlagScore = 0;
    public int redCaptureFlagScore = 0;

    public bool isOptions;
    /// <summary>
    /// Makes EndGame apply results and rewards once, even if several EndGame RPCs arrive.
    /// </summary>
    bool isRoundFinished = false;
    /// <summary>
    /// Ensures the room is closed only once when under a minute remains.
    /// </summary>
    bool isChanged = false;
    public List<GameObject> allUI = new List<GameObject>();

    //Endscreens
    public GameObject endScreen;
    public Text txt_resultTopText;
    public Text txt_resultPoints;
    public Text txt_RedFlagCapture;
    public Text txt_BlueFlagCapture;
    public Image img_resultCurrentRank;
    public Image img_resultTargetRank;
    public Text txt_resultRankName;
    public Text txt_resultExperience;
    public Text txt_resultTargetRank;

    public RectTransform rt_experienceBar;
    public Text txt_resultKills;
    public Text txt_resultRewards;
    public Text txt_resultNewRound;
    /// <summary>
    /// Seconds before disconnecting; the first value shown is 14 because it is decremented before
    /// display.
    /// </summary>
    int newRoundTimer = 15;
    public List<DOTweenAnimation> tweenAnimations = new List<DOTweenAnimation>();

    public GameObject endingCam;
    public GameObject mainCam;

    public Transform endingCamPos;
    public GameObject btn_doubleReward;

    public LevelingManager levelingManager;

    void Start()
    {
        deploymentMainScreen = s_deploymentMainScreen;
        deploymentScreen = s_deploymentScreen;
        scoreboardScreen = s_scoreboardScreen;
        optionsScreen = s_optionsScreen;
        notifyScreen = s_notifyScreen;
        generalButtonsScreen = s_generalButtonsScreen;

        redScorePrefabs = new List<GameObject>();
        blueScorePrefabs = new List<GameObject>();

        // Only the master client counts down; the others get the time through SetTimer.
        if (PhotonNetwork.isMasterClient)
            StartTimer();
    }

    void StartTimer()
    {
        currentTimer = GameSettings.roundTimer;
        StartCoroutine("CountTimer");
    }

    /// <summary>
    /// Restarts itself after each tick instead of looping, so the clock stops simply by not
    /// restarting once time is up.
    /// </summary>
    IEnumerator CountTimer()
    {
        yield return new WaitForSeconds(1f);

        currentTimer--;

        // Under 60 seconds left, the room stops accepting new players.
        if (currentTimer < 60 && !isChanged)
        {
            isChanged = true;
            PhotonNetwork.room.IsOpen = false;
        }
        // Time is over!
        if (currentTimer <= 0)
        {
            // Check winner team;
            if (!isRoundFinished)
                pv.RPC("EndGame", PhotonTargets.All);
        }

        else
        {
            int t = currentTimer;
            // PhotonTargets.All includes the master itself, so its own display is updated the same
            // way.
            pv.RPC("SetTimer", PhotonTargets.All, new object[] { t });
            StartCoroutine("CountTimer");
        }

    }

    [PunRPC]
    public void SetTimer(int time)
    {
        currentTimer = time;

        // Integer division: 125 seconds gives minute 2 and second 5, shown as "02:05".
        float minute = Mathf.Floor(currentTimer / 60);
        float second = Mathf.RoundToInt(currentTimer % 60);

        string minString = minute.ToString();
        string secString = second.ToString();

        // Only values under 10 get a leading zero, so 600 seconds shows as "10:00".
        if (minute < 10)
            minString = "0" + minute.ToString();

        if (second < 10)
            secString = "0" + Mathf.RoundToInt(second);

        txt_Timer.text = minString + ":" + secString;
    }

    [PunRPC]
    public void EndGame()
    {
        if (isRoundFinished)
            return;
        isRoundFinished = true;

        // Blue must be strictly ahead; a tie such as 50-50 goes to red.
        if (bluePoint > redPoint)
            Winner("blue");
        else
            Winner("red");

        StartCoroutine("NewRoundTimer");
    }

    IEnumerator NewRoundTimer(){

        yield return new WaitForSeconds(1f);
        newRoundTimer--;
        txt_resultNewRound.text = "Returning to lobby in: " + newRoundTimer.ToString() + " seconds...";

        // At zero the end screen is hidden and the client leaves the network session.
        if (newRoundTimer <= 0){
            endScreen.SetActive(false);
            PhotonNetwork.Disconnect();
        }

        else
            StartCoroutine("NewRoundTimer");
    }

    void Winner(string team)
    {
        btn_doubleReward.SetActive(true);
        // Removes the local player's networked objects before the result camera takes over.
        PhotonNetwork.DestroyPlayerObjects(PhotonNetwork.player);

        if (WorldManager.currentCamera && WorldManager.currentCamera.gameObject.activeSelf)
            WorldManager.currentCamera.gameObject.SetActive(false);

        if (mainCam.activeSelf)
            mainCam.SetActive(false);

        if (!endingCam.activeSelf)
        {
            endingCam.SetActive(true);
            endingCam.transform.position = endingCamPos.position;
            endingCam.transform.rotation = endingCamPos.rotation;

        }
        //Endscreen data
        txt_resultPoints.text = redPoint.ToString() + " - " + bluePoint.ToString();

        //Capture flag
        txt_RedFlagCapture.text = redCaptureFlagScore.ToString();
        txt_BlueFlagCapture.text = blueCaptureFlagScore.ToString();

        //Rankings
        LevelingManager LM = GetComponent<LevelingManager>();
        img_resultCurrentRank.sprite = LM.currentLevel.rank.icon;
        // On levels ending in 4 or 9 (level % 5 == 4) the next level's icon is shown as the
        // upcoming rank; for level 9 that is levels[10].
        if (LM.currentLevel.level % 5 == 4)
        {
            img_resultTargetRank.gameObject.SetActive(true);
            img_resultTargetRank.sprite = LM.levels[LM.currentLevel.level + 1].rank.icon;
        }
        txt_resultRankName.text = LM.currentLevel.rank.name;
        txt_resultExperience.text = LM.currentExperience.ToString() + " / " + LM.currentLevel.needExpForNext.ToString();
        // Min caps the index at the last level, so the top level shows itself as the target.
        txt_resultTargetRank.text = "RANK " + LM.levels[Mathf.Min(LM.currentLevel.level + 1, LM.levels.Count - 1)].level.ToString();
        // Progressbar
        Vector3 experienceBarScale = rt_experienceBar.localScale;
        float experience = LM.currentExperience;
        float targetValue = LM.currentLevel.needExpForNext;
        // Bar width is the fraction reached toward the next level: 300 of 1200 experience gives
        // scale 0.25.
        experienceBarScale.x = experience / targetValue;
        rt_experienceBar.localScale = experienceBarScale;

        int kills = PhotonNetwork.player.GetScore("kills");

        txt_resultKills.text = kills.ToString();

        foreach (GameObject go in allUI)
            go.SetActive(false);

        foreach (DOTweenAnimation tween in tweenAnimations)
            tween.DOPlay();

        endScreen.SetActive(true);

        // Compares with the local team: a client on "Red Force" wins when red wins, and any other
        // team name counts as blue.
        if (team == "red")
        {
            if (DeploymentManager.myTeam.name == "Red Force")
                Win();
            else
                Lost();
        }
        else
        {
            if (DeploymentManager.myTeam.name == "Red Force")
                Lost();
            else
                Win();
        }
    }

    void Win(){
        txt_resultTopText.text = "VICTORY";

        // The integer Range excludes its top, so the random bonus is 0 to 49; 4 kills add 20.
        int reward = GameSettings.winReward + (PhotonNetwork.player.GetScore("kills") * 5) + Random.Range(0, 50);
        txt_resultRewards.text = reward.ToString();
        AddReward(reward);
    }

    void Lost(){
        txt_resultTopText.text = "DEFEATED";

        int reward = GameSettings.lostReward + (PhotonNetwork.player.GetScore("kills") * 5) + Random.Range(0, 50);
        txt_resultRewards.text = reward.ToString();
        AddReward(reward);
    }

    void AddReward(int reward)
    {
        // Kills and deaths are zeroed only here, after Win or Lost has already priced the reward
        // from them.
        PhotonNetwork.player.SetScore(0, "kills");
        PhotonNetwork.player.SetScore(0, "deaths");

        // The reward is added to the stored balance, which WorldManager seeds with 0.
        int money = EncryptedPlayerPrefs.GetInt("warSupply");
        EncryptedPlayerPrefs.SetInt("warSupply", money + reward);
    }
    /// <summary>
    /// When the master leaves, the new master resumes counting from its last synced time, or ends
    /// the match if time had already run out.
    /// </summary>
    public virtual void OnMasterClientSwitched(PhotonPlayer newMasterClient)
    {
		if (PhotonNetwork.isMasterClient) {
			print ("currentTimer" + currentTimer);
			if (currentTimer > 0)
				StartCoroutine ("CountTimer");
			else
				pv.RPC ("EndGame", PhotonTargets.All);
		}
    }

    //Deployment Management
    ///------------------------------------------------------//
    public void act_OpenScoreboard(bool _isOptions)
    {
        isOptions = _isOptions;

        // The current gameplay panel is hidden here and restored by act_CloseScoreboard.
        if (currentUI)
            currentUI.SetActive(false);

        deploymentMainScreen.SetActive(true);
        deploymentScreen.SetActive(false);
        if (!isOptions)
            scoreboardScreen.SetActive(true);
        else
            optionsScreen.SetActive(true);
        
        notifyScreen.SetActive(false);
        generalButtonsScreen.SetActive(false);

        // Rebuilt on every open, so the rows reflect current scores.
        GetScoreboard();
    }

    public void act_CloseScoreboard()
    {
        if (currentUI)
            currentUI.SetActive(true);

		deploymentMainScreen.SetActive(false);
        deploymentScreen.SetActive(false);
        scoreboardScreen.SetActive(false);
        optionsScreen.SetActive(false);
        generalButtonsScreen.SetActive(true);
    }

    /// <summary>
    /// Makes go the current panel and shows it while closing the deployment screens; a null go just
    /// closes them.
    /// </summary>
    public static void SetNewUI(GameObject go)
    {
        currentUI = go;
        if (currentUI)
            currentUI.SetActive(true);
		
        deploymentMainScreen.SetActive(false);
        deploymentScreen.SetActive(false);
        scoreboardScreen.SetActive(false);
        optionsScreen.SetActive(false);
        generalButtonsScreen.SetActive(true);
    }

    /// <summary>
    /// Like act_CloseScoreboard but leaves currentUI as it is.
    /// </summary>
    public static void CloseScoreboard()
    {
        deploymentMainScreen.SetActive(false);
        deploymentScreen.SetActive(false);
        scoreboardScreen.SetActive(false);
        optionsScreen.SetActive(false);
        generalButtonsScreen.SetActive(true);
    }
    public void GetScoreboard()
    {
        // Rows start at local y 215 and step down 60 each: 215, 155, 95 and so on.
        float red_scorePos = 215;
        float blue_scorePos = 215;
        float diffScore = 60;
        // Old rows are destroyed and the lists cleared so that repeated opens do not stack
        // duplicates.
        foreach (GameObject go in redScorePrefabs)
            Destroy(go);

         foreach (GameObject go in blueScorePrefabs)
            Destroy(go);

        redScorePrefabs.Clear();
        blueScorePrefabs.Clear();

        PhotonPlayer[] playerArray = PhotonNetwork.playerList;

        List<PhotonPlayer> redArray = new List<PhotonPlayer>();
        List<PhotonPlayer> blueArray = new List<PhotonPlayer>();

        foreach (PhotonPlayer pl in playerArray)
        {
            PunTeams.Team team = pl.GetTeam();

            // Every player not on red, including one with no team, is listed under blue.
            if (team == PunTeams.Team.red)
                redArray.Add(pl);
            else
                blueArray.Add(pl);
        }

        // SortByScore is ascending by kills, so Reverse puts the top killer first.
        redArray.Sort(SortByScore);
        blueArray.Sort(SortByScore);

        redArray.Reverse();
        blueArray.Reverse();

        for (int i = 0; i < redArray.Count; i++)
        {
            Vector3 pos = new Vector3(0, red_scorePos, 0);
            GameObject go = Instantiate(leaderBoardPrefab, redList.transform.position, Quaternion.identity);
            go.transform.SetParent(redList.transform, false);
            go.transform.localPosition = pos;
            red_scorePos -= diffScore;
            redScorePrefabs.Add(go);

            PhotonPlayer player = redArray[i];
            LeaderboardPrefab Lp = go.GetComponent<LeaderboardPrefab>();
			int ind = LevelIndex(player);
			// img_Rank is reused as scratch space for each row's icon.
			img_Rank = levelingManager.levels[ind].rank.icon;
            Lp.SetScores(player.NickName, player.GetScore("kills"), player.GetScore("deaths"), player.GetScore("ping"), img_Rank);

            // Matched by nickname, so every player who shares the local nickname is highlighted.
            if (PhotonNetwork.player.NickName == player.NickName)
                Lp.SetMyColor();
        }

        for (int i = 0; i < blueArray.Count; i++)
        {
            Vector3 pos = new Vector3(0, blue_scorePos, 0);
            GameObject go = Instantiate(leaderBoardPrefab, blueList.transform.position, Quaternion.identity);
            go.transform.SetParent(blueList.transform, false);
            go.transform.localPosition = pos;
            blue_scorePos -= diffScore;
            blueScorePrefabs.Add(go);

            PhotonPlayer player = blueArray[i];
            LeaderboardPrefab lB = go.GetComponent<LeaderboardPrefab>();
			int ind = LevelIndex(player);
			img_Rank = levelingManager.levels [ind].rank.icon;
            lB.SetScores(player.NickName, player.GetScore("kills"), player.GetScore("deaths"), player.GetScore("ping"), img_Rank);

            if (PhotonNetwork.player.NickName == player.NickName)
                lB.SetMyColor();
        }

    }

    /// <summary>
    /// Clamps the player's "level" score into the level list's range: with 10 levels a score of 12
    /// becomes 9 and -1 becomes 0; an empty list yields 0.
    /// </summary>
    int LevelIndex(PhotonPlayer player)
    {
        int ind = player.GetScore("level");
        int count = levelingManager.levels.Count();
        return Mathf.Clamp(ind, 0, Mathf.Max(count - 1, 0));
    }

    static int SortByScore(PhotonPlayer p1, PhotonPlayer p2)
    {
        return (p1.GetScore("kills")).CompareTo(p2.GetScore("kills"));
    }
    [PunRPC]
    public void AddPointRedTeam(int redTeamPoint)
    {
        // The RPC carries the new total, not an increment.
        redPoint = redTeamPoint;
        
        // Closes the room once within 10 points of the win: with 100 to win, 91 closes it and 90
        // does not.
        if (redPoint + 10 > GameSettings.roundWinPoint)
            PhotonNetwork.room.IsOpen = false;

        // Float so the bar ratio is not truncated: 45 of 100 gives 0.45.
        float point = redTeamPoint;
        Vector3 scale = redBG.localScale;
        scale.x = point / GameSettings.roundWinPoint;
        redBG.localScale = scale;
        txt_redTeamPoint.text = redTeamPoint.ToString();

        // Only the master ends the match, and isRoundFinished stops a second EndGame from this
        // path.
        if (PhotonNetwork.isMasterClient)
            if (redPoint >= GameSettings.roundWinPoint && !isRoundFinished)
                pv.RPC("EndGame", PhotonTargets.All);
    }

    [PunRPC]
    public void AddPointBlueTeam(int blueTeamPoint)
    {
        bluePoint = blueTeamPoint;

        if (bluePoint + 10 > GameSettings.roundWinPoint)
            PhotonNetwork.room.IsOpen = false;

        float point = blueTeamPoint;
        Vector3 scale = blueBG.localScale;
        scale.x = point / GameSettings.roundWinPoint;
        blueBG.localScale = scale;
        txt_blueTeamPoint.text = blueTeamPoint.ToString();


        if (PhotonNetwork.isMasterClient)
            if (bluePoint >= GameSettings.roundWinPoint && !isRoundFinished)
                pv.RPC("EndGame", PhotonTargets.All);
    }

    [PunRPC]
    public void CaptureFlagRed(int score)
    {
        // Stored for the end screen, where Winner shows it.
        redCaptureFlagScore = score;
    }

    [PunRPC]
    public void CaptureFlagBlue(int score)
    {
        blueCaptureFlagScore = score;
    }
}
