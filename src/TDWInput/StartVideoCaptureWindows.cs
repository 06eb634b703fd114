/*
 * Builds the ffmpeg arguments for Windows players and editors: an optional DirectShow audio input,
 * then a gdigrab desktop capture of the window-sized region, then the video codec. The default
 * executable is the bare name "ffmpeg", not a full path. The base class appends the overwrite
 * flag, pixel format and output path.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TDWInput
{
    public class StartVideoCaptureWindows : StartVideoCaptureCommand
    {
        /// <summary>The audio device.</summary>
        public string audio_device = "";
        /// <summary>If true, overlay the mouse cursor in the video.</summary>
        public bool draw_mouse;
        /// <summary>The buffer size (in seconds) of the audio. Ignored if `audio` is false.</summary>
        public int audio_buffer_size = 5;

        protected override List<string> GetArgs()
        {
            List<string> argsList = new List<string>();
            if (audio)
            {
                // The buffer option comes before the DirectShow input, so it applies to the audio
                // input only.
                argsList.Add("-audio_buffer_size");
                argsList.Add(audio_buffer_size.ToString());
                argsList.Add("-f");
                argsList.Add("dshow");
                argsList.Add("-i");
                // The device name is quoted so a name with spaces stays a single argument after
                // joining with spaces, for example audio="Mic 1".
                argsList.Add($"audio=\"{audio_device}\"");
                AddAudioCodecArgs(ref argsList);
            }
            argsList.Add("-f");
            argsList.Add("gdigrab");
            argsList.Add("-draw_mouse");
            argsList.Add(draw_mouse ? "1" : "0");
            AddFramerateArgs(ref argsList);
            // The offset and size are gdigrab input options and must come before "-i desktop".
            // They select a window-sized rectangle whose top-left corner is at position.
            argsList.Add("-offset_x");
            argsList.Add(position.x.ToString());
            argsList.Add("-offset_y");
            argsList.Add(position.y.ToString());
            argsList.Add("-video_size");
            argsList.Add($"{Screen.width.ToString()}x{Screen.height.ToString()}");
            argsList.Add("-i");
            argsList.Add("desktop");
            // The codec options follow the desktop input, so they apply to the output.
            AddVideoCodecArgs(ref argsList);

            return argsList;
        }

        protected override bool IsCorrectPlatform()
        {
            return Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor;
        }

        protected override string GetDefaultFfmpegPath()
        {
            return "ffmpeg";
        }
    }
}
