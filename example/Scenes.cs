// The game's scenes, built in code with only the objects, components and fields the scripts use; art is blank.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Build;

public static class Scenes
{
    public static void Register()
    {
        SceneManager.scenes[0] = ("Awake", AwakeScene);
        SceneManager.scenes[1] = ("Menu", MenuScene);
        SceneManager.scenes[2] = ("Map1", () => Match.Scene(1));
        SceneManager.scenes[3] = ("Map2", () => Match.Scene(2));
        Match.Prefabs();
    }

    static void AwakeScene()
    {
        MainCamera();
        var canvas = Obj("Canvas");
        var awake = Obj("Awake");
        var asm = awake.Add<AwakeSceneManager>();
        awake.Add<ReadDataManager>();
        Obj("CheaterManager").Add<CheaterManager>();

        asm.logo = Screen("Logo", canvas, true, "LOGO");
        asm.logoload = Screen("LogoLoad", canvas, true, "LOADING...");
        asm.noInternetScreen = Screen("NoInternetScreen", canvas, false, "NO INTERNET CONNECTION");
        asm.noSameGameVersionScreen = Screen("NotSameVersionScreen", canvas, false, "A NEW VERSION IS AVAILABLE: UPDATE");
        asm.bannedLogo = Screen("BannedLogo", canvas, false, "YOU ARE BANNED");
        asm.nicknameScreen = Screen("NicknameScreen", canvas, false, "ENTER A NICKNAME");
        asm.if_playerName = Add<InputField>("if_playerName", asm.nicknameScreen);
        asm.if_playerName.onValueChanged = _ => asm.ChangeNickname();
        asm.btn_Done = Obj("btn_Done", asm.nicknameScreen, false);
        Txt("txt_Done", asm.btn_Done, "DONE");
    }

    static void MenuScene()
    {
        var cam = MainCamera();
        var canvas = Obj("Canvas");
        var menu = Obj("MenuManager");
        var mm = menu.Add<MenuManager>();
        menu.Add<ButtonSound>().clip = Clip("click");
        mm.mainScreen = Screen("MainScreen", canvas, false, "MAIN MENU");
        mm.btn_OnlineBattle = Obj("btn_OnlineBattle", mm.mainScreen, false);
        mm.btn_Connect = Obj("btn_Connect", mm.mainScreen, false);
        mm.connectingBG = Screen("ConnectingBG", canvas, false, "CONNECTING...");
        mm.if_playerName = Add<InputField>("if_playerName", mm.mainScreen);
        mm.gettinServerListScreen = Screen("GettingServerListScreen", canvas, false, "GETTING SERVER LIST...");
        mm.serverScreen = Screen("ServerScreen", canvas, false, "CHOOSE A SERVER");
        mm.loadingScreen = Screen("LoadingScreen", canvas, false, "LOADING...");
        mm.euServerScreen = Obj("EUServer", mm.serverScreen, false);
        mm.usServerScreen = Obj("USServer", mm.serverScreen, false);
        mm.asServerScreen = Obj("ASServer", mm.serverScreen, false);
        mm.txt_euPing = Txt("txt_euPing", mm.euServerScreen); mm.txt_euPlayers = Txt("txt_euPlayers", mm.euServerScreen);
        mm.txt_usPing = Txt("txt_usPing", mm.usServerScreen); mm.txt_usPlayers = Txt("txt_usPlayers", mm.usServerScreen);
        mm.txt_asPing = Txt("txt_asPing", mm.asServerScreen); mm.txt_asPlayers = Txt("txt_asPlayers", mm.asServerScreen);
        mm.img_map1 = Img("img_map1", mm.mainScreen); mm.lbl_map1active = Obj("lbl_map1active", mm.img_map1.gameObject);
        mm.img_map2 = Img("img_map2", mm.mainScreen); mm.lbl_map2active = Obj("lbl_map2active", mm.img_map2.gameObject);

        var mi = Add<MenuInterface>("MenuInterface");
        mi.gameObject.Add<ButtonSound>().clip = Clip("click");
        Set(mi, "myCamera", cam.transform);
        Set(mi, "cameraLerpSpeed", 5f);
        Set(mi, "lerpTimer", 2f);
        var points = new[] { "Armory", "Menu", "Tanks", "Planes", "Weapons", "Ammunition" };
        for (int i = 0; i < points.Length; i++)
        {
            var point = Obj("camPos_" + points[i]).transform;
            point.position = new Vector3(i * 10, 2, -10);
            point.rotation = Quaternion.Euler(10, i * 30, 0);
            Set(mi, "camPos_" + points[i], point);
        }
        cam.transform.position = new Vector3(10, 2, -10);
        cam.transform.rotation = Quaternion.Euler(10, 30, 0);
        Set(mi, "mainScreen", mm.mainScreen);
        var armory = Screen("ArmoryScreen", canvas, false, "ARMORY");
        Set(mi, "armoryScreen", armory);
        var tabs = new List<GameObject>();
        foreach (var tab in new[] { "soldier", "tank", "plane", "weapon", "ammunition" })
        {
            var t = Screen("tab_" + tab, armory, false, tab.ToUpper() + "S");
            Set(mi, "tab_" + tab + "Screen", t);
            tabs.Add(t);
        }
        Set(mi, "armoryTabs", tabs);
        Add<ArmoryRotator>("ArmoryRotator");
        Add<GranaryRotator>("Granary");

        var upgrades = Obj("UpgradeManager");
        upgrades.Add<ButtonSound>().clip = Clip("click");
        var um = upgrades.Add<UpgradeManager>();
        var ad = upgrades.Add<AdManager>();
        ad.isMenu = true;
        ad.btn_rewardedAd = Obj("btn_rewardedAd", canvas, false);
        um.txt_warsupply = Txt("txt_warsupply", armory);
        um.upgradableUnits = new List<UpgradableUnit>();
        um.selectedUnityGraphs = new List<GameObject>();
        var kinds = new[] { "assault", "medic", "heavy", "sniper", "lightTank", "mediumTank", "heavyTank", "fighter", "fighterBomber", "bomber" };
        foreach (var kind in kinds)
        {
            var unit = Add<UpgradableUnit>("unit_" + kind, upgrades);
            unit.nameEncryptPref = kind + "Level";
            unit.unitType = kind.EndsWith("Tank") ? UpgradableUnit.UnitType.tank : um.upgradableUnits.Count > 6 ? UpgradableUnit.UnitType.plane : UpgradableUnit.UnitType.soldier;
            unit.tankUpgrades = new(); unit.planeUpgrades = new(); unit.soldierUpgrades = new();
            for (int i = 0; i < 6; i++)
            {
                float v = (i + 1) / 6f;
                string name = kind + " level " + (i + 1);
                unit.tankUpgrades.Add(new UpgradableUnit.TankUpgrades { name = name, tank_damage = v, health = v, moveSpeed = v, cooldown = 1 - v / 2, upgradePrice = 1000 * i });
                unit.planeUpgrades.Add(new UpgradableUnit.PlaneUpgrades { name = name, bombardment_damage = v, machinegun_damage = v, health = v, moveSpeed = v, bombardment_cooldown = 1 - v / 2, upgradePrice = 1000 * i });
                unit.soldierUpgrades.Add(new UpgradableUnit.SoldierUpgrades { name = name, damage = v, health = v, moveSpeed = v, upgradePrice = 1000 * i });
            }
            unit.upgradeStars = Enumerable.Range(1, 6).Select(i => Obj(kind + "_star" + i, unit.gameObject, false)).ToList();
            unit.axisModel = Obj(kind + "_axisModel", unit.gameObject, false);
            unit.alliedModel = Obj(kind + "_alliedModel", unit.gameObject, false);
            unit.unitSelectedImage = Obj(kind + "_selected", unit.gameObject, false);
            foreach (var items in new[] { "level3items", "level6items", "firstHelmets", "secondHelmets" })
                Set(unit, items, new List<GameObject> { Obj(kind + "_" + items, unit.axisModel, items.EndsWith("Helmets")) });
            um.selectedUnityGraphs.Add(unit.unitSelectedImage);
            um.upgradableUnits.Add(unit);
        }

        var stats = Add<UpgradeStatsManager>("UpgradeStats", armory);
        um.upgradeStatsManager = stats;
        stats.upgradeManager = um;
        stats.currentColor = Color.white; stats.increaseColor = Color.green; stats.decreaseColor = Color.red;
        stats.upgradeGreenColor = Color.green; stats.notEnoughWarSupplyColor = Color.red;
        stats.soldierStatsScreen = Obj("SoldierStats", stats.gameObject, false);
        stats.tankStatsScreen = Obj("TankStats", stats.gameObject, false);
        stats.planeStatsScreen = Obj("PlaneStats", stats.gameObject, false);
        foreach (var (screen, names) in new[] {
            (stats.planeStatsScreen, new[] { "plane_bombardment_damage", "plane_machinegun_damage", "plane_health", "plane_movespeed", "plane_cooldown" }),
            (stats.tankStatsScreen, new[] { "tank_damage", "tank_health", "tank_movespeed", "tank_cooldown" }),
            (stats.soldierStatsScreen, new[] { "soldier_damage", "soldier_health", "soldier_moveSpeed" }) })
            foreach (var n in names)
            {
                var bar = new UpgradeStatsManager.UpgradeStat();
                foreach (var part in new[] { "currentLevel", "nextLevel" })
                {
                    var rect = new GameObject(n + "_" + part, typeof(RectTransform));
                    rect.transform.SetParent(screen.transform, false);
                    rect.Add<Image>();
                    Set(bar, part, (RectTransform)rect.transform);
                }
                Set(stats, n, bar);
            }
        stats.btn_Upgrade = Obj("btn_Upgrade", stats.gameObject, false);
        stats.img_Upgrade = stats.btn_Upgrade.Add<Image>();
        stats.nextCostParent = Obj("NextCost", stats.gameObject, false);
        stats.txt_upgradeCost = Txt("txt_upgradeCost", stats.nextCostParent);
        stats.txt_currentLevel = Txt("txt_currentLevel", stats.gameObject);
        stats.txt_nextLevel = Txt("txt_nextLevel", stats.gameObject);
        stats.txt_unitName = Txt("txt_unitName", stats.gameObject);

        Leveling(Obj("LevelingManager"), mm.mainScreen, canvas).isOnMenu = true;
    }

    public static LevelingManager Leveling(GameObject host, GameObject labels, GameObject canvas)
    {
        var lm = host.Add<LevelingManager>();
        lm.ranks = Enumerable.Range(0, 11).Select(i => new LevelingManager.Rank { name = "Rank " + i, icon = Sprite("rank" + i) }).ToList();
        lm.levels = Enumerable.Range(0, 51).Select(i => new LevelingManager.Level()).ToList();
        Engine.Call(lm, "CalculateLevelInfos");
        lm.levels[0].rank = lm.ranks[0];
        lm.txt_MenuRank = Txt("txt_MenuRank", labels);
        lm.img_MenuRank = Img("img_MenuRank", labels);
        lm.txt_MenuLevel = Txt("txt_MenuLevel", labels);
        lm.current_Image = Img("img_CurrentRank", labels);
        lm.levelScreen = Screen("LevelScreen", canvas, false, "LEVEL UP");
        lm.img_fx_rank = Img("img_fx_rank", lm.levelScreen);
        lm.txt_fx_level = Txt("txt_fx_level", lm.levelScreen);
        lm.levelUpEffects = new List<DG.Tweening.DOTweenAnimation> { lm.levelScreen.Add<DG.Tweening.DOTweenAnimation>() };
        lm.source = lm.gameObject.Add<AudioSource>();
        lm.levelClip1 = Clip("level1"); lm.levelClip2 = Clip("level2"); lm.levelClip3 = Clip("level3");
        return lm;
    }
}
