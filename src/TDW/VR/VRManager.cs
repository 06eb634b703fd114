using System.Collections;
using UnityEngine;
using UnityEngine.XR;

namespace TDW.VR
{
    /// <summary>
    /// Creates and destroys the VR rig; there is at most one.
    /// </summary>
    public class VRManager : Singleton<VRManager>
    {
        /// <summary>The rig in the scene, or null.</summary>
        public VRRig activeVRRig;

        /// <summary>
        /// Adds the rig of this type and initializes it one frame later, when its components have started.
        /// If syncTimestepWithVr, the physics step becomes one frame of the headset; every rig type
        /// interacts with physics objects. Without a headset the refresh rate is 0 and the step is kept.
        /// </summary>
        public IEnumerator CreateRig(VrRigType type, bool syncTimestepWithVr)
        {
            VRRig rig = Instantiate(Resources.Load<GameObject>("VR/" + type)).GetComponent<VRRig>();
            yield return null;
            rig.Init();
            activeVRRig = rig;
            float refreshRate = XRDevice.refreshRate;
            if (syncTimestepWithVr && refreshRate > 0)
            {
                Time.fixedDeltaTime = 1f / refreshRate;
            }
        }

        public void DestroyRig()
        {
            activeVRRig.DestroyRig();
            Destroy(activeVRRig.gameObject);
            activeVRRig = null;
        }
    }
}
