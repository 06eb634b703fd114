namespace TDW.Obi
{
    /// <summary>
    /// A group of cloth particles that can be tethered in place.
    /// </summary>
    public enum TetherParticleGroup
    {
        four_corners,
        north_edge,
        south_edge,
        east_edge,
        west_edge,
        center
    }
}
