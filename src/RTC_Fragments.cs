/*
 * Holds a piece kinematic until something dislodges it: a backward raycast that hits a
 * non-kinematic rigidbody, or a collision faster than 1.5 with an object outside the "Fragment"
 * layer.
 */
using UnityEngine;

[AddComponentMenu("BoneCracker Games/Realistic Tank Controller/Misc/Fragments")]
public class RTC_Fragments : MonoBehaviour {

    private Rigidbody rigid;                    // Main body.

    /// <summary>
    /// Set only by the raycast path; the collision path frees the body without setting it, so
    /// Checking keeps running afterwards.
    /// </summary>
    private bool broken = false;

	void Awake () {
        rigid = GetComponent<Rigidbody>();
        rigid.isKinematic = true;
    }

    void Update()
    { 

        if (!broken)
            Checking();
    }

    void Checking()
    {
        if (rigid.IsSleeping())
            return;

        RaycastHit hit;
        if(Physics.Raycast(transform.position, -transform.forward, out hit)){

            if(hit.rigidbody){
                if (!hit.rigidbody.isKinematic){
                    rigid.isKinematic = false;
                    broken = true;
                }
            }
            
        }

    }

    void OnCollisionEnter(Collision collision)
    {

        if (collision.relativeVelocity.magnitude < 1.5f)
            return;

        if (collision.transform.gameObject.layer != LayerMask.NameToLayer("Fragment"))
            rigid.isKinematic = false;
        
    }
}
