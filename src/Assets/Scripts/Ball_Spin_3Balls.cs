/*
 * Drives the cue-ball spin control for a three-ball game and keeps a networked two-player session
 * in sync. Each frame, Update recomputes whether all balls are at rest. Spin can be set only while
 * they are, by dragging, by Ctrl/Command plus arrow keys, or through the enlarged spin ball, and
 * the resulting rotation is stored on this object's transform. In networked mode, Start launches
 * Beacon, which polls a room script every two seconds. It applies the opponent's ball positions,
 * shows their chat and drops the session when they leave or stop the game.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class Ball_Spin_3Balls : MonoBehaviour
{
	/// <summary>
	/// Masse is static, so every instance and other scripts share one toggle; Update tints
	/// BallColor yellow while it is set.
	/// </summary>
	[NonSerialized]
	public static bool Masse;

	/// <summary>
	/// Recomputed at the start of every Update; drag and spin input are accepted only while this is
	/// true.
	/// </summary>
	[NonSerialized]
	public static bool allstopped = true;

	public Material BallColor;

	public GameObject[] Balls;

	public GameObject Ball0;

	public GameObject Ball1;

	public GameObject Ball2;

	public GameObject bigSpinBall;

	public GameObject bigSpinDot;

	/// <summary>
	/// Rotation seen at the end of the previous Update, used to detect when the rotation is reset
	/// to zero from elsewhere.
	/// </summary>
	public Vector3 prevRotation;

	private int disconncounter;

	/// <summary>
	/// Read as a fraction of screen size, so (0.5, 0.5) is the screen centre; it is never assigned
	/// here.
	/// </summary>
	[NonSerialized]
	public static Vector3 spinballposition;

	/// <summary>
	/// Consecutive Beam polls in which the opponent was missing from the user list; reset on any
	/// poll that finds them.
	/// </summary>
	private string[] friendslist;

	private int n;

	/// <summary>
	/// Scratch value reused for both the x and y angles by the arrow-key handling.
	/// </summary>
	private float tempxAngles;

	/// <summary>
	/// A ball counts as stopped if its motion value from Ball_Control_3Balls is below 0.5, or if it
	/// lies off the table area (z below -7 with |x| above 4). The flag is true only when all three
	/// balls meet one of these.
	/// </summary>
	public virtual void AllStopped()
	{
		if (((!(Ball0.transform.position.z >= -7f) && (Ball0.transform.position.x > 4f || Ball0.transform.position.x < -4f)) || !(Ball_Control_3Balls.ballmotion[0] >= 0.5f)) && ((!(Ball1.transform.position.z >= -7f) && (Ball1.transform.position.x > 4f || Ball1.transform.position.x < -4f)) || !(Ball_Control_3Balls.ballmotion[1] >= 0.5f)) && ((!(Ball2.transform.position.z >= -7f) && (Ball2.transform.position.x > 4f || Ball2.transform.position.x < -4f)) || !(Ball_Control_3Balls.ballmotion[2] >= 0.5f)))
		{
			allstopped = true;
		}
		else
		{
			allstopped = false;
		}
	}

	/// <summary>
	/// The mouse offset from the spin ball's screen position is clamped to 60 pixels and mapped
	/// straight to degrees. For example, dx=80 and dy=60 have length 100, are scaled to (48, 36),
	/// and give y=-48 and x=36.
	/// </summary>
	public virtual void OnMouseDrag()
	{
		if (allstopped)
		{
			float dx = Input.mousePosition.x - Screen.width * spinballposition.x;
			float dy = Input.mousePosition.y - Screen.height * spinballposition.y;
			Vector2 offset = new Vector2(dx, dy);
			if (!(offset.magnitude <= 60f))
			{
				offset = new Vector2(dx, dy).normalized * 60;
				dx = offset.x;
				dy = offset.y;
			}
			float y = 0f - dx;
			Vector3 localEulerAngles = base.transform.localEulerAngles;
			base.transform.localEulerAngles = new Vector3(localEulerAngles.x, y, localEulerAngles.z);
			float x = dy;
			Vector3 localEulerAngles2 = base.transform.localEulerAngles;
			base.transform.localEulerAngles = new Vector3(x, localEulerAngles2.y, localEulerAngles2.z);
		}
	}

	/// <summary>
	/// The Balls array is built here, so Beam's ball-position updates rely on Start having run.
	/// </summary>
	public virtual void Start()
	{
		Balls = new GameObject[3] { Ball0, Ball1, Ball2 };
		if (GUINavegation.gamestate == "RESTART")
		{
			Masse = false;
			if (GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin)
			{
				StartCoroutine(Beacon());
			}
		}
		allstopped = true;
	}

	public virtual void Update()
	{
		AllStopped();
		// Each held arrow key moves one angle by 1 degree per frame, clamped to ±60. Angles above
		// 180 are first shifted down by 360, so a stored 350 is treated as -10 and the clamp works
		// across zero.
		if ((Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl) || Input.GetKey(KeyCode.LeftCommand) || Input.GetKey(KeyCode.RightCommand)) && Input.GetKey("down"))
		{
			tempxAngles = base.transform.localEulerAngles.x;
			if (tempxAngles > 180f)
			{
				tempxAngles -= 360f;
			}
			Vector3 localEulerAngles = base.transform.localEulerAngles;
			localEulerAngles.x = tempxAngles - 1f;
			base.transform.localEulerAngles = localEulerAngles;
			// Example: a stored 300 becomes -60, and one more step gives -61, which is clamped
			// back to -60.
			if (tempxAngles - 1f < -60f)
			{
				Vector3 localEulerAngles2 = base.transform.localEulerAngles;
				localEulerAngles2.x = -60f;
				base.transform.localEulerAngles = localEulerAngles2;
			}
		}
		if ((Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl) || Input.GetKey(KeyCode.LeftCommand) || Input.GetKey(KeyCode.RightCommand)) && Input.GetKey("up"))
		{
			tempxAngles = base.transform.localEulerAngles.x;
			if (tempxAngles > 180f)
			{
				tempxAngles -= 360f;
			}
			Vector3 localEulerAngles3 = base.transform.localEulerAngles;
			localEulerAngles3.x = tempxAngles + 1f;
			base.transform.localEulerAngles = localEulerAngles3;
			if (tempxAngles + 1f > 60f)
			{
				Vector3 localEulerAngles4 = base.transform.localEulerAngles;
				localEulerAngles4.x = 60f;
				base.transform.localEulerAngles = localEulerAngles4;
			}
		}
		if ((Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl) || Input.GetKey(KeyCode.LeftCommand) || Input.GetKey(KeyCode.RightCommand)) && Input.GetKey("right"))
		{
			tempxAngles = base.transform.localEulerAngles.y;
			if (tempxAngles > 180f)
			{
				tempxAngles -= 360f;
			}
			Vector3 localEulerAngles5 = base.transform.localEulerAngles;
			localEulerAngles5.y = tempxAngles - 1f;
			base.transform.localEulerAngles = localEulerAngles5;
			if (tempxAngles - 1f < -60f)
			{
				Vector3 localEulerAngles6 = base.transform.localEulerAngles;
				localEulerAngles6.y = -60f;
				base.transform.localEulerAngles = localEulerAngles6;
			}
		}
		if ((Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl) || Input.GetKey(KeyCode.LeftCommand) || Input.GetKey(KeyCode.RightCommand)) && Input.GetKey("left"))
		{
			tempxAngles = base.transform.localEulerAngles.y;
			if (tempxAngles > 180f)
			{
				tempxAngles -= 360f;
			}
			Vector3 localEulerAngles7 = base.transform.localEulerAngles;
			localEulerAngles7.y = tempxAngles + 1f;
			base.transform.localEulerAngles = localEulerAngles7;
			if (tempxAngles + 1f > 60f)
			{
				Vector3 localEulerAngles8 = base.transform.localEulerAngles;
				localEulerAngles8.y = 60f;
				base.transform.localEulerAngles = localEulerAngles8;
			}
		}
		// A tap counts only if it lands within 0.2 world units of this ball on the plane facing
		// the camera. In networked mode it also has to be this player's turn.
		if (Input.GetMouseButtonDown(0) && Input.touchCount == 1)
		{
			float distance = touchDistance(Input.mousePosition, base.transform.position);
			if (!(distance >= 0.2f) && (GUISettingss.selectionMode < 2 || (GUISettingss.selectionMode == 2 && GUISettingss.myturn == GUINavegation.currentplayer)))
			{
				// The first tap opens the enlarged spin ball and locks camera rotation; later taps
				// while it is open toggle Masse instead.
				if (!bigSpinBall.active)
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
		// While the enlarged ball is shown, its rotation is mirrored onto this ball each frame.
		if (bigSpinBall.active)
		{
			base.transform.localEulerAngles = bigSpinBall.transform.localEulerAngles;
		}
		// When the rotation has just been reset to zero from a non-zero value, the enlarged ball
		// is zeroed too. Otherwise the copy above would restore the old spin on the next frame.
		// This check must run before prevRotation is overwritten.
		if (prevRotation != new Vector3(0f, 0f, 0f) && base.transform.localEulerAngles == new Vector3(0f, 0f, 0f))
		{
			bigSpinBall.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
		}
		prevRotation = base.transform.localEulerAngles;
		if (Input.GetKeyDown("m") && !GUINavegation.showchat)
		{
			Masse = !Masse;
		}
		if (Masse)
		{
			BallColor.SetColor("_Color", new Color(0.7f, 0.7f, 0.1f, 1f));
		}
		else
		{
			BallColor.SetColor("_Color", new Color(1f, 1f, 1f, 1f));
		}
	}

	/// <summary>
	/// The plane's normal points from the world origin toward the camera, and it passes through
	/// objectPos. If the ray does not hit it, the zero vector is returned, so touchDistance then
	/// equals objectPos's own length.
	/// </summary>
	public virtual Vector3 touchPosition(Vector3 touchPos, Vector3 objectPos)
	{
		Ray ray = Camera.main.ScreenPointToRay(touchPos);
		Vector3 position = Camera.main.gameObject.transform.position;
		Vector3 normal = position / Camera.main.gameObject.transform.position.magnitude;
		Plane plane = new Plane(normal, objectPos);
		float enter = 0f;
		Vector3 result = default(Vector3);
		if (plane.Raycast(ray, out enter))
		{
			result = ray.GetPoint(enter);
		}
		return result;
	}

	public virtual float touchDistance(Vector3 touchPos, Vector3 objectPos)
	{
		Vector3 touchPoint = touchPosition(touchPos, objectPos);
		return (objectPos - touchPoint).magnitude;
	}

	/// <summary>
	/// Each Beam finishes before the 2-second wait starts, so polls never overlap. The loop ends
	/// once Logout clears loggedin.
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
		WWWForm form = new WWWForm();
		form.AddField("ajx_user", GUIQuabetix.userid);
		form.AddField("ajx_name", GUIQuabetix.status + GUIQuabetix.username);
		form.AddField("ajx_last", GUIQuabetix.lastID);
		form.AddField("ajx_zone", 0);
		form.AddField("rnd", 36843314);
		WWW www = new WWW(GUIQuabetix.servername + "aroom.php", form);
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
		{
			GUINavegation.chatLog = GUINavegation.chatLog + "\nGame Room Error: " + www.error;
			GUINavegation.chatLog += "\nYou may experience problems";
			GUINavegation.showchat = true;
			yield return new WaitForSeconds(2f);
			yield break;
		}
		// The response is split on '^' into three parts: the new lastID, a message block and a
		// user block. A '|' is appended to the last two so that their final entry ends like the
		// others.
		string text = www.text;
		GUIQuabetix.lastID = text.Substring(0, text.IndexOf("^"));
		text = text.Substring(text.IndexOf("^") + 1);
		string messages = text.Substring(0, text.IndexOf("^")) + "|";
		text = text.Substring(text.IndexOf("^") + 1) + "|";
		UnityScript.Lang.Array users = new UnityScript.Lang.Array();
		// Each user entry is taken up to its first '*'. Entries whose lower-cased text contains
		// the filtered substring are skipped, and the rest have the form "id#name".
		while (text.Length > 1)
		{
			if (text.Substring(0, text.IndexOf("*")).ToLower().IndexOf("quabetix") < 0)
			{
				users.Push(text.Substring(0, text.IndexOf("*")));
			}
			text = text.Substring(text.IndexOf("|") + 1);
		}
		bool opponentOnline = false;
		if (users.length > 0)
		{
			string[] names = new string[users.length];
			string[] ids = new string[users.length];
			for (n = 0; n < users.length; n++)
			{
				string entry = (string)users[n];
				ids[n] = entry.Substring(0, entry.IndexOf("#"));
				names[n] = entry.Substring(entry.IndexOf("#") + 1);
				if (GUIQuabetix.opponent == names[n])
				{
					opponentOnline = true;
				}
			}
		}
		if (!opponentOnline)
		{
			disconncounter++;
			// The session is dropped after the opponent has been missing from four polls in a row,
			// roughly eight seconds or more.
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
		}
		else
		{
			disconncounter = 0;
		}
		// Each message is consumed as "messageId*…#sender*line|". The sender is the text between
		// '#' and the next '*', and the line runs to the next '|'.
		while (messages.Length > 1)
		{
			string messageId = messages.Substring(0, messages.IndexOf("*"));
			messages = messages.Substring(messages.IndexOf("*") + 1);
			string sender = messages.Substring(messages.IndexOf("#") + 1, messages.IndexOf("*") - messages.IndexOf("#") - 1);
			messages = messages.Substring(messages.IndexOf("*") + 1);
			string line = messages.Substring(0, messages.IndexOf("|"));
			messages = messages.Substring(messages.IndexOf("|") + 1);
			string[] words = line.Split(" "[0]);
			if (sender == GUIQuabetix.opponent && line.IndexOf("Ball position from " + GUIQuabetix.opponent + " to " + GUIQuabetix.username) > -1)
			{
				int ballIndex = -1;
				float[] values = new float[7];
				// In a position message split on spaces, word 7 is the ball index. Words 9–11 are
				// the position and words 13–16 the rotation quaternion (x, y, z, w). The update is
				// applied only if every field parses and the index is within Balls.
				if (words.Length > 16 && int.TryParse(words[7], out ballIndex) && ballIndex >= 0 && ballIndex < Balls.Length && float.TryParse(words[9], out values[0]) && float.TryParse(words[10], out values[1]) && float.TryParse(words[11], out values[2]) && float.TryParse(words[13], out values[3]) && float.TryParse(words[14], out values[4]) && float.TryParse(words[15], out values[5]) && float.TryParse(words[16], out values[6]))
				{
					Balls[ballIndex].transform.position = new Vector3(values[0], values[1], values[2]);
					Balls[ballIndex].transform.rotation = new Quaternion(values[3], values[4], values[5], values[6]);
				}
			}
			if (sender == GUIQuabetix.opponent && line.IndexOf("Stop Game from " + GUIQuabetix.opponent + " to " + GUIQuabetix.username) > -1)
			{
				GUINavegation.chatLog = GUINavegation.chatLog + "\nGame terminated by" + " " + GUIQuabetix.opponent + "\nDisconnecting...";
				GUINavegation.messagenabler = false;
				GUINavegation.showchat = true;
				yield return new WaitForSeconds(2f);
				StartCoroutine(Logout());
				GUINavegation.showchat = false;
				GUISettingss.selectionMode = 0;
			}
			if (sender == GUIQuabetix.opponent && line.IndexOf("Send Message from " + GUIQuabetix.opponent + " to " + GUIQuabetix.username) > -1)
			{
				// The opponent's name is padded with spaces and then cut to exactly 8 characters,
				// which lines up the chat column; the text after the first ':' is shown.
				GUINavegation.chatLog = GUINavegation.chatLog + "\n" + (GUIQuabetix.opponent + "        ").Substring(0, 8) + ": " + line.Substring(line.IndexOf(":") + 1);
				GUINavegation.showchat = true;
			}
		}
	}

	/// <summary>
	/// The outcome is the same whether the request succeeds or fails. Clearing loggedin is what
	/// ends the Beacon loop.
	/// </summary>
	public virtual IEnumerator Logout()
	{
		WWW hs_out = new WWW(GUIQuabetix.servername + "login.php?blab_name=" + WWW.EscapeURL(GUIQuabetix.username));
		yield return hs_out;
		if (!string.IsNullOrEmpty(hs_out.error))
		{
			print("Error: " + hs_out.error);
		}
		GUISettingss.disabled = false;
		GUIQuabetix.loggedin = false;
	}

	/// <summary>
	/// Sends the same identity fields as Beam plus the chat line, so the two requests go to the
	/// same room script.
	/// </summary>
	public virtual IEnumerator SendMsg(string msg)
	{
		WWWForm form = new WWWForm();
		form.AddField("ajx_user", GUIQuabetix.userid);
		form.AddField("ajx_name", GUIQuabetix.status + GUIQuabetix.username);
		form.AddField("ajx_last", GUIQuabetix.lastID);
		form.AddField("ajx_zone", 0);
		form.AddField("rnd", 36843314);
		form.AddField("ajx_line", msg);
		form.AddField("ajx_lbiu", "000");
		form.AddField("ajx_lclr", 0);
		WWW hs_send = new WWW(GUIQuabetix.servername + "aroom.php", form);
		yield return hs_send;
		if (!string.IsNullOrEmpty(hs_send.error))
		{
			GUINavegation.chatLog = GUINavegation.chatLog + "\nMessage Error: " + hs_send.error;
			GUINavegation.showchat = true;
		}
	}
}
