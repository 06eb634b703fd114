using System.Collections.Generic;
using UnityEngine;

namespace TDWInput
{
    public class StartVideoCaptureOsx : StartVideoCaptureCommand
    {
        /// <summary>The index of the video device.</summary>
        public int video_device = 1;
        /// <summary>The index of the audio device. Ignored if `audio` is false.</summary>
        public int audio_device;
        /// <summary>The factor by which to scale the size of the window.</summary>
        public int size_scale_factor = 2;
        /// <summary>The factor by which to scale the position of the window.</summary>
        public int position_scale_factor = 2;

        protected override List<string> GetArgs()
        {
            // See https://trac.ffmpeg.org/wiki/Capture/Desktop
            // See https://github.com/numediart/EyesWeb/blob/master/kernel/ext/video/avFoundation/PlatformSpecific_MAC.m
            List<string> argsList = new List<string>();
            argsList.Add("-f");
            argsList.Add("avfoundation");
            argsList.Add("-i");
            if (audio)
            {
                // The avfoundation input is "video:audio" device indices. Without audio, "none"
                // replaces the audio index, e.g. "1:none".
                argsList.Add($"\"{video_device.ToString()}:{audio_device.ToString()}\"");
            }
            else
            {
                argsList.Add($"\"{video_device.ToString()}:none\"");
            }
            argsList.Add("-vsync");
            // -vsync 0 passes frame timestamps through without duplicating or dropping frames.
            argsList.Add("0");
            AddFramerateArgs(ref argsList);
            argsList.Add("-filter:v");
            // The crop is w:h:x:y, each scaled by its factor. A 800x600 window at (10, 20) with
            // factors of 2 gives crop=1600:1200:20:40.
            argsList.Add($"\"crop={(Screen.width * size_scale_factor).ToString()}:{(Screen.height * size_scale_factor).ToString()}:{(position.x * position_scale_factor).ToString()}:{(position.y * position_scale_factor).ToString()}\"");
            AddVideoCodecArgs(ref argsList);
            if (audio)
            {
                // Audio codec options are added only when an audio input was requested.
                AddAudioCodecArgs(ref argsList);
            }
            return argsList;
        }

        protected override bool IsCorrectPlatform()
        {
            return Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor;
        }

        protected override string GetDefaultFfmpegPath()
        {
            return "/usr/local/bin/ffmpeg";
        }
    }
}
