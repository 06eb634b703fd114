namespace TDW
{
    /// <summary>
    /// A container shape of a cached object (CachedObjectBase.containerShapes).
    /// </summary>
    public class ContainerShape
    {
    }
}
