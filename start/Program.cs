// The start: does the host's part of Unity's player for this game. It loads the saved PlayerPrefs
// from the data folder, builds the scene (Scene.cs), runs frames and reads typed commands on
// standard input, one a line (see Host.cs and README.md). After each command it prints what the game
// logged (`log:`) and any script's exception (`error:`), and the game goes on, as in Unity.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        string dataPath = args.Length > 0 ? args[0] : Path.Combine(Environment.CurrentDirectory, "save");
        Host.Boot(dataPath, Environment.TickCount);
        Console.WriteLine("Saved data: " + dataPath + ". Commands: click <path>, press <path>, release <path>, tap, untap, key <KeyCode>, wait <seconds>, background, foreground, show, quit.");
        PrintLog();
        string line;
        while (!PlayerLoop.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (line.Trim() == "quit")
                break;
            string output = Host.Execute(line);
            if (output.Length > 0)
                Console.WriteLine(output);
            PrintLog();
        }
        // A player saves its PlayerPrefs when the application quits.
        PlayerPrefs.Save();
        return 0;
    }

    /// <summary>What the game logged (as a player writes its log) and the scripts' exceptions,
    /// since the last command.</summary>
    private static void PrintLog()
    {
        foreach (string line in PlayerLoop.Log)
            Console.WriteLine("log: " + line);
        PlayerLoop.Log.Clear();
        foreach (Exception e in PlayerLoop.Errors)
            Console.WriteLine("error: " + e);
        PlayerLoop.Errors.Clear();
    }
}
