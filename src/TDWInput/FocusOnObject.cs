/*
 * Sets depth-of-field focus to the sensor's current distance from the target object in one step.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

namespace TDWInput
{
    public class FocusOnObject : FocusOnObjectCommand
    {
        protected override float GetFocusDistance(DepthOfField d, float distance)
        {
            return distance;
        }
    }
}
