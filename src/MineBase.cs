/*
 * A thrown mine that arms after two seconds and explodes from a proximity check or a collision.
 * Start pushes it forward. After two seconds the owner starts a raycast that repeats every second,
 * and anything within 1 unit along the mine's up axis makes Explosion run on all clients. A
 * collision after the first two seconds freezes the body locally and, on the owner, also triggers
 * Explosion. Every client spawns the effect, but only the copy flagged isMine applies area damage,
 * gives hit feedback and network-destroys the mine. The owner also destroys it after
 * lifeTimeOfMine seconds.
 */
using System.Collections;
using UnityEngine;

public class MineBase : MonoBehaviour
{
    public PhotonView pv;
    public PhotonTransformView ptv;
    private Rigidbody rigid;
    public GameObject explosionPrefab;
    private float lifeTime;
    public bool isMine;
    public int soldierViewID;
    private PlayerInventory soldierInventory;
    public Transform mineTransform;
    public int damage;
    public Transform raycastPos;
    /// <summary>
    /// Ensures only one raycast loop is ever started.
    /// </summary>
    private bool isCasting;

    public int lifeTimeOfMine = 300;
    public float throwSpeed = 200f;

    private void Start()
    {
        rigid = GetComponent<Rigidbody>();
        lifeTime = 0;
        rigid.AddForce(transform.forward * throwSpeed);

    }

    public void SetMine(bool _isMine, int _soldierView, PlayerInventory _soldierInvetory, int _damage)
    {
        isMine = _isMine;
        soldierViewID = _soldierView;
        soldierInventory = _soldierInvetory;
        damage = _damage;
    }

    private void Update()
    {
        lifeTime += Time.deltaTime;

        if (pv.isMine)
        {
            if (lifeTime > 2 && isCasting == false)
            {
                isCasting = true;
                StartCoroutine("CastRaycast");
            }
        }

        if (gameObject.activeInHierarchy && lifeTime > lifeTimeOfMine && pv.isMine)
        {
            PhotonNetwork.Destroy(pv);
        }
    }


    private void OnCollisionEnter(Collision col)
    {
        // Collisions during the first two seconds, such as those while in flight, neither freeze
        // nor detonate the mine.
        if (lifeTime < 2)
            return;


        // The freeze is applied locally on each client that sees the collision, not through an
        // RPC.
        if (rigid.isKinematic == false)
        {
            rigid.isKinematic = true;
            rigid.useGravity = false;
            ptv.enabled = false;
        }

        if (pv.isMine)
        {
            pv.RPC("Explosion", PhotonTargets.All);
        }
    }

    [PunRPC]
    public void Explosion()
    {
        Quaternion _rotation = Quaternion.Euler(-90, 0.0f, 0.0f);
        Instantiate(explosionPrefab, transform.position, _rotation);

        // isMine comes from SetMine, while the RPCs are gated by pv.isMine. Damage happens only
        // where SetMine marked the mine as the thrower's.
        if (isMine)
        {
            Collider[] _colliders = Physics.OverlapSphere(transform.position, 5f);

            bool hasHit = false;

            foreach (Collider hit in _colliders)
            {
                if (hit.tag == "BombHitbox")
                {
                    // As with grenades, the soldier result is negated, while vehicle results count
                    // as returned.
                    hasHit |= !hit.GetComponent<SoldierHitBox>().TakeDamageFromSoldier(damage, soldierViewID, true);
                }
                else if (hit.tag == "Tank")
                {
                    hasHit |= hit.GetComponentInParent<VehicleHitBox>().TakeDamage(damage, soldierViewID);
                }
                else if (hit.tag == "Plane")
                {
                    hasHit |= hit.GetComponentInParent<VehicleHitBox>().TakeDamage(damage, soldierViewID);
                }

            }

            if (hasHit)
            {
                soldierInventory.HitCrosshairProcess();
            }

            // The network destroy removes the mine from all clients. Copies without isMine only
            // spawn the effect.
            PhotonNetwork.Destroy(pv);
        }
    }

    IEnumerator CastRaycast()
    {
        print("RAYCAST");
        RaycastHit hit;
        // TransformDirection makes the ray follow raycastPos's local up, so a tilted mine checks
        // along its own axis, up to 1 unit.
        if (Physics.Raycast(raycastPos.position, raycastPos.TransformDirection(Vector3.up), out hit, 1))
        {
            pv.RPC("Explosion", PhotonTargets.All);
        }

        yield return new WaitForSeconds(1f);

        // The coroutine restarts itself instead of looping. The chain continues until the object
        // is destroyed, which stops its coroutines.
        StartCoroutine("CastRaycast");
    }
}
