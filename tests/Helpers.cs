/*
 * Provides the shared test harness. Host drives the engine inside the test process, Server runs
 * the stub Photon server as a child process, and Player runs the example game as another process
 * fed commands on standard input. Server publishes its address through the static Address and the
 * PHOTON_SERVER environment variable, and both Player and the in-process game read it, so a Server
 * has to exist before either of them connects. Each world and each player gets its own data folder
 * under one scratch directory.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The engine in the test process, started over by each test.</summary>
static class Host
{
    /// <summary>
    /// Walks up from the test output directory to the first directory that contains "stubs", and
    /// the stub and example builds are located from there.
    /// </summary>
    public static readonly string Root = FindRoot(AppContext.BaseDirectory);
    /// <summary>
    /// Holds every line the engine prints, such as "audio: ..." and "analytics: ...". Fresh empties
    /// it, and tests also clear it to check only later output.
    /// </summary>
    public static readonly List<string> Log = new List<string>();

    static readonly string Scratch = Path.Combine(Path.GetTempPath(), "bow-match-tests");

    /// <summary>
    /// Subscribes to the engine's output once per process and deletes the scratch folders left by
    /// earlier runs.
    /// </summary>
    static Host()
    {
        Engine.Printed += Log.Add;
        if (Directory.Exists(Scratch)) Directory.Delete(Scratch, true);
    }

    static string FindRoot(string dir) => Directory.Exists(Path.Combine(dir, "stubs")) ? dir : FindRoot(Path.GetDirectoryName(dir));

    /// <summary>
    /// The "N" format gives a GUID of 32 hex digits without dashes, so every call creates a new
    /// empty folder.
    /// </summary>
    public static string NewDir() => Directory.CreateDirectory(Path.Combine(Scratch, Guid.NewGuid().ToString("N"))).FullName;

    /// <summary>A new world with its own data folder; with menu, the start's main menu.</summary>
    public static void Fresh(bool menu = true)
    {
        // Disconnects first so that no session from the previous test leaks into the reset world.
        PhotonNetwork.Disconnect();
        Engine.Reset();
        Log.Clear();
        // A new data folder per world means no save from an earlier test is loaded. The sign-in
        // user is cleared, so the default name is used unless a test sets one.
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", NewDir());
        Environment.SetEnvironmentVariable("GAME_SIGNIN_USER", null);
        // With menu false nothing is started, and the parts tests then build their own objects on
        // an empty world.
        if (menu) Program.Start();
        Frames(2);
    }

    /// <summary>The same program started again on the same data.</summary>
    public static void Restart()
    {
        // Keeps GAME_DATA_DIR, so the restarted program loads what the previous run saved.
        Engine.Reset();
        Program.Start();
        Frames(2);
    }

    public static void Do(params string[] commands)
    {
        foreach (var c in commands) Program.Run(c);
    }

    public static void Frames(int n)
    {
        for (int i = 0; i < n; i++) Engine.Frame();
    }

    /// <summary>
    /// GameObject.Find returns null for an absent name, so Get and Text then throw instead of
    /// returning a default.
    /// </summary>
    public static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();
    public static string Text(string name) => Get<Text>(name).text;
    public static bool Shown(string name) => GameObject.Find(name) != null;

    /// <summary>Picks a region and waits for the room list.</summary>
    public static void Lobby()
    {
        Do("click btnPlay", "click regionEU");
        Until(() => Shown("serverListPanel"), "the room list");
    }

    /// <summary>
    /// Matches the exact list text "label: " plus the room label, for example "label: (1/12)arena".
    /// </summary>
    public static bool Listed(string room) => Engine.Texts().Contains("label: " + room);
    /// <summary>
    /// Requires the playersList object as well as the "game" level name.
    /// </summary>
    public static bool InGame => Application.loadedLevelName == "game" && Shown("playersList");

    /// <summary>Runs frames in real time until done, as the start's wait does.</summary>
    public static void Until(Func<bool> done, string what)
    {
        // Allows 20 seconds of wall-clock time. On timeout the assertion message carries the last
        // 20 log lines.
        var until = DateTime.Now.AddSeconds(20);
        while (!done())
        {
            Assert.True(DateTime.Now < until, "never: " + what + "\n" + string.Join("\n", Log.TakeLast(20)));
            Engine.Frame();
            // The short sleep gives the server and player processes time to answer between frames.
            Thread.Sleep(5);
        }
    }
}

/// <summary>The Photon server stand-in, on a free loopback port that the players are pointed at.</summary>
sealed class Server : IDisposable
{
    public static string Address;
    readonly Process process;

    public Server()
    {
        // Port 0 makes the operating system pick a free loopback port, which is read and then
        // released so the server process can bind it.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        var start = new ProcessStartInfo("dotnet", Path.Combine(Host.Root, "stubs/PhotonServer/bin/Debug/net10.0/PhotonServer.dll"))
            { RedirectStandardOutput = true };
        start.Environment["PHOTON_PORT"] = port.ToString();
        process = Process.Start(start);
        // Blocks until the server prints its first output line, and only after that is the address
        // published.
        process.StandardOutput.ReadLine();
        Address = "localhost:" + port;
        Environment.SetEnvironmentVariable("PHOTON_SERVER", Address);
    }

    public void Dispose()
    {
        // Disconnects the in-process client before killing the server process.
        PhotonNetwork.Disconnect();
        process.Kill();
    }
}

/// <summary>A second player: the start as its own process, driven by typed input.</summary>
sealed class Player : IDisposable
{
    readonly Process process;
    /// <summary>
    /// The output handler runs on another thread, and this queue hands its lines to Expect. seen
    /// keeps the consumed lines for failure messages.
    /// </summary>
    readonly BlockingCollection<string> lines = new BlockingCollection<string>();
    readonly List<string> seen = new List<string>();

    public Player(string signIn = null)
    {
        var start = new ProcessStartInfo("dotnet", Path.Combine(Host.Root, "example/bin/Debug/net10.0/Example.dll"))
            { RedirectStandardInput = true, RedirectStandardOutput = true };
        start.Environment["GAME_DATA_DIR"] = Host.NewDir();
        start.Environment["PHOTON_SERVER"] = Server.Address;
        start.Environment["GAME_SIGNIN_USER"] = signIn;
        process = Process.Start(start);
        process.OutputDataReceived += (s, e) => { if (e.Data != null) lines.Add(e.Data); };
        process.BeginOutputReadLine();
    }

    public Player Lobby() => Send("click btnPlay", "click regionEU", "wait update..").Await("update..");

    public Player Create(string room) => Send("type roomNameInput " + room, "click btnCreate", "wait Players in " + room).Await("Players in " + room);

    /// <summary>
    /// Waits for the player's "seen: " echo of the text.
    /// </summary>
    public Player Await(string text)
    {
        Expect("seen: " + text);
        return this;
    }

    public Player Send(params string[] commands)
    {
        foreach (var c in commands) process.StandardInput.WriteLine(c);
        return this;
    }

    /// <summary>Reads the player's output up to a line that contains the text.</summary>
    public string Expect(string text, int seconds = 30)
    {
        var until = DateTime.Now.AddSeconds(seconds);
        // Each wait uses the remaining time, clamped at 0, so TryTake returns false once the
        // deadline passes. Lines read before a match are consumed, so a later Expect cannot find
        // them again.
        while (lines.TryTake(out string line, Math.Max(0, (int)(until - DateTime.Now).TotalMilliseconds)))
        {
            seen.Add(line);
            if (line.Contains(text)) return line;
        }
        // Assert.Fail throws, so the return after it is only there to satisfy the compiler.
        Assert.Fail("the player never printed: " + text + "\n" + string.Join("\n", seen.TakeLast(25)));
        return null;
    }

    public void Dispose()
    {
        try
        {
            // Asks the player to quit and kills it if it has not exited within 5 seconds. The
            // exceptions from an already exited process or a closed input are ignored.
            process.StandardInput.WriteLine("quit");
            if (!process.WaitForExit(5000)) process.Kill();
        }
        catch (Exception e) when (e is InvalidOperationException || e is IOException) { }
    }
}
