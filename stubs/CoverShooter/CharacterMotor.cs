// Stand-in for the cover shooter asset's CharacterMotor (CoverShooter): holds the character's state and the equipped weapon.
using UnityEngine;

namespace CoverShooter
{
    public class CharacterMotor : MonoBehaviour
    {
        public bool IsAlive = true;
        public float Speed = 1, MoveMultiplier = 1;
        public WeaponDescription Weapon;
        public bool IsEquipped;
        public Vector3 AimTarget, BodyTarget;
        public bool PossibleImmediateTurn;

        /// <summary>
        /// Only stores the target and ignores speed, whereas the asset's motor turns the body
        /// toward the target at that speed.
        /// </summary>
        public void SetBodyTarget(Vector3 target, float speed) => BodyTarget = target;

        public void SetAimTarget(Vector3 target) => AimTarget = target;

        public void InputPossibleImmediateTurn(bool value) => PossibleImmediateTurn = value;

        public void InputEquip(WeaponDescription weapon)
        {
            InputUnequip();
            Weapon = weapon;
            IsEquipped = weapon != null;
            Show(weapon, true);
        }

        public void InputUnequip()
        {
            if (IsEquipped) Show(Weapon, false);
            Weapon = null;
            IsEquipped = false;
        }

        public void InputReload()
        {
            if (!IsEquipped || Weapon.RightItem == null) return;
            var gun = Weapon.RightItem.GetComponent<Gun>();
            if (gun != null) gun.Reload();
        }

        static void Show(WeaponDescription weapon, bool equipped)
        {
            if (weapon == null) return;
            if (weapon.RightItem != null) weapon.RightItem.SetActive(equipped);
            if (weapon.LeftItem != null) weapon.LeftItem.SetActive(equipped);
            if (weapon.Shield != null) weapon.Shield.SetActive(equipped);
            if (weapon.RightHolster != null) weapon.RightHolster.SetActive(!equipped);
            if (weapon.LeftHolster != null) weapon.LeftHolster.SetActive(!equipped);
        }
    }
}
