// Part of the plain stand-in for the Unity engine: Physics (no world geometry), colliders and Rigidbody.
namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        /// <summary>
        /// Never hits: the call always gives false with a default hit, where Unity casts against
        /// the scene's colliders.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask = DefaultRaycastLayers) { hitInfo = default; return false; }
    }

    public class Collider : Component
    {
        [field: SerializeField] public bool enabled { get; set; } = true;
        [field: SerializeField] public bool isTrigger { get; set; }
    }

    public class SphereCollider : Collider
    {
        [field: SerializeField] public float radius { get; set; } = 0.5f;
        [field: SerializeField] public Vector3 center { get; set; }
    }

    public class CapsuleCollider : Collider { }

    public class Rigidbody : Component
    {
        [field: SerializeField] public float mass { get; set; } = 1f;
        public Vector3 velocity { get; set; }
    }
}
