// Stand-in for Unity's Rigidbody2D component and its enums: holds the body's settings and
// velocities; forces change the velocities once, as a single physics step would. Nothing moves:
// there is no physics simulation.
using System;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force = 0,
        Impulse = 1
    }

    public enum RigidbodyType2D
    {
        Dynamic = 0,
        Kinematic = 1,
        Static = 2
    }

    public enum CollisionDetectionMode2D
    {
        Discrete = 0,
        Continuous = 1
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity = Vector2.zero;
        // Degrees per second, like Unity.
        public float angularVelocity = 0f;
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public float gravityScale = 1f;
        public float mass = 1f;
        public float drag = 0f;
        public bool simulated = true;
        public CollisionDetectionMode2D collisionDetectionMode = CollisionDetectionMode2D.Discrete;

        public bool isKinematic
        {
            get { return bodyType == RigidbodyType2D.Kinematic; }
            set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        }

        // The body's position is its transform's position (x and y).
        public Vector2 position
        {
            get { return transform.position; }
            set
            {
                Vector3 current = transform.position;
                transform.position = new Vector3(value.x, value.y, current.z);
            }
        }

        // The body's rotation in degrees is its transform's rotation about z.
        public float rotation
        {
            get { return transform.eulerAngles.z; }
            set
            {
                Vector3 euler = transform.eulerAngles;
                transform.eulerAngles = new Vector3(euler.x, euler.y, value);
            }
        }

        // Only dynamic, simulated bodies respond to forces, as in Unity.
        private bool acceptsForces
        {
            get { return simulated && bodyType == RigidbodyType2D.Dynamic; }
        }

        // Scale that turns a force or impulse into a change of velocity: an impulse acts at once,
        // a force acts over one fixed time step.
        private float velocityChangePerUnit(ForceMode2D mode)
        {
            float safe_mass = mass > 0f ? mass : 1f;
            return mode == ForceMode2D.Impulse ? 1f / safe_mass : Time.fixedDeltaTime / safe_mass;
        }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (!acceptsForces)
            {
                return;
            }
            velocity += force * velocityChangePerUnit(mode);
        }

        // The body's rotational inertia is taken to equal its mass (a body of unit radius).
        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
        {
            if (!acceptsForces)
            {
                return;
            }
            float radians_per_second = torque * velocityChangePerUnit(mode);
            angularVelocity += radians_per_second * (float)(180.0 / Math.PI);
        }

        // A force applied away from the body's position also turns it: the torque is the 2D
        // cross product of the lever arm and the force.
        public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode = ForceMode2D.Force)
        {
            Vector2 arm = position - this.position;
            AddForce(force, mode);
            AddTorque(arm.x * force.y - arm.y * force.x, mode);
        }

        // A body at rest (no linear or angular velocity) counts as asleep.
        public bool IsSleeping()
        {
            return velocity == Vector2.zero && angularVelocity == 0f;
        }
    }
}
