using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Starts a scene as the host does, with the game's static state as a new run has it, and drives
/// it with the host's typed commands.
/// </summary>
static class Game
{
    static bool _registered;
    public static readonly StringWriter Out = new StringWriter();
    public static readonly Host Cmd = new Host(Out);

    public static void Start(string scene, bool keepPrefs = false)
    {
        if (!_registered)
        {
            Scenes.RegisterAll();
            _registered = true;
        }
        Engine.Reset();
        Engine.Echo = false;
        FB.Reset();
        TapjoyPlugin.TapPoints = 0;
        if (!keepPrefs)
            PlayerPrefs.DeleteAll();
        Globals.LevelsStateLoaded = Globals.LevelLoading = Globals.AdMobShowed = false;
        Globals.LevelsPage = Globals.CurrentLevel = 1;
        Globals.AdMobC = null;
        Globals.FacebookC = null;
        Globals.FlurryC = null;
        Globals.MusicManager = null;
        Globals.SoundM = null;
        Globals.Pause = Globals.FinishOpened = Globals.DisableGamePlay = Globals.IsSantaOnShelf = false;
        Globals.CountStarFB = Globals.BonusCounter = 0;
        Settings.HintsCount = 10;
        Settings.Episode2 = Settings.Episode3 = Settings.DoubleBonus = Settings.OpenLevels = false;
        Settings.Premium = Settings.NoAds = Settings.SfxMute = Settings.MusicMute = false;
        Engine.LoadScene(scene);
    }

    /// <summary>A level, entered from the main menu as a player does (the menu loads the saved progress).</summary>
    public static void StartLevel(int level)
    {
        Start("MainMenu");
        Do("wait 0.1", "load Level_" + level.ToString("000"), "wait 0.1");
    }

    public static void Do(params string[] commands)
    {
        foreach (string command in commands)
            Cmd.Execute(command);
    }

    public static GameObject Find(string name) { return Host.Find(name, false); }

    public static T Get<T>(string name) where T : Component { return Find(name).GetComponent<T>(); }

    public static string Text(string name) { return Get<tk2dTextMesh>(name).CommittedText; }

    public static string Sprite(string name) { return Get<tk2dSprite>(name).GetCurrentSpriteDef().name; }

    public static bool Logged(string line) { return Engine.Log.Any(l => l.Contains(line)); }
}
