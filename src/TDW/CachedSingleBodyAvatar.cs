/*
 * Gives an avatar a segmentation color and attaches collision listening to its root GameObject;
 * the override is sealed, so subclasses keep this behavior.
 */
using UnityEngine;

namespace TDW
{
    public class CachedSingleBodyAvatar : CachedAvatar
    {
        public readonly Color color;

        public CachedSingleBodyAvatar(AvatarBase obj, int id, string avatarID) : base(obj, id, avatarID)
        {
            SimulationManager.Instance.sceneRoot.SetSegmentationColor(obj.gameObject, ref id, out color, CATEGORY);
        }

        public sealed override void ListenForCollisions(bool enter, bool stay, bool exit, int collisionTypes)
        {
            go.GetOrAddComponent<CollisionListener>().Init(id, enter, stay, exit, collisionTypes);
        }
    }
}
