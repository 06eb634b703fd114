namespace TDW
{
    /// <summary>
    /// The physical material of an object; SemanticMaterial derives friction, bounciness and density from it.
    /// </summary>
    public enum SemanticMaterialType
    {
        Ceramic,
        Concrete,
        Fabric,
        Glass,
        Leather,
        Metal,
        Plastic,
        Rubber,
        Stone,
        Wood,
        Paper,
        Organic,
        undefined
    }
}
