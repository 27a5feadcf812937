// Stand-in for Unity's built-in components and assets (audio, animation, particles, renderers, camera, physics); they hold their values and record what was played.
namespace UnityEngine
{
    public class AudioClip : Object { public float length = 1; }
    public class Sprite : Object { }
    public class Material : Object
    {
        public Color color = Color.white;
        public Vector2 mainTextureOffset;
        public Material() { }
        /// <summary>
        /// Only the colour is copied, while Unity's copy constructor copies the whole material.
        /// </summary>
        public Material(Material m) { color = m.color; }
        public void SetTextureOffset(string name, Vector2 v) => mainTextureOffset = v;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1, minDistance = 1, maxDistance = 500, spatialBlend, dopplerLevel = 1;
        public bool loop, playOnAwake = true, isPlaying;
        public readonly List<AudioClip> played = new();
        /// <summary>
        /// isPlaying stays true until Stop, even without loop, whereas Unity stops at the clip's
        /// end.
        /// </summary>
        public void Play() { isPlaying = true; played.Add(clip); }
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip c, float volumeScale = 1) => played.Add(c);
    }
    public class AudioListener : Behaviour { public static float volume = 1; }

    public class Animator : Behaviour
    {
        public readonly List<string> triggers = new();
        public readonly Dictionary<string, object> parameters = new();
        public void SetTrigger(string n) => triggers.Add(n);
        public void SetFloat(string n, float v) => parameters[n] = v;
    }

    public class ParticleSystem : Component
    {
        public float time;
        public bool isPlaying;
        public int playCount;
        public void Play() { isPlaying = true; playCount++; }
        public void Stop() => isPlaying = false;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new();
        /// <summary>
        /// A box of the lossy scale around the position, not bounds taken from a mesh as in Unity.
        /// </summary>
        public Bounds bounds => new(transform.position, transform.lossyScale);
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class TrailRenderer : Renderer { }
    public class ParticleSystemRenderer : Renderer { }

    public class Camera : Behaviour
    {
        public static Camera main => Engine.Live().Where(g => g.tag == "MainCamera" && g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
    }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
    public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }
    public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic, ContinuousSpeculative }

    public class Rigidbody : Component
    {
        public Vector3 centerOfMass, force;
        public bool isKinematic, useGravity = true, sleeping;
        public RigidbodyInterpolation interpolation;
        public CollisionDetectionMode collisionDetectionMode;
        /// <summary>
        /// The mode is ignored and forces only add up; nothing moves the body, unlike Unity's
        /// physics.
        /// </summary>
        public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force) => force += f;
        public bool IsSleeping() => sleeping;
    }

    public class Collider : Component
    {
        public bool enabled = true, isTrigger;
        public float radius = 0.5f;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
    }
    public class BoxCollider : Collider { }
    public class SphereCollider : Collider { }
    public class CapsuleCollider : Collider { }

    public struct JointSpring { public float spring, damper, targetPosition; }
    public struct WheelFrictionCurve { public float extremumSlip, extremumValue, asymptoteSlip, asymptoteValue, stiffness; }
    public class WheelCollider : Collider
    {
        public float suspensionDistance, forceAppPointDistance, mass = 20, wheelDampingRate;
        public JointSpring suspensionSpring;
        public WheelFrictionCurve forwardFriction, sidewaysFriction;
    }

    public class Collision
    {
        public Collider collider;
        public Vector3 relativeVelocity;
        public Collision(Collider c, Vector3 relativeVelocity = default) { collider = c; this.relativeVelocity = relativeVelocity; }
        public Transform transform => collider.transform;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point, normal;
        public float distance;
        public Transform transform => collider?.transform;
        public Rigidbody rigidbody => collider?.attachedRigidbody;
    }

    public static class Physics
    {
        /// <summary>
        /// Every enabled collider counts as a sphere of its radius at its transform position,
        /// whatever its type or size, unlike Unity's real shapes.
        /// </summary>
        static IEnumerable<Collider> Colliders() => Engine.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Collider>()).Where(c => c.enabled);

        public static Collider[] OverlapSphere(Vector3 p, float radius, int layerMask = -1) =>
            Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && Vector3.Distance(c.transform.position, p) <= radius + c.radius).ToArray();

        public static bool Raycast(Vector3 origin, Vector3 dir, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = -1)
        {
            hit = default; var best = float.PositiveInfinity; var d = dir.normalized;
            foreach (var c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                var oc = c.transform.position - origin; var along = Vector3.Dot(oc, d);
                var perp2 = oc.sqrMagnitude - along * along; var r2 = c.radius * c.radius;
                if (perp2 > r2 || oc.sqrMagnitude <= r2) continue;
                var t = along - Mathf.Sqrt(r2 - perp2);
                if (t < 0) continue;
                if (t > maxDistance || t >= best) continue;
                best = t; hit = new RaycastHit { collider = c, point = origin + d * t, distance = t, normal = -d };
            }
            return hit.collider != null;
        }
    }
}
