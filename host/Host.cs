// The host's typed commands: the player's mouse and keys, waiting, and printing what the screen shows.
// Screen positions are pixels from the top left corner, as the printed GUI gives them.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityStandIn;

public class Host
{
    public const string Help =
        "commands: move X Y | down [X Y] [right] | up [X Y] [right] | click X Y [right] | drag X1 Y1 X2 Y2 [SECONDS]\n" +
        "          key NAME | keydown NAME | keyup NAME | type TEXT (\\b: backspace) | wheel DELTA [X Y] | wait SECONDS\n" +
        "          screen | where NAME | level | quit      (positions: pixels from the top left; keys by Unity's names: a, space, escape, left ctrl, up...)";

    /// <summary>Runs one frame; the program paces it to real time, tests run it at once.</summary>
    readonly Action frame;
    public bool Quit => Runtime.QuitRequested;

    public Host(Action frame) { this.frame = frame; }

    /// <summary>Starts the game: registers the levels and loads the first one, Splash.</summary>
    public static void Start()
    {
        // Unity's Mono gives the home folder as the Personal folder, where the game keeps its songs and logs
        if (Environment.GetEnvironmentVariable("XDG_DOCUMENTS_DIR") == null)
            Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", Environment.GetEnvironmentVariable("HOME"));
        Levels.Register();
        Runtime.LoadLevelNow("Splash");
    }

    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    void Frames(float seconds)
    {
        int n = Math.Max(1, (int)Math.Round(seconds / Runtime.FrameTime));
        for (int i = 0; i < n && !Quit; i++) frame();
    }

    static void Mouse(float x, float y) => Input.HostMoveMouse(x, UnityEngine.Screen.height - y);

    /// <summary>Runs one command line and returns what it prints.</summary>
    public string Execute(string line)
    {
        var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return string.Empty;
        string rest = line.Trim().Substring(words[0].Length).Trim();
        int button = words.Contains("right") ? 1 : 0;
        switch (words[0])
        {
            case "move": Mouse(F(words[1]), F(words[2])); frame(); break;
            case "down": // the mouse moves there first, then the button goes down, as a hand does
            case "up":
                if (words.Length >= 3 && words[1] != "right") { Mouse(F(words[1]), F(words[2])); frame(); }
                Input.HostMouseButton(button, words[0] == "down");
                frame();
                break;
            case "click":
                Mouse(F(words[1]), F(words[2])); frame();
                Input.HostMouseButton(button, true); frame();
                Input.HostMouseButton(button, false); frame();
                break;
            case "drag":
            {
                float x1 = F(words[1]), y1 = F(words[2]), x2 = F(words[3]), y2 = F(words[4]);
                int steps = Math.Max(2, (int)((words.Length > 5 ? F(words[5]) : 0.5f) / Runtime.FrameTime));
                Mouse(x1, y1); frame();
                Input.HostMouseButton(0, true); frame();
                for (int i = 1; i <= steps; i++) { Mouse(x1 + (x2 - x1) * i / steps, y1 + (y2 - y1) * i / steps); frame(); }
                Input.HostMouseButton(0, false); frame();
                break;
            }
            case "key": Input.HostKey(rest, true); frame(); Input.HostKey(rest, false); frame(); break;
            case "keydown": Input.HostKey(rest, true); frame(); break;
            case "keyup": Input.HostKey(rest, false); frame(); break;
            case "type": Input.HostType(rest.Replace("\\b", "\b")); frame(); break;
            case "wheel":
                if (words.Length >= 4) Mouse(F(words[2]), F(words[3]));
                Input.HostWheel(F(words[1])); frame();
                break;
            case "wait": Frames(F(words[1])); break;
            case "screen": return Screen();
            case "where": return Where(rest);
            case "level": return Application.loadedLevelName + "\n";
            case "quit": // the player closes when the scripts let it (within a second); their last requests (analytics) get their answers first
                Application.Quit();
                for (int i = 0; i < 60 && !Runtime.QuitRequested; i++) frame();
                Runtime.WaitForRequests(TimeSpan.FromSeconds(3));
                Runtime.QuitRequested = true;
                break;
            case "help": return Help + "\n";
            default: return "unknown command: " + words[0] + "\n" + Help + "\n";
        }
        return string.Empty;
    }

    /// <summary>The text of the GUI the last frame showed, with the trajectory of a shot being aimed.</summary>
    public static string Screen()
    {
        var sb = new StringBuilder();
        sb.AppendLine("== " + Application.loadedLevelName + " ==");
        foreach (var shown in GUI.LastFrame) sb.AppendLine(shown.ToString());
        var traj = UnityEngine.Object.FindObjectOfType(typeof(TrajectoriesControl)) as TrajectoriesControl;
        var cam = Camera.main;
        if (traj != null && cam != null && traj.segments.Count > 0 && traj.frame == Time.frameCount)
            foreach (var s in traj.segments)
            {
                Vector3 a = cam.WorldToScreenPoint(s.start), b = cam.WorldToScreenPoint(s.end);
                sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "line    {0:0},{1:0} -> {2:0},{3:0} {4}", a.x, UnityEngine.Screen.height - a.y, b.x, UnityEngine.Screen.height - b.y, ColorName(s.color)));
            }
        return sb.ToString();
    }

    static string ColorName(Color c) => c == Color.red ? "red" : c == Color.green ? "green" : c == Color.white ? "white" : c.ToString();

    /// <summary>Where an object is: on the screen (pixels from the top left), in the world, and what it shows.</summary>
    public static string Where(string name)
    {
        var g = GameObject.Find(name) ?? Runtime.Objects.FirstOrDefault(o => o.name == name);
        if (g == null) return "no object " + name + "\n";
        var cam = Camera.main;
        Vector3 p = g.transform.position, s = cam != null ? cam.WorldToScreenPoint(p) : Vector3.zero;
        var r = g.GetComponent<Renderer>();
        var body = g.GetComponent<Rigidbody>();
        return string.Format(CultureInfo.InvariantCulture, "{0}: screen {1:0},{2:0} world ({3:0.00}, {4:0.00}, {5:0.00}){6}{7}{8}\n", name, s.x, UnityEngine.Screen.height - s.y,
            p.x, p.y, p.z, g.activeInHierarchy ? "" : " inactive", r == null ? "" : " material " + r.material.name + (r.enabled ? "" : " hidden"),
            body == null || body.velocity.magnitude < 1e-3f ? "" : string.Format(CultureInfo.InvariantCulture, " speed {0:0.00}", body.velocity.magnitude));
    }
}
