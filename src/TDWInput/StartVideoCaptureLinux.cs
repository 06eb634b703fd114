/*
 * Builds the ffmpeg arguments for Linux players and editors: PulseAudio input when audio is on,
 * then an X11 screen grab, then the video codec. The default executable is /usr/bin/ffmpeg. The
 * base class appends the overwrite flag, pixel format and output path after these arguments.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TDWInput
{
    public class StartVideoCaptureLinux : StartVideoCaptureCommand
    {
        /// <summary>The name of the audio device. Ignored if `audio` is false.</summary>
        public string audio_device = "alsa_output.pci-0000_00_1f.3.analog-stereo.monitor";
        /// <summary>The display number.</summary>
        public int display;
        /// <summary>The screen number.</summary>
        public int screen;

        protected override List<string> GetArgs()
        {
            List<string> argsList = new List<string>();
            // The audio input and its codec options come before the video input, so ffmpeg reads
            // the audio as a separate first input.
            if (audio)
            {
                argsList.Add("-f");
                argsList.Add("pulse");
                argsList.Add("-i");
                argsList.Add(audio_device);
                AddAudioCodecArgs(ref argsList);
            }
            argsList.Add("-video_size");
            // The capture size is the current window resolution, for example "1920x1080".
            argsList.Add($"{Screen.width.ToString()}x{Screen.height.ToString()}");
            AddFramerateArgs(ref argsList);
            argsList.Add("-f");
            argsList.Add("x11grab");
            argsList.Add("-i");
            // With display 0, screen 0 and position (100, 50), this gives ":0.0+100,50".
            argsList.Add($":{display.ToString()}.{screen.ToString()}+{position.x.ToString()},{position.y.ToString()}");
            // The codec options follow the last input, so they apply to the output.
            AddVideoCodecArgs(ref argsList);

            return argsList;
        }

        protected override bool IsCorrectPlatform()
        {
            return Application.platform == RuntimePlatform.LinuxPlayer || Application.platform == RuntimePlatform.LinuxEditor;
        }

        protected override string GetDefaultFfmpegPath()
        {
            return "/usr/bin/ffmpeg";
        }
    }
}
