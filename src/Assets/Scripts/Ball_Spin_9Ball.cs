/*
 * Drives the cue-ball spin selector for a nine-ball game and relays online match traffic. Each
 * frame, Update checks whether all ten balls have settled, reads Ctrl/Cmd+arrow keys, taps and the
 * "m" key to aim spin or toggle masse, and tints BallColor to match. Dragging sets the spin
 * rotation directly while balls are still. In online mode, Start launches Beacon, which polls the
 * chat room every two seconds through Beam; Beam applies remote ball positions, stop and chat
 * commands, and calls Logout once the opponent has been missing too long. Most flags are static
 * and shared with the GUI and camera scripts.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Ball_Spin_9Ball : MonoBehaviour
{
    /// <summary>
    /// Masse mode flag, toggled by the "m" key or by tapping the spin ball while the large spin
    /// ball is showing; it also picks the tint in Update.
    /// </summary>
    [NonSerialized] public static bool Masse;
    public Material BallColor;
    public GameObject[] Balls;
    public GameObject Ball0;
    public GameObject Ball1;
    public GameObject Ball2;
    public GameObject bigSpinBall;
    public GameObject bigSpinDot;
    /// <summary>
    /// Rotation from the previous Update, used to detect a reset to zero.
    /// </summary>
    public Vector3 prevRotation;
    /// <summary>
    /// Count of consecutive polls in Beam that did not list the opponent; reset when the opponent
    /// is seen.
    /// </summary>
    private int disconncounter;
    [NonSerialized] public static bool nineback;
    /// <summary>
    /// Screen position of the spin ball as fractions of screen width and height, used by
    /// OnMouseDrag to find the drag offset in pixels.
    /// </summary>
    [NonSerialized] public static Vector3 spinballposition;
    public GameObject Ball3;
    public GameObject Ball4;
    public GameObject Ball5;
    public GameObject Ball6;
    public GameObject Ball7;
    public GameObject Ball8;
    public GameObject Ball9;
    /// <summary>
    /// Scratch angle shared by all four arrow-key branches, holding either the x or the y Euler
    /// angle.
    /// </summary>
    private float tempxAngles;
    /// <summary>
    /// Written every frame by AllStopped; gates dragging and hides the large spin ball while false.
    /// </summary>
    [NonSerialized] public static bool allstopped = true;
    [NonSerialized] public static int lowestball = 1;


    /// <summary>
    /// Sets allstopped to true only if every one of the ten balls counts as settled. A ball counts
    /// as settled if its ballmotion value is below 0.5, or if it is below y = 0 and outside x in
    /// [-1, 1]. The first ball that fails makes allstopped false.
    /// </summary>
    public virtual void AllStopped()
    {
        if (!(Ball0.transform.position.y >= 0) && (Ball0.transform.position.x > 1f || Ball0.transform.position.x < -1f) || 
            !(Ball_Control_9Ball.ballmotion[0] >= 0.5f))
            if (!(Ball1.transform.position.y >= 0) && (Ball1.transform.position.x > 1f || Ball1.transform.position.x < -1f) || 
                !(Ball_Control_9Ball.ballmotion[1] >= 0.5f))
                if (!(Ball2.transform.position.y >= 0) && (Ball2.transform.position.x > 1f || Ball2.transform.position.x < -1f) || 
                    !(Ball_Control_9Ball.ballmotion[2] >= 0.5f))
                    if (!(Ball3.transform.position.y >= 0) && (Ball3.transform.position.x > 1f || Ball3.transform.position.x < -1f) || 
                        !(Ball_Control_9Ball.ballmotion[3] >= 0.5f))
                        if (!(Ball4.transform.position.y >= 0) && (Ball4.transform.position.x > 1f || Ball4.transform.position.x < -1f) || 
                            !(Ball_Control_9Ball.ballmotion[4] >= 0.5f))
                            if (!(Ball5.transform.position.y >= 0) && (Ball5.transform.position.x > 1f || Ball5.transform.position.x < -1f) || 
                                !(Ball_Control_9Ball.ballmotion[5] >= 0.5f))
                                if (!(Ball6.transform.position.y >= 0) && (Ball6.transform.position.x > 1f || Ball6.transform.position.x < -1f) || 
                                    !(Ball_Control_9Ball.ballmotion[6] >= 0.5f))
                                    if (!(Ball7.transform.position.y >= 0) && (Ball7.transform.position.x > 1f || Ball7.transform.position.x < -1f) || 
                                        !(Ball_Control_9Ball.ballmotion[7] >= 0.5f))
                                        if (!(Ball8.transform.position.y >= 0) && (Ball8.transform.position.x > 1f || Ball8.transform.position.x < -1f) || 
                                            !(Ball_Control_9Ball.ballmotion[8] >= 0.5f))
                                            if (!(Ball9.transform.position.y >= 0) && (Ball9.transform.position.x > 1f || Ball9.transform.position.x < -1f) || 
                                                !(Ball_Control_9Ball.ballmotion[9] >= 0.5f))
                                            {
                                                allstopped = true;
                                                return;
                                            }
        allstopped = false;
    }


    /// <summary>
    /// Rotates the spin ball toward the mouse while the balls are stopped. For example, an offset
    /// of (80, 60) pixels has length 100, so it is scaled to (48, 36), giving y = -48 and x = 36
    /// degrees.
    /// </summary>
    public virtual void OnMouseDrag()
    {
        if (allstopped)
        {
            // Pixel offset from the spin ball's screen point; the fractional spinballposition is
            // scaled by the screen size first.
            var x = (int) (Input.mousePosition.x - Screen.width * spinballposition.x);
            var y = (int) (Input.mousePosition.y - Screen.height * spinballposition.y);

            if (new Vector2(x, y).magnitude > 60f)
            {
                var clamped = new Vector2(x, y).normalized * 60;
                x = (int) clamped.x;
                y = (int) clamped.y;
            }

            // Yaw and pitch are written in two separate read-modify-write steps, so the second
            // step starts from the angles Unity reports after the first.
            var angles = transform.localEulerAngles;
            angles.y = -x;
            transform.localEulerAngles = angles;
            angles = transform.localEulerAngles;
            angles.x = y;
            transform.localEulerAngles = angles;
        }
    }


    public virtual void Start()
    {
        // Ball order here fixes the indices that incoming "Ball position" messages use in Beam, so
        // index n must stay BallN.
        Balls = new[] {Ball0, Ball1, Ball2, Ball3, Ball4, Ball5, Ball6, Ball7, Ball8, Ball9};

        // Masse and lowestball are reset and polling is started only on a restart. In other cases,
        // allstopped and nineback are still reset below.
        if (GUINavegation.gamestate == "RESTART")
        {
            Masse = false;
            lowestball = 1;

            // Polling runs only in selection mode 2 with a logged-in user; Beacon stops by itself
            // once loggedin turns false.
            if (GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin)
            {
                StartCoroutine(Beacon());
            }
        }

        allstopped = true;
        nineback = false;
    }


    public virtual void Update()
    {
        // Refreshes allstopped before any input is handled, so the rest of this frame sees the
        // current state.
        AllStopped();

        if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl) || (Input.GetKey(KeyCode.LeftCommand) || Input.GetKey(KeyCode.RightCommand)))
        {
            // Ctrl/Cmd+Down lowers pitch by one degree per frame. Unity reports angles in [0,
            // 360), so values above 180 are shifted down by 360 first. For example, 350 becomes
            // -10 and is set to -11; the result is clamped at -60.
            if (Input.GetKey("down"))
            {
                tempxAngles = transform.localEulerAngles.x;
                if (!(tempxAngles <= 180f))
                {
                    tempxAngles -= 360f;
                }

                var angles = transform.localEulerAngles;
                angles.x = tempxAngles - 1f;
                transform.localEulerAngles = angles;
                if (!(tempxAngles - 1f >= -60))
                {
                    angles = transform.localEulerAngles;
                    angles.x = -60;
                    transform.localEulerAngles = angles;
                }
            }
        }

        if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl) || (Input.GetKey(KeyCode.LeftCommand) || Input.GetKey(KeyCode.RightCommand)))
        {
            // Ctrl/Cmd+Up raises pitch by one degree per frame, with the same unwrapping, clamped
            // at +60.
            if (Input.GetKey("up"))
            {
                tempxAngles = transform.localEulerAngles.x;
                if (!(tempxAngles <= 180f))
                {
                    tempxAngles -= 360f;
                }

                var angles = transform.localEulerAngles;
                angles.x = tempxAngles + 1f;
                transform.localEulerAngles = angles;
                if (!(tempxAngles + 1f <= 60))
                {
                    angles = transform.localEulerAngles;
                    angles.x = 60;
                    transform.localEulerAngles = angles;
                }
            }
        }

        if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl) || (Input.GetKey(KeyCode.LeftCommand) || Input.GetKey(KeyCode.RightCommand)))
        {
            // Ctrl/Cmd+Right lowers yaw by one degree per frame, clamped at -60; Ctrl/Cmd+Left
            // below raises it, clamped at +60.
            if (Input.GetKey("right"))
            {
                tempxAngles = transform.localEulerAngles.y;
                if (!(tempxAngles <= 180f))
                {
                    tempxAngles -= 360f;
                }

                var angles = transform.localEulerAngles;
                angles.y = tempxAngles - 1f;
                transform.localEulerAngles = angles;
                if (!(tempxAngles - 1f >= -60))
                {
                    angles = transform.localEulerAngles;
                    angles.y = -60;
                    transform.localEulerAngles = angles;
                }
            }
        }

        if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl) || (Input.GetKey(KeyCode.LeftCommand) || Input.GetKey(KeyCode.RightCommand)))
        {
            if (Input.GetKey("left"))
            {
                tempxAngles = transform.localEulerAngles.y;
                if (!(tempxAngles <= 180f))
                {
                    tempxAngles -= 360f;
                }

                var angles = transform.localEulerAngles;
                angles.y = tempxAngles + 1f;
                transform.localEulerAngles = angles;
                if (!(tempxAngles + 1f <= 60))
                {
                    angles = transform.localEulerAngles;
                    angles.y = 60;
                    transform.localEulerAngles = angles;
                }
            }
        }

        // Reacts only on the frame the press starts and only with exactly one touch. A hit needs
        // the touch to land within 0.2 world units of the ball on the plane that touchPosition
        // builds.
        if (Input.GetMouseButtonDown(0) && Input.touchCount == 1)
        {
            float distance = touchDistance(Input.mousePosition, transform.position);

            if (distance < 0.2f)
                if (GUISettingss.selectionMode < 2 ||
                    (GUISettingss.selectionMode == 2 && GUISettingss.myturn == GUINavegation.currentplayer))
                {
                    // The first tap opens the large spin ball and locks camera rotation; later
                    // taps, or taps while the white ball is grabbed, toggle masse instead.
                    if (!bigSpinBall.active && !CameraControl.whitegrabbed)
                    {
                        bigSpinBall.active = true;
                        bigSpinDot.active = true;
                        CameraControl.cameraRotable = false;
                    }
                    else
                    {
                        Masse = !Masse;
                    }
                }
        }

        if (!allstopped)
        {
            bigSpinBall.active = false;
        }

        // While the large spin ball is open it drives this ball's rotation.
        if (bigSpinBall.active)
        {
            transform.localEulerAngles = bigSpinBall.transform.localEulerAngles;
        }

        // If this ball was just reset to zero from a non-zero rotation, the large spin ball is
        // zeroed too. Otherwise the copy above would restore the old spin on the next frame.
        if (prevRotation != new Vector3(0f, 0f, 0f) && transform.localEulerAngles == new Vector3(0f, 0f, 0f))
        {
            bigSpinBall.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        }

        prevRotation = transform.localEulerAngles;

        // The masse hotkey is ignored while chat is open, so typing "m" in chat does not toggle
        // it.
        if (Input.GetKeyDown("m") && !GUINavegation.showchat)
        {
            Masse = !Masse;
        }

        if (Masse)
        {
            BallColor.SetColor("_Color", new Color(0.7f, 0.7f, 0.1f, 1f));
        } else
        {
            BallColor.SetColor("_Color", new Color(1f, 1f, 1f, 1f));
        }
    }


    /// <summary>
    /// Projects a screen point onto a plane through objectPos whose normal points along the
    /// camera's position vector from the world origin. If the ray misses the plane, it returns the
    /// zero vector, so touchDistance then equals the length of objectPos.
    /// </summary>
    public virtual Vector3 touchPosition(Vector3 touchPos, Vector3 objectPos)
    {
        var ray = Camera.main.ScreenPointToRay(touchPos);
        var cameraPosition = Camera.main.gameObject.transform.position;

        var cameraOffset = Camera.main.gameObject.transform.position;
        var plane = new Plane(cameraPosition/cameraOffset.magnitude, objectPos);
        float enter = 0f;
        var result = default(Vector3);
        if (plane.Raycast(ray, out enter))
        {
            result = ray.GetPoint(enter);
        }

        return result;
    }


    public virtual float touchDistance(Vector3 touchPos, Vector3 objectPos)
    {
        var touchPoint = touchPosition(touchPos, objectPos);
        return (objectPos - touchPoint).magnitude;
    }


    /// <summary>
    /// Polls every two seconds, waiting for each Beam to finish before the next one starts; it ends
    /// after Logout clears loggedin.
    /// </summary>
    public virtual IEnumerator Beacon()
    {
        while (GUIQuabetix.loggedin)
        {
            yield return StartCoroutine(Beam());
            yield return new WaitForSeconds(2f);
        }
    }


    public virtual IEnumerator Beam()
    {
        // The reply is split on "^" into three parts: a new lastID, a message block and a user
        // block. Each part gets a trailing "|" so its last entry ends like the others.
        var users = new UnityScript.Lang.Array();
        var form = new WWWForm();
        form.AddField("ajx_user", GUIQuabetix.userid);
        form.AddField("ajx_name", GUIQuabetix.status + GUIQuabetix.username);
        form.AddField("ajx_last", GUIQuabetix.lastID);
        form.AddField("ajx_zone", 0);
        form.AddField("rnd", 36843314);
        var www = new WWW(GUIQuabetix.servername + "aroom.php", form);
        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            string text = www.text;
            GUIQuabetix.lastID = text.Substring(0,text.IndexOf("^"));
            text = text.Substring(text.IndexOf("^")+1);
            string messages = text.Substring(0,text.IndexOf("^"))+"|";
            text = text.Substring(text.IndexOf("^") + 1) + "|";
            // Each user entry runs up to "*" and ends at "|". Entries whose lowercased text before
            // "*" contains the text tested on the next line are not pushed.
            while (text.Length>1)
            {
                if ((text.Substring(0,text.IndexOf("*"))).ToLower().IndexOf("quabetix") < 0) users.Push(text.Substring(0, text.IndexOf("*")));
                text = text.Substring(text.IndexOf("|")+1);
            }

            // Each pushed entry is split at "#" into id and name; any name equal to the opponent
            // marks them online.
            bool opponentOnline = false;
            if (users.length > 0)
            {
                string[] username = new string[users.length];
                string[] id = new string[users.length];
                int ii = 0;
                while (ii < users.length)
                {
                    string entry = (string)users[ii];
                    id[ii] = entry.Substring(0, entry.IndexOf("#"));
                    username[ii] = entry.Substring(entry.IndexOf("#") + 1);
                    if (GUIQuabetix.opponent == username[ii]) opponentOnline = true;
                    ii++;
                }
            }
            if (!opponentOnline)
            {
                disconncounter++;
                // The disconnect fires on the fourth consecutive poll that misses the opponent. It
                // then waits two seconds, starts Logout without waiting for it, and returns to
                // selection mode 0.
                if (disconncounter > 3)
                {
                    disconncounter = 0;
                    GUINavegation.chatLog = GUINavegation.chatLog + "\n" + GUIQuabetix.opponent + " is not online. Disconnecting...";
                    GUINavegation.showchat = true;
                    yield return new WaitForSeconds(2f);

                    StartCoroutine(Logout());

                    GUINavegation.showchat = false;
                    GUISettingss.selectionMode = 0;
                }
            } else
            {
                disconncounter = 0;
            }

            // Each message is taken as an id up to "*", a sender between "#" and the next "*",
            // then content up to "|". The loop consumes entries until only the added "|" is left.
            while (messages.Length > 1)
            {
                string messageId = messages.Substring(0, messages.IndexOf("*"));
                messages = messages.Substring(messages.IndexOf("*") + 1);
                string sender = messages.Substring(messages.IndexOf("#") + 1, messages.IndexOf("*") - messages.IndexOf("#")-1);
                messages = messages.Substring(messages.IndexOf("*") + 1);
                string content = messages.Substring(0, messages.IndexOf("|"));
                messages = messages.Substring(messages.IndexOf("|") + 1);
                string[] contentarr = content.Split(" "[0]);

                // Only the opponent's messages are applied. In a ball-position message,
                // space-separated word 7 is the ball index, words 9 to 11 are the position, and
                // words 13 to 16 are the rotation quaternion.
                if (sender == GUIQuabetix.opponent&&content.IndexOf("Ball position from " + GUIQuabetix.opponent + " to " + GUIQuabetix.username)> -1)
                {
                    Balls[UnityBuiltins.parseInt(contentarr[7])].transform.position = new Vector3(UnityBuiltins.parseFloat(contentarr[9]), UnityBuiltins.parseFloat(contentarr[10]), UnityBuiltins.parseFloat(contentarr[11]));
                    Balls[UnityBuiltins.parseInt(contentarr[7])].transform.rotation = new Quaternion(UnityBuiltins.parseFloat(contentarr[13]), UnityBuiltins.parseFloat(contentarr[14]), UnityBuiltins.parseFloat(contentarr[15]), UnityBuiltins.parseFloat(contentarr[16]));

                }
                
                if (sender == GUIQuabetix.opponent&&content.IndexOf("Stop Game from "+GUIQuabetix.opponent+" to "+GUIQuabetix.username) > -1)
                {
                    GUINavegation.chatLog = GUINavegation.chatLog + "\n" + "Game terminated by "+ GUIQuabetix.opponent+"\nDisconnecting...";
                    GUINavegation.messagenabler = false;
                    GUINavegation.showchat = true;
                    yield return new WaitForSeconds(2f);

                    StartCoroutine(Logout());

                    GUINavegation.showchat = false;
                    GUISettingss.selectionMode = 0;
                }

                if (sender == GUIQuabetix.opponent && content.IndexOf("Send Message from " + GUIQuabetix.opponent + " to " + GUIQuabetix.username) > -1)
                {
                    // The opponent's name is padded or cut to eight characters, and the text after
                    // the first ":" becomes the chat line.
                    GUINavegation.chatLog = GUINavegation.chatLog + "\n" + (GUIQuabetix.opponent + "        ").Substring(0, 8) + ": " + content.Substring(content.IndexOf(":")+1);
                    GUINavegation.showchat = true;
                }
            }

        }
        else
        {
            GUINavegation.chatLog = GUINavegation.chatLog + "\nGame Room Error: " + www.error;
            GUINavegation.chatLog = GUINavegation.chatLog + "\nYou may experience problems";
            GUINavegation.showchat = true;
            yield return new WaitForSeconds(2f);
        }
    }


    /// <summary>
    /// Clears loggedin and re-enables settings even if the request fails; the error is only
    /// printed.
    /// </summary>
    public virtual IEnumerator Logout()
    {
        var hs_out = new WWW(GUIQuabetix.servername + "login.php?blab_name=" + WWW.EscapeURL(GUIQuabetix.username));
        yield return hs_out;

        if (!string.IsNullOrEmpty(hs_out.error))
        {
            print("Error: " + hs_out.error);
        }

        GUISettingss.disabled = false;
        GUIQuabetix.loggedin = false;
    }


    /// <summary>
    /// Posts msg to the same endpoint with the same identity fields as Beam plus the message line;
    /// failures are only reported in the chat log.
    /// </summary>
    public virtual IEnumerator SendMsg(string msg)
    {
        var form = new WWWForm();
        form.AddField("ajx_user", GUIQuabetix.userid);
        form.AddField("ajx_name", GUIQuabetix.status + GUIQuabetix.username);
        form.AddField("ajx_last", GUIQuabetix.lastID);
        form.AddField("ajx_zone", 0);
        form.AddField("rnd", 36843314);
        form.AddField("ajx_line", msg);
        form.AddField("ajx_lbiu", "000");
        form.AddField("ajx_lclr", 0);
        var hs_send = new WWW(GUIQuabetix.servername + "aroom.php", form);
        yield return hs_send;

        if (!string.IsNullOrEmpty(hs_send.error))
        {
            GUINavegation.chatLog = GUINavegation.chatLog + "\nMessage Error: " + hs_send.error;
            GUINavegation.showchat = true;
        }
    }



    public virtual void Main()
    {
    }
}
