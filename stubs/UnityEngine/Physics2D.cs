// Stand-in for the Unity engine's 2D physics: a Rigidbody2D moves by its velocity under gravity
// while awake; contacts are not computed, the host reports them (EngineHost.Contact).
namespace UnityEngine
{
    public sealed class Rigidbody2D : Component
    {
        /// <summary>
        /// Gravity here is a fixed downward constant scaled by gravityScale, whereas Unity takes
        /// the world value from Physics2D.gravity, which can be changed at run time.
        /// </summary>
        const float Gravity = -9.81f;
        bool m_Awake = true;

        public Vector2 velocity { get; set; }

        public float gravityScale { get; set; } = 1f;

        public float drag { get; set; }

        public float angularDrag { get; set; } = 0.05f;

        public void Sleep() => m_Awake = false;

        public void WakeUp() => m_Awake = true;

        public bool IsAwake() => m_Awake;

        internal void Simulate(float dt)
        {
            if (!m_Awake)
            {
                return;
            }
            Vector2 v = velocity;
            v.y += Gravity * gravityScale * dt;
            v *= 1f / (1f + drag * dt);
            velocity = v;
            transform.position += (Vector3)(v * dt);
        }
    }

    public sealed class PhysicsMaterial2D : Object
    {
        public PhysicsMaterial2D()
        {
        }

        public PhysicsMaterial2D(string name) => this.name = name;

        public float bounciness { get; set; }

        public float friction { get; set; } = 0.4f;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }

        public PhysicsMaterial2D sharedMaterial { get; set; }
    }

    public sealed class CircleCollider2D : Collider2D
    {
    }

    public sealed class BoxCollider2D : Collider2D
    {
    }

    public sealed class PolygonCollider2D : Collider2D
    {
    }

    // What an object's OnCollisionEnter2D receives: the other object's collider.
    public class Collision2D
    {
        internal Collision2D(Collider2D collider) => this.collider = collider;

        public Collider2D collider { get; }

        public GameObject gameObject => collider.gameObject;

        public Transform transform => collider.transform;
    }
}
