// Stand-in for the tank controller asset's drive and gun components (RTC_): they hold their values; the kit does no firing of its own.
using UnityEngine;

public class RTC_TankController : MonoBehaviour
{
    public float speed, maxSpeed, engineTorque;
    public AudioSource engineRunningAudio;
}

public class RTC_TankGunController : MonoBehaviour
{
    public int damage;
    public float reloadTime;
    public GameObject bullet;
    public Transform barrelOut;
    public float hitCrosshairDuration = 1;
    public int hitCount;
    public float lastHitTime = float.NegativeInfinity;

    public bool hitCrosshairShown => Time.time - lastHitTime < hitCrosshairDuration;

    public void HitCrosshairProcess()
    {
        hitCount++;
        lastHitTime = Time.time;
    }
}

public class RTC_WheelCollider : MonoBehaviour { }
