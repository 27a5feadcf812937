using UnityEngine;

[AddComponentMenu("BoneCracker Games/Realistic Tank Controller/Camera/Gun Camera")]
public class RTC_GunCamera : MonoBehaviour {

    // Attach to the gun camera.

}
