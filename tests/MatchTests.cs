/*
 * Drives whole matches through the simulated engine. Each test seeds EncryptedPlayerPrefs or
 * GameSettings, calls StartMatch to join a room and load the map, then clicks UI commands, sends
 * RPCs on the World view, or advances time with Host.Wait and Host.Frame. It then checks scene
 * objects, texts, colors and stored prefs. MatchTests covers rounds, teams, deployment, the HUD,
 * scoreboard, options, leveling, achievements and ads, while DeployTests spawns a soldier and
 * plays a conquest capture. Waits run slightly past each expected timing so the check lands just
 * after the change.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MatchTests : MatchTest
{
    [Fact]
    public void WorldStart()
    {
        var room = StartMatch();
        Assert.Equal("Map1", Scene.Name);
        Assert.Equal(0, EncryptedPlayerPrefs.GetInt("warSupply"));
        Assert.Equal(1500, EncryptedPlayerPrefs.GetInt("rating"));
        Assert.Same(Obj("World").transform, WorldManager.worldTransform);
        Assert.Equal("Robert", Scene.Text("txt_Playername"));
        Assert.True(PhotonNetwork.isMessageQueueRunning);

        // Resuming keeps the connection, but pausing disconnects and returns to the Menu scene by
        // the next frame.
        Engine.Broadcast("OnApplicationPause", false);
        Host.Frame();
        Assert.True(PhotonNetwork.connected);
        Engine.Broadcast("OnApplicationPause", true);
        Host.Frame();
        Assert.False(PhotonNetwork.connected);
        Assert.Equal("Menu", Scene.Name);
    }

    [Fact]
    public void WorldStartReopensTheRoomForTheMaster()
    {
        // The room is created closed, so the open flag after scene 2 starts shows that the master
        // reopens it.
        PhotonNetwork.CreateRoom("Mine", new RoomOptions { IsOpen = false }, TypedLobby.Default);
        Host.Start(2);
        Assert.True(PhotonNetwork.room.IsOpen);
    }

    [Fact]
    public void WorldJoinsOrCreatesARoomFromTheLobby()
    {
        StartMatch();
        // Connecting to another region after the match has started makes the world join or create
        // a fresh room with a generated Player nickname, 16 slots and a Game name.
        PhotonNetwork.ConnectToRegion(CloudRegionCode.us, GameSettings.GAME_VERSION);
        Host.Wait(0.1f);
        Assert.StartsWith("Player", PhotonNetwork.player.NickName);
        Assert.Equal(PhotonNetwork.player.NickName, Scene.Text("txt_Playername"));
        Assert.Equal(16, PhotonNetwork.room.MaxPlayers);
        Assert.StartsWith("Game", PhotonNetwork.room.name);
    }

    [Fact]
    public void CheaterFlagInTheMatch()
    {
        StartMatch();
        Host.Wait(1f);
        // The flag is set one second into the match, and a quit must be requested within the next
        // 2.05 seconds.
        EncryptedPlayerPrefs.SetInt("isCheater", 1);
        Host.Wait(2.05f);
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void TeamAndDeploymentScreen()
    {
        // An assault level of 3 lights the third star for both factions but not the fourth.
        EncryptedPlayerPrefs.SetInt("assaultLevel", 3);
        StartMatch();
        Assert.Equal(PunTeams.Team.blue, PhotonNetwork.player.GetTeam());
        Assert.Equal("Blue Force", DeploymentManager.myTeam.name);
        Assert.True(Active("AlliedDeployUI") && Active("alliedTab0") && Active("selected_BlueBase") && Active("DeploymentScreen"));
        Assert.False(Active("AxisDeployUI") || Active("ScoreboardScreen"));
        Assert.Equal("AlliedAssault", dm.currentSoldier.name);
        Assert.Equal(Color.blue, Scene.Get<Image>("img_leftTop").color);
        Assert.Equal(GameSettings.plane_bomber_warsupply, (int)dm.planes[5].cost);
        Assert.True(Scene.Find("alliedAssault_star3").activeSelf && Scene.Find("axisAssault_star3").activeSelf);
        Assert.False(Scene.Find("alliedAssault_star4").activeSelf);
    }

    [Theory]
    [InlineData(1, new PunTeams.Team[0], PunTeams.Team.red)]
    [InlineData(0, new[] { PunTeams.Team.blue }, PunTeams.Team.red)]
    [InlineData(1, new[] { PunTeams.Team.red, PunTeams.Team.red, PunTeams.Team.blue }, PunTeams.Team.blue)]
    public void TeamWithFewerPlayersTieByStartAsAxis(int startAsAxis, PunTeams.Team[] others, PunTeams.Team expected)
    {
        GameSettings.startAsAxis = startAsAxis;
        StartMatch(1, true, others);
        Assert.Equal(expected, PhotonNetwork.player.GetTeam());
        Assert.Equal(expected == PunTeams.Team.red, Active("AxisDeployUI"));
        if (expected == PunTeams.Team.red) Assert.Equal("AxisAssault", dm.currentSoldier.name);
    }

    [Fact]
    public void DeployArea()
    {
        StartMatch();
        // A and RedBase are refused at first, so the selection stays on BlueBase until area 2 is
        // marked captured by forces[1].
        Do("click World SelectDeployArea A");
        Do("click World SelectDeployArea RedBase");
        Assert.Equal("BlueBase", dm.selectedDeployArea.name);
        dm.deployAreas[2].isCaptured = true;
        dm.deployAreas[2].capturedForce = dm.forces[1];
        Do("click World SelectDeployArea A");
        Assert.Equal("A", dm.selectedDeployArea.name);
        Assert.True(Active("selected_A"));
        Assert.False(Active("selected_BlueBase"));
    }

    [Fact]
    public void UnitChoice()
    {
        // With 300 war supply, the 250 fighter is affordable (green button), but soldier 1 at 450
        // is not (red). Deploying then leaves the supply at 300.
        EncryptedPlayerPrefs.SetInt("warSupply", 300);
        StartMatch();
        Assert.Equal("DEPLOY", Scene.Text("txt_DeployInfo"));
        Do("click World SelectTab 2");
        Assert.Equal("AlliedFighter", dm.currentPlane.name);
        Assert.Equal("250", Scene.Text("txt_DeployCost"));
        Assert.Equal(Color.green, Scene.Get<Image>("btn_Deploy").color);
        Do("click World SelectSoldier 1");
        Assert.Equal("450", Scene.Text("txt_DeployCost"));
        Assert.Equal("NEED MORE WAR SUPPLY", Scene.Text("txt_DeployInfo"));
        Assert.Equal(Color.red, Scene.Get<Image>("btn_Deploy").color);
        Do("click World act_Deploy");
        Assert.Equal(300, EncryptedPlayerPrefs.GetInt("warSupply"));
        Do("click World SelectTab 0");
        Assert.Equal("0", Scene.Text("txt_DeployCost"));
        Assert.True(Active("alliedTab0"));
        Assert.False(Active("alliedTab2"));
    }

    [Fact]
    public void Round()
    {
        // With a 62-second round, 1.05 s gives 61 s (01:01) and 3.05 s gives 59 s (00:59). Between
        // the two checks the room closes to new players.
        GameSettings.roundTimer = 62;
        EncryptedPlayerPrefs.SetInt("warSupply", 1000);
        var room = StartMatch();
        Host.Wait(1.05f);
        Assert.Equal("01:01", Scene.Text("txt_Timer"));
        Assert.True(room.IsOpen);
        Host.Wait(2f);
        Assert.Equal("00:59", Scene.Text("txt_Timer"));
        Assert.False(room.IsOpen);

        // Reaching roundWinPoint ends the round at once with a victory. The reward is winReward
        // plus up to 49 and is added to the 1000 war supply.
        world.RPC("AddPointBlueTeam", PhotonTargets.All, GameSettings.roundWinPoint);
        Assert.True(Active("EndScreen"));
        Assert.Equal("VICTORY", Scene.Text("txt_resultTopText"));
        Assert.Equal("0 - 100", Scene.Text("txt_resultPoints"));
        int reward = int.Parse(Scene.Text("txt_resultRewards"));
        Assert.InRange(reward, GameSettings.winReward, GameSettings.winReward + 49);
        Assert.Equal(1000 + reward, EncryptedPlayerPrefs.GetInt("warSupply"));
        Assert.True(Active("EndingCamera"));
        Assert.False(Active("Main Camera"));
        // The end screen holds the map for about 14 seconds, and one second later the player is
        // disconnected and back in Menu.
        Host.Wait(14.1f);
        Assert.Equal("Map1", Scene.Name);
        Host.Wait(1f);
        Assert.False(PhotonNetwork.connected);
        Assert.Equal("Menu", Scene.Name);
    }

    [Fact]
    public void RoundEndsAtZeroAndLosesForTheOtherTeam()
    {
        GameSettings.roundTimer = 2;
        var room = StartMatch();
        // 91 red points do not end the round or reopen the room. Only when the 2-second timer runs
        // out does the blue player lose.
        world.RPC("AddPointRedTeam", PhotonTargets.All, 91);
        Assert.True(PhotonNetwork.connected);
        Assert.False(room.IsOpen);
        Assert.False(Active("EndScreen"));
        Host.Wait(2.05f);
        Assert.Equal("DEFEATED", Scene.Text("txt_resultTopText"));
    }

    [Fact]
    public void NewMasterGoesOnCounting()
    {
        var room = StartMatch(1, false, PunTeams.Team.red);
        Host.Wait(2f);
        // A client that is not master shows no timer text.
        Assert.Equal("", Scene.Text("txt_Timer"));
        // After this client becomes master, it counts down from 100: 1.05 s later it shows 99 s
        // (01:39) and sends SetTimer to the other player.
        sm.currentTimer = 100;
        PhotonNetwork.SetMasterClient(PhotonNetwork.player);
        Host.Wait(1.05f);
        Assert.Equal("01:39", Scene.Text("txt_Timer"));
        Assert.Contains(room.players[0].received, s => s.method == "SetTimer");
    }

    [Fact]
    public void Scoreboard()
    {
        var room = StartMatch(1, true, PunTeams.Team.red, PunTeams.Team.blue, PunTeams.Team.blue);
        // Within each team, rows are sorted by kills in descending order: red has the local player
        // (7) before Other0 (0), and blue has Other2 (9) before Other1 (5). Only the local row is
        // yellow.
        room.players[1].SetScore(5, "kills");
        room.players[2].SetScore(9, "kills");
        room.players[2].SetScore(4, "level");
        PhotonNetwork.player.SetScore(7, "kills");
        Do("click World act_OpenScoreboard false");
        Assert.True(Active("ScoreboardScreen"));
        Assert.False(Active("OptionsScreen") || Active("DeploymentScreen"));
        var red = Obj("RedList").GetComponentsInChildren<LeaderboardPrefab>();
        Assert.Equal(new[] { "Robert", "Other0" }, red.Select(r => r.txt_playerName.text));
        Assert.Equal(Color.yellow, red[0].txt_killCount.color);
        Assert.Equal(Color.white, red[1].txt_killCount.color);
        Assert.Equal("7", red[0].txt_killCount.text);
        var blue = Obj("BlueList").GetComponentsInChildren<LeaderboardPrefab>();
        Assert.Equal(new[] { "Other2", "Other1" }, blue.Select(r => r.txt_playerName.text));
        Assert.Equal("rank0", blue[0].img_rankImage.sprite.name);
        // Opening the scoreboard a second time shows the options and does not add to the two blue
        // rows.
        Do("click World act_OpenScoreboard true");
        Assert.True(Active("OptionsScreen"));
        Assert.Equal(2, Obj("BlueList").transform.childCount);
        Do("click World act_CloseScoreboard");
        Assert.False(Active("MenuScreen"));
        Assert.True(Active("GeneralButtons"));
    }

    [Fact]
    public void ScoreHud()
    {
        EncryptedPlayerPrefs.SetInt("warSupply", 100);
        EncryptedPlayerPrefs.SetInt("EyeForAnEye0", 1);
        StartMatch();
        Host.Wait(5f);
        // Two kills half a second apart give 10 each plus the double-kill bonus, and the capture
        // adds 5. The same sum goes to both war supply and experience.
        ScoreHudManager.myVehicle = "soldier";
        ScoreHudManager.HudResult("damage", "soldier", "Enemy", 30, false, true);
        Host.Wait(0.5f);
        ScoreHudManager.HudResult("damage", "soldier", "Enemy2", 30, false, true);
        Host.Wait(0.5f);
        ScoreHudManager.HudResult("capture", "", "", 5, false, false);
        Assert.True(Active("HudScreen"));
        Assert.Equal(2, Obj("cont_killIcons").transform.childCount);
        Assert.Equal("skull", Obj("cont_killIcons").transform.GetChild(0).GetComponent<Image>().sprite.name);
        Assert.Equal("ENEMY2  +10", Scene.Text("txt_killedPlayer"));
        Assert.Equal("DOUBLE KILL +" + GameSettings.score_doubleKill, Scene.Text("txt_doubeKill"));
        Assert.Equal("CAPTURING 5", Scene.Text("txt_capturing"));
        // About 3.1 s after the last event the texts start to fade, and about a second later the
        // HUD hides.
        Host.Wait(3.1f);
        Assert.True(Scene.Get<Text>("txt_killedPlayer").color.a < 1);
        Assert.True(Active("HudScreen"));
        Host.Wait(1f);
        Assert.False(Active("HudScreen"));
        int points = 10 + 10 + GameSettings.score_doubleKill + 5;
        Assert.Equal(100 + points, EncryptedPlayerPrefs.GetInt("warSupply"));
        Assert.Equal(points, EncryptedPlayerPrefs.GetInt("experience"));
    }

    [Fact]
    public void ScoreHudHitsAddUpAndHeadshotsGiveABonus()
    {
        StartMatch();
        Host.Wait(5f);
        // A 30-damage headshot gives a hit of 10 and a bonus of 10. The tank and plane hits then
        // show one combined 50, checked below as 30 + 20 for a total of 70.
        ScoreHudManager.HudResult("damage", "soldier", "Enemy", 30, true, false);
        Assert.Equal("ENEMY HIT +10", Scene.Text("txt_enemyHit"));
        Assert.Equal("HEADSHOT BONUS +10", Scene.Text("txt_headShotBonus"));
        ScoreHudManager.HudResult("damage", "tank", "Enemy", 90, false, false);
        ScoreHudManager.HudResult("damage", "plane", "Enemy", 60, false, false);
        Assert.Equal("VEHICLE HIT +50", Scene.Text("txt_vehicleHit"));
        Host.Wait(4.1f);
        Assert.Equal(10 + 10 + 30 + 20, EncryptedPlayerPrefs.GetInt("warSupply"));
    }

    [Fact]
    public void KillFeed()
    {
        StartMatch();
        Do("click World act_CloseScoreboard");
        // Four notifications are sent; the third names the local player as the victim, and only
        // the fourth killer is on Blue Force.
        for (int i = 1; i <= 4; i++) world.RPC("AddNotification", PhotonTargets.All, 1500, "Killer" + i, i == 4 ? "Blue Force" : "Red Force", i == 3 ? "Robert" : "Victim" + i);
        Host.Frame();
        var rows = Obj("NotifyScreen").GetComponentsInChildren<KillNotify>();
        // Only the three newest rows are kept. Killer1 is dropped, and the third row sits at y =
        // -30.
        Assert.Equal(3, rows.Length);
        Assert.Equal("<color=#00BEFFBB>Killer2</color>", rows[0].txt_killerName.text);
        Assert.Equal("<color=#FFC100BB>Robert</color>", rows[1].txt_killedName.text);
        Assert.Equal("<color=#FF0000BB>Killer4</color>", rows[2].txt_killerName.text);
        Assert.Equal(-30f, rows[2].transform.localPosition.y);
        Assert.True(Active("NotifyScreen"));
        // The feed hides between 9.9 and 10.1 seconds after the last notification.
        Host.Wait(9.9f);
        Assert.True(Active("NotifyScreen"));
        Host.Wait(0.2f);
        Assert.False(Active("NotifyScreen"));
    }

    [Fact]
    public void Options()
    {
        // A stored plane sensitivity of 20 loads as 1.2, and a tank slider value of 40 becomes
        // 0.45 while the raw 40 is stored.
        EncryptedPlayerPrefs.SetInt("planeSensivity", 20);
        StartMatch();
        Assert.Equal(1.2f, OptionsManager.planeSensivity, 3);
        Assert.Equal(0.1f, OptionsManager.soldierSensivity, 3);
        Assert.Equal(60, Application.targetFrameRate);
        Assert.Equal(Color.green, Scene.Get<Image>("btn_SoundOn").color);
        Do("click World act_SetSound off");
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal("off", EncryptedPlayerPrefs.GetString("sound"));
        // An unknown sound value is only logged as an error.
        Do("click World act_SetSound loud");
        Assert.Contains("Error: NULL SOUND VALUE", Debug.lines);
        Do("click World act_SetTargetFPS");
        Assert.Equal(30, Application.targetFrameRate);
        Assert.True(Scene.Get<Image>("img_target30FPS").enabled);
        Do("click World act_PostProcessing");
        Assert.False(Scene.Get<OptionsManager>("World").postProcessProfile.GetSetting<UnityEngine.Rendering.PostProcessing.ColorGrading>().active);
        Assert.Equal(0, EncryptedPlayerPrefs.GetInt("postProcessing"));
        Do("click World act_SetAircraftInvertY");
        Assert.True(OptionsManager.planeInvertYChange);
        Do("click World act_SetQualitySettings 2");
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        Assert.Equal(Color.green, Scene.Get<Image>("btn_High").color);
        Do("click World act_OpenScoreboard true");
        Do("type tankSlider 40");
        Assert.Equal(0.45f, OptionsManager.tankSensivity, 3);
        Assert.Equal(40, EncryptedPlayerPrefs.GetInt("tankSensivity"));
        Host.Wait(2.1f);
        Assert.Equal("50 fps", Scene.Text("txt_fps"));
        Assert.Equal(Color.green, Scene.Get<Text>("txt_ping").color);
        Do("click World act_Exit");
        Assert.False(PhotonNetwork.connected);
        Assert.Equal("Menu", Scene.Name);
        // Restores the volume so a muted listener does not carry into other tests.
        AudioListener.volume = 1;
    }

    [Fact]
    public void Leveling()
    {
        StartMatch();
        Assert.Equal(1, EncryptedPlayerPrefs.GetInt("level"));
        Assert.Equal("Rank 0", Scene.Text("txt_MenuRank"));
        var lm = Scene.Get<LevelingManager>("World");
        // 50 experience stays below level 2, and another 160 (210 in total) lands exactly on level
        // 3 with 0 left. The new level is also published as the level score.
        lm.AddExperience(50);
        Assert.False(Active("LevelScreen"));
        lm.AddExperience(160);
        Assert.Equal(3, EncryptedPlayerPrefs.GetInt("level"));
        Assert.Equal(0, EncryptedPlayerPrefs.GetInt("experience"));
        Assert.Equal(3, PhotonNetwork.player.GetScore("level"));
        Assert.True(Active("LevelScreen"));
        Assert.Equal("3", Scene.Text("txt_fx_level"));
        Host.Wait(3.2f);
        Assert.False(Active("LevelScreen"));

        // A huge amount of experience stops at level 50, which the end screen shows as RANK 50.
        lm.AddExperience(1000000);
        Assert.Equal(50, EncryptedPlayerPrefs.GetInt("level"));
        world.RPC("AddPointBlueTeam", PhotonTargets.All, GameSettings.roundWinPoint);
        Assert.Equal("RANK 50", Scene.Text("txt_resultTargetRank"));
    }

    [Fact]
    public void Achievements()
    {
        StartMatch();
        Host.Wait(5f);
        var am = Scene.Get<AchievementsManager>("World");
        // DoomMachine completes on the second call. A third call raises the stored count to 3
        // without changing the achievement text.
        am.CheckAchievement(AchievementsManager.Achievement.AchievementType.DoomMachine, 1);
        Assert.False(Active("AchievementScreen"));
        am.CheckAchievement(AchievementsManager.Achievement.AchievementType.DoomMachine, 1);
        Assert.True(Active("AchievementScreen"));
        Assert.Equal("DoomMachine achieved", Scene.Text("txt_achivText"));
        Assert.Equal("ACHIEVEMENT 200", Scene.Text("txt_achivement"));
        Assert.True(EncryptedPlayerPrefs.HasKey("DoomMachine1"));
        Assert.Equal(2, EncryptedPlayerPrefs.GetInt("DoomMachine"));
        am.CheckAchievement(AchievementsManager.Achievement.AchievementType.DoomMachine, 1);
        Assert.Equal(3, EncryptedPlayerPrefs.GetInt("DoomMachine"));
        Assert.Equal("ACHIEVEMENT 200", Scene.Text("txt_achivement"));
        Host.Wait(1f);
        Assert.Equal(4, Obj("WorldAudio2").GetComponent<AudioSource>().played.Count);
    }

    [Fact]
    public void RewardedAdInAMatch()
    {
        EncryptedPlayerPrefs.SetInt("warSupply", 300);
        StartMatch();
        Host.Wait(1.1f);
        Do("click World ShowRewardedAd");
        while (UnityEngine.Advertisements.Advertisement.isShowing) Host.Frame();
        Assert.Equal(2800, EncryptedPlayerPrefs.GetInt("warSupply"));
        Assert.Equal("2800", Scene.Text("txt_MenuWarsupply"));
        Assert.False(PhotonNetwork.connected);
        Host.Frame();
        Assert.Equal("Menu", Scene.Name);
    }
}

public class DeployTests : MatchTest
{
    /// <summary>
    /// Returns the object named after the local nickname, which is the spawned soldier.
    /// </summary>
    GameObject Deploy(int soldier = 1)
    {
        Do("click World SelectSoldier " + soldier);
        Do("click World act_Deploy");
        return Obj("Robert");
    }

    [Fact]
    public void DeployASoldier()
    {
        // Medic level 3 adds 15 health to medic_health, and deploying leaves the 50 war supply
        // unchanged.
        EncryptedPlayerPrefs.SetInt("medicLevel", 3);
        EncryptedPlayerPrefs.SetInt("warSupply", 50);
        StartMatch();
        var soldier = Deploy();
        Assert.NotNull(soldier);
        var view = soldier.GetComponent<PhotonView>();
        Assert.True(view.isMine);
        Assert.Equal("Soldiers/AlliedMedic", view.prefabPath);
        Assert.Contains(dm.deployAreas[1].playerSpawnPoints, p => p.position == soldier.transform.position);
        Assert.Same(soldier.GetComponent<CoverShooter.CharacterMotor>(), Obj("Soldier Camera").GetComponent<CoverShooter.ThirdPersonCamera>().Target);
        Assert.Equal("Soldier Camera", WorldManager.currentCamera.name);
        var health = soldier.GetComponent<PlayerHealth>();
        Assert.Equal(GameSettings.medic_health + 15, (int)health.health);
        Assert.Equal((GameSettings.medic_health + 15).ToString(), health.txt_Health.text);
        Assert.Equal("Blue Force", health.playerTeam);
        Assert.Equal("Blue Force", soldier.GetComponent<CharacterCustimization>().myTeam);
        Assert.Equal("rank0", soldier.GetComponent<PlayerVehicleManager>().rankImage.sprite.name);
        Assert.True(health.myHealthUI.activeInHierarchy);
        Assert.False(Active("DeploymentScreen") || Active("MenuScreen"));
        Assert.True(Active("GeneralButtons"));
        Assert.Equal(50, EncryptedPlayerPrefs.GetInt("warSupply"));
    }

    [Fact]
    public void Conquest()
    {
        var room = StartMatch();
        var soldier = Deploy();
        var area = Scene.Get<Collider>("ConquestAreaA");
        var point = Scene.Get<ConquestPoint>("ConquestPointA");
        // Sends the trigger contact for as many frames as fit in 30 seconds of Host.FrameTime plus
        // 6 more, which is enough for the point to reach 60 and capture area 2 for blue.
        for (int i = 0; i < 6 * 5 / Host.FrameTime + 6; i++) { soldier.SendMessage("OnTriggerStay", area); Host.Frame(); }
        Assert.Equal(60, point.conquestValue);
        Assert.True(dm.deployAreas[2].isCaptured);
        Assert.Equal("Blue Force", dm.deployAreas[2].capturedForce.name);
        Assert.Equal(1, sm.blueCaptureFlagScore);
        Assert.Equal("blue", Scene.Get<MeshRenderer>("FlagA").material.name);
        Assert.Equal(0.6f, dm.deployAreas[2].capturingImage.fillAmount, 3);
        Assert.Equal(Color.blue, dm.deployAreas[2].capturingImage.color);
        Assert.StartsWith("CAPTURING", Scene.Text("txt_capturing"));
        Host.Wait(7.1f);
        Assert.True(Scene.Find("FlagA").transform.localPosition.y > 7);
        Assert.True(sm.bluePoint >= 1);

        // A player who joins later receives the current conquest value and the blue capture count.
        var late = PhotonNetwork.AddRemotePlayer("Late");
        Assert.Contains(late.received, s => s.method == "CurrentConquestValue" && (int)s.args[0] == 60);
        Assert.Contains(late.received, s => s.method == "CaptureFlagBlue" && (int)s.args[0] == 1);

        // Twenty red team points sent to the master drive the value down to -100, and the area
        // flips to Red Force.
        for (int i = 0; i < 20; i++) Scene.Get<PhotonView>("ConquestPointA").RPC("GetTeamPoint", PhotonTargets.MasterClient, "Red Force");
        Assert.Equal(-100, point.conquestValue);
        Assert.Equal("Red Force", dm.deployAreas[2].capturedForce.name);
        Assert.Equal(1, sm.redCaptureFlagScore);
        Assert.Equal("red", Scene.Get<MeshRenderer>("FlagA").material.name);
    }
}
