// Stand-in for the cover shooter asset's third-person player parts (CoverShooter): controller, input, camera, mouse lock, IK, actor and sounds.
using UnityEngine;

namespace CoverShooter
{
    public class ThirdPersonController : MonoBehaviour
    {
        public enum Mode { Default, Aim }

        public Mode _mode;
        public bool ZoomInput, ScopeInput;
        public Vector3 BodyTargetInput;

        CharacterMotor Motor => GetComponent<CharacterMotor>();

        public void InputEquip(WeaponDescription weapon) => Motor.InputEquip(weapon);
        public void InputUnequip() => Motor.InputUnequip();
        public void InputReload() => Motor.InputReload();
    }

    public class ThirdPersonInput : MonoBehaviour
    {
        public ThirdPersonCamera CameraOverride;
        public bool hasSniper;
    }

    public class ThirdPersonCamera : MonoBehaviour
    {
        public CharacterMotor Target;
    }

    public class MouseLock : MonoBehaviour { }

    public class IKHandler : MonoBehaviour
    {
        public Transform rightHandTarget, leftHandTarget;
    }

    public class Actor : MonoBehaviour { }

    public class CharacterSounds : MonoBehaviour { }
}
