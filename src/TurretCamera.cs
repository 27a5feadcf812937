/*
 * Eases the camera toward cameraTarget's position and rotation each physics step, closing a
 * speed-scaled fraction of the gap.
 */
using UnityEngine;

public class TurretCamera : MonoBehaviour
{
    [SerializeField] Transform cameraTarget;
    [SerializeField] float speed = 2;

    void FixedUpdate()
    {
        transform.position = Vector3.Lerp(transform.position, cameraTarget.position, Time.deltaTime * speed);
        transform.rotation = Quaternion.Lerp(transform.rotation, cameraTarget.rotation, Time.deltaTime * speed);
    }
}
