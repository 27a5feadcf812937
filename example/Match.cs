// The match scenes 2 "Map1" and 3 "Map2", built in code: the world object with its managers, deploy areas, conquest points, cameras and UI.
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;
using UnityStandardAssets.Utility;
using static Build;

public static class Match
{
    public static readonly Dictionary<string, GameObject> soldiers = new(), tanks = new(), planes = new();
    static GameObject leaderboardRow, killNotifyRow, hudIcon;

    public static void Prefabs()
    {
        leaderboardRow = Engine.Prefab("LeaderboardRow", g =>
        {
            var row = g.Add<LeaderboardPrefab>();
            row.myColor = Color.yellow;
            row.txt_playerName = Txt("txt_playerName", g); row.txt_killCount = Txt("txt_killCount", g);
            row.txt_deathCount = Txt("txt_deathCount", g); row.txt_pingCount = Txt("txt_pingCount", g);
            row.img_rankImage = Img("img_rankImage", g);
        });
        killNotifyRow = Engine.Prefab("KillNotifyRow", g =>
        {
            var row = g.Add<KillNotify>();
            row.txt_killerName = Txt("txt_killerName", g); row.txt_killedName = Txt("txt_killedName", g);
        });
        hudIcon = Engine.Prefab("HudIcon", g => g.Add<Image>());
        soldiers.Clear(); tanks.Clear(); planes.Clear();
        Items.Prefabs();
        var classes = new[] { "Assault", "Medic", "Heavy", "Sniper" };
        foreach (var side in new[] { "Allied", "Axis" })
        {
            for (int i = 0; i < 4; i++)
            {
                var name = side + classes[i];
                soldiers[name] = SoldierPrefabs.Make(name, (SetupSoldierStats.SoldierType)i, side == "Axis", Items.grenade, Items.antiTankGrenade, Items.mine);
                PhotonNetwork.prefabs["Soldiers/" + name] = soldiers[name];
            }
        }
        Vehicles.Prefabs(tanks, planes);
    }

    static List<GameObject> Stars(GameObject parent, string name) => Enumerable.Range(1, 6).Select(i => Obj(name + "_star" + i, parent, false)).ToList();

    public static void Scene(int map)
    {
        var mainCam = MainCamera();
        var soldierCam = Obj("Soldier Camera");
        soldierCam.transform.position = new Vector3(0, 30, -40);
        var tpsCam = soldierCam.Add<CoverShooter.ThirdPersonCamera>();
        var mouseLock = soldierCam.Add<CoverShooter.MouseLock>();
        mouseLock.enabled = false;
        soldierCam.Add<Camera>();
        var deathCam = Add<SmoothFollow>("DeathCamera", null, false);
        var endingCam = Obj("EndingCamera", null, false);
        var endingCamPos = Obj("EndingCamPos").transform;
        endingCamPos.position = new Vector3(0, 50, 0);

        var canvas = Obj("Canvas");
        var world = Obj("World");
        var sounds = Enumerable.Range(0, 4).Select(i => Add<AudioSource>("WorldAudio" + i, world)).ToList();
        var view = world.Add<PhotonView>();
        view.viewID = 1;
        var wm = world.Add<WorldManager>();
        var sm = world.Add<ScoreManager>();
        var dm = world.Add<DeploymentManager>();
        var kn = world.Add<KillingNotifications>();
        var hud = world.Add<ScoreHudManager>();
        var am = world.Add<AchievementsManager>();
        var om = world.Add<OptionsManager>();
        var hit = world.Add<HitSoundEffects>();
        var ad = world.Add<AdManager>();
        var lm = Scenes.Leveling(world, canvas, canvas);

        var menu = Screen("MenuScreen", canvas, false);
        var deploy = Screen("DeploymentScreen", menu, false, "DEPLOYMENT");
        var scoreboard = Screen("ScoreboardScreen", menu, false, "SCOREBOARD");
        var options = Screen("OptionsScreen", menu, false, "OPTIONS");
        var notify = Screen("NotifyScreen", canvas, false);
        var buttons = Screen("GeneralButtons", canvas, false);
        var hudScreen = Screen("HudScreen", canvas, false);
        var endScreen = Screen("EndScreen", canvas, false);
        var loading = Screen("LoadingScreen", canvas, false, "LOADING...");

        Set(wm, "s_img_vignette", Img("img_vignette", canvas));
        Set(wm, "s_vignetteBlack", Color.black);
        Set(wm, "s_vignetteRed", Color.red);
        Set(wm, "s_btn_suicide", Obj("btn_suicide", buttons, false));
        wm.txt_Playername = Txt("txt_Playername", canvas);

        sm.pv = view;
        sm.levelingManager = lm;
        sm.txt_Timer = Txt("txt_Timer", canvas);
        sm.txt_blueTeamPoint = Txt("txt_blueTeamPoint", canvas, "0");
        sm.txt_redTeamPoint = Txt("txt_redTeamPoint", canvas, "0");
        sm.blueBG = (RectTransform)new GameObject("blueBG", typeof(RectTransform)).transform;
        sm.redBG = (RectTransform)new GameObject("redBG", typeof(RectTransform)).transform;
        sm.redList = Obj("RedList", scoreboard);
        sm.blueList = Obj("BlueList", scoreboard);
        sm.leaderBoardPrefab = leaderboardRow;
        Set(sm, "s_deploymentMainScreen", menu);
        Set(sm, "s_deploymentScreen", deploy);
        Set(sm, "s_scoreboardScreen", scoreboard);
        Set(sm, "s_optionsScreen", options);
        Set(sm, "s_notifyScreen", notify);
        Set(sm, "s_generalButtonsScreen", buttons);
        sm.endScreen = endScreen;
        foreach (var t in new[] { "txt_resultTopText", "txt_resultPoints", "txt_RedFlagCapture", "txt_BlueFlagCapture", "txt_resultRankName", "txt_resultExperience", "txt_resultTargetRank", "txt_resultKills", "txt_resultRewards", "txt_resultNewRound" })
            Set(sm, t, Txt(t, endScreen));
        sm.img_resultCurrentRank = Img("img_resultCurrentRank", endScreen);
        sm.img_resultTargetRank = Img("img_resultTargetRank", endScreen, false);
        sm.rt_experienceBar = (RectTransform)new GameObject("rt_experienceBar", typeof(RectTransform)).transform;
        sm.rt_experienceBar.SetParent(endScreen.transform, false);
        sm.tweenAnimations = new List<DOTweenAnimation> { endScreen.Add<DOTweenAnimation>() };
        sm.endingCam = endingCam;
        sm.mainCam = mainCam;
        sm.endingCamPos = endingCamPos;
        sm.btn_doubleReward = Obj("btn_doubleReward", endScreen, false);
        sm.allUI = new List<GameObject> { buttons, hudScreen };

        dm.forces = new List<DeploymentManager.Forces>
        {
            new() { name = "Red Force", teamType = PunTeams.Team.red, color = Color.red },
            new() { name = "Blue Force", teamType = PunTeams.Team.blue, color = Color.blue },
        };
        dm.deployAreas = new List<DeploymentManager.DeploymentArea>();
        var areaNames = new[] { "RedBase", "BlueBase", "A", "B", "C" };
        for (int i = 0; i < 5; i++)
        {
            var center = new Vector3((i - 2) * 100 + map, 0, i < 2 ? -100 : 50);
            var ground = Obj("Area" + areaNames[i]);
            ground.transform.position = center;
            List<Transform> Points(string kind, int n) => Enumerable.Range(0, n).Select(k =>
            {
                var p = Obj(kind + k, ground).transform;
                p.localPosition = new Vector3(k * 4, kind == "Plane" ? 80 : 0, kind == "Tank" ? 10 : 0);
                return p;
            }).ToList();
            dm.deployAreas.Add(new DeploymentManager.DeploymentArea
            {
                name = areaNames[i], areaType = (DeploymentManager.DeploymentArea.AreaType)i, isCapturable = i >= 2,
                playerSpawnPoints = Points("Spawn", 3), tankSpawnPoints = Points("Tank", 5), planeSpawnPoints = Points("Plane", 5),
                selectedImage = Obj("selected_" + areaNames[i], deploy, false),
                capturingImage = Img("capturing_" + areaNames[i], deploy), topCapturingImage = Img("topCapturing_" + areaNames[i], canvas),
                worldCapturingImage = Img("worldCapturing_" + areaNames[i], ground),
                isCaptured = i < 2, capturedForce = i < 2 ? dm.forces[i] : null,
            });
            if (i < 2) continue;
            var point = Obj("ConquestPoint" + areaNames[i], ground);
            var pv = point.Add<PhotonView>();
            pv.viewID = i;
            var cp = point.Add<ConquestPoint>();
            cp.dm = dm;
            cp.deployAreaIndex = i;
            cp.flagTrans = Obj("Flag" + areaNames[i], point).transform;
            cp.flagTrans.localPosition = new Vector3(0, -1, 0);
            cp.flagTrans.gameObject.Add<MeshRenderer>();
            cp.redForceMaterial = new Material { name = "red", color = Color.red };
            cp.blueForceMaterial = new Material { name = "blue", color = Color.blue };
            var trigger = Obj("ConquestArea" + areaNames[i], point);
            trigger.tag = "ConquestArea";
            var col = trigger.Add<SphereCollider>();
            col.isTrigger = true;
            col.radius = 15;
        }
        dm.soldiers = soldiers.Select(p => new DeploymentManager.SoldierDeploy { name = p.Key, prefab = p.Value, isAxis = p.Key.StartsWith("Axis") }).ToList();
        dm.tanks = tanks.Select(p => new DeploymentManager.SoldierDeploy { name = p.Key, prefab = p.Value, soldierType = DeploymentManager.SoldierDeploy.SoldierType.Tank, isAxis = p.Key.StartsWith("Axis") }).ToList();
        dm.planes = planes.Select(p => new DeploymentManager.SoldierDeploy { name = p.Key, prefab = p.Value, soldierType = DeploymentManager.SoldierDeploy.SoldierType.Plane, isAxis = p.Key.StartsWith("Axis") }).ToList();
        dm.alliedDeployUI = Obj("AlliedDeployUI", deploy, false);
        dm.axisDeployUI = Obj("AxisDeployUI", deploy, false);
        dm.alliedTabs = Enumerable.Range(0, 3).Select(i => Obj("alliedTab" + i, dm.alliedDeployUI, false)).ToList();
        dm.axisTabs = Enumerable.Range(0, 3).Select(i => Obj("axisTab" + i, dm.axisDeployUI, false)).ToList();
        dm.btn_Deploy = Obj("btn_Deploy", deploy, false);
        dm.img_DeployButton = dm.btn_Deploy.Add<Image>();
        dm.txt_DeployCost = Txt("txt_DeployCost", dm.btn_Deploy);
        dm.txt_DeployInfo = Txt("txt_DeployInfo", dm.btn_Deploy);
        dm.deployRed = Color.red; dm.deployGreen = Color.green;
        dm.leftTopImage = Img("img_leftTop", canvas);
        dm.menuScreen = menu; dm.deploymentScreen = deploy; dm.scoreboardScreen = scoreboard; dm.notifyScreen = notify;
        dm.playerCam = tpsCam; dm.mouseLock = mouseLock; dm.deathCam = deathCam;
        foreach (var side in new[] { "allied", "axis" })
            foreach (var unit in new[] { "Assault", "Medic", "Heavy", "Sniper", "_tank_light", "_tank_medium", "_tank_heavy", "_fighter", "_fighterBomber", "_bomber" })
            {
                var field = side + (side == "axis" && unit == "_fighterBomber" ? "_fighterbomber" : unit);
                Set(dm, field, Stars(side == "axis" ? dm.axisDeployUI : dm.alliedDeployUI, field));
            }

        kn.prefab_KillNotify = killNotifyRow;
        kn.notifyParent = notify.transform;
        kn.notificationScreen = notify;
        kn.dm = dm;

        hud.lm = lm;
        hud.txt_HintScore = Txt("txt_HintScore", canvas);
        Set(hud, "s_txt_warSupply", Txt("txt_hudWarSupply", hudScreen));
        Set(hud, "s_sv_killIcons", Add<ScrollRect>("sv_killIcons", hudScreen));
        Set(hud, "s_cont_killIcons", Obj("cont_killIcons", hudScreen));
        Set(hud, "s_txt_killedPlayer", Txt("txt_killedPlayer", hudScreen));
        Set(hud, "s_hudScreen", hudScreen);
        Set(hud, "s_iconPrefab", hudIcon);
        foreach (var icon in new[] { "tank", "plane", "turret", "skull", "headshot" }) Set(hud, "s_ic_" + icon, Sprite(icon));
        foreach (var t in new[] { "enemyHit", "vehicleHit", "overKill", "quadrupleKill", "tripleKill", "doubeKill", "capturing", "achivement", "headShotBonus" })
            Set(hud, "s_txt_" + t, Txt("txt_" + t, hudScreen));
        Set(hud, "s_killColor", Color.yellow);
        Set(hud, "s_txt_MenuWarsupply", Txt("txt_MenuWarsupply", canvas));

        var achScreen = Screen("AchievementScreen", canvas, false);
        am.achievements = System.Enum.GetValues<AchievementsManager.Achievement.AchievementType>().Select((t, i) => new AchievementsManager.Achievement
        {
            name = t.ToString(), desc = t + " achieved", id = i, needs = 1 + i % 2, prizeWarsupply = 100 * (i + 1), achievementType = t,
            encryptSaveName = t.ToString(), achievementIcon = Sprite(t.ToString()),
        }).ToList();
        am.levelColors = am.achievements.Select(a => new Color(a.id / 6f, 1, 0)).ToList();
        am.achivmentScreen = achScreen;
        am.achivmentTween = new List<DOTweenAnimation> { achScreen.Add<DOTweenAnimation>() };
        am.imageChangers = new List<Image> { Img("img_achivColor", achScreen) };
        am.imageLines = new List<Image> { Img("img_achivLine", achScreen) };
        am.completeBadge = Img("img_completeBadge", achScreen);
        am.achivIcon = Img("img_achivIcon", achScreen);
        am.txt_achivText = Txt("txt_achivText", achScreen);
        am.effectSource = sounds[2];
        am.startSfx = new List<AudioClip> { Clip("ach1"), Clip("ach2"), Clip("ach3") };
        am.endingClip = Clip("achEnd");

        om.green = Color.green; om.yellow = Color.yellow; om.red = Color.red;
        om.txt_fps = Txt("txt_fps", canvas); om.txt_ping = Txt("txt_ping", canvas); om.img_ping = Img("img_ping", canvas);
        om.settingsScreen = options;
        foreach (var s in new[] { "soldier", "plane", "tank", "turret" })
        {
            var slider = Add<Slider>(s + "Slider", options);
            Set(om, s + "Slider", slider);
            slider.onValueChanged = _ => om.act_SetSliderValue(s);
            Set(om, "txt_" + s + "Value", Txt("txt_" + s + "Value", options));
        }
        om.loadingScreen = loading;
        om.btn_SoundOn = Img("btn_SoundOn", options); om.btn_SoundOff = Img("btn_SoundOff", options);
        om.img_target30FPS = Img("img_target30FPS", options);
        om.postProcessProfile = new PostProcessProfile();
        om.img_postProcessing = Img("img_postProcessing", options);
        om.img_checkAircraftInvertY = Img("img_checkAircraftInvertY", options);
        om.btn_Low = Img("btn_Low", options); om.btn_Medium = Img("btn_Medium", options);
        om.btn_High = Img("btn_High", options); om.btn_Ultra = Img("btn_Ultra", options);

        Set(hit, "s_soundSource", sounds[0]);
        Set(hit, "s_soundSource1", sounds[1]);
        Set(hit, "s_bodyHitClips", new List<AudioClip> { Clip("body1"), Clip("body2") });
        Set(hit, "s_metalHitClips", new List<AudioClip> { Clip("metal1"), Clip("metal2") });

        ad.btn_rewardedAd = Obj("btn_rewardedAd", buttons, false);
        Vehicles.Scene(map, world, canvas);
    }
}
