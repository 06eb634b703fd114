/*
 * Applies torque about the avatar's own up axis to its root rigidbody, using the default force
 * mode.
 */
using UnityEngine;

namespace TDWInput
{
    public class TurnAvatarBy : AvatarRigidbodyCommand
    {
        public float torque;
        protected override void DoRigidbody(Rigidbody rigidbody)
        {
            rigidbody.AddRelativeTorque(new Vector3(0, torque, 0));
        }
    }
}
