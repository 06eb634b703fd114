/*
 * Sets the avatar's focal length and mirrors the observer camera's value into the global
 * depth-of-field profile.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using TDW;

namespace TDWInput
{
    public class SetFocalLength : AvatarCommand
    {
        public float focal_length = 35f;
        public override void Do()
        {
            Avatar.SetFocalLength(focal_length);

            DepthOfField dof;
            SimulationManager.Instance.postProcessVolume.profile.TryGetSettings(out dof);
            // Reading the camera's value instead of focal_length keeps depth of field matched to
            // what the camera actually applied.
            dof.focalLength.value = Avatar.observerCamera.focalLength;

            isDone = true;
        }
    }
}
