/*
 * Runs a ZeroMQ request socket on a background thread and hands messages to the main thread
 * through a four-state machine. The thread sends the pending output, waits for a reply and marks
 * it ReadyToUnpack. Update then calls Unpack, polls ReadyToSend each frame, and calls GetOutput to
 * fill the next request. Subclasses implement these four hooks. Ownership of input and output
 * passes between threads along with the locked state. After the first reply, MaxRetries
 * consecutive timeouts rebuild the socket and queue a FailedToReceive message.
 */
using System;
using System.Threading;
using NetMQ;
using NetMQ.Sockets;
using UnityEngine;

public abstract class Req : MonoBehaviour
{
    private enum State
    {
        ReadyToSend,
        ReadyToReceive,
        ReadyToUnpack,
        Processing
    }

    public const int DEFAULT_MAX_RETRIES = 100;
    /// <summary>
    /// Receive timeout per wait, in milliseconds; with 100 retries this means about 100 seconds of
    /// silence before the socket is rebuilt.
    /// </summary>
    public const int DEFAULT_TIMEOUT = 1000;

    private const string FLAG_SUFFIX = "=";
    private const string FLAG_ADDRESS = "-address";
    private const string FLAG_PORT = "-port";
    private const string NETWORK_PREFIX = "tcp://";
    private const string PORT_INFIX = ":";
    private const int DEFAULT_PORT = 1071;
    private const string DEFAULT_ADDRESS = "localhost";

    /// <summary>
    /// Until the first reply arrives, timeouts are not counted, so the client keeps waiting for the
    /// controller.
    /// </summary>
    private bool gotInitialMessage;
    private Thread networkThread;

    private bool stop;

    [SerializeField] private int port = DEFAULT_PORT;
    private string address = DEFAULT_ADDRESS;

    private object threadLock = new object();

    /// <summary>
    /// input holds the received message passed to Unpack; output holds the outgoing message filled
    /// by GetOutput.
    /// </summary>
    private NetMQMessage input = new NetMQMessage();
    private NetMQMessage output = new NetMQMessage();

    /// <summary>
    /// The default is ReadyToSend, so the network thread sends as soon as output has a frame.
    /// </summary>
    private State _state;

    private State state
    {
        get { lock (stateLock) return _state; }
        set { lock (stateLock) _state = value; }
    }

    private object stateLock = new object();

    /// <summary>
    /// Fixed payload appended, followed by a frame count, in place of a normal reply when receiving
    /// or parsing fails.
    /// </summary>
    protected static readonly byte[] FailedToReceive = new byte[]
    {
        0,
        12,
        0,
        0,
        Convert.ToByte('f'),
        Convert.ToByte('t'),
        Convert.ToByte('r'),
        Convert.ToByte('e'),
        4,
        0,
        4,
        0,
        4,
        0,
        0,
        0
    };

    /// <summary>
    /// Read and written only by the network thread.
    /// </summary>
    private int retries;

    private static int maxRetries = DEFAULT_MAX_RETRIES;

    private static object maxRetriesLock = new object();

    /// <summary>
    /// Static and locked so the main thread can change these values while the network thread reads
    /// them.
    /// </summary>
    public static int MaxRetries
    {
        get { lock (maxRetriesLock) return maxRetries; }
        set { lock (maxRetriesLock) maxRetries = value; }
    }

    private static TimeSpan timeout = TimeSpan.FromMilliseconds(DEFAULT_TIMEOUT);

    private static object timeoutLock = new object();

    public static TimeSpan Timeout
    {
        get { lock (timeoutLock) return timeout; }
        set { lock (timeoutLock) timeout = value; }
    }


    protected abstract void Unpack(ref NetMQMessage input);
    protected abstract void GetOutput(ref NetMQMessage output);
    protected abstract bool ReadyToSend();
    protected abstract void OnSend();

    /// <summary>
    /// Checks every argument that starts with flag and takes the text after flag plus "="; later
    /// matches overwrite earlier ones. Example: "-port=1072" with flag "-port":
    /// "-port=".IndexOf("=") is 5, so the substring starts at 6 and gives "1072".
    /// </summary>
    public static void TryToParseArgument(ref string value, string flag)
    {
        foreach (string arg in Environment.GetCommandLineArgs())
        {
            if (!arg.StartsWith(flag)) continue;

            try
            {
                value = arg.Substring((flag + FLAG_SUFFIX).IndexOf(FLAG_SUFFIX) + 1);
            }
            catch (Exception)
            {
                Debug.LogError("Could not parse argument: " + arg);
            }
        }
    }

    /// <summary>
    /// Same prefix rule. Text that int.Parse rejects, or a bare flag with nothing after it, is
    /// logged and leaves value unchanged.
    /// </summary>
    public static void TryToParseArgument(ref int value, string flag)
    {
        foreach (string arg in Environment.GetCommandLineArgs())
        {
            if (!arg.StartsWith(flag)) continue;

            try
            {
                value = int.Parse(arg.Substring((flag + FLAG_SUFFIX).IndexOf(FLAG_SUFFIX) + 1));
            }
            catch (Exception)
            {
                Debug.LogError("Could not parse argument: " + arg);
            }
        }
    }

    protected virtual void Start()
    {
        // Arguments are read before the thread starts, so GetSocket uses the final address and
        // port.
        TryToParseArgument(ref address, FLAG_ADDRESS);
        TryToParseArgument(ref port, FLAG_PORT);
        networkThread = new Thread(NetMQClient);
        networkThread.Start();
    }

    protected virtual void Update()
    {
        // The network thread moves the state to ReadyToUnpack only after input is filled, so
        // Unpack on the main thread sees a complete message.
        if (state == State.ReadyToUnpack)
        {
            // input is cleared after unpacking so the next receive starts empty.
            Unpack(ref input);
            input.Clear();
            this.state = State.Processing;
        }

        // Polled every Update while Processing, so long-running commands can span many frames
        // before GetOutput builds the reply.
        if (state == State.Processing && ReadyToSend())
        {
            GetOutput(ref output);
            this.state = State.ReadyToSend;
        }
    }

    protected void SendEmptyFrame()
    {
        output.AppendEmptyFrame();
    }

    private void NetMQClient()
    {
        AsyncIO.ForceDotNet.Force();

        RequestSocket requestSocket = GetSocket();

        bool shouldStop()
        {
            lock (threadLock)
            {
                return stop;
            }
        }

        // Polls the state without sleeping; stop is read under threadLock on each pass.
        while (!shouldStop())
        {
            if (state == State.ReadyToSend)
            {
                // Nothing has been queued yet, so keep polling.
                if (output.IsEmpty)
                {
                    continue;
                }

                // Cleared right after sending, so GetOutput starts from an empty message.
                requestSocket.SendMultipartMessage(output);
                output.Clear();

                OnSend();

                state = State.ReadyToReceive;
            }
            else if (state == State.ReadyToReceive)
            {
                // Waits up to Timeout; on success the retry count resets and the main thread takes
                // over.
                if (requestSocket.TryReceiveMultipartMessage(Timeout, ref input))
                {
                    if (!gotInitialMessage)
                    {
                        gotInitialMessage = true;
                    }

                    retries = 0;
                    state = State.ReadyToUnpack;
                }
                else if (gotInitialMessage)
                {
                    // At MaxRetries the socket is replaced, and FailedToReceive with frame count 0
                    // becomes the next request.
                    retries++;
                    if (retries >= MaxRetries)
                    {
                        retries = 0;

                        input.Clear();
                        TerminateSocket(requestSocket);
                        requestSocket = GetSocket();
                        output.Clear();
                        output.Append(FailedToReceive);
                        output.Append(0);
                        this.state = State.ReadyToSend;

                    }
                }
            }
        }

        // Reached once stop is set; NetMQConfig.Cleanup releases NetMQ's global resources.
        TerminateSocket(requestSocket);
        NetMQConfig.Cleanup();
    }

    private void OnApplicationQuit()
    {
        lock (threadLock)
        {
            stop = true;
        }

        // Blocks the main thread until the loop sees stop, which can take up to one receive
        // Timeout.
        networkThread.Join();
    }

    private RequestSocket GetSocket()
    {
        RequestSocket requestSocket = new RequestSocket(NETWORK_PREFIX + address + PORT_INFIX + port);
        // Relaxed lets the socket send a new request without a reply to the previous one, and
        // Correlate makes it drop replies that don't match the latest request.
        requestSocket.Options.Correlate = true;
        requestSocket.Options.Relaxed = true;
        return requestSocket;
    }

    private void TerminateSocket(RequestSocket requestSocket)
    {
        requestSocket.Disconnect(NETWORK_PREFIX + address + PORT_INFIX + port);
        requestSocket.Close();
        requestSocket.Dispose();
    }
}
