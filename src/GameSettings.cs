/*
 * Holds the game's tuning values and settings as public static fields that any class reads
 * directly, without an instance. SetKeys is the only method. It fills EncryptedPlayerPrefs.keys,
 * and LevelingManager.Awake and MenuManager.Start both call it before their first
 * EncryptedPlayerPrefs read or write. GAME_VERSION is the version passed to every Photon region
 * connect in MenuManager. link_facebook is opened by the menu's report-a-bug button.
 */
using UnityEngine;

public class GameSettings
{
	public static int startAsAxis;

	/// <summary>
	/// Printed when the menu starts and passed as the game version to each
	/// PhotonNetwork.ConnectToRegion call in MenuManager. Photon only matches clients that connect
	/// with the same game version.
	/// </summary>
	public static string GAME_VERSION = "v0.211";

	public static string link_android = "https://play.google.com/store/apps/details?id=com.example.game";
	public static string link_ios = "https://itunes.apple.com/app/idYOUR_APP_ID";
	/// <summary>
	/// Opened by MenuManager.act_ReportABug through Application.OpenURL.
	/// </summary>
	public static string link_facebook = "http://fanpage.example/game";

	/// ****************** SCORE POINTS ******************/
	public static int score_HeadshotSoldier = 25;
	public static int score_StandartSoldier = 15;
	public static int score_doubleKill = 10;
	public static int score_tripleKill = 15;
	public static int score_quadKill = 20;
	public static int score_overKill = 25;
	public static int score_capturing = 5;

	/// ****************** EXPLOSIVE RANGES ******************/
	public static float tank_bullet_explode_range = 5f;
	public static float plane_bullet_explode_range = 3f;
	public static float plane_bomb_explode_range = 5f;
	public static float turret_bullet_explode_range = 5f;

	/// ****************** TANK SETTINGS ******************/
	public static int tank_light_damage = 150;
	public static int tank_medium_damage = 200;
	public static int tank_heavy_damage = 250;

	public static float tank_light_fireRate = 4f;
	public static float tank_medium_fireRate = 5f;
	public static float tank_heavy_fireRate = 6f;

	public static int tank_light_health = 250;
	public static int tank_medium_health = 500;
	public static int tank_heavy_health = 750;

	public static int tank_light_warsupply = 1;
	public static int tank_medium_warsupply = 1;
	public static int tank_heavy_warsupply = 1;

	public static float tank_light_torque = 8000;
	public static float tank_medium_torque = 7000;
	public static float tank_heavy_torque = 6000;

	public static float tank_light_speed = 40;
	public static float tank_medium_speed = 30;
	public static float tank_heavy_speed = 25;

	/// ****************** PLANE SETTINGS ******************/
	public static int plane_mg_damage = 20;
	public static int plane_bomb_damage = 250;

	/// <summary>
	/// Plane health and war supply rise from fighter to bomber. Move and rotate speeds fall, with
	/// rotate speed dropping from 50 to 10.
	/// </summary>
	public static int plane_fighter_health = 250;
	public static int plane_fighterbomber_health = 500;
	public static int plane_bomber_health = 750;

	public static float plane_fighter_movespeed = 60;
	public static float plane_fighterbomber_movespeed = 55;
	public static float plane_bomber_movespeed = 50;

	/// <summary>
	/// Only the fighter-bomber and the bomber have a bomb cooldown value.
	/// </summary>
	public static float plane_fighterbomber_bomb_cooldown = 5f;
	public static float plane_bomber_bomb_cooldown = 12f;

	public static float plane_fighter_rotateSpeed = 50;
	public static float plane_fighterbomber_rotateSpeed = 25;
	public static float plane_bomber_rotateSpeed = 10;

	public static int plane_fighter_warsupply = 250;
	public static int plane_fighterbomber_warsupply = 450;
	public static int plane_bomber_warsupply = 750;

	/// ****************** TURRET SETTINGS ******************/
	public static int turret_health = 1200;
	public static float turret_fire_rate = 1f;
	public static int turret_damage = 150;

	/// ****************** SOLDIER SETTINGS ******************/
	public static int assault_health = 100;
	public static int medic_health = 100;
	public static int heavy_health = 125;
	public static int sniper_health = 80;

	public static float assault_movespeed = 1f;
	public static float medic_movespeed = 1.1f;
	public static float heavy_movespeed = 0.9f;
	public static float sniper_movespeed = 0.9f;

	public static int grenade_damage = 75;
	public static int grenade_warsupply = 50;
	public static float grenade_cooldown = 10f;

	public static int antiTank_damage = 100;
	public static float antiTank_cooldown = 10f;

	public static int mine_damage = 200;
	public static int mine_warsupply = 75;
	public static float mine_cooldown = 5f;

	public static int bandage_healingAmount = 50;
	public static int bandage_warsupply = 100;
	public static float bandage_cooldown = 20f;
	
	public static float ammopack_cooldown = 30f;
	
	public static int medipack_healingAmount = 5;
	public static float medipack_cooldown = 30f;

	public static float joystickSensivityPlane = 0.125f;
	public static float joystickSensivityTank = 1f;

	public static float touchPadSensivityTank = 0.25f;

	/// ************ GAME SETTINGS ************/
	public static int captureFlagPoint = 10;
	public static int roundTimer = 600;
	public static int winReward = 400;
	public static int lostReward = 150;
	public static int roomCloseTimer = 10;
	public static int roundWinPoint = 100;
	public static int reklamSayaci = 4;

	/// <summary>
	/// Replaces EncryptedPlayerPrefs.keys with a new five-element array each time it is called. It
	/// must run before any EncryptedPlayerPrefs access in a scene, which is why both menu scripts
	/// call it first.
	/// </summary>
	public static void SetKeys()
	{
		EncryptedPlayerPrefs.keys = new string[5];
		EncryptedPlayerPrefs.keys[0] = "KEY_PLACEHOLDER_1";
		EncryptedPlayerPrefs.keys[1] = "KEY_PLACEHOLDER_2";
		EncryptedPlayerPrefs.keys[2] = "KEY_PLACEHOLDER_3";
		EncryptedPlayerPrefs.keys[3] = "KEY_PLACEHOLDER_4";
		EncryptedPlayerPrefs.keys[4] = "KEY_PLACEHOLDER_5";
	}
}
