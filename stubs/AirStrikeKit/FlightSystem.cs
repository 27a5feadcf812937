// Stand-in for the air strike asset's flight components (AirStrikeKit): they hold their values.
using UnityEngine;

namespace AirStrikeKit
{
    public class FlightSystem : MonoBehaviour
    {
        public float Speed, SpeedMax, RotationSpeed;
    }

    public class PlaneController : MonoBehaviour { }
}
