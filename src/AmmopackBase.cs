/*
 * Networked ammo pack that is thrown forward on spawn, locks in place after two seconds or on its
 * first later collision, and is network-destroyed after lifeTimeOfMine seconds. A cooldown ring
 * shows the remaining time. The master client sends late joiners the lock state and the time left.
 */
using UnityEngine;
using DG.Tweening;

public class AmmopackBase : MonoBehaviour
{
    public static int healingAmount = 5;

    public PhotonView pv;
    public PhotonTransformView ptv;
    public Rigidbody rigid;
    private float lifeTime = 0f;
    public int lifeTimeOfMine = 60;

    public BoxCollider boxCollider;
    public BoxCollider boxCollider1;

    public UnityEngine.UI.Image img_cooldownCircle;

    public float throwSpeed = 200;
    void Start()
    {
        lifeTime = 0;
        // Force is applied once, so throwSpeed sets the strength of the initial throw.
        rigid.AddForce((transform.forward) * throwSpeed);
    }
    void Update()
    {
        lifeTime += Time.deltaTime;

        if (gameObject.activeInHierarchy && lifeTime > lifeTimeOfMine && pv.isMine)
        {
            PhotonNetwork.Destroy(pv);
        }

        // Lock clears useGravity, which is what stops this check from firing again.
        if (lifeTime > 2f && rigid.useGravity)
        {
            pv.RPC("Lock", PhotonTargets.All);
        }
    }

    [PunRPC]
    public void SetAmmopack()
    {
        // Drains the ring over the time left. For example, 60 - 15 = 45 seconds.
        float timer = lifeTimeOfMine - lifeTime;
        img_cooldownCircle.DOFillAmount(0, timer);
    }
    [PunRPC]
    public void SetAmmopackForNew(float time)
    {
        img_cooldownCircle.DOFillAmount(0, time);
    }

    void OnCollisionEnter(Collision col)
    {
        // Collisions in the first two seconds are ignored, so the pack is not locked while it is
        // still being thrown.
        if (lifeTime < 2f)
        {
            return;
        }
        if (rigid.useGravity)
            pv.RPC("Lock", PhotonTargets.All);

    }

    [PunRPC]
    public void Lock()
    {
        rigid.isKinematic = true;
        rigid.useGravity = false;
        ptv.enabled = false;
        boxCollider.enabled = false;
        boxCollider1.enabled = false;
    }

    void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        if (PhotonNetwork.isMasterClient)
        {
            // A useGravity of false means the pack is already locked, so the new player is sent
            // Lock, and only that player.
            if (!rigid.useGravity)
                pv.RPC("Lock", newPlayer);

            pv.RPC("SetAmmopackForNew", newPlayer, lifeTimeOfMine - lifeTime);
        }
    }
}
