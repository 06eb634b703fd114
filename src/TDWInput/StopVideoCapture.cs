/*
 * Stops the running capture process through VideoCaptureManager and finishes at once.
 */
namespace TDWInput
{
    public class StopVideoCapture : VideoCaptureCommand
    {
        public override void Do()
        {
            TDW.Singleton<TDW.VideoCaptureManager>.Instance.StopProcess();
            isDone = true;
        }
    }
}
