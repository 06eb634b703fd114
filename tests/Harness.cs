using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using NetMQ;
using NetMQ.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the controller's part: a ZeroMQ REP socket bound on 127.0.0.1.
/// </summary>
public sealed class Controller : IDisposable
{
    private readonly ResponseSocket socket = new ResponseSocket();
    public readonly int port;

    public Controller()
    {
        socket.Options.Linger = TimeSpan.Zero;
        port = socket.BindRandomPort("tcp://127.0.0.1");
    }

    /// <summary>
    /// Receives one message, calling pump between tries; fails after 60 s.
    /// </summary>
    public NetMQMessage Receive(Action pump = null)
    {
        NetMQMessage msg = null;
        Stopwatch watch = Stopwatch.StartNew();
        while (!socket.TryReceiveMultipartMessage(TimeSpan.FromMilliseconds(pump == null ? 100 : 1), ref msg))
        {
            Assert.True(watch.Elapsed.TotalSeconds < 60, "no message from the program");
            pump?.Invoke();
        }
        return msg;
    }

    public void Send(string json)
    {
        socket.SendFrame(json);
    }

    public void Dispose()
    {
        socket.Dispose();
    }
}

/// <summary>
/// The program in this process: the player's startup objects, frames run by the test, the log captured.
/// </summary>
public sealed class World : IDisposable
{
    public readonly Controller controller = new Controller();
    private readonly StringWriter log = new StringWriter();
    private readonly TextWriter console = Console.Out;

    /// <summary>
    /// The first command list, if given, is sent here, so that a World whose start fails is shut down.
    /// </summary>
    public World(string commands = null)
    {
        Console.SetOut(TextWriter.Synchronized(log));
        // A new program: the scene queue that the last one left is empty again.
        ((System.Collections.Generic.Queue<string>)typeof(TDW.TDWScenesManager).GetField("loadedScenes",
            BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
        Program.Boot();
        // The serialized port of the startup scene's NetworkManager points at this test's controller.
        typeof(Req).GetField("port", BindingFlags.NonPublic | BindingFlags.Instance)
            .SetValue(UnityEngine.Object.FindObjectsOfType<NetworkManager>().Single(), controller.port);
        try
        {
            Assert.Equal(0, controller.Receive(() => EngineLoop.Frame()).First.BufferSize);
            if (commands != null) Send(commands);
        }
        catch
        {
            // The program's network thread would otherwise outlive the test run.
            Dispose();
            throw;
        }
    }

    public string Log { get { return log.ToString(); } }

    /// <summary>
    /// Sends a command list and returns the reply; without one, the log goes to the test's output.
    /// </summary>
    public NetMQMessage Send(string json)
    {
        controller.Send(json);
        try
        {
            return controller.Receive(() => EngineLoop.Frame());
        }
        catch
        {
            console.WriteLine(Log);
            throw;
        }
    }

    /// <summary>
    /// The controller's socket goes first: it shares this process's NetMQ context, whose cleanup at the
    /// program's quit waits for every socket.
    /// </summary>
    public void Dispose()
    {
        controller.Dispose();
        EngineLoop.Shutdown();
        Console.SetOut(console);
    }
}

/// <summary>
/// The player started as its own process, as a user starts it, with its log read from its output.
/// </summary>
public sealed class PlayerProcess : IDisposable
{
    public readonly Controller controller = new Controller();
    private readonly Process process;
    private readonly StringBuilder log = new StringBuilder();

    public PlayerProcess()
    {
        ProcessStartInfo info = new ProcessStartInfo("dotnet")
        {
            WorkingDirectory = AppContext.BaseDirectory,
            RedirectStandardOutput = true,
            UseShellExecute = false
        };
        info.ArgumentList.Add("Player.dll");
        info.ArgumentList.Add("-port=" + controller.port);
        info.ArgumentList.Add("-address=127.0.0.1");
        try
        {
            process = Process.Start(info);
            process.OutputDataReceived += (sender, e) =>
            {
                lock (log) log.AppendLine(e.Data);
            };
            process.BeginOutputReadLine();
            Assert.Equal(0, controller.Receive().First.BufferSize);
        }
        catch
        {
            // A controller socket left open would block the quit of every later in-process program.
            Dispose();
            throw;
        }
    }

    public string Log
    {
        get { lock (log) return log.ToString(); }
    }

    /// <summary>
    /// The output is read on another thread and may come after the reply: waits up to 30 s for the text.
    /// </summary>
    public void AssertLogged(string text)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!Log.Contains(text))
        {
            Assert.True(watch.Elapsed.TotalSeconds < 30, "not in the player's log: " + text + "\n" + Log);
            Thread.Sleep(10);
        }
    }

    public NetMQMessage Send(string json)
    {
        controller.Send(json);
        return controller.Receive();
    }

    public void Dispose()
    {
        if (process != null)
        {
            process.Kill();
            process.WaitForExit();
        }
        controller.Dispose();
    }
}
