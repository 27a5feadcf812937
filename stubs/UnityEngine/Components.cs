// Stand-in for Unity's built-in components and assets (audio, animation, particles, renderers, camera, physics); they hold their values and record what was played.
namespace UnityEngine
{
    public class AudioClip : Object { public float length = 1; }
    public class Sprite : Object { }
    public class Texture : Object { }
    public class Material : Object
    {
        public Color color = Color.white;
        public Vector2 mainTextureOffset;
        public readonly Dictionary<string, Vector2> offsets = new();
        public Material() { }
        public Material(Material m) { color = m.color; }
        public void SetTextureOffset(string name, Vector2 v) { offsets[name] = v; mainTextureOffset = v; }
    }
    public class Mesh : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1, minDistance = 1, maxDistance = 500, spatialBlend, dopplerLevel = 1, time;
        public bool loop, mute, playOnAwake = true, isPlaying;
        public readonly List<AudioClip> played = new();
        public void Play() { isPlaying = true; played.Add(clip); }
        public void Stop() => isPlaying = false;
        public void Pause() => isPlaying = false;
        public void PlayOneShot(AudioClip c, float volumeScale = 1) => played.Add(c);
    }
    public class AudioListener : Behaviour { public static float volume = 1; public static bool pause; }

    public class Animator : Behaviour
    {
        public readonly List<string> triggers = new();
        public readonly Dictionary<string, object> parameters = new();
        public float speed = 1;
        public void SetTrigger(string n) => triggers.Add(n);
        public void ResetTrigger(string n) => triggers.Remove(n);
        public void SetBool(string n, bool v) => parameters[n] = v;
        public void SetFloat(string n, float v) => parameters[n] = v;
        public void SetInteger(string n, int v) => parameters[n] = v;
        public bool GetBool(string n) => parameters.TryGetValue(n, out var v) && (bool)v;
        public float GetFloat(string n) => parameters.TryGetValue(n, out var v) ? (float)v : 0;
        public void Play(string state) => triggers.Add(state);
    }

    public class ParticleSystem : Component
    {
        public float time;
        public bool isPlaying, isStopped = true;
        public int playCount;
        public void Play() { isPlaying = true; isStopped = false; playCount++; }
        public void Stop() { isPlaying = false; isStopped = true; }
        public void Clear() { }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new();
        public Material[] materials = { new Material() };
        public Material sharedMaterial;
        public Bounds bounds = new(Vector3.zero, Vector3.one);
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh; }
    public class TrailRenderer : Renderer { }
    public class ParticleSystemRenderer : Renderer { }
    public class LineRenderer : Renderer { }
    public class MeshFilter : Component { public Mesh mesh, sharedMesh; }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000;
        public static Camera main => Engine.Live().Where(g => g.tag == "MainCamera" && g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
    }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
    public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }
    public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }
    public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic, ContinuousSpeculative }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity, centerOfMass, force;
        public float mass = 1, drag, angularDrag = 0.05f, maxAngularVelocity = 7;
        public bool isKinematic, useGravity = true, detectCollisions = true, sleeping;
        public RigidbodyConstraints constraints;
        public RigidbodyInterpolation interpolation;
        public CollisionDetectionMode collisionDetectionMode;
        public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force) => force += f;
        public void AddRelativeForce(Vector3 f, ForceMode mode = ForceMode.Force) => force += transform.TransformDirection(f);
        public void AddTorque(Vector3 t, ForceMode mode = ForceMode.Force) { }
        public bool IsSleeping() => sleeping;
        public void WakeUp() => sleeping = false;
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
    }

    public class Collider : Component
    {
        public bool enabled = true, isTrigger;
        public float radius = 0.5f;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        public Bounds bounds => new(transform.position, Vector3.one * radius * 2);
    }
    public class BoxCollider : Collider { public Vector3 size = Vector3.one, center; }
    public class SphereCollider : Collider { public Vector3 center; }
    public class CapsuleCollider : Collider { public float height = 2; public Vector3 center; }
    public class MeshCollider : Collider { public bool convex; }

    public struct JointSpring { public float spring, damper, targetPosition; }
    public struct WheelFrictionCurve { public float extremumSlip, extremumValue, asymptoteSlip, asymptoteValue, stiffness; }
    public class WheelCollider : Collider
    {
        public float suspensionDistance, forceAppPointDistance, mass = 20, wheelDampingRate, motorTorque, brakeTorque, steerAngle, rpm;
        public JointSpring suspensionSpring;
        public WheelFrictionCurve forwardFriction, sidewaysFriction;
        public bool isGrounded;
    }

    public class Collision
    {
        public Collider collider;
        public Vector3 relativeVelocity;
        public Collision(Collider c, Vector3 relativeVelocity = default) { collider = c; this.relativeVelocity = relativeVelocity; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        public Rigidbody rigidbody => collider.attachedRigidbody;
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
        public static bool Raycast(Vector3 origin, Vector3 dir, float maxDistance = float.PositiveInfinity) => Raycast(origin, dir, out _, maxDistance);
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = -1) => Raycast(ray.origin, ray.direction, out hit, maxDistance, layerMask);
    }
    public struct Ray { public Vector3 origin, direction; public Ray(Vector3 o, Vector3 d) { origin = o; direction = d; } }
}
