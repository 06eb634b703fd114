/*
 * Caches a Magnebot under the magnebot category; collisions follow CachedRobot.
 */
using UnityEngine;

namespace TDW.Robotics
{
    public class CachedMagnebot : CachedRobot
    {
        public CachedMagnebot(GameObject go, int id) : base(go, id, "magnebot")
        {
        }
    }
}
