/*
 * Runs the subclass's VR step only while VRManager has an active rig. Otherwise it logs an error
 * unless a subclass overrides LogErrorIfNoRig to return false. The command is marked done in both
 * cases.
 */
using TDW.VR;

namespace TDWInput
{
    public abstract class VrCommand : Command
    {
        protected abstract void DoVR();

        public sealed override void Do()
        {
            if (TDW.Singleton<VRManager>.Instance.activeVRRig == null)
            {
                if (LogErrorIfNoRig())
                {
                    SendLogMessages.LogError($"There's no VR rig in the scene!", this.GetType());
                }
            }
            else
            {
                // DoVR runs synchronously, so anything it starts as a coroutine ends after isDone
                // is already true.
                DoVR();
            }
            isDone = true;
        }
        protected virtual bool LogErrorIfNoRig()
        {
            return true;
        }
    }
}
