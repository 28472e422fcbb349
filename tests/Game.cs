using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The built start in a fresh process, fed a command script, with a saved-data folder of its own.</summary>
sealed class Game
{
    public readonly string Folder = Directory.CreateTempSubdirectory("osgame").FullName;
    public string Output;

    public Game(string profile = null)
    {
        if (profile != null) File.WriteAllText(Path.Combine(Folder, "PlayerPrefs.json"), "{\"playerData\":\"" + profile + "\"}");
    }

    public string Saved => File.ReadAllText(Path.Combine(Folder, "PlayerPrefs.json"));

    /// <summary>Runs the commands, separated by ';', and keeps what the game printed.</summary>
    public Game Run(string commands)
    {
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            StandardOutputEncoding = Encoding.UTF8,
        };
        start.Environment["PERSISTENT_DATA_PATH"] = Folder;
        using (Process process = Process.Start(start))
        {
            process.StandardInput.Write(commands.Replace(";", "\n") + "\n");
            process.StandardInput.Close();
            Output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
        }
        return this;
    }

    /// <summary>What look number n (from 0) showed for the first object whose path ends with path.</summary>
    public string Look(int n, string path)
    {
        Match m = Regex.Match(Output.Split("look at ")[n + 1], "[/ ]" + Regex.Escape(path) + ": (.*)");
        return m.Success ? m.Groups[1].Value : null;
    }

    public int Number(int n, string path) => int.Parse(Look(n, path).Split(' ').Last());

    public int Count(string logged) => Regex.Matches(Output, Regex.Escape(logged)).Count;
}

/// <summary>The bare scene in this process, for the tests that call the game's classes directly.</summary>
static class Bare
{
    static bool built;

    public static void Scene()
    {
        if (built) return;
        built = true;
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Directory.CreateTempSubdirectory("osgame").FullName);
        var canvas = new GameObject("GameCanvas");
        canvas.transform.SetParent(new GameObject("OSGame").transform, false);
        new GameObject("GameWindow").transform.SetParent(canvas.transform, false);
        DataManage.Manage.initForeverTable();
    }

    public static void Wait(float seconds) => Log(() => Player.Execute("wait " + seconds));

    /// <summary>What the action printed.</summary>
    public static string Log(Action action)
    {
        TextWriter console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }
}
