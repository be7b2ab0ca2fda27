// The host's command interpreter: typed commands drive the engine as a player would (60 frames a
// second of game time), and show prints what the screen holds.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Runs one typed command at a time against the engine, advancing game time only in whole frames of
/// Frame seconds; Done tells the caller's read loop to stop.
/// </summary>
public class Host
{
    /// <summary>
    /// One frame at 60 per second: a click takes two frames, a drag twelve and a key one.
    /// </summary>
    public const float Frame = 1f / 60f;
    /// <summary>
    /// Printed as the usage text when a command lacks an argument or a number fails to parse, and
    /// after an unknown command.
    /// </summary>
    public const string Commands = "wait SECONDS | click NAME | click X Y | drag NAME DY | key KEYCODE | "
        + "message NAME METHOD [VALUE] | load SCENE | friend NAME | score NAME POINTS | show [FILTER] | quit";
    /// <summary>
    /// Parsing and formatting with the invariant culture keeps "0.5" meaning one half whatever the
    /// machine's locale.
    /// </summary>
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    readonly TextWriter _out;

    /// <summary>Set by quit, or when the game asked the application to quit.</summary>
    public bool Done { get; private set; }

    public Host(TextWriter output) { _out = output; }

    /// <summary>
    /// Splitting on spaces and tabs with empty entries removed means extra blanks never make empty
    /// arguments. A missing argument surfaces as IndexOutOfRangeException and a bad number as
    /// FormatException, and both are answered with the usage text. Any other exception is printed
    /// with its type and message, and the host carries on with the next line.
    /// </summary>
    public void Execute(string line)
    {
        var w = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines whose first word starts with # do nothing.
        if (w.Length == 0 || w[0].StartsWith("#")) return;
        try { Run(w); }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException) { Say("usage: " + Commands); }
        catch (Exception e) { Say("ERROR: " + e.GetType().Name + ": " + e.Message); }
        // This is checked after every command, failed ones too, so a quit that the game asks for
        // during a wait still ends the session.
        if (Engine.QuitRequested) Done = true;
    }

    void Run(string[] w)
    {
        // The arguments are rejoined with single spaces, so a name typed with runs of blanks loses
        // them.
        string rest = string.Join(" ", w.Skip(1));
        switch (w[0].ToLowerInvariant())
        {
            case "wait":
                Engine.Run(Num(w[1]));
                break;
            case "click":
                // Exactly two numeric arguments mean a pixel. Anything else, such as "click Ball
                // 5", whose first argument is not a number, is looked up as an object or GUI name.
                if (w.Length == 3 && float.TryParse(w[1], NumberStyles.Float, Inv, out float x)
                    && float.TryParse(w[2], NumberStyles.Float, Inv, out float y))
                    Click(new Vector3(x, y, 0));
                else
                    ClickName(rest);
                break;
            case "drag":
                // Everything between the command and the last word is the name, and the last word
                // is the distance in pixels. "drag Request Slider 40" therefore drags the object
                // named "Request Slider" 40 pixels up from its screen point.
                var d = Find(string.Join(" ", w.Skip(1).Take(w.Length - 2)), true);
                if (d == null) { Say("no active object " + w[1]); break; }
                Drag(Engine.WorldToScreen(d.transform.position), Num(w[w.Length - 1]));
                break;
            case "key":
                // The enum name is matched without regard to case, e.g. "escape". An unknown name
                // throws ArgumentException, which is printed as an error rather than as the usage.
                // One frame is run so the game sees the press.
                Engine.KeyDown((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true));
                Engine.RunFrame(Frame);
                break;
            case "message":
                // Unlike click and drag, this also finds inactive objects. With no value, the
                // method is called without an argument. A value that parses as an integer is sent
                // as an int; otherwise every remaining word is sent as one string.
                var g = Find(w[1], false);
                if (g == null) Say("no object " + w[1]);
                else if (w.Length < 4) g.SendMessage(w[2]);
                else if (int.TryParse(w[3], NumberStyles.Integer, Inv, out int v)) g.SendMessage(w[2], v);
                else g.SendMessage(w[2], string.Join(" ", w.Skip(3)));
                break;
            case "load":
                if (!Engine.HasScene(w[1])) { Say("no scene " + w[1]); break; }
                // As choosing it in the game would: a level sets the current level and its page, a levels
                // page sets the page.
                if (w[1].StartsWith("Level_") && int.TryParse(w[1].Substring(6), out int n))
                {
                    Globals.CurrentLevel = n;
                    Globals.LevelsPage = (n - 1) / Globals.LevelsPerPage + 1;
                }
                else if (w[1].StartsWith("LevelsMenuR") && int.TryParse(w[1].Substring(11), out int page))
                    Globals.LevelsPage = page;
                Engine.LoadScene(w[1]);
                break;
            case "friend":
                // The whole rest of the line is the friend's name, and the returned id is the one
                // the star request is sent under.
                string id = FB.AddFriend(rest);
                FB.FriendRequestsStar(id);
                Say("friend " + rest + " (id " + id + ") sends a star request");
                break;
            case "score":
                // As with drag, the last word is the number and the words before it are the name:
                // "score Ann 1200" posts 1200 for Ann. An empty name is turned into
                // FormatException so that the usage is printed.
                string name = string.Join(" ", w.Skip(1).Take(w.Length - 2));
                int points = int.Parse(w[w.Length - 1], Inv);
                if (name.Length == 0) throw new FormatException();
                string friendId = FB.AddFriend(name);
                FB.FriendPostsScore(friendId, points);
                Say("friend " + name + " (id " + friendId + ") has posted a score of " + points);
                break;
            case "show":
                Show(w.Length > 1 ? rest : null);
                break;
            case "quit":
                Engine.Quit();
                Done = true;
                break;
            default:
                Say("unknown command " + w[0] + "; commands: " + Commands);
                break;
        }
    }

    /// <summary>
    /// Null prints as "", and newlines become \n so each object stays on one output line.
    /// </summary>
    static string Quote(string s) { return "\"" + (s ?? "").Replace("\n", "\\n") + "\""; }

    static float Num(string s) { return float.Parse(s, NumberStyles.Float, Inv); }

    void Say(string s) { _out.WriteLine(s); }

    /// <summary>Press at a pixel (origin bottom left) for one frame, release the next frame.</summary>
    public static void Click(Vector3 px)
    {
        // Press and release fall in different frames, each followed by one frame of game time.
        Engine.MouseDown(px);
        Engine.RunFrame(Frame);
        Engine.MouseUp(px);
        Engine.RunFrame(Frame);
    }

    /// <summary>Press, move DY pixels up over ten frames, release.</summary>
    public static void Drag(Vector3 px, float dy)
    {
        Engine.MouseDown(px);
        Engine.RunFrame(Frame);
        // The pointer moves in ten equal steps, one per frame. With dy 50 it passes 5, 10, ... up
        // to 50 pixels above the start, and the release comes at that last point.
        for (int i = 1; i <= 10; i++)
        {
            Engine.MouseMove(px + new Vector3(0, dy * i / 10f, 0));
            Engine.RunFrame(Frame);
        }
        Engine.MouseUp(px + new Vector3(0, dy, 0));
        Engine.RunFrame(Frame);
    }

    /// <summary>Clicks the first active object of that name (or path end, e.g. FinishWindow/Retry) on
    /// its screen point; failing that, a GUI control drawn last frame with that text.</summary>
    void ClickName(string name)
    {
        // Only active objects are considered. A match whose screen point lies outside 0..width or
        // 0..height is reported but still clicked, because the point is not clamped.
        var g = Find(name, true);
        if (g != null)
        {
            var px = Engine.WorldToScreen(g.transform.position);
            if (px.x < 0 || px.y < 0 || px.x > Screen.width || px.y > Screen.height)
                Say(string.Format(Inv, "{0} is off screen at ({1:0}, {2:0})", name, px.x, px.y));
            Click(new Vector3(px.x, px.y, 0));
            return;
        }
        foreach (string c in Engine.Gui)
        {
            // This reads a GUI line of the form word "text" (x, y, w, h), and the quoted text must
            // equal the name exactly.
            var m = Regex.Match(c, "^\\w+ \"(.*)\" \\(([-\\d.]+), ?([-\\d.]+), ?([-\\d.]+), ?([-\\d.]+)\\)");
            if (m.Success && m.Groups[1].Value == name)
            {
                float x = Num(m.Groups[2].Value), y = Num(m.Groups[3].Value);
                // GUI rectangles count y from the top, so the centre is flipped to the bottom-left
                // origin. On a 640-pixel-tall screen, y 100 with height 40 gives 640 - 100 - 20 =
                // 520.
                Click(new Vector3(x + Num(m.Groups[4].Value) / 2, Screen.height - y - Num(m.Groups[5].Value) / 2, 0));
                return;
            }
        }
        Say("no active object or GUI control " + name);
    }

    /// <summary>The first object (active first) whose name, path or path end is NAME.</summary>
    public static GameObject Find(string name, bool activeOnly)
    {
        // Both passes walk the same snapshot in the same order. The second pass runs only when
        // inactive objects are allowed, so an active match always wins over an earlier inactive
        // one.
        var all = Engine.Objects.ToList();
        foreach (var g in all)
            if (g != null && g.activeInHierarchy && Matches(g, name)) return g;
        if (!activeOnly)
            foreach (var g in all)
                if (g != null && Matches(g, name)) return g;
        return null;
    }

    static bool Matches(GameObject g, string name)
    {
        // A name without a slash matches only an object's own name. A name with a slash must equal
        // the full path or its end after a slash, so "FinishWindow/Retry" does not match
        // "BigFinishWindow/Retry".
        if (g.name == name) return true;
        if (name.IndexOf('/') < 0) return false;
        string p = PathOf(g);
        return p == name || p.EndsWith("/" + name);
    }

    static bool Segment(string path, string f)
    {
        // Slashes on both sides make whole segments compare: "Ball1" is found in
        // "LevelsMenu/Ball1/Label" but not in "LevelsMenu/Ball12/Label".
        return ("/" + path + "/").Contains("/" + f + "/");
    }

    public static string PathOf(GameObject g)
    {
        string p = g.name;
        // Walks up to the root, prefixing each parent's name: Retry under FinishWindow gives
        // "FinishWindow/Retry".
        for (var t = g.transform.parent; t != null; t = t.parent) p = t.name + "/" + p;
        return p;
    }

    /// <summary>Prints the screen: the scene; each active object with a sprite, text mesh, renderer,
    /// button or particle system (optionally only paths containing filter); the GUI controls of the
    /// last frame; the fade; the sounds played since the last show.</summary>
    public void Show(string filter = null)
    {
        Say(string.Format(Inv, "scene {0}  time {1:0.00}s  frame {2}", Application.loadedLevelName, Time.time, Engine.FrameCount));
        var objects = Engine.Objects.ToList();
        // A filter matches whole names in the path (Ball1 is not Ball12); failing that, any part of it.
        bool whole = filter != null && objects.Any(g => Segment(PathOf(g), filter));
        // The whole flag is decided once over every object, inactive ones included. A single
        // whole-segment match anywhere therefore switches all lines to whole-segment matching.
        foreach (var g in objects)
        {
            if (g == null || !g.activeInHierarchy) continue;
            var s = g.GetComponent<tk2dSprite>();
            var t = g.GetComponent<tk2dTextMesh>();
            var r = g.GetComponent<Renderer>();
            var b = g.GetComponent<ButtonScript>();
            var ps = g.GetComponent<ParticleSystem>();
            // Objects with none of these five components are left out of the listing.
            if (s == null && t == null && r == null && b == null && ps == null) continue;
            string path = PathOf(g);
            // Without a whole-segment match, any case-insensitive substring counts, so "ball"
            // lists both Ball1 and Ball12.
            if (filter != null && !(whole ? Segment(path, filter) : path.IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0)) continue;
            var p = g.transform.position;
            var l = new StringBuilder(string.Format(Inv, "  {0} ({1:0.##}, {2:0.##}, {3:0.##})", path, p.x, p.y, p.z));
            if (s != null)
            {
                var def = s.GetCurrentSpriteDef();
                l.Append(" sprite ").Append(def != null ? def.name : "?");
                var c = s.color;
                // The colour is printed only when it differs from opaque white.
                if (c.r != 1 || c.g != 1 || c.b != 1 || c.a != 1)
                    l.AppendFormat(Inv, " RGBA({0:0.##}, {1:0.##}, {2:0.##}, {3:0.##})", c.r, c.g, c.b, c.a);
            }
            if (t != null)
            {
                l.Append(" text ").Append(Quote(t.CommittedText));
                // Pending text is shown beside the committed text only when the two differ; null
                // counts as empty on both sides.
                if ((t.text ?? "") != (t.CommittedText ?? "")) l.Append(" (not committed: ").Append(Quote(t.text)).Append(')');
            }
            if (r != null) l.Append(r.enabled ? " renderer on" : " renderer off");
            if (b != null) l.Append(" button");
            if (ps != null) l.Append(" particles");
            var col = g.GetComponent<Collider>();
            if (col != null && !col.enabled) l.Append(" collider off");
            Say(l.ToString());
        }
        foreach (string c in Engine.Gui) Say("  gui " + c);
        Say("fade " + (string.IsNullOrEmpty(CameraFade.State) ? "none" : CameraFade.State));
        Say("sounds " + (Engine.Sounds.Count == 0 ? "none" : string.Join(", ", Engine.Sounds)));
        // Clearing after printing makes the next show list only the sounds played since this one.
        Engine.Sounds.Clear();
    }
}
