/*
 * Changes the avatar's field of view, then copies the observer camera's resulting focal length
 * into the global depth-of-field settings.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using TDW;

namespace TDWInput
{
    public class SetFieldOfView : AvatarCommand
    {
        public float field_of_view = 54.43223f;
        public override void Do()
        {
            Avatar.SetFieldOfView(field_of_view);

            DepthOfField dof;
            SimulationManager.Instance.postProcessVolume.profile.TryGetSettings(out dof);
            // Reading the value back keeps depth of field consistent with the new field of view.
            dof.focalLength.value = Avatar.observerCamera.focalLength;

            isDone = true;
        }
    }
}
