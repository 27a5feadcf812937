/*
 * Keeps the player's level and experience in EncryptedPlayerPrefs under "level" and "experience",
 * and shows the current rank and level in the menu. Awake seeds the defaults (level 1, zero
 * experience) and loads the saved level through SetupLevel. AddExperience carries overflowing
 * experience across as many levels as it covers, then LevelUP saves the new level, publishes it on
 * the Photon player and plays the level-up screen. The levels list is indexed by level number, so
 * levels[n] must describe level n.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class LevelingManager : MonoBehaviour
{
	 [System.Serializable]
	 public class Level
	 {
	 	public string name;
		public int level;
		public Rank rank;
		public int needExpForNext; 
	 }

	[System.Serializable]
	public class Rank
	{
		public Sprite icon;
		public string name;
	}

 	/// <summary>
 	/// Index 0 is never filled by CalculateLevelInfos. Levels start at 1, which is the default
 	/// Awake writes.
 	/// </summary>
 	public List<Level> levels;
 	public List<Rank> ranks;
 	
 	public Level currentLevel;
 	public int currentExperience;
 	public Image current_Image;
 	public List<DOTweenAnimation> levelUpEffects;
 	public GameObject levelScreen;
 	public Image img_fx_rank;
 	public Text txt_fx_level;

	public AudioSource source;
	public AudioClip	levelClip1,
						levelClip2,
						levelClip3;

 	public Text txt_MenuRank;
 	public Image img_MenuRank;
 	public Text txt_MenuLevel;

 	public bool isOnMenu;

 	void Awake()
 	{
 		GameSettings.SetKeys();

		if(!EncryptedPlayerPrefs.HasKey("level"))
		{
			EncryptedPlayerPrefs.SetInt("level", 1);
		}

		if(!EncryptedPlayerPrefs.HasKey("experience"))
		{
			EncryptedPlayerPrefs.SetInt("experience", 0);
		}

		int level = EncryptedPlayerPrefs.GetInt("level");
		currentExperience = EncryptedPlayerPrefs.GetInt("experience");
		SetupLevel(level);
	}

	public void AddExperience(int amount)
	{	
		currentExperience += amount;
		int gainedLevels = 0;

		// Spends experience level by level and stops below the last list entry, so that entry is
		// the cap and the index stays in range. Example: at level 3, with needExpForNext of 200
		// for levels[3] and 250 for levels[4], gaining enough to reach 450 subtracts 200 and then
		// 250, leaves 0 and gains 2 levels, ending at level 5.
		while(currentLevel.level + gainedLevels < levels.Count - 1 && currentExperience >= levels[currentLevel.level + gainedLevels].needExpForNext)
		{
			currentExperience -= levels[currentLevel.level + gainedLevels].needExpForNext;
			gainedLevels++;
		}
		if(gainedLevels > 0)
		{
			LevelUP(gainedLevels);
		}
		EncryptedPlayerPrefs.SetInt("experience", currentExperience);
	}

	void LevelUP(int gainedLevels)
	{
		int newLevel = currentLevel.level + gainedLevels;
		SetupLevel(newLevel);
		PhotonNetwork.player.SetScore(newLevel, "level");
		levelScreen.SetActive(true);

		foreach (var v in levelUpEffects) 
		{
			v.DORestart();
			v.DOPlay();
		}

		img_fx_rank.sprite = currentLevel.rank.icon;
		txt_fx_level.text = currentLevel.level.ToString();

		// Uses the string form so StopCoroutine can find the earlier run. A second level-up
		// restarts the sounds and the close timer instead of letting an older run hide the screen
		// early.
		StopCoroutine("WaitForClose");
		StartCoroutine("WaitForClose");
	}

	IEnumerator WaitForClose()
	{
		source.PlayOneShot(levelClip1);
		yield return new WaitForSeconds(0.2f);
		source.PlayOneShot(levelClip2);
		yield return new WaitForSeconds(0.4f);
		source.PlayOneShot(levelClip3);
		// The screen hides 3.1 s after opening (0.2 + 0.4 + 2.5).
		yield return new WaitForSeconds(2.5f);
		levelScreen.SetActive(false);
	}

	void SetupLevel(int level)
	{
		EncryptedPlayerPrefs.SetInt("level", level);
		// SetupLevel also writes "level", so every level change is saved before the UI updates.
		currentLevel = levels[level];
		txt_MenuRank.text = currentLevel.rank.name;
		img_MenuRank.sprite = currentLevel.rank.icon;
		txt_MenuLevel.text = currentLevel.level.ToString();
	}

	void CalculateLevelInfos()
	{
		int expFactor = 1000;
		//level calculation
		for (int i = 1; i < levels.Count; i++) 
		{
			levels[i].level = i;
			levels[i].name = "Level " + levels[i].level.ToString();
			int levelNumber = levels[i].level / 5;
			levels[i].rank = ranks[levelNumber];

			//experience calculation
			float result = (expFactor * i * i)/500 + 100;
			levels[i].needExpForNext = Mathf.RoundToInt(result);
		}
	}
}
