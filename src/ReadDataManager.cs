/*
 * Downloads game configuration at startup and copies it into GameSettings before loading scene 1.
 * An update flag is fetched first: 0 goes straight to the data file, and any other value compares
 * the remote version text with GameSettings.GAME_VERSION. On a match the data file is read. On a
 * mismatch store and social links are fetched, AwakeSceneManager is notified and no scene is
 * loaded. A request error on the flag or the data file shows the no-internet screen and ends the
 * chain.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ReadDataManager : MonoBehaviour
{
    /// <summary>
    /// The array created in Awake is replaced by the split lines in ReadDataURL.
    /// </summary>
    string[] words;
    string url_datas = "http://www.gamedata.example/rf2/data.txt";
    string url_updateChecker = "http://www.gamedata.example/rf2/updatechecker.txt";
    string url_gameVersion = "http://www.gamedata.example/rf2/version.txt";
    string url_marketURLS = "http://www.gamedata.example/rf2/urls.txt";

    private void Awake()
    {
        words = new string[74];
    }
    /// <summary>
    /// Coroutines here are started by method name, so renaming one breaks the chain without a
    /// compile error.
    /// </summary>
    public void ReadDataProcess()
    {
        StartCoroutine("UpdateChecker");

    }

    /// <summary>
    /// The whole response must be an integer; int.Parse accepts surrounding whitespace but throws
    /// on anything else, which ends the coroutine.
    /// </summary>
    IEnumerator UpdateChecker()
    {
        using (WWW www = new WWW(url_updateChecker))
        {
            yield return www;

            if (!string.IsNullOrEmpty(www.error))
            {
                GetComponent<AwakeSceneManager>().noInternetScreen.SetActive(true);
                yield break;
            }

            int updateChecker = int.Parse(www.text);

            if(updateChecker == 0)
            {
                StartCoroutine("ReadDataURL");
            }
            else
            {
                StartCoroutine("GetGameVersion");
            }
        }
    }

    /// <summary>
    /// The response text must equal the built-in version exactly, with nothing trimmed.
    /// </summary>
    IEnumerator GetGameVersion()
    {
        using (WWW www = new WWW(url_gameVersion))
        {
            yield return www;

            string version = www.text;

            if (version == GameSettings.GAME_VERSION)
            {
                StartCoroutine("ReadDataURL");
            }
            else
            {
                // Link fetching runs alongside the mismatch notice and may finish after
                // NotSameGameVersion returns.
                StartCoroutine("GetURLS");
                GetComponent<AwakeSceneManager>().NotSameGameVersion();
            }
        }
    }

    /// <summary>
    /// Expects at least three lines, in this order: Android link, iOS link, Facebook link; a
    /// request error leaves the links unchanged.
    /// </summary>
    IEnumerator GetURLS()
    {
        using (WWW www = new WWW(url_marketURLS))
        {
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
                yield break;

            string strData = www.text;
            string[] urls = strData.Split('\n');

            GameSettings.link_android = urls[0];
            GameSettings.link_ios = urls[1];
            GameSettings.link_facebook = urls[2];

        }
    }

    IEnumerator ReadDataURL()
    {

        using (WWW www = new WWW(url_datas))
        {
            yield return www;

            if (!string.IsNullOrEmpty(www.error))
            {
                GetComponent<AwakeSceneManager>().noInternetScreen.SetActive(true);
                yield break;
            }

            string strData = www.text;

            // Splitting on line feeds leaves any carriage return at the end of a line, which both
            // int.Parse and float.Parse accept as trailing whitespace.
            words = strData.Split('\n');

        }

        // Runs after the request is disposed, and only when the download succeeded.
        SetupVariables();
    }

    /// <summary>
    /// Line i of the data file sets one field by position, so inserting or removing a line shifts
    /// every later value. At least 81 lines are needed; with fewer, parsing throws and no scene
    /// loads. Integers parse in the device culture, and decimals use InvariantCulture, so the
    /// separator is always a dot.
    /// </summary>
    private void SetupVariables()
    {
        GameSettings.score_HeadshotSoldier = int.Parse(words[0]);
        GameSettings.score_StandartSoldier = int.Parse(words[1]);
        GameSettings.score_doubleKill = int.Parse(words[2]);
        GameSettings.score_tripleKill = int.Parse(words[3]);
        GameSettings.score_quadKill = int.Parse(words[4]);
        GameSettings.score_overKill = int.Parse(words[5]);
        GameSettings.score_capturing = int.Parse(words[6]);
        GameSettings.tank_bullet_explode_range = int.Parse(words[7]);
        GameSettings.plane_bullet_explode_range = int.Parse(words[8]);
        GameSettings.plane_bomb_explode_range = int.Parse(words[9]);
        GameSettings.turret_bullet_explode_range = int.Parse(words[10]);
        GameSettings.tank_light_damage = int.Parse(words[11]);
        GameSettings.tank_medium_damage = int.Parse(words[12]);
        GameSettings.tank_heavy_damage = int.Parse(words[13]);
        GameSettings.tank_light_fireRate = int.Parse(words[14]);
        GameSettings.tank_medium_fireRate = int.Parse(words[15]);
        GameSettings.tank_heavy_fireRate = int.Parse(words[16]);
        GameSettings.tank_light_health = int.Parse(words[17]);
        GameSettings.tank_medium_health = int.Parse(words[18]);
        GameSettings.tank_heavy_health = int.Parse(words[19]);
        GameSettings.tank_light_warsupply = int.Parse(words[20]);
        GameSettings.tank_medium_warsupply = int.Parse(words[21]);
        GameSettings.tank_heavy_warsupply = int.Parse(words[22]);
        GameSettings.tank_light_torque = int.Parse(words[23]);
        GameSettings.tank_medium_torque = int.Parse(words[24]);
        GameSettings.tank_heavy_torque = int.Parse(words[25]);
        GameSettings.tank_light_speed = int.Parse(words[26]);
        GameSettings.tank_medium_speed = int.Parse(words[27]);
        GameSettings.tank_heavy_speed = int.Parse(words[28]);
        GameSettings.plane_mg_damage = int.Parse(words[29]);
        GameSettings.plane_bomb_damage = int.Parse(words[30]);
        GameSettings.plane_fighter_health = int.Parse(words[31]);
        GameSettings.plane_fighterbomber_health = int.Parse(words[32]);
        GameSettings.plane_bomber_health = int.Parse(words[33]);
        GameSettings.plane_fighter_movespeed = int.Parse(words[34]);
        GameSettings.plane_fighterbomber_movespeed = int.Parse(words[35]);
        GameSettings.plane_bomber_movespeed = int.Parse(words[36]);
        GameSettings.plane_fighterbomber_bomb_cooldown = int.Parse(words[37]);
        GameSettings.plane_bomber_bomb_cooldown = int.Parse(words[38]);
        GameSettings.plane_fighter_rotateSpeed = int.Parse(words[39]);
        GameSettings.plane_fighterbomber_rotateSpeed = int.Parse(words[40]);
        GameSettings.plane_bomber_rotateSpeed = int.Parse(words[41]);
        GameSettings.plane_fighter_warsupply = int.Parse(words[42]);
        GameSettings.plane_fighterbomber_warsupply = int.Parse(words[43]);
        GameSettings.plane_bomber_warsupply = int.Parse(words[44]);
        GameSettings.turret_health = int.Parse(words[45]);
        GameSettings.turret_fire_rate = int.Parse(words[46]);
        GameSettings.turret_damage = int.Parse(words[47]);
        GameSettings.assault_health = int.Parse(words[48]);
        GameSettings.medic_health = int.Parse(words[49]);
        GameSettings.heavy_health = int.Parse(words[50]);
        GameSettings.sniper_health = int.Parse(words[51]);
        GameSettings.assault_movespeed = float.Parse(words[52], CultureInfo.InvariantCulture);
        GameSettings.medic_movespeed = float.Parse(words[53], CultureInfo.InvariantCulture);
        GameSettings.heavy_movespeed = float.Parse(words[54], CultureInfo.InvariantCulture);
        GameSettings.sniper_movespeed = float.Parse(words[55], CultureInfo.InvariantCulture);
        GameSettings.grenade_damage = int.Parse(words[56]);
        GameSettings.grenade_warsupply = int.Parse(words[57]);
        GameSettings.grenade_cooldown = int.Parse(words[58]);
        GameSettings.antiTank_damage = int.Parse(words[59]);
        GameSettings.antiTank_cooldown = int.Parse(words[60]);
        GameSettings.mine_damage = int.Parse(words[61]);
        GameSettings.mine_warsupply = int.Parse(words[62]);
        GameSettings.mine_cooldown = int.Parse(words[63]);
        GameSettings.bandage_healingAmount = int.Parse(words[64]);
        GameSettings.bandage_warsupply = int.Parse(words[65]);
        GameSettings.bandage_cooldown = int.Parse(words[66]);
        GameSettings.ammopack_cooldown = int.Parse(words[67]);
        GameSettings.medipack_healingAmount = int.Parse(words[68]);
        GameSettings.medipack_cooldown = int.Parse(words[69]);
        GameSettings.joystickSensivityPlane = float.Parse(words[70], CultureInfo.InvariantCulture);
        GameSettings.joystickSensivityTank = float.Parse(words[71], CultureInfo.InvariantCulture);
        GameSettings.touchPadSensivityTank = float.Parse(words[72], CultureInfo.InvariantCulture);
        GameSettings.captureFlagPoint = int.Parse(words[73]);
        GameSettings.startAsAxis = int.Parse(words[74]);
        GameSettings.roundTimer = int.Parse(words[75]);
        GameSettings.winReward = int.Parse(words[76]);
        GameSettings.lostReward = int.Parse(words[77]);
        GameSettings.roomCloseTimer = int.Parse(words[78]);
        GameSettings.roundWinPoint = int.Parse(words[79]);
        GameSettings.reklamSayaci = int.Parse(words[80]);

        // The loading UI is shown before the asynchronous load of build index 1 starts.
        GetComponent<AwakeSceneManager>().Loading();
        SceneManager.LoadSceneAsync(1);
    }
}
