/*
 * Photon RPCs show or hide a parachute on every client; opening waits 0.1 s, then shows it and
 * fires the animator's Open trigger.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ParachuteManager : MonoBehaviour
{
    public Animator anim;
    public GameObject parachute;


    [PunRPC]
    public void OpenParachute()
    {
        StartCoroutine("waitforopen");
    }

    [PunRPC]
    public void CloseParachute()
    {
        parachute.SetActive(false);
    }
    IEnumerator waitforopen()
    {
        yield return new WaitForSeconds(0.1f);

        parachute.SetActive(true);
        anim.SetTrigger("Open");
    }
}
