/*
 * Creates a kinematic avatar and, once that creation reports done, attaches it to the active VR
 * rig's head. VrCommand marks this command done as soon as the coroutine starts, so the attachment
 * finishes on later frames.
 */
using System.Collections;
using UnityEngine;
using TDW.VR;

namespace TDWInput
{
    public class AttachAvatarToVrRig : VrCommand
    {
        /// <summary>The ID of the avatar.</summary>
        public string id;

        protected override void DoVR()
        {
            TDW.SimulationManager.Instance.StartCoroutine(CreateAvatarRoutine());
        }

        private IEnumerator CreateAvatarRoutine()
        {
            CreateAvatar createAvatar = new CreateAvatar();
            createAvatar.id = id;
            createAvatar.type = CreateAvatar.AvatarType.A_Img_Caps_Kinematic;
            createAvatar.Do();
            // Polls once per pass, yielding Utils.eof, until the nested CreateAvatar command
            // finishes.
            while (!createAvatar.IsDone())
            {
                yield return Utils.eof;
            }
            // The avatar must now be registered under this ID, or the lookup throws.
            Component avatar = TDW.SimulationManager.Instance.sceneRoot.avatars[id];
            avatar.transform.parent = TDW.Singleton<VRManager>.Instance.activeVRRig.head;
            avatar.transform.position = TDW.Singleton<VRManager>.Instance.activeVRRig.head.position;
            avatar.transform.rotation = TDW.Singleton<VRManager>.Instance.activeVRRig.head.rotation;
            // GetComponentsInChildren includes the avatar's own transform, so its local position
            // is zeroed too, which keeps it exactly at the head.
            foreach (var childTransform in avatar.transform.GetComponentsInChildren<Transform>())
            {
                childTransform.localPosition = Vector3.zero;
                Camera camera = childTransform.GetComponent<Camera>();
                if (camera != null)
                {
                    // None makes each camera render as a normal camera instead of to a headset
                    // eye.
                    camera.stereoTargetEye = StereoTargetEyeMask.None;
                }
            }
        }
    }
}
