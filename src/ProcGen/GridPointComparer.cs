/*
 * Compares grid points by both coordinates, giving the same equality and hash as GridPoint itself.
 */
using System.Collections.Generic;

namespace ProcGen
{
    public class GridPointComparer : IEqualityComparer<GridPoint>
    {
        public bool Equals(GridPoint a, GridPoint b)
        {
            return a.x == b.x && a.y == b.y;
        }

        public int GetHashCode(GridPoint point)
        {
            return point.GetHashCode();
        }
    }
}
