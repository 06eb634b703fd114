using UnityEngine;

namespace TDW.Replicant
{
    /// <summary>
    /// A replicant in a wheelchair. Its body parts, head, hands and look-at target are set in the prefab.
    /// </summary>
    public class WheelchairReplicant : MonoBehaviour
    {
        public Transform[] bodyParts = new Transform[0];
        public Transform head;
        public Transform leftHand;
        public Transform rightHand;
        public Transform lookAtTarget;
        /// <summary>The turning speed in degrees per second.</summary>
        public float turnSpeed = 90f;
        /// <summary>The yaw in degrees that the wheelchair turns towards.</summary>
        public float targetRotation;

        /// <summary>
        /// Turns the wheelchair one physics step towards targetRotation about the vertical axis.
        /// </summary>
        public void DoUpdate()
        {
            Vector3 angles = transform.eulerAngles;
            angles.y = Mathf.MoveTowardsAngle(angles.y, targetRotation, turnSpeed * Time.fixedDeltaTime);
            transform.eulerAngles = angles;
        }
    }
}
