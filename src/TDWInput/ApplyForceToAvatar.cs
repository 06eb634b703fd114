/*
 * Applies an impulse to the rigidbody on the avatar's root GameObject.
 */
using UnityEngine;
using TDW;

namespace TDWInput
{
    public class ApplyForceToAvatar : AvatarRigidbodyCommand
    {
        public Vector3 direction = Vector3.forward;

        public float magnitude;

        protected override void DoRigidbody(Rigidbody rigidbody)
        {
            // Because direction is normalized, only magnitude sets the strength of the impulse.
            rigidbody.AddForce(direction.normalized * magnitude, ForceMode.Impulse);
        }
    }
}
