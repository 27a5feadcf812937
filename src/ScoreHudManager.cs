/*
 * Shows a kill and score feed for the local player and banks the points it shows. Gameplay code
 * calls the static HudResult, which adds points to a pending total, spawns kill icons, updates
 * side texts and restarts a shared timer. StreakChecker adds multi-kill bonuses, and SetAchivment
 * reports achievements tied to the player's own vehicle. Update counts the timer up and eases the
 * shown number toward the pending total. It fades the feed after hudFadeTimer seconds without
 * events; after hudResetTimer it hides the feed, grants experience and adds the points to the
 * saved total. Awake must run before any HudResult call, because every static UI field is copied
 * there.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;

public class ScoreHudManager : MonoBehaviour
{
	/// <summary>
	/// Matched against "soldier", "tank", "turret" and "plane" by SetAchivment and the headshot
	/// check in HudResult.
	/// </summary>
	public static string myVehicle = string.Empty;
	/// <summary>
	/// Each public static UI field has a serialized s_ twin set in the Inspector; Awake copies the
	/// twin into the static so the static methods can reach it.
	/// </summary>
	public static Text txt_warSupply;
	[SerializeField]
	Text s_txt_warSupply;
	public static ScrollRect sv_killIcons;
	[SerializeField]
	ScrollRect s_sv_killIcons;

	public static GameObject cont_killIcons;
	[SerializeField]
	GameObject s_cont_killIcons;

	public static Text txt_killedPlayer;
	[SerializeField]
	Text s_txt_killedPlayer;

	public static GameObject hudScreen;
	[SerializeField]
	GameObject s_hudScreen;

	public Text txt_HintScore;

	/// <summary>
	/// Set once Update has started the fade for the current burst, so the fades start only once;
	/// HudResult clears it whenever new points arrive.
	/// </summary>
	public static bool isFading = false;
	public static List<GameObject> icons;
	/// <summary>
	/// Seconds since the last HudResult call. Update adds deltaTime to it and HudResult sets it to
	/// 0 at its end. It is compared with hudFadeTimer (3) and hudResetTimer (4) to decide fading,
	/// banking and whether a new event continues the burst.
	/// </summary>
	public static float curretHudTimer = 0f;
	public static float hudFadeTimer = 3f;
	public static float hudResetTimer = 4f;
	/// <summary>
	/// Number currently shown, eased toward tmp_warSupplyPoint each frame; its rounded value is
	/// what gets banked.
	/// </summary>
	public static float warsupplyPoint = 0;
	/// <summary>
	/// Pending points for the current burst. HudResult and StreakChecker add to it, and Update
	/// zeroes it after banking. Update does its work only while this is above 0.
	/// </summary>
	public static float tmp_warSupplyPoint = 0;
	public static ObscuredInt totalWarsupply;

	/// <summary>
	/// Running totals for the side texts within one burst; they are reset to 0 when an event
	/// arrives after hudResetTimer.
	/// </summary>
	public static int hitSoldierPoint = 0;
	public static int capturingFlagPoint = 0;
	public static int achivmentPoint = 0;
	public static int hitVehiclePoint = 0;
	public static int hitOverkillPoint = 0;
	/// <summary>
	/// Kills in the current burst; StreakChecker increments it, and HudResult resets it once the
	/// burst has expired.
	/// </summary>
	public static int streakCount = 0;
	public static GameObject iconPrefab;
	[SerializeField]
	GameObject s_iconPrefab;
	public static Sprite ic_tank;
	[SerializeField]
	Sprite s_ic_tank;
	public static Sprite ic_plane;
	[SerializeField]
	Sprite s_ic_plane;
	public static Sprite ic_turret;
	[SerializeField]
	Sprite s_ic_turret;
	public static Sprite ic_skull;
	[SerializeField]
	Sprite s_ic_skull;
	public static Sprite ic_headshot;
	[SerializeField]
	Sprite s_ic_headshot;


	//side texts
	public static Text txt_enemyHit;
	[SerializeField]
	Text s_txt_enemyHit;

	public static Text txt_vehicleHit;
	[SerializeField]
	Text s_txt_vehicleHit;

	public static Text txt_overKill;
	[SerializeField]
	Text s_txt_overKill;

	public static Text txt_quadrupleKill;
	[SerializeField]
	Text s_txt_quadrupleKill;

	public static Text txt_tripleKill;
	[SerializeField]
	Text s_txt_tripleKill;

	public static Text txt_doubeKill;
	[SerializeField]
	Text s_txt_doubeKill;

	public static Text txt_capturing;
	[SerializeField]
	Text s_txt_capturing;

	public static Text txt_achivement;
	[SerializeField]
	Text s_txt_achivement;
	
	public static Text txt_headShotBonus;
	[SerializeField]
	Text s_txt_headShotBonus;

	public static Color killColor;
	[SerializeField]
	Color s_killColor;
	
	public static Text txt_MenuWarsupply;
	[SerializeField]
	Text s_txt_MenuWarsupply;

	public LevelingManager lm;
	static AchievementsManager achievementsManager;


	void Awake ()
	{
		// PlayerPrefs.GetInt returns 0 when the key is missing.
		totalWarsupply = PlayerPrefs.GetInt ("warSupply");

		ic_tank = s_ic_tank;
		ic_plane = s_ic_plane;
		ic_turret = s_ic_turret;
		ic_skull = s_ic_skull;
		ic_headshot = s_ic_headshot;
		killColor = s_killColor;
		iconPrefab = s_iconPrefab;
		txt_MenuWarsupply = s_txt_MenuWarsupply;
		txt_warSupply = s_txt_warSupply;
		sv_killIcons = s_sv_killIcons;
		cont_killIcons = s_cont_killIcons;
		txt_enemyHit = s_txt_enemyHit;
		txt_vehicleHit = s_txt_vehicleHit;
		txt_overKill = s_txt_overKill;
		txt_quadrupleKill = s_txt_quadrupleKill;
		txt_tripleKill = s_txt_tripleKill;
		txt_doubeKill = s_txt_doubeKill;
		txt_capturing = s_txt_capturing;
		txt_achivement = s_txt_achivement;
		txt_killedPlayer = s_txt_killedPlayer;
		txt_headShotBonus = s_txt_headShotBonus;

		// Starts the kill-icon strip scrolled to its right end.
		sv_killIcons.horizontalNormalizedPosition = 1f;

		hudScreen = s_hudScreen;
		// AchievementsManager must sit on this same GameObject; the static copy is what
		// SetAchivment and HudResult use.
		achievementsManager = GetComponent<AchievementsManager>();

		txt_MenuWarsupply.text = PlayerPrefs.GetInt ("warSupply").ToString ();

		icons = new List<GameObject>();
		this.txt_HintScore.text = GameSettings.roundWinPoint.ToString () + " SCORE TO WIN";
	}

	void Update ()
	{
		curretHudTimer += Time.deltaTime;

			// With no points pending, the timer just keeps counting up and nothing else happens.
			if (tmp_warSupplyPoint > 0) 
			{
				// Closes 10×deltaTime of the remaining gap per frame. At 60 fps that is about a
				// sixth, so easing from 0 toward 30 shows 5, then about 9.
				warsupplyPoint = Mathf.Lerp (warsupplyPoint, tmp_warSupplyPoint, Time.deltaTime * 10f);
				// An exactly-zero value shows an empty label.
				txt_warSupply.text = warsupplyPoint != 0 ? Mathf.RoundToInt (warsupplyPoint).ToString () : string.Empty;

					// After hudFadeTimer seconds without a HudResult call, the killed-player line,
					// the total and every icon fade out together, once per burst because of
					// isFading.
					if (curretHudTimer > hudFadeTimer) {
						if (!isFading) {
							isFading = true;
							txt_killedPlayer.color = killColor;
							txt_killedPlayer.DORestart ();
							txt_killedPlayer.DOFade (0f, 1.5f);

							txt_warSupply.color = killColor;
							txt_warSupply.DORestart ();
							txt_warSupply.DOFade (0f, 1.5f);

							foreach (var ic in icons) {
								ic.GetComponent<Image> ().color = killColor;
								ic.GetComponent<Image> ().DORestart ();
								ic.GetComponent<Image> ().DOFade (0f, 1f);
							}

						}

						// Banks once per burst: the screen is hidden in this same step and only
						// HudResult shows it again, so the activeSelf check blocks a second pass.
						if (curretHudTimer > hudResetTimer && hudScreen.activeSelf) {
							hudScreen.SetActive (false);
							// Experience and saved supply both get the rounded shown value, not
							// tmp_warSupplyPoint; by now the ease has had at least hudResetTimer
							// seconds to close the gap.
							lm.AddExperience (Mathf.RoundToInt(warsupplyPoint));
						totalWarsupply += Mathf.RoundToInt(warsupplyPoint);
						EncryptedPlayerPrefs.SetInt ("warSupply", totalWarsupply);
							// Zeroing the pending total switches Update's work off until the next
							// HudResult.
							tmp_warSupplyPoint = 0f;
							warsupplyPoint = 0;
							txt_MenuWarsupply.text = totalWarsupply.ToString ();
						}
					}
			}
	}

	/// <summary>
	/// Grants one step of the achievement tied to the player's own vehicle. An empty myVehicle logs
	/// an error, and any other value does nothing.
	/// </summary>
	static void SetAchivment ()
	{
				switch (myVehicle) {

				case "soldier":
						achievementsManager.CheckAchievement (AchievementsManager.Achievement.AchievementType.EyeForAnEye, 1);
						break;

				case "tank":
						achievementsManager.CheckAchievement (AchievementsManager.Achievement.AchievementType.DoomMachine, 1);
						break;

				case "turret":
						achievementsManager.CheckAchievement (AchievementsManager.Achievement.AchievementType.YouShallNotPass, 1);
						break;

				case "plane":
						print ("ACHIV");
						achievementsManager.CheckAchievement (AchievementsManager.Achievement.AchievementType.DeathFromAbove, 1);
						break;

				case "":
						Debug.LogError ("NULL ACHIV");
						break;
				}
		}




	/// <summary>
	/// Entry point for every score event. An unrecognised hudReason still adds its points and
	/// restarts the timer but shows no side text.
	/// </summary>
	public static void HudResult (string hudReason, string hitObjectType, string killedName, int point, bool isHeadshot, bool isDestroyed)
	{
		// Points for reasons other than capture and achievement are cut to a third by integer
		// division, so 100 becomes 33 and 2 becomes 0.
		if (hudReason != "capture" && hudReason != "achivment")
			point = Mathf.RoundToInt (point / 3);


			print ("hudReason=" + hudReason + " hitObjectType=" + hitObjectType + " killedName=" + killedName + " point=" + point + " isHeadshot=" + isHeadshot + " isDestroyed=" + isDestroyed);
		if (!hudScreen.activeSelf)
						hudScreen.SetActive (true);


				// An event more than hudResetTimer after the previous one starts a new burst,
				// clearing the streak and the icons. Otherwise the burst continues: running fades
				// are killed and colors restored so the feed is fully visible again.
				if (curretHudTimer > hudResetTimer) {
						streakCount = 0;
						foreach (var img in icons) {
								Destroy (img);
						}
						icons.Clear ();
						txt_warSupply.text = string.Empty;
						txt_killedPlayer.text = string.Empty;
				} else {
						isFading = false;
						txt_warSupply.color = killColor;
						txt_warSupply.DOKill (false);
						txt_killedPlayer.color = killColor;
						txt_killedPlayer.DOKill (false);

						foreach (var img in icons) {
								img.GetComponent<Image> ().DOKill (false);
								img.GetComponent<Image> ().color = killColor;
						}
				}

				// The branches below still see curretHudTimer holding the time since the previous
				// event, so they make the same continue-or-reset choice as above.
				tmp_warSupplyPoint += point;
				if (hudReason == "damage") {
						if (isDestroyed) {
								GameObject tmpicon = Instantiate (iconPrefab);
								// Headshot kills skip the vehicle achievement; a soldier headshot
								// counts toward Headhunter instead when the player is also a
								// soldier.
								if (!isHeadshot)
										SetAchivment ();
								// An unknown hitObjectType keeps the prefab's own sprite.
								switch (hitObjectType) {
								case "soldier":
										if (isHeadshot) {
												tmpicon.GetComponent<Image> ().sprite = ic_headshot;
												if (myVehicle == "soldier") {
														achievementsManager.CheckAchievement (AchievementsManager.Achievement.AchievementType.Headhunter, 1);
												}
										} else {
												tmpicon.GetComponent<Image> ().sprite = ic_skull;
										}

										break;
								case "tank":
										tmpicon.GetComponent<Image> ().sprite = ic_tank;
										break;

								case "turret":
										tmpicon.GetComponent<Image> ().sprite = ic_turret;
										break;

								case "plane":
										tmpicon.GetComponent<Image> ().sprite = ic_plane;
										break;
								}

								isFading = false;
								tmpicon.GetComponent<Image> ().DOFade (1f, 0.5f);
								// Passing false keeps the prefab's local layout inside the icon
								// container.
								tmpicon.transform.SetParent (cont_killIcons.transform, false);

								icons.Add (tmpicon);
								// Counts this kill toward the streak, which may add a bonus to the
								// pending total.
								StreakChecker ();

								string killTxt = string.Empty;
								if (hitObjectType == "soldier") {
										killTxt = killedName + "  +" + point.ToString ();
								} else {
										killTxt = killedName + "  +" + point.ToString ();
								}

								txt_killedPlayer.text = killTxt.ToUpper ();
								txt_killedPlayer.DOFade (1f, 0.5f);
								txt_warSupply.DOFade (1f, 0.5f);
						} else {
								txt_warSupply.DOFade (1f, 0.5f);
								// Within a burst, hit points accumulate: raw hits of 30 then 45
								// become 10 and 15, shown as ENEMY HIT +10 and then +25.
								if (curretHudTimer < hudResetTimer) {
										isFading = false;
										if (hitObjectType == "soldier") {

												hitSoldierPoint += point;

												txt_enemyHit.transform.SetSiblingIndex (0);
												txt_enemyHit.text = "ENEMY HIT +" + hitSoldierPoint;
												txt_enemyHit.color = killColor;
												txt_enemyHit.DORestart ();
												txt_enemyHit.DOFade (0f, hudResetTimer);

												if (isHeadshot) {
														txt_headShotBonus.transform.SetSiblingIndex (1);
														// The headshot bonus of 10 is added after the
														// divide, so it is not reduced.
														tmp_warSupplyPoint += 10;
														txt_headShotBonus.text = "HEADSHOT BONUS +" + 10;
														txt_headShotBonus.color = killColor;
														txt_headShotBonus.DORestart ();
														txt_headShotBonus.DOFade (0f, hudResetTimer);

												}
								
										} else {
												hitVehiclePoint += point;
												txt_vehicleHit.transform.SetSiblingIndex (0);
												txt_vehicleHit.text = "VEHICLE HIT +" + hitVehiclePoint;
												txt_vehicleHit.color = killColor;
												txt_vehicleHit.DORestart ();
												txt_vehicleHit.DOFade (0f, hudResetTimer);

										}
								} else {
										// After an expired burst every running total restarts, and
										// the text shows only this event's points.
										isFading = false;

										hitSoldierPoint = 0;
										hitVehiclePoint = 0;
										hitOverkillPoint = 0;
										capturingFlagPoint = 0;
										achivmentPoint = 0;

										if (hitObjectType == "soldier") {
												txt_enemyHit.transform.SetSiblingIndex (0);
												txt_enemyHit.text = "ENEMY HIT +" + point;
												txt_enemyHit.color = killColor;
												txt_enemyHit.DORestart ();
												txt_enemyHit.DOFade (0f, hudResetTimer);

												if (isHeadshot) {
														txt_headShotBonus.transform.SetSiblingIndex (1);
														tmp_warSupplyPoint += 10;
														txt_headShotBonus.text = "HEADSHOT BONUS +" + 10;
														txt_headShotBonus.color = Color.white;
														txt_headShotBonus.DORestart ();
														txt_headShotBonus.DOFade (0f, hudResetTimer);
												}

								
										} else {
												print ("HOAYDA 2");

												hitVehiclePoint = 0;
												txt_vehicleHit.transform.SetSiblingIndex (0);
												txt_vehicleHit.text = "VEHICLE HIT +" + point;
												txt_vehicleHit.color = Color.white;
												txt_vehicleHit.DORestart ();
												txt_vehicleHit.DOFade (0f, hudResetTimer);

										}
								}
						}
				} else if (hudReason == "capture") {
						txt_warSupply.DOFade (1f, 0.5f);
						// Capture points add up within a burst the same way hit points do.
						if (curretHudTimer < hudResetTimer) {

								

								isFading = false;
								capturingFlagPoint += point;

								txt_capturing.transform.SetSiblingIndex (0);
								txt_capturing.text = "CAPTURING " + capturingFlagPoint;
								txt_capturing.color = killColor;
								txt_capturing.DORestart ();
								txt_capturing.DOFade (0f, hudResetTimer);
						} else {
								isFading = false;

								hitSoldierPoint = 0;
								hitVehiclePoint = 0;
								hitOverkillPoint = 0;
								capturingFlagPoint = 0;
								achivmentPoint = 0;

								txt_capturing.transform.SetSiblingIndex (0);
								txt_capturing.text = "CAPTURING " + point;
								txt_capturing.color = Color.white;
								txt_capturing.DORestart ();
								txt_capturing.DOFade (0f, hudResetTimer);
						}

				} else if (hudReason == "achivment") {
						txt_warSupply.DOFade (1f, 0.5f);
						if (curretHudTimer < hudResetTimer) {
								isFading = false;

								achivmentPoint += point;
								txt_achivement.transform.SetSiblingIndex (0);
								txt_achivement.color = killColor;
								txt_achivement.text = "ACHIEVEMENT " + achivmentPoint;
								txt_achivement.DORestart ();
								txt_achivement.DOFade (0f, hudResetTimer);
						} else {
								isFading = false;

								hitSoldierPoint = 0;
								hitVehiclePoint = 0;
								hitOverkillPoint = 0;
								capturingFlagPoint = 0;
								achivmentPoint = 0;

								txt_achivement.transform.SetSiblingIndex (0);
								txt_achivement.text = "ACHIEVEMENT " + point;
								txt_achivement.color = Color.white;
								txt_achivement.DORestart ();
								txt_achivement.DOFade (0f, hudResetTimer);
						}
				}

		// Restarts the fade and reset countdown in Update, and the continue-or-reset test for the
		// next call.
		curretHudTimer = 0f;
	}

	/// <summary>
	/// Called once per kill. From the second kill on, a fixed GameSettings bonus goes straight into
	/// the pending total without the third-cut. Kills 2, 3 and 4 each show their own label. From
	/// the fifth kill the overkill total grows by score_overKill per kill, so kills 5 and 6 show
	/// one and then two times that value.
	/// </summary>
	static void StreakChecker ()
	{
		
		streakCount++;
		switch (streakCount) {
		
		case 1:
			break;
		
		case 2:
			
			// Clearing the overkill total on the second kill makes each new streak start it from
			// zero.
			hitOverkillPoint = 0;
					txt_doubeKill.transform.SetSiblingIndex (0);
					txt_doubeKill.text = "DOUBLE KILL +" + GameSettings.score_doubleKill;
					txt_doubeKill.color = Color.white;
					txt_doubeKill.DORestart ();
					txt_doubeKill.DOFade (0f, hudResetTimer);
					tmp_warSupplyPoint +=  GameSettings.score_doubleKill;
			break;
		case 3:
					
					txt_tripleKill.transform.SetSiblingIndex (0);
					txt_tripleKill.text = "TRIPLE KILL +" + GameSettings.score_tripleKill;
					txt_tripleKill.color = Color.white;
					txt_tripleKill.DORestart ();
					txt_tripleKill.DOFade (0f, hudResetTimer);
					tmp_warSupplyPoint += GameSettings.score_tripleKill;
			break;
		case 4:

					txt_quadrupleKill.transform.SetSiblingIndex (0);
					txt_quadrupleKill.text = "QUADRUPLE KILL +" + GameSettings.score_quadKill;
					txt_quadrupleKill.color = Color.white;
					txt_quadrupleKill.DORestart ();
					txt_quadrupleKill.DOFade (0f, hudResetTimer);
					tmp_warSupplyPoint += GameSettings.score_quadKill;
			break;
		default:
					hitOverkillPoint += GameSettings.score_overKill;
					txt_overKill.transform.SetSiblingIndex (0);
					txt_overKill.text = "OVERKILL +" + hitOverkillPoint;
					txt_overKill.color = Color.white;
					txt_overKill.DORestart ();
					txt_overKill.DOFade (0f, hudResetTimer);
					tmp_warSupplyPoint += GameSettings.score_overKill;
			break;

				}
	}

}
