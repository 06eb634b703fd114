/*
 * Steps the avatar toward a target supplied by a subclass, moving at most speed units per run by
 * setting its transform directly.
 */
using UnityEngine;

namespace TDWInput
{
    public abstract class MoveAvatarTowards : AvatarCommand
    {
        public float speed = 0.1f;

        public sealed override void Do()
        {
            // Example: at 0.5 units away with speed 0.1, the avatar reaches the target after five
            // runs.
            Avatar.transform.position = Vector3.MoveTowards(Avatar.transform.position, GetTarget(), speed);
            isDone = true;
        }

        protected abstract Vector3 GetTarget();
    }
}
