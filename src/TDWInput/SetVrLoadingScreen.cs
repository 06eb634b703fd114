/*
 * Shows or hides the rig's loading screen. While it is shown, the head camera renders only the UI
 * mask; when hidden, it renders every layer again.
 */
using TDW.VR;

namespace TDWInput
{
    public class SetVrLoadingScreen : VrCommand
    {
        /// <summary>
        /// -1 has all bits set, so the camera culls no layer.
        /// </summary>
        private const int CULLING_MASK_EVERYTHING = -1;
        private const int CULLING_MASK_UI = 32;

        public bool show;

        protected override void DoVR()
        {
            TDW.Singleton<VRManager>.Instance.activeVRRig.loadingScreen.gameObject.SetActive(show);
            TDW.Singleton<VRManager>.Instance.activeVRRig.headCamera.cullingMask = show ? CULLING_MASK_UI : CULLING_MASK_EVERYTHING;
        }
    }
}
