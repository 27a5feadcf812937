/*
 * A thrown explosive that flies, spins its model and explodes on contact. Start pushes it along
 * its forward axis. On the first collision a tank shell explodes at once, while a hand grenade
 * plays a drop sound and explodes two seconds later. Explosion spawns the effect, but only a
 * grenade flagged isMine applies area damage and, on any hit, asks the thrower's inventory for hit
 * feedback. SetGrenade supplies the owner, damage and inventory, and must run before the explosion
 * so the damage is credited.
 */
using System.Collections;
using UnityEngine;

public class GrenadeBase : MonoBehaviour
{
    private Rigidbody rigid;
    public GameObject explosionPrefab;
    private float lifeTime;
    public bool isMine;
    public int soldierViewID;
    private PlayerInventory soldierInventory;
    public Transform grenadeTransform;
    public int damage;
    public bool isTankGrenade;
    public AudioSource dropSource;
    public AudioClip dropClip;
    public float rotateSpeed;
    /// <summary>
    /// Latches the first collision so later bounces don't start a second explosion or fuse.
    /// </summary>
    private bool isCollided;

    public int lifeTimeOfGrenade = 5;
    public float throwSpeed = 200f;

    private void Start()
    {
        rigid = GetComponent<Rigidbody>();
        lifeTime = 0;
        // The force is added once, at spawn, with the default force mode, so throwSpeed is a force
        // and not a starting velocity.
        rigid.AddForce(transform.forward * throwSpeed);
    }

    public void SetGrenade(bool _isMine, int _soldierView, PlayerInventory _soldierInvetory, int _damage)
    {
        isMine = _isMine;
        soldierViewID = _soldierView;
        soldierInventory = _soldierInvetory;
        damage = _damage;
    }

    private void Update()
    {
        grenadeTransform.Rotate(Vector3.forward * Time.deltaTime * rotateSpeed);

        lifeTime += Time.deltaTime;
        // The timeout wins over a pending fuse. For example, a hand grenade that first touches
        // something at 4 seconds would explode at 6, but it is destroyed at 5 and never explodes.
        if (gameObject.activeInHierarchy && lifeTime > lifeTimeOfGrenade)
        {
            Destroy(gameObject);
        }
    }

    private void OnCollisionEnter(Collision col)
    {
        if (isTankGrenade)
        {
            if (isCollided == false)
            {
                isCollided = true;
                Explosion();
            }
        }
        else
        {
            if (isCollided == false)
            {
                isCollided = true;
                dropSource.PlayOneShot(dropClip);
                StartCoroutine("ExplosionProcess");
            }
        }
    }

    private IEnumerator ExplosionProcess()
    {
        yield return new WaitForSeconds(2);
        Explosion();
    }

    private void Explosion()
    {
        // The effect always spawns with a fixed -90 degree X rotation, whatever the grenade's own
        // orientation.
        Quaternion _rotation = Quaternion.Euler(-90, 0.0f, 0.0f);
        Instantiate(explosionPrefab, transform.position, _rotation);

        if (isMine)
        {
            // Every tagged collider within a 5-unit radius is processed, so a target with several
            // matching colliders inside the sphere is damaged once per collider.
            Collider[] _colliders = Physics.OverlapSphere(transform.position, 5f);

            bool hasHit = false;

            foreach (Collider hit in _colliders)
            {
                if (hit.tag == "BombHitbox")
                {
                    // The soldier result is negated before OR-ing, while vehicle results are used
                    // as returned. hasHit becomes true if any single target counts.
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

                else if (hit.tag == "Turret")
                {
                    hasHit |= hit.GetComponentInParent<VehicleHitBox>().TakeDamage(damage, soldierViewID);
                }
            }

            if (hasHit)
            {
                soldierInventory.HitCrosshairProcess();
            }

        }

        // The grenade is destroyed on every copy, whether or not it applied damage.
        Destroy(gameObject);
    }
}
