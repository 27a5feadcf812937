// The game's scenes, built in code with only the objects, components and fields the scripts use; art is blank.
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
        SceneManager.scenes[2] = ("Map1", () => { });
        SceneManager.scenes[3] = ("Map2", () => { });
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
        MainCamera();
        Obj("Canvas");
    }
}
