/*
 * Eases depth-of-field focus toward the object's distance each time it runs.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using TDW;

namespace TDWInput
{
    public class FocusTowardsObject : FocusOnObjectCommand
    {
        private const float FOCUSED_AT = 0.001f;
        public float speed = 0.3f;
        protected override float GetFocusDistance(DepthOfField d, float distance)
        {
            // Example: focus 10, distance 2, speed 0.3 gives a SmoothStep weight of 0.216 and a
            // result of about 8.27.
            var result = Mathf.SmoothStep(d.focusDistance.value, distance, speed);
            // Within 0.001 of the target, it snaps exactly to distance.
            if (Mathf.Abs(d.focusDistance.value - distance) < FOCUSED_AT)
            {
                result = distance;
            }

            return result;
        }
    }
}
