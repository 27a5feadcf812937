/*
 * Boots the start scene, index 0, against a DataServer fixture that serves remote text files. It
 * covers the ban and cheater flags, nickname entry, offline start, loading game settings from
 * data.txt, the version check with store links, and prefs tampering. The fixture is shared across
 * the class and keeps files between tests. The constructor therefore rewrites the update flag and
 * version before each test, so only tests that change them see a mismatch.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartSceneTests : GameTest, IClassFixture<DataServer>
{
    readonly DataServer data;
    /// <summary>
    /// An update checker of "0" and a version equal to GAME_VERSION let the start continue to the
    /// menu.
    /// </summary>
    public StartSceneTests(DataServer data) { this.data = data; data.Write("updatechecker.txt", "0"); data.Write("version.txt", GameSettings.GAME_VERSION); }

    [Fact]
    public void BanAtStart()
    {
        EncryptedPlayerPrefs.SetInt("isCheater", 1);
        Host.Start(0);
        // A saved cheater flag shows only the banned logo and requests quit about two seconds
        // after start.
        Assert.True(Active("BannedLogo"));
        Assert.False(Active("Logo") || Active("LogoLoad") || Active("NicknameScreen") || Active("NotSameVersionScreen"));
        Host.Wait(1.9f);
        Assert.False(Application.quitRequested);
        Host.Wait(0.2f);
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void Nickname()
    {
        Application.internetReachability = NetworkReachability.NotReachable;
        Host.Start(0);
        Assert.True(Active("NicknameScreen"));
        // A first start without a saved name grants 20000 war supply.
        Assert.Equal(20000, EncryptedPlayerPrefs.GetInt("warSupply"));

        Do("type if_playerName Classic");
        // The blocked name is cleared from the field. "Bob" leaves Done hidden, while "Robert"
        // shows it.
        Assert.Equal("", Obj("if_playerName").GetComponent<InputField>().text);
        Assert.False(Active("btn_Done"));
        Do("type if_playerName Bob");
        Assert.False(Active("btn_Done"));
        Do("type if_playerName Robert");
        Assert.True(Active("btn_Done"));
        Do("click Awake act_PlayernameDone");
        Assert.Equal("Robert", EncryptedPlayerPrefs.GetString("playerName"));
        Assert.False(Active("NicknameScreen"));
        // With no network the next screen is the no-internet one rather than the logo.
        Assert.True(Active("NoInternetScreen"));

        EncryptedPlayerPrefs.SetInt("warSupply", 5);
        Host.Reset();
        Application.internetReachability = NetworkReachability.NotReachable;
        Host.Start(0);
        Assert.False(Active("NicknameScreen"));
        // On restart with a saved name, the nickname screen is skipped and the saved supply of 5
        // is not reset.
        Assert.Equal(5, EncryptedPlayerPrefs.GetInt("warSupply"));
    }

    [Fact]
    public void BlockedNameIsNotSavedOnDone()
    {
        Host.Start(0);
        // Setting the field's text directly skips the input filter, yet Done still refuses to save
        // the blocked name.
        Obj("if_playerName").GetComponent<InputField>().text = "Shitty";
        Do("click Awake act_PlayernameDone");
        Assert.False(EncryptedPlayerPrefs.HasKey("playerName"));
        Assert.True(Active("NicknameScreen"));
    }

    [Fact]
    public void NoNetwork()
    {
        EncryptedPlayerPrefs.SetString("playerName", "Robert");
        Application.internetReachability = NetworkReachability.NotReachable;
        Host.Start(0);
        Assert.True(Active("NoInternetScreen"));
        Assert.False(Active("Logo") || Active("LogoLoad"));
    }

    [Fact]
    public void GameData()
    {
        var lines = data.Read("data.txt").Split('\n');
        // Index 75 of data.txt feeds roundTimer and index 52 feeds assault_movespeed, as the
        // asserts below confirm.
        lines[75] = "777"; lines[52] = "1.5";
        data.Write("data.txt", string.Join("\n", lines));
        EncryptedPlayerPrefs.SetString("playerName", "Robert");
        var culture = CultureInfo.CurrentCulture;
        // Under German culture "1.5" would read as fifteen if parsed by the current culture. The
        // assert shows the loader still yields 1.5. The culture is restored in finally even if the
        // start throws.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try { Host.Start(0); Host.Frame(); }
        finally { CultureInfo.CurrentCulture = culture; }
        Assert.Equal("Menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal(777, GameSettings.roundTimer);
        Assert.Equal(1.5f, GameSettings.assault_movespeed);
        Assert.Equal(4, GameSettings.reklamSayaci);

        Host.Reset();
        // Without updatechecker.txt the load fails: the game stays in Awake on the no-internet
        // screen.
        File.Delete(Path.Combine(data.root, "rf2", "updatechecker.txt"));
        Host.Start(0);
        Host.Frame();
        Assert.Equal("Awake", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.True(Active("NoInternetScreen"));
    }

    [Fact]
    public void GameDataWithUpdateCheck()
    {
        // An update checker of "1" turns on the version comparison; a matching version still
        // continues to the menu.
        data.Write("updatechecker.txt", "1");
        EncryptedPlayerPrefs.SetString("playerName", "Robert");
        Host.Start(0);
        Host.Frame();
        Assert.Equal("Menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

        Host.Reset();
        data.Write("version.txt", "v9.9");
        // urls.txt lists the Android, iOS and web store links on separate lines.
        data.Write("urls.txt", "http://a.example/android\nhttp://a.example/ios\nhttp://a.example/web");
        Host.Start(0);
        Host.Frame();
        Assert.Equal("Awake", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.True(Active("NotSameVersionScreen"));
        Assert.False(Active("Logo"));
        Application.platform = RuntimePlatform.Android;
        Do("click Awake act_Update");
        Application.platform = RuntimePlatform.LinuxPlayer;
        // Android opens the first line, and a Linux player falls back to the third.
        Do("click Awake act_Update");
        Assert.Equal(new[] { "http://a.example/android", "http://a.example/web" }, Application.openedURLs.ToArray());
    }

    [Fact]
    public void CheaterFlag()
    {
        Host.Start(0);
        // CheaterProcess saves the cheater flag and quits straight away.
        Obj("CheaterManager").GetComponent<CheaterManager>().CheaterProcess();
        Assert.True(EncryptedPlayerPrefs.HasKey("isCheater"));
        Assert.True(Application.quitRequested);

        EncryptedPlayerPrefs.DeleteKey("isCheater");
        Host.Reset();
        Host.Start(1);
        Host.Wait(1f);
        // In the menu, a flag set at runtime is noticed within about two seconds and also causes a
        // quit.
        EncryptedPlayerPrefs.SetInt("isCheater", 1);
        Host.Wait(2.05f);
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void TamperedValueReadsAsAbsent()
    {
        EncryptedPlayerPrefs.SetInt("warSupply", 100);
        // The plain PlayerPrefs value is readable, so encrypted prefs store it unchanged next to
        // data that detects edits.
        Assert.Equal(100, PlayerPrefs.GetInt("warSupply"));
        PlayerPrefs.SetInt("warSupply", 999999);
        // Overwriting the plain value makes the key read as absent: HasKey is false and GetInt
        // gives 0. For an edited string, GetString returns an empty string.
        Assert.False(EncryptedPlayerPrefs.HasKey("warSupply"));
        Assert.Equal(0, EncryptedPlayerPrefs.GetInt("warSupply"));
        EncryptedPlayerPrefs.SetString("playerName", "Robert");
        PlayerPrefs.SetString("playerName", "Hacker");
        Assert.Equal("", EncryptedPlayerPrefs.GetString("playerName"));
    }
}
