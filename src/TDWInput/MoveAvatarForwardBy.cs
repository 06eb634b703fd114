/*
 * Pushes the avatar along its current forward direction with an impulse of the given magnitude.
 */
using UnityEngine;

namespace TDWInput
{
    public class MoveAvatarForwardBy : AvatarRigidbodyCommand
    {
        public float magnitude;
        protected override void DoRigidbody(Rigidbody rigidbody)
        {
            rigidbody.AddForce(Avatar.transform.forward * magnitude, ForceMode.Impulse);
        }
    }
}
