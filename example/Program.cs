// The host's entry point: loads PlayerPrefs, registers the scenes, starts at Preloader (or the scene
// named by the first argument), runs typed commands from standard input, saves PlayerPrefs at quit.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        string prefs = Environment.GetEnvironmentVariable("XMAS_PREFS");
        if (string.IsNullOrEmpty(prefs))
            prefs = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".xmas-puzzle", "prefs.txt");
        Engine.LoadPrefs(prefs);
        Scenes.RegisterAll();
        var host = new Host(Console.Out);
        bool echo = Console.IsInputRedirected;
        Engine.LoadScene(args.Length > 0 ? args[0] : "Preloader");
        string line;
        while (!host.Done && (line = Console.ReadLine()) != null)
        {
            if (echo && line.Trim().Length > 0) Console.WriteLine("> " + line.Trim());
            host.Execute(line);
        }
        if (!Engine.QuitRequested) Engine.Quit();
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(prefs)));
        Engine.SavePrefs(prefs);
        return 0;
    }
}
