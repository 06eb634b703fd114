using UnityEngine;

namespace TDW.Robotics
{
    /// <summary>
    /// A cached articulated robot.
    /// </summary>
    public abstract class CachedRobot : CachedObjectBase
    {
        protected CachedRobot(GameObject go, int id, string category) : base(go, id, category)
        {
        }

        /// <summary>
        /// Every link is an articulation body that gets its own collision messages, so each one listens
        /// under the robot's id.
        /// </summary>
        public override void ListenForCollisions(bool enter, bool stay, bool exit, int collisionTypes)
        {
            foreach (ArticulationBody link in go.GetComponentsInChildren<ArticulationBody>())
            {
                link.gameObject.GetOrAddComponent<CollisionListener>().Init(id, enter, stay, exit, collisionTypes);
            }
        }
    }
}
