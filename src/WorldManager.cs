/*
 * Sets up a match scene. Awake seeds stored defaults, publishes serialized UI references and
 * colors as statics for other scripts, resumes network message dispatch and, on the master,
 * reopens the room. It also starts a check every 2 seconds that quits when an "isCheater" key is
 * stored. Photon callbacks join a random room under a random nickname or create a 16-player room
 * when none is found, and the client disconnects when paused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WorldManager : MonoBehaviour
{

    public static Transform worldTransform;

    public static Image img_vignette;
    [SerializeField] Image s_img_vignette;
    
    public static Color vignetteBlack;
    public static Color vignetteRed;

    [SerializeField] Color s_vignetteBlack;
    [SerializeField] Color s_vignetteRed;

    public static GameObject btn_suicide;
    [SerializeField] GameObject s_btn_suicide;

    public static Transform currentCamera;

    void Awake()
    {
        GameSettings.SetKeys();

        // Defaults are written only when absent, so existing balances and ratings survive.
        if (!EncryptedPlayerPrefs.HasKey("warSupply"))
            EncryptedPlayerPrefs.SetInt("warSupply", 0);

        if (!EncryptedPlayerPrefs.HasKey("rating"))
            EncryptedPlayerPrefs.SetInt("rating", 1500);

        img_vignette = s_img_vignette;
        vignetteBlack = s_vignetteBlack;
        vignetteRed = s_vignetteRed;
        btn_suicide = s_btn_suicide;

        // Resumes processing of incoming network messages, so queued RPCs and callbacks run from
        // here on.
        PhotonNetwork.isMessageQueueRunning = true;

        // ScoreManager closes the room late in a round; the master opens it again when this scene
        // wakes.
        if (PhotonNetwork.isMasterClient && !PhotonNetwork.room.IsOpen)
            PhotonNetwork.room.open = true;

        StartCoroutine("CheckCheater");
    }

    void Start()
    {
        worldTransform = transform;
        txt_Playername.text = PhotonNetwork.player.NickName;
    }

    IEnumerator CheckCheater()
    {
        if (EncryptedPlayerPrefs.HasKey("isCheater"))
        {
            Application.Quit();
            yield break;
        }
        else
            yield return new WaitForSeconds(2f);
        StartCoroutine("CheckCheater");
    }

    [Header("Extra Settings")]
    public Text txt_Playername;

    void OnJoinedLobby()
    {
        PhotonNetwork.JoinRandomRoom();
        // The suffix is a random number from 0 to 99998, because the integer Range excludes its
        // top.
        PhotonNetwork.player.NickName = "Player" + Random.Range(0, 99999);
        txt_Playername.text = PhotonNetwork.player.NickName;
    }

    void OnPhotonRandomJoinFailed()
    {
        RoomOptions options = new RoomOptions();
        options.MaxPlayers = 16;
        options.IsVisible = true;
        options.IsOpen = true;
        PhotonNetwork.CreateRoom("Game" + Random.Range(0, 99999), options, TypedLobby.Default);
    }

    void CheckSetConsumables()
    {
        if (!EncryptedPlayerPrefs.HasKey("Bandage"))
        {
            EncryptedPlayerPrefs.SetInt("Bandage", 10);
            EncryptedPlayerPrefs.SetInt("Grenade", 10);
            EncryptedPlayerPrefs.SetInt("Mine", 10);
        }
    }

    protected void OnApplicationQuit()
    {
        if (PhotonNetwork.isMasterClient)
            PhotonNetwork.Disconnect();
    }

    protected void OnApplicationPause(bool pause)
    {
        if (pause)
            PhotonNetwork.Disconnect();
    }
}
