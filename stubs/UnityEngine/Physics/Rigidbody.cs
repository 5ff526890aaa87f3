// Stand-in for Unity's Rigidbody: holds what the game sets; forces change the velocity, and Physics.Simulate moves non-kinematic bodies by it (no gravity, no collisions),
// slowing them by their drag first as Unity does.
namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public sealed class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
        {
            Vector3 from = explosionPosition - Vector3.up * upwardsModifier;
            Vector3 d = transform.position - from;
            // Distance is measured from the body's transform position, while Unity measures it to
            // the nearest point on the body's colliders.
            float distance = (transform.position - explosionPosition).magnitude;
            if (explosionRadius > 0f && distance > explosionRadius) return;
            float falloff = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
            Apply(d.normalized * (explosionForce * falloff), mode);
        }

        void Apply(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            float m = mass > 0f ? mass : 1f;
            switch (mode)
            {
                case ForceMode.Force: velocity += force * (Time.fixedDeltaTime / m); break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += force / m; break;
                default: velocity += force; break;
            }
        }

        internal void Step(float dt)
        {
            if (isKinematic) return;
            if (drag > 0f) velocity *= Mathf.Clamp01(1f - drag * dt);
            transform.position += velocity * dt;
            float degrees = angularVelocity.magnitude * Mathf.Rad2Deg * dt;
            if (degrees > 0f) transform.rotation = Quaternion.AngleAxis(degrees, angularVelocity) * transform.rotation;
        }
    }
}
