using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace TDWInput
{
    /// <summary>
    /// The subclass builds the platform input arguments. This class appends the shared output
    /// arguments and starts ffmpeg through VideoCaptureManager.
    /// </summary>
    public abstract class StartVideoCaptureCommand : VideoCaptureCommand
    {
        /// <summary>The absolute path to the output video. This must end with ".mp4".</summary>
        public string output_path;
        /// <summary>The path to the ffmpeg executable. If empty, the default path is used.</summary>
        public string ffmpeg = "";
        /// <summary>If false, will not overwrite the video if it already exists.</summary>
        public bool overwrite = true;
        /// <summary>The video framerate.</summary>
        public int framerate = 60;
        /// <summary>The position of the top-left corner of the cropped region.</summary>
        public Vector2Int position = Vector2Int.zero;
        /// <summary>If true, audio will be encoded into the video.</summary>
        public bool audio = true;
        /// <summary>The audio codec.</summary>
        public string audio_codec = "aac";
        /// <summary>The video codec.</summary>
        public string video_codec = "h264";
        /// <summary>The x264 compression preset. `ultrafast` results in a larger video but is faster to compress than slower presets. This shouldn't impact the performance of the build.</summary>
        public string preset = "ultrafast";
        /// <summary>The quantization parameter. This determines the video's quality. This should be between 0 (high quality) and 50 (low quality).</summary>
        public int qp = 1;
        /// <summary>The pixel format. Can be 'rgb24', etc.</summary>
        public string pixel_format = "yuv420p";
        /// <summary>If true, log the arguments in the player.log file.</summary>
        public bool log_args;
        /// <summary>If this is nonempty, ignore all other arguments and pass this to ffmpeg.
        /// You can use this for extremely fine-tuning the settings of the output video.</summary>
        public string override_args = "";

        protected abstract bool IsCorrectPlatform();
        protected abstract List<string> GetArgs();
        protected abstract string GetDefaultFfmpegPath();

        public sealed override void Do()
        {
            // On the wrong platform the command completes without starting any process.
            if (!IsCorrectPlatform())
            {
                SendLogMessages.LogError($"Incorrect platform: {Application.platform}", GetType());
                isDone = true;
                return;
            }
            // This assigns the field, so a reused command keeps the default path.
            if (ffmpeg == "")
            {
                ffmpeg = GetDefaultFfmpegPath();
            }
            // Creates the output directory so ffmpeg can write the file.
            string directory = Path.GetDirectoryName(output_path);
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
            string args;
            // override_args replaces everything, including -y, the pixel format and the output
            // path.
            if (override_args != "")
            {
                args = override_args;
            }
            else
            {
                List<string> argsList = GetArgs();
                // Overwrite output if it exists.
                if (overwrite)
                {
                    // Output options follow the subclass's inputs. The output path comes last and
                    // is quoted so spaces survive the space join, e.g. `-y -pix_fmt yuv420p
                    // "/tmp/a.mp4"`.
                    argsList.Add("-y");
                }
                argsList.Add("-pix_fmt");
                argsList.Add(pixel_format);
                argsList.Add($"\"{output_path}\"");

                args = string.Join(" ", argsList);
            }
            if (log_args)
            {
                SendLogMessages.Log(args, GetType());
            }
            // isDone means the process was started, not that recording has ended.
            TDW.Singleton<TDW.VideoCaptureManager>.Instance.StartProcess(ffmpeg, args);
            isDone = true;
        }

        protected void AddFramerateArgs(ref List<string> args)
        {
            args.Add("-framerate");
            // For example, 60 gives "-framerate 60".
            args.Add(framerate.ToString());
        }

        protected void AddVideoCodecArgs(ref List<string> args)
        {
            args.Add("-c:v");
            args.Add(video_codec);
            // -qp and -preset are added only for codec names containing "264", such as h264.
            if (video_codec.Contains("264"))
            {
                args.Add("-qp");
                args.Add(qp.ToString());
                args.Add("-preset");
                args.Add(preset);
            }
        }

        protected void AddAudioCodecArgs(ref List<string> args)
        {
            args.Add("-c:a");
            args.Add(audio_codec);
            args.Add("-ac");
            // Audio is always encoded as two channels.
            args.Add("2");
        }
    }
}
