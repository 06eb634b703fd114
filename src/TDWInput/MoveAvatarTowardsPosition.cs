/*
 * Supplies a fixed world position as the target the avatar steps toward.
 */
using UnityEngine;

namespace TDWInput
{
    public class MoveAvatarTowardsPosition : MoveAvatarTowards
    {
        public Vector3 position = Vector3.zero;

        protected override Vector3 GetTarget()
        {
            return position;
        }
    }
}
