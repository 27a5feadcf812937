/*
 * Runs the unit upgrade screen: war-supply balance, unit and faction choice, and paid upgrades.
 * Start loads every UpgradableUnit's saved level and the stored "warSupply" balance.
 * act_SelectUnit must run before the faction buttons or act_Upgrade, since they all use
 * currentUnit. Upgrading spends supply, raises the unit's level, saves both values and refreshes
 * the stats panel through ChangeStatsScreen.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeManager : MonoBehaviour
{
    public ObscuredInt totalWarSupply;
    public Text txt_warsupply;
    public List<UpgradableUnit> upgradableUnits;
    public UpgradableUnit currentUnit;
    public bool isAxis = true;
    public List<GameObject> selectedUnityGraphs;
    public UpgradeStatsManager upgradeStatsManager;
    void Start()
    {
        GameSettings.SetKeys();
        foreach (GameObject g in selectedUnityGraphs)
        {
            g.SetActive(false);
        }
        foreach (UpgradableUnit u in upgradableUnits)
        {
            u.StartSetUnit();
        }
        totalWarSupply = EncryptedPlayerPrefs.GetInt("warSupply");
        txt_warsupply.text = totalWarSupply.ToString();
    }
    /// <summary>
    /// Hides every unit's models and selection graphics, then shows the chosen unit in the current
    /// faction.
    /// </summary>
    public void act_SelectUnit(int index)
    {
        foreach (UpgradableUnit u in upgradableUnits)
        {
            u.alliedModel.SetActive(false);
            u.axisModel.SetActive(false);
        }
        foreach (GameObject g in selectedUnityGraphs)
        {
            g.SetActive(false);
        }
        currentUnit = upgradableUnits[index];
        currentUnit.Select(isAxis);
        ChangeStatsScreen();
    }

    /// <summary>
    /// Switches the shown faction model and remembers it for later unit selections.
    /// </summary>
    public void act_SelectAxis()
    {
        isAxis = true;
        currentUnit.alliedModel.SetActive(false);
        currentUnit.axisModel.SetActive(true);
    }
    public void act_SelectAllied()
    {
        isAxis = false;
        currentUnit.axisModel.SetActive(false);
        currentUnit.alliedModel.SetActive(true);
    }
    /// <summary>
    /// The price is read at the current level's index, which is the next level's entry. At level 1
    /// with 500 supply and a 200 price at index 1, 300 is saved and the unit becomes level 2. With
    /// too little supply nothing changes.
    /// </summary>
    public void act_Upgrade()
    {
        int upgradePrice = 0;
        if(currentUnit.unitType == UpgradableUnit.UnitType.plane)
        {
            upgradePrice = currentUnit.planeUpgrades[currentUnit.currentlevel].upgradePrice;
        }
        else if (currentUnit.unitType == UpgradableUnit.UnitType.tank)
        {
            upgradePrice = currentUnit.tankUpgrades[currentUnit.currentlevel].upgradePrice;
        }
        else if (currentUnit.unitType == UpgradableUnit.UnitType.soldier)
        {
            upgradePrice = currentUnit.soldierUpgrades[currentUnit.currentlevel].upgradePrice;
        }
        if(totalWarSupply >= upgradePrice)
        {
            int newWarsupply = totalWarSupply - upgradePrice;
            EncryptedPlayerPrefs.SetInt("warSupply", newWarsupply);
            // Reads the balance back from the saved prefs, so the label shows the stored value.
            totalWarSupply = EncryptedPlayerPrefs.GetInt("warSupply");
            txt_warsupply.text = totalWarSupply.ToString();
            currentUnit.SetLevel(currentUnit.currentlevel + 1);
            // SetLevel already raised currentlevel, so the new level is stored.
            EncryptedPlayerPrefs.SetInt(currentUnit.nameEncryptPref, currentUnit.currentlevel);
            ChangeStatsScreen();
        }
    }
    
    /// <summary>
    /// Passes the current level and the table that matches the unit type to the stats view.
    /// </summary>
    void ChangeStatsScreen()
    {
        if (currentUnit.unitType == UpgradableUnit.UnitType.plane)
        {
            upgradeStatsManager.ShowPlaneStats(currentUnit.currentlevel, currentUnit.planeUpgrades);
        }
        else if (currentUnit.unitType == UpgradableUnit.UnitType.tank)
        {
            upgradeStatsManager.ShowTankStats(currentUnit.currentlevel, currentUnit.tankUpgrades);
        }
        else if (currentUnit.unitType == UpgradableUnit.UnitType.soldier)
        {
            upgradeStatsManager.ShowSoldierStats(currentUnit.currentlevel, currentUnit.soldierUpgrades);
        }
    }
}
