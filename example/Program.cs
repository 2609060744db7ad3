// The start. It plays the two hosts around the viewer: the engine (Scene builds the scene and the
// frame loop runs it) and the Android app, which sends the UnitySendMessage calls read from standard
// input, one a line, and prints every getUnityMessage that reaches it.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Host.OnSent = message => Console.WriteLine("getUnityMessage " + message);
        Scene.Build(Directory.GetCurrentDirectory(), Path.Combine(Path.GetTempPath(), "viewer-persistent"));
        Console.WriteLine("persistentDataPath " + Application.persistentDataPath);
        string line;
        while ((line = Host.In.ReadLine()) != null)
            Scene.Execute(line);
    }
}
