using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the example's scene for a test, from the repo root, and reads what it sent.</summary>
public abstract class Viewer
{
    protected static readonly string Root = FindRoot();
    protected readonly string Persistent = Path.Combine(Path.GetTempPath(), "viewer-tests-" + Guid.NewGuid().ToString("N"));

    protected Viewer()
    {
        Directory.SetCurrentDirectory(Root);
        Scene.Build(Root, Persistent);
    }

    static string FindRoot()
    {
        string dir = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(dir, "example", "Data")))
            dir = Path.GetDirectoryName(dir);
        return dir;
    }

    protected static string[] Commands { get { return Host.Sent.Select(m => (string)((System.Collections.Generic.Dictionary<string, object>)MiniJSON.Json.Deserialize(m))["Command"]).ToArray(); } }

    /// <summary>The sample session's line, by its command name.</summary>
    protected static string SessionLine(string command)
    {
        return File.ReadAllLines(Path.Combine(Root, "example", "session.txt")).First(l => l.Contains("\"Command\":\"" + command + "\""));
    }
}

public class StartTests : Viewer
{
    [Fact]
    public void StartSendsUnityReady()
    {
        Assert.Contains("UnityReady", Commands);
        Assert.Empty(Host.Exceptions);
    }
}
