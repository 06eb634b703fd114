using UnityEngine;

namespace TDWInput
{
    /// <summary>
    /// Subclasses get the Rigidbody on the avatar's own GameObject, not on its children. A missing
    /// avatar is logged and the command completes.
    /// </summary>
    public abstract class AvatarRigidbodyCommand : AvatarCommand
    {
        public sealed override void Do()
        {
            if (Avatar != null)
                DoRigidbody(Avatar.GetComponent<Rigidbody>());
            isDone = true;
        }

        protected abstract void DoRigidbody(Rigidbody rigidbody);
    }
}
