using UnityEngine;

namespace TDW
{
    /// <summary>
    /// A region of the environment: center.y is its floor and bounds its full size.
    /// </summary>
    public class EnvData
    {
        public readonly int id;
        public readonly Vector3 center;
        public readonly Vector3 bounds;

        public EnvData(int id, Vector3 center, Vector3 bounds)
        {
            this.id = id;
            this.center = center;
            this.bounds = bounds;
        }
    }
}
