/*
 * Destroys the active VR rig through VRManager when one exists.
 */
using TDW.VR;

namespace TDWInput
{
    public class DestroyVrRig : VrCommand
    {
        protected override void DoVR()
        {
            TDW.Singleton<VRManager>.Instance.DestroyRig();
        }
    }
}
