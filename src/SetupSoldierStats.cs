/*
 * Computes a soldier's move speed and health from its class and saved level and applies them on
 * every client through the SetupSoldier RPC. The owner calls SetupMySoldier. When a player joins,
 * the master client resends a living soldier's values and health to that player.
 */
using UnityEngine;
using CoverShooter;
using CodeStage.AntiCheat.ObscuredTypes;

public class SetupSoldierStats : MonoBehaviour
{
	public PlayerHealth soldierHealth;
	public CharacterMotor characterMotor;
	public PhotonView photonView;
	public int currentLevel;
	public CharacterCustimization characterCustimization;

	public SoldierType soldierType;

	/// <summary>
	/// Each class reads its own level key and adds 0.0125 speed and 5 health per level, so level 4
	/// adds 0.05 speed and 20 health. Without a key, the base values go out with level 0. Health is
	/// sent as both maximum and current, and any type not matched earlier is handled as a sniper.
	/// </summary>
	public void SetupMySoldier ()
	{
				GameSettings.SetKeys ();
				if (soldierType == SoldierType.assault) {
						if (EncryptedPlayerPrefs.HasKey ("assaultLevel")) {
								
								int level = EncryptedPlayerPrefs.GetInt ("assaultLevel");
								float sm_movespeed = GameSettings.assault_movespeed + (level * 0.0125f);
								int si_health = GameSettings.assault_health + (level * 5);
								photonView.RPC ("SetupSoldier", PhotonTargets.All, level, sm_movespeed, si_health, si_health);
						} else {
								photonView.RPC ("SetupSoldier", PhotonTargets.All, 0, 
					                GameSettings.assault_movespeed, 
					                GameSettings.assault_health, GameSettings.assault_health);
						}

				} else if (soldierType == SoldierType.medic) {
						if (EncryptedPlayerPrefs.HasKey ("medicLevel")) {
								
								int level = EncryptedPlayerPrefs.GetInt ("medicLevel");
								float sm_movespeed = GameSettings.medic_movespeed + (level * 0.0125f);
								int si_health = GameSettings.medic_health + (level * 5);
								photonView.RPC ("SetupSoldier", PhotonTargets.All, level, sm_movespeed, si_health, si_health);
						} else {
								photonView.RPC ("SetupSoldier", PhotonTargets.All, 0, 
					                GameSettings.medic_movespeed, 
					                GameSettings.medic_health, GameSettings.medic_health);
						}
				} else if (soldierType == SoldierType.heavy) {
						if (EncryptedPlayerPrefs.HasKey ("heavyLevel")) {
								
								int level = EncryptedPlayerPrefs.GetInt ("heavyLevel");
								float sm_movespeed = GameSettings.heavy_movespeed + (level * 0.0125f);
								int si_health = GameSettings.heavy_health + (level * 5);
								photonView.RPC ("SetupSoldier", PhotonTargets.All, level, sm_movespeed, si_health, si_health);
						} else {
								photonView.RPC ("SetupSoldier", PhotonTargets.All, 0, 
					                GameSettings.heavy_movespeed, 
					                GameSettings.heavy_health, GameSettings.heavy_health);
						}
				} else {
						if (EncryptedPlayerPrefs.HasKey ("sniperLevel")) {
								
								int level = EncryptedPlayerPrefs.GetInt ("sniperLevel");
								float sm_movespeed = GameSettings.sniper_movespeed + (level * 0.0125f);
								int si_health = GameSettings.sniper_health + (level * 5);
								photonView.RPC ("SetupSoldier", PhotonTargets.All, level, sm_movespeed, si_health, si_health);
						} else {
								photonView.RPC ("SetupSoldier", PhotonTargets.All, 0, 
					                GameSettings.sniper_movespeed, 
					                GameSettings.sniper_health, GameSettings.sniper_health);
						}
				}
		}

	/// <summary>
	/// Runs on every client. The same value sets both Speed and MoveMultiplier, the health label
	/// shows the current health, and the level picks the clothing through SetLevelCloths.
	/// </summary>
	[PunRPC]
	void SetupSoldier (int _level, float _moveSpeed, int _health, int _currentHealth)
	{
				currentLevel = _level;
				soldierHealth.health = _health;
				soldierHealth.currentHealth = _currentHealth;
				characterMotor.Speed = _moveSpeed;
				characterMotor.MoveMultiplier = _moveSpeed;
				soldierHealth.txt_Health.text = _currentHealth.ToString ();
				characterCustimization.SetLevelCloths (_level);

		}

	void OnPhotonPlayerConnected (PhotonPlayer newPlayer)
	{
				// Only the master client answers, and only while the soldier is alive.
				// characterMotor.Speed is resent as the move speed because SetupSoldier set it to
				// that value, and SyncHealth then sends the current health.
				if (PhotonNetwork.isMasterClient && soldierHealth.currentHealth > 0) {
						int _currentHealth = soldierHealth.currentHealth;
						int _health = soldierHealth.health;

						photonView.RPC ("SetupSoldier", newPlayer, currentLevel, characterMotor.Speed, _health, _currentHealth);

						photonView.RPC ("SyncHealth", newPlayer, _currentHealth);
				}
		}

	public enum SoldierType
	{
		assault = 0,
		medic = 1,
		heavy = 2,
		sniper = 3
	}
}
