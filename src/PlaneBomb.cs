/*
 * Handles a bomb dropped from a plane. On Start it gets a single forward push and a random sound
 * pitch. Each frame it fades its sound in, and it removes itself after lifeTimeOfTheBullet
 * seconds. SetBomb supplies the owner flag, the plane's view ID, the weapons controller and the
 * damage. On its first collision it spawns an explosion effect. Only on the owning client does it
 * then apply area damage, damage one nearby destroyable wall and trigger hit feedback, before
 * destroying itself.
 */
using UnityEngine;
//Photon-Network Namespace
using ExitGames.Client.Photon;

public class PlaneBomb : MonoBehaviour {
    private Rigidbody rigid;
    public GameObject explosionPrefab;

    public int lifeTimeOfTheBullet = 5;
    private float lifeTime;

    public bool isMine;
    public int planeViewID;
    private PlaneWeapons planeController;

    private AudioSource audioSource;

    public int damage;
    bool didHitWall;
    bool isExploded;

    // Use this for initialization
    void Start() {
        audioSource = GetComponent<AudioSource>();
        rigid = GetComponent<Rigidbody>();
        lifeTime = 0;
        // The force is applied once, so launch speed depends on the Rigidbody's mass.
        rigid.AddForce(transform.forward * 20000);
        audioSource.pitch = Random.Range(0.8f, 1f);
    }
    public void SetBomb(bool _isMine, int _planeView, PlaneWeapons _planeWeapons, int _damage) {
        this.isMine = _isMine;
        this.planeViewID = _planeView;
        this.planeController = _planeWeapons;
        this.damage = _damage;
    }
    // Update is called once per frame
    void Update() {
        // Volume grows by 0.1 per second of frame time.
        audioSource.volume += Time.deltaTime / 10;
        lifeTime += Time.deltaTime;

        if (this.gameObject.activeInHierarchy) {
            // lifeTimeOfTheBullet is whole seconds compared against float time; with the default
            // 5, a bomb that hits nothing is removed just after 5 seconds.
            if (lifeTime > lifeTimeOfTheBullet) {
                Destroy(this.gameObject);
            }
        }
    }

    void OnCollisionEnter(Collision col) {
        // Destroy only takes effect at the end of the frame, so this flag stops a second collision
        // in the meantime from repeating the effect and damage.
        if (!isExploded) {
            isExploded = true;
            Explosion();
        }
    }

    private void Explosion() {
        Quaternion effectRotation = Quaternion.Euler(-90, 0, 0);
        Instantiate(explosionPrefab, transform.position, effectRotation);

        // Damage is applied from the owner's copy only, not from every client that shows the bomb.
        if (isMine) {
            //HIT
            Collider[] cols = Physics.OverlapSphere(transform.position, GameSettings.plane_bomb_explode_range);
            bool hitSomething = false;
            bool hitDestroyableWall = false;
            foreach (Collider c in cols) {
                if (c.tag == "BombHitbox") {
                    // For soldiers the return value is negated: the hit counts when
                    // TakeDamageFromSoldier returns false.
                    hitSomething |= !c.GetComponent<SoldierHitBox>().TakeDamageFromSoldier(damage, planeViewID, true);
                }
                else if (c.tag == "Tank") {
                    // Tanks, planes and turrets all use the VehicleHitBox found on a parent of the
                    // tagged collider; |= keeps hitSomething true once any target reports a hit.
                    hitSomething |= c.GetComponentInParent<VehicleHitBox>().TakeDamage(damage, planeViewID);
                }
                else if (c.tag == "Plane") {
                    hitSomething |= c.GetComponentInParent<VehicleHitBox>().TakeDamage(damage, planeViewID);
                }
                else if (c.tag == "Turret") {
                    hitSomething |= c.GetComponentInParent<VehicleHitBox>().TakeDamage(damage, planeViewID);
                }
                else if (c.tag == "DestroyableWall") {
                    // Walls are only noted here and are damaged through the second, radius-3 query
                    // below.
                    hitDestroyableWall = true;
                }
            }


            if (hitDestroyableWall) {
                Collider[] cols2 = Physics.OverlapSphere(transform.position, 3);

                foreach (Collider c in cols2) {
                    // didHitWall lets only the first wall found in that query take damage, once
                    // per bomb.
                    if (c.tag == "DestroyableWall" && !didHitWall) {
                        didHitWall = true;
                        c.GetComponent<DestroyableWall>().TakeDamage();
                    }
                }
            }
            if(hitSomething) {
                planeController.HitCrosshairProcess();
            }
        }


        // Every client destroys its copy, whether or not it applied damage.
        Destroy(this.gameObject);
    }

}
