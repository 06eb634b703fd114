using UnityEngine;

namespace TDW.Replicant
{
    /// <summary>
    /// An object held by a replicant's hand. It follows the hand with the pose it had relative to the
    /// hand when it was grasped.
    /// </summary>
    public class HeldObject
    {
        private readonly Transform hand;
        private readonly Transform obj;
        private readonly Vector3 localPosition;
        private readonly Quaternion localRotation;

        public HeldObject(Transform hand, Transform obj)
        {
            this.hand = hand;
            this.obj = obj;
            Quaternion inverse = Quaternion.Inverse(hand.rotation);
            localPosition = inverse * (obj.position - hand.position);
            localRotation = inverse * obj.rotation;
        }

        /// <summary>
        /// Moves the object to the hand's current pose.
        /// </summary>
        public void Set()
        {
            obj.position = hand.position + hand.rotation * localPosition;
            obj.rotation = hand.rotation * localRotation;
        }
    }
}
