/*
 * Moves the avatar's root rigidbody to a world position through MovePosition.
 */
using UnityEngine;

namespace TDWInput
{
    public class MoveAvatarTo : AvatarRigidbodyCommand
    {
        public Vector3 position;
        protected override void DoRigidbody(Rigidbody rigidbody)
        {
            rigidbody.MovePosition(position);
        }
    }
}
