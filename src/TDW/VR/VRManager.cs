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
        /// Ends the rig that there is, then adds the rig of this type (prefab Resources/VR/ + type) and initializes
        /// it. If syncTimestepWithVr, the physics step becomes one frame of the headset: every rig type here is a
        /// hand rig that works with physics objects (CreateVrRig: all but the non-physics interior and exterior
        /// modes).
        /// </summary>
        public IEnumerator CreateRig(VrRigType type, bool syncTimestepWithVr)
        {
            if (activeVRRig != null)
            {
                DestroyRig();
            }
            VRRig rig = Instantiate(Resources.Load<GameObject>("VR/" + type)).GetComponent<VRRig>();
            rig.Init();
            activeVRRig = rig;
            if (syncTimestepWithVr)
            {
                Time.fixedDeltaTime = 1f / XRDevice.refreshRate;
            }
            yield break;
        }

        public void DestroyRig()
        {
            activeVRRig.DestroyRig();
            Destroy(activeVRRig.gameObject);
            activeVRRig = null;
        }

        /// <summary>
        /// The rig belongs to the scene as this manager does: it ends when the manager goes with the scene.
        /// </summary>
        private void OnDestroy()
        {
            if (activeVRRig != null)
            {
                DestroyRig();
            }
        }
    }
}
