/*
 * Holds one unit's per-level upgrade tables and shows its upgrade level on the menu model. The
 * unit's level is stored in EncryptedPlayerPrefs under nameEncryptPref, starting at 1 for a new
 * key. StartSetUnit loads that level, and SetLevel turns on the matching stars and gear. Only the
 * table that matches unitType is read by the upgrade screen.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UpgradableUnit : MonoBehaviour {
    public string nameEncryptPref;

    public enum UnitType { tank, soldier, plane };
    public UnitType unitType;

    [System.Serializable]
    public class TankUpgrades
    {
        public string name;
        public float tank_damage;
        public float health;
        public float moveSpeed;
        public float cooldown;
        /// <summary>
        /// Cost to go from this entry's index to the next level; UpgradeManager reads the entry at
        /// the current level.
        /// </summary>
        public ObscuredInt upgradePrice;

    }
    [System.Serializable]
    public class PlaneUpgrades
    {
        public string name;
        public float bombardment_damage;
        public float machinegun_damage;
        public float health;
        public float moveSpeed;
        public float bombardment_cooldown;
        public ObscuredInt upgradePrice;

    }
    [System.Serializable]
    public class SoldierUpgrades
    {
        public string name;
        public float damage;
        public float health;
        public float moveSpeed;
        public ObscuredInt upgradePrice;
    }
    public List<TankUpgrades> tankUpgrades;
    public List<PlaneUpgrades> planeUpgrades;
    public List<SoldierUpgrades> soldierUpgrades;
    public List<GameObject> upgradeStars;
    public GameObject axisModel;
    public GameObject alliedModel;
    public GameObject unitSelectedImage;
    public int currentlevel;

    [SerializeField]
    private List<GameObject> level3items;
    [SerializeField]
    private List<GameObject> level6items;
    [SerializeField]
    private List<GameObject> firstHelmets;
    [SerializeField]
    private List<GameObject> secondHelmets;

    /// <summary>
    /// Only switches objects on or off for the given level and never resets other states. Levels
    /// 3–5 swap the first helmets for level-3 gear. Level 6 adds level-6 gear and hides both helmet
    /// sets. Any other level shows the first helmets.
    /// </summary>
    public void SetLevel(int level)
    {
        currentlevel = level;
        if(level == 3 || level ==4 || level == 5)
        {
            foreach (GameObject item in firstHelmets)
            {
                item.SetActive(false);
            }
            foreach(GameObject item in level3items)
            {
                item.SetActive(true);
            }
        }
        else if(level == 6)
        {
            foreach (GameObject item in level3items)
            {
                item.SetActive(true);
            }
            foreach (GameObject item in level6items)
            {
                item.SetActive(true);
            }
            foreach (GameObject item in firstHelmets)
            {
                item.SetActive(false);
            }
            foreach (GameObject item in secondHelmets)
            {
                item.SetActive(false);
            }
        }
        else
        {
            foreach (GameObject item in firstHelmets)
            {
                item.SetActive(true);
            }
        }
        // Turns on the first level stars. At level 4, stars 0 to 3 are shown. Stars are never
        // turned off here.
        for (int i = 0; i < level; i++)
        {
            upgradeStars[i].SetActive(true);
        }
    }
    public void StartSetUnit()
    {
        // Keys are set before any EncryptedPlayerPrefs access.
        GameSettings.SetKeys();
        if (!EncryptedPlayerPrefs.HasKey(nameEncryptPref))
        {
            EncryptedPlayerPrefs.SetInt(nameEncryptPref, 1);
        }
        // Both faction models stay hidden until Select is called.
        axisModel.SetActive(false);
        alliedModel.SetActive(false);
        currentlevel = EncryptedPlayerPrefs.GetInt(nameEncryptPref);
        SetLevel(currentlevel);
    }
    public void Select(bool _isAxis)
    {
        unitSelectedImage.SetActive(true);
        axisModel.SetActive(_isAxis);
        alliedModel.SetActive(!_isAxis);
    }
}
