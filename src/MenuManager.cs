/*
 * Drives the main menu's online flow on Photon. On first run, with no saved "hasServer" region, it
 * probes eu, then us, then asia: it connects, OnJoinedLobby records ping and player count,
 * disconnects, and OnDisconnectedFromPhoton connects the next region. After the asia probe it
 * shows the server list. Picking a region saves it, and later starts reconnect to it directly.
 * Online battle joins a random room filtered by the enabled maps, creates a room when none
 * matches, and on joining loads the scene for the room's "map" property. Start also restores
 * sound, quality and map-toggle prefs and begins a repeating check for an "isCheater" key.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MenuManager : MonoBehaviour
{
    public GameObject btn_OnlineBattle;
    public InputField if_playerName;
    public GameObject btn_Connect;
    public GameObject connectingBG;
    public GameObject gettinServerListScreen;
    public GameObject serverScreen;

    public GameObject mainScreen;
    public GameObject loadingScreen;

    /// <summary>
    /// During probing exactly one of the three region flags is true, marking which region the
    /// current connection belongs to.
    /// </summary>
    private bool isCheckingServers;
    private bool isEUServer;
    private bool isUSServer;
    private bool isASServer;

    private int euPing;
    private int usPing;
    private int asPing;

    private int euPlayers;
    private int usPlayers;
    private int asPlayers;

    public GameObject euServerScreen;
    public GameObject usServerScreen;
    public GameObject asServerScreen;

    public Text txt_usPlayers;
    public Text txt_euPlayers;
    public Text txt_asPlayers;

    public Text txt_usPing;
    public Text txt_euPing;
    public Text txt_asPing;
    //------------------------
    //MAPS
    //------------------------
    public bool map1available = true;
    public bool map2available = true;
    public GameObject lbl_map1active;
    public GameObject lbl_map2active;
    public Image img_map1, img_map2;

    void Start()
    {
        print("GAME VERSION=" + GameSettings.GAME_VERSION);
        // Must come before the first EncryptedPlayerPrefs read below.
        GameSettings.SetKeys();
        if_playerName.text = EncryptedPlayerPrefs.GetString("playerName");

        if (!EncryptedPlayerPrefs.HasKey("hasServer"))
            CheckServerDatas();
        else
        {
            mainScreen.SetActive(true);

            string serverprefs = EncryptedPlayerPrefs.GetString("hasServer");
            // Any stored value other than "us" or "asia" falls back to eu.
            var serverCode = CloudRegionCode.eu;
            if (serverprefs == "eu") serverCode = CloudRegionCode.eu;
            else if (serverprefs == "us") serverCode = CloudRegionCode.us;
            else if (serverprefs == "asia") serverCode = CloudRegionCode.asia;

            // Skips reconnecting when the scene is entered while a Photon connection is already
            // open.
            if (!PhotonNetwork.connected)
            {
                PhotonNetwork.ConnectToRegion(serverCode, GameSettings.GAME_VERSION);
                connectingBG.SetActive(true);
            }

            StartCoroutine("CheckConnection");
        }

        string sound = EncryptedPlayerPrefs.GetString("sound");
        // Values other than "on" and "off" leave the listener volume unchanged.
        if (sound == "on") AudioListener.volume = 1f;
        else if (sound == "off") AudioListener.volume = 0f;

        // Default quality level is 1. The level is only set when it differs from the current one.
        if (!EncryptedPlayerPrefs.HasKey("quality"))
            EncryptedPlayerPrefs.SetInt("quality", 1);

        int quality = EncryptedPlayerPrefs.GetInt("quality");
        if(QualitySettings.GetQualityLevel() != quality)
            QualitySettings.SetQualityLevel(quality);

        StartCoroutine("CheckCheater");

        // Seeds both maps as enabled so SetMaps reads 1 on first run.
        if (!EncryptedPlayerPrefs.HasKey("isMap1active"))
            EncryptedPlayerPrefs.SetInt("isMap1active", 1);
        if (!EncryptedPlayerPrefs.HasKey("isMap2active"))
            EncryptedPlayerPrefs.SetInt("isMap2active", 1);

        SetMaps();
    }

    private void CheckServerDatas()
    {
        print("CheckServer");
        isCheckingServers = true;
        isEUServer = true;
        gettinServerListScreen.SetActive(true);
        //ideally we should be connect in lobby to get player counts on each server
        PhotonNetwork.ConnectToRegion(CloudRegionCode.eu, GameSettings.GAME_VERSION);
    }

    IEnumerator CheckConnection()
    {
        // Every 5 s, a lost connection swaps the connecting overlay for the Connect button. The
        // coroutine restarts itself by name, so the check repeats for as long as this object
        // lives.
        yield return new WaitForSeconds(5);

        if (!PhotonNetwork.connected)
        {
            connectingBG.SetActive(false);
            btn_Connect.SetActive(true);
            btn_OnlineBattle.SetActive(false);
        }

        StartCoroutine("CheckConnection");
    }

    private void OnJoinedLobby()
    {
        if (isCheckingServers)
        {
            if (isEUServer)
            {
                euPing = PhotonNetwork.GetPing();
                euPlayers = PhotonNetwork.countOfPlayers;

                Color c = Color.white;
                // Ping colors: below 100 is green, 100–199 is yellow, 200 and above is red. For
                // example, 80 is green, 150 yellow, 250 red.
                if (euPing < 100) c = Color.green;
                else if (euPing < 200) c = Color.yellow;
                else c = Color.red;

                txt_euPing.color = c;

                euServerScreen.SetActive(true);
                txt_euPing.text = euPing.ToString();
                txt_euPlayers.text = euPlayers.ToString();

                // The disconnect triggers OnDisconnectedFromPhoton, which moves the probe on to
                // the us region.
                PhotonNetwork.Disconnect();
            }
            else if (isUSServer)
            {
                usPing = PhotonNetwork.GetPing();
                usPlayers = PhotonNetwork.countOfPlayers;

                Color c = Color.white;
                if (usPing < 100) c = Color.green;
                else if (usPing < 200) c = Color.yellow;
                else c = Color.red;

                txt_usPing.color = c;

                usServerScreen.SetActive(true);
                txt_usPing.text = usPing.ToString();
                txt_usPlayers.text = usPlayers.ToString();

                PhotonNetwork.Disconnect();
            }
            else if (isASServer)
            {
                asPing = PhotonNetwork.GetPing();
                asPlayers = PhotonNetwork.countOfPlayers;

                Color c = Color.white;
                if (asPing < 100) c = Color.green;
                else if (asPing < 200) c = Color.yellow;
                else c = Color.red;

                txt_asPing.color = c;

                asServerScreen.SetActive(true);
                txt_asPing.text = asPing.ToString();
                txt_asPlayers.text = asPlayers.ToString();

                // Asia is the last region, so probing ends here. isCheckingServers is cleared
                // before disconnecting so the disconnect handler does not start another probe.
                isCheckingServers = false;
                gettinServerListScreen.SetActive(false);
                serverScreen.SetActive(true);
                PhotonNetwork.Disconnect();
            }
        }
        else
        {
            // Outside probing, reaching the lobby means the player can start a battle.
            btn_OnlineBattle.SetActive(true);
            connectingBG.SetActive(false);
        }

    }

    public void act_USServer()
    {
        // Saving the choice makes later starts skip the probe and connect to this region.
        EncryptedPlayerPrefs.SetString("hasServer", "us");
        PhotonNetwork.ConnectToRegion(CloudRegionCode.us, GameSettings.GAME_VERSION);

        mainScreen.SetActive(true);
        serverScreen.SetActive(false);

        connectingBG.SetActive(true);
        btn_Connect.SetActive(false);
    }

    public void act_EUServer()
    {
        EncryptedPlayerPrefs.SetString("hasServer", "eu");
        PhotonNetwork.ConnectToRegion(CloudRegionCode.eu, GameSettings.GAME_VERSION);

        mainScreen.SetActive(true);
        serverScreen.SetActive(false);

        connectingBG.SetActive(true);
        btn_Connect.SetActive(false);
    }

    public void act_ASServer()
    {
        EncryptedPlayerPrefs.SetString("hasServer", "asia");
        PhotonNetwork.ConnectToRegion(CloudRegionCode.asia, GameSettings.GAME_VERSION);

        mainScreen.SetActive(true);
        serverScreen.SetActive(false);

        connectingBG.SetActive(true);
        btn_Connect.SetActive(false);
    }

    void OnPhotonRandomJoinFailed()
    {
        RoomOptions roomOptions = new RoomOptions();
        // Rooms hold 14 players. "map" is listed as a lobby property so filtered JoinRandomRoom
        // calls in act_OnlineBattle can match it.
        roomOptions.MaxPlayers = 14;
        roomOptions.IsVisible = true;
        roomOptions.IsOpen = true;

        string[] lobbyIndex = {"map"};

        int cMapIndex = 0;
        // Random.Range with int arguments excludes the maximum, so this picks 1 or 2. cMapIndex
        // stays 0 only if both flags are false, which act_Map1 and act_Map2 refuse to allow.
        if (map1available && map2available) cMapIndex = Random.Range(1, 3);
        else if (map1available) cMapIndex = 1;
        else if (map2available) cMapIndex = 2;

        ExitGames.Client.Photon.Hashtable customProperties = new ExitGames.Client.Photon.Hashtable() {
                {"map", cMapIndex}
            };
        roomOptions.CustomRoomProperties = customProperties;
        roomOptions.CustomRoomPropertiesForLobby = lobbyIndex;

        // Room names are "Game" followed by a number from 0 to 99998. Two rooms can end up with
        // the same name.
        PhotonNetwork.CreateRoom("Game" + Random.Range(0, 99999).ToString(), roomOptions, TypedLobby.Default);
    }

    void OnJoinedRoom()
    {
        // The cast requires the room to carry an int "map" property, as every room created by
        // OnPhotonRandomJoinFailed does.
        int loadMapIndex = (int)PhotonNetwork.room.CustomProperties["map"];

        int currentLevel = EncryptedPlayerPrefs.GetInt("level");
        PhotonNetwork.player.SetScore(currentLevel, "level");

        connectingBG.SetActive(false);
        // Pausing the message queue stops Photon from dispatching incoming messages while the
        // scene loads.
        PhotonNetwork.isMessageQueueRunning = false;
        // The build index is map + 1: map 1 loads scene 2 and map 2 loads scene 3.
        SceneManager.LoadSceneAsync(loadMapIndex + 1);
    }

    public void act_OnlineBattle()
    {
        if (!PhotonNetwork.connected) return;

        connectingBG.SetActive(false);
        PhotonNetwork.player.NickName = if_playerName.text;

        // With both maps enabled any room matches. With one map enabled, only rooms whose "map"
        // matches and whose max players is 14 are joined.
        if (map1available && map2available) PhotonNetwork.JoinRandomRoom();
        else
        if (map1available) PhotonNetwork.JoinRandomRoom(new ExitGames.Client.Photon.Hashtable() { { "map", 1 } }, 14);
        else
        if (map2available) PhotonNetwork.JoinRandomRoom(new ExitGames.Client.Photon.Hashtable() { { "map", 2 } }, 14);

        gettinServerListScreen.SetActive(false);
        serverScreen.SetActive(false);
        mainScreen.SetActive(false);
        loadingScreen.SetActive(true);
    }

    public void act_Connect()
    {
        string serverprefs = EncryptedPlayerPrefs.GetString("hasServer");
        var serverCode = CloudRegionCode.eu;
        if (serverprefs == "eu") serverCode = CloudRegionCode.eu;
        else if (serverprefs == "us") serverCode = CloudRegionCode.us;
        else if (serverprefs == "asia") serverCode = CloudRegionCode.asia;

        PhotonNetwork.ConnectToRegion(serverCode, GameSettings.GAME_VERSION);
        connectingBG.SetActive(true);
        btn_Connect.SetActive(false);
    }

    //MAPS
    public void act_Map1()
    {
        map1available = !map1available;
        int toInt = map1available ? 1 : 0;
        // Turning map 1 off while map 2 is already off is undone. The flag flips back and nothing
        // is saved, so at least one map always stays enabled.
        if (toInt == 0)
        {
            if (!map2available)
            {
                map1available = true;
                return;
            }
        }
        EncryptedPlayerPrefs.SetInt("isMap1active", toInt);
        CheckActivityMap1(toInt);
    }

    public void act_Map2()
    {
        map2available = !map2available;
        int toInt = map2available ? 1 : 0;
        if (toInt == 0)
        {
            if (!map1available)
            {
                map2available = true;
                return;
            }
        }
        EncryptedPlayerPrefs.SetInt("isMap2active", toInt);
        CheckActivityMap2(toInt);
    }

    void SetMaps()
    {
        int map1Active = EncryptedPlayerPrefs.GetInt("isMap1active");
        int map2Active = EncryptedPlayerPrefs.GetInt("isMap2active");
        CheckActivityMap1(map1Active);
        CheckActivityMap2(map2Active);
    }

    void CheckActivityMap1(int m1)
    {
        if (m1 == 1)
        {
            map1available = true;
            img_map1.color = Color.green;
            lbl_map1active.SetActive(true);
        }
        else
        {
            map1available = false;
            img_map1.color = Color.black;
            lbl_map1active.SetActive(false);
        }
    }

    void CheckActivityMap2(int m2)
    {
        if (m2 == 1)
        {
            map2available = true;
            img_map2.color = Color.green;
            lbl_map2active.SetActive(true);
        }
        else
        {
            map2available = false;
            img_map2.color = Color.black;
            lbl_map2active.SetActive(false);
        }
    }

    void OnDisconnectedFromPhoton()
    {
        print("disconnected");
        // Chains the probe: a disconnect after eu connects to us, and one after us connects to
        // asia.
        if (isCheckingServers && isEUServer)
        {
            isEUServer = false;
            isUSServer = true;
            PhotonNetwork.ConnectToRegion(CloudRegionCode.us, GameSettings.GAME_VERSION);
        }
        else if (isCheckingServers && isUSServer)
        {
            isUSServer = false;
            isASServer = true;
            PhotonNetwork.ConnectToRegion(CloudRegionCode.asia, GameSettings.GAME_VERSION);
        }
        // These UI changes run on every disconnect, during probing too.
        connectingBG.SetActive(false);
        btn_OnlineBattle.SetActive(false);
        btn_Connect.SetActive(true);
    }

    //*************************************************
    // OPTIONS TAB
    //**************************************************
    public void act_ReportABug()
    {
        Application.OpenURL(GameSettings.link_facebook);
    }

    public void act_ChangeServer()
    {
        PhotonNetwork.Disconnect();
        // Deleting "hasServer" makes the next Start run the region probe again after build index 0
        // reloads.
        EncryptedPlayerPrefs.DeleteKey("hasServer");
        SceneManager.LoadScene(0);
    }

    //*******************************************************
    // CHEATER CHECK
    //******************************************************
    IEnumerator CheckCheater()
    {
        // Checked every 2 s. If the key exists the application quits and the chain ends; otherwise
        // the coroutine restarts itself by name.
        if (EncryptedPlayerPrefs.HasKey("isCheater"))
        {
            Application.Quit();
            yield break;
        }
        else
            yield return new WaitForSeconds(2);

        StartCoroutine("CheckCheater");
    }
}
