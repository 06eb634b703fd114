namespace TDW
{
    /// <summary>
    /// The cache entry of an avatar, under the avatar category.
    /// </summary>
    public class CachedAvatar : CachedObjectBase
    {
        public const string CATEGORY = "avatar";

        public CachedAvatar(AvatarBase avatar, int id, string avatarID) : base(avatar.gameObject, id, CATEGORY)
        {
        }

        /// <summary>
        /// A plain avatar has no single body to listen on, so it reports no collisions.
        /// </summary>
        public override void ListenForCollisions(bool enter, bool stay, bool exit, int collisionTypes)
        {
        }
    }
}
