/*
 * Fills an upgrade screen for one unit type at a time. Each Show method activates its own stats
 * panel and hides the other two. It then reads the list entry for the current level (index level -
 * 1) and stretches each stat bar along X by that entry's value. Below level 6 it also reads the
 * next entry (index level), shows next-level bars and the upgrade cost, and colors the upgrade
 * button by whether upgradeManager.totalWarSupply covers that price. At level 6 the next bars,
 * button and cost are hidden. Stat values act directly as scale factors: 0.5 draws a bar at half
 * its unscaled width.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UpgradeStatsManager : MonoBehaviour {
    public Color currentColor;
    /// <summary>
    /// Tint for next-level bars of stats that rise with level.
    /// </summary>
    public Color increaseColor;
    /// <summary>
    /// Tint for the current cooldown bar while more upgrades remain.
    /// </summary>
    public Color decreaseColor;

    public Color upgradeGreenColor;
    public Color notEnoughWarSupplyColor;

    #region Screens
    public GameObject soldierStatsScreen;
    public GameObject tankStatsScreen;
    public GameObject planeStatsScreen;
    #endregion

    [System.Serializable]
    public class UpgradeStat {
        public RectTransform nextLevel;
        public RectTransform currentLevel;
    }

    #region Plane
    public UpgradeStat plane_bombardment_damage;
    public UpgradeStat plane_machinegun_damage;
    public UpgradeStat plane_health;
    public UpgradeStat plane_movespeed;
    public UpgradeStat plane_cooldown;
    #endregion
    #region Tank
    public UpgradeStat tank_damage;
    public UpgradeStat tank_health;
    public UpgradeStat tank_movespeed;
    public UpgradeStat tank_cooldown;

    #endregion
    #region Soldier
    public UpgradeStat soldier_damage;
    public UpgradeStat soldier_health;
    public UpgradeStat soldier_moveSpeed;
    #endregion

    public GameObject btn_Upgrade;
    public GameObject nextCostParent;
    public Image img_Upgrade;

    public Text txt_currentLevel;
    public Text txt_nextLevel;
    public Text txt_upgradeCost;
    public Text txt_unitName;

    public UpgradeManager upgradeManager;

    /// <summary>
    /// pus is indexed by level, with level 1 at pus[0].
    /// </summary>
    public void ShowPlaneStats(int level, List<UpgradableUnit.PlaneUpgrades> pus) {
        soldierStatsScreen.SetActive(false);
        tankStatsScreen.SetActive(false);
        planeStatsScreen.SetActive(true);

        // A level of 0 or less makes this List index throw ArgumentOutOfRangeException.
        UpgradableUnit.PlaneUpgrades plane = pus[level - 1];
        txt_unitName.text = plane.name;


        #region Plane
        
        Vector3 bombardmentDamageScale = new Vector3(plane.bombardment_damage, 1, 1);
        // Example: bombardment_damage 0.4 gives a bar at 40% width, with Y and Z left at 1.
        plane_bombardment_damage.currentLevel.localScale = bombardmentDamageScale;

        Vector3 machinegunDamageScale = new Vector3(plane.machinegun_damage, 1, 1);
        plane_machinegun_damage.currentLevel.localScale = machinegunDamageScale;

        Vector3 healthScale = new Vector3(plane.health, 1, 1);
        plane_health.currentLevel.localScale = healthScale;

        Vector3 moveSpeedScale = new Vector3(plane.moveSpeed, 1, 1);
        plane_movespeed.currentLevel.localScale = moveSpeedScale;

        Vector3 bombardmentCooldownScale = new Vector3(plane.bombardment_cooldown, 1, 1);
        plane_cooldown.currentLevel.localScale = bombardmentCooldownScale;
        // Set tinted on every call and reset to white in the max-level branch below.
        plane_cooldown.currentLevel.GetComponent<Image>().color = decreaseColor;
        #endregion


        txt_nextLevel.text = "Level " + (level + 1);
        txt_currentLevel.text = "Level " + level;

        // Level 6 is the top. Values above 6 match neither branch, so the button and next bars
        // keep whatever state the previous call left.
        if(level == 6) {
            btn_Upgrade.SetActive(false);
            nextCostParent.SetActive(false);

            
            plane_bombardment_damage.nextLevel.gameObject.SetActive(false);
            plane_machinegun_damage.nextLevel.gameObject.SetActive(false);
            plane_health.nextLevel.gameObject.SetActive(false);
            plane_movespeed.nextLevel.gameObject.SetActive(false);
            plane_cooldown.nextLevel.gameObject.SetActive(false);
            plane_cooldown.currentLevel.GetComponent<Image>().color = Color.white;
        }
        else if(level <= 5) {
            btn_Upgrade.SetActive(true);
            nextCostParent.SetActive(true);
            // The price is the next level's entry, i.e. the cost to reach level + 1. At level 2
            // supply is compared with pus[2].upgradePrice, the third entry. With >=, supply
            // exactly equal to the price shows green.
            if(upgradeManager.totalWarSupply >= pus[level].upgradePrice)
                this.img_Upgrade.color = upgradeGreenColor;
            else
                this.img_Upgrade.color = notEnoughWarSupplyColor;

            plane_bombardment_damage.nextLevel.gameObject.SetActive(true);
            plane_machinegun_damage.nextLevel.gameObject.SetActive(true);
            plane_health.nextLevel.gameObject.SetActive(true);
            plane_movespeed.nextLevel.gameObject.SetActive(true);
            plane_cooldown.nextLevel.gameObject.SetActive(true);


            // At level 5 this reads index 5, so the list needs six entries for the last upgrade.
            UpgradableUnit.PlaneUpgrades nextLevelPlane = pus[level];
            txt_upgradeCost.text = nextLevelPlane.upgradePrice.ToString();

            #region Plane
            //Bombardment Damage
            Vector3 n_bombardmentDamageScale = new Vector3(nextLevelPlane.bombardment_damage, 1, 1);
            plane_bombardment_damage.nextLevel.localScale = n_bombardmentDamageScale;
            plane_bombardment_damage.nextLevel.GetComponent<Image>().color = increaseColor;

            //Machinegun Damage
            Vector3 n_machinegunDamageScale = new Vector3(nextLevelPlane.machinegun_damage, 1, 1);
            plane_machinegun_damage.nextLevel.localScale = n_machinegunDamageScale;
            plane_machinegun_damage.nextLevel.GetComponent<Image>().color = increaseColor;

            //Health
            Vector3 n_healthScale = new Vector3(nextLevelPlane.health, 1, 1);
            plane_health.nextLevel.localScale = n_healthScale;
            plane_health.nextLevel.GetComponent<Image>().color = increaseColor;


            //Move Speed
            Vector3 n_moveSpeedScale = new Vector3(nextLevelPlane.moveSpeed, 1, 1);
            plane_movespeed.nextLevel.localScale = n_moveSpeedScale;
            plane_movespeed.nextLevel.GetComponent<Image>().color = increaseColor;


            //Cooldown
            Vector3 n_bombardmentCooldownSclae = new Vector3(nextLevelPlane.bombardment_cooldown, 1, 1);
            plane_cooldown.nextLevel.localScale = n_bombardmentCooldownSclae;
            // Unlike the other next-level bars, the cooldown preview stays white rather than
            // increaseColor.
            plane_cooldown.nextLevel.GetComponent<Image>().color = Color.white;

            #endregion
        }
    }

    /// <summary>
    /// Same flow as ShowPlaneStats for the four tank stats, with tus indexed so that level 1 is
    /// tus[0].
    /// </summary>
    public void ShowTankStats(int level, List<UpgradableUnit.TankUpgrades> tus) {
        soldierStatsScreen.SetActive(false);
        planeStatsScreen.SetActive(false);
        tankStatsScreen.SetActive(true);

        UpgradableUnit.TankUpgrades tank = tus[level - 1];
        txt_unitName.text = tank.name;

        Vector3 tankDamageScale = new Vector3(tank.tank_damage, 1, 1);
        tank_damage.currentLevel.localScale = tankDamageScale;

        Vector3 tankHealthScale = new Vector3(tank.health, 1, 1);
        tank_health.currentLevel.localScale = tankHealthScale;

        Vector3 tankMovespeedScale = new Vector3(tank.moveSpeed, 1, 1);
        tank_movespeed.currentLevel.localScale = tankMovespeedScale;

        Vector3 tankCooldownScale = new Vector3(tank.cooldown, 1, 1);
        tank_cooldown.currentLevel.localScale = tankCooldownScale;
        // As for the plane, the current cooldown bar is tinted here and reset to white at level 6.
        tank_cooldown.currentLevel.GetComponent<Image>().color = decreaseColor;

        txt_nextLevel.text = "Level " + (level + 1);
        txt_currentLevel.text = "Level " + level;

        if (level == 6) {
            btn_Upgrade.SetActive(false);
            nextCostParent.SetActive(false);


            tank_damage.nextLevel.gameObject.SetActive(false);
            tank_health.nextLevel.gameObject.SetActive(false);
            tank_movespeed.nextLevel.gameObject.SetActive(false);
            tank_cooldown.nextLevel.gameObject.SetActive(false);
            tank_cooldown.currentLevel.GetComponent<Image>().color = Color.white;

        } else if (level <= 5) {
            btn_Upgrade.SetActive(true);
            nextCostParent.SetActive(true);

            // Compares supply with the price stored on the next level's entry, tus[level].
            if (upgradeManager.totalWarSupply >= tus[level].upgradePrice)
                this.img_Upgrade.color = upgradeGreenColor;
            else
                this.img_Upgrade.color = notEnoughWarSupplyColor;

            tank_damage.nextLevel.gameObject.SetActive(true);
            tank_health.nextLevel.gameObject.SetActive(true);
            tank_movespeed.nextLevel.gameObject.SetActive(true);
            tank_cooldown.nextLevel.gameObject.SetActive(true);

            // At level 5 this reads the sixth entry, so tus must hold six entries for the last
            // upgrade.
            UpgradableUnit.TankUpgrades nextLevelTank = tus[level];
            txt_upgradeCost.text = nextLevelTank.upgradePrice.ToString();
            //Tank Damage
            Vector3 n_tankDamageScale = new Vector3(nextLevelTank.tank_damage, 1, 1);
            tank_damage.nextLevel.localScale = n_tankDamageScale;
            tank_damage.nextLevel.GetComponent<Image>().color = increaseColor;

            //Tank Health
            Vector3 n_tankHealthScale = new Vector3(nextLevelTank.health, 1, 1);
            tank_health.nextLevel.localScale = n_tankHealthScale;
            tank_health.nextLevel.GetComponent<Image>().color = increaseColor;

            //Tank Move Speed
            Vector3 n_tankMovespeedScale = new Vector3(nextLevelTank.moveSpeed, 1, 1);
            tank_movespeed.nextLevel.localScale = n_tankMovespeedScale;
            tank_movespeed.nextLevel.GetComponent<Image>().color = increaseColor;

            //Tank Cooldown
            Vector3 n_tankCooldownScale = new Vector3(nextLevelTank.cooldown, 1, 1);
            tank_cooldown.nextLevel.localScale = n_tankCooldownScale;
            // The cooldown preview is left white, matching the plane screen.
            tank_cooldown.nextLevel.GetComponent<Image>().color = Color.white;
        }

    }

    /// <summary>
    /// Same flow for three soldier stats. There is no cooldown bar, so no bar color is set for the
    /// current level.
    /// </summary>
    public void ShowSoldierStats(int level, List<UpgradableUnit.SoldierUpgrades> sus) {
        planeStatsScreen.SetActive(false);
        tankStatsScreen.SetActive(false);
        soldierStatsScreen.SetActive(true);

        // Level 1 reads sus[0], and a level of 0 or less throws from the List indexer.
        UpgradableUnit.SoldierUpgrades soldier = sus[level - 1];
        txt_unitName.text = soldier.name;

        Vector3 damage = new Vector3(soldier.damage, 1, 1);
        soldier_damage.currentLevel.localScale = damage;

        Vector3 health = new Vector3(soldier.health, 1, 1);
        soldier_health.currentLevel.localScale = health;

        Vector3 moveSpeed = new Vector3(soldier.moveSpeed, 1, 1);
        soldier_moveSpeed.currentLevel.localScale = moveSpeed;

        
        txt_nextLevel.text = "Level " + (level + 1);
        txt_currentLevel.text = "Level " + level;

        // At level 6 only the next bars, button and cost are hidden. txt_nextLevel still shows
        // level + 1.
        if (level == 6) {
            btn_Upgrade.SetActive(false);
            nextCostParent.SetActive(false);

            soldier_damage.nextLevel.gameObject.SetActive(false);
            soldier_health.nextLevel.gameObject.SetActive(false);
            soldier_moveSpeed.nextLevel.gameObject.SetActive(false);

        }
        else if (level <= 5) {
            btn_Upgrade.SetActive(true);
            nextCostParent.SetActive(true);

            // Button color depends on sus[level].upgradePrice, the cost of the next level.
            if (upgradeManager.totalWarSupply >= sus[level].upgradePrice)
                this.img_Upgrade.color = upgradeGreenColor;
            else
                this.img_Upgrade.color = notEnoughWarSupplyColor;

            soldier_damage.nextLevel.gameObject.SetActive(true);
            soldier_health.nextLevel.gameObject.SetActive(true);
            soldier_moveSpeed.nextLevel.gameObject.SetActive(true);

            // Reading index level requires sus to hold at least level + 1 entries whenever level
            // is 5 or below.
            UpgradableUnit.SoldierUpgrades nextLevelSoldier = sus[level];
            txt_upgradeCost.text = nextLevelSoldier.upgradePrice.ToString();

            //Soldier Damage
            Vector3 n_damageScale = new Vector3(nextLevelSoldier.damage, 1, 1);
            soldier_damage.nextLevel.localScale = n_damageScale;
            soldier_damage.nextLevel.GetComponent<Image>().color = increaseColor;

            //Soldier Health
            Vector3 n_healthScale = new Vector3(nextLevelSoldier.health, 1, 1);
            soldier_health.nextLevel.localScale = n_healthScale;
            soldier_health.nextLevel.GetComponent<Image>().color = increaseColor;

            //Soldier Move Speed
            Vector3 n_moveSpeed = new Vector3(nextLevelSoldier.moveSpeed, 1, 1);
            soldier_moveSpeed.nextLevel.localScale = n_moveSpeed;
            soldier_moveSpeed.nextLevel.GetComponent<Image>().color = increaseColor;
        }
    }




}
