using System.Collections;
using TDW.VR;

namespace TDWInput
{
    /// <summary>
    /// Not a VrCommand, because it must run when no rig exists yet.
    /// </summary>
    public class CreateVrRig : Command
    {
        /// <summary>The VR rig type.</summary>
        public VrRigType rig_type;
        /// <summary>If True, sync the physics time step (Time.fixedDeltaTime) with VR, only if running in VR and if the VR mode is designed to interact with physics objects (i.e. VrRigType is not interior or exterior).</summary>
        public bool sync_timestep_with_vr = true;

        public override void Do()
        {
            TDW.SimulationManager.Instance.StartCoroutine(CreateRig());
        }

        private IEnumerator CreateRig()
        {
            // isDone is set only once VRManager's rig-creation coroutine finishes.
            yield return TDW.Singleton<VRManager>.Instance.CreateRig(rig_type, sync_timestep_with_vr);
            isDone = true;
        }
    }
}
