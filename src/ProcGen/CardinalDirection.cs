namespace ProcGen
{
    /// <summary>
    /// The four neighbours of a grid point; single bits, so that a set of directions sums to a unique code.
    /// </summary>
    public enum CardinalDirection
    {
        north = 1,
        east = 2,
        south = 4,
        west = 8
    }
}
