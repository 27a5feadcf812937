/*
 * Turns a hit on one body-part collider into a networked damage RPC on the owning PlayerHealth.
 * Same-team hits are skipped.
 */
using UnityEngine;

public class SoldierHitBox : MonoBehaviour {
    public PlayerHealth ph;
    public float damageMultiplier;
    /// <summary>
    /// Returns true for a friendly target, with no damage. Otherwise it returns false. A multiplier
    /// of exactly 3 marks a headshot unless the hit is a bomb. For example, 25 damage on a 3x part
    /// sends 75 with the headshot flag.
    /// </summary>
    public bool TakeDamageFromSoldier(int damage, int attackerID, bool isBomb) 
    {
        bool _isHeadShot = false;
        if (!IsMyFriend())
        {
            if (isBomb)
            {
                _isHeadShot = false;
            }
            else
            {
                if (damageMultiplier == 3)
                {
                    _isHeadShot = true;
                }
                else
                {
                    _isHeadShot = false;
                }
            }
         
            float multipliedDamage = damage * damageMultiplier;
            int newDamage = Mathf.RoundToInt(multipliedDamage);
            if (ph.health >= 0)
            {
                ph.pv.RPC("TakeDamage", PhotonTargets.All, newDamage, attackerID, _isHeadShot);
            }
            return false;
        }
        return true;
      
    }
    public bool IsMyFriend()
    {
        return DeploymentManager.myTeam.name == ph.playerTeam;
    }
}
