/*
 * Computes a plane's stats from its type and saved upgrade level and applies them on every client.
 * The owner calls SetupMyPlane, which sends the SetupPlane RPC to all players. SetupPlane writes
 * the values into the weapon, flight and health components. When a player joins, the master client
 * resends the current values and health to that player only.
 */
using UnityEngine;
using AirStrikeKit;
using CodeStage.AntiCheat.ObscuredTypes;

public class SetupPlaneStats : MonoBehaviour
{

	public PlaneWeapons planeWeapons;
	public FlightSystem flightSystem;
	public VehicleHealth planeHealth;
	public PhotonView photonView;

	public int currentLevel;
	public PlaneType planeType;

	/// <summary>
	/// Each type reads its own level key; without a saved key, the base GameSettings values go out
	/// with level 0. Health is sent twice, as maximum and as current, so the plane starts full. For
	/// example, a level 3 fighter gets mg damage +6, speed +12, health +60 and rotate speed +9 over
	/// the base values.
	/// </summary>
	public void SetupMyPlane ()
	{
				GameSettings.SetKeys ();
				if (planeType == PlaneType.fighter) {
						if (EncryptedPlayerPrefs.HasKey ("fighterLevel")) {

								int i_level = EncryptedPlayerPrefs.GetInt ("fighterLevel");
								int i_mgdamage = GameSettings.plane_mg_damage + (i_level * 2);

								// Fighters send no bomb damage and a 0 bomb cooldown.
								int i_bombdamage = 0;
								float f_bombCooldown = 0f;
				
								float sm_movespeed = GameSettings.plane_fighter_movespeed + (i_level * 4f);
								int si_health = GameSettings.plane_fighter_health + (i_level * 20);
								float sf_rotatespeed = GameSettings.plane_fighter_rotateSpeed + (i_level * 3);

								photonView.RPC ("SetupPlane", PhotonTargets.All, i_level, i_mgdamage, i_bombdamage, sm_movespeed, si_health, si_health, sf_rotatespeed, f_bombCooldown);
						} else {				
								photonView.RPC ("SetupPlane", PhotonTargets.All, 0, 
					              GameSettings.plane_mg_damage, 0, GameSettings.plane_fighter_movespeed, 
					              GameSettings.plane_fighter_health, GameSettings.plane_fighter_health, GameSettings.plane_fighter_rotateSpeed, 0f);
						}

				} else if (planeType == PlaneType.fighterbomber) {
						if (EncryptedPlayerPrefs.HasKey ("fighterBomberLevel")) {

								int i_level = EncryptedPlayerPrefs.GetInt ("fighterBomberLevel");
								int i_mgdamage = GameSettings.plane_mg_damage + (i_level * 3);
								int i_bombdamage = GameSettings.plane_bomb_damage + (i_level * 10);
								// Each level shortens the bomb cooldown by 0.2 seconds; the bomber
								// branch uses 0.5, so a level 4 bomber gets its base cooldown
								// minus 2.
								float f_bombCooldown = GameSettings.plane_fighterbomber_bomb_cooldown - (i_level * 0.2f);

								float sm_movespeed = GameSettings.plane_fighterbomber_movespeed + (i_level * 3);
								int si_health = GameSettings.plane_fighterbomber_health + (i_level * 20);
								float sf_rotatespeed = GameSettings.plane_fighterbomber_rotateSpeed + (i_level * 2);

								photonView.RPC ("SetupPlane", PhotonTargets.All, i_level, i_mgdamage, i_bombdamage, 
				              sm_movespeed, si_health, si_health, sf_rotatespeed, f_bombCooldown);
						} else {
								photonView.RPC ("SetupPlane", PhotonTargets.All, 0, 
					              GameSettings.plane_mg_damage, GameSettings.plane_bomb_damage, GameSettings.plane_fighterbomber_movespeed, 
					              GameSettings.plane_fighterbomber_health, GameSettings.plane_fighterbomber_health, 
					              GameSettings.plane_fighterbomber_rotateSpeed, GameSettings.plane_fighterbomber_bomb_cooldown);
						}
				} else {
						// Any type other than the two above is handled as a bomber, which sends 0
						// mg damage.
						if (EncryptedPlayerPrefs.HasKey ("bomberLevel")) {

								int i_level = EncryptedPlayerPrefs.GetInt ("bomberLevel");
								int i_mgdamage = 0;
								int i_bombdamage = GameSettings.plane_bomb_damage + (i_level * 10);
								float f_bombCooldown = GameSettings.plane_bomber_bomb_cooldown - (i_level * 0.5f);

								float sm_movespeed = GameSettings.plane_bomber_movespeed + (i_level * 3);
								int si_health = GameSettings.plane_bomber_health + (i_level * 20);
								float sf_rotatespeed = GameSettings.plane_bomber_rotateSpeed + (i_level * 2);

								photonView.RPC ("SetupPlane", PhotonTargets.All, i_level, i_mgdamage, i_bombdamage, 
				              sm_movespeed, si_health, si_health, sf_rotatespeed, f_bombCooldown);

						} else {
								photonView.RPC ("SetupPlane", PhotonTargets.All, 0, 0, 
					              GameSettings.plane_bomb_damage, GameSettings.plane_bomber_movespeed, 
					              GameSettings.plane_bomber_health, GameSettings.plane_bomber_health, GameSettings.plane_bomber_rotateSpeed, GameSettings.plane_bomber_bomb_cooldown);

						}
				}
		}





	/// <summary>
	/// Runs on each receiving client. For a plane that has a bomb weapon but is not a big bomber,
	/// mg damage is halved by integer division, so 15 becomes 7. Speed and SpeedMax both take the
	/// move speed, and the cooldown becomes the bomb weapon's fireRate.
	/// </summary>
	[PunRPC]
	void SetupPlane (int _level, int _mgdamage, int _bombdamage, float _moveSpeed, int _health, int _currentHealth, float _rotateSpeed, float _bombCooldown)
	{
				currentLevel = _level;
				if(planeWeapons.hasBombWeapon && !planeWeapons.isBigBomber)
				planeWeapons.mg_damage = Mathf.RoundToInt (_mgdamage / 2);
						else
						planeWeapons.mg_damage= _mgdamage ;
						
				planeWeapons.bomb_damage = _bombdamage;
				flightSystem.Speed = _moveSpeed;
				flightSystem.SpeedMax = _moveSpeed;
				planeHealth.health = _health;
				planeHealth.currentHealth = _currentHealth;
				flightSystem.RotationSpeed = _rotateSpeed;
				planeWeapons.bombWeapon.fireRate = _bombCooldown;
		}

	void OnPhotonPlayerConnected (PhotonPlayer newPlayer)
	{
				// Only the master client answers, and only for a living plane. It doubles the
				// halved mg damage so the halving in SetupPlane lands on the stored value; an odd
				// original is lost, so a 15 stored as 7 is sent as 14 and halved back to 7.
				// SyncHealth then sends the current health to the new player.
				if (PhotonNetwork.isMasterClient && planeHealth.currentHealth > 0) {
						int _currentHealth = planeHealth.currentHealth;
						int _health = planeHealth.health;
						photonView.RPC ("SetupPlane", newPlayer, currentLevel, planeWeapons.hasBombWeapon && !planeWeapons.isBigBomber ? planeWeapons.mg_damage * 2 : planeWeapons.mg_damage, 
				               planeWeapons.bomb_damage, flightSystem.SpeedMax, _health, 
				               _currentHealth, flightSystem.RotationSpeed, planeWeapons.bombWeapon.fireRate);

						photonView.RPC ("SyncHealth", newPlayer, _currentHealth);
				}
		}

	public enum PlaneType
	{
		fighter = 0,
		fighterbomber = 1,
		bomber = 2
	}
}
