/*
 * On the owning client's first collision with anything other than a BigBullet, sends all clients a
 * TakeDamage RPC of 10000; isTouched blocks repeats.
 */
using UnityEngine;

public class PlaneDestroyer : MonoBehaviour {
    public VehicleHealth vh;
    bool isTouched;

    private void OnCollisionEnter(Collision col) {
        if (col.collider.tag == "BigBullet")
            return;

        if(vh.pv.isMine && !isTouched) {
            isTouched = true;
            if (vh.health >= 0)
                vh.pv.RPC("TakeDamage", PhotonTargets.All, 10000, 123456);
        }
    }
}
