/*
 * Tracks whether all 22 balls have stopped, lets the player aim spin by rotating this object, and
 * in online mode polls a chat server to relay the opponent's ball positions and messages. Each
 * frame, Update consumes the static request flags (playinitrack, playsound), refreshes allstopped,
 * applies keyboard, tap and big-spin-ball input to the rotation, and tints BallColor for masse.
 * Start collects the ball fields into Balls. On a restart in online mode while logged in, Start
 * also launches Beacon, which runs Beam every two seconds until logged out. Other scripts read and
 * set the public static fields, so they act as shared state across the game.
 */
using UnityEngine;
using System.Collections;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[System.Serializable]
public class Ball_Spin_Snooker : MonoBehaviour{
	public Material BallColor;
	[System.NonSerialized]
	public static bool Masse;
	public GameObject Ball0;
	public GameObject Ball1;
	public GameObject Ball2;
	public GameObject bigSpinBall;
	public GameObject bigSpinDot;
	/// <summary>
	/// Built in Start in index order 0 to 21, so Beam can place a ball by the same index that
	/// ballmotion uses.
	/// </summary>
	public GameObject[] Balls;
	/// <summary>
	/// This object's local Euler angles from the previous frame, used to detect a change from
	/// nonzero to exactly zero.
	/// </summary>
	public Vector3 prevRotation;
	/// <summary>
	/// Counts consecutive polls in which the opponent's name was missing from the user list; it
	/// resets whenever the name is found.
	/// </summary>
	private int disconncounter;
	[System.NonSerialized]
	public static bool allballsin;
	[System.NonSerialized]
	public static bool allredsin;
	[System.NonSerialized]
	public static bool allstopped = true;
	[System.NonSerialized]
	public static int firsthit;
	[System.NonSerialized]
	public static bool goodshot;
	[System.NonSerialized]
	public static bool lastred;
	[System.NonSerialized]
	public static bool playinitrack;
	[System.NonSerialized]
	public static bool playsound;
	[System.NonSerialized]
	public static bool redballs = true;
	[System.NonSerialized]
	public static Vector3 spinballposition;
	[System.NonSerialized]
	public static Vector3[] temppos;
	public GameObject Ball3;
	public GameObject Ball4;
	public GameObject Ball5;
	public GameObject Ball6;
	public GameObject Ball7;
	public GameObject Ball8;
	public GameObject Ball9;
	public GameObject Ball10;
	public GameObject Ball11;
	public GameObject Ball12;
	public GameObject Ball13;
	public GameObject Ball14;
	public GameObject Ball15;
	public GameObject Ball16;
	public GameObject Ball17;
	public GameObject Ball18;
	public GameObject Ball19;
	public GameObject Ball20;
	public GameObject Ball21;
	/// <summary>
	/// A ball counts as moving when its ballmotion entry is at least 0.5 and it is still in play,
	/// meaning y &gt;= 0 or x within [-1, 1]. Example: Ball3 at y = -0.2, x = 1.5 with motion 2 is
	/// ignored, but at x = 0.5 it makes allstopped false. A single moving ball is enough.
	/// </summary>
	public virtual void  AllStopped (){
		if (((Ball0.transform.position.y >= 0 || !(Ball0.transform.position.x>1f || Ball0.transform.position.x<-1f)) && Ball_Control_Snooker.ballmotion[0]>=0.5f) || ((Ball1.transform.position.y >= 0 || !(Ball1.transform.position.x>1f || Ball1.transform.position.x<-1f)) && Ball_Control_Snooker.ballmotion[1]>=0.5f) || ((Ball2.transform.position.y >= 0 || !(Ball2.transform.position.x>1f || Ball2.transform.position.x<-1f)) && Ball_Control_Snooker.ballmotion[2]>=0.5f) || ((Ball3.transform.position.y >= 0 || !(Ball3.transform.position.x>1f || Ball3.transform.position.x<-1f)) && Ball_Control_Snooker.ballmotion[3]>=0.5f) || ((Ball4.transform.position.y >= 0 || !(Ball4.transform.position.x>1f || Ball4.transform.position.x<-1f)) && Ball_Control_Snooker.ballmotion[4]>=0.5f) || ((Ball5.transform.position.y >= 0 || !(Ball5.transform.position.x>1f || Ball5.transform.position.x<-1f)) && Ball_Control_Snooker.ballmotion[5]>=0.5f) || ((Ball6.transform.position.y >= 0 || !(Ball6.transform.position.x>1f || Ball6.transform.position.x<-1f)) && Ball_Control_Snooker.ballmotion[6]>=0.5f) || ((Ball7.transform.position.y >= 0 || !(Ball7.transform.position.x>1f || Ball7.transform.position.x<-1f)) && Ball_Control_Snooker.ballmotion[7]>=0.5f) || ((Ball8.transform.position.y >= 0 || !(Ball8.transform.position.x>1f || Ball8.transform.position.x<-1f)) && Ball_Control_Snooker.ballmotion[8]>=0.5f) || ((Ball9.transform.position.y >= 0 || !(Ball9.transform.position.x>1f || Ball9.transform.position.x<-1f)) && Ball_Control_Snooker.ballmotion[9]>=0.5f) || ((Ball10.transform.position.y >= 0 || !(Ball10.transform.position.x>1f || Ball10.transform.position.x<-1f)) && Ball_Control_Snooker.ballmotion[10]>=0.5f) || ((Ball11.transform.position.y >= 0 || !(Ball11.transform.position.x>1f || Ball11.transform.position.x<-1f)) && Ball_Control_Snooker.ballmotion[11]>=0.5f) || ((Ball12.transform.position.y >= 0 || !(Ball12.transform.position.x>1f || Ball12.transform.position.x<-1f)) && Ball_Control_Snooker.ballmotion[12]>=0.5f) || ((Ball13.transform.position.y >= 0 || !(Ball13.transform.position.x>1f || Ball13.transform.position.x<-1f)) && Ball_Control_Snooker.ballmotion[13]>=0.5f) || ((Ball14.transform.position.y >= 0 || !(Ball14.transform.position.x>1f || Ball14.transform.position.x<-1f)) && Ball_Control_Snooker.ballmotion[14]>=0.5f) || ((Ball15.transform.position.y >= 0 || !(Ball15.transform.position.x>1f || Ball15.transform.position.x<-1f)) && Ball_Control_Snooker.ballmotion[15]>=0.5f) || ((Ball16.transform.position.y >= 0 || !(Ball16.transform.position.x>1f || Ball16.transform.position.x<-1f)) && Ball_Control_Snooker.ballmotion[16]>=0.5f) || ((Ball17.transform.position.y >= 0 || !(Ball17.transform.position.x>1f || Ball17.transform.position.x<-1f)) && Ball_Control_Snooker.ballmotion[17]>=0.5f) || ((Ball18.transform.position.y >= 0 || !(Ball18.transform.position.x>1f || Ball18.transform.position.x<-1f)) && Ball_Control_Snooker.ballmotion[18]>=0.5f) || ((Ball19.transform.position.y >= 0 || !(Ball19.transform.position.x>1f || Ball19.transform.position.x<-1f)) && Ball_Control_Snooker.ballmotion[19]>=0.5f) || ((Ball20.transform.position.y >= 0 || !(Ball20.transform.position.x>1f || Ball20.transform.position.x<-1f)) && Ball_Control_Snooker.ballmotion[20]>=0.5f) || ((Ball21.transform.position.y >= 0 || !(Ball21.transform.position.x>1f || Ball21.transform.position.x<-1f)) && Ball_Control_Snooker.ballmotion[21]>=0.5f)) {
			allstopped = false;
		}else {
			allstopped = true;
		}
	}
	/// <summary>
	/// Snapshots the current world position of every ball. Update runs this once each time
	/// playinitrack is set, then clears the flag.
	/// </summary>
	public virtual void  InitRack (){
		temppos = new Vector3[22];
		temppos[0] = Ball0.transform.position;
		temppos[1] = Ball1.transform.position;
		temppos[2] = Ball2.transform.position;
		temppos[3] = Ball3.transform.position;
		temppos[4] = Ball4.transform.position;
		temppos[5] = Ball5.transform.position;
		temppos[6] = Ball6.transform.position;
		temppos[7] = Ball7.transform.position;
		temppos[8] = Ball8.transform.position;
		temppos[9] = Ball9.transform.position;
		temppos[10] = Ball10.transform.position;
		temppos[11] = Ball11.transform.position;
		temppos[12] = Ball12.transform.position;
		temppos[13] = Ball13.transform.position;
		temppos[14] = Ball14.transform.position;
		temppos[15] = Ball15.transform.position;
		temppos[16] = Ball16.transform.position;
		temppos[17] = Ball17.transform.position;
		temppos[18] = Ball18.transform.position;
		temppos[19] = Ball19.transform.position;
		temppos[20] = Ball20.transform.position;
		temppos[21] = Ball21.transform.position;
	}
	
	public virtual void  OnMouseDrag (){
		if (allstopped) {
			// spinballposition is read as a fraction of the screen, so the offset is in pixels
			// from that screen point.
			float px = UnityEngine.Input.mousePosition.x - Screen.width * spinballposition.x;
			float py = UnityEngine.Input.mousePosition.y - Screen.height * spinballposition.y;
			Vector2 newcoord;
			// Clamps the offset to a 60-pixel radius. Example: 80 right and 60 up has length 100,
			// so it is scaled to (48, 36), giving yaw -48 and pitch 36 degrees.
			if (!(new Vector2(px,py).magnitude <=60)) {
				newcoord = new Vector2(px,py).normalized*60;
				px = newcoord.x;
				py = newcoord.y;
			}
			// Negated so the drag direction agrees with the arrow keys, where right lowers yaw and
			// left raises it.
			px = -px;
			Vector3 localEulerAngles = transform.localEulerAngles;
			localEulerAngles.y = px;
			transform.localEulerAngles = localEulerAngles;
			Vector3 localEulerAngles2 = transform.localEulerAngles;
			localEulerAngles2.x = py;
			transform.localEulerAngles = localEulerAngles2;
		}
	}
	
	/// <summary>
	/// Per-shot flags are reset on every start, while masse and the red-ball flags are reset only
	/// when the game state is "RESTART".
	/// </summary>
	public virtual void  Start (){
		Balls = new GameObject[] {Ball0, Ball1, Ball2, Ball3, Ball4, Ball5, Ball6, Ball7, Ball8, Ball9, Ball10, Ball11, Ball12, Ball13, Ball14, Ball15, Ball16, Ball17, Ball18, Ball19, Ball20, Ball21};
		if (GUINavegation.gamestate == "RESTART") {
			Masse = false;
			redballs = true;
			allredsin = false;
			allballsin = false;
			if (GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin) {
				StartCoroutine(Beacon());
			}
		}
		allstopped = true;
		playsound = false;
		goodshot = false;
		firsthit = 0;
		lastred = false;
	}
	
	public virtual void  Update (){
		if (playinitrack) {
			InitRack();
			playinitrack = false;
		}
		// Refreshed before the input handling, so the hide check further down sees this frame's
		// motion.
		AllStopped();
		if (playsound) {
			GetComponent<AudioSource>().volume = GUISettingss.volumeFX;
			GetComponent<AudioSource>().Play();
			playsound = false;
		}
		float angle;
		float newangle;
		float degree_alpha;
		// While a Control or Command key is held, the arrow keys nudge pitch or yaw by one degree
		// per frame, clamped to plus or minus 60.
		if (Input.GetKey (KeyCode.LeftControl) || Input.GetKey (KeyCode.LeftCommand) || Input.GetKey (KeyCode.RightControl) || Input.GetKey (KeyCode.RightCommand)) {
			if (Input.GetKey ("down")) {
				angle = transform.localEulerAngles.x;
				// Unity reports Euler angles in 0 to 360, so values above 180 are shifted to
				// negative before stepping and clamping. Example: 300 becomes -60, a further down
				// step gives -61, and the clamp sets -60.
				if (angle>180) {
					angle=angle-360;
				}
				newangle = angle-1;
				Vector3 localEulerAngles3 = transform.localEulerAngles;
				localEulerAngles3.x = newangle;
				transform.localEulerAngles = localEulerAngles3;
				if (angle-1< -60) {
					Vector3 localEulerAngles4 = transform.localEulerAngles;
					localEulerAngles4.x = -60;
					transform.localEulerAngles = localEulerAngles4;
				}
			}
			if (Input.GetKey ("up")) {
				angle = transform.localEulerAngles.x;
				if (angle>180) {
					angle=angle-360;
				}
				degree_alpha = angle+1;
				Vector3 localEulerAngles5 = transform.localEulerAngles;
				localEulerAngles5.x = degree_alpha;
				transform.localEulerAngles = localEulerAngles5;
				if (angle+1 > 60) {
					Vector3 localEulerAngles6 = transform.localEulerAngles;
					localEulerAngles6.x = 60;
					transform.localEulerAngles = localEulerAngles6;
				}
			}
			if (Input.GetKey ("right")) {
				angle = transform.localEulerAngles.y;
				if (angle>180) {
					angle=angle-360;
				}
				newangle = angle-1;
				Vector3 localEulerAngles7 = transform.localEulerAngles;
				localEulerAngles7.y = newangle;
				transform.localEulerAngles = localEulerAngles7;
				if (angle-1< -60) {
					Vector3 localEulerAngles8 = transform.localEulerAngles;
					localEulerAngles8.y = -60;
					transform.localEulerAngles = localEulerAngles8;
				}
			}
			if (Input.GetKey ("left")) {
				angle = transform.localEulerAngles.y;
				if (angle>180) {
					angle=angle-360;
				}
				degree_alpha = angle+1;
				Vector3 localEulerAngles9 = transform.localEulerAngles;
				localEulerAngles9.y = degree_alpha;
				transform.localEulerAngles = localEulerAngles9;
				if (angle+1 > 60) {
					Vector3 localEulerAngles10 = transform.localEulerAngles;
					localEulerAngles10.y = 60;
					transform.localEulerAngles = localEulerAngles10;
				}
			}
		}
		// A tap needs the button pressed this frame and exactly one touch, landing within 0.2
		// world units of the ball's centre on the plane used by touchDistance.
		if (Input.GetMouseButtonDown (0) && (Input.touchCount == 1)) {
		float dist = touchDistance(Input.mousePosition,transform.position);
		if (dist < 0.2f) {
			// In online mode the tap only counts when myturn equals the current player.
			if (GUISettingss.selectionMode < 2 || (GUISettingss.selectionMode == 2 && GUISettingss.myturn == GUINavegation.currentplayer)) {
				// The first tap shows the big spin ball and dot and locks camera rotation, unless
				// the white ball is grabbed. A tap while the ball is already shown, or while the
				// white is grabbed, toggles masse instead.
				if (!bigSpinBall.active && !CameraControl.whitegrabbed) {
					bigSpinBall.active = true;
					bigSpinDot.active = true;
					CameraControl.cameraRotable = false;
				}else {
					Masse = !Masse;
				}
			}
		}
	}
		if (!allstopped) {
			bigSpinBall.active = false;
		}
		// While the big spin ball is visible, this object copies its rotation every frame.
		if (bigSpinBall.active) {
			transform.localEulerAngles = bigSpinBall.transform.localEulerAngles;
		}
		if ((prevRotation != new Vector3(0f, 0f, 0f)) && (transform.localEulerAngles == new Vector3(0f, 0f, 0f))) {
			bigSpinBall.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
		}
		prevRotation = transform.localEulerAngles;
		// Skipped while the chat is open, so typing "m" in a message does not toggle masse.
		if (Input.GetKeyDown ("m") && !GUINavegation.showchat) {
			Masse = !Masse;
		}
		if (Masse){
			// Written every frame: yellowish while masse is on, white otherwise.
			BallColor.SetColor("_Color", new Color(0.7f,0.7f,0.1f,1));
		} else {
			BallColor.SetColor("_Color", new Color(1,1,1,1));
		}
}
	public virtual Vector3  touchPosition ( Vector3  touchPos ,  Vector3  objectPos  )  {
		var ray = Camera.main.ScreenPointToRay(touchPos);
		// The plane passes through objectPos. Its normal points from the world origin toward the
		// camera, using the camera position divided by its length.
		Plane plane = new Plane(Camera.main.gameObject.transform.position/Camera.main.gameObject.transform.position.magnitude, objectPos);
		float rayDistance;
		Vector3 pt = default(Vector3);
		// If the ray misses the plane, the zero vector is returned, so touchDistance then gives
		// the object's distance from the origin.
		if (plane.Raycast(ray,  out rayDistance) ){
			pt = ray.GetPoint(rayDistance);
		}
		return pt;
	}
	public virtual float  touchDistance ( Vector3  touchPos ,  Vector3  objectPos  )  {
		Vector3 hitTarget = touchPosition( touchPos ,  objectPos );
		return (objectPos - hitTarget).magnitude;
	}
	public virtual IEnumerator  Beacon (){
		// Each pass waits for a full Beam request to finish before the two-second pause, so polls
		// never overlap. The loop ends once Logout clears loggedin.
		while (GUIQuabetix.loggedin) {
			yield return StartCoroutine(Beam());
			yield return new WaitForSeconds(2);
		}
	}
	public virtual IEnumerator  Beam (){
		WWWForm b_inform = new WWWForm();
		b_inform.AddField("ajx_user", GUIQuabetix.userid);
		b_inform.AddField("ajx_name", GUIQuabetix.status + GUIQuabetix.username);
		b_inform.AddField("ajx_last", GUIQuabetix.lastID);
		b_inform.AddField("ajx_zone", 0);
		// Sent as the same fixed value on every request.
		b_inform.AddField("rnd", 36843314);
		WWW hs_get = new WWW(GUIQuabetix.servername + "aroom.php",b_inform);
		yield return hs_get;
		if (!string.IsNullOrEmpty(hs_get.error)) {
			GUINavegation.chatLog += "\nGame Room Error: " + hs_get.error;
			GUINavegation.chatLog += "\nYou may experience problems";
			GUINavegation.showchat = true;
			yield return new WaitForSeconds(2);
		}else {
			string data = hs_get.text;
			// The response is three sections separated by '^': a last-ID, the message records and
			// the user records. The last-ID is stored and sent back on the next poll.
			GUIQuabetix.lastID = data.Substring(0,data.IndexOf("^"));
			data = data.Substring(data.IndexOf("^")+1);
			// A trailing '|' is added to both sections, so their final records end with the same
			// separator as the others.
			string messages = data.Substring(0,data.IndexOf("^"))+"|";
			data = data.Substring(data.IndexOf("^")+1)+"|";
			Array b_names = new Array();
			// Each user record runs up to '*', and records are separated by '|'. The loop stops
			// once only the added '|' is left. Records containing a fixed substring, compared
			// case-insensitively, are skipped.
			while (data.Length > 1) {
				if (data.Substring(0, data.IndexOf("*")).ToLower().IndexOf("quabetix") < 0) {
					b_names.Push(data.Substring(0, data.IndexOf("*")));
				}
				data = data.Substring(data.IndexOf("|")+1);
			}
			bool opponentonline = false;
			if (b_names.length>0) {
				var names = new string[b_names.length];
				var tempblabid = new string[b_names.length];
				for ( int b3=0; b3 < b_names.length; b3++ ){
					var temp = ((string) (b_names[b3]));
					// Each kept record is split at its first '#': the id comes before it and the
					// name after it. Example: "12#Ann" gives id "12" and name "Ann".
					tempblabid[b3] = temp.Substring(0, temp.IndexOf("#"));
					names[b3] = temp.Substring(temp.IndexOf("#")+1);
					if (GUIQuabetix.opponent == names[b3]) {
						opponentonline = true;
					}
				}
			}
			if (!opponentonline) {
				disconncounter ++;
				// Logout starts on the fourth consecutive poll without the opponent. It also sets
				// selectionMode to 0 and ends the online session.
				if (disconncounter > 3) {
					disconncounter = 0;
					GUINavegation.chatLog += "\n" + GUIQuabetix.opponent + " is not online. Disconnecting...";
					GUINavegation.showchat = true;
					yield return new WaitForSeconds(2);
					StartCoroutine(Logout());
					GUINavegation.showchat = false;
					GUISettingss.selectionMode = 0;
				}
			}else {
				disconncounter = 0;
			}
			// Each message record has the form id*...#sender*text|. The sender is the text between
			// the first '#' and the next '*'.
			while (messages.Length > 1) {
				var messageId = messages.Substring(0,messages.IndexOf("*"));
				messages = messages.Substring(messages.IndexOf("*")+1);
				var sender = messages.Substring(messages.IndexOf("#")+1,messages.IndexOf("*")-messages.IndexOf("#")-1);
				messages = messages.Substring(messages.IndexOf("*")+1);
				var line = messages.Substring(0,messages.IndexOf("|"));
				messages = messages.Substring(messages.IndexOf("|")+1);
				string[] words;
				// Only lines from the opponent that are addressed to this user are acted on.
				if (sender==GUIQuabetix.opponent && line.IndexOf("Ball position from " + GUIQuabetix.opponent + " to " + GUIQuabetix.username) > -1) {
					words = line.Split(" "[0]);
					// The line is split on spaces and needs at least 17 words. Word 7 is the ball
					// index, words 9 to 11 the position, and words 13 to 16 the rotation as x, y,
					// z, w. The index is checked against Balls before use.
					if (words.Length > 16) {
						int ballindex = UnityBuiltins.parseInt(words[7]);
						if (ballindex >= 0 && ballindex < Balls.Length) {
							Balls[ballindex].transform.position = new Vector3(UnityBuiltins.parseFloat(words[9]),UnityBuiltins.parseFloat(words[10]),UnityBuiltins.parseFloat(words[11]));
							Balls[ballindex].transform.rotation = new Quaternion(UnityBuiltins.parseFloat(words[13]),UnityBuiltins.parseFloat(words[14]),UnityBuiltins.parseFloat(words[15]),UnityBuiltins.parseFloat(words[16]));
						}
					}
				}
				if (sender==GUIQuabetix.opponent && line.IndexOf("Stop Game from " + GUIQuabetix.opponent + " to " + GUIQuabetix.username) > -1) {
					GUINavegation.chatLog += "\nGame terminated by " + GUIQuabetix.opponent + " " + "\nDisconnecting...";
					GUINavegation.messagenabler = false;
					GUINavegation.showchat = true;
					// The two-second wait lets the notice show in the chat before logging out and
					// closing the chat.
					yield return new WaitForSeconds(2);
					StartCoroutine(Logout());
					GUINavegation.showchat = false;
					GUISettingss.selectionMode = 0;
				}
				if (sender==GUIQuabetix.opponent && line.IndexOf("Send Message from " + GUIQuabetix.opponent + " to " + (GUIQuabetix.username)) > -1) {
					// The opponent's name is padded with spaces and cut to 8 characters.
					// Everything after the line's first ':' is appended as the message text.
					GUINavegation.chatLog += "\n"+(GUIQuabetix.opponent + "        ").Substring(0,8) + ": "+line.Substring(line.IndexOf(":")+1);
					GUINavegation.showchat = true;
				}
			}
		}
	}
	/// <summary>
	/// Sends the URL-escaped username as a GET request. An error is only printed, and disabled and
	/// loggedin are cleared either way, which ends the Beacon loop.
	/// </summary>
	public virtual IEnumerator  Logout (){
		WWW hs_out = new WWW(GUIQuabetix.servername + "login.php?blab_name="+WWW.EscapeURL(GUIQuabetix.username));
		yield return hs_out;
		if (!string.IsNullOrEmpty(hs_out.error)) {
			print("Error: "+hs_out.error);
		}
		GUISettingss.disabled = false;
		GUIQuabetix.loggedin = false;
	}
	/// <summary>
	/// Posts the same identity fields as Beam plus the message line and two fixed fields. A failed
	/// request is reported in the chat log, and the chat is opened.
	/// </summary>
	public virtual IEnumerator  SendMsg ( string  msg  ){
		WWWForm b_form = new WWWForm();
		b_form.AddField("ajx_user", GUIQuabetix.userid);
		b_form.AddField("ajx_name", GUIQuabetix.status + GUIQuabetix.username);
		b_form.AddField("ajx_last", GUIQuabetix.lastID);
		b_form.AddField("ajx_zone", 0);
		b_form.AddField("rnd", 36843314);
		b_form.AddField("ajx_line", msg);
		b_form.AddField("ajx_lbiu", "000");
		b_form.AddField("ajx_lclr", 0);
		WWW hs_send = new WWW(GUIQuabetix.servername + "aroom.php", b_form);
		yield return hs_send;
		if (!string.IsNullOrEmpty(hs_send.error)) {
			GUINavegation.chatLog += "\nMessage Error: " + hs_send.error;
			GUINavegation.showchat = true;
		}
	}
	public virtual void  Main (){
	}
}
