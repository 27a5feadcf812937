/*
 * Applies COM as the Rigidbody's local centre of mass once at start.
 */
using UnityEngine;

public class RTC_SetCom : MonoBehaviour
{

    public Vector3 COM;

    void Start()
    {
        GetComponent<Rigidbody>().centerOfMass = COM;
    }
}
