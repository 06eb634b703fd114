/*
 * Adds the object's own Rigidbody, if any, with read-only physics values. Without a Rigidbody
 * these give zero velocities and mass and report the object as sleeping.
 */
using UnityEngine;

namespace TDW
{
    public class CachedRigidbodyObject: CachedObject
    {
        public Rigidbody rigidbody;
        public Vector3 velocity => rigidbody == null ? Vector3.zero : rigidbody.velocity;
        public Vector3 angular_velocity => rigidbody == null ? Vector3.zero : rigidbody.angularVelocity;
        public float mass => rigidbody == null ? 0 : rigidbody.mass;
        public bool sleeping => rigidbody == null || rigidbody.IsSleeping();
    
        public CachedRigidbodyObject(GameObject go, int id, string category) : base(go, id, category)
        {
            // Only the root's Rigidbody is read; rigidbodies on children are not included.
            rigidbody = go.GetComponent<Rigidbody>();
        }
    
    }
}
