/*
 * Runs the destruction of one wall. TakeDamage sends the wall's id to every client through the
 * manager, and each client then plays the animated break, particles and sound before hiding the
 * wall three seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DestroyableWall : MonoBehaviour
{
    public DestroyablesManager dm;

    public int id;
    public GameObject optimizedWall;
    public GameObject motionWall;
    public Animator wallAnim;
    public BoxCollider boxCollider;
    public AudioClip destroyClips;
    public ParticleSystem destroyParticle;

    public bool isDestroyed = false;

    public void TakeDamage()
    {
        // Sent to all clients, the local one included, so the effects run everywhere through the
        // same path.
        dm.pv.RPC("DamageToWall", PhotonTargets.All, id);
    }

    public void SyncDamage()
    {
        // Clearing the tag and disabling the collider stop later hits from finding this wall.
        transform.tag = "Untagged";
        motionWall.SetActive(true);

        wallAnim.SetTrigger("explosion");

        optimizedWall.SetActive(false);
        boxCollider.enabled = false;

        // Hides the whole object once the three-second break animation has had time to play.
        StartCoroutine("DisableWall");

        destroyParticle.time = 0;
        destroyParticle.Play();

        // The sound uses the AudioSource on the Animator's GameObject, so that object must have
        // one.
        wallAnim.GetComponent<AudioSource>().PlayOneShot(destroyClips);

        isDestroyed = true;
    }

    IEnumerator DisableWall()
    {
        yield return new WaitForSeconds(3f);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Used for late joiners. It skips the animation, particles and sound.
    /// </summary>
    public void DirectDisable()
    {
        gameObject.SetActive(false);
    }
}
