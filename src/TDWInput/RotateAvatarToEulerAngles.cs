/*
 * Sets the avatar's rotation from Euler angles through the RotateToEulerAngles extension.
 */
using UnityEngine;

namespace TDWInput
{
    public class RotateAvatarToEulerAngles : AvatarCommand
    {
        public Vector3 euler_angles;

        public override void Do()
        {
            Avatar.transform.RotateToEulerAngles(euler_angles);
            isDone = true;
        }
    }
}
