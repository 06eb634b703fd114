using UnityEngine;

namespace TDWInput
{
    /// <summary>Set the sleep threshold of the physics engine.</summary>
    public class SetSleepThreshold : Command
    {
        /// <summary>
        /// Matches Unity's own default, so sending the command without arguments restores it.
        /// </summary>
        private const float DEFAULT_VALUE = 0.005f;

        /// <summary>The physics sleep threshold. Objects with velocities under this threshold will stop moving.</summary>
        public float sleep_threshold = DEFAULT_VALUE;

        /// <summary>Set the sleep threshold of the physics engine.</summary>
        public override void Do()
        {
            // A global setting. It affects every rigidbody until set again.
            Physics.sleepThreshold = sleep_threshold;
            isDone = true;
        }
    }
}
