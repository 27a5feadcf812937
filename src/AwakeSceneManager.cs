/*
 * Startup flow. A saved cheater flag shows the ban logo and quits. Otherwise the scene seeds
 * warSupply, asks for a nickname if none is saved, and checks reachability before handing off to
 * ReadDataManager.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class AwakeSceneManager : MonoBehaviour
{
    public GameObject noInternetScreen;
    public GameObject noSameGameVersionScreen;
    public GameObject logo;
    public GameObject logoload;
    public GameObject bannedLogo;

    public GameObject nicknameScreen;
    public InputField if_playerName;
    public GameObject btn_Done;

    void Start()
    {
        // Must run before the EncryptedPlayerPrefs reads below.
        GameSettings.SetKeys();

        if (EncryptedPlayerPrefs.HasKey("isCheater"))
        {
            StartCoroutine("BannedProcess");
            return;
        }

        // Set only when the key is missing, so an existing balance is never overwritten here.
        if (!EncryptedPlayerPrefs.HasKey("warSupply"))
        {
            EncryptedPlayerPrefs.SetInt("warSupply", 20000);
        }

        if (!EncryptedPlayerPrefs.HasKey("playerName"))
        {
            ShowNickname();
        }
        else
        {
            CheckInternet();
        }
    }

    void CheckInternet()
    {
        // Only checks that the device has some network route, not that a server answers.
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            logo.SetActive(false);
            logoload.SetActive(false);

            ReadData();
        }
        else
        {
            noInternetScreen.SetActive(true);
            logo.SetActive(false);
            logoload.SetActive(false);
        }

    }

    void ReadData()
    {
        // Requires a ReadDataManager component on this same GameObject.
        GetComponent<ReadDataManager>().ReadDataProcess();
    }

    public void NotSameGameVersion()
    {
        noSameGameVersionScreen.SetActive(true);
        logo.SetActive(false);
        logoload.SetActive(false);
    }

    public void Loading()
    {
        logo.SetActive(true);
        logoload.SetActive(true);
    }

    /// <summary>
    /// Android and iOS open their own store links. Every other platform opens link_facebook.
    /// </summary>
    public void act_Update()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            Application.OpenURL(GameSettings.link_android);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Application.OpenURL(GameSettings.link_ios);
        }
        else
        {
            Application.OpenURL(GameSettings.link_facebook);
        }
    }

    void ResetVersion()
    {
        // Writes a marker keyed by GAME_VERSION, clears every class, tank and plane level, and
        // sets warSupply to 20000.
        EncryptedPlayerPrefs.SetInt("resetV" + GameSettings.GAME_VERSION, 1);
        EncryptedPlayerPrefs.DeleteKey("assaultLevel");
        EncryptedPlayerPrefs.DeleteKey("medicLevel");
        EncryptedPlayerPrefs.DeleteKey("heavyLevel");
        EncryptedPlayerPrefs.DeleteKey("sniperLevel");

        EncryptedPlayerPrefs.DeleteKey("lightTankLevel");
        EncryptedPlayerPrefs.DeleteKey("mediumTankLevel");
        EncryptedPlayerPrefs.DeleteKey("heavyTankLevel");

        EncryptedPlayerPrefs.DeleteKey("fighterLevel");
        EncryptedPlayerPrefs.DeleteKey("fighterBomberLevel");
        EncryptedPlayerPrefs.DeleteKey("bomberLevel");

        EncryptedPlayerPrefs.DeleteKey("warSupply");
        EncryptedPlayerPrefs.SetInt("warSupply", 20000);
    }

    IEnumerator BannedProcess()
    {
        bannedLogo.SetActive(true);
        noSameGameVersionScreen.SetActive(false);
        logo.SetActive(false);
        logoload.SetActive(false);
        // Keeps the ban logo on screen for two seconds before quitting.
        yield return new WaitForSeconds(2);
        Application.Quit();
    }

    void ShowNickname()
    {
        logoload.SetActive(false);
        nicknameScreen.SetActive(true);
    }

    public void ChangeNickname()
    {
        string text = if_playerName.text;

        if (HasBadWords(text))
        {
            if_playerName.text = string.Empty;
            text = string.Empty;
        }

        // The Done button appears only for names of at least four characters, after a name
        // containing a blocked word has been blanked.
        btn_Done.SetActive(text.Length > 3);
    }

    public void act_PlayernameDone()
    {
        string text = if_playerName.text;

        // Checks the text again on submit instead of relying on the button state. A blocked name
        // is cleared, and nothing is saved.
        if (HasBadWords(text))
        {
            if_playerName.text = string.Empty;
            text = string.Empty;
        }
        else
        {
            if (text.Length > 3)
            {
                // Once the name is saved, the next launch skips the nickname screen in Start.
                EncryptedPlayerPrefs.SetString("playerName", text);
                print("Succesfull");
                nicknameScreen.SetActive(false);
                logoload.SetActive(true);
                CheckInternet();
            }
        }
    }

    private bool HasBadWords(string text)
    {
        // Lowercases the text and tests each blocked fragment as a substring, so a match anywhere
        // inside the name counts, not just whole words.
        string lowerText = text.ToLower();

        if (lowerText.Contains("fuck") || lowerText.Contains("sex") || lowerText.Contains("porn") || lowerText.Contains("bitch") || lowerText.Contains("ass") || lowerText.Contains("dick") || lowerText.Contains("anal") || lowerText.Contains("vagina")
            || lowerText.Contains("p0rn") || lowerText.Contains("4ss") || lowerText.Contains("4n4l") || lowerText.Contains("bastard") || lowerText.Contains("cunt") || lowerText.Contains("shit") || lowerText.Contains("fvcker") || lowerText.Contains("f4cker"))
        {
            return true;
        }
        return false;
    }
}
