/*
 * Checks the program's network loop from the controller's side. PlayerProcess tests run the player
 * as a separate dotnet process and read its output. World tests run it in this process and pump
 * frames between receives, so static state can be read directly after each reply. Every reply ends
 * with a frame holding the frame counter as an int. Quit tests change NetworkManager's statics, so
 * each one restores them in a finally block through ResetQuit.
 */
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using FBOutput;
using Google.FlatBuffers;
using NetMQ;
using TDWInput;
using UnityEngine;
using Xunit;

public class NetworkLoopTests
{
    /// <summary>
    /// The counter is always read from the last frame, so it is found the same way in a one-frame
    /// reply and in a failure reply, where a data frame comes before it.
    /// </summary>
    private static int FrameCount(NetMQMessage reply)
    {
        return reply.Last.ConvertToInt32();
    }

    [Fact]
    public void PlayerRunsCommandListsAndCountsFrames()
    {
        using PlayerProcess player = new PlayerProcess();
        // Two commands in one list still make one frame: the reply holds only the counter frame,
        // and it reads 1.
        NetMQMessage reply = player.Send("[{\"$type\": \"do_nothing\"}, {\"$type\": \"do_nothing\"}]");
        Assert.Equal(1, reply.FrameCount);
        Assert.Equal(1, FrameCount(reply));
        // Once set_network_logging is on, a later list is expected to appear verbatim in the
        // player's output, which the third list's AssertLogged waits for.
        Assert.Equal(2, FrameCount(player.Send("[{\"$type\": \"set_network_logging\", \"value\": true}, {\"$type\": \"do_nothing\"}]")));
        Assert.Equal(3, FrameCount(player.Send("[{\"$type\": \"do_nothing\", \"marker\": 1}]")));
        player.AssertLogged("[{\"$type\": \"do_nothing\", \"marker\": 1}]");
    }

    [Fact]
    public void TruncatedMessageIsAnsweredWithFailedToReceive()
    {
        using PlayerProcess player = new PlayerProcess();
        Assert.Equal(1, FrameCount(player.Send("[{\"$type\": \"do_nothing\"}]")));
        // A cut-off JSON list. The reply gains a leading data frame, but its counter stays at 1,
        // so a failed receive adds no frame and the next valid list reads 2.
        NetMQMessage reply = player.Send("[{\"$type\": \"do_not");
        Assert.Equal(2, reply.FrameCount);
        // FlatBuffers puts a four-character file identifier after the 4-byte root offset, so
        // Substring(4, 4) reads that identifier.
        Assert.Equal("ftre", reply.First.ConvertToString().Substring(4, 4));
        Assert.Equal(1, FrameCount(reply));
        player.AssertLogged("Warning: Failed to receive all of the JSON message");
        Assert.Equal(2, FrameCount(player.Send("[{\"$type\": \"do_nothing\"}]")));
    }

    [Fact]
    public void UnknownCommandIsLoggedAndNothingRuns()
    {
        using World world = new World();
        int steps = 0;
        StepPhysics.onStep += () => steps++;
        // The list fails as a whole. The valid step_physics before the unknown command is expected
        // not to run (steps stays 0), and only the counter frame comes back.
        NetMQMessage reply = world.Send("[{\"$type\": \"step_physics\"}, {\"$type\": \"no_such_command\"}]");
        Assert.Single(reply);
        Assert.Equal(0, steps);
        Assert.Contains("Error: SerializationBinder: Class not found: no_such_command", world.Log);
        Assert.Contains("Error: Newtonsoft.Json.JsonSerializationException", world.Log);
    }

    [Fact]
    public void PhysicsStepsOnlyWhenSimulated()
    {
        using World world = new World();
        // A new body falls under gravity during the frame that runs the list, so its y drops below
        // 0.
        Rigidbody body = new GameObject("body").AddComponent<Rigidbody>();
        world.Send("[{\"$type\": \"do_nothing\"}]");
        float y = body.transform.position.y;
        Assert.True(y < 0);

        // With simulation off, each list still advances the counter by one while the body keeps
        // its height.
        int frame = FrameCount(world.Send("[{\"$type\": \"simulate_physics\", \"value\": false}]"));
        y = body.transform.position.y;
        Assert.Equal(frame + 1, FrameCount(world.Send("[{\"$type\": \"do_nothing\"}]")));
        Assert.Equal(y, body.transform.position.y);

        int steps = 0;
        StepPhysics.onStep += () => steps++;
        // step_physics advances physics once even with simulation off: onStep fires once, and the
        // body drops further.
        world.Send("[{\"$type\": \"step_physics\"}]");
        Assert.Equal(1, steps);
        Assert.True(body.transform.position.y < y);

        world.Send("[{\"$type\": \"simulate_physics\", \"value\": true}]");
        Assert.True(SimulatePhysics.Instance.value);
    }

    [Fact]
    public void GlobalSettingsKeepTheirValue()
    {
        using World world = new World();
        // The defaults before any command: image-pass encoding is on, and pre-signed URLs are on
        // only on Linux.
        Assert.True(SetImgPassEncoding.Instance.value);
        Assert.Equal(SystemInfo.operatingSystemFamily == OperatingSystemFamily.Linux, UsePreSignedUrls.Instance.value);
        world.Send("[{\"$type\": \"set_legacy_shaders\", \"value\": true}, {\"$type\": \"use_pre_signed_urls\", \"value\": false}, " +
                   "{\"$type\": \"set_img_pass_encoding\", \"value\": false}]");
        Assert.True(SetLegacyShaders.Instance.value);
        Assert.False(UsePreSignedUrls.Instance.value);
        Assert.False(SetImgPassEncoding.Instance.value);
        // Set back to the default that the first assertion expects, so a later World in this
        // process doesn't read false.
        world.Send("[{\"$type\": \"set_img_pass_encoding\", \"value\": true}]");
    }

    /// <summary>
    /// A quit ends the program: the quit flag is put back afterwards, so that later tests can run.
    /// </summary>
    private static void ResetQuit()
    {
        // The static hooks are cleared as well, so nothing left on NetworkManager carries over
        // into the next test's World.
        NetworkManager.getOutputData = null;
        NetworkManager.onSend = null;
        typeof(NetworkManager).GetField("quit", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
            .SetValue(null, false);
    }

    [Fact]
    public void QuitSendsTheSignalThenExits()
    {
        using World world = new World();
        try
        {
            // Quit is requested before a list is sent. The reply to that list is expected to hold
            // a QuitSignal as its first frame and the counter as its second.
            NetworkManager.Quit(true);
            world.controller.Send("[{\"$type\": \"do_nothing\"}]");
            // The quit waits for every NetMQ socket of this process, so the controller takes the reply and closes on
            // a thread of its own while the frames run on this one.
            Task<NetMQMessage> reply = Task.Run(() =>
            {
                using (world.controller) return world.controller.Receive();
            });
            Stopwatch watch = Stopwatch.StartNew();
            while (EngineLoop.Frame()) Assert.True(watch.Elapsed.TotalSeconds < 60, "the program didn't quit");
            Assert.Equal(2, reply.Result.FrameCount);
            QuitSignal signal = QuitSignal.GetRootAsQuitSignal(new ByteBuffer(reply.Result.First.ToByteArray()));
            Assert.True(signal.Ok);
            Assert.Empty(Object.FindObjectsOfType<NetworkManager>());
        }
        finally
        {
            ResetQuit();
        }
    }

    [Fact]
    public void ForceQuitExitsAtTheNextFrame()
    {
        using World world = new World();
        try
        {
            // ForceQuit replies to nothing. The controller is closed at once, so the quit's wait
            // on this process's sockets can finish, and the very next Frame reports the end.
            NetworkManager.ForceQuit();
            world.controller.Dispose();
            Assert.False(EngineLoop.Frame());
        }
        finally
        {
            ResetQuit();
        }
    }
}
