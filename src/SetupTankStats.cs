/*
 * Computes a tank's stats from its stored upgrade level and applies them on every client.
 * SetupMyTank reads the level for this tank type from encrypted prefs, scales the GameSettings
 * base values by that level, and broadcasts SetupTank. Without a stored level it sends level 0
 * with the base values. SetupTank writes the values into the gun, movement and health components
 * and enables cosmetic props for the level. When a player joins, the master client resends the
 * current values and health so the newcomer sees the same tank.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using UnityEngine;

public class SetupTankStats : MonoBehaviour
{

    /// <summary>
    /// Selects which prefs key and which GameSettings stat group SetupMyTank uses.
    /// </summary>
    public enum TankType
    {
        light,
        medium,
        heavy
    }

    public RTC_TankGunController tankGunController;
    public RTC_TankController tankController;
    public VehicleHealth tankHealth;
    public PhotonView photonView;
    /// <summary>
    /// The level last applied by SetupTank, which the master resends to late joiners.
    /// </summary>
    public int currentLevel;
    public TankType tankType;

    [SerializeField] private List<GameObject> level4props;
    [SerializeField] private List<GameObject> level6props;

    public void SetupMyTank()
    {
        // Runs before any of the GameSettings tank values below are read.
        GameSettings.SetKeys();

        if (tankType == TankType.light)
        {
            if (EncryptedPlayerPrefs.HasKey("lightTankLevel"))
            {
                int l_level = EncryptedPlayerPrefs.GetInt("lightTankLevel");
                // Each light level adds 3 damage, 1 speed, 130 torque and 13 health, and cuts
                // reload by 0.13 s. For example, level 4 gives +12 damage, +4 speed, +520 torque,
                // +52 health and 0.52 s less reload.
                int l_damage = GameSettings.tank_light_damage + (l_level * 3);
                float l_speed = GameSettings.tank_light_speed + (l_level * 1f);
                float l_torque = GameSettings.tank_light_torque + (l_level * 130);
                int l_health = GameSettings.tank_light_health + (l_level * 13);
                float l_fireRate = GameSettings.tank_light_fireRate - (l_level * 0.13f);
                // Health is sent twice, as maximum and as current, so a freshly set-up tank starts
                // at full health.
                photonView.RPC("SetupTank", PhotonTargets.All, l_level, l_damage, l_speed, l_torque,
                    l_health, l_health, l_fireRate);
            }
            else 
            {
                photonView.RPC("SetupTank", PhotonTargets.All, 0, GameSettings.tank_light_damage, GameSettings.tank_light_speed, GameSettings.tank_light_torque,
                    GameSettings.tank_light_health, GameSettings.tank_light_health, GameSettings.tank_light_fireRate);
            }
           
        }
        else if (tankType == TankType.medium)
        {
            if (EncryptedPlayerPrefs.HasKey("mediumTankLevel"))
            {
                int l_level = EncryptedPlayerPrefs.GetInt("mediumTankLevel");
                // Each medium level adds 4 damage, 1.1 speed, 150 torque and 15 health, and cuts
                // reload by 0.15 s.
                int l_damage = GameSettings.tank_medium_damage + (l_level * 4);
                float l_speed = GameSettings.tank_medium_speed + (l_level * 1.1f);
                float l_torque = GameSettings.tank_medium_torque + (l_level * 150);
                int l_health = GameSettings.tank_medium_health + (l_level * 15);
                float l_fireRate = GameSettings.tank_medium_fireRate - (l_level * 0.15f);
                photonView.RPC("SetupTank", PhotonTargets.All, l_level, l_damage, l_speed, l_torque,
                    l_health, l_health, l_fireRate);
            }
            else
            {
                photonView.RPC("SetupTank", PhotonTargets.All, 0, GameSettings.tank_medium_damage, GameSettings.tank_medium_speed, GameSettings.tank_medium_torque,
                  GameSettings.tank_medium_health, GameSettings.tank_medium_health, GameSettings.tank_medium_fireRate);
            }          
        }
        else
        {
            if (EncryptedPlayerPrefs.HasKey("heavyTankLevel"))
            {
                int l_level = EncryptedPlayerPrefs.GetInt("heavyTankLevel");
                // Each heavy level adds 5 damage, 1.2 speed, 200 torque and 20 health, and cuts
                // reload by 0.2 s. Level 6 gives +30 damage, +7.2 speed, +1200 torque, +120 health
                // and 1.2 s less reload.
                int l_damage = GameSettings.tank_heavy_damage + (l_level * 5);
                float l_speed = GameSettings.tank_heavy_speed + (l_level * 1.2f);
                float l_torque = GameSettings.tank_heavy_torque + (l_level * 200);
                int l_health = GameSettings.tank_heavy_health + (l_level * 20);
                float l_fireRate = GameSettings.tank_heavy_fireRate - (l_level * 0.2f);
                photonView.RPC("SetupTank", PhotonTargets.All, l_level, l_damage, l_speed, l_torque,
                    l_health, l_health, l_fireRate);
            }
            else
            {
                photonView.RPC("SetupTank", PhotonTargets.All, 0, GameSettings.tank_heavy_damage, GameSettings.tank_heavy_speed, GameSettings.tank_heavy_torque,
                  GameSettings.tank_heavy_health, GameSettings.tank_heavy_health, GameSettings.tank_heavy_fireRate);
            }
        }
        
    }

    [PunRPC]
    void SetupTank(int _level, int _damage, float _moveSpeed, float _torque,
        int _health, int _currentHealth, float _fireRate)
    {
        currentLevel = _level;

        tankGunController.damage = _damage;
        // Speed and maxSpeed get the same value. Late joiners are sent maxSpeed and set both from
        // it, so the two stay equal.
        tankController.speed = _moveSpeed;
        tankController.maxSpeed = _moveSpeed;
        tankController.engineTorque = _torque;

        tankHealth.health = _health;
        tankHealth.currentHealth = _currentHealth;

        // The value named fireRate is stored as the reload time, so a lower value fires faster.
        tankGunController.reloadTime = _fireRate;

        print(gameObject.name + " speed= " + tankController.speed);

        SetLevelProps(_level);
    }

    void SetLevelProps(int level)
    {
        // This uses the same thresholds as the soldier clothing: levels 3 to 5 show the first set,
        // level 6 shows both, and other levels show none. Props are never deactivated here.
        if (level == 3 || level == 4 || level == 5)
        {
            foreach (var p_prop in level4props)
            {
                p_prop.SetActive(true);
            }
        }
        else if (level == 6)
        {
            foreach (var p_prop in level4props)
            {
                p_prop.SetActive(true);
            }

            foreach (var p_prop in level6props)
            {
                p_prop.SetActive(true);
            }
        }
    }

    void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        if (PhotonNetwork.isMasterClient)
        {
            // A tank with health at 0 or below is not set up for the newcomer.
            if (tankHealth.currentHealth > 0)
            {
                int l_currentHealth = tankHealth.currentHealth;
                int l_maxHealth = tankHealth.health;
                // Sends the values as they stand on the master instead of recomputing them from
                // local prefs, which hold the master's own levels. Current health comes from the
                // live component.
                photonView.RPC("SetupTank", newPlayer, currentLevel, tankGunController.damage,
                    tankController.maxSpeed, tankController.engineTorque, l_maxHealth, l_currentHealth, tankGunController.reloadTime);

                photonView.RPC("SyncHealth", newPlayer, l_currentHealth);
            }
        }
    }
}
