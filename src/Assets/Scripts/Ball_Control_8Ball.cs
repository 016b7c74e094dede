/*
 * Drives one ball of a sixteen-ball pool table per instance; mynumber 0 takes the cue and ball 8
 * has its own rules. Instances share static arrays and state on GUINavegation, GUISettingss,
 * CameraControl and Ball_Spin_8Ball. A shot runs from OnMouseDown or a touch, through drags that
 * set deltax/deltay for CueStickControl, to a release that sets pushstick; Update then strokes the
 * stick and sets velocity and spin. Once every ball stops, the cue ball's LateUpdate judges fouls,
 * turns, groups and the winner, sending results to peers by RPC in selectionMode 2. ComputerShot
 * and RelocateBall play player 2 using the DrawTrajectories predictor.
 */
using System;
using UnityScript.Lang;

[Serializable]
public class Ball_Control_8Ball : UnityEngine.MonoBehaviour
{
    [NonSerialized]
    public static int initrackcounter = 30;

    /// <summary>
    /// One flag per ball, indexed by mynumber from 0 to 15 and shared by every instance. LateUpdate
    /// sets an entry the first time its ball drops below y 4, and the rules, the computer player
    /// and the respot code read it. Being static, it keeps its values across scene loads; Start
    /// clears each ball's own entry on RESTART.
    /// </summary>
    [NonSerialized]
    public static bool[] pocketed = new bool[16];

    /// <summary>
    /// Combined motion value per ball, written by each ball's LateUpdate as (linear speed + angular
    /// speed) × 0.666, and forced to 10 during online playback. Start assigns a fresh 16-entry
    /// array.
    /// </summary>
    [NonSerialized]
    public static float[] ballmotion;

    /// <summary>
    /// Per-ball position that OnMouseDown and ComputerShot read as fractions of the screen width
    /// and height; this class only reads it.
    /// </summary>
    [NonSerialized]
    public static UnityEngine.Vector3[] ballposition;

    /// <summary>
    /// True from the moment ComputerShot commits to a shot until LateUpdate ends that shot, so
    /// Update does not start another computer shot or relocation in between.
    /// </summary>
    [NonSerialized]
    public static bool computershot;

    /// <summary>
    /// Recursion budget for DrawTrajectories: callers reset it to 0 before each top-level
    /// prediction, every call adds one, and calls beyond 50 return at once, which bounds the cost
    /// of a prediction that keeps splitting at ball contacts.
    /// </summary>
    [NonSerialized]
    public static int drawcalls;

    /// <summary>
    /// Ball_Spin_8Ball.allstopped as seen on the previous frame, written only by the cue ball at
    /// the end of LateUpdate. The end-of-shot rules fire on the first frame where allstopped is
    /// true while this is still false; Start sets it true so a scene that loads with stopped balls
    /// does not trigger them.
    /// </summary>
    [NonSerialized]
    public static bool prevmotion;

    /// <summary>
    /// Each ball's current position, refreshed by its own Update and by RelocateBall; the computer
    /// player reads the other balls' positions from here.
    /// </summary>
    [NonSerialized]
    public static UnityEngine.Vector3[] worldposition;

    /// <summary>
    /// True while the user holds this ball with the right mouse button in free mode; its collider
    /// is a trigger meanwhile, and Update, LateUpdate and OnCollisionEnter clear the grab.
    /// </summary>
    public bool ballGrabbed;

    public float ballx;

    public float bally;

    public UnityEngine.GameObject cuestick;

    public float currentcueangle;

    public float currentxpos;

    /// <summary>
    /// Aim vector in table units times 20: the offset from the ball to the pointer on x and z. The
    /// ball travels opposite to it, and CueStickControl caps its length at 210, which is full
    /// power.
    /// </summary>
    public float deltax;

    public float deltay;

    /// <summary>
    /// While true, a cue ball being placed cannot go past x -7 and the computer breaks straight
    /// along +x. Set on RESTART; cleared when a shot fires and when ball in hand is given after a
    /// foul.
    /// </summary>
    public bool kitchenstart;

    /// <summary>
    /// Home spot for rerack and, for the cue ball, the spot Respotwhite returns it to. Captured
    /// from the scene position on RESTART; otherwise only the cue ball takes it from the restored
    /// position.
    /// </summary>
    public UnityEngine.Vector3 initpos;

    /// <summary>
    /// Position and rotation saved while the aiming line is shown and again when the shot fires;
    /// the B key in free mode puts the ball back there.
    /// </summary>
    public UnityEngine.Vector3 lastposition;

    public UnityEngine.Quaternion lastrotation;

    public UnityEngine.Quaternion temprotation;

    /// <summary>
    /// Index of this ball into the shared arrays, 0 to 15; 0 is the ball the cue strikes and 8 is
    /// handled separately by the rules.
    /// </summary>
    public int mynumber;

    public UnityEngine.Material[] nonreflective;

    public string[] phrases;

    /// <summary>
    /// Set by a release of the aim; Update then moves the stick forward each frame and fires the
    /// ball once the stick passes local x 0.
    /// </summary>
    public bool pushstick;

    /// <summary>
    /// The aiming line and its end marker; whether the line's renderer is enabled is used
    /// throughout as the sign that aiming is in progress.
    /// </summary>
    public UnityEngine.GameObject shootingline;

    public UnityEngine.GameObject shootinglineEnd;

    public UnityEngine.GameObject spinball;

    /// <summary>
    /// Visible stick model; its renderer being enabled gates dragging and release, and its local x
    /// is the pull-back that the stroke animation runs down to 0.
    /// </summary>
    public UnityEngine.GameObject stick;

    /// <summary>
    /// Forward speed of the stick during the stroke; grows by 0.2 each frame and is reset to 0 when
    /// the ball is struck.
    /// </summary>
    public float stickvel;

    /// <summary>
    /// Outputs of DrawTrajectories that ComputerShot resets before each prediction: allHits and
    /// cushionsHit count contacts, firstHit is the number of the first ball struck (0 for none),
    /// and hitCount sums the numbers of balls predicted to reach a pocket.
    /// </summary>
    private int allHits;

    /// <summary>
    /// Shot power divided by 100, so 0 to 2.1, used to scale the spin read from spinball's angles
    /// at firing.
    /// </summary>
    private float angvelmult;

    private UnityEngine.Vector3 ballPos;

    private string collisioninfo;

    /// <summary>
    /// Guard so Update starts only one ComputerShot coroutine at a time; cleared when the coroutine
    /// fires or gives up.
    /// </summary>
    private bool computingshot;

    private int cushionsHit;

    private float firstDeltax;

    private float firstDeltay;

    private int firstHit;

    private int hitCount;

    /// <summary>
    /// i, m and n are loop counters kept as fields. n is shared by GameTrajectories, ComputerShot
    /// and RelocateBall, and m by the two coroutines, so neither keeps its value across a call to
    /// another of these methods.
    /// </summary>
    private int i;

    private UnityScript.Lang.Array lastDeltas;

    private int m;

    private int n;

    private bool paused;

    private UnityEngine.Vector3 p;

    /// <summary>
    /// Guard so Update starts only one RelocateBall coroutine at a time.
    /// </summary>
    private bool relocating;

    /// <summary>
    /// When true, DrawTrajectories stops at the first ball it strikes, so ComputerShot's direction
    /// scan learns only which ball is hit first and how many cushions come before it.
    /// </summary>
    private bool scanmode;

    /// <summary>
    /// World point under the pointer while aiming, held at table height 4.46013. It starts at the
    /// ball's own position, so the first drag begins from a zero aim.
    /// </summary>
    private UnityEngine.Vector3 shootpointer;

    private int selpos;

    private Ball_Spin_8Ball spinScript;

    private float tangle;

    /// <summary>
    /// Ball the computer is currently aiming for; DrawTrajectories credits pockets only on traces
    /// whose first ball contact is this ball.
    /// </summary>
    private int targetball;

    /// <summary>
    /// Pocket number parsed from the last Detector or Selector name reached in a prediction.
    /// </summary>
    private int targetpocket;

    private float tempanglex;

    private float tempanglexy;

    private float tempangley;

    private float tempanglez;

    private float templine;

    private float touchdist;

    /// <summary>
    /// Draws the guide rays; looked up in Start on the object named Trajectories.
    /// </summary>
    private TrajectoriesControl traj;

    /// <summary>
    /// Factor applied to the negated aim to get the ball's velocity at firing; more spin leaves
    /// less of it.
    /// </summary>
    private float velmult;

    /// <summary>
    /// Returns the last recorded ball collision and clears it, so each collision is reported once.
    /// The result is empty when nothing has struck this ball above relative speed 1 since the last
    /// read.
    /// </summary>
    public virtual string CollisionInfo()
    {
        string infocol;
        infocol = collisioninfo;
        collisioninfo = string.Empty;
        return infocol;
    }

    /// <summary>
    /// Turns deltax/deltay into the visible aim: stick heading and pull-back, line length and a
    /// colour that shifts with power, then mirrors the colour to peers and draws the predicted path
    /// for player 1 when trajectories are on.
    /// </summary>
    public virtual void CueStickControl()
    {
        CameraControl.cameraZoom = false;
        float deltau;
        float avel;
        UnityEngine.MeshRenderer mr;
        UnityEngine.Color colrr;
        UnityEngine.Vector3 temp1;
        // Drags longer than 210 are scaled down with their direction kept: deltax 300 and deltay
        // 400 give length 500, deltau 2.381, and the result about 126 and 168, of length 210.
        if (new UnityEngine.Vector2(deltax, deltay).magnitude <= 210)
        {
        }
        else
        {
            deltau = new UnityEngine.Vector2(deltax, deltay).magnitude / 210;
            deltax /= deltau;
            deltay /= deltau;
        }
        // Atan2(x, z) converted to degrees gives the drag's heading measured from +z toward +x;
        // subtracting 90 gives the stick's yaw. With deltax 0 and deltay 100 the heading is 0, the
        // yaw -90, and currentcueangle reads it back as 270.
        avel = UnityEngine.Mathf.Atan2(deltax, deltay) * 57.29578f;
        temp1 = cuestick.transform.eulerAngles;
        temp1.y = avel - 90;
        cuestick.transform.eulerAngles = temp1;
        currentcueangle = cuestick.transform.eulerAngles.y;
        // The stick pulls back by power/50, up to 4.2, and the line stretches to power/10, up to
        // 21, with the end marker placed at the line's far end.
        avel = new UnityEngine.Vector2(deltax, deltay).magnitude;
        temp1 = stick.transform.localPosition;
        temp1.x = avel / 50;
        stick.transform.localPosition = temp1;
        temp1 = shootingline.transform.localScale;
        temp1.x = avel / 10;
        shootingline.transform.localScale = temp1;
        temp1 = shootinglineEnd.transform.localPosition;
        temp1.x = -shootingline.transform.localScale.x;
        shootinglineEnd.transform.localPosition = temp1;
        mr = (UnityEngine.MeshRenderer) shootingline.GetComponent("MeshRenderer");
        // Colour runs from green at no power to red at full power: power 105 gives red 0.5 and
        // green 0.5, with a fixed alpha of 0.3.
        colrr = new UnityEngine.Color(avel / 210, 1 - avel / 210, 0.1f, 0.3f);
        mr.material.color = colrr;
        mr = (UnityEngine.MeshRenderer) shootinglineEnd.GetComponent("MeshRenderer");
        mr.material.color = colrr;
        // In online play on this side's turn, peers receive the same colour through RemoteColor.
        if (GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin && GUISettingss.myturn == GUINavegation.currentplayer)
            ((UnityEngine.NetworkView) GetComponent("NetworkView")).RPC("RemoteColor", UnityEngine.RPCMode.Others, new object[]
                                                                                                                  {
                                                                                                                      colrr.r,
                                                                                                                      colrr.g,
                                                                                                                      colrr.b,
                                                                                                                      colrr.a
                                                                                                                  });
        // The path preview is drawn only for player 1 in the local modes, and in mode 1 only when
        // a computer opponent is on. It traces along the negated drag, the direction the ball will
        // travel, for half the power.
        if (GUISettingss.selectionMode <= 1 && GUISettingss.trajectories && GUINavegation.currentplayer == 1)
        {
            if (GUISettingss.selectionMode == 1 && GUISettingss.computer == false)
                return;

            GameTrajectories(transform.position, new UnityEngine.Vector3(-deltax, 0, -deltay).normalized,
                             new UnityEngine.Vector2(deltax, deltay).magnitude * 0.5f);
        }
    }

    /// <summary>
    /// Keeps a ball from rising above the table: anything higher than 4.460135 is put back to
    /// 4.46013, just below that threshold, so a ball resting at the clamp height is not reset on
    /// every step.
    /// </summary>
    public virtual void FixedUpdate()
    {
        if (transform.position.y <= 4.460135f)
        {
        }
        else
        {
            float temp_field;
            temp_field = 4.46013f;
            transform.position =
                                 new UnityEngine.Vector3(transform.position.x, temp_field, transform.position.z);
        }
    }

    /// <summary>
    /// Desktop aiming: while the stick is visible and this side may shoot, projects the mouse onto
    /// the table and turns the offset from the ball into deltax/deltay before calling
    /// CueStickControl.
    /// </summary>
    public virtual void OnMouseDrag()
    {
        UnityEngine.Vector3 temp_local0;
        UnityEngine.Vector3 temp_local1;
        if (!PlayIntroSound.isMobile)
        {
            if (GUINavegation.directcamera)
                return;

            if (stick.GetComponent<UnityEngine.Renderer>().enabled != true)
                return;

            // Local modes always pass; online mode passes only on this side's turn. The next check
            // then blocks player 2's turn when the computer plays it.
            if (GUISettingss.selectionMode <= 1 ||
                GUISettingss.selectionMode == 2 && GUISettingss.myturn == GUINavegation.currentplayer)
            {
                if (GUISettingss.selectionMode == 1 && GUISettingss.computer && GUINavegation.currentplayer == 2)
                    return;

                // The mouse is projected at the same camera depth as the current pointer and then
                // flattened to table height.
                temp_local0 = UnityEngine.Camera.main.WorldToViewportPoint(shootpointer);
                temp_local1 = UnityEngine.Camera.main.ScreenToWorldPoint(new UnityEngine.Vector3(UnityEngine.Input.mousePosition.x, UnityEngine.Input.mousePosition.y, temp_local0.z));
                shootpointer.x = temp_local1.x;
                shootpointer.y = 4.46013f;
                shootpointer.z = temp_local1.z;
                // An offset of 3 units on x gives deltax 60; full power, 210, is reached 10.5
                // units from the ball.
                deltax = (shootpointer.x - transform.position.x) * 20;
                deltay = (shootpointer.z - transform.position.z) * 20;
                CueStickControl();
                return;
            }

            return;
        }

        return;
    }

    /// <summary>
    /// On desktop, releasing a visible stick starts the shot: it plays the cue sound, hides the
    /// aiming line and sets pushstick, leaving the strike itself to Update. On mobile the release
    /// only drops a cue ball that is being placed. In both cases the camera may rotate and zoom
    /// again.
    /// </summary>
    public virtual void OnMouseUp()
    {
        if (!PlayIntroSound.isMobile)
        {
            if (stick.GetComponent<UnityEngine.Renderer>().enabled != true)
                return;

            if (GUISettingss.selectionMode == 1 && GUISettingss.computer && GUINavegation.currentplayer == 2)
                return;

            if (GUINavegation.directcamera)
                GUINavegation.swapcam = true;

            GUINavegation.allowswap = false;
            // The cue sound's volume follows power: power 25 plays at half of volumeFX.
            cuestick.GetComponent<UnityEngine.AudioSource>().volume = GUISettingss.volumeFX *
                                                                      (new UnityEngine.Vector2(deltax, deltay).magnitude /
                                                                       50);
            cuestick.GetComponent<UnityEngine.AudioSource>().Play();
            shootingline.gameObject.GetComponent<UnityEngine.Renderer>().enabled = false;
            shootinglineEnd.gameObject.GetComponent<UnityEngine.Renderer>().enabled = false;
            pushstick = true;
        }
        else
        {
            if (CameraControl.whitegrabbed && mynumber == 0)
            {
                // Dropping the placed cue ball: its motion is zeroed and ball in hand ends.
                GetComponent<UnityEngine.Rigidbody>().velocity =
                    new UnityEngine.Vector3(0, 0, 0);
                GetComponent<UnityEngine.Rigidbody>().angularVelocity =
                    new UnityEngine.Vector3(0, 0, 0);
                CameraControl.whitegrabbed = false;
            }
        }

        CameraControl.cameraRotable = true;
        CameraControl.cameraZoom = true;
        return;
    }

    /// <summary>
    /// Prefixes pending collision info with this ball's number, giving a string such as 3*Ball
    /// 5#2.4; returns empty when nothing is pending.
    /// </summary>
    public virtual string OnRecord()
    {
        string res;
        res = CollisionInfo();
        if (res != string.Empty)
            return mynumber + "*" + res;
        else
            return res;
    }

    /// <summary>
    /// Coroutine that posts msg, together with user fields taken from GUIQuabetix, as a form to a
    /// page on GUIQuabetix.servername, waits for the request to finish and prints any error; the
    /// reply is not otherwise used.
    /// </summary>
    public virtual System.Collections.IEnumerator SendMsg(string msg)
    {
        UnityEngine.WWWForm form;
        form = new UnityEngine.WWWForm();
        form.AddField("ajx_user", GUIQuabetix.userid);
        form.AddField("ajx_name", GUIQuabetix.status + GUIQuabetix.username);
        form.AddField("ajx_last", GUIQuabetix.lastID);
        form.AddField("ajx_zone", 0);
        form.AddField("rnd", 36843314);
        form.AddField("ajx_line", msg);
        form.AddField("ajx_lbiu", "000");
        form.AddField("ajx_lclr", 0);
        UnityEngine.WWW hs_send;
        hs_send = new UnityEngine.WWW((GUIQuabetix.servername + "aroom.php"), form);
        yield return hs_send;
        if (!(System.String.IsNullOrEmpty(hs_send.error)))
            UnityEngine.MonoBehaviour.print("SendMsg Error: " + hs_send.error);
    }

    /// <summary>
    /// Hands the text to AudioPhrases.toSpeak; each call replaces whatever the previous call left
    /// there.
    /// </summary>
    public virtual void SpeakString(string s)
    {
        AudioPhrases.toSpeak = s;
    }

    [UnityEngine.RPC]
    public virtual void ChangeRemotePlayer(string initphrase, UnityEngine.NetworkMessageInfo info)
    {
        if (GUINavegation.currentplayer == 1)
        {
            GUINavegation.currentplayer = 2;
            SpeakString("Your turn Player 2");
        }
        else
        {
            GUINavegation.currentplayer = 1;
            SpeakString("Your turn Player 1");
        }

        NetworkLevelLoad.changeOwner = true;
    }

    [UnityEngine.RPC]
    public virtual void PlayHit(float volumen)
    {
        GetComponent<UnityEngine.AudioSource>().volume = GUISettingss.volumeFX * volumen;
        GetComponent<UnityEngine.AudioSource>().volume =
            GetComponent<UnityEngine.AudioSource>().volume *
            GetComponent<UnityEngine.AudioSource>().volume;
        GetComponent<UnityEngine.AudioSource>().Play();
        return;
    }

    [UnityEngine.RPC]
    public virtual void RemoteColor(float rr, float gg, float bb, float aa)
    {
        UnityEngine.Color col;
        UnityEngine.MeshRenderer mr;
        col = new UnityEngine.Color(rr, gg, bb, aa);
        mr = (UnityEngine.MeshRenderer) shootingline.GetComponent("MeshRenderer");
        mr.material.color = col;
        mr = (UnityEngine.MeshRenderer) shootinglineEnd.GetComponent("MeshRenderer");
        mr.material.color = col;
    }

    [UnityEngine.RPC]
    public virtual void RemoteFinishGame(string winner)
    {
        GUINavegation.winner = winner;
        SpeakString(GUINavegation.winner + " is the winner");
        if (GUINavegation.winner == GUISettingss.player1)
            SpeakString("Player1 is the winner");
        else
            SpeakString("Player2 is the winner");
        GUINavegation.finished = true;
    }

    [UnityEngine.RPC]
    public virtual void RemotePhrase()
    {
        SpeakString(phrases[UnityScript.Lang.UnityBuiltins.parseInt(UnityEngine.Mathf.Round(UnityEngine.Random.Range(0, 16)))]);
    }

    [UnityEngine.RPC]
    public virtual void RemoteScore(int turns1, int turns2, int score1, int score2, int rounds1, int rounds2)
    {
        GUINavegation.turns1 = turns1;
        GUINavegation.turns2 = turns2;
        GUINavegation.score1 = score1;
        GUINavegation.score2 = score2;
        GUINavegation.rounds1 = rounds1;
        GUINavegation.rounds2 = rounds2;
    }

    /// <summary>
    /// Ends the current player's turn: counts it in that player's turns, hands play to the other,
    /// speaks initphrase plus the turn message (for example "Fault. Relocate the ball. Your turn
    /// Player 2"), and shows pocket selection when the incoming player has already cleared their
    /// group. Peers learn of the change through the separate ChangeRemotePlayer RPC.
    /// </summary>
    public virtual void changeplayer(string initphrase)
    {
        if (GUINavegation.currentplayer == 1)
        {
            GUINavegation.turns1++;
            GUINavegation.currentplayer = 2;
            SpeakString(initphrase + "Your turn Player 2");
            if (Ball_Spin_8Ball.allin2)
            {
                Ball_Spin_8Ball.showpockets = true;
                if (GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin)
                    ((UnityEngine.NetworkView) GetComponent("NetworkView")).RPC("RemoteShowPockets", UnityEngine.RPCMode.Others, new object[0]);
            }
        }
        else
        {
            GUINavegation.turns2++;
            GUINavegation.currentplayer = 1;
            SpeakString(initphrase + "Your turn Player 1");
            if (Ball_Spin_8Ball.allin1)
            {
                Ball_Spin_8Ball.showpockets = true;
                if (GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin)
                    ((UnityEngine.NetworkView) GetComponent("NetworkView")).RPC("RemoteShowPockets", UnityEngine.RPCMode.Others, new object[0]);
            }
        }
    }

    /// <summary>
    /// Runs per ball after physics: saves positions, returns balls that fell off, settles slow
    /// balls, flags and scores newly pocketed balls. On the cue ball it also judges the finished
    /// shot once every ball stops, then stores allstopped in prevmotion.
    /// </summary>
    public virtual void LateUpdate()
    {
        bool solidsin;
        bool stripesin;
        int score_0;
        int score_1;
        if (GUINavegation.isreplaying == false && GUINavegation.isplaybackonline == false)
        {
            // Snapshot that Start reads back when the scene loads without RESTART.
            if (GUINavegation.savepositions)
            {
                GUINavegation.savingcount++;
                GUINavegation.savedposition[mynumber] = transform.position;
                GUINavegation.savedrotation[mynumber] = transform.rotation;
            }

            // A held ball that dropped below the table surface is let go and given a solid
            // collider again.
            if (transform.position.y < 4 && ballGrabbed)
            {
                ballGrabbed = false;
                CameraControl.cameraGrabbed = false;
                GetComponent<UnityEngine.Collider>().isTrigger = false;
            }

            // Below y -3 the ball has left the table. A ball still in play returns to its start
            // spot; a pocketed one is parked at y 3.5, still under the pocket threshold of 4, so
            // it keeps counting as pocketed.
            if (transform.position.y < -3)
            {
                if (pocketed[mynumber] == false)
                    transform.position = GUINavegation.initposition[mynumber];
                else
                    transform.position = new UnityEngine.Vector3(0, 3.5f, -7.45f);

                GetComponent<UnityEngine.Rigidbody>().velocity =
                    new UnityEngine.Vector3(0, 0, 0);
                GetComponent<UnityEngine.Rigidbody>().angularVelocity =
                    new UnityEngine.Vector3(0, 0, 0);
            }

            // Linear plus angular speed times 0.666: a ball moving at 1 with spin 0.5 gives 0.999.
            ballmotion[mynumber] = (GetComponent<UnityEngine.Rigidbody>().velocity.magnitude
                                    +
                                    GetComponent<UnityEngine.Rigidbody>().angularVelocity.magnitude) *
                                   0.666f;
            // A ball on the table (above y 4.3) whose value is under 1 is brought to rest at once,
            // so slow rolling ends in a single step.
            if (transform.position.y <= 4.3f || ballmotion[mynumber] >= 1)
            {
            }
            else
            {
                GetComponent<UnityEngine.Rigidbody>().velocity =
                    new UnityEngine.Vector3(0, 0, 0);
                GetComponent<UnityEngine.Rigidbody>().angularVelocity =
                    new UnityEngine.Vector3(0, 0, 0);
            }
        }

        // During online playback every ball reports 10, so balls read as moving.
        if (GUINavegation.isplaybackonline)
            ballmotion[mynumber] = 10;

        if (GUINavegation.isreplaying)
            return;

        // The rules below run in modes 0 and 1, and in mode 2 only on the shooting side after the
        // shot started; higher modes stop here. Returning early also skips the prevmotion update
        // at the end.
        if (GUISettingss.selectionMode >= 2 && (GUISettingss.selectionMode != 2 || GUISettingss.myturn != GUINavegation.currentplayer || !GUINavegation.shotstarted))
            return;

        // A ball counts as pocketed the first time it is below y 4 while not held; the flag makes
        // this run once per ball.
        if (transform.position.y < 4 && !ballGrabbed && !pocketed[mynumber])
        {
            pocketed[mynumber] = true;
            if (GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin)
                ((UnityEngine.NetworkView) GetComponent("NetworkView")).RPC("RemotePocketed", UnityEngine.RPCMode.Others, new object[]
                                                                                                                        {
                                                                                                                            mynumber
                                                                                                                        });
            // Solids are 1 to 7 and stripes 9 to 15; each loop stays true only if every ball of
            // its set is pocketed.
            solidsin = true;
            i = 1;
            do
            {
                if (pocketed[i] == false)
                    solidsin = false;

                i = i + 1;
            } while (i < 8);

            stripesin = true;
            i = 9;
            do
            {
                if (pocketed[i] == false)
                    stripesin = false;

                i = i + 1;
            } while (i < 16);

            // Cleared-group flags are set only while the 8 is still up. groupballs1 is player 1's
            // group: with "Stripe" and 9 to 15 all down, allin1 becomes true; with 1 to 7 all
            // down, allin2. Nothing in this method clears them.
            if (pocketed[8] == false)
            {
                if (Ball_Spin_8Ball.groupballs1 == "Solid" && solidsin || Ball_Spin_8Ball.groupballs1 == "Stripe" && stripesin)
                    Ball_Spin_8Ball.allin1 = true;

                if (Ball_Spin_8Ball.groupballs1 == "Solid" && stripesin || Ball_Spin_8Ball.groupballs1 == "Stripe" && solidsin)
                    Ball_Spin_8Ball.allin2 = true;
            }

            // A pocket scores 5 for the shooter only on a valid shot and only for a ball of the
            // shooter's group, or for any ball but the cue ball while groups are open; the 8
            // therefore scores only while groups are open. tempscore collects this shot's gain so
            // a scratch can take it back.
            if (GUINavegation.validshot && mynumber > 0 && (Ball_Spin_8Ball.groupballs1 == "Solid" && GUINavegation.currentplayer == 1 && mynumber < 8 || (Ball_Spin_8Ball.groupballs1 == "Stripe" && GUINavegation.currentplayer == 1 && mynumber > 8 || (Ball_Spin_8Ball.groupballs1 == "Stripe" && GUINavegation.currentplayer == 2 && mynumber < 8 || (Ball_Spin_8Ball.groupballs1 == "Solid" && GUINavegation.currentplayer == 2 && mynumber > 8 || Ball_Spin_8Ball.groupballs1 == "None")))))
            {
                if (GUINavegation.currentplayer == 1)
                {
                    GUINavegation.score1 += 5;
                    GUINavegation.tempscore += 5;
                }
                else
                {
                    GUINavegation.score2 += 5;
                    GUINavegation.tempscore += 5;
                }

                SpeakString(phrases[UnityScript.Lang.UnityBuiltins.parseInt(UnityEngine.Mathf.Round(UnityEngine.Random.Range(0, 16)))]);
                GUINavegation.ballpocketed = true;
                // Online, peers speak a praise phrase and receive the updated counters.
                if (GUISettingss.selectionMode == 2)
                {
                    ((UnityEngine.NetworkView) GetComponent("NetworkView")).RPC("RemotePhrase", UnityEngine.RPCMode.Others, new object[0]);
                    ((UnityEngine.NetworkView) GetComponent("NetworkView")).RPC("RemoteScore", UnityEngine.RPCMode.Others, new object[]
                                                                                                                           {
                                                                                                                               GUINavegation.turns1,
                                                                                                                               GUINavegation.turns2,
                                                                                                                               GUINavegation.score1,
                                                                                                                               GUINavegation.score2,
                                                                                                                               GUINavegation.rounds1,
                                                                                                                               GUINavegation.rounds2
                                                                                                                           });
                }
            }
        }

        // End of shot, handled once by the cue ball: shotstarted is set at firing and cleared
        // here, and the test on prevmotion catches the first frame in which every ball is at rest.
        if (mynumber == 0 && GUINavegation.shotstarted && Ball_Spin_8Ball.allstopped && prevmotion == false)
        {
            computershot = false;
            GUINavegation.shotstarted = false;
            // Solo mode counts the turn here, because changeplayer, which counts turns otherwise,
            // is only called in the modes handled below.
            if (GUISettingss.selectionMode == 0)
                GUINavegation.turns1++;

            if (GUINavegation.shotcount > 5)
                GUINavegation.checklicense = true;

            // Scratch: the cue ball returns to initpos with ball in hand, in solo mode every time
            // and in other modes only while the 8 is up, since a scratch on the 8 ends the game
            // below. Online, this side drops ball in hand and RemoteWhiteGrab gives it to the
            // peer. Only solo mode clears pocketed[0] here; the other modes still read it in the
            // scratch block below.
            if (pocketed[0])
            {
                if (GUISettingss.selectionMode == 0 || GUISettingss.selectionMode >= 1 && pocketed[8] == false)
                {
                    kitchenstart = false;
                    CameraControl.whitegrabbed = true;
                    if (GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin)
                    {
                        CameraControl.whitegrabbed = false;
                        ((UnityEngine.NetworkView) GetComponent("NetworkView")).RPC("RemoteWhiteGrab", UnityEngine.RPCMode.Others, new object[0]);
                    }

                    if (GUISettingss.selectionMode == 0)
                    {
                        pocketed[0] = false;
                        SpeakString("Fault. Relocate the ball");
                    }

                    // Respotwhite waits a frame, moves the cue ball to initpos and nudges it off
                    // any ball it overlaps.
                    StartCoroutine(Respotwhite());
                    if (GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin)
                        ((UnityEngine.NetworkView) GetComponent("NetworkView")).RPC("RemoteRespotwhite", UnityEngine.RPCMode.Others, new object[0]);
                }
            }

            // Rules for two-player and computer games; each block tests its own combination of
            // flags, and earlier blocks change flags that later ones read.
            if (GUISettingss.selectionMode >= 1)
            {
                // No legal first contact, no scratch and no 8: foul. The opponent gets ball in
                // hand anywhere on the table (kitchenstart cleared) and the turn passes.
                if (!GUINavegation.validshot && pocketed[0] == false && pocketed[8] == false)
                {
                    kitchenstart = false;
                    CameraControl.whitegrabbed = true;
                    if (GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin)
                    {
                        CameraControl.whitegrabbed = false;
                        ((UnityEngine.NetworkView) GetComponent("NetworkView")).RPC("RemoteWhiteGrab", UnityEngine.RPCMode.Others, new object[0]);
                    }

                    changeplayer("Fault. Relocate the ball. ");
                    // RemoteScore goes out before ChangeRemotePlayer, which does not update
                    // counters itself.
                    if (GUISettingss.selectionMode == 2)
                    {
                        ((UnityEngine.NetworkView) GetComponent("NetworkView")).RPC("RemoteScore", UnityEngine.RPCMode.Others, new object[]
                                                                                                                               {
                                                                                                                                   GUINavegation.turns1,
                                                                                                                                   GUINavegation.turns2,
                                                                                                                                   GUINavegation.score1,
                                                                                                                                   GUINavegation.score2,
                                                                                                                                   GUINavegation.rounds1,
                                                                                                                                   GUINavegation.rounds2
                                                                                                                               });
                        ((UnityEngine.NetworkView) GetComponent("NetworkView")).RPC("ChangeRemotePlayer", UnityEngine.RPCMode.Others, new object[]
                                                                                                                                      {
                                                                                                                                          "Fault. Relocate the ball. "
                                                                                                                                      });
                    }
                }

                // Legal shot that pocketed nothing: the turn passes without a fault message.
                if (GUINavegation.validshot && GUINavegation.ballpocketed == false && pocketed[0] == false && pocketed[8] == false)
                {
                    changeplayer(string.Empty);
                    if (GUISettingss.selectionMode == 2)
                    {
                        ((UnityEngine.NetworkView) GetComponent("NetworkView")).RPC("RemoteScore", UnityEngine.RPCMode.Others, new object[]
                                                                                                                               {
                                                                                                                                   GUINavegation.turns1,
                                                                                                                                   GUINavegation.turns2,
                                                                                                                                   GUINavegation.score1,
                                                                                                                                   GUINavegation.score2,
                                                                                                                                   GUINavegation.rounds1,
                                                                                                                                   GUINavegation.rounds2
                                                                                                                               });
                        ((UnityEngine.NetworkView) GetComponent("NetworkView")).RPC("ChangeRemotePlayer", UnityEngine.RPCMode.Others, new object[]
                                                                                                                                      {
                                                                                                                                          string.Empty
                                                                                                                                      });
                    }
                }

                // Scratch while the 8 is up: the shot is voided, its points are taken back and the
                // turn passes. A shooter who potted two own balls (+10) and then scratched ends
                // the shot at net 0. Setting validshot false also skips the group and pocket
                // blocks below.
                if (pocketed[0])
                {
                    if (pocketed[8] == false)
                    {
                        pocketed[0] = false;
                        GUINavegation.validshot = false;
                        if (GUINavegation.currentplayer == 1)
                            GUINavegation.score1 -= GUINavegation.tempscore;
                        else
                            GUINavegation.score2 -= GUINavegation.tempscore;

                        changeplayer("Fault. Relocate the ball. ");
                        if (GUISettingss.selectionMode == 2)
                        {
                            ((UnityEngine.NetworkView) GetComponent("NetworkView")).RPC("RemoteScore", UnityEngine.RPCMode.Others, new object[]
                                                                                                                                   {
                                                                                                                                       GUINavegation.turns1,
                                                                                                                                       GUINavegation.turns2,
                                                                                                                                       GUINavegation.score1,
                                                                                                                                       GUINavegation.score2,
                                                                                                                                       GUINavegation.rounds1,
                                                                                                                                       GUINavegation.rounds2
                                                                                                                                   });
                            ((UnityEngine.NetworkView) GetComponent("NetworkView")).RPC("ChangeRemotePlayer", UnityEngine.RPCMode.Others, new object[]
                                                                                                                                          {
                                                                                                                                              "Fault. Relocate the ball. "
                                                                                                                                          });
                        }
                    }
                    else
                    {
                        // Scratch with the 8 down: the shooter loses this shot's points and the
                        // opponent is declared winner.
                        GUINavegation.validshot = false;
                        if (GUINavegation.currentplayer == 1)
                        {
                            GUINavegation.score1 -= GUINavegation.tempscore;
                            GUINavegation.winner = GUISettingss.player2;
                        }
                        else
                        {
                            GUINavegation.score2 -= GUINavegation.tempscore;
                            GUINavegation.winner = GUISettingss.player1;
                        }

                        if (GUINavegation.winner == GUISettingss.player1)
                            SpeakString("Player1 is the winner");
                        else
                            SpeakString("Player2 is the winner");
                        GUINavegation.finished = true;
                        if (GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin)
                        {
                            ((UnityEngine.NetworkView) GetComponent("NetworkView")).RPC("RemoteScore", UnityEngine.RPCMode.Others, new object[]
                                                                                                                                   {
                                                                                                                                       GUINavegation.turns1,
                                                                                                                                       GUINavegation.turns2,
                                                                                                                                       GUINavegation.score1,
                                                                                                                                       GUINavegation.score2,
                                                                                                                                       GUINavegation.rounds1,
                                                                                                                                       GUINavegation.rounds2
                                                                                                                                   });
                            ((UnityEngine.NetworkView) GetComponent("NetworkView")).RPC("RemoteFinishGame", UnityEngine.RPCMode.Others, new object[]
                                                                                                                                        {
                                                                                                                                            GUINavegation.winner
                                                                                                                                        });
                        }
                    }
                }

                // The first legal pocket with groups open assigns groups by majority of pocketed
                // solids against stripes, counting every ball down so far. With 2 solids and 1
                // stripe down, player 1 shooting gets "Solid"; player 2 shooting sets groupballs1
                // to "Stripe", leaving player 2 the solids. A tie assigns nothing and groups stay
                // open.
                if (GUINavegation.validshot && GUINavegation.ballpocketed && pocketed[0] == false && Ball_Spin_8Ball.groupballs1 == "None")
                {
                    score_0 = 0;
                    score_1 = 0;
                    i = 1;
                    do
                    {
                        if (pocketed[i])
                            score_0++;

                        i = i + 1;
                    } while (i <= 7);

                    i = 9;
                    do
                    {
                        if (pocketed[i])
                            score_1++;

                        i = i + 1;
                    } while (i <= 15);

                    if (GUINavegation.currentplayer == 1 && score_0 > score_1 || GUINavegation.currentplayer == 2 && score_0 < score_1)
                    {
                        Ball_Spin_8Ball.groupballs1 = "Solid";
                        Ball_Spin_8Ball.distributeflag = true;
                        if (GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin)
                            ((UnityEngine.NetworkView) GetComponent("NetworkView")).RPC("RemoteAssignGroup", UnityEngine.RPCMode.Others, new object[]
                                                                                                                                         {
                                                                                                                                             "Solid"
                                                                                                                                         });
                    }

                    if (GUINavegation.currentplayer == 1 && score_0 < score_1 || GUINavegation.currentplayer == 2 && score_0 > score_1)
                    {
                        Ball_Spin_8Ball.groupballs1 = "Stripe";
                        Ball_Spin_8Ball.distributeflag = true;
                        if (GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin)
                            ((UnityEngine.NetworkView) GetComponent("NetworkView")).RPC("RemoteAssignGroup", UnityEngine.RPCMode.Others, new object[]
                                                                                                                                         {
                                                                                                                                             "Stripe"
                                                                                                                                         });
                    }
                }

                // A shooter who keeps the table after clearing their group is asked to select a
                // pocket for the 8.
                if (GUINavegation.validshot && GUINavegation.ballpocketed && pocketed[0] == false && pocketed[8] == false)
                {
                    if (GUINavegation.currentplayer == 2 && Ball_Spin_8Ball.allin2 || GUINavegation.currentplayer == 1 && Ball_Spin_8Ball.allin1)
                    {
                        Ball_Spin_8Ball.showpockets = true;
                        if (GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin)
                            ((UnityEngine.NetworkView) GetComponent("NetworkView")).RPC("RemoteShowPockets", UnityEngine.RPCMode.Others, new object[0]);
                    }
                }

                // When shotcount is 2, the 8 going down without the cue ball wins for the shooter.
                if (GUINavegation.shotcount == 2 && pocketed[8] && pocketed[0] == false)
                {
                    if (GUINavegation.currentplayer == 1)
                        GUINavegation.winner = GUISettingss.player1;
                    else
                        GUINavegation.winner = GUISettingss.player2;
                    if (GUINavegation.winner == GUISettingss.player1)
                        SpeakString("Player1 is the winner");
                    else
                        SpeakString("Player2 is the winner");
                    GUINavegation.finished = true;
                    if (GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin)
                        ((UnityEngine.NetworkView) GetComponent("NetworkView")).RPC("RemoteFinishGame", UnityEngine.RPCMode.Others, new object[]
                                                                                                                                     {
                                                                                                                                         GUINavegation.winner
                                                                                                                                     });
                }

                // When shotcount is above 2, the 8 going down loses for the shooter if their group
                // is not cleared, or if it is cleared but the shot was not valid.
                if (GUINavegation.shotcount > 2 && pocketed[8] && (Ball_Spin_8Ball.allin1 == false && GUINavegation.currentplayer == 1 || (Ball_Spin_8Ball.allin2 == false && GUINavegation.currentplayer == 2 || (Ball_Spin_8Ball.allin1 && GUINavegation.currentplayer == 1 && GUINavegation.validshot == false || (Ball_Spin_8Ball.allin2 && GUINavegation.currentplayer == 2 && GUINavegation.validshot == false)))))
                {
                    if (GUINavegation.currentplayer == 2)
                        GUINavegation.winner = GUISettingss.player1;
                    else
                        GUINavegation.winner = GUISettingss.player2;
                    if (GUINavegation.winner == GUISettingss.player1)
                        SpeakString("Player1 is the winner");
                    else
                        SpeakString("Player2 is the winner");
                    GUINavegation.finished = true;
                    if (GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin)
                        ((UnityEngine.NetworkView) GetComponent("NetworkView")).RPC("RemoteFinishGame", UnityEngine.RPCMode.Others, new object[]
                                                                                                                                     {
                                                                                                                                         GUINavegation.winner
                                                                                                                                     });
                }

                // A valid shot on the 8 after clearing the group wins only if the 8 fell in the
                // pocket chosen earlier (selectedpocket equals pocketedpocket); any other pocket
                // hands the win to the opponent.
                if (GUINavegation.validshot && pocketed[8] && (Ball_Spin_8Ball.allin1 && GUINavegation.currentplayer == 1 || Ball_Spin_8Ball.allin2 && GUINavegation.currentplayer == 2))
                {
                    if (Ball_Spin_8Ball.selectedpocket == Ball_Spin_8Ball.pocketedpocket)
                    {
                        if (GUINavegation.currentplayer == 1)
                            GUINavegation.winner = GUISettingss.player1;
                        else
                            GUINavegation.winner = GUISettingss.player2;
                    }
                    else
                    {
                        if (GUINavegation.currentplayer == 2)
                            GUINavegation.winner = GUISettingss.player1;
                        else
                            GUINavegation.winner = GUISettingss.player2;
                    }

                    if (GUINavegation.winner == GUISettingss.player1)
                        SpeakString("Player1 is the winner");
                    else
                        SpeakString("Player2 is the winner");
                    GUINavegation.finished = true;
                    if (GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin)
                        ((UnityEngine.NetworkView) GetComponent("NetworkView")).RPC("RemoteFinishGame", UnityEngine.RPCMode.Others, new object[]
                                                                                                                                     {
                                                                                                                                         GUINavegation.winner
                                                                                                                                     });
                }
            }
        }

        // Only the cue ball records prevmotion, so every ball reads one shared value per frame.
        if (mynumber != 0)
            return;

        prevmotion = Ball_Spin_8Ball.allstopped;
    }

    /// <summary>
    /// Handles contacts during live play. Between balls it records collision info, plays the click
    /// and, on the cue ball, counts hits and judges the first contact. Touching an object whose
    /// name contains Banda ends a grab.
    /// </summary>
    public virtual void OnCollisionEnter(UnityEngine.Collision collision)
    {
        float temp_local0;
        if (collision.gameObject.name.IndexOf("Ball") > -1 && GUINavegation.isreplaying == false && GUINavegation.isplaybackonline == false)
        {
            // Contacts slower than 1 are not recorded; the text is the other ball's name, "#",
            // then the speed.
            if (collision.relativeVelocity.magnitude > 1)
                collisioninfo = collision.gameObject.name + "#" + collision.relativeVelocity.magnitude;

            if (pocketed[mynumber] == false)
            {
                // Volume factor 0.5 + speed/75, multiplied by volumeFX and then squared: speed 15
                // gives 0.7, and with volumeFX 1 the volume is 0.49. Pocketed balls stay silent.
                temp_local0 = 0.5f + collision.relativeVelocity.magnitude / 75;
                GetComponent<UnityEngine.AudioSource>().volume = GUISettingss.volumeFX * temp_local0;
                GetComponent<UnityEngine.AudioSource>().volume =
                    GetComponent<UnityEngine.AudioSource>().volume *
                    GetComponent<UnityEngine.AudioSource>().volume;
                GetComponent<UnityEngine.AudioSource>().Play();
                if (GUISettingss.selectionMode == 2)
                    ((UnityEngine.NetworkView) GetComponent("NetworkView")).RPC("PlayHit", UnityEngine.RPCMode.Others, new object[]
                                                                                                                      {
                                                                                                                          temp_local0
                                                                                                                      });
            }

            // hits is reset to 0 when a shot fires, so a value of 1 marks the cue ball's first
            // contact of the shot.
            if (mynumber == 0)
                GUINavegation.hits++;

            // The first contact is legal with groups open, with a ball of the shooter's group, or
            // with the 8 once the shooter's group is cleared. Substring(5) drops the five
            // characters "Ball " from a name such as "Ball 12", leaving 12. validshot is only set
            // true here and is reset when a shot fires.
            if (mynumber == 0 && GUINavegation.hits == 1 && (Ball_Spin_8Ball.groupballs1 == "None" || (UnityScript.Lang.UnityBuiltins.parseInt(collision.gameObject.name.Substring(5)) < 8 && Ball_Spin_8Ball.groupballs1 == "Solid" && GUINavegation.currentplayer == 1 || (UnityScript.Lang.UnityBuiltins.parseInt(collision.gameObject.name.Substring(5)) > 8 && Ball_Spin_8Ball.groupballs1 == "Stripe" && GUINavegation.currentplayer == 1 || (UnityScript.Lang.UnityBuiltins.parseInt(collision.gameObject.name.Substring(5)) < 8 && Ball_Spin_8Ball.groupballs1 == "Stripe" && GUINavegation.currentplayer == 2 || (UnityScript.Lang.UnityBuiltins.parseInt(collision.gameObject.name.Substring(5)) > 8 && Ball_Spin_8Ball.groupballs1 == "Solid" && GUINavegation.currentplayer == 2 || (UnityScript.Lang.UnityBuiltins.parseInt(collision.gameObject.name.Substring(5)) == 8 && Ball_Spin_8Ball.allin1 && GUINavegation.currentplayer == 1 || UnityScript.Lang.UnityBuiltins.parseInt(collision.gameObject.name.Substring(5)) == 8 && Ball_Spin_8Ball.allin2 && GUINavegation.currentplayer == 2)))))))
                GUINavegation.validshot = true;
        }

        if (collision.gameObject.name.IndexOf("Banda") > -1)
        {
            ballGrabbed = false;
            CameraControl.cameraGrabbed = false;
            GetComponent<UnityEngine.Collider>().isTrigger = false;
        }

        return;
    }

    /// <summary>
    /// Desktop click. If the cue ball is being placed, the click drops it. Otherwise, on the cue
    /// ball with all balls stopped, no message showing, no pocket choice pending and this side to
    /// play, it shows the stick and aiming line and starts aiming from the ball's own position.
    /// </summary>
    public virtual void OnMouseDown()
    {
        if (!PlayIntroSound.isMobile)
        {
            if (CameraControl.whitegrabbed && mynumber == 0)
            {
                GetComponent<UnityEngine.Rigidbody>().velocity =
                    new UnityEngine.Vector3(0, 0, 0);
                GetComponent<UnityEngine.Rigidbody>().angularVelocity =
                    new UnityEngine.Vector3(0, 0, 0);
                CameraControl.whitegrabbed = false;
            }
            else
            {
                if (GUISettingss.selectionMode == 1 && GUISettingss.computer && GUINavegation.currentplayer == 2)
                    return;

                // A pending pocket selection blocks aiming: the reminder is spoken, and the next
                // check fails because pocketson is still true.
                if (Ball_Spin_8Ball.pocketson && mynumber == 0 &&
                    (GUISettingss.selectionMode <= 1 ||
                     GUISettingss.selectionMode == 2 && GUISettingss.myturn == GUINavegation.currentplayer))
                    SpeakString("Please select the pocket first");
                if (Ball_Spin_8Ball.allstopped && mynumber == 0 && !GUINavegation.messagenabler &&
                    Ball_Spin_8Ball.pocketson == false &&
                    (GUISettingss.selectionMode <= 1 ||
                     GUISettingss.selectionMode == 2 && GUISettingss.myturn == GUINavegation.currentplayer))
                {
                    Stick_Control.showme = true;
                    cuestick.transform.position = transform.position;
                    ballx = UnityEngine.Screen.width * ballposition[mynumber].x;
                    bally = UnityEngine.Screen.height * ballposition[mynumber].y;
                    shootingline.gameObject.GetComponent<UnityEngine.Renderer>().enabled = true;
                    shootinglineEnd.gameObject.GetComponent<UnityEngine.Renderer>().enabled = true;
                    GUINavegation.allowswap = true;
                    shootpointer = transform.position;
                }
            }
        }
    }

    /// <summary>
    /// Free mode only: pressing the right button over this ball while all balls are stopped picks
    /// it up. The collider becomes a trigger so the ball passes through others while Update moves
    /// it, and the camera stops rotating and zooming.
    /// </summary>
    public virtual void OnMouseOver()
    {
        if (!PlayIntroSound.isMobile && UnityEngine.Input.GetMouseButtonDown(1) && Ball_Spin_8Ball.allstopped &&
            GUISettingss.selectionMode == 0)
        {
            ballGrabbed = true;
            CameraControl.cameraRotable = false;
            CameraControl.cameraZoom = false;
            CameraControl.cameraGrabbed = true;
            GetComponent<UnityEngine.Collider>().isTrigger = true;
        }
    }

    /// <summary>
    /// Puts the ball back at initpos with up to 0.02 of random offset on x and z, a random
    /// orientation and no motion; the K key calls it on every ball.
    /// </summary>
    public virtual void rerack()
    {
        UnityEngine.Vector3 tttp;
        tttp = new UnityEngine.Vector3(UnityEngine.Random.Range(-0.02f, 0.02f), 0, UnityEngine.Random.Range(-0.02f, 0.02f));
        transform.position = initpos + tttp;
        transform.rotation = UnityEngine.Random.rotation;
        GetComponent<UnityEngine.Rigidbody>().velocity =
            new UnityEngine.Vector3(0, 0, 0);
        GetComponent<UnityEngine.Rigidbody>().angularVelocity =
            new UnityEngine.Vector3(0, 0, 0);
    }

    /// <summary>
    /// Sets up references, shared arrays and the aiming line's size, then either builds a fresh
    /// rack on RESTART or restores the positions saved by LateUpdate.
    /// </summary>
    public virtual void Start()
    {
        spinScript = (Ball_Spin_8Ball) spinball.GetComponent("Ball_Spin_8Ball");
        if (GUISettingss.reflective == false)
            GetComponent<UnityEngine.Renderer>().materials = nonreflective;

        // Every ball's Start replaces these shared arrays; Update and LateUpdate refill each
        // ball's entry every frame.
        ballmotion = new float[16];
        ballposition = new UnityEngine.Vector3[16];
        CameraControl.cameraRotable = false;
        CameraControl.cameraZoom = false;
        computershot = false;
        computingshot = false;
        currentcueangle = 180;
        currentxpos = UnityEngine.Screen.width / 2;
        paused = false;
        // Sixteen phrases, indexes 0 to 15, picked at random when a ball scores.
        phrases = new string[]
                  {
                      "Splendid shot!", "Wonderful shot!", "Outstanding shot!", "Very Good shot!", "Excellent shot!",
                      "Beautiful shot!", "Marvelous shot!", "Big shot!", "Huge shot!", "Sweet shot!", "Lovely shot!",
                      "Super shot!", "Cool shot!", "Awesome shot!", "Great shot!", "Fantastic shot!"
                  };
        prevmotion = true;
        pushstick = false;
        relocating = false;
        stickvel = 0;
        targetball = 1;
        UnityEngine.GameObject aux_go;
        aux_go = UnityEngine.GameObject.Find("Trajectories");
        traj =
            (TrajectoriesControl)
            aux_go.GetComponent("TrajectoriesControl");
        worldposition = new UnityEngine.Vector3[16];
        UnityEngine.Vector3 temp_scale;
        // The line and its end marker get a uniform scale equal to GUISettingss.shootline, one of
        // the values the L key cycles through.
        temp_scale = shootingline.transform.localScale;
        temp_scale.x = GUISettingss.shootline;
        shootingline.transform.localScale = temp_scale;
        temp_scale = shootingline.transform.localScale;
        temp_scale.y = GUISettingss.shootline;
        shootingline.transform.localScale = temp_scale;
        temp_scale = shootingline.transform.localScale;
        temp_scale.z = GUISettingss.shootline;
        shootingline.transform.localScale = temp_scale;
        temp_scale = shootinglineEnd.transform.localScale;
        temp_scale.x = GUISettingss.shootline;
        shootinglineEnd.transform.localScale = temp_scale;
        temp_scale = shootinglineEnd.transform.localScale;
        temp_scale.y = GUISettingss.shootline;
        shootinglineEnd.transform.localScale = temp_scale;
        temp_scale = shootinglineEnd.transform.localScale;
        temp_scale.z = GUISettingss.shootline;
        shootinglineEnd.transform.localScale = temp_scale;
        // Fresh rack: the ball's scene position becomes its home spot, both in initpos and in
        // GUINavegation.initposition, which LateUpdate uses for balls that fall off. The cue ball
        // starts in hand and limited to x -7 or less, except online when it is the peer's turn.
        if (GUINavegation.gamestate == "RESTART")
        {
            ballGrabbed = false;
            CameraControl.cameraGrabbed = false;
            CameraControl.whitegrabbed = true;
            kitchenstart = true;
            if (GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin && GUISettingss.myturn != GUINavegation.currentplayer)
            {
                CameraControl.whitegrabbed = false;
                kitchenstart = false;
            }

            pocketed[mynumber] = false;
            initpos = transform.position;
            GUINavegation.initposition[mynumber] = transform.position;
            rerack();
            Ball_Spin_8Ball.playinitrack = true;
            // The turn announcement is made once, by the cue ball, in every mode except solo.
            if (mynumber == 0 && GUISettingss.selectionMode > 0)
            {
                if (GUINavegation.currentplayer == 1)
                    SpeakString("Your turn Player 1");
                else
                    SpeakString("Your turn Player 2");
            }
        }
        else
        {
            // Restores the position saved by LateUpdate; only the cue ball adopts it as its new
            // initpos.
            transform.position = GUINavegation.savedposition[mynumber];
            transform.rotation = GUINavegation.savedrotation[mynumber];
            GetComponent<UnityEngine.Rigidbody>().velocity =
                new UnityEngine.Vector3(0, 0, 0);
            GetComponent<UnityEngine.Rigidbody>().angularVelocity =
                new UnityEngine.Vector3(0, 0, 0);
            if (mynumber == 0)
                initpos = transform.position;

            Ball_Spin_8Ball.playinitrack = false;
        }

        return;
    }

    /// <summary>
    /// Per frame: clamps height, runs the stroke and fires the cue ball, moves a held or in-hand
    /// ball under the pointer, handles keys, starts the computer's turn, and on mobile handles
    /// touch aiming and release.
    /// </summary>
    public virtual void Update()
    {
        UnityEngine.Collider[] colsphere;
        bool miss;
        UnityEngine.Vector3 temp_vector;
        // Raised every frame because Unity's default cap on angular speed is far lower and would
        // clip the spin applied at firing.
        GetComponent<UnityEngine.Rigidbody>().maxAngularVelocity = 1000;
        // Same height clamp as FixedUpdate, also applied on rendered frames.
        if (transform.position.y <= 4.460135f)
        {
        }
        else
        {
            temp_vector = transform.position;
            temp_vector.y = 4.46013f;
            transform.position = temp_vector;
        }

        // Stroke: the stick's local x starts at power/50 and falls by a growing step of 0.2, 0.4,
        // 0.6 and so on. From 2 (power 100) it reaches about 0 after 4 frames and passes below 0
        // on the 5th, which strikes the ball. The stroke only advances while every ball is
        // stopped.
        if (mynumber == 0 && pushstick && Ball_Spin_8Ball.allstopped)
        {
            kitchenstart = false;
            stickvel += 0.2f;
            temp_vector = stick.transform.localPosition;
            temp_vector.x = stick.transform.localPosition.x - stickvel;
            stick.transform.localPosition = temp_vector;
            if (stick.transform.localPosition.x >= 0)
            {
            }
            else
            {
                temp_vector = stick.transform.localPosition;
                temp_vector.x = 0;
                stick.transform.localPosition = temp_vector;
                pushstick = false;
                stickvel = 0;
                // Spin scale from power: power 150 gives 1.5.
                angvelmult = new UnityEngine.Vector2(deltax, deltay).magnitude / 100;
                // Normal stroke: spinball's yaw becomes side spin about y, and its pitch becomes
                // roll split between x and z by the shot's heading. Angles above 180 are read as
                // negative, so 350 becomes -10.
                if (Ball_Spin_8Ball.Masse == false)
                {
                    tempanglez = spinball.transform.localEulerAngles.y;
                    if (tempanglez <= 180)
                    {
                    }
                    else
                    {
                        tempanglez -= 360;
                    }

                    temp_vector = GetComponent<UnityEngine.Rigidbody>().angularVelocity;
                    temp_vector.y = tempanglez * angvelmult;
                    GetComponent<UnityEngine.Rigidbody>().angularVelocity = temp_vector;
                    // Cushion_hit gets a nonzero spin speed only when side spin is applied.
                    if (tempanglez != 0)
                        Cushion_hit.spinspeed = 0.6f;
                    else
                        Cushion_hit.spinspeed = 0;

                    tempanglexy = spinball.transform.localEulerAngles.x;
                    if (tempanglexy <= 180)
                    {
                    }
                    else
                    {
                        tempanglexy -= 360;
                    }

                    // Roll split by heading Atan2(deltax, deltay): x takes -pitch × cos and z
                    // takes pitch × sin. A drag with deltax 0 and deltay positive sends the ball
                    // along -z and puts all roll on x.
                    tempanglex = -tempanglexy *
                                 UnityEngine.Mathf.Cos(UnityEngine.Mathf.Atan2(deltax, deltay));
                    tempangley = tempanglexy *
                                 UnityEngine.Mathf.Sin(UnityEngine.Mathf.Atan2(deltax, deltay));
                    temp_vector = GetComponent<UnityEngine.Rigidbody>().angularVelocity;
                    temp_vector.x = tempanglex * angvelmult;
                    GetComponent<UnityEngine.Rigidbody>().angularVelocity = temp_vector;
                    temp_vector = GetComponent<UnityEngine.Rigidbody>().angularVelocity;
                    temp_vector.z = tempangley * angvelmult;
                    GetComponent<UnityEngine.Rigidbody>().angularVelocity = temp_vector;
                    // Spin costs speed: with no spin velmult is 100/270, about 0.37, so full power
                    // 210 gives a speed of about 78; spin angles of combined length 30 drop it to
                    // 70/270, about 0.26.
                    velmult = (100 - new UnityEngine.Vector2(tempanglexy, tempanglez).magnitude) / 270;
                }
                else
                {
                    // Masse stroke: both spin angles feed the x and z spin, the yaw through the
                    // heading measured from x instead of z, and velmult divides by 1000 instead of
                    // 270, so the ball leaves about 3.7 times slower.
                    tempanglez = spinball.transform.localEulerAngles.y;
                    if (tempanglez <= 180)
                    {
                    }
                    else
                    {
                        tempanglez -= 360;
                    }

                    tempanglexy = spinball.transform.localEulerAngles.x;
                    if (tempanglexy <= 180)
                    {
                    }
                    else
                    {
                        tempanglexy -= 360;
                    }

                    tempanglex = -tempanglexy *
                                 UnityEngine.Mathf.Cos(UnityEngine.Mathf.Atan2(deltax, deltay))
                                 -
                                 tempanglez *
                                 UnityEngine.Mathf.Cos(UnityEngine.Mathf.Atan2(deltay, deltax));
                    tempangley = tempanglexy *
                                 UnityEngine.Mathf.Sin(UnityEngine.Mathf.Atan2(deltax, deltay))
                                 -
                                 tempanglez *
                                 UnityEngine.Mathf.Sin(UnityEngine.Mathf.Atan2(deltay, deltax));
                    temp_vector = GetComponent<UnityEngine.Rigidbody>().angularVelocity;
                    temp_vector.x = tempanglex * angvelmult;
                    GetComponent<UnityEngine.Rigidbody>().angularVelocity = temp_vector;
                    temp_vector = GetComponent<UnityEngine.Rigidbody>().angularVelocity;
                    temp_vector.z = tempangley * angvelmult;
                    GetComponent<UnityEngine.Rigidbody>().angularVelocity = temp_vector;
                    velmult = (100 - new UnityEngine.Vector2(tempanglexy, tempanglez).magnitude) / 1000;
                }

                // The ball moves opposite to the drag; its y velocity is left unchanged.
                temp_vector = GetComponent<UnityEngine.Rigidbody>().velocity;
                temp_vector.x = -deltax * velmult;
                GetComponent<UnityEngine.Rigidbody>().velocity = temp_vector;
                temp_vector = GetComponent<UnityEngine.Rigidbody>().velocity;
                temp_vector.z = -deltay * velmult;
                GetComponent<UnityEngine.Rigidbody>().velocity = temp_vector;
                // Resets the per-shot state that OnCollisionEnter and LateUpdate fill in and
                // judge: valid first contact, pockets, the shot's points and the hit count. Spin
                // and masse are cleared for the next shot.
                Stick_Control.hideme = true;
                GUINavegation.validshot = false;
                GUINavegation.ballpocketed = false;
                GUINavegation.tempscore = 0;
                GUINavegation.hits = 0;
                GUINavegation.shotstarted = true;
                if (mynumber == 0)
                    GUINavegation.gamestate = "STARTED";
                spinball.transform.localEulerAngles = new UnityEngine.Vector3(0, 0, 0);
                Ball_Spin_8Ball.Masse = false;
                paused = false;
                // The pre-shot position is saved so B can undo this shot; shotcount counts fired
                // shots and maxshots follows it.
                lastposition = transform.position;
                lastrotation = transform.rotation;
                GUINavegation.shotcount++;
                GUINavegation.maxshots = GUINavegation.shotcount;
            }
        }

        // Moving a ball under the pointer, either a right-button grab in free mode or the cue ball
        // in hand. The pointer is projected at the ball's camera depth and held at table height,
        // then clamped below.
        if (UnityEngine.Input.GetMouseButton(1) && ballGrabbed || CameraControl.whitegrabbed && mynumber == 0)
        {
            CameraControl.cameraRotable = false;
            ballPos = UnityEngine.Camera.main.WorldToViewportPoint(transform.position);
            p = UnityEngine.Camera.main.ScreenToWorldPoint(new UnityEngine.Vector3(UnityEngine.Input.mousePosition.x, UnityEngine.Input.mousePosition.y, ballPos.z));
            transform.position = new UnityEngine.Vector3(p.x, 4.46013f, p.z);
            // In the kitchen the cue ball cannot go past x -7.
            if (CameraControl.whitegrabbed && kitchenstart && mynumber == 0)
            {
                if (transform.position.x <= -7f)
                {
                }
                else
                {
                    transform.position = new UnityEngine.Vector3(-7f, transform.position.y, transform.position.z);
                }
            }

            // Table bounds: z from -5.98 to 6 and x from -12.5 to 12.5.
            if (transform.position.z <= 6f)
            {
            }
            else
            {
                transform.position = new UnityEngine.Vector3(transform.position.x, transform.position.y, 6f);
            }

            if (transform.position.z >= -5.98f)
            {
            }
            else
            {
                transform.position = new UnityEngine.Vector3(transform.position.x, transform.position.y, -5.98f);
            }

            if (transform.position.x <= 12.5f)
            {
            }
            else
            {
                transform.position = new UnityEngine.Vector3(12.5f, transform.position.y, transform.position.z);
            }

            if (transform.position.x >= -12.5f)
            {
            }
            else
            {
                transform.position = new UnityEngine.Vector3(-12.5f, transform.position.y, transform.position.z);
            }

            // Beyond x ±11 the ball is also kept within 8 of (±6, 4.47, 0), which rounds off the
            // corners. From (-12.5, 4.46, 6) the offset to (-6, 4.47, 0) has length about 8.85, so
            // the ball is pulled in to about (-11.88, 4.46, 5.43).
            if (transform.position.x >= -11)
            {
            }
            else
            {
                if ((transform.position - new UnityEngine.Vector3(-6, 4.47f, 0)).magnitude <= 8)
                {
                }
                else
                {
                    transform.position = (transform.position - new UnityEngine.Vector3(-6, 4.47f, 0)).normalized * 8 +
                                         new UnityEngine.Vector3(-6, 4.47f, 0);
                }
            }

            if (transform.position.x <= 11)
            {
            }
            else
            {
                if ((transform.position - new UnityEngine.Vector3(6, 4.47f, 0)).magnitude <= 8)
                {
                }
                else
                {
                    transform.position = (transform.position - new UnityEngine.Vector3(6, 4.47f, 0)).normalized * 8 +
                                         new UnityEngine.Vector3(6, 4.47f, 0);
                }
            }

            // Overlap fix: while the 0.5-radius sphere touches anything but this ball, the ball
            // steps 0.01 toward x 0, then toward z 0; once inside the central square of half-width
            // 0.5 it jumps 2 units toward -x and the loop stops whether or not it is clear. Every
            // step runs within this frame.
            colsphere = UnityEngine.Physics.OverlapSphere(transform.position, 0.5f);
            miss = false;
            while (miss == false && (colsphere.Length > 1 || colsphere.Length == 1 && colsphere[0].name != transform.name))
            {
                if (transform.position.x > 0.5f)
                    transform.position = new UnityEngine.Vector3(transform.position.x - 0.01f, transform.position.y, transform.position.z);

                if (transform.position.x < -0.5f)
                    transform.position = new UnityEngine.Vector3(transform.position.x + 0.01f, transform.position.y, transform.position.z);

                if (transform.position.x <= 0.5f && transform.position.x >= -0.5f)
                {
                    if (transform.position.z > 0.5f)
                        transform.position = new UnityEngine.Vector3(transform.position.x, transform.position.y, transform.position.z - 0.01f);

                    if (transform.position.z < -0.5f)
                        transform.position = new UnityEngine.Vector3(transform.position.x, transform.position.y, transform.position.z + 0.01f);

                    if (transform.position.z <= 0.5f && transform.position.z >= -0.5f)
                    {
                        transform.position = new UnityEngine.Vector3(transform.position.x - 2, transform.position.y, transform.position.z);
                        miss = true;
                    }
                }

                colsphere = UnityEngine.Physics.OverlapSphere(transform.position, 0.5f);
            }
        }

        // Releasing the right button ends a grab and makes the collider solid again.
        if (UnityEngine.Input.GetMouseButton(1) == false && ballGrabbed)
        {
            ballGrabbed = false;
            CameraControl.cameraGrabbed = false;
            GetComponent<UnityEngine.Collider>().isTrigger = false;
        }

        // While the aiming line is visible, the position is saved as the state that B restores.
        if (shootingline.gameObject.GetComponent<UnityEngine.Renderer>().enabled == true)
        {
            lastposition = transform.position;
            lastrotation = transform.rotation;
        }

        if (UnityEngine.Input.GetKeyDown("k"))
            rerack();

        // L, or a double tap by a second finger while the stick is shown, cycles the line scale
        // 0.1 → 0.5 → 1 → 0.1. All three tests read the setting before it changes, so only one of
        // them matches.
        if (UnityEngine.Input.GetKeyDown("l") && mynumber == 0 && !GUINavegation.showchat || UnityEngine.Input.touchCount == 2 && (UnityEngine.Input.GetTouch(1).tapCount == 2 && mynumber == 0 && stick.GetComponent<UnityEngine.Renderer>().enabled == true))
        {
            if (GUISettingss.shootline == 0.1f)
            {
                shootingline.transform.localScale = new UnityEngine.Vector3(0.5f, 0.5f, 0.5f);
                shootinglineEnd.transform.localScale = new UnityEngine.Vector3(0.5f, 0.5f, 0.5f);
                templine = 0.5f;
            }

            if (GUISettingss.shootline == 0.5f)
            {
                shootingline.transform.localScale = new UnityEngine.Vector3(1, 1, 1);
                shootinglineEnd.transform.localScale = new UnityEngine.Vector3(1, 1, 1);
                templine = 1;
            }

            if (GUISettingss.shootline == 1)
            {
                shootingline.transform.localScale = new UnityEngine.Vector3(0.1f, 0.1f, 0.1f);
                shootinglineEnd.transform.localScale = new UnityEngine.Vector3(0.1f, 0.1f, 0.1f);
                templine = 0.1f;
            }

            GUISettingss.shootline = templine;
        }

        // Space stops a ball on the table in free mode.
        if (UnityEngine.Input.GetKeyDown("space"))
        {
            if (transform.position.y <= 4.3f || GUISettingss.selectionMode != 0)
            {
            }
            else
            {
                GetComponent<UnityEngine.Rigidbody>().velocity =
                    new UnityEngine.Vector3(0, 0, 0);
                GetComponent<UnityEngine.Rigidbody>().angularVelocity =
                    new UnityEngine.Vector3(0, 0, 0);
            }
        }

        // Escape cancels aiming: hides the stick and line and swaps the camera back when the
        // direct camera is in use.
        if (UnityEngine.Input.GetKeyDown("escape") && mynumber == 0 &&
            stick.GetComponent<UnityEngine.Renderer>().enabled)
        {
            Stick_Control.hidemenow = true;
            shootingline.gameObject.GetComponent<UnityEngine.Renderer>().enabled = false;
            shootinglineEnd.gameObject.GetComponent<UnityEngine.Renderer>().enabled = false;
            if (GUINavegation.directcamera)
                GUINavegation.swapcam = true;

            GUINavegation.allowswap = false;
        }

        // B, in free mode after more than one shot, puts the ball back where it was before the
        // last shot and stops it.
        if (UnityEngine.Input.GetKeyDown("b") && GUISettingss.selectionMode == 0 && GUINavegation.shotcount > 1)
        {
            transform.position = lastposition;
            transform.rotation = lastrotation;
            GetComponent<UnityEngine.Rigidbody>().velocity =
                new UnityEngine.Vector3(0, 0, 0);
            GetComponent<UnityEngine.Rigidbody>().angularVelocity =
                new UnityEngine.Vector3(0, 0, 0);
        }

        // Computer's turn: with the cue ball in hand it is placed first, otherwise a shot is
        // computed. relocating and computingshot keep these coroutines from starting twice; once
        // placement ends whitegrabbed is false, and a later frame starts ComputerShot.
        if (GUISettingss.selectionMode == 1 && GUISettingss.computer && GUINavegation.currentplayer == 2 &&
            computershot == false && mynumber == 0 && !GUINavegation.messagenabler)
        {
            if (CameraControl.whitegrabbed)
            {
                if (!relocating)
                    StartCoroutine(RelocateBall());
            }
            else
            {
                if (!computingshot)
                    StartCoroutine(ComputerShot());
            }
        }

        worldposition[mynumber] = transform.position;
        // Mobile input is read here, since the OnMouse handlers skip most of their work on mobile.
        if (PlayIntroSound.isMobile)
        {
            // Lifting the finger with all balls stopped and this side to play first drops a cue
            // ball in hand; if the aiming line is showing, it then starts the shot the same way
            // OnMouseUp does.
            if (UnityEngine.Input.GetMouseButtonUp(0) && Ball_Spin_8Ball.allstopped &&
                (GUISettingss.selectionMode == 0 ||
                 (GUISettingss.selectionMode == 1 && GUISettingss.computer == false ||
                  (GUISettingss.selectionMode == 1 && GUISettingss.computer && GUISettingss.myturn == GUINavegation.currentplayer ||
                   GUISettingss.selectionMode == 2 && GUISettingss.myturn == GUINavegation.currentplayer))))
            {
                if (CameraControl.whitegrabbed && mynumber == 0)
                {
                    GetComponent<UnityEngine.Rigidbody>().velocity =
                        new UnityEngine.Vector3(0, 0, 0);
                    GetComponent<UnityEngine.Rigidbody>().angularVelocity =
                        new UnityEngine.Vector3(0, 0, 0);
                    CameraControl.whitegrabbed = false;
                    CameraControl.cameraRotable = true;
                    CameraControl.cameraZoom = true;
                }

                if (shootingline.gameObject.GetComponent<UnityEngine.Renderer>().enabled && mynumber == 0)
                {
                    if (GUISettingss.selectionMode == 1 && GUISettingss.computer && GUINavegation.currentplayer == 2)
                        return;

                    cuestick.GetComponent<UnityEngine.AudioSource>().volume = GUISettingss.volumeFX *
                                                                              (new UnityEngine.Vector2(deltax, deltay).magnitude /
                                                                               50);
                    cuestick.GetComponent<UnityEngine.AudioSource>().Play();
                    shootingline.gameObject.GetComponent<UnityEngine.Renderer>().enabled = false;
                    shootinglineEnd.gameObject.GetComponent<UnityEngine.Renderer>().enabled = false;
                    pushstick = true;
                    CameraControl.cameraRotable = true;
                    CameraControl.cameraZoom = true;
                }
            }

            // A new touch within 2.5 of the cue ball, measured on a plane through the ball, starts
            // aiming, unless a pocket must be chosen first, spinScript.bigSpinBall is active, the
            // ball is in hand, a message is showing or the game is over.
            if (UnityEngine.Input.GetMouseButtonDown(0) && CameraControl.cameraRotable && mynumber == 0)
            {
                touchdist = touchDistance((UnityEngine.Vector3) UnityEngine.Input.GetTouch(0).position, transform.position);
                if (Ball_Spin_8Ball.pocketson && Ball_Spin_8Ball.allstopped && mynumber == 0 &&
                    CameraControl.whitegrabbed == false && GUINavegation.finished == false && touchdist < 2.5f &&
                    (GUISettingss.selectionMode <= 1 ||
                     GUISettingss.selectionMode == 2 && GUISettingss.myturn == GUINavegation.currentplayer))
                    SpeakString("Please select the pocket first.");

                if (UnityEngine.Input.touchCount == 1 && Ball_Spin_8Ball.allstopped &&
                    spinScript.bigSpinBall.active == false && mynumber == 0 && CameraControl.whitegrabbed == false && GUINavegation.finished == false && touchdist < 2.5f && !GUINavegation.messagenabler && Ball_Spin_8Ball.pocketson == false &&
                    (GUISettingss.selectionMode <= 1 ||
                     GUISettingss.selectionMode == 2 && GUISettingss.myturn == GUINavegation.currentplayer))
                {
                    CameraControl.cameraRotable = false;
                    CameraControl.cameraZoom = false;
                    Stick_Control.showme = true;
                    cuestick.transform.position = transform.position;
                    shootingline.gameObject.GetComponent<UnityEngine.Renderer>().enabled = true;
                    shootinglineEnd.gameObject.GetComponent<UnityEngine.Renderer>().enabled = true;
                    GUINavegation.allowswap = true;
                    shootpointer = transform.position;
                }
            }

            // While aiming, the first touch sets the aim the same way OnMouseDrag does with the
            // mouse.
            if (UnityEngine.Input.touchCount > 0 && shootingline.gameObject.GetComponent<UnityEngine.Renderer>().enabled && mynumber == 0 &&
                (GUISettingss.selectionMode == 0 ||
                 (GUISettingss.selectionMode == 1 && GUISettingss.computer == false ||
                  (GUISettingss.selectionMode == 1 && GUISettingss.computer && GUISettingss.myturn == GUINavegation.currentplayer ||
                   GUISettingss.selectionMode == 2 && GUISettingss.myturn == GUINavegation.currentplayer))))
            {
                ballPos = UnityEngine.Camera.main.WorldToViewportPoint(shootpointer);
                p =
                    UnityEngine.Camera.main.ScreenToWorldPoint(new UnityEngine.Vector3(UnityEngine.Input.GetTouch(0).position.x,
                                                                                       UnityEngine.Input.GetTouch(0).position.y, ballPos.z));
                shootpointer.x = p.x;
                shootpointer.y = 4.46013f;
                shootpointer.z = p.z;
                deltax = (shootpointer.x - transform.position.x) * 20;
                deltay = (shootpointer.z - transform.position.z) * 20;
                CueStickControl();
                return;
            }

            return;
        }

        return;
    }

    /// <summary>
    /// Intersects the screen ray through touchPos with a plane through objectPos whose normal
    /// points from the world origin toward the camera; returns the zero vector when the ray misses
    /// the plane.
    /// </summary>
    public virtual UnityEngine.Vector3 touchPosition(UnityEngine.Vector3 touchPos, UnityEngine.Vector3 objectPos)
    {
        UnityEngine.Ray ray;
        ray = UnityEngine.Camera.main.ScreenPointToRay(touchPos);
        UnityEngine.Plane plane;
        float fVar1;
        UnityEngine.Vector3 vVar2 = default(UnityEngine.Vector3);
        UnityEngine.Vector3 vel;
        vel = UnityEngine.Camera.main.gameObject.transform.position;
        plane = new UnityEngine.Plane(vel / vel.magnitude, objectPos);
        fVar1 = 0;
        if (plane.Raycast(ray, out fVar1)) vVar2 = ray.GetPoint(fVar1);
        return vVar2;
    }

    /// <summary>
    /// Distance from objectPos to the touch point on that plane. On a miss the point is the origin,
    /// so the result is objectPos's own length, at least about 4.46 at table height and so above
    /// the 2.5 limit Update uses.
    /// </summary>
    public virtual float touchDistance(UnityEngine.Vector3 touchPos, UnityEngine.Vector3 objectPos)
    {
        UnityEngine.Vector3 touchPoint;
        touchPoint = touchPosition(touchPos, objectPos);
        return (objectPos - touchPoint).magnitude;
    }

    [UnityEngine.RPC]
    public virtual void RemoteAssignGroup(string group1)
    {
        Ball_Spin_8Ball.groupballs1 = group1;
        Ball_Spin_8Ball.distributeflag = true;
    }

    [UnityEngine.RPC]
    public virtual void RemotePocketed(int pocketedballnumber)
    {
        if (pocketedballnumber >= 0 && pocketedballnumber < pocketed.Length)
            pocketed[pocketedballnumber] = true;
        i = 9;
        do
        {
            if (pocketed[i] == false)
                Ball_Spin_9Ball.lowestball = i;

            i--;
        } while (i > 0);
    }

    [UnityEngine.RPC]
    public virtual void RemoteRespotwhite()
    {
        StartCoroutine(Respotwhite());
        pocketed[0] = false;
    }

    [UnityEngine.RPC]
    public virtual void RemoteShowPockets()
    {
        Ball_Spin_8Ball.showpockets = true;
    }

    /// <summary>
    /// Waits one frame, clears the cue ball's pocketed flag, moves it to initpos, runs the same
    /// overlap nudge as Update, and stops its motion.
    /// </summary>
    public virtual System.Collections.IEnumerator Respotwhite()
    {
        UnityEngine.Collider[] colsphere;
        bool miss;
        yield return null;
        pocketed[0] = false;
        transform.position = initpos;
        colsphere = UnityEngine.Physics.OverlapSphere(transform.position, 0.5f);
        miss = false;
        while (miss == false && (colsphere.Length > 1 || colsphere.Length == 1 && colsphere[0].name != transform.name))
        {
            if (transform.position.x > 0.5f)
                transform.position = new UnityEngine.Vector3(transform.position.x - 0.01f, transform.position.y,
                                                             transform.position.z);

            if (transform.position.x < -0.5f)
                transform.position = new UnityEngine.Vector3(transform.position.x + 0.01f, transform.position.y,
                                                             transform.position.z);

            if (transform.position.x <= 0.5f && transform.position.x >= -0.5f)
            {
                if (transform.position.z > 0.5f)
                    transform.position = new UnityEngine.Vector3(transform.position.x, transform.position.y,
                                                                 transform.position.z - 0.01f);

                if (transform.position.z < -0.5f)
                    transform.position = new UnityEngine.Vector3(transform.position.x, transform.position.y,
                                                                 transform.position.z + 0.01f);

                if (transform.position.z <= 0.5f && transform.position.z >= -0.5f)
                {
                    transform.position = new UnityEngine.Vector3(transform.position.x - 2, transform.position.y,
                                                                 transform.position.z);
                    miss = true;
                }
            }

            colsphere = UnityEngine.Physics.OverlapSphere(transform.position, 0.5f);
        }

        GetComponent<UnityEngine.Rigidbody>().velocity =
            new UnityEngine.Vector3(0, 0, 0);
        GetComponent<UnityEngine.Rigidbody>().angularVelocity =
            new UnityEngine.Vector3(0, 0, 0);
    }

    [UnityEngine.RPC]
    public virtual void RemoteWhiteGrab()
    {
        kitchenstart = false;
        CameraControl.whitegrabbed = true;
    }

    /// <summary>
    /// Online, on this side's turn, waits 10 seconds; then marks the game finished and sends the
    /// winner to peers.
    /// </summary>
    public virtual System.Collections.IEnumerator WaitForAcceptance()
    {
        if (GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin && GUISettingss.myturn == GUINavegation.currentplayer)
            yield return new UnityEngine.WaitForSeconds(10);

        GUINavegation.finished = true;
        if (GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin)
            ((UnityEngine.NetworkView) GetComponent("NetworkView")).RPC("RemoteFinishGame", UnityEngine.RPCMode.Others, new object[]
                                                                                                                        {
                                                                                                                            GUINavegation.winner
                                                                                                                        });
    }

    /// <summary>
    /// Plays player 2's shot. For each ball it may target, it scans 2000 headings for the
    /// fewest-cushion route to that ball, then sweeps aim and power around that route, scoring each
    /// trial with DrawTrajectories by the numbers of balls predicted to drop. Among targets with a
    /// pocketing shot, the one whose path has the fewest contacts is kept. The aim is eased in over
    /// 50 frames and fired like a release.
    /// </summary>
    public virtual System.Collections.IEnumerator ComputerShot()
    {
        int lowerbounce;
        float lowerdeltax;
        float lowerdeltay;
        int lowerpocket;
        int pocket;
        int tope;
        int steps;
        float mangle;
        float[] cushions;
        float[] absolutesDeltax;
        float[] absolutesDeltay;
        int lower;
        int[] lowers;
        int higher;
        int higher2;
        int[] highers;
        UnityEngine.Vector3 aux_vector;
        int grabdistance;
        UnityEngine.Vector3 grabpoint;
        UnityEngine.Vector3 grabpoint1;
        UnityEngine.Vector3 grabpoint2;
        UnityEngine.Vector3 ortho;
        float[] deltasx;
        float[] deltasy;
        int[] ballHits;
        int[] pockets;
        float finaldeltax;
        float finaldeltay;
        lowerpocket = 0;
        // The guard is raised before the first wait, so Update cannot start a second copy during
        // it.
        computingshot = true;
        yield return null;
        yield return null;
        // With the 8 down the game is decided: the guard is released and nothing is shot.
        if (pocketed[8])
        {
            computingshot = false;
            yield break;
        }

        // From here on Update starts no other computer shot or relocation until LateUpdate clears
        // computershot at the end of the shot.
        computershot = true;
        // Break: deltax -200 sends the ball along +x at near full power, with a small random
        // sideways aim.
        if (kitchenstart)
        {
            deltax = -200;
            deltay = UnityEngine.Random.Range(-5f, 5f);
        }
        else
        {
            // lowerbounce holds the best contact count so far, starting at 100;
            // lowerdeltax/lowerdeltay stay 0 until some target yields a pocketing shot.
            lowerbounce = 100;
            lowerdeltax = 0;
            lowerdeltay = 0;
            lowerpocket = 0;
            pocket = 0;
            // Candidates: the computer is player 2, so with groupballs1 "Solid" it jumps from 1 to
            // 9 and tries stripes, or to 8 first once allin2 is set. With "Stripe" it tries 1 to 7
            // and at 8 jumps to 16, ending the loop, unless allin2 is set. With groups open it
            // tries every ball but 8.
            tope = 16;
            if (Ball_Spin_8Ball.groupballs1 == "Stripe")
                tope = 9;

            for (m = 1; m < tope; m++)
            {
                // One frame per candidate spreads the search over several frames.
                yield return null;
                if (Ball_Spin_8Ball.groupballs1 == "Solid" && m < 8)
                {
                    if (Ball_Spin_8Ball.allin2)
                        m = 8;
                    else
                        m = 9;
                }

                if (Ball_Spin_8Ball.groupballs1 == "Stripe" && m == 8)
                {
                    if (Ball_Spin_8Ball.allin2)
                        m = 8;
                    else
                        m = 16;
                }

                if (Ball_Spin_8Ball.groupballs1 == "None" && m == 8)
                    m++;

                if (m < 16 && pocketed[m] == false)
                {
                    targetball = m;
                    // Scan: 2000 headings 0.18° apart, each traced 150 units in scan mode.
                    // cushions[n] records the cushions met before the first ball hit when that
                    // ball is the target, and 100 otherwise.
                    steps = 2000;
                    cushions = new float[steps];
                    absolutesDeltax = new float[steps];
                    absolutesDeltay = new float[steps];
                    scanmode = true;
                    n = 0;
                    while (n < steps)
                    {
                        mangle = n * 2 * UnityEngine.Mathf.PI / steps;
                        deltax = UnityEngine.Mathf.Cos(mangle);
                        deltay = UnityEngine.Mathf.Sin(mangle);
                        firstHit = 0;
                        allHits = 0;
                        cushionsHit = 0;
                        drawcalls = 0;
                        DrawTrajectories(transform.position, new UnityEngine.Vector3(deltax, 0, deltay), 150,
                                         0);
                        if (firstHit == targetball)
                            cushions[n] = cushionsHit;
                        else
                            cushions[n] = 100;
                        absolutesDeltax[n] = deltax;
                        absolutesDeltay[n] = deltay;
                        n++;
                    }

                    // lower becomes the fewest cushions over all headings, 100 when no heading
                    // reaches the target first.
                    lower = 200;
                    n = 0;
                    while (n < steps)
                    {
                        if (cushions[n] < lower)
                            lower = (int) cushions[n];

                        n++;
                    }

                    // lowers[n] counts how many consecutive headings up to n share that minimum,
                    // provided it is under 20; all other entries stay 0.
                    lowers = new int[steps];
                    n = 0;
                    while (n < steps)
                    {
                        if (cushions[n] == lower && !(cushions[n] >= 20))
                        {
                            if (n == 0)
                                lowers[n] = 1;
                            else
                                lowers[n] = lowers[n - 1] + 1;
                        }

                        n++;
                    }

                    higher = 0;
                    n = 0;
                    while (n < steps)
                    {
                        if (lowers[n] > higher)
                            higher = lowers[n];

                        n++;
                    }

                    // Takes the middle of the last longest run: a run of 10 at headings 100 to 109
                    // ends with lowers[109] equal to 10 and gives selpos 109 - 5 = 104. higher / 2
                    // is integer division, so a run of 7 steps back 3. The heading is negated
                    // because the ball travels opposite to the delta.
                    if (higher > 0)
                    {
                        n = 0;
                        while (n < steps)
                        {
                            if (lowers[n] == higher)
                                selpos = (int) (n - UnityEngine.Mathf.Round(higher / 2));

                            n++;
                        }

                        deltax = -absolutesDeltax[selpos];
                        deltay = -absolutesDeltay[selpos];
                    }

                    // With a straight line to the target (no cushions), the base aim points from
                    // the target back to this ball, so the shot heads straight at it; otherwise
                    // the scanned bank heading is used.
                    aux_vector = worldposition[targetball];
                    if (lower == 0)
                    {
                        firstDeltax = transform.position.x - aux_vector.x;
                        firstDeltay = transform.position.z - aux_vector.z;
                    }
                    else
                    {
                        firstDeltax = deltax;
                        firstDeltay = deltay;
                    }

                    // Power sweep over lengths 25, 50, …, 200. At each length, index 0 tests the
                    // base aim at its own length, and later indices move from grabpoint1 toward
                    // grabpoint2 in 1% steps. Those sit either side of the base, offset by one
                    // unit sideways, so a base of length 1 spans ±45° and one of length 10 about
                    // ±5.7°.
                    scanmode = false;
                    grabdistance = 25;
                    while (grabdistance < 210)
                    {
                        deltax = firstDeltax;
                        deltay = firstDeltay;
                        grabpoint = new UnityEngine.Vector3(deltax, 0, deltay);
                        ortho =
                            UnityEngine.Vector3.Cross(grabpoint, new UnityEngine.Vector3(0, 1, 0)).normalized;
                        grabpoint1 = (grabpoint + ortho).normalized * grabdistance;
                        grabpoint2 = (grabpoint - ortho).normalized * grabdistance;
                        deltasx = new float[100];
                        deltasy = new float[100];
                        ballHits = new int[100];
                        pockets = new int[100];
                        n = 0;
                        while (n < 100)
                        {
                            deltax = grabpoint.x;
                            deltay = grabpoint.z;
                            hitCount = 0;
                            firstHit = 0;
                            drawcalls = 0;
                            // Each trial traces 0.4 of the aim length, so length 100 follows 40
                            // units of path.
                            DrawTrajectories(transform.position,
                                             new UnityEngine.Vector3(-deltax, 0, -deltay).normalized,
                                             new UnityEngine.Vector2(deltax, deltay).magnitude * 0.4f, 0);
                            // Trials that send no credited ball to a pocket record 0.
                            if (hitCount > 0)
                            {
                                deltasx[n] = deltax;
                                deltasy[n] = deltay;
                                ballHits[n] = hitCount;
                                pockets[n] = targetpocket;
                            }
                            else
                            {
                                ballHits[n] = 0;
                            }

                            grabpoint = UnityEngine.Vector3.Slerp(grabpoint1, grabpoint2, n * 0.01f);
                            n++;
                        }

                        // Keeps the best predicted sum of ball numbers and, as in the scan, the
                        // middle of the last longest run reaching it. When one is found,
                        // grabdistance 2000 ends the sweep at the lowest power that worked.
                        higher = 0;
                        n = 0;
                        while (n < 100)
                        {
                            if (ballHits[n] > higher)
                                higher = ballHits[n];

                            n++;
                        }

                        highers = new int[100];
                        n = 0;
                        while (n < 100)
                        {
                            highers[n] = 0;
                            if (ballHits[n] == higher && ballHits[n] > 0)
                            {
                                if (n == 0)
                                    highers[n] = 1;
                                else
                                    highers[n] = highers[n - 1] + 1;
                            }

                            n++;
                        }

                        higher2 = 0;
                        n = 0;
                        while (n < 100)
                        {
                            if (highers[n] > higher2)
                                higher2 = highers[n];

                            n++;
                        }

                        selpos = UnityEngine.Random.Range(25, 75);
                        if (higher2 > 0)
                        {
                            n = 0;
                            while (n < 100)
                            {
                                if (highers[n] == higher2)
                                    selpos = (int) (n - UnityEngine.Mathf.Round(higher2 / 2));

                                n++;
                            }

                            deltax = deltasx[selpos];
                            deltay = deltasy[selpos];
                            pocket = pockets[selpos];
                            grabdistance = 2000;
                        }

                        grabdistance += 25;
                    }

                    // No power produced a pocketing shot, and the sweep ended at 225: this target
                    // is dropped.
                    if (grabdistance < 2000)
                    {
                        continue;
                    }

                    // Counts every contact along the chosen shot's path; the target with the
                    // fewest is kept, ties going to the later target.
                    allHits = 0;
                    drawcalls = 0;
                    DrawTrajectories(transform.position,
                                     new UnityEngine.Vector3(-deltax, 0, -deltay).normalized,
                                     new UnityEngine.Vector2(deltax, deltay).magnitude * 0.4f, 0);
                    if (allHits <= lowerbounce)
                    {
                        lowerbounce = allHits;
                        lowerdeltax = deltax;
                        lowerdeltay = deltay;
                        lowerpocket = pocket;
                    }
                }
            }

            // No target gave a pocketing shot: whatever aim the last search left in deltax/deltay
            // is played at a quarter of its length.
            if (lowerdeltax == 0 && lowerdeltay == 0)
            {
                deltax *= 0.25f;
                deltay *= 0.25f;
            }
            else
            {
                deltax = lowerdeltax;
                deltay = lowerdeltay;
            }
        }

        // On the 8 with player 2's group cleared, the predicted pocket goes to Pocket_Selector and
        // the computer waits 2 seconds before aiming.
        if (targetball == 8 && Ball_Spin_8Ball.allin2)
        {
            Pocket_Selector.remoteselection = lowerpocket;
            yield return new UnityEngine.WaitForSeconds(2);
        }

        // Aim animation: starting from 1% of the final aim, grabpoint is slerped toward it over 50
        // frames, and CueStickControl draws stick and line at each step, which also caps the
        // length at 210.
        finaldeltax = deltax;
        finaldeltay = deltay;
        Stick_Control.showme = true;
        cuestick.transform.position = transform.position;
        ballx = UnityEngine.Screen.width * ballposition[mynumber].x;
        bally = UnityEngine.Screen.height * ballposition[mynumber].y;
        shootingline.gameObject.GetComponent<UnityEngine.Renderer>().enabled = true;
        shootinglineEnd.gameObject.GetComponent<UnityEngine.Renderer>().enabled = true;
        GUINavegation.allowswap = true;
        shootpointer = transform.position;
        deltax = finaldeltax * 0.01f;
        deltay = finaldeltay * 0.01f;
        grabpoint1 = new UnityEngine.Vector3(deltax, 0, deltay);
        grabpoint = grabpoint1;
        grabpoint2 = new UnityEngine.Vector3(finaldeltax, 0, finaldeltay);
        n = 0;
        while (n < 50)
        {
            deltax = grabpoint.x;
            deltay = grabpoint.z;
            CueStickControl();
            grabpoint = UnityEngine.Vector3.Slerp(grabpoint1, grabpoint2, (n + 2) * 0.02f); // the last step applies the computed aim
            yield return null;
            n++;
        }

        // After a short pause the shot starts as in OnMouseUp; computingshot is cleared, while
        // computershot stays set until LateUpdate ends the shot.
        yield return new UnityEngine.WaitForSeconds(0.2f);
        if (GUINavegation.directcamera)
            GUINavegation.swapcam = true;

        GUINavegation.allowswap = false;
        cuestick.GetComponent<UnityEngine.AudioSource>().volume = GUISettingss.volumeFX *
                                                                  (new UnityEngine.Vector2(deltax, deltay).magnitude /
                                                                   50);
        cuestick.GetComponent<UnityEngine.AudioSource>().Play();
        shootingline.gameObject.GetComponent<UnityEngine.Renderer>().enabled = false;
        shootinglineEnd.gameObject.GetComponent<UnityEngine.Renderer>().enabled = false;
        pushstick = true;
        computingshot = false;
    }

    public virtual void DefineTargetBall()
    {
    }

    /// <summary>
    /// Predicts a shot without drawing: from ball1pos it follows dir1 for force1 units, splits at
    /// ball contacts into object-ball and striking-ball paths, reflects off the Banda objects and
    /// credits balls that reach a Detector or Selector. Results go into allHits, cushionsHit,
    /// firstHit, hitCount and targetpocket; ballNumber is the ball moving on this segment, 0 for
    /// the cue ball.
    /// </summary>
    public virtual void DrawTrajectories(UnityEngine.Vector3 ball1pos, UnityEngine.Vector3 dir1, float force1,
                                         int ballNumber)
    {
        float dist;
        float z1;
        float mpe;
        float sol1;
        float sol2;
        float pendiente1;
        float pendiente2;
        float alpha1;
        float beta1;
        float lambda1;
        float lambdanew1;
        int ballHit;
        string collname;
        UnityEngine.Vector3 impact;
        UnityEngine.Vector3 relative;
        UnityEngine.Vector3 newimpact;
        UnityEngine.Vector3 newdir;
        UnityEngine.Vector3 mmm1;
        UnityEngine.Vector3 ortho;
        UnityEngine.RaycastHit hit;
        UnityEngine.RaycastHit hit1;
        UnityEngine.RaycastHit hit2;
        bool rth;
        bool rth1;
        bool rth2;
        drawcalls++;
        if (drawcalls > 50)
            return;

        // Three rays: one from the centre reaching 0.5 further, and one offset 0.5 to each side,
        // so contacts across the ball's width are seen. force1 at or below 0 casts nothing, which
        // ends the branch.
        ortho = UnityEngine.Vector3.Cross(dir1, new UnityEngine.Vector3(0, 1, 0)).normalized * 0.5f;
        hit = default(UnityEngine.RaycastHit);
        hit1 = default(UnityEngine.RaycastHit);
        hit2 = default(UnityEngine.RaycastHit);
        rth = false;
        rth1 = false;
        rth2 = false;
        if (force1 > 0)
        {
            rth = UnityEngine.Physics.Raycast(ball1pos, dir1, out hit, force1 + 0.5f);
            rth1 = UnityEngine.Physics.Raycast(ball1pos + ortho, dir1, out hit1, force1);
            rth2 = UnityEngine.Physics.Raycast(ball1pos - ortho, dir1, out hit2, force1);
        }

        if (rth || rth1 || rth2)
        {
            impact = default(UnityEngine.Vector3);
            collname = string.Empty;
            // Side rays take precedence and, when both hit, the nearer wins; the centre ray is
            // used only when neither side hits. impact is the struck object's own position, not
            // the hit point.
            if (rth && rth1 == false && rth2 == false)
            {
                impact = hit.transform.position;
                collname = hit.transform.name;
            }

            if (rth1 && rth2 == false)
            {
                impact = hit1.transform.position;
                collname = hit1.transform.name;
            }

            if (!rth1 && rth2)
            {
                impact = hit2.transform.position;
                collname = hit2.transform.name;
            }

            if (rth1 && rth2)
            {
                if (hit1.distance < hit2.distance)
                {
                    impact = hit1.transform.position;
                    collname = hit1.transform.name;
                }
                else
                {
                    impact = hit2.transform.position;
                    collname = hit2.transform.name;
                }
            }

            // Any ball but the cue ball: counts the contact, takes its number from the name after
            // "Ball ", and remembers the first one struck. In scan mode the trace ends here.
            if (collname.Contains("Ball") && collname != "Ball 0")
            {
                allHits = allHits + 1;
                ballHit = UnityScript.Lang.UnityBuiltins.parseInt(collname.Replace("Ball ", string.Empty));
                if (firstHit == 0)
                    firstHit = ballHit;

                if (scanmode)
                    return;

                // Finds where along the heading this ball's centre sits 1 unit from the struck
                // ball's centre, matching the 0.5 side offsets. With offset (s, mpe·s) and target
                // offset (dist, z1), (s - dist)² + (mpe·s - z1)² = 1 gives the roots sol1 and
                // sol2. A zero x heading is nudged so the slope stays finite.
                dist = impact.x - ball1pos.x;
                z1 = impact.z - ball1pos.z;
                if (dir1.x == 0)
                    dir1.x = 0.00000000001f;

                mpe = dir1.z / dir1.x;
                sol1 =
                    (2 * dist + 2 * z1 * mpe + UnityEngine.Mathf.Sqrt((2 * dist + 2 * z1 * mpe) * (2 * dist + 2 * z1 * mpe) -
                                                                      4 * (1 + mpe * mpe) * (dist * dist + z1 * z1 - 1))) /
                    (2 + 2 * mpe * mpe);
                sol2 =
                    (2 * dist + 2 * z1 * mpe - UnityEngine.Mathf.Sqrt((2 * dist + 2 * z1 * mpe) * (2 * dist + 2 * z1 * mpe) -
                                                                      4 * (1 + mpe * mpe) * (dist * dist + z1 * z1 - 1))) /
                    (2 + 2 * mpe * mpe);
                // A non-positive discriminant means the line passes the ball without touching, so
                // no split is traced.
                if ((2 * dist + 2 * z1 * mpe) * (2 * dist + 2 * z1 * mpe) <=
                    4 * (1 + mpe * mpe) * (dist * dist + z1 * z1 - 1))
                {
                }
                else
                {
                    // Keeps the shorter offset. Heading +x with the struck ball at dist 5 and z1
                    // 0.5, the roots are 5.866 and 4.134; the second, as (4.234, 0, 0.1) after its
                    // 0.1 shift, is shorter, so contact comes about 4.2 along.
                    pendiente1 = mpe * sol1;
                    pendiente2 = mpe * sol2;
                    if (new UnityEngine.Vector3(sol1, 0, pendiente1).magnitude <
                        new UnityEngine.Vector3(sol2 + 0.1f, 0, pendiente2 + 0.1f).magnitude)
                        relative = new UnityEngine.Vector3(sol1, 0, pendiente1);
                    else
                        relative = new UnityEngine.Vector3(sol2 + 0.1f, 0, pendiente2 + 0.1f);

                    // At contact the struck ball travels along the line of centres with remaining
                    // force × |cos λ| and this ball perpendicular to it with × |sin λ|, λ being
                    // the angle between the heading and that line: 10 left with λ 30° gives 8.66
                    // and 5. The struck ball's branch carries its own number.
                    newimpact = ball1pos + relative;
                    newdir = impact - newimpact;
                    alpha1 = UnityEngine.Mathf.Atan2(dir1.x, dir1.z);
                    beta1 = UnityEngine.Mathf.Atan2(newdir.x, newdir.z);
                    lambda1 = alpha1 - beta1;
                    lambdanew1 = force1 - relative.magnitude;
                    DrawTrajectories(impact, newdir.normalized,
                                     UnityEngine.Mathf.Abs(lambdanew1 * UnityEngine.Mathf.Cos(lambda1)), ballHit);
                    mmm1 = UnityEngine.Vector3.Cross(newdir, new UnityEngine.Vector3(0, 1, 0)).normalized;
                    DrawTrajectories(newimpact, (mmm1 * -UnityEngine.Mathf.Sin(lambda1)).normalized,
                                     UnityEngine.Mathf.Abs(lambdanew1 * UnityEngine.Mathf.Sin(lambda1)), ballNumber);
                }
            }
            else
            {
                // Banda5 and Banda2 are treated as walls at x -12.5 and 12.5: the crossing point
                // comes from the slope, the x heading flips, and the distance travelled is taken
                // off the force. A branch whose force goes negative casts nothing on its next
                // call.
                if (collname == "Banda5" || collname == "Banda2")
                {
                    cushionsHit = cushionsHit + 1;
                    allHits = allHits + 1;
                    if (collname == "Banda5")
                        impact.x = -12.5f;
                    else
                        impact.x = 12.5f;

                    impact.y = ball1pos.y;
                    if (dir1.x == 0)
                        dir1.x = 0.00000000001f;

                    mpe = dir1.z / dir1.x;
                    impact.z = ball1pos.z + (impact.x - ball1pos.x) * mpe;
                    newdir = new UnityEngine.Vector3(-dir1.x, 0, dir1.z);
                    lambdanew1 = force1 - UnityEngine.Vector3.Distance(impact, ball1pos);
                    DrawTrajectories(impact, newdir, lambdanew1, ballNumber);
                }

                // Banda1, Banda3, Banda4 and Banda6 are treated as walls at z ±6 (Banda3 and
                // Banda4 at -6), flipping the z heading.
                if (collname == "Banda1" || collname == "Banda3" || collname == "Banda4" || collname == "Banda6")
                {
                    cushionsHit++;
                    allHits++;
                    if (collname == "Banda3" || collname == "Banda4")
                        impact.z = -6;
                    else
                        impact.z = 6;

                    impact.y = ball1pos.y;
                    if (dir1.z == 0)
                        dir1.z = 0.00000000001f;

                    mpe = dir1.x / dir1.z;
                    impact.x = ball1pos.x + (impact.z - ball1pos.z) * mpe;
                    newdir = new UnityEngine.Vector3(dir1.x, 0, -dir1.z);
                    lambdanew1 = force1 - UnityEngine.Vector3.Distance(impact, ball1pos);
                    DrawTrajectories(impact, newdir, lambdanew1, ballNumber);
                }

                // A ball reaching a Detector or Selector on a trace whose first contact was the
                // target adds its number to hitCount and sets targetpocket from the name
                // ("Detector3" gives 3). Balls of player 1's group, and the 8 before allin2, are
                // added and taken back so they count 0; with groupballs1 "Stripe" that means 8 and
                // up.
                if (collname.Contains("Detector") && ballNumber != 0 && firstHit == targetball)
                {
                    hitCount += ballNumber;
                    targetpocket =
                        UnityScript.Lang.UnityBuiltins.parseInt(collname.Replace("Detector", string.Empty));
                    if (Ball_Spin_8Ball.groupballs1 == "Stripe" && ballNumber >= 8 && Ball_Spin_8Ball.allin2 == false)
                        hitCount -= ballNumber;

                    if (Ball_Spin_8Ball.groupballs1 == "Solid" && ballNumber <= 8 && Ball_Spin_8Ball.allin2 == false)
                        hitCount -= ballNumber;
                }

                if (collname.Contains("Selector") && ballNumber != 0 && firstHit == targetball)
                {
                    hitCount += ballNumber;
                    targetpocket =
                        UnityScript.Lang.UnityBuiltins.parseInt(collname.Replace("Selector", string.Empty));
                    if (Ball_Spin_8Ball.groupballs1 == "Stripe" && ballNumber >= 8 && Ball_Spin_8Ball.allin2 == false)
                        hitCount -= ballNumber;

                    if (Ball_Spin_8Ball.groupballs1 == "Solid" && ballNumber <= 8 && Ball_Spin_8Ball.allin2 == false)
                        hitCount -= ballNumber;
                }

                // The cue ball reaching a Detector zeroes hitCount and sets firstHit to 16, which
                // matches no target, so nothing later on this trace is credited.
                if (collname.Contains("Detector") && ballNumber == 0 && firstHit == targetball)
                {
                    hitCount = 0;
                    firstHit = 16;
                }
            }
        }
    }

    /// <summary>
    /// Places the cue ball when the computer has ball in hand. In the kitchen it uses a fixed spot;
    /// otherwise it picks the candidate ball closest to a reachable Detector, sets the cue ball 2
    /// units behind that ball on the line from the Detector, clamps and nudges it as Update does,
    /// and ends ball in hand.
    /// </summary>
    public virtual System.Collections.IEnumerator RelocateBall()
    {
        UnityEngine.Vector3[] detectors;
        float lower;
        UnityEngine.Vector3 detector;
        int tope;
        UnityEngine.Vector3 min;
        UnityEngine.RaycastHit gg;
        UnityEngine.Vector3 distt;
        UnityEngine.Collider[] colsphere;
        bool miss;
        relocating = true;
        yield return null;
        yield return null;
        if (kitchenstart)
        {
            // A fixed spot at x -7.35 on the centre line, inside the x -7 limit Update applies to
            // a human placing the ball.
            transform.position = new UnityEngine.Vector3(-7.35f, 4.47f, 0);
        }
        else
        {
            // The six objects Detector1 to Detector6 are found by name on every call.
            detectors = new UnityEngine.Vector3[6];
            detectors[0] = UnityEngine.GameObject.Find("Detector1").transform.position;
            detectors[1] = UnityEngine.GameObject.Find("Detector2").transform.position;
            detectors[2] = UnityEngine.GameObject.Find("Detector3").transform.position;
            detectors[3] = UnityEngine.GameObject.Find("Detector4").transform.position;
            detectors[4] = UnityEngine.GameObject.Find("Detector5").transform.position;
            detectors[5] = UnityEngine.GameObject.Find("Detector6").transform.position;
            // lower starts at 100 and targetball at 16, meaning none chosen yet; candidates are
            // walked exactly as in ComputerShot.
            lower = 100;
            targetball = 16;
            detector = detectors[0];
            tope = 16;
            if (Ball_Spin_8Ball.groupballs1 == "Stripe")
                tope = 9;

            m = 1;
            while (m < tope)
            {
                if (Ball_Spin_8Ball.groupballs1 == "Solid" && m < 8)
                {
                    if (Ball_Spin_8Ball.allin2)
                        m = 8;
                    else
                        m = 9;
                }

                if (Ball_Spin_8Ball.groupballs1 == "Stripe" && m == 8)
                {
                    if (Ball_Spin_8Ball.allin2)
                        m = 8;
                    else
                        m = 16;
                }

                if (Ball_Spin_8Ball.groupballs1 == "None" && m == 8)
                {
                    m++;
                }

                if (m < 16 && pocketed[m] == false)
                {
                    // Nearest reachable Detector: one no farther than the current best is taken
                    // only if a ray from the ball toward it first hits a Detector. If the ray
                    // toward Detector1 first hits something else, the best falls back to Detector2
                    // without a check.
                    min = detectors[0];
                    n = 0;
                    while (n < 6)
                    {
                        if (UnityEngine.Vector3.Distance(worldposition[m], detectors[n]) <= UnityEngine.Vector3.Distance(worldposition[m], min))
                        {
                            distt = detectors[n] - worldposition[m];
                            if (UnityEngine.Physics.Raycast(worldposition[m], distt, out gg, 200))
                            {
                                if (gg.transform.name.Contains("Detector"))
                                    min = detectors[n];
                                else if (n == 0)
                                    min = detectors[1];
                            }
                        }

                        n++;
                    }

                    if (UnityEngine.Vector3.Distance(worldposition[m], min) < lower)
                    {
                        lower = UnityEngine.Vector3.Distance(worldposition[m], min);
                        targetball = m;
                        detector = min;
                    }
                }

                m++;
            }

            if (targetball == 16)
            {
                tope = 16;
                if (Ball_Spin_8Ball.groupballs1 == "Stripe")
                    tope = 9;

                m = 1;
                while (m < tope)
                {
                    if (Ball_Spin_8Ball.groupballs1 == "Solid" && m < 8)
                    {
                        if (Ball_Spin_8Ball.allin2)
                            m = 8;
                        else
                            m = 9;
                    }

                    if (Ball_Spin_8Ball.groupballs1 == "Stripe" && m == 8)
                    {
                        if (Ball_Spin_8Ball.allin2)
                            m = 8;
                        else
                            m = 16;
                    }

                    if (Ball_Spin_8Ball.groupballs1 == "None" && m == 8)
                    {
                        m++;
                    }

                    if (m < 16 && pocketed[m] == false)
                        targetball = m;

                    m++;
                }

                n = 0;
                while (n < 6)
                {
                    if (UnityEngine.Vector3.Distance(worldposition[targetball], detectors[n]) <= UnityEngine.Vector3.Distance(worldposition[targetball], detector))
                    {
                        distt = detectors[n] - worldposition[targetball];
                        if (UnityEngine.Physics.Raycast(worldposition[targetball], distt, out gg, 200))
                        {
                            if (gg.transform.name.Contains("Detector"))
                                detector = detectors[n];
                            else if (n == 0)
                                detector = detectors[1];
                        }
                    }

                    n++;
                }
            }

            // Two units back from the ball, away from the Detector. With both at the same height,
            // a ball at x 5, z 0 and a Detector at x 12, z 6 put the cue ball at about x 3.48, z
            // -1.30.
            distt = detector - worldposition[targetball];
            transform.position = worldposition[targetball] - distt.normalized * 2;
            // Same bounds as Update, except that z stops at 5.9.
            if (transform.position.z <= 5.9f)
            {
            }
            else
            {
                transform.position = new UnityEngine.Vector3(transform.position.x, transform.position.y, 5.9f);
            }

            if (transform.position.z >= -5.98f)
            {
            }
            else
            {
                transform.position = new UnityEngine.Vector3(transform.position.x, transform.position.y, -5.98f);
            }

            if (transform.position.x <= 12.5f)
            {
            }
            else
            {
                transform.position = new UnityEngine.Vector3(12.5f, transform.position.y, transform.position.z);
            }

            if (transform.position.x >= -12.5f)
            {
            }
            else
            {
                transform.position = new UnityEngine.Vector3(-12.5f, transform.position.y, transform.position.z);
            }

            if (transform.position.x >= -11)
            {
            }
            else
            {
                if ((transform.position - new UnityEngine.Vector3(-6, 4.47f, 0)).magnitude <= 8)
                {
                }
                else
                {
                    transform.position = (transform.position - new UnityEngine.Vector3(-6, 4.47f, 0)).normalized * 8 +
                                         new UnityEngine.Vector3(-6, 4.47f, 0);
                }
            }

            if (transform.position.x <= 11)
            {
            }
            else
            {
                if ((transform.position - new UnityEngine.Vector3(6, 4.47f, 0)).magnitude <= 8)
                {
                }
                else
                {
                    transform.position = (transform.position - new UnityEngine.Vector3(6, 4.47f, 0)).normalized * 8 +
                                         new UnityEngine.Vector3(6, 4.47f, 0);
                }
            }

            // Same overlap nudge as Update.
            colsphere = UnityEngine.Physics.OverlapSphere(transform.position, 0.5f);
            miss = false;
            while (miss == false && (colsphere.Length > 1 || (colsphere.Length == 1 && colsphere[0].name != transform.name)))
            {
                if (transform.position.x > 0.5f)
                    transform.position = new UnityEngine.Vector3(transform.position.x - 0.01f, transform.position.y,
                                                                 transform.position.z);

                if (transform.position.x < -0.5f)
                    transform.position = new UnityEngine.Vector3(transform.position.x + 0.01f, transform.position.y,
                                                                 transform.position.z);

                if (transform.position.x <= 0.5f && transform.position.x >= -0.5f)
                {
                    if (transform.position.z > 0.5f)
                        transform.position = new UnityEngine.Vector3(transform.position.x, transform.position.y,
                                                                     transform.position.z - 0.01f);

                    if (transform.position.z < -0.5f)
                        transform.position = new UnityEngine.Vector3(transform.position.x, transform.position.y,
                                                                     transform.position.z + 0.01f);

                    if (transform.position.z <= 0.5f && transform.position.z >= -0.5f)
                    {
                        transform.position = new UnityEngine.Vector3(transform.position.x - 2, transform.position.y,
                                                                     transform.position.z);
                        miss = true;
                    }
                }

                colsphere = UnityEngine.Physics.OverlapSphere(transform.position, 0.5f);
            }
        }

        // Publishes the new spot and ends ball in hand, after which Update starts ComputerShot.
        worldposition[mynumber] = transform.position;
        GetComponent<UnityEngine.Rigidbody>().velocity =
            new UnityEngine.Vector3(0, 0, 0);
        GetComponent<UnityEngine.Rigidbody>().angularVelocity =
            new UnityEngine.Vector3(0, 0, 0);
        CameraControl.whitegrabbed = false;
        relocating = false;
    }

    /// <summary>
    /// Draws the aiming guide through traj: green for an open path or one into a Detector, red for
    /// this ball's path up to a contact, white for both paths after a ball contact, recursing
    /// through reflections off the Banda objects until the force runs out.
    /// </summary>
    public virtual void GameTrajectories(UnityEngine.Vector3 ball1pos, UnityEngine.Vector3 dir1, float force1)
    {
        float alpha;
        float beta;
        float lambda;
        float lambdanew;
        float mpe;
        UnityEngine.Vector3 director;
        if (force1 <= 0)
            return;

        // No guide is drawn while any ball is moving.
        if (Ball_Spin_8Ball.allstopped == false)
            return;

        UnityEngine.RaycastHit[] impacts;
        impacts = null;
        // A 0.5-radius sphere swept along the heading finds the nearest object other than Ball 0
        // and Losa. directorup is the struck centre reflected through the hit point, the spot
        // where this ball's centre would sit at contact.
        impacts = UnityEngine.Physics.SphereCastAll(ball1pos, 0.5f, dir1, force1 + 0.5f);
        if (impacts.Length > 0)
        {
            UnityEngine.Vector3 impactoup;
            impactoup = default(UnityEngine.Vector3);
            UnityEngine.Vector3 directorup;
            directorup = default(UnityEngine.Vector3);
            string collname;
            collname = string.Empty;
            float distmin;
            distmin = 1000;
            n = 0;
            while (n < impacts.Length)
            {
                if (impacts[n].distance < distmin && impacts[n].transform.name != "Ball 0" && impacts[n].transform.name != "Losa")
                {
                    impactoup = impacts[n].transform.position;
                    collname = impacts[n].transform.name;
                    directorup = impactoup - 2 * (impactoup - impacts[n].point);
                    distmin = impacts[n].distance;
                }

                n++;
            }

            // Nothing left after the exclusions, or a Detector struck: the full path is drawn
            // green.
            if (distmin == 1000 || collname.Contains("Detector"))
            {
                traj.DrawTsRay(ball1pos, dir1 * force1, UnityEngine.Color.green);
            }

            // director is twice the vector from the hit point to the struck centre, so the white
            // rays are the remaining force times cos λ for the struck ball and times sin λ for
            // this ball, as in DrawTrajectories. hitCount is advanced here too.
            if (collname.Contains("Ball") && collname != "Ball 0")
            {
                hitCount++;
                director = impactoup - directorup;
                alpha = UnityEngine.Mathf.Atan2(dir1.x, dir1.z);
                beta = UnityEngine.Mathf.Atan2(director.x, director.z);
                lambda = alpha - beta;
                lambdanew =
                    force1 - (directorup - ball1pos).magnitude;
                traj.DrawTsRay(impactoup, director * lambdanew *
                                          UnityEngine.Mathf.Cos(lambda), UnityEngine.Color.white);
                UnityEngine.Vector3 mmm;
                mmm =
                    UnityEngine.Vector3.Cross(director, new UnityEngine.Vector3(0, 1, 0)).normalized;
                traj.DrawTsRay(directorup, mmm * lambdanew * -UnityEngine.Mathf.Sin(lambda), UnityEngine.Color.white);
                traj.DrawTsRay(ball1pos, directorup - ball1pos, UnityEngine.Color.red);
            }
            else
            {
                // Cushion bounces as in DrawTrajectories, except that the z walls sit at ±5.99
                // here.
                if (collname == "Banda5" || collname == "Banda2")
                {
                    hitCount++;
                    if (collname == "Banda5")
                        impactoup.x = -12.5f;
                    else
                        impactoup.x = 12.5f;

                    impactoup.y = ball1pos.y;
                    if (dir1.x == 0)
                        dir1.x = 0.00000000001f;

                    mpe = dir1.z / dir1.x;
                    impactoup.z = ball1pos.z + (impactoup.x - ball1pos.x) * mpe;
                    director = new UnityEngine.Vector3(-dir1.x, 0, dir1.z);
                    lambdanew =
                        force1 -
                        UnityEngine.Vector3.Distance(impactoup, ball1pos);
                    traj.DrawTsRay(ball1pos, impactoup - ball1pos, UnityEngine.Color.red);
                    GameTrajectories(impactoup, director, lambdanew);
                }

                if (collname == "Banda1" || collname == "Banda3" || collname == "Banda4" || collname == "Banda6")
                {
                    hitCount++;
                    if (collname == "Banda3" || collname == "Banda4")
                        impactoup.z = -5.99f;
                    else
                        impactoup.z = 5.99f;

                    impactoup.y = ball1pos.y;
                    if (dir1.z == 0)
                        dir1.z = 0.00000000001f;

                    mpe = dir1.x / dir1.z;
                    impactoup.x = ball1pos.x + (impactoup.z - ball1pos.z) * mpe;
                    director = new UnityEngine.Vector3(dir1.x, 0, -dir1.z);
                    lambdanew =
                        force1 -
                        UnityEngine.Vector3.Distance(impactoup, ball1pos);
                    traj.DrawTsRay(ball1pos, impactoup - ball1pos, UnityEngine.Color.red);
                    GameTrajectories(impactoup, director, lambdanew);
                }
            }
        }
        else
        {
            traj.DrawTsRay(ball1pos, dir1 * force1, UnityEngine.Color.green);
        }
    }

    public virtual void Main()
    {
    }

    public Ball_Control_8Ball()
    {
        // collisioninfo starts empty so CollisionInfo and OnRecord return an empty string, not
        // null, before the first contact.
        lastDeltas = new UnityScript.Lang.Array();
        collisioninfo = string.Empty;
    }
}
