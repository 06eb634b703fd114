// Plain stand-in of the Unity engine: joints and articulations (their settings only; nothing is solved).
namespace UnityEngine
{
    public class Joint : Component
    {
    }

    public class HingeJoint : Joint
    {
        public bool useMotor { get; set; }

        public bool useSpring { get; set; }

        public JointMotor motor { get; set; }

        public JointSpring spring { get; set; }
    }

    public struct JointMotor
    {
        public float targetVelocity { get; set; }

        public float force { get; set; }

        public bool freeSpin { get; set; }
    }

    public struct JointSpring
    {
        public float spring;
        public float damper;
        public float targetPosition;
    }

    public class ConfigurableJoint : Joint
    {
    }

    public class ArticulationBody : Behaviour
    {
        public Vector3 velocity { get; set; }

        public Vector3 angularVelocity { get; set; }

        /// <summary>
        /// Moves the root of the articulation, and so the whole body, to the pose.
        /// </summary>
        public void TeleportRoot(Vector3 position, Quaternion rotation)
        {
            transform.position = position;
            transform.rotation = rotation;
        }
    }
}
