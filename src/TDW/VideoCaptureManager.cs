using System.Diagnostics;
using TDWInput;
///<summary>
///TDW Wrapper for FFmpeg Process Management
/// 
///Handles starting and cleanup of FFmpeg processes for video capture.
///Ensures proper FFmpeg initialization with full command string and provides
///mechanisms for graceful process termination.
///</summary>

namespace TDW
{
    public class VideoCaptureManager : Singleton<VideoCaptureManager>
    {
        #region Process lifecycle methods
        private const byte Q = 113;   //Plain old 'q' to exit FFMPEG recording
        private Process process;

        /// <summary>Start the ffmpeg process.</summary>
        /// <param name="ffmpeg">Absolute filepath to ffmpeg executable.</param>
        /// <param name="args">Arguments to pass to ffmpeg process.</param>
        public void StartProcess(string ffmpeg, string args)
        {
            // Any running recording is stopped first, so at most one ffmpeg process is tracked.
            StopProcess();
            process = new Process();
            process.StartInfo.FileName = ffmpeg;
            process.StartInfo.Arguments = args;
            process.StartInfo.UseShellExecute = false;
            // Standard input is redirected so StopProcess can send the quit key.
            process.StartInfo.RedirectStandardInput = true;
            process.StartInfo.CreateNoWindow = true;
            process.EnableRaisingEvents = false;

            try
            {
                // If Start returns false, the failure is only logged and the Process object is
                // kept.
                if(!process.Start())
                    SendLogMessages.LogError("Failed to start ffmpeg process: " + ffmpeg + " " + args, GetType());
            }
            catch (System.ComponentModel.Win32Exception e)
            {
                SendLogMessages.LogError(e.Message, GetType());
                // Clearing the field makes a later StopProcess a no-op.
                process = null;
            }
        }

        /// <summary>Request ffmpeg close and write the video file.</summary>
        public void StopProcess()
        {
            if (process == null)
                return;
            
            if (!process.HasExited)
            {
                process.StandardInput.BaseStream.WriteByte(Q);
                process.StandardInput.BaseStream.Flush();
            }
            // Close releases the handle without waiting. ffmpeg finishes writing the file on
            // its own.
            process.Close();
            process = null;
        }

        /// <summary>
        /// OnDestroy and OnApplicationQuit may both run; the second call does nothing because
        /// process is null.
        /// </summary>
        void OnDestroy()
        {
            StopProcess();
        }

        void OnApplicationQuit()
        {
            StopProcess();
        }

        #endregion
    }
}
