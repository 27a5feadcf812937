/*
 * Drives the menu scene, index 1, through the test host. It covers the server list and region
 * choice, matchmaking into Photon rooms, map toggles, the armory camera and model rotation, paid
 * unit upgrades, ads and the button sound. Each test seeds EncryptedPlayerPrefs and fake rooms
 * before Host.Start, so the scene reads them on start. It then advances time with Host.Frame or
 * Host.Wait and drives the UI through Do command strings. A Host.Reset followed by Host.Start
 * checks what a restart keeps from the saved prefs.
 */
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class MenuSceneTests : GameTest
{
    /// <summary>
    /// Adds a fake room to the region's room list so the server list and matchmaking can find it.
    /// The "map" custom property is what matchmaking filters on. The first player becomes master,
    /// so the local client joins it as a non-master.
    /// </summary>
    static Room RemoteRoom(CloudRegionCode region, int players, int map)
    {
        var room = new Room { name = "Remote", region = region, MaxPlayers = 14 };
        room.CustomProperties["map"] = map;
        // Remote ids start at 50: with players = 3 they are 50, 51 and 52, named Remote0 to
        // Remote2.
        for (int i = 0; i < players; i++) room.players.Add(new PhotonPlayer(false, 50 + i, "Remote" + i));
        room.master = room.players[0];
        PhotonNetwork.Rooms(region).Add(room);
        return room;
    }

    [Fact]
    public void ServerList()
    {
        // The room must exist before Host.Start, because the server list is gathered right after
        // the scene starts.
        RemoteRoom(CloudRegionCode.us, 3, 1);
        Host.Start(1);
        Assert.True(Active("GettingServerListScreen"));
        Host.Wait(0.2f);
        Assert.False(Active("GettingServerListScreen"));
        // After 0.2 s the loading screen has given way to one entry per region.
        Assert.True(Active("ServerScreen") && Active("EUServer") && Active("USServer") && Active("ASServer"));
        // Each expected count is one more than the remote players in that region. EU has none and
        // shows 1; US has the 3 seeded above and shows 4.
        Assert.Equal("1", Scene.Text("txt_euPlayers"));
        Assert.Equal("4", Scene.Text("txt_usPlayers"));
        Assert.Equal(Color.green, Scene.Get<UnityEngine.UI.Text>("txt_asPing").color);
        Assert.Equal(PhotonNetwork.GetPing().ToString(), Scene.Text("txt_asPing"));
        // The player counts and pings are gathered, but the client is left disconnected until a
        // server is chosen.
        Assert.False(PhotonNetwork.connected);
    }

    [Fact]
    public void ServerChoiceAndConnection()
    {
        Host.Start(1);
        Host.Wait(0.2f);
        // Choosing a region stores its code under "hasServer" and switches PhotonNetwork.region.
        // This lets the later restart connect straight to it.
        Do("click MenuManager act_USServer");
        Host.Frame();
        Assert.Equal("us", EncryptedPlayerPrefs.GetString("hasServer"));
        Assert.Equal(CloudRegionCode.us, PhotonNetwork.region);
        Assert.True(Active("btn_OnlineBattle") && Active("MainScreen"));
        Assert.False(Active("ConnectingBG") || Active("ServerScreen"));

        PhotonNetwork.Disconnect();
        Host.Reset();
        // With "hasServer" saved, a restart connects on the first frame and skips the server
        // screen.
        Host.Start(1);
        Host.Frame();
        Assert.True(PhotonNetwork.connected);
        Assert.Equal(CloudRegionCode.us, PhotonNetwork.region);
        PhotonNetwork.Disconnect();
        // The Connect button is only expected once just over five seconds have passed after the
        // disconnect.
        Host.Wait(5.1f);
        Assert.True(Active("btn_Connect"));
        Assert.False(Active("btn_OnlineBattle"));
        Do("click MenuManager act_Connect");
        Host.Frame();
        Assert.True(PhotonNetwork.connected && Active("btn_OnlineBattle"));

        // Changing server deletes the saved region and returns to the Awake scene, so the next
        // start asks for a server again.
        Do("click MenuManager act_ChangeServer");
        Assert.False(EncryptedPlayerPrefs.HasKey("hasServer"));
        Assert.Equal("Awake", Scene.Name);
    }

    [Fact]
    public void OnlineBattle()
    {
        EncryptedPlayerPrefs.SetString("hasServer", "eu");
        EncryptedPlayerPrefs.SetInt("level", 7);
        // Map 2 is switched off, so the only room matchmaking can create uses map 1.
        EncryptedPlayerPrefs.SetInt("isMap2active", 0);
        Host.Start(1);
        // This call comes before a nickname is typed and before any frame has run, and it leaves
        // the client in no room.
        Scene.Get<MenuManager>("MenuManager").act_OnlineBattle();
        Assert.Null(PhotonNetwork.room);
        Do("type if_playerName Robert");
        Do("click MenuManager act_OnlineBattle");
        Do("click World SelectTab 1");
        Assert.Equal(1, Scene.Get<DeploymentManager>("World").currentTab);
        Assert.Equal("Robert", PhotonNetwork.player.NickName);
        // No remote room exists, so the client creates its own: 14 slots, map 1, this client as
        // master. The saved level 7 is copied into the player's "level" score.
        Assert.Equal(14, PhotonNetwork.room.MaxPlayers);
        Assert.Equal(1, PhotonNetwork.room.CustomProperties["map"]);
        Assert.True(PhotonNetwork.isMasterClient);
        Assert.Equal(7, PhotonNetwork.player.GetScore("level"));
        Assert.Equal("Map1", Scene.Name);
    }

    [Fact]
    public void OnlineBattleJoinsAnOpenRoomOfAnEnabledMap()
    {
        RemoteRoom(CloudRegionCode.eu, 2, 1);
        var map2 = RemoteRoom(CloudRegionCode.eu, 2, 2);
        EncryptedPlayerPrefs.SetString("hasServer", "eu");
        // Map 1 is switched off, so of the two open EU rooms only the map 2 one qualifies. The
        // client joins it instead of creating a room.
        EncryptedPlayerPrefs.SetInt("isMap1active", 0);
        Host.Start(1);
        Host.Frame();
        Do("click MenuManager act_OnlineBattle");
        Host.Wait(0.1f);
        Assert.Same(map2, PhotonNetwork.room);
        Assert.False(PhotonNetwork.isMasterClient);
        Assert.Equal("Map2", Scene.Name);
    }

    [Fact]
    public void MapChoice()
    {
        // Both settings are applied while the scene starts: sound "off" mutes the listener and
        // quality 3 becomes the active level.
        EncryptedPlayerPrefs.SetString("sound", "off");
        EncryptedPlayerPrefs.SetInt("quality", 3);
        Host.Start(1);
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal(3, QualitySettings.GetQualityLevel());
        // Clicking a map toggles its saved flag: map 1, on by default here, becomes 0 and its
        // image turns black.
        Do("click MenuManager act_Map1");
        Assert.Equal(0, EncryptedPlayerPrefs.GetInt("isMap1active"));
        Assert.Equal(Color.black, Scene.Get<UnityEngine.UI.Image>("img_map1").color);
        Do("click MenuManager act_Map2");
        Assert.Equal(1, EncryptedPlayerPrefs.GetInt("isMap2active"));
        Assert.True(Scene.Get<MenuManager>("MenuManager").map2available);

        // The restart shows that map availability and the "active" label are read back from the
        // saved flags.
        Host.Reset();
        Host.Start(1);
        var mm = Scene.Get<MenuManager>("MenuManager");
        Assert.False(mm.map1available);
        Assert.True(mm.map2available);
        Assert.False(mm.lbl_map1active.activeSelf);
        // AudioListener.volume is static Unity state, so it is set back to 1 to leave later tests
        // at full volume.
        AudioListener.volume = 1;
    }

    [Fact]
    public void ArmoryScreens()
    {
        Host.Start(1);
        var cam = Obj("Main Camera").transform;
        Do("click MenuInterface act_Armory");
        Assert.True(Active("ArmoryScreen") && Active("tab_soldier"));
        Assert.False(Active("MainScreen"));
        Do("click MenuInterface act_Tanks");
        Assert.True(Active("tab_tank"));
        Assert.False(Active("tab_soldier"));
        Host.Wait(2f);
        // Within 2 s the camera has moved to within one unit of the tanks camera point.
        Assert.True(Vector3.Distance(cam.position, Obj("camPos_Tanks").transform.position) < 1f);
        var rest = cam.position;
        Host.Wait(1f);
        // A further second gives the same position, so the camera has come to rest rather than
        // still easing.
        Assert.Equal(rest, cam.position);
        Do("click MenuInterface act_BackFromArmory");
        Assert.True(Active("MainScreen"));
        Assert.False(Active("ArmoryScreen"));

        var armory = Obj("ArmoryRotator").transform;
        var granary = Obj("Granary").transform;
        // The inverse of the starting rotation turns the later rotation into the tilt gained
        // during the input, so the check does not depend on the Granary's scene pose.
        var spin = Quaternion.Inverse(granary.rotation);
        Do("axis Horizontal 1");
        Host.Wait(0.48f);
        Do("axis Horizontal 0");
        // Holding the axis for 0.48 s turns the armory to 50° of yaw and tilts the Granary 5.2° on
        // x, each checked to one decimal place.
        Assert.Equal(50f, armory.eulerAngles.y, 1);
        Assert.Equal(5.2f, (spin * granary.rotation).eulerAngles.x, 1);
    }

    [Fact]
    public void Upgrades()
    {
        EncryptedPlayerPrefs.SetInt("warSupply", 1500);
        Host.Start(1);
        // Unit levels that were never saved are written as 1 on start, as shown for the bomber.
        Assert.Equal(1, EncryptedPlayerPrefs.GetInt("bomberLevel"));
        Assert.Equal("1500", Scene.Text("txt_warsupply"));
        Do("click MenuInterface act_Armory");
        Do("click UpgradeManager act_SelectUnit 0");
        Assert.True(Active("assault_axisModel") && Active("assault_selected"));
        Assert.Equal("Level 1", Scene.Text("txt_currentLevel"));
        Assert.Equal("Level 2", Scene.Text("txt_nextLevel"));
        Assert.Equal("1000", Scene.Text("txt_upgradeCost"));
        // A green button means the 1000 cost is covered by the 1500 war supply.
        Assert.Equal(Color.green, Scene.Get<UnityEngine.UI.Image>("btn_Upgrade").color);
        Do("click UpgradeManager act_SelectAllied");
        Assert.True(Active("assault_alliedModel"));
        Assert.False(Active("assault_axisModel"));

        Do("click UpgradeManager act_Upgrade");
        // The upgrade spends 1000 of 1500, leaving 500, and raises the level to 2. The button
        // turns red because 500 no longer covers the next cost.
        Assert.Equal(500, EncryptedPlayerPrefs.GetInt("warSupply"));
        Assert.Equal(2, EncryptedPlayerPrefs.GetInt("assaultLevel"));
        Assert.Equal("Level 2", Scene.Text("txt_currentLevel"));
        Assert.True(Obj("assault_star2").activeSelf);
        Assert.Equal(Color.red, Scene.Get<UnityEngine.UI.Image>("btn_Upgrade").color);
        // A second upgrade with too little supply changes neither the supply nor the level.
        Do("click UpgradeManager act_Upgrade");
        Assert.Equal(500, EncryptedPlayerPrefs.GetInt("warSupply"));
        Assert.Equal(2, EncryptedPlayerPrefs.GetInt("assaultLevel"));

        // Index 9 is a plane, so the plane stats panel replaces the soldier one.
        Do("click UpgradeManager act_SelectUnit 9");
        Assert.True(Active("PlaneStats"));
        Assert.False(Active("SoldierStats"));
    }

    [Fact]
    public void TopLevelUnitShowsNoUpgrade()
    {
        // Level 6 is treated as the top level: no upgrade button or next cost is shown, and all
        // six stars are lit.
        EncryptedPlayerPrefs.SetInt("heavyTankLevel", 6);
        Host.Start(1);
        Do("click MenuInterface act_Armory");
        Do("click UpgradeManager act_SelectUnit 6");
        Assert.True(Active("TankStats"));
        Assert.Equal("Level 6", Scene.Text("txt_currentLevel"));
        Assert.False(Active("btn_Upgrade") || Active("NextCost"));
        Assert.True(Enumerable.Range(1, 6).All(i => Obj("heavyTank_star" + i).activeSelf));
    }

    [Fact]
    public void AdsInTheMenu()
    {
        EncryptedPlayerPrefs.SetInt("warSupply", 4200);
        Host.Start(1);
        // The rewarded-ad button is hidden on start and appears after just over a second.
        Assert.False(Active("btn_rewardedAd"));
        Host.Wait(1.1f);
        Assert.True(Active("btn_rewardedAd"));
        Do("click UpgradeManager ShowRewardedAd");
        Assert.True(Advertisement.isShowing);
        Host.Wait(1.1f);
        // Watching the rewarded ad adds 1000 to the saved war supply (4200 to 5200) and refreshes
        // the label.
        Assert.Equal(5200, EncryptedPlayerPrefs.GetInt("warSupply"));
        Assert.Equal("5200", Scene.Text("txt_warsupply"));

        Do("click UpgradeManager ShowFullScreenAd");
        Host.Frame();
        Assert.True(Advertisement.isShowing);
        // The full-screen ad pauses the game by setting timeScale to 0 while it shows. Once it
        // closes, timeScale is back to 1.
        Assert.Equal(0f, Time.timeScale);
        Host.Wait(1.1f);
        Assert.False(Advertisement.isShowing);
        Assert.Equal(1f, Time.timeScale);
        // The rewarded and full-screen ads each count once, giving 2.
        Assert.Equal(2, Advertisement.shownCount);
    }

    [Fact]
    public void ButtonSound()
    {
        Host.Start(1);
        Do("click MenuInterface act_Armory");
        // Single fails if the button played no clip or more than one, so opening the armory must
        // play exactly one "click".
        Assert.Equal("click", Obj("ButtonAudio").GetComponent<AudioSource>().played.Single().name);
    }
}
