/*
 * Tests the video capture commands against a real X display and ffmpeg. Display is an xunit class
 * fixture: it starts Xvfb once for the class and passes its display number to each test instance.
 * Each instance writes into its own temporary folder and deletes that folder on Dispose. Tests
 * send start_video_capture_* commands through a World, read the running ffmpeg process out of
 * VideoCaptureManager by reflection, keep frames going with Record, and then wait with
 * WaitForVideo for a finished mp4. ArgumentLists builds command objects directly and reads their
 * argument lists through the non-public GetArgs method.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using TDW;
using TDWInput;
using UnityEngine;
using Xunit;

/// <summary>
/// An X server of this test run's own (Xvfb, which .ci/run installs) on the first free display.
/// </summary>
public sealed class Display : IDisposable
{
    /// <summary>
    /// Kept so Dispose can signal this exact process and wait for it.
    /// </summary>
    private readonly Process xvfb;
    public readonly int number;

    /// <summary>
    /// libc's kill sends a signal number to a process id.
    /// </summary>
    [DllImport("libc")]
    private static extern int kill(int pid, int signal);

    public Display()
    {
        // -displayfd 1 makes Xvfb pick a free display and write its number to stdout, which is
        // redirected so the number can be read. The 1280x1024 screen fits a 1024x768 capture at
        // offset 8,16.
        xvfb = Process.Start(new ProcessStartInfo("Xvfb", "-screen 0 1280x1024x24 -displayfd 1")
        {
            RedirectStandardOutput = true,
            RedirectStandardError = true
        });
        // Xvfb writes the display number it took once it is ready.
        System.Threading.Tasks.Task<string> line = xvfb.StandardOutput.ReadLineAsync();
        // The fixture fails if no line arrives within 30 seconds or if stdout closes first (a null
        // line).
        Assert.True(line.Wait(TimeSpan.FromSeconds(30)) && line.Result != null, "Xvfb didn't start");
        number = int.Parse(line.Result);
    }

    /// <summary>
    /// SIGTERM, so that Xvfb removes its lock and socket files.
    /// </summary>
    public void Dispose()
    {
        kill(xvfb.Id, 15);
        // Blocks until Xvfb has finished shutting down, so its cleanup is done before the fixture
        // is gone.
        xvfb.WaitForExit();
    }
}

/// <summary>
/// Real captures of the display with ffmpeg (installed by .ci/run), each a second or less.
/// </summary>
public class VideoCaptureTests : IClassFixture<Display>, IDisposable
{
    private readonly int display;
    /// <summary>
    /// Nothing here creates the folder. A successful capture start is expected to create it, which
    /// is why OtherPlatformsAreRefused checks that it is absent after refused starts.
    /// </summary>
    private readonly string dir = Path.Combine(Path.GetTempPath(), "video-" + Guid.NewGuid().ToString("N"), "new");

    public VideoCaptureTests(Display x)
    {
        display = x.number;
    }

    private static Process Ffmpeg
    {
        get
        {
            // Reads the manager's private process field. Tests expect it to be null once a capture
            // is stopped or fails to start.
            return (Process)typeof(VideoCaptureManager).GetField("process", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(Singleton<VideoCaptureManager>.Instance);
        }
    }

    private string Start(string platform, string file, string extra = "")
    {
        // extra is spliced in before the closing brace, so it must begin with a comma. For
        // example, Start("linux", "a.mp4") yields the output path dir/a.mp4, the fixture's
        // display, framerate 30 and audio off.
        return "{\"$type\": \"start_video_capture_" + platform + "\", \"output_path\": \"" + Path.Combine(dir, file) +
               "\", \"display\": " + display + ", \"framerate\": 30, \"audio\": false" + extra + "}";
    }

    /// <summary>
    /// Frames go on while ffmpeg records for the given time.
    /// </summary>
    private static void Record(World world, int milliseconds)
    {
        Stopwatch watch = Stopwatch.StartNew();
        // A do_nothing frame is sent about every 30 ms until the time has passed.
        while (watch.ElapsedMilliseconds < milliseconds)
        {
            world.Send("[{\"$type\": \"do_nothing\"}]");
            Thread.Sleep(30);
        }
    }

    /// <summary>
    /// ffmpeg writes the mp4 index ("moov") last, once it has quit recording.
    /// </summary>
    private void WaitForVideo(string file)
    {
        string path = Path.Combine(dir, file);
        Stopwatch watch = Stopwatch.StartNew();
        // Rereads the whole file each poll and looks for the ASCII bytes of "moov".
        while (!File.Exists(path) || !Encoding.ASCII.GetString(File.ReadAllBytes(path)).Contains("moov"))
        {
            // Gives up with a failure after 20 seconds.
            Assert.True(watch.Elapsed.TotalSeconds < 20, "no video at " + path);
            Thread.Sleep(100);
        }
    }

    private static string Args(StartVideoCaptureCommand command)
    {
        // The list items are joined with single spaces, so quoted parts such as "1:0" must be
        // whole items.
        return string.Join(" ", (List<string>)command.GetType().GetMethod("GetArgs", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(command, null));
    }

    [Fact]
    public void LinuxCaptureWritesAVideo()
    {
        using World world = new World();
        // The position 8,16 becomes the "+8,16" suffix after display and screen ".0". log_args
        // adds the argument line to the log.
        world.Send("[" + Start("linux", "a.mp4", ", \"position\": {\"x\": 8, \"y\": 16}, \"log_args\": true") + "]");
        // With no size, codec or preset given, the command falls back to 1024x768, h264 with qp 1
        // and the ultrafast preset, and -y before -pix_fmt.
        string args = "-video_size 1024x768 -framerate 30 -f x11grab -i :" + display + ".0+8,16 -c:v h264 -qp 1 -preset ultrafast -y -pix_fmt yuv420p \"" +
                      Path.Combine(dir, "a.mp4") + "\"";
        Assert.Equal("/usr/bin/ffmpeg", Ffmpeg.StartInfo.FileName);
        Assert.Equal(args, Ffmpeg.StartInfo.Arguments);
        Assert.Contains("StartVideoCaptureLinux: " + args, world.Log);
        Record(world, 1000);
        // ffmpeg is still recording after a second of frames.
        Assert.False(Ffmpeg.HasExited);

        world.Send("[{\"$type\": \"stop_video_capture\"}]");
        Assert.Null(Ffmpeg);
        WaitForVideo("a.mp4");
    }

    [Fact]
    public void OverwriteAndOverrideArgs()
    {
        using World world = new World();
        world.Send("[" + Start("linux", "b.mp4", ", \"overwrite\": false") + "]");
        // With overwrite false, -y is left out between the preset and -pix_fmt. Without log_args,
        // nothing is logged.
        Assert.EndsWith("-preset ultrafast -pix_fmt yuv420p \"" + Path.Combine(dir, "b.mp4") + "\"", Ffmpeg.StartInfo.Arguments);
        Assert.DoesNotContain("StartVideoCaptureLinux", world.Log);
        Record(world, 300);

        string over = "-f lavfi -i testsrc=size=64x48:rate=30 -y \"" + Path.Combine(dir, "c.mp4") + "\"";
        // override_args replaces the whole argument line, and its inner quotes are escaped for
        // JSON. Starting a second capture ends the first, so b.mp4 gets finished.
        world.Send("[" + Start("linux", "unused.mp4", ", \"override_args\": \"" + over.Replace("\"", "\\\"") + "\", \"log_args\": true") + "]");
        WaitForVideo("b.mp4");
        Assert.Equal(over, Ffmpeg.StartInfo.Arguments);
        Assert.Contains("StartVideoCaptureLinux: " + over, world.Log);
        Record(world, 300);
        world.Send("[{\"$type\": \"stop_video_capture\"}]");
        WaitForVideo("c.mp4");
        // The output_path is ignored when override_args is given.
        Assert.False(File.Exists(Path.Combine(dir, "unused.mp4")));
    }

    [Fact]
    public void MissingFfmpegIsLoggedAndStopDoesNothing()
    {
        using World world = new World();
        world.Send("[" + Start("linux", "d.mp4") + "]");
        Record(world, 300);
        // The failing start and the stop come in one batch. A stop with no process running does
        // nothing.
        world.Send("[" + Start("linux", "e.mp4", ", \"ffmpeg\": \"/no/such/ffmpeg\"") + ", {\"$type\": \"stop_video_capture\"}]");
        Assert.Contains("Error: VideoCaptureManager: An error occurred trying to start process '/no/such/ffmpeg'", world.Log);
        Assert.Null(Ffmpeg);
        // The failed start stopped the running capture first.
        WaitForVideo("d.mp4");
        // The missing ffmpeg never started, so e.mp4 never exists.
        Assert.False(File.Exists(Path.Combine(dir, "e.mp4")));
        Assert.DoesNotContain("Exception", world.Log);
    }

    [Fact]
    public void OtherPlatformsAreRefused()
    {
        using World world = new World();
        world.Send("[" + Start("osx", "f.mp4") + ", " + Start("windows", "g.mp4") + "]");
        // Under the Linux player, the macOS and Windows commands log the current platform and
        // refuse to start.
        Assert.Contains("Error: StartVideoCaptureOsx: Incorrect platform: LinuxPlayer", world.Log);
        Assert.Contains("Error: StartVideoCaptureWindows: Incorrect platform: LinuxPlayer", world.Log);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<VideoCaptureManager>());
        // Refused starts create neither a manager nor the output folder.
        Assert.False(Directory.Exists(dir));
    }

    [Fact]
    public void ArgumentLists()
    {
        // Defaults for macOS are device 1 with audio 0, 60 fps, and a 2048x1536 crop at 0:0, with
        // aac stereo audio.
        Assert.Equal("-f avfoundation -i \"1:0\" -vsync 0 -framerate 60 -filter:v \"crop=2048:1536:0:0\" -c:v h264 -qp 1 -preset ultrafast -c:a aac -ac 2",
                     Args(new StartVideoCaptureOsx()));
        // The size scale 1 keeps 1024x768, and the position scale 3 turns (3, 4) into the crop
        // offset 9:12. With audio off, the input becomes "2:none" and the audio codec is dropped.
        Assert.Equal("-f avfoundation -i \"2:none\" -vsync 0 -framerate 30 -filter:v \"crop=1024:768:9:12\" -c:v mpeg4",
                     Args(new StartVideoCaptureOsx { video_device = 2, audio = false, framerate = 30, size_scale_factor = 1,
                                                     position_scale_factor = 3, position = new Vector2Int(3, 4), video_codec = "mpeg4" }));
        // On Windows, the dshow audio input with its buffer size comes before the gdigrab video
        // input, and draw_mouse true gives -draw_mouse 1.
        Assert.Equal("-audio_buffer_size 5 -f dshow -i audio=\"mic\" -c:a aac -ac 2 -f gdigrab -draw_mouse 1 -framerate 60 -offset_x 3 " +
                     "-offset_y 4 -video_size 1024x768 -i desktop -c:v libx264 -qp 20 -preset fast",
                     Args(new StartVideoCaptureWindows { audio_device = "mic", draw_mouse = true, position = new Vector2Int(3, 4),
                                                         video_codec = "libx264", qp = 20, preset = "fast" }));
        // With audio off, the dshow part is dropped. The offsets default to 0.
        Assert.Equal("-f gdigrab -draw_mouse 0 -framerate 60 -offset_x 0 -offset_y 0 -video_size 1024x768 -i desktop -c:v mpeg4",
                     Args(new StartVideoCaptureWindows { audio = false, video_codec = "mpeg4" }));
        // On Linux, the pulse audio input comes first, and display 1 with screen 2 gives
        // ":1.2+0,0".
        Assert.Equal("-f pulse -i dev -c:a mp3 -ac 2 -video_size 1024x768 -framerate 60 -f x11grab -i :1.2+0,0 -c:v h264 -qp 1 -preset ultrafast",
                     Args(new StartVideoCaptureLinux { audio_device = "dev", audio_codec = "mp3", display = 1, screen = 2 }));
    }

    public void Dispose()
    {
        // Deletes the GUID folder, the parent of dir, with all of its contents. This is skipped
        // when no capture created dir.
        if (Directory.Exists(dir))
        {
            Directory.Delete(Path.GetDirectoryName(dir), true);
        }
    }
}
