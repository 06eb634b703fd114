/*
 * An immutable integer grid coordinate with value equality, so points can serve as dictionary keys
 * and set members, plus a lookup of its four neighbours keyed by direction.
 */
using System;
using System.Collections.Generic;

namespace ProcGen
{
    /// <summary>
    /// A point on the room grid. Grid y is world z: north is +y, east is +x.
    /// </summary>
    public readonly struct GridPoint : IEquatable<GridPoint>
    {
        public readonly int x;
        public readonly int y;

        public GridPoint(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        /// <summary>
        /// Builds a new dictionary on each call and checks no bounds, so neighbours can be
        /// negative: (0, 0) gives west (-1, 0).
        /// </summary>
        public Dictionary<CardinalDirection, GridPoint> GetNeighbors()
        {
            return new Dictionary<CardinalDirection, GridPoint>
            {
                { CardinalDirection.north, new GridPoint(x, y + 1) },
                { CardinalDirection.east, new GridPoint(x + 1, y) },
                { CardinalDirection.south, new GridPoint(x, y - 1) },
                { CardinalDirection.west, new GridPoint(x - 1, y) }
            };
        }

        public bool Equals(GridPoint other)
        {
            return x == other.x && y == other.y;
        }

        public override bool Equals(object obj)
        {
            return obj is GridPoint other && Equals(other);
        }

        public override int GetHashCode()
        {
            // Combines both coordinates, matching Equals, so equal points always hash alike.
            return HashCode.Combine(x, y);
        }

        public override string ToString()
        {
            return "(" + x + ", " + y + ")";
        }
    }
}
