using UnityEngine;

namespace TDW.Robotics
{
    /// <summary>
    /// The root script of a Magnebot, a robot made of articulation bodies.
    /// </summary>
    public class Magnebot : MonoBehaviour
    {
        /// <summary>
        /// Called once the root has been teleported: every link starts at rest at the new pose.
        /// </summary>
        public void Init()
        {
            foreach (ArticulationBody link in GetComponentsInChildren<ArticulationBody>())
            {
                link.velocity = Vector3.zero;
                link.angularVelocity = Vector3.zero;
            }
        }
    }
}
