using UnityEngine;

namespace TDWInput
{
    /// <summary>
    /// Subclasses get the Rigidbody on the avatar's own GameObject, not on its children.
    /// </summary>
    public abstract class AvatarRigidbodyCommand : AvatarCommand
    {
        public sealed override void Do()
        {
            DoRigidbody(Avatar.GetComponent<Rigidbody>());
            isDone = true;
        }

        protected abstract void DoRigidbody(Rigidbody rigidbody);
    }
}
