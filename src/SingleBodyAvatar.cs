/// <summary>
/// An avatar whose whole body is one object: it is cached with one segmentation colour and listens for
/// collisions on its root (see CachedSingleBodyAvatar).
/// </summary>
public class SingleBodyAvatar : AvatarBase
{
}
