/*
 * Pushes a turret shell forward and explodes it on its first collision, or removes it after
 * lifeTimeOfTheBullet seconds. The explosion applies splash damage around the blast. Every client
 * spawns its own copy, but only the copy marked by SetBomb on the firing client damages targets
 * and reports hits back to its TurretController.
 */
using UnityEngine;
using UnityEngine.UI;

public class TurretBullet : MonoBehaviour
{
    Rigidbody rigid;
    public GameObject explosionPrefab;
    public int lifeTimeOfTheBullet = 2;

    float lifeTime;
    bool isExploded;

    public bool isMine;
    public int turretViewID;
    TurretController turretController;
    AudioSource audioSource;

    void Start()
    {
        audioSource = gameObject.GetComponent<AudioSource>();
        rigid = gameObject.GetComponent<Rigidbody>();
        lifeTime = 0;
        rigid.AddForce(transform.forward * 60000);
        audioSource.pitch = Random.Range(0.8f, 1f);
    }

    /// <summary>
    /// Called right after Instantiate, and only on the firing client. Copies on other clients keep
    /// isMine false and stay purely visual.
    /// </summary>
    public void SetBomb(bool _isMine, int _turretView, TurretController _turretController)
    {
        isMine = _isMine;
        turretViewID = _turretView;
        turretController = _turretController;
    }

    void Update()
    {
        // Volume rises by 0.1 for each second of flight.
        audioSource.volume += Time.deltaTime/10;
        lifeTime += Time.deltaTime;
        if (gameObject.activeInHierarchy && lifeTime > lifeTimeOfTheBullet)
        {
            Destroy(gameObject);
        }
    }

    void OnCollisionEnter(Collision col)
    {
        // Makes sure several contacts produce only one explosion before the object is destroyed.
        if (!isExploded)
        {
            isExploded = true;
            Explosion();
        }
    }
    void Explosion()
    {
        Instantiate(explosionPrefab, transform.position, transform.rotation);
        if (isMine)
        {
            Collider[] cols = Physics.OverlapSphere(transform.position, GameSettings.turret_bullet_explode_range);
            bool isHit = false;
            foreach (Collider c in cols)
            {
                if (c.tag == "BombHitbox")
                {
                    // As with the plane machine gun, soldier results are inverted before being
                    // combined. Every damage call passes turretViewID.
                    isHit |= !c.GetComponent<SoldierHitBox>().TakeDamageFromSoldier(GameSettings.turret_damage, turretViewID,true);
                }
                else if (c.tag == "Tank")
                {
                    isHit |= c.GetComponentInParent<VehicleHitBox>().TakeDamage(GameSettings.turret_damage, turretViewID);
                }
                else if (c.tag == "Plane")
                {
                    isHit |= c.GetComponentInParent<VehicleHitBox>().TakeDamage(GameSettings.turret_damage, turretViewID);
                }
                else if(c.tag=="Turret")
                {
                    isHit |= c.GetComponentInParent<VehicleHitBox>().TakeDamage(GameSettings.turret_damage, turretViewID);
                }
            }

            if (isHit)
            {
                turretController.HitCrosshairProcess();
            }
        }
        Destroy(gameObject);
    }
}
