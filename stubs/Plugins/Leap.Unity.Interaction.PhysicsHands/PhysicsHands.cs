// Plain stand-in of the Leap Motion physics hands plug-in: no hand is tracked, grasps are what the provider's table holds.
using System.Collections.Generic;
using UnityEngine;

namespace Leap.Unity.Interaction.PhysicsHands
{
    public class PhysicsHand : MonoBehaviour
    {
    }

    /// <summary>
    /// Marks a collider as a bone of a physics hand.
    /// </summary>
    public class PhysicsBone : MonoBehaviour
    {
    }

    public class PhysicsProvider : MonoBehaviour
    {
        /// <summary>
        /// Which hand grasps which body (empty: nothing tracks hands here).
        /// </summary>
        public Dictionary<Rigidbody, PhysicsHand> grasps = new Dictionary<Rigidbody, PhysicsHand>();

        public bool IsGraspingObject(Rigidbody rigid, out PhysicsHand hand)
        {
            return grasps.TryGetValue(rigid, out hand);
        }
    }
}
