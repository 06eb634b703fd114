/*
 * Adds Obi colliders to the active VR rig's game object when a rig exists.
 */
using TDW.VR;
using TDW.Obi;

namespace TDWInput
{
    public class CreateVrObiColliders : VrCommand
    {
        protected override void DoVR()
        {
            TDW.Singleton<ObiManager>.Instance.CreateObiColliders(TDW.Singleton<VRManager>.Instance.activeVRRig.gameObject);
        }
    }
}
