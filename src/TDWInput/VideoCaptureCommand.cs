/*
 * Empty common base of the video capture start and stop commands.
 */
namespace TDWInput
{
    public abstract class VideoCaptureCommand : Command
    {
    }
}
