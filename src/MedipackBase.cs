/*
 * A thrown medipack that settles in place and shows its remaining life on a draining fill circle.
 * Start pushes it forward. After two seconds, Update or a collision broadcasts Lock, which freezes
 * the body, stops transform syncing and disables both colliders. The owner network-destroys it
 * after lifeTimeOfMine seconds. The master client gives late joiners the lock state and the
 * remaining time, so their circle drains in step.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MedipackBase : MonoBehaviour
{
    public PhotonView pv;
    public PhotonTransformView ptv;
    public Rigidbody rigid;
    private float lifeTime;
    public BoxCollider boxCollider;
    public BoxCollider boxCollider1;
    public Image img_cooldownCircle;

    public int lifeTimeOfMine = 60;
    public float throwSpeed = 200f;

    private void Start()
    {
        lifeTime = 0;
        rigid.AddForce(transform.forward * throwSpeed);
    }

    private void Update()
    {
        lifeTime += Time.deltaTime;
        if (gameObject.activeInHierarchy && lifeTime > lifeTimeOfMine && pv.isMine)
        {
            PhotonNetwork.Destroy(pv);
        }

        // This runs on every copy. useGravity stays true until Lock arrives, so it is the flag
        // that shows whether Lock has been applied.
        if (lifeTime > 2 && rigid.useGravity)
        {
            pv.RPC("Lock", PhotonTargets.All);
        }
    }

    [PunRPC]
    public void SetMedipack()
    {
        // The remaining seconds, for example 60 - 10 = 50, are drained to an empty fill with
        // DOTween over that time.
        float fillTime = lifeTimeOfMine - lifeTime;
        img_cooldownCircle.DOFillAmount(0, fillTime);
    }

    [PunRPC]
    public void SetMedipackForNew(float time)
    {
        img_cooldownCircle.DOFillAmount(0, time);
    }

    private void OnCollisionEnter(Collision col)
    {
        if (lifeTime < 2)
            return;


        if (rigid.useGravity)
        {
            pv.RPC("Lock", PhotonTargets.All);
        }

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
            if (!rigid.useGravity)
            {
                pv.RPC("Lock", newPlayer);
            }

            // The fill time is sent whether or not the pack is locked, and it is based on the
            // master's own lifeTime for this object.
            pv.RPC("SetMedipackForNew", newPlayer, lifeTimeOfMine - lifeTime);
        }

    }
}
