// Drives the scene built by start/ the way a player does: typed commands through Host, and what
// `show` prints. Tests run one at a time (the engine's world is static) and boot a fresh world,
// with a fresh save folder that holds only the choice of Chinese, before each.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play : IDisposable
{
    protected readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "ski-tests-" + Guid.NewGuid().ToString("N"));

    protected Play()
    {
        Directory.CreateDirectory(SaveFolder);
        File.WriteAllText(Path.Combine(SaveFolder, "PlayerPrefs.json"), "{\"ints\": {}, \"floats\": {}, \"strings\": {\"LanguagePreference\": \"zh_android\"}}");
        Host.Boot(SaveFolder, 1);
    }

    /// <summary>Quits (saving as the player does) and starts the game again on the same save.</summary>
    protected void Relaunch()
    {
        PlayerPrefs.Save();
        Host.Boot(SaveFolder, 1);
    }

    /// <summary>From the first launch's title with the login reward on top: closes the reward
    /// unclaimed, leaving the title.</summary>
    protected string Title()
    {
        return Do("click qiandao/close");
    }

    /// <summary>From the first launch: the title, Play, and the skier on the slope.</summary>
    protected string StartRun()
    {
        Title();
        return Do("click PlayButton", "wait 4");
    }

    /// <summary>Runs the commands, failing on one the host refuses or on a script exception.</summary>
    protected string Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            string output = Host.Execute(command);
            Assert.True(command == "show" || output.Length == 0, command + ": " + output);
            Assert.True(PlayerLoop.Errors.Count == 0, command + ": " + string.Join("\n", PlayerLoop.Errors));
        }
        return Host.Show();
    }

    public void Dispose()
    {
        if (Directory.Exists(SaveFolder))
            Directory.Delete(SaveFolder, true);
    }
}
