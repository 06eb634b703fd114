using System;
using UnityEngine.XR;

namespace TDWInput
{
    public class SetVrResolutionScale : VrCommand
    {
        private const float MAX_SCALE = 1.75f;
        private const float MIN_SCALE = 0.5f;
        /// <summary>A scale factor of the VR screen resolution. Warning: A high resolution scale factor or the loading of large assets can cause slowdown.</summary>
        public float resolution_scale_factor = 1f;

        protected override void DoVR()
        {
            // Clamped to 0.5..1.75: 3 becomes 1.75, 0.2 becomes 0.5, and 1.2 stays 1.2.
            float clampedToUpperBound = Math.Min(MAX_SCALE, resolution_scale_factor);
            XRSettings.eyeTextureResolutionScale = Math.Max(MIN_SCALE, clampedToUpperBound);
        }
    }
}
