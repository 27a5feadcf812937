/*
 * Tracks progress toward achievements in encrypted prefs and plays an award screen when one
 * completes. Gameplay code calls CheckAchievement with a type and an amount. The method adds that
 * amount once to the shared counter for the type and completes every matching entry whose
 * threshold is reached. Each completion recolors and animates the screen, hands the prize to the
 * score HUD and starts a timed chain of sound clips. Awake must run first, so that the counters
 * exist and each entry's completed flag is loaded.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;

public class AchievementsManager : MonoBehaviour
{
    /// <summary>
    /// One achievement. Its completion is stored under the key name + id, and its progress counter
    /// under encryptSaveName, so several entries can share one counter.
    /// </summary>
    [System.Serializable]
    public class Achievement
    {
        public enum AchievementType
        {
            EyeForAnEye,
            DoomMachine,
            DeathFromAbove,
            YouShallNotPass,
            Headhunter,
            HoistTheFlag,
        }

        public string name;
        public string desc;
        public int id;
        public bool isCompleted = false;
        public int needs;
        public int prizeWarsupply;
        public Sprite achievementIcon;
        public AchievementType achievementType;
        public string encryptSaveName;
        /// <summary>
        /// Removes both the completion flag and the shared progress counter, so other entries that
        /// use the same encryptSaveName lose their progress too.
        /// </summary>
        public void DeleteKeys()
        {
            EncryptedPlayerPrefs.DeleteKey(name + id);
            EncryptedPlayerPrefs.DeleteKey(encryptSaveName);
        }
        public void IsCompleted()
        {
            // Only the presence of the key counts, not its value. For example, an entry with name
            // "Headhunter" and id 2 is complete once the key "Headhunter2" exists.
            isCompleted = EncryptedPlayerPrefs.HasKey(name + id);
        }
        public void Complete()
        {
            isCompleted = true;
            EncryptedPlayerPrefs.SetInt(name + id, 1);
        }
    }

    public List<Achievement> achievements;
    public List<Color> levelColors;

    public GameObject achivmentScreen;
    public List<DOTweenAnimation> achivmentTween;
    public List<Image> imageChangers;
    public List<Image> imageLines;
    public Image completeBadge;
    public Image achivIcon;

    public Text txt_achivText;

    public AudioSource effectSource;

    public List<AudioClip> startSfx;
    public AudioClip endingClip;

    void Awake()
    {
        // Called before any EncryptedPlayerPrefs access here, as in every script in this set that
        // reads those prefs.
        GameSettings.SetKeys();

        // Seeds each counter to 0 only when it is missing, so progress that is already saved is
        // kept.
        if (!EncryptedPlayerPrefs.HasKey("EyeForAnEye"))
        {
            EncryptedPlayerPrefs.SetInt("EyeForAnEye", 0);
        }
        if (!EncryptedPlayerPrefs.HasKey("DoomMachine"))
        {
            EncryptedPlayerPrefs.SetInt("DoomMachine", 0);
        }
        if (!EncryptedPlayerPrefs.HasKey("DeathFromAbove"))
        {
            EncryptedPlayerPrefs.SetInt("DeathFromAbove", 0);
        }
        if (!EncryptedPlayerPrefs.HasKey("YouShallNotPass"))
        {
            EncryptedPlayerPrefs.SetInt("YouShallNotPass", 0);
        }
        if (!EncryptedPlayerPrefs.HasKey("Headhunter"))
        {
            EncryptedPlayerPrefs.SetInt("Headhunter", 0);
        }
        if (!EncryptedPlayerPrefs.HasKey("HoistTheFlag"))
        {
            EncryptedPlayerPrefs.SetInt("HoistTheFlag", 0);
        }

        // Loads each entry's saved completion flag into isCompleted.
        foreach (var item in achievements)
        {
            item.IsCompleted();
        }
    }

    /// <summary>
    /// For example, with a saved counter of 8 and addneeds 3, the counter becomes 11. Every entry
    /// of this type with needs of 11 or less that is not yet complete is then completed.
    /// </summary>
    public void CheckAchievement(Achievement.AchievementType achievementType, int addneeds)
    {
        bool encryptSaveIsChanged = false;
        int newNeeds = 0;

        foreach (var item in achievements)
        {
            if (item.achievementType == achievementType)
            {
                // Only the first matching entry updates the store. Later matches reuse newNeeds,
                // so one call adds addneeds exactly once even when several entries share the type.
                if (!encryptSaveIsChanged)
                {
                    encryptSaveIsChanged = true;
                    int currentNeed = EncryptedPlayerPrefs.GetInt(item.encryptSaveName);
                    newNeeds = currentNeed + addneeds;
                    EncryptedPlayerPrefs.SetInt(item.encryptSaveName, currentNeed + addneeds);
                }

                // Entries that are already complete are skipped, so the award screen shows only
                // once per entry.
                if (!item.isCompleted && newNeeds >= item.needs)
                {
                    item.Complete();
                    ShowCompletedAchievement(item);
                }
            }
        }
    }

    void ShowCompletedAchievement(Achievement achiv)
    {
        achivmentScreen.SetActive(true);
        foreach (var item in achivmentTween)
        {
            item.DORestart(false);
            item.DOPlay();
        }

        foreach (var item in imageChangers)
        {
            // levelColors is indexed by the achievement's id, so every id must be a valid index
            // into levelColors.
            item.color = levelColors[achiv.id];
        }

        Color lineColor = levelColors[achiv.id];
        // The line images get the level color at 0.75 alpha, while the badge below gets it at
        // alpha 0.
        lineColor.a = 0.75f;
        foreach (var item in imageLines)
        {
            item.color = lineColor;
        }

        ScoreHudManager.HudResult("achivment", string.Empty, string.Empty, achiv.prizeWarsupply, false, false);

        Color thisColor = levelColors[achiv.id];
        thisColor.a = 0;
        completeBadge.color = thisColor;
        achivIcon.sprite = achiv.achievementIcon;
        txt_achivText.text = achiv.desc;

        // Started by name, so it can also be stopped by name.
        StartCoroutine("AchivmentSFX");
    }

    IEnumerator AchivmentSFX()
    {
        // With three start clips, they play at 0.2, 0.42 and 0.64 seconds, and the ending clip
        // plays at 0.86 seconds.
        yield return new WaitForSeconds(0.2f);

        for (int i = 0; i < startSfx.Count; i++)
        {
            effectSource.PlayOneShot(startSfx[i]);
            yield return new WaitForSeconds(0.22f);
        }

        effectSource.PlayOneShot(endingClip);
    }
}
