/*
 * Runs the simulation loop on top of Req. Each received frame is JSON-deserialized into a queue of
 * TDWInput commands, and the commands run one after another across Updates. Once the queue is
 * empty, a reply is built by stepping physics, advancing the frame counter and letting
 * getOutputData subscribers append data. Static delegates let other code add output and react to
 * physics steps, data gathering and sends. Truncated JSON produces a FailedToReceive reply instead
 * of a simulated frame.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using FBOutput;
using Google.FlatBuffers;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using NetMQ;
using NVIDIA.Flex;
using TDWInput;
using UnityEngine;
using Timer = System.Timers.Timer;

/// <summary>
/// This class takes the first request, deserializes it, and queues the TDWInput commands.
/// </summary>
public class NetworkManager : Req
{
    /// <summary>
    /// Kept when no -gpuDevice argument is given or it can't be parsed; the result becomes the Flex
    /// CUDA device index.
    /// </summary>
    private const int DEFAULT_DEVICE_INDEX = 0;
    private const string FLAG_DEVICE_INDEX = "-gpuDevice";

    public delegate void OutputDataEvent(ref NetMQMessage data);

    /// <summary>
    /// Subscribers append their own frames to the outgoing message, in subscription order, before
    /// the frame count.
    /// </summary>
    public static OutputDataEvent getOutputData;
    public static System.Action onSimulatePhysics;
    public static System.Action onGotData;
    public static System.Action onSend;
    public static JsonSerializerSettings jsonDeserializationSettings;

    private Queue<TDWInput.Command> commands = new Queue<TDWInput.Command>();
    /// <summary>
    /// Seconds from the first Update after the previous send until the next send, set in OnSend.
    /// </summary>
    public static double dt;

    /// <summary>
    /// Cleared by Resend so the next GetOutput replies with FailedToReceive instead of simulating;
    /// GetOutput then sets it back.
    /// </summary>
    private bool doFrame = true;

    private JsonSerializer serializer;
    private static int frameCount;
    private Stopwatch watch = new Stopwatch();
    private int deviceIndex;
    private static bool quit;

    /// <summary>
    /// Wraps to 0 at int.MaxValue instead of overflowing to a negative count.
    /// </summary>
    public static void IncrementFrame()
    {
        if (frameCount == int.MaxValue)
        {
            frameCount = 0;
        }
        else
        {
            frameCount++;
        }
    }

    /// <summary>
    /// Does not quit at once. The next output gets a QuitSignal appended through getOutputData, and
    /// once that message is sent, onSend sets quit so the following Update calls Application.Quit.
    /// </summary>
    public static void Quit(bool ok)
    {
        getOutputData += (ref NetMQMessage msg) => SendKillSignal(ok, ref msg);
        onSend += () => quit = true;
    }

    /// <summary>
    /// Skips the quit signal; the next Update quits.
    /// </summary>
    public static void ForceQuit()
    {
        quit = true;
    }

    protected override void Start()
    {
        TryToParseArgument(ref deviceIndex, FLAG_DEVICE_INDEX);
        FlexContainer.cudaDeviceIndex = deviceIndex;

        jsonDeserializationSettings = new JsonSerializerSettings();
        jsonDeserializationSettings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
        // Objects mode reads a type name for each object, and SerializationBinder maps those names
        // to command types.
        jsonDeserializationSettings.TypeNameHandling = TypeNameHandling.Objects;
        jsonDeserializationSettings.SerializationBinder = new SerializationBinder();
        serializer = JsonSerializer.Create(jsonDeserializationSettings);
        // Physics is stepped manually in GetOutput, once per normal reply.
        Physics.autoSimulation = false;
        // Queues an empty frame before base.Start launches the network thread, so that thread has
        // a first request to send.
        SendEmptyFrame();

        base.Start();
    }

    protected override void Update()
    {
        // quit is set by onSend, which runs on the network thread after the final message has gone
        // out.
        if(quit)
        {
            Quit();
            return;
        }

        // Stopwatch.Start does nothing while the watch is already running, so dt counts from the
        // first Update after the last reset.
        watch.Start();

        base.Update();
    }

    /// <summary>
    /// Returning true lets Req call GetOutput; while any command is still running it stays false.
    /// </summary>
    protected override bool ReadyToSend()
    {
        return DoNextCommands();
    }

    /// <summary>
    /// Req calls this on its network thread right after a send, so onSend subscribers run off the
    /// main thread.
    /// </summary>
    protected override void OnSend()
    {
        onSend?.Invoke();
        watch.Stop();
        dt = watch.Elapsed.TotalSeconds;
        watch.Reset();
    }

    protected override void GetOutput(ref NetMQMessage output)
    {
        // After a truncated message, reply with the failure payload and the current frame count,
        // without stepping physics or advancing the frame.
        if (!doFrame)
        {
            output.Append(FailedToReceive);
            output.Append(frameCount);

            doFrame = true;
            return;
        }

        if (SimulatePhysics.Instance.value)
        {
            Physics.Simulate(Time.fixedDeltaTime);
            onSimulatePhysics?.Invoke();
        }

        IncrementFrame();
        // Subscribers append first, so the frame count is the last frame of every normal reply.
        getOutputData?.Invoke(ref output);
        onGotData?.Invoke();
        output.Append(frameCount);
    }

    protected override void Unpack(ref NetMQMessage input)
    {
        // Each frame is parsed as a JSON queue of commands that replaces the current one. Its
        // first command is started at once, so DoNextCommands can poll it for completion.
        for (int i = 0; i < input.FrameCount; i++)
        {
            using (MemoryStream ms = new MemoryStream(input[i].Buffer))
            using (StreamReader sr = new StreamReader(ms))
            using (JsonReader reader = new JsonTextReader(sr))
            {
                if (SetNetworkLogging.Instance.value) UnityEngine.Debug.Log(input[i].ConvertToString());

                try
                {
                    commands = serializer.Deserialize<Queue<Command>>(reader);
                }
                catch (JsonSerializationException e)
                {
                    // These two messages are handled as a JSON message cut off in transit and go
                    // to Resend. Any other failure is logged, and the frame's commands are
                    // dropped.
                    if (e.Message.Contains("Unexpected end"))
                    {
                        Resend(input[i]);
                    }
                    else
                    {
                        LogJsonDeserializationError(e, input[i]);
                    }
                }
                catch (JsonReaderException e)
                {
                    if (e.Message.Contains("Unterminated string. Expected delimiter:"))
                    {
                        Resend(input[i]);
                    }
                    else
                    {
                        LogJsonDeserializationError(e, input[i]);
                    }
                }
                catch (System.Exception e)
                {
                    LogJsonDeserializationError(e, input[i]);
                }

                // After a failure the queue was replaced with an empty one, so nothing starts.
                if (commands.Count > 0) commands.Peek().Do();
            }
        }
    }

    private void LogJsonDeserializationError(System.Exception e, NetMQFrame frame)
    {
        // Logs the exception with the raw frame text and empties the queue, so a reply is still
        // produced.
        UnityEngine.Debug.LogError(e + "\n\n" + frame.ConvertToString());
        commands = new Queue<Command>();
    }

    private void Resend(NetMQFrame frame)
    {
        // Sends nothing itself. It empties the queue so ReadyToSend turns true at once, and clears
        // doFrame so the reply carries FailedToReceive.
        UnityEngine.Debug.LogWarning(
            "Failed to receive all of the JSON message from the controller. If you see this message repeat many times in the Player log, please contact the TDW developers. If you see it only occassionally in the Player log, you can ignore it. Most recent frame from the controller:\n\n" +
            frame.ConvertToString());
        commands = new Queue<Command>();
        doFrame = false;
    }

    /// <summary>
    /// Removes each finished command at the front and starts the next one; the loop stops on a
    /// command that is not done. Example: A is done and B is not, so A is removed, B.Do() runs,
    /// B.IsDone() is false, and the method returns false.
    /// </summary>
    private bool DoNextCommands()
    {
        while (commands.Count > 0 && commands.Peek().IsDone())
        {
            commands.Dequeue();
            if (commands.Count > 0) commands.Peek().Do();
        }

        return commands.Count == 0;
    }

    private void Quit()
    {
        UnityEngine.Application.Quit();
    }

    private static void SendKillSignal(bool ok, ref NetMQMessage message)
    {
        // Appends a QuitSignal FlatBuffer carrying ok to the outgoing message.
        FlatBufferBuilder builder = new FlatBufferBuilder(1);
        QuitSignal.FinishQuitSignalBuffer(builder, QuitSignal.CreateQuitSignal(builder, ok));
        message.Append(builder.SizedByteArray());
    }
}
