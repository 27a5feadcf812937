// Stand-in for the cover shooter asset's weapons (CoverShooter): weapon descriptions, guns and their ammunition.
using UnityEngine;

namespace CoverShooter
{
    public enum WeaponType { Pistol, Rifle, Shotgun, Sniper }

    [Serializable]
    public class WeaponDescription
    {
        public GameObject RightItem, RightHolster, LeftItem, LeftHolster, Shield;
    }

    public class BaseGun : MonoBehaviour
    {
        public WeaponType Type;
    }

    public class Gun : BaseGun
    {
        public int LoadedBullets, ClipSize, BulletInventory, MaxBullet;

        public void Reload()
        {
            var n = Math.Min(ClipSize - LoadedBullets, BulletInventory);
            if (n <= 0) return;
            LoadedBullets += n;
            BulletInventory -= n;
        }
    }
}
