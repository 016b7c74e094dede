// Builds each level the game loads, as the Unity scenes did: the game's own components with their inspector
// fields set, placed by the scene facts the scripts fix (table x -12.5..12.5, z -6..6 for the balls' centres,
// resting height 4.46013, cushions Banda1..6, pockets Detector1..6, selectors, spin ball, camera, navigation
// bar). Materials, textures, clips and skins are blank placeholders.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Levels
{
    public const float BallY = 4.46013f;

    /// <summary>The pockets' mouths (Detector1..6), numbered around the table from the corner between Banda1 and Banda2.</summary>
    public static readonly Vector3[] Pockets = { new Vector3(13.45f, BallY, 6.95f), new Vector3(13.45f, BallY, -6.95f), new Vector3(0, BallY, -7.1f),
                                                 new Vector3(-13.45f, BallY, -6.95f), new Vector3(-13.45f, BallY, 6.95f), new Vector3(0, BallY, 7.1f) };
    static readonly Dictionary<string, Material> materials = new Dictionary<string, Material>();


    public static readonly string[] Phrases =
    {
        "Your turn Player 1", "Your turn Player 2", "Fault. Relocate the ball. Your turn Player 1", "Fault. Relocate the ball. Your turn Player 2",
        "Foul. Your turn Player 1", "Foul. Your turn Player 2", "Player1 is the winner", "Player2 is the winner", "Fault. Relocate the ball",
        "Foul. Relocate the ball", "Relocate the ball", "Foul", "Tied Score", "Try again", "Please select the pocket first",
        "Please select the pocket first.", "Please select the ball and pocket first",
        "Splendid shot!", "Wonderful shot!", "Outstanding shot!", "Very Good shot!", "Excellent shot!", "Beautiful shot!", "Marvelous shot!",
        "Big shot!", "Huge shot!", "Sweet shot!", "Lovely shot!", "Super shot!", "Cool shot!", "Awesome shot!", "Great shot!", "Fantastic shot!",
    };

    /// <summary>Registers every level the code names; Splash is the first.</summary>
    public static void Register()
    {
        UnityStandIn.Runtime.AddLevel("Splash", Splash);
        UnityStandIn.Runtime.AddLevel("Settings", Settings);
        UnityStandIn.Runtime.AddLevel("Instructions", Instructions);
        UnityStandIn.Runtime.AddLevel("About", About);
        UnityStandIn.Runtime.AddLevel("Game_9Ball", () => Game("9Ball", 9));
        UnityStandIn.Runtime.AddLevel("Game_8Ball", () => Game("8Ball", 15));
        UnityStandIn.Runtime.AddLevel("Game_3Balls", () => Game("3Balls", 2));
        UnityStandIn.Runtime.AddLevel("Game_Straight", () => Game("Straight", 15));
        UnityStandIn.Runtime.AddLevel("Game_Snooker", () => Game("Snooker", 21));
    }

    // ---- helpers ----

    static Material Mat(string name)
    {
        if (!materials.TryGetValue(name, out var m)) materials[name] = m = new Material(Shader.Find("Diffuse")) { name = name };
        return m;
    }

    static GameObject Make(string name, Vector3 position, Transform parent = null, params Type[] components)
    {
        var g = new GameObject(name);
        if (parent != null) g.transform.parent = parent;
        g.transform.localPosition = position;
        g.transform.localRotation = Quaternion.identity;
        foreach (var t in components) g.AddComponent(t);
        return g;
    }

    static T Add<T>(GameObject g) where T : Component => g.AddComponent<T>();

    static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);

    static AudioSource Sound(GameObject g, string clip, float seconds = 0.3f)
    {
        var a = Add<AudioSource>(g);
        a.clip = Clip(clip, seconds);
        return a;
    }

    /// <summary>Sets the inspector fields of a script by their names; a GameObject goes into a Transform field as its transform.</summary>
    static void Wire(object script, params (string field, object value)[] fields)
    {
        foreach (var (name, value) in fields)
        {
            var f = script.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (f == null) continue;
            object v = value is GameObject g && f.FieldType == typeof(Transform) ? g.transform : value;
            f.SetValue(script, v);
        }
    }

    static GUIStyle Style(string name, int size = 16) => new GUIStyle { name = name, fontSize = size };
    static GUISkin Skin(string name) => new GUISkin { name = name };

    static Component Script(GameObject g, string className) =>
        g.AddComponent(typeof(GUINavegation).Assembly.GetType(className) ?? throw new InvalidOperationException("no script " + className));

    static Camera MainCamera(Vector3 euler)
    {
        var cam = Make("Main Camera", Vector3.zero, null, typeof(Camera));
        cam.tag = "MainCamera";
        cam.transform.rotation = Quaternion.Euler(euler);
        return cam.GetComponent<Camera>();
    }

    static GameObject Navigation(Camera stickCamera = null)
    {
        var gui = Make("GUI", Vector3.zero);
        Sound(gui, "Coin");
        var nav = Add<GUINavegation>(gui);
        nav.NameStyle1 = Style("name1", 24); nav.NameStyle2 = Style("name2", 24); nav.TitleStyle = Style("title");
        nav.ScoreGray = Style("scoregray", 40); nav.ScoreWhite = Style("scorewhite", 40); nav.chatStyle = Style("chat", 12);
        nav.skinleft = Skin("left"); nav.skincenter = Skin("center"); nav.skinright = Skin("right"); nav.skinalone = Skin("alone"); nav.skinrest = Skin("rest");
        nav.stickcamera = stickCamera;
        return gui;
    }

    // ---- screens ----

    static void Splash()
    {
        MainCamera(Vector3.zero);
        var intro = Make("Intro", Vector3.zero);
        Sound(intro, "Intro", 4f);
        var play = Add<PlayIntroSound>(intro);
        play.appStore = AppStore.WebStore;
        play.skinrest = Skin("rest");
        play.CustomText = Style("custom");

        var radio = Make("Radio", Vector3.zero);
        Add<AudioSource>(radio);
        Add<RadioStation>(radio);
        Add<Analytiks>(Make("Analytics", Vector3.zero));

        var voice = Make("Phrases", Vector3.zero);
        Add<AudioSource>(voice);
        var phrases = Add<AudioPhrases>(voice);
        phrases.myPhrases = Phrases;
        phrases.myAudios = Phrases.Select(p => Clip(p, 1.5f)).ToArray();
    }

    static void Settings()
    {
        MainCamera(Vector3.zero);
        Navigation();
        var settings = Make("Settings", Vector3.zero);
        var screen = Add<GUISettingss>(settings);
        screen.skinrest = Skin("rest");
        screen.titleStyle = Style("title", 18);
        var online = Make("Online", Vector3.zero, null, typeof(NetworkView));
        var q = Add<GUIQuabetix>(online);
        q.listStyle = Style("list"); q.listStyleCopy = Style("list"); q.titleStyleRed = Style("red", 20); q.titleStyleBlue = Style("blue", 20);
        q.skinrest = Skin("rest");
        Add<NetworkLevelLoad>(online);
    }

    static void Instructions()
    {
        MainCamera(Vector3.zero);
        Navigation();
        var ins = Add<GUIInstructions>(Make("Instructions", Vector3.zero));
        ins.CustomTextBox = Style("text", 18);
        ins.skinrest = Skin("rest");
        ins.hindi = new TextAsset { name = "hindi" };
    }

    static void About()
    {
        MainCamera(Vector3.zero);
        Navigation();
        var about = Add<GUIAbout>(Make("About", Vector3.zero));
        about.CustomText = Style("custom"); about.TitleText = Style("title", 24);
        about.skinrest = Skin("rest");
        about.blackBox = new Texture2D { name = "blackBox" };
    }

    // ---- the games ----

    /// <summary>Where each ball starts: the cue ball in the kitchen and the rack on the foot spot.</summary>
    public static Vector3[] Rack(string game, int balls)
    {
        var p = new Vector3[balls + 1];
        float dx = 0.87f, dz = 0.505f, foot = 6.25f;
        p[0] = new Vector3(-8.5f, BallY, 0);
        if (game == "3Balls")
        {
            p[0] = new Vector3(-6.25f, BallY, -1.5f);
            p[1] = new Vector3(-6.25f, BallY, 1.5f);
            p[2] = new Vector3(foot, BallY, 0);
            return p;
        }
        if (game == "9Ball")
        {
            // a diamond: the 1 at the apex, the 9 in the middle
            int[][] rows = { new[] { 1 }, new[] { 2, 3 }, new[] { 4, 9, 5 }, new[] { 6, 7 }, new[] { 8 } };
            for (int r = 0; r < rows.Length; r++)
                for (int i = 0; i < rows[r].Length; i++)
                    p[rows[r][i]] = new Vector3(foot + r * dx, BallY, (i - (rows[r].Length - 1) / 2f) * 2 * dz);
            return p;
        }
        // a triangle of 15: the 8 in the middle of the third row (Straight); in order, the 5 in the middle, for
        // 8-Ball (its InitRack swaps the 8 and the 5) and the reds in Snooker
        int[] order = game == "Snooker" || game == "8Ball" ? Enumerable.Range(1, 15).ToArray() : new[] { 1, 9, 2, 10, 8, 3, 11, 4, 12, 5, 13, 6, 14, 7, 15 };
        float apex = game == "Snooker" ? 7.2f : foot;
        int k = 0;
        for (int r = 0; r < 5; r++)
            for (int i = 0; i <= r; i++)
                p[order[k++]] = new Vector3(apex + r * dx, BallY, (i - r / 2f) * 2 * dz);
        if (game == "Snooker")
        {
            p[0] = new Vector3(-7.5f, BallY, 1f);
            p[16] = new Vector3(-5.96f, BallY, -3f); // yellow
            p[17] = new Vector3(-5.96f, BallY, 3f);  // green
            p[18] = new Vector3(-5.96f, BallY, 0);   // brown
            p[19] = new Vector3(0, BallY, 0);        // blue
            p[20] = new Vector3(6.1f, BallY, 0);     // pink
            p[21] = new Vector3(11.2f, BallY, 0);    // black
        }
        return p;
    }

    static void Game(string game, int balls)
    {
        bool carom = game == "3Balls";
        // looking down on the table from where CameraControl keeps it: 27 units from the table's centre
        var cam = MainCamera(new Vector3(90, 0, 0));
        cam.transform.position = new Vector3(0, BallY - 1 + 27, 0);
        var stickCam = Make("Stick Camera", Vector3.zero, null, typeof(Camera)).GetComponent<Camera>();
        stickCam.rect = new Rect(0, 0, 0, 0);
        Navigation(stickCam);

        // the table
        var mesa = Make("Mesa", new Vector3(0, BallY, 0), null, typeof(MeshRenderer));
        var tela = Make("Tela", new Vector3(0, 3.96f, 0), null, typeof(MeshRenderer));
        var losa = Make("Losa", new Vector3(0, 3.46f, 0), null, typeof(BoxCollider));
        losa.GetComponent<BoxCollider>().size = new Vector3(26f, 1f, 13f);
        var lamp = Make("Lamp", new Vector3(0, 20, 0));
        Wire(Add<BounceLight>(lamp), ("smoke", Make("Smoke", Vector3.zero, lamp.transform)));

        // cushions: faces at x = ±13 and z = ±6.5, so the balls' centres stay in x ±12.5, z ±6
        var bandas = new List<GameObject>();
        (string, Vector3, Vector3)[] cushions = carom
            ? new[] { ("Banda1", new Vector3(0, BallY, -7f), new Vector3(28f, 1.5f, 1f)), ("Banda2", new Vector3(-13.5f, BallY, 0), new Vector3(1f, 1.5f, 15f)),
                      ("Banda3", new Vector3(0, BallY, 7f), new Vector3(28f, 1.5f, 1f)), ("Banda4", new Vector3(13.5f, BallY, 0), new Vector3(1f, 1.5f, 15f)) }
            : new[] { ("Banda1", new Vector3(6.35f, BallY, 7f), new Vector3(10.9f, 1.5f, 1f)), ("Banda2", new Vector3(13.5f, BallY, 0), new Vector3(1f, 1.5f, 10.6f)),
                      ("Banda3", new Vector3(6.35f, BallY, -7f), new Vector3(10.9f, 1.5f, 1f)), ("Banda4", new Vector3(-6.35f, BallY, -7f), new Vector3(10.9f, 1.5f, 1f)),
                      ("Banda5", new Vector3(-13.5f, BallY, 0), new Vector3(1f, 1.5f, 10.6f)), ("Banda6", new Vector3(-6.35f, BallY, 7f), new Vector3(10.9f, 1.5f, 1f)) };
        foreach (var (name, pos, size) in cushions)
        {
            var b = Make(name, pos, null, typeof(MeshRenderer), typeof(BoxCollider));
            b.GetComponent<BoxCollider>().size = size;
            b.GetComponent<BoxCollider>().material = new PhysicMaterial { bounciness = 0.8f, staticFriction = 0, dynamicFriction = 0 };
            Sound(b, "Cushion");
            Add<Cushion_hit>(b);
            bandas.Add(b);
        }

        // pockets, numbered around the table from the corner between Banda1 and Banda2
        var pockets = Pockets;
        var selectors = new GameObject[6];
        if (!carom)
            for (int i = 0; i < 6; i++)
            {
                // the pocket's mouth, above the tray (0, 3.5, -7.45) where the pocketed balls go
                var d = Make("Detector" + (i + 1), pockets[i], null, typeof(BoxCollider));
                d.GetComponent<BoxCollider>().size = i == 2 || i == 5 ? new Vector3(1.8f, 0.8f, 1.2f) : new Vector3(2f, 0.8f, 2f);
                d.GetComponent<BoxCollider>().isTrigger = true;
                Sound(d, "Pocket");
                Add<Pocket_Detector>(d).mynumber = i + 1;
                if (game == "8Ball" || game == "Straight")
                {
                    var s = selectors[i] = Make("Selector" + (i + 1), pockets[i] + new Vector3(0, 1.2f, 0), null, typeof(MeshRenderer), typeof(BoxCollider));
                    s.GetComponent<BoxCollider>().size = new Vector3(1.4f, 0.4f, 1.4f);
                    Sound(s, "Select");
                    Add<Pocket_Selector>(s).mynumber = i + 1;
                }
            }

        // the cue stick: a pivot at the cue ball with the stick, the shot line and its end
        var cue = Make("Cue", new Vector3(-8.5f, BallY, 0));
        Sound(cue, "Cue");
        var taco = Make("Taco", Vector3.zero, cue.transform, typeof(MeshRenderer));
        Add<Stick_Control>(taco);
        var line = Make("ShootingLine", Vector3.zero, cue.transform, typeof(MeshRenderer));
        var lineEnd = Make("ShootingLineEnd", Vector3.zero, cue.transform, typeof(MeshRenderer));
        line.GetComponent<Renderer>().enabled = false;
        lineEnd.GetComponent<Renderer>().enabled = false;
        Add<TrajectoriesControl>(Make("Trajectories", Vector3.zero));

        // the spin ball at the lower right of the screen, and the big one used on touch screens
        var spin = Make("SpinBall", new Vector3(4.1f, -2.0f, 5f), cam.transform, typeof(MeshRenderer), typeof(SphereCollider));
        spin.GetComponent<SphereCollider>().radius = 0.35f;
        spin.GetComponent<Renderer>().material = Mat("Spin ball");
        Sound(spin, "Select"); // Ball_Spin_Straight plays it when a ball is chosen
        var bigSpin = Make("BigSpinBall", new Vector3(0, 0, 5f), cam.transform, typeof(MeshRenderer), typeof(SphereCollider));
        var bigDot = Make("BigSpinDot", new Vector3(0, 0, 4.4f), cam.transform, typeof(MeshRenderer));
        Add<Big_Ball_Spin>(bigSpin).bigSpinDot = bigDot;
        bigSpin.SetActive(false);
        bigDot.SetActive(false);
        if (game == "Snooker") Add<Spin_Dot_Snooker>(Make("SpinDot", new Vector3(0, 0, -0.35f), spin.transform, typeof(MeshRenderer)));
        var triangle = game == "Straight" ? Make("Triangle", new Vector3(7.9f, BallY, 0), null, typeof(MeshRenderer)) : null;

        // the balls; the cue ball last, so that its LateUpdate, which ends the shot, runs after the others'
        var start = Rack(game, balls);
        var ballObjects = new GameObject[balls + 1];
        for (int n = 1; n <= balls + 1; n++)
        {
            int i = n % (balls + 1);
            var b = ballObjects[i] = Make("Ball " + i, start[i], null, typeof(MeshRenderer), typeof(SphereCollider), typeof(Rigidbody), typeof(NetworkView));
            b.GetComponent<Rigidbody>().drag = 0.3f;
            b.GetComponent<Rigidbody>().angularDrag = 0.3f;
            b.GetComponent<Renderer>().material = Mat("Ball " + i);
            Sound(b, "Ball hit", 0.2f);
        }
        for (int i = 0; i <= balls; i++)
        {
            var ctl = Script(ballObjects[i], "Ball_Control_" + game);
            Wire(ctl, ("mynumber", i), ("cuestick", cue), ("stick", taco), ("shootingline", line), ("shootinglineEnd", lineEnd), ("spinball", spin),
                ("nonreflective", new[] { Mat("Ball " + i + " matte") }), ("Ball9", ballObjects.Length > 9 ? ballObjects[9] : null), ("skinrest", Skin("rest")));
        }

        var spinScript = Script(spin, "Ball_Spin_" + game);
        Wire(spinScript, ("BallColor", Mat("Spin ball")), ("bigSpinBall", bigSpin), ("bigSpinDot", bigDot), ("triangle", triangle));
        var camScript = Script(cam.gameObject, "Camera_Control_" + game);
        Wire(camScript, ("SpinBall", spin), ("Mesa", mesa), ("Tela", tela), ("Taco", taco), ("Bandas", bandas.Select(b => b.transform).ToArray()),
            ("Mesas", GUISettingss.Tables.Select(Mat).ToArray()), ("Telas", GUISettingss.Cloths.Select(Mat).ToArray()));
        for (int i = 0; i <= balls; i++)
        {
            Wire(spinScript, ("Ball" + i, ballObjects[i]));
            Wire(camScript, ("Ball" + i, ballObjects[i]));
        }
        for (int i = 0; i < 6; i++) Wire(spinScript, ("Selector" + (i + 1), selectors[i]));
        Wire(Add<CameraControl>(cam.gameObject), ("target1", mesa.transform), ("target2", ballObjects[0].transform));
    }
}
