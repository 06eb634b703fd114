/*
 * VR rig whose Init and DestroyRig do nothing; Teleport moves whichever rig the VR manager marks
 * active, and Initialized is true only when both the left and the right hand flags are true.
 */
using UnityEngine;

namespace TDW.VR
{
    public class OculusLeapMotionRigPhysHands : VRRig
    {
        [Header("Leap Motion")]
        bool initializedHandRight = false;
        bool initializedHandLeft = false;
        public bool Initialized
        {
            get
            {
                return initializedHandLeft && initializedHandRight;
            }
        }
        public override void Init()
        {

        }

        public override void DestroyRig()
        {
            
        }

        public override void Teleport(Vector3 position)
        {
            Singleton<VRManager>.Instance.activeVRRig.transform.position = position;
        }
    }
}
