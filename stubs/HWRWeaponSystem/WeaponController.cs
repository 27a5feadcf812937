// Stand-in for the weapon system asset's WeaponController (HWRWeaponSystem): a component the scripts switch on and off.
using UnityEngine;

namespace HWRWeaponSystem
{
    public class WeaponController : MonoBehaviour { }
}
