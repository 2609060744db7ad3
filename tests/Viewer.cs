/*
 * Test base class that builds the example scene before each test, drives it with command strings
 * passed to Scene.Execute, and decodes the JSON messages the host recorded so tests can query them
 * by command. Root is found once per run, and each instance gets its own temporary persistent
 * folder. Tests run one at a time because they share the current directory and static scene state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the example's scene for a test, from the repo root, and reads what it sent.</summary>
public abstract class Viewer
{
    protected static readonly string Root = FindRoot();
    /// <summary>
    /// A fresh folder name for each test instance, so saved data from one test cannot reach the
    /// next.
    /// </summary>
    protected readonly string Persistent = Path.Combine(Path.GetTempPath(), "viewer-tests-" + Guid.NewGuid().ToString("N"));

    protected Viewer()
    {
        // Set before Scene.Build so relative paths resolve from the repo root.
        Directory.SetCurrentDirectory(Root);
        Debuger.EnableLog = false;
        DebugConsole.IsOpen = false;
        Scene.Build(Root, Persistent);
    }

    protected static void Send(string command, string data = "{}")
    {
        // Both strings go in unescaped, so data must be valid JSON text; Send("Reset") yields
        // {"Command":"Reset","Data":{}}.
        Scene.Execute("Communication ReceiveExternalMethod {\"Command\":\"" + command + "\",\"Data\":" + data + "}");
    }

    /// <summary>Loads the sample machine with the session's InitData command, edited by change.</summary>
    protected static void LoadSample(Func<string, string> change = null)
    {
        string line = SessionLine("InitData");
        Scene.Execute(change == null ? line : change(line));
    }

    /// <summary>The Data of each message sent with the command.</summary>
    protected static Dictionary<string, object>[] Sent(string command)
    {
        // A message whose Data is not a JSON object gives a null entry here.
        return Messages
            .Where(m => (string)m["Command"] == command).Select(m => m["Data"] as Dictionary<string, object>).ToArray();
    }

    protected static string[] Statuses(string command)
    {
        return Sent(command).Select(d => (string)d["status"]).ToArray();
    }

    protected static GameObject Model { get { return MainViewController.Instance.getMainView.machineModel; } }

    protected static string[] Notifications { get { return MainViewController.Instance.NotificationPanel.Notifications.ToArray(); } }

    static string FindRoot()
    {
        string dir = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(dir, "example", "Data")))
            dir = Path.GetDirectoryName(dir);
        return dir;
    }

    /// <summary>
    /// Decoded again on every read, so it reflects all messages sent so far.
    /// </summary>
    static IEnumerable<Dictionary<string, object>> Messages { get { return Host.Sent.Select(m => (Dictionary<string, object>)MiniJSON.Json.Deserialize(m)); } }

    protected static string[] Commands { get { return Messages.Select(m => (string)m["Command"]).ToArray(); } }

    /// <summary>The sample session's line, by its command name.</summary>
    protected static string SessionLine(string command)
    {
        // First throws InvalidOperationException when no session line has that command.
        return File.ReadAllLines(Path.Combine(Root, "example", "session.txt")).First(l => l.Contains("\"Command\":\"" + command + "\""));
    }
}

public class StartTests : Viewer
{
    [Fact]
    public void StartSendsUnityReady()
    {
        // No command is sent first; UnityReady must come from the scene build in the constructor.
        Assert.Contains("UnityReady", Commands);
        Assert.Empty(Host.Exceptions);
    }
}
