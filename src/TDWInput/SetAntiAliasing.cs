/*
 * Sets the anti-aliasing mode on the PostProcessLayer attached to the chosen image sensor.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using TDW;

namespace TDWInput
{
    public class SetAntiAliasing : SensorContainerCommand
    {
        /// <summary>
        /// Each member holds the matching PostProcessLayer.Antialiasing value, so the cast on
        /// assignment maps these names straight onto Unity's modes.
        /// </summary>
        public enum AntiAliasingMode
        {
            fast = (int)PostProcessLayer.Antialiasing.FastApproximateAntialiasing,
            none = (int)PostProcessLayer.Antialiasing.None,
            subpixel = (int)PostProcessLayer.Antialiasing.SubpixelMorphologicalAntialiasing,
            temporal = (int)PostProcessLayer.Antialiasing.TemporalAntialiasing
        }
        /// <summary>
        /// Defaults to subpixel morphological anti-aliasing.
        /// </summary>
        public AntiAliasingMode mode = AntiAliasingMode.subpixel;

        protected override void DoSensor(ImageSensor sensor)
        {
            var layer = sensor.GetComponent<PostProcessLayer>();
            layer.antialiasingMode = (PostProcessLayer.Antialiasing)mode;
        }
    }
}
