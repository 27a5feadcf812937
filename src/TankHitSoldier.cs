/*
 * Damages soldiers who touch a tank's trigger while the tank is crewed and its engine sound is
 * loud.
 */
using UnityEngine;

public class TankHitSoldier : MonoBehaviour {
    [SerializeField]
    PhotonView pv;
    [SerializeField]
    TankNetwork tn;
    private void Update()
    {
        // Resets its local rotation every frame, so the trigger stays aligned with its parent.
        transform.localRotation = Quaternion.Euler(Vector3.zero);
    }
    private void OnTriggerEnter(Collider col)
    {
        if (col.tag == "BombHitbox" || col.tag == "HitBox")
        {
            // Engine volume above 0.5 gates the hit; an idle tank does not damage soldiers.
            if (tn.runningSound.volume > 0.5f && tn.isUsing)
            {
                SoldierHitBox shb = col.GetComponent<SoldierHitBox>();
                if (!shb.ph.isDead)
                {
                    // Passed as a bomb hit, so it never counts as a headshot, though the part's
                    // multiplier still applies.
                    shb.TakeDamageFromSoldier(GameSettings.tank_heavy_damage, pv.viewID, true);
                }
                print("didnt take damage");
            }
        }
    }
}
