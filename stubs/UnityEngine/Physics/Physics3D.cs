// Stand-in for the bits of Unity's 3D physics the game uses (Rigidbody, Physics.Raycast,
// RaycastHit): a rigidbody holds its velocity and takes forces as one physics step would; rays
// hit nothing. There is no simulation.
using System;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Transform transform;
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            return false;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity = Vector3.zero;
        public float mass = 1f;
        public bool isKinematic = false;

        // A force acts over one fixed time step; kinematic bodies ignore forces, as in Unity.
        public void AddForce(float x, float y, float z)
        {
            if (isKinematic)
            {
                return;
            }
            float safe_mass = mass > 0f ? mass : 1f;
            velocity += new Vector3(x, y, z) * (Time.fixedDeltaTime / safe_mass);
        }
    }
}
