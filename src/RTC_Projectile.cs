/*
 * Drives a fired shell: the firing gun supplies the owner flag, view id, gun and damage through
 * SetBullet, and Update removes shells that outlive their lifetime. The first collision spawns the
 * explosion effect. Only for shells marked isMine, it also damages tagged objects in range,
 * damages at most one close breakable wall, and triggers the gun's hit marker.
 */
using UnityEngine;

[AddComponentMenu("BoneCracker Games/Realistic Tank Controller/Ammunation/Projectile")]
[RequireComponent(typeof(Rigidbody))]
public class RTC_Projectile : MonoBehaviour {

    private Rigidbody rigid;

    public GameObject explosionPrefab;
    private float lifeTime;

    public bool isMine;
    public int tankViewID;

    RTC_TankGunController gunController;

    public int damage;

    public float explosionForce = 300000f;

    public float explosionRadius = 5f;

    public int lifeTimeOfTheBullet = 5;

    bool isExploded;

    void Start () {

        rigid = GetComponent<Rigidbody>();
        // Continuous dynamic detection keeps a fast shell from passing through thin colliders
        // between physics steps.
        rigid.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
        rigid.interpolation = RigidbodyInterpolation.Interpolate;

        lifeTime = 0f;
    }

    public void SetBullet(bool _isMine, int _tankView, RTC_TankGunController _gunController, int _damage)
    {
        isMine = _isMine;
        tankViewID = _tankView;

        gunController = _gunController;

        damage = _damage;
    }

    void Update () {

        lifeTime += Time.deltaTime;

        // With lifeTimeOfTheBullet at 5, a shell that never collides is destroyed on the first
        // frame after 5 seconds, without spawning an explosion.
        if (gameObject.activeInHierarchy && lifeTime > lifeTimeOfTheBullet)
        {
            Destroy(gameObject);
        }
    }

    void OnCollisionEnter(Collision col)
    {
        if (!isExploded)
        {
            isExploded = true;
            Explosion();
        }
    }

    void Explosion()
    {
        Quaternion explosionRotation = Quaternion.Euler(-90f, 0, 0);
        Instantiate(explosionPrefab, transform.position, explosionRotation);

        if (isMine)
        {
            // Damage uses the game-wide range setting rather than explosionRadius, and objects are
            // recognised purely by tag.
            Collider[] colliders = Physics.OverlapSphere(transform.position, GameSettings.tank_bullet_explode_range);

            bool hit = false;
            bool wall = false;
            bool wallHit = false;

            foreach (Collider nearbyObject in colliders)
            {
                if (nearbyObject.tag == "BombHitbox")
                {
                    hit |= !nearbyObject.GetComponent<SoldierHitBox>().TakeDamageFromSoldier(damage, tankViewID, true);
                }
                else if (nearbyObject.tag == "Tank")
                {
                    hit |= nearbyObject.GetComponentInParent<VehicleHitBox>().TakeDamage(damage, tankViewID);
                }
                else if (nearbyObject.tag == "Plane")
                {
                    hit |= nearbyObject.GetComponentInParent<VehicleHitBox>().TakeDamage(damage, tankViewID);
                }
                else if (nearbyObject.tag == "Turret")
                {
                    hit |= nearbyObject.GetComponentInParent<VehicleHitBox>().TakeDamage(damage, tankViewID);
                }
				else if (nearbyObject.tag == "DestroyableWall")
				{
                    wall = true;
				}
            }

            if (wall)
			{
                // This second sphere has radius 1, so a wall inside the damage range but more than
                // 1 unit away takes no damage; wallHit stops a shell from damaging more than one
                // wall.
                Collider[] colliders2 = Physics.OverlapSphere(transform.position, 1);

                foreach (Collider nearbyObject2 in colliders2)
                {
                    if (nearbyObject2.tag == "DestroyableWall" && !wallHit)
					{
                        wallHit = true;
                        nearbyObject2.GetComponent<DestroyableWall>().TakeDamage();
					}
				}
			}

            if (hit)
            {
                // gunController is set only by SetBullet, so SetBullet must have been called
                // before impact.
                gunController.HitCrosshairProcess();
            }
        }

        Destroy(gameObject); 
    }

}
