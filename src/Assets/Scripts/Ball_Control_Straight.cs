/*
 * Drives one pool ball. Mouse or touch drags become an aim vector (deltax, deltay), and the aim
 * plus the spin ball's angles become rigidbody velocity once the stick animation in Update reaches
 * the ball. LateUpdate marks balls that drop below the table as pocketed. On the cue ball
 * (mynumber 0) it also closes each shot once everything stops: scoring, fouls, turn change, rerack
 * and win, copied to the other peer through NetworkView RPCs. Static arrays indexed by mynumber
 * 0–15 are shared by every ball instance. For the computer player, ComputerShot searches aims with
 * the ray simulator DrawTrajectories, then animates the stick through CueStickControl and sets
 * pushstick exactly as a human release does.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ArabicSupport;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using RuntimeServices = Boo.Lang.Runtime.RuntimeServices;
using Object = UnityEngine.Object;

[Serializable]
public class Ball_Control_Straight : MonoBehaviour
{
	/// <summary>
	/// Per-ball motion measure written in LateUpdate as (speed + angular speed) * 0.666, or 10
	/// during online playback. Each instance's Start allocates a fresh 16-slot array here, as it
	/// does for ballposition and worldposition.
	/// </summary>
	[NonSerialized]
	public static float[] ballmotion;
	[NonSerialized]
	public static Vector3[] ballposition;
	/// <summary>
	/// Set by ComputerShot once it starts aiming and cleared by the cue ball's LateUpdate when the
	/// shot ends. Update needs it false before it starts another computer turn.
	/// </summary>
	[NonSerialized]
	public static bool computershot;
	/// <summary>
	/// Each ball's current world position, refreshed by its own Update every frame. ComputerShot,
	/// RelocateBall and mobile touch selection read other balls' entries from it.
	/// </summary>
	[NonSerialized]
	public static Vector3[] worldposition;
	/// <summary>
	/// Set by a right-click in free play (OnMouseOver). Cleared on button release, on cushion
	/// contact, or when the ball drops below y 4.
	/// </summary>
	public bool ballGrabbed;
	public float ballx;
	public float bally;
	public GameObject cuestick;
	public float currentcueangle;
	/// <summary>
	/// Aim vector in drag units: 20 times the world x/z offset from ball to pointer, capped at
	/// length 210 by CueStickControl. The shot velocity is its negation, so the ball travels away
	/// from the pointer.
	/// </summary>
	public float deltax;
	public float deltay;
	/// <summary>
	/// Rack position captured in Start before the rerack jitter is added. Respotwhite and rerack
	/// both return to it.
	/// </summary>
	public Vector3 initpos;
	/// <summary>
	/// Snapshot taken while the shooting line is visible and again when a shot fires. The "b" key
	/// in free play restores it.
	/// </summary>
	public Vector3 lastposition;
	public Quaternion lastrotation;
	/// <summary>
	/// Index into every static per-ball array. 0 is the ball the cue strikes and gets all the
	/// aiming, ball-in-hand and shot-end logic.
	/// </summary>
	public int mynumber;
	public Material[] nonreflective;
	public string[] phrases;
	/// <summary>
	/// Set when a shot is released. Update then slides the stick forward each frame and applies the
	/// shot when the stick passes x 0.
	/// </summary>
	public bool pushstick;
	public GameObject shootingline;
	public GameObject shootinglineEnd;
	public GameObject spinball;
	public GameObject stick;
	public float stickvel;
	/// <summary>
	/// Aim length / 100, used to scale the spin taken from the spin ball into angular velocity.
	/// </summary>
	private float angvelmult;
	/// <summary>
	/// Shared by both simulators. DrawTrajectories stores the number of the object ball that
	/// reaches a pocket sensor after the target was struck first (0 means none). GameTrajectories
	/// only increments it per contact.
	/// </summary>
	private int hitCount;
	private int i;
	private UnityScript.Lang.Array lastDeltas = new UnityScript.Lang.Array();
	private int n;
	private Vector3 p;
	private float tempanglex;
	private float tempanglexy;
	private float tempangley;
	private float tempanglez;
	private float templine;
	private float touchdist;
	private TrajectoriesControl traj;
	/// <summary>
	/// Shot speed factor: it falls as more spin is dialled on the spin ball, so spun shots go
	/// slower.
	/// </summary>
	private float velmult;
	[NonSerialized]
	public static int drawcalls;
	[NonSerialized]
	public static bool prevmotion;
	[NonSerialized]
	public static int remoteselection;
	/// <summary>
	/// While true, a cue ball in hand cannot be dragged past x -7. Set on restart; cleared by fouls
	/// and when a shot fires.
	/// </summary>
	public bool kitchenstart;
	public Quaternion temprotation;
	/// <summary>
	/// Count of ball and cushion contacts in one simulation. ComputerShot prefers the candidate
	/// shot with the fewest.
	/// </summary>
	private int allHits;
	private bool allin;
	private int ballcounter;
	private Vector3 ballPos;
	private int balltopocket;
	private Collider[] colls;
	/// <summary>
	/// Last ball-on-ball contact as "name#relativeSpeed". CollisionInfo consumes it.
	/// </summary>
	private string collisioninfo = string.Empty;
	/// <summary>
	/// Guards against starting a second ComputerShot coroutine while one is still running.
	/// </summary>
	private bool computingshot;
	private int cushionsHit;
	/// <summary>
	/// Number of the first ball a simulated path touches, 0 if none yet. DrawTrajectories sets it
	/// only once per simulation.
	/// </summary>
	private int firstHit;
	private bool incenter;
	private int m;
	private bool paused;
	private bool relocating;
	/// <summary>
	/// Set when all 15 object balls are pocketed. The next computer shot is then a fixed break
	/// aimed at worldposition[8].
	/// </summary>
	private bool reracked;
	/// <summary>
	/// When true, DrawTrajectories records the first ball struck but does not follow the deflected
	/// paths. The wide angular scan in ComputerShot uses this mode.
	/// </summary>
	private bool scanmode;
	/// <summary>
	/// World point under the pointer, kept on the ball plane at y 4.46013. Reset to the ball's own
	/// position when aiming starts, so the first frame has zero aim.
	/// </summary>
	private Vector3 shootpointer;
	private Ball_Spin_Straight spinScript;
	private int targetball;
	/// <summary>
	/// Pocket number parsed from the digits after "Detector" or "Selector" in the sensor's name,
	/// e.g. "Detector4" gives 4.
	/// </summary>
	private int targetpocket;
	private GameObject trajectories;
	/// <summary>
	/// Cue ball's mirror of four CameraControl flags. Update refreshes all four whenever any of
	/// them differs.
	/// </summary>
	public bool tmpWG;
	public bool tmpCR;
	public bool tmpCZ;
	public bool tmpCG;
	[NonSerialized]
	public static int initrackcounter = 30;
	[NonSerialized]
	public static bool[] pocketed = new bool[16];

	/// <summary>
	/// Returns the pending contact text and empties it, so each contact is reported at most once.
	/// </summary>
	public virtual string CollisionInfo()
	{
		string result = collisioninfo;
		collisioninfo = string.Empty;
		return result;
	}

	/// <summary>
	/// Turns deltax/deltay into the visible aim: cue yaw, stick pull-back, shooting-line length and
	/// colour, plus optional predicted paths. Both the drag handlers and ComputerShot's aim
	/// animation call it.
	/// </summary>
	public virtual void CueStickControl()
	{
		// Caps aim length at 210 by rescaling both components. Example: (300, 400) has length 500,
		// realmag 2.381, giving (126, 168) with length 210.
		if (!(new Vector2(deltax, deltay).magnitude <= 210f))
		{
			float realmag = new Vector2(deltax, deltay).magnitude / 210f;
			deltax /= realmag;
			deltay /= realmag;
		}
		// Atan2 with x first gives the angle from the +z axis in degrees. The cue object's own
		// forward is offset by 90 degrees, hence the subtraction.
		float cangle = Mathf.Atan2(deltax, deltay) * 57.29578f;
		cuestick.transform.eulerAngles = new Vector3(cuestick.transform.eulerAngles.x,cangle - 90f,cuestick.transform.eulerAngles.z);
		currentcueangle = cuestick.transform.eulerAngles.y;
		float magnitude = new Vector2(deltax, deltay).magnitude;
		// Stick pulls back up to 4.2 units and the line grows to 21 units at full power (210 / 50
		// and 210 / 10).
		stick.transform.localPosition = new Vector3((float)(magnitude / 50.0), stick.transform.localPosition.y,stick.transform.localPosition.z);
		shootingline.transform.localScale = new Vector3((float)(magnitude / 10.0), shootingline.transform.localScale.y,shootingline.transform.localScale.z);
		shootinglineEnd.transform.localPosition = new Vector3((float)(0.0 - shootingline.transform.localScale.x), shootingline.transform.localPosition.y,shootingline.transform.localPosition.z);
		MeshRenderer componentInChildren = (MeshRenderer)shootingline.GetComponent("MeshRenderer");
		// Colour goes from green at zero power to red at full power. At 210 it is (1, 0, 0.1,
		// 0.3).
		Color color = new Color((float)(magnitude / 210.0), (float)(1.0 - magnitude / 210.0), 0.1f, 0.3f);
		componentInChildren.material.color = color;
		componentInChildren = (MeshRenderer)shootinglineEnd.GetComponent("MeshRenderer");
		componentInChildren.material.color = color;
		// Online, the player whose turn it is sends the colour so the opponent's line matches.
		if (GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin && GUISettingss.myturn == GUINavegation.currentplayer)
		{
			GetComponent<NetworkView>().RPC("RemoteColor", RPCMode.Others, color.r, color.g, color.b, color.a);
		}
		// Predicted paths are drawn only for player 1, in free play or against the computer.
		// Two-human local play returns here.
		if (GUISettingss.selectionMode <= 1 && GUISettingss.trajectories && GUINavegation.currentplayer == 1)
		{
			if (GUISettingss.selectionMode == 1 && !GUISettingss.computer)
			{
				return;
			}
			// The prediction runs opposite the drag direction, with a reach of half the aim
			// length.
			GameTrajectories(transform.position, new Vector3(0f - deltax, 0f, 0f - deltay).normalized, magnitude * 0.5f);
		}
	}

	public virtual void FixedUpdate()
	{
		// Pins the ball to the table plane whenever it rises above it. Dropping below stays
		// possible, which is what the pocket check in LateUpdate relies on.
		if (!(transform.position.y <= 4.460135f))
		{
			Vector3 position = transform.position;
			position.y = 4.46013f;
			transform.position = position;
		}
	}

	public virtual void Main()
	{
	}

	/// <summary>
	/// Desktop aiming: projects the mouse onto the depth of shootpointer and recomputes the aim
	/// from the ball to that point.
	/// </summary>
	public virtual void OnMouseDrag()
	{
		if (!PlayIntroSound.isMobile)
		{
			if (GUINavegation.directcamera)
			{
				return;
			}
			// The stick renderer being on means aiming is active. Online, only the player whose
			// turn it is may aim.
			if (stick.GetComponent<Renderer>().enabled == true && (GUISettingss.selectionMode <= 1 || (GUISettingss.selectionMode == 2 && GUISettingss.myturn == GUINavegation.currentplayer)))
			{
				if (GUISettingss.selectionMode == 1 && GUISettingss.computer && GUINavegation.currentplayer == 2)
				{
					return;
				}
				// The viewport z of shootpointer is its distance from the camera. Feeding it back
				// as the screen depth keeps the projected point at the ball's depth.
				Vector3 screenpos = Camera.main.WorldToViewportPoint(shootpointer);
				Vector3 worldpos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenpos.z));
				shootpointer.x = worldpos.x;
				shootpointer.y = 4.46013f;
				shootpointer.z = worldpos.z;
				// Scale factor 20: one world unit of drag equals 20 aim units, so the 210 cap is
				// reached at 10.5 units.
				deltax = (shootpointer.x - transform.position.x) * 20f;
				deltay = (shootpointer.z - transform.position.z) * 20f;
				CueStickControl();
			}
		}
	}

	/// <summary>
	/// Desktop release fires the aimed shot. On mobile it instead drops a cue ball held in hand.
	/// Both paths re-enable camera rotation and zoom.
	/// </summary>
	public virtual void OnMouseUp()
	{
		if (!PlayIntroSound.isMobile)
		{
			if (stick.GetComponent<Renderer>().enabled == true)
			{
				if (GUISettingss.selectionMode == 1 && GUISettingss.computer && GUINavegation.currentplayer == 2)
				{
					return;
				}
				if (GUINavegation.directcamera)
				{
					GUINavegation.swapcam = true;
				}
				GUINavegation.allowswap = false;
				// Stroke sound volume grows with aim length. At the 210 cap it is 4.2 times
				// volumeFX.
				cuestick.GetComponent<AudioSource>().volume = GUISettingss.volumeFX * (new Vector2(deltax, deltay).magnitude / 50f);
				cuestick.GetComponent<AudioSource>().Play();
				this.shootingline.gameObject.GetComponent<Renderer>().enabled = false;
				this.shootinglineEnd.gameObject.GetComponent<Renderer>().enabled = false;
				// Update moves the stick and applies velocity once this is set and every ball has
				// stopped.
				pushstick = true;
			}
		}
		else
		{
			if (CameraControl.whitegrabbed && mynumber == 0)
			{
				transform.GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 0f);
				transform.GetComponent<Rigidbody>().angularVelocity = new Vector3(0f, 0f, 0f);
				CameraControl.whitegrabbed = false;
			}
		}
		CameraControl.cameraRotable = true;
		CameraControl.cameraZoom = true;
	}

	/// <summary>
	/// Prefixes the pending contact text with this ball's number. Example: ball 3 with "Ball 5#2.4"
	/// gives "3*Ball 5#2.4". With nothing pending it returns the empty string.
	/// </summary>
	public virtual string OnRecord()
	{
		string text = CollisionInfo();
		return !(text != string.Empty) ? text : (RuntimeServices.op_Addition(RuntimeServices.op_Addition(mynumber,"*" ), text));
	}
	
	/// <summary>
	/// Posts msg with the session fields to a page on GUIQuabetix.servername and logs any request
	/// error. The response body is not read.
	/// </summary>
	public virtual IEnumerator SendMsg(string msg)
	{
		WWWForm wWWForm = new WWWForm();
		wWWForm.AddField("ajx_user", GUIQuabetix.userid);
		wWWForm.AddField("ajx_name", GUIQuabetix.status + GUIQuabetix.username);
		wWWForm.AddField("ajx_last", GUIQuabetix.lastID);
		wWWForm.AddField("ajx_zone", 0);
		wWWForm.AddField("rnd", 36843314);
		wWWForm.AddField("ajx_line", msg);
		wWWForm.AddField("ajx_lbiu", "000");
		wWWForm.AddField("ajx_lclr", 0);
		WWW hs_send = new WWW(GUIQuabetix.servername + "aroom.php", wWWForm);
		yield return hs_send;
		if (!string.IsNullOrEmpty(hs_send.error))
		{
			print("SendMsg Error: " + hs_send.error);
		}
	}

	public virtual void SpeakString(string s)
	{
		AudioPhrases.toSpeak = s;
	}

	[RPC]
	public virtual void ChangeRemotePlayer(string initphrase, NetworkMessageInfo info)
	{
		if (GUINavegation.currentplayer == 1)
		{
			GUINavegation.currentplayer = 2;
			SpeakString(initphrase + "Your turn Player 2");
		}
		else
		{
			GUINavegation.currentplayer = 1;
			SpeakString(initphrase + "Your turn Player 1");
		}
		NetworkLevelLoad.changeOwner = true;
	}

	[RPC]
	public virtual void PlayHit(float volumen)
	{
		// The volume is squared after scaling. Example: volumeFX 1 and volumen 0.8 give 0.64.
		GetComponent<AudioSource>().volume = GUISettingss.volumeFX * volumen;
		GetComponent<AudioSource>().volume = (GetComponent<AudioSource>().volume * GetComponent<AudioSource>().volume);
		GetComponent<AudioSource>().Play();
	}

	[RPC]
	public virtual void RemoteColor(float rr, float gg, float bb, float aa)
	{
		Color color = new Color(rr, gg, bb, aa);
		MeshRenderer meshRenderer = (MeshRenderer)shootingline.GetComponent("MeshRenderer");
		meshRenderer.material.color = color;
		meshRenderer = (MeshRenderer)shootinglineEnd.GetComponent("MeshRenderer");
		meshRenderer.material.color = color;
	}

	[RPC]
	public virtual void RemoteFinishGame(string winner)
	{
		// Receiving side of a game end. The winner name decides which announcement is spoken.
		GUINavegation.winner = winner;
		if (GUINavegation.winner == GUISettingss.player1)
		{
			SpeakString("Player1 is the winner");
		}
		else
		{
			SpeakString("Player2 is the winner");
		}
		GUINavegation.finished = true;
	}

	[RPC]
	public virtual void RemoteInitShot()
	{
		// Clears the per-shot selection state on the remote peer, mirroring the reset at the end
		// of LateUpdate's shot handling.
		Ball_Spin_Straight.selectedball = 0;
		Ball_Spin_Straight.selectedin = false;
		Ball_Spin_Straight.pocketedpocket = 0;
		GUINavegation.tempscore = 0;
	}

	[RPC]
	public virtual void RemotePhrase()
	{
		// Random.Range with int arguments returns 0 to 15, so the index always falls inside the 16
		// phrases.
		SpeakString(phrases[UnityBuiltins.parseInt(Mathf.Round(UnityEngine.Random.Range(0, 16)))]);
	}

	[RPC]
	public virtual void RemotePocketed(int pocketedballnumber)
	{
		// Rejects numbers outside the 16-slot array before writing the flag.
		if (pocketedballnumber < 0 || pocketedballnumber >= pocketed.Length)
		{
			return;
		}
		pocketed[pocketedballnumber] = true;
		// Walking from 9 down to 1 leaves lowestball at the smallest unpocketed number among 1–9.
		// Example: 1 and 2 pocketed ends at 3. If all nine are pocketed, lowestball keeps its old
		// value.
		for (int i = 9; i > 0; i--)
		{
			if (!pocketed[i])
			{
				Ball_Spin_9Ball.lowestball = i;
			}
		}
	}

	[RPC]
	public virtual void RemoteRespotwhite()
	{
		// Respotwhite also clears the flag after its first frame; clearing it here too makes the
		// flag false at once.
		StartCoroutine_Auto(Respotwhite());
		pocketed[0] = false;
	}

	[RPC]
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
	/// Gives the local peer the cue ball in hand after the opponent's foul, without the kitchen
	/// limit.
	/// </summary>
	[RPC]
	public virtual void RemoteWhiteGrab()
	{
		kitchenstart = false;
		CameraControl.whitegrabbed = true;
	}

	/// <summary>
	/// Local turn change: counts a turn for the player whose turn ends, switches players, and
	/// resets the current run (sequence) to 0.
	/// </summary>
	public virtual void changeplayer(object initphrase)
	{
		if (GUINavegation.currentplayer == 1)
		{
			GUINavegation.turns1++;
			GUINavegation.currentplayer = 2;
			SpeakString(RuntimeServices.Stringify(initphrase) + "Your turn Player 2");
		}
		else
		{
			GUINavegation.turns2++;
			GUINavegation.currentplayer = 1;
			SpeakString(RuntimeServices.Stringify(initphrase) + "Your turn Player 1");
		}
		GUINavegation.sequence = 0;
	}

	/// <summary>
	/// Waits one second before telling the other peer to switch players. Used when the cue ball is
	/// pocketed while a new rack is starting.
	/// </summary>
	public virtual IEnumerator DelayedChangeRemote()
	{
		yield return new WaitForSeconds(1f);
		GetComponent<NetworkView>().RPC("ChangeRemotePlayer", RPCMode.Others, "Fault. Relocate the ball. ");
	}

	/// <summary>
	/// Computer turn. For each unpocketed ball it scans 2000 directions for the fewest-cushion
	/// first contact, then searches nearby aims at growing power for one that pockets a ball. It
	/// keeps the candidate with the fewest simulated contacts. Finally it announces ball and pocket
	/// and animates the aim before firing.
	/// </summary>
	public virtual IEnumerator ComputerShot()
	{
		int lowerpocket = 0, lowerball = 0;
		computingshot = true;
		// Two empty frames before aiming starts.
		yield return null;
		yield return null;
		computershot = true;
		Vector3 grabpoint;
		Vector3 grabpoint1;
		Vector3 grabpoint2;
		// Break or restart: the aim is 200 units from ball 8's position toward the cue ball.
		// Because the shot uses the negated aim, the cue ball travels straight at ball 8 at near
		// full power.
		if (kitchenstart || reracked)
		{
			Vector3 aim = (transform.position - worldposition[8]).normalized * 200f;
			deltax = aim.x;
			deltay = aim.z;
		}
		else
		{
			int lowerbounce = 100;
			float lowerdeltax = 0f;
			float lowerdeltay = 0f;
			lowerpocket = 0;
			lowerball = 0;
			int pocket = 0;
			int selpos = default(int);
			float firstDeltax = default(float);
			float firstDeltay = default(float);
			// Ball 0 is skipped: the loop tries object balls 1–15 as targets.
			for (int m = 1; m < 16; m++)
			{
				if (pocketed[m])
				{
					continue;
				}
				// Yields one frame per candidate ball so the heavy scan is spread over frames.
				yield return null;
				targetball = m;
				int steps = 2000;
				float[] cushions = new float[steps];
				float[] deltasxx = new float[steps];
				float[] deltasyy = new float[steps];
				scanmode = true;
				int n = 0;
				while (n < steps)
				{
					// Step of 2π / 2000, about 0.18 degrees, covering a full turn. Each direction
					// is simulated in scanmode with reach 150.
					float mangle = (float)(n * 2.0 * Mathf.PI / steps);
					deltax = Mathf.Cos(mangle);
					deltay = Mathf.Sin(mangle);
					firstHit = 0;
					allHits = 0;
					cushionsHit = 0;
					drawcalls = 0;
					DrawTrajectories(transform.position, new Vector3(deltax, 0f, deltay), 150f, 0);
					// A direction scores its cushion count when the target is the first ball
					// struck. Otherwise it gets 100, which the < 20 filter below rejects.
					if (firstHit == targetball)
					{
						cushions[n] = cushionsHit;
					}
					else
					{
						cushions[n] = 100f;
					}
					deltasxx[n] = deltax;
					deltasyy[n] = deltay;
					n++;
				}
				// Finds the smallest cushion count over all directions, then marks runs of
				// consecutive directions with that count. lowers[n] is the length of the run
				// ending at n.
				int lower = 200;
				for (n = 0; n < steps; n++)
				{
					if (!(cushions[n] >= lower))
					{
						lower = (int)cushions[n];
					}
				}
				int[] lowers = new int[steps];
				for (n = 0; n < steps; n++)
				{
					if (cushions[n] == lower && !(cushions[n] >= 20f))
					{
						if (n == 0)
						{
							lowers[n] = 1;
						}
						else
						{
							lowers[n] = lowers[n - 1] + 1;
						}
					}
				}
				int higher = 0;
				for (n = 0; n < steps; n++)
				{
					if (lowers[n] > higher)
					{
						higher = lowers[n];
					}
				}
				if (higher > 0)
				{
					for (n = 0; n < steps; n++)
					{
						// Picks the middle of the last longest run. Example: a run at indices
						// 100–109 has length 10 and ends at 109, so selpos = 109 - 5 = 104.
						if (lowers[n] == higher)
						{
							selpos = (int)(n - Mathf.Round(higher / 2));
						}
					}
					// Negated because the scan used the travel direction, while deltax/deltay hold
					// the pull direction. With no qualifying run, deltax/deltay keep the last
					// scanned value.
					deltax = 0f - deltasxx[selpos];
					deltay = 0f - deltasyy[selpos];
				}
				Vector3 lowerpos = worldposition[targetball];
				// With a cushion-free first contact, aiming uses the exact line from the target to
				// the cue ball rather than the sampled direction.
				if (lower == 0)
				{
					firstDeltax = transform.position.x - lowerpos.x;
					firstDeltay = transform.position.z - lowerpos.z;
				}
				else
				{
					firstDeltax = deltax;
					firstDeltay = deltay;
				}
				scanmode = false;
				// Power search: i runs 25, 50 ... 200. Each pass fans 100 aims between two
				// directions offset one perpendicular unit to either side of the base aim, with
				// reach i * 0.4 (10 to 80 units).
				int i = 25;
				while (i < 210)
				{
					deltax = firstDeltax;
					deltay = firstDeltay;
					grabpoint = new Vector3(deltax, 0f, deltay);
					Vector3 ortho = Vector3.Cross(grabpoint, new Vector3(0f, 1f, 0f)).normalized;
					// Both fan ends are rescaled to length i, so i also sets the shot power.
					grabpoint1 = (grabpoint + ortho).normalized * i;
					grabpoint2 = (grabpoint - ortho).normalized * i;
					float[] deltasx = new float[100];
					float[] deltasy = new float[100];
					int[] ballHits = new int[100];
					int[] pockets = new int[100];
					n = 0;
					while (n < 100)
					{
						deltax = grabpoint.x;
						deltay = grabpoint.z;
						hitCount = 0;
						firstHit = 0;
						drawcalls = 0;
						// Sample 0 uses the base aim itself. Later samples take the Slerp point
						// computed at the end of the previous pass.
						DrawTrajectories(transform.position, new Vector3(0f - deltax, 0f, 0f - deltay).normalized, new Vector2(deltax, deltay).magnitude * 0.4f, 0);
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
						grabpoint = Vector3.Slerp(grabpoint1, grabpoint2, n * 0.01f);
						n++;
					}
					// higher is the largest ball number recorded as reaching a pocket. The run and
					// middle selection below mirror the scan above.
					higher = 0;
					for (n = 0; n < 100; n++)
					{
						if (ballHits[n] > higher)
						{
							higher = ballHits[n];
						}
					}
					int[] highers = new int[100];
					n = 0;
					while (n < 100)
					{
						highers[n] = 0;
						if (ballHits[n] == higher && ballHits[n] > 0)
						{
							if (n == 0)
							{
								highers[n] = 1;
							}
							else
							{
								highers[n] = highers[n - 1] + 1;
							}
						}
						n++;
					}
					int higher2 = 0;
					for (n = 0; n < 100; n++)
					{
						if (highers[n] > higher2)
						{
							higher2 = highers[n];
						}
					}
					// Placeholder index, used only when a run exists, and then overwritten.
					selpos = UnityEngine.Random.Range(25, 75);
					if (higher2 > 0)
					{
						for (n = 0; n < 100; n++)
						{
							if (highers[n] == higher2)
							{
								selpos = (int)(n - Mathf.Round(higher2 / 2));
							}
						}
						deltax = deltasx[selpos];
						deltay = deltasy[selpos];
						pocket = pockets[selpos];
						// Setting 2000 ends the power search. After the += 25 below, i is 2025,
						// which the i < 2000 test uses to tell "found" from the normal exit value
						// 225.
						i = 2000;
					}
					i += 25;
				}
				// No power in the search pocketed anything for this target, so it is dropped.
				if (i < 2000)
				{
					continue;
				}
				allHits = 0;
				hitCount = 0;
				drawcalls = 0;
				// Re-simulates the chosen aim to count every contact, then keeps it if it has no
				// more contacts than the best so far. With <=, a later ball wins ties.
				DrawTrajectories(transform.position, new Vector3(0f - deltax, 0f, 0f - deltay).normalized, new Vector2(deltax, deltay).magnitude * 0.4f, 0);
				if (allHits <= lowerbounce)
				{
					lowerbounce = allHits;
					lowerdeltax = deltax;
					lowerdeltay = deltay;
					lowerpocket = pocket;
					balltopocket = hitCount;
					lowerball = targetball;
				}
			}
			// No target produced a candidate: the last aim is shot at a quarter of its length.
			if (lowerdeltax == 0f && lowerdeltay == 0f)
			{
				deltax = deltax * 0.25f;
				deltay = deltay * 0.25f;
			}
			else
			{
				deltax = lowerdeltax;
				deltay = lowerdeltay;
			}
		}
		// Checks the announced ball: it must be 1–15 and unpocketed. Otherwise it uses the best
		// target or a random unpocketed ball, yielding one frame per retry.
		if (balltopocket < 1 || balltopocket > 15 || pocketed[balltopocket])
		{
			if (lowerball > 0 && !pocketed[lowerball])
			{
				balltopocket = lowerball;
			}
			else
			{
				balltopocket = UnityEngine.Random.Range(1, 16);
				while (pocketed[balltopocket])
				{
					balltopocket = UnityEngine.Random.Range(1, 16);
					yield return null;
				}
			}
		}
		// Pocket numbers run 1–6. Random.Range(1, 7) stays within them.
		if (lowerpocket < 1 || lowerpocket > 6)
		{
			lowerpocket = UnityEngine.Random.Range(1, 7);
		}
		// Setting remoteselection makes LateUpdate blink the chosen ball. The one-second waits let
		// both selections show before the cue moves.
		remoteselection = balltopocket;
		yield return new WaitForSeconds(1f);
		Pocket_Selector.remoteselection = lowerpocket;
		yield return new WaitForSeconds(1f);
		float finaldeltax = deltax;
		float finaldeltay = deltay;
		Stick_Control.showme = true;
		cuestick.transform.position = transform.position;
		ballx = Screen.width * ballposition[mynumber].x;
		bally = Screen.height * ballposition[mynumber].y;
		shootingline.gameObject.GetComponent<Renderer>().enabled = true;
		shootinglineEnd.gameObject.GetComponent<Renderer>().enabled = true;
		GUINavegation.allowswap = true;
		shootpointer = transform.position;
		deltax = finaldeltax * 0.01f;
		deltay = finaldeltay * 0.01f;
		// Animates the aim over 50 frames from 1% of the final aim to the full aim, calling
		// CueStickControl each frame so the stick and line follow.
		grabpoint1 = new Vector3(deltax, 0f, deltay);
		grabpoint = grabpoint1;
		grabpoint2 = new Vector3(finaldeltax, 0f, finaldeltay);
		int n2 = 0;
		while (n2 < 50)
		{
			deltax = grabpoint.x;
			deltay = grabpoint.z;
			CueStickControl();
			grabpoint = Vector3.Slerp(grabpoint1, grabpoint2, (n2 + 2) * 0.02f); // the last step applies the computed aim
			yield return null;
			n2++;
		}
		yield return new WaitForSeconds(0.2f);
		if (GUINavegation.directcamera)
		{
			GUINavegation.swapcam = true;
		}
		// From here it repeats a human release (OnMouseUp): stroke sound, hide line, set
		// pushstick.
		GUINavegation.allowswap = false;
		cuestick.GetComponent<AudioSource>().volume = GUISettingss.volumeFX * (new Vector2(deltax, deltay).magnitude / 50f);
		cuestick.GetComponent<AudioSource>().Play();
		this.shootingline.gameObject.GetComponent<Renderer>().enabled = false;
		this.shootinglineEnd.gameObject.GetComponent<Renderer>().enabled = false;
		pushstick = true;
		computingshot = false;
	}

	/// <summary>
	/// Ray-based path simulator for the computer. It follows a ball from ball1pos along dir1 for
	/// distance force1, recursing at balls and cushions. Results go into firstHit, allHits,
	/// cushionsHit, hitCount and targetpocket; ballNumber names the ball being traced (0 for the
	/// cue ball).
	/// </summary>
	public virtual void DrawTrajectories(Vector3 ball1pos, Vector3 dir1, float force1, int ballNumber)
	{
		float slope = default(float);
		drawcalls++;
		if (drawcalls > 50)
		{
			return;
		}
		// Two extra rays run half a unit to either side of the centre ray to catch glancing
		// contacts. Only the centre ray gets the extra 0.5 of reach.
		Vector3 mydir = Vector3.Cross(dir1, new Vector3(0f, 1f, 0f)).normalized * 0.5f;
		RaycastHit hitInfo = default(RaycastHit);
		RaycastHit hitInfo2 = default(RaycastHit);
		RaycastHit hitInfo3 = default(RaycastHit);
		bool doesHit = default(bool);
		bool doesHitC = default(bool);
		bool doesHitT = default(bool);
		if (!(force1 <= 0f))
		{
			doesHit = Physics.Raycast(ball1pos, dir1, out hitInfo, force1 + 0.5f);
			doesHitC = Physics.Raycast(ball1pos + mydir, dir1, out hitInfo2, force1);
			doesHitT = Physics.Raycast(ball1pos - mydir, dir1, out hitInfo3, force1);
		}
		if (!doesHit && !doesHitC && !doesHitT)
		{
			return;
		}
		Vector3 hitpoint = default(Vector3);
		string objectName = string.Empty;
		// Centre ray only when neither side ray hits. A single side hit wins. When both side rays
		// hit, the nearer one is used. hitpoint is the struck object's centre, not the contact
		// point.
		if (doesHit && !doesHitC && !doesHitT)
		{
			hitpoint = hitInfo.transform.position;
			objectName = hitInfo.transform.name;
		}
		if (doesHitC && !doesHitT)
		{
			hitpoint = hitInfo2.transform.position;
			objectName = hitInfo2.transform.name;
		}
		if (!doesHitC && doesHitT)
		{
			hitpoint = hitInfo3.transform.position;
			objectName = hitInfo3.transform.name;
		}
		if (doesHitC && doesHitT)
		{
			if (!(hitInfo2.distance >= hitInfo3.distance))
			{
				hitpoint = hitInfo2.transform.position;
				objectName = hitInfo2.transform.name;
			}
			else
			{
				hitpoint = hitInfo3.transform.position;
				objectName = hitInfo3.transform.name;
			}
		}
		if (objectName.Contains("Ball") && objectName != "Ball 0")
		{
			allHits++;
			// Ball names have the form "Ball N". Example: "Ball 12" gives 12.
			int hitball = UnityBuiltins.parseInt(objectName.Replace("Ball ", string.Empty));
			if (firstHit == 0)
			{
				firstHit = hitball;
			}
			if (!scanmode)
			{
				// Offset from the travelling ball to the struck ball's centre.
				float x = hitpoint.x - ball1pos.x;
				float z = hitpoint.z - ball1pos.z;
				if (dir1.x == 0f)
				{
					dir1.x = 1E-11f;
				}
				slope = dir1.z / dir1.x;
				// Solves for the contact position on the travel line where the two centres are one
				// unit apart. Substituting z = slope * x into the circle (a - x)² + (slope*a - z)²
				// = 1 gives (1 + s²)a² - (2x + 2zs)a + (x² + z² - 1) = 0. a1 and a2 are its two
				// roots.
				float a1 = (2f * x + 2f * z * slope + Mathf.Sqrt((2f * x + 2f * z * slope) * (2f * x + 2f * z * slope) - 4f * (1f + slope * slope) * (x * x + z * z - 1f))) / (2f + 2f * slope * slope);
				float a2 = (2f * x + 2f * z * slope - Mathf.Sqrt((2f * x + 2f * z * slope) * (2f * x + 2f * z * slope) - 4f * (1f + slope * slope) * (x * x + z * z - 1f))) / (2f + 2f * slope * slope);
				// Continues only when the discriminant is positive, i.e. the line actually passes
				// within one unit of the struck ball.
				if (!((2f * x + 2f * z * slope) * (2f * x + 2f * z * slope) <= 4f * (1f + slope * slope) * (x * x + z * z - 1f)))
				{
					float b1 = slope * a1;
					float b2 = slope * a2;
					Vector3 dir = default(Vector3);
					// Takes the nearer of the two roots as the contact offset. The second root
					// carries a 0.1 bias in both components.
					dir = ((!(new Vector3(a1, 0f, b1).magnitude >= new Vector3(a2 + 0.1f, 0f, b2 + 0.1f).magnitude)) ? new Vector3(a1, 0f, b1) : new Vector3(a2 + 0.1f, 0f, b2 + 0.1f));
					Vector3 grabpoint = ball1pos + dir;
					// The struck ball moves along the line of centres and receives force times the
					// cosine of the angle between paths. The incoming ball continues at right
					// angles with the sine share. Both use the force left after travelling to
					// contact.
					Vector3 finaldir = hitpoint - grabpoint;
					float theta1 = Mathf.Atan2(dir1.x, dir1.z);
					float theta2 = Mathf.Atan2(finaldir.x, finaldir.z);
					float thetadiff = theta1 - theta2;
					float newforce = force1 - dir.magnitude;
					DrawTrajectories(hitpoint, finaldir.normalized, Mathf.Abs(newforce * Mathf.Cos(thetadiff)), hitball);
					Vector3 ortho = Vector3.Cross(finaldir, new Vector3(0f, 1f, 0f)).normalized;
					DrawTrajectories(grabpoint, (ortho * (0f - Mathf.Sin(thetadiff))).normalized, Mathf.Abs(newforce * Mathf.Sin(thetadiff)), ballNumber);
				}
				// Returning here skips the pocket-sensor checks for ball contacts.
				return;
			}
		}
		else if (objectName == "Banda5" || objectName == "Banda2")
		{
			cushionsHit++;
			allHits++;
			if (objectName == "Banda5")
			{
				hitpoint.x = -12.5f;
			}
			else
			{
				hitpoint.x = 12.5f;
			}
			hitpoint.y = ball1pos.y;
			// Avoids a division by zero for a path parallel to the rail's normal axis.
			if (dir1.x == 0f)
			{
				dir1.x = 1E-11f;
			}
			slope = dir1.z / dir1.x;
			hitpoint.z = ball1pos.z + (hitpoint.x - ball1pos.x) * slope;
			Vector3 finaldir2 = new Vector3(0f - dir1.x, 0f, dir1.z);
			// Remaining reach is reduced by the distance to the rail before recursing.
			float force2 = force1 - Vector3.Distance(hitpoint, ball1pos);
			DrawTrajectories(hitpoint, finaldir2, force2, ballNumber);
		}
		else if (objectName == "Banda1" || objectName == "Banda3" || objectName == "Banda4" || objectName == "Banda6")
		{
			cushionsHit++;
			allHits++;
			if (objectName == "Banda3" || objectName == "Banda4")
			{
				hitpoint.z = -6f;
			}
			else
			{
				hitpoint.z = 6f;
			}
			hitpoint.y = ball1pos.y;
			if (dir1.z == 0f)
			{
				dir1.z = 1E-11f;
			}
			slope = dir1.x / dir1.z;
			hitpoint.x = ball1pos.x + (hitpoint.z - ball1pos.z) * slope;
			Vector3 finaldir3 = new Vector3(dir1.x, 0f, 0f - dir1.z);
			float force3 = force1 - Vector3.Distance(hitpoint, ball1pos);
			DrawTrajectories(hitpoint, finaldir3, force3, ballNumber);
		}
		// A pocket counts only for an object ball (ballNumber != 0) and only when the first ball
		// struck in this simulation was the target.
		if (objectName.Contains("Detector") && ballNumber != 0 && firstHit == targetball)
		{
			hitCount = ballNumber;
			targetpocket = UnityBuiltins.parseInt(objectName.Replace("Detector", string.Empty));
		}
		if (objectName.Contains("Selector") && ballNumber != 0 && firstHit == targetball)
		{
			hitCount = ballNumber;
			targetpocket = UnityBuiltins.parseInt(objectName.Replace("Selector", string.Empty));
		}
	}

	/// <summary>
	/// Gives the computer its ball-in-hand spot. It finds the unpocketed ball nearest a pocket
	/// sensor it can see and places the cue ball two units behind it on the pocket line, then
	/// clamps the spot to the table and nudges it clear of other colliders.
	/// </summary>
	public virtual IEnumerator RelocateBall()
	{
		relocating = true;
		yield return null;
		yield return null;
		if (kitchenstart)
		{
			// On a restart the cue ball goes to a fixed spot instead.
			transform.position = new Vector3(-7.35f, 4.47f, 0f);
		}
		else
		{
			Vector3[] posarr = new Vector3[6];
			posarr[0] = GameObject.Find("Detector1").transform.position;
			posarr[1] = GameObject.Find("Detector2").transform.position;
			posarr[2] = GameObject.Find("Detector3").transform.position;
			posarr[3] = GameObject.Find("Detector4").transform.position;
			posarr[4] = GameObject.Find("Detector5").transform.position;
			posarr[5] = GameObject.Find("Detector6").transform.position;
			float distMin = 100f;
			targetball = 16;
			Vector3 minpos = posarr[0];
			// For each unpocketed ball, tests each sensor no farther than the best so far. A
			// sensor counts only if a ray from the ball reaches something named "Detector". When
			// sensor 1 is blocked, sensor 2 becomes the fallback.
			for (int m = 1; m < 16; m++)
			{
				if (pocketed[m])
				{
					continue;
				}
				Vector3 minPosBall = posarr[0];
				for (int n = 0; n < 6; n++)
				{
					if (Vector3.Distance(worldposition[m], posarr[n]) > Vector3.Distance(worldposition[m], minPosBall))
					{
						continue;
					}
					RaycastHit hit = default(RaycastHit);
					Vector3 direc = posarr[n] - worldposition[m];
					if (Physics.Raycast(worldposition[m], direc, out hit, 200f))
					{
						if (hit.transform.name.Contains("Detector"))
						{
							minPosBall = posarr[n];
						}
						else if (n == 0)
						{
							minPosBall = posarr[1];
						}
					}
				}
				// Keeps the ball with the shortest distance to its chosen sensor. distMin starts
				// at 100, so farther pairs are never chosen.
				if (Vector3.Distance(worldposition[m], minPosBall) >= distMin)
				{
					continue;
				}
				distMin = Vector3.Distance(worldposition[m], minPosBall);
				targetball = m;
				minpos = minPosBall;
			}
			// 16 means no ball qualified. The loop below leaves targetball at the highest-numbered
			// unpocketed ball, and the same sensor test then picks its pocket.
			if (targetball == 16)
			{
				for (int m = 1; m < 16; m++)
				{
					if (!pocketed[m])
					{
						targetball = m;
					}
				}
				for (int n = 0; n < 6; n++)
				{
					if (!(Vector3.Distance(worldposition[targetball], posarr[n]) > Vector3.Distance(worldposition[targetball], minpos)))
					{
						RaycastHit hit = default(RaycastHit);
						Vector3 direc = posarr[n] - worldposition[targetball];
						if (Physics.Raycast(worldposition[targetball], direc, out hit, 200f))
						{
							if (hit.transform.name.Contains("Detector"))
							{
								minpos = posarr[n];
							}
							else if (n == 0)
							{
								minpos = posarr[1];
							}
						}
					}
				}
			}
			Vector3 dir = minpos - worldposition[targetball];
			// Puts the cue ball two units from the target on the far side from the pocket, so a
			// straight shot drives the target toward the pocket.
			transform.position = worldposition[targetball] - dir.normalized * 2f;
			if (!(transform.position.z <= 5.9f))
			{
				Vector3 position = transform.position;
				position.z = 5.9f;
				transform.position = position;
			}
			if (!(transform.position.z >= -5.98f))
			{
				Vector3 position = transform.position;
				position.z = -5.98f;
				transform.position = position;
			}
			if (!(transform.position.x <= 12.5f))
			{
				Vector3 position = transform.position;
				position.x = 12.5f;
				transform.position = position;
			}
			if (!(transform.position.x >= -12.5f))
			{
				Vector3 position = transform.position;
				position.x = -12.5f;
				transform.position = position;
			}
			// Near either end (|x| > 11), a spot more than 8 units from (±6, 4.47, 0) is pulled
			// onto that circle. Example: (12, y, 5.9) is about 8.41 from (6, 4.47, 0) and moves to
			// roughly (11.71, y, 5.61).
			if (!(transform.position.x >= -11f) && !((transform.position - new Vector3(-6f, 4.47f, 0f)).magnitude <= 8f))
			{
				transform.position = (transform.position - new Vector3(-6f, 4.47f, 0f)).normalized * 8f + new Vector3(-6f, 4.47f, 0f);
			}
			if (!(transform.position.x <= 11f) && !((transform.position - new Vector3(6f, 4.47f, 0f)).magnitude <= 8f))
			{
				transform.position = (transform.position - new Vector3(6f, 4.47f, 0f)).normalized * 8f + new Vector3(6f, 4.47f, 0f);
			}
			// Nudge loop, repeated in Respotwhite and in Update. While a 0.5 sphere overlaps
			// anything other than this ball, it steps x 0.01 toward 0 until |x| ≤ 0.5, then z
			// likewise. Once both are within 0.5 it shifts x by -2 and stops. All of this runs in
			// one frame.
			Collider[] colls = Physics.OverlapSphere(transform.position, 0.5f);
			bool incenter = false;
			while (!incenter && (colls.Length > 1 || (colls.Length == 1 && colls[0].name != transform.name)))
			{
				if (!(transform.position.x <= 0.5f))
				{
					Vector3 position = transform.position;
					position.x = transform.position.x - 0.01f;
					transform.position = position;
				}
				if (!(transform.position.x >= -0.5f))
				{
					Vector3 position = transform.position;
					position.x = transform.position.x + 0.01f;
					transform.position = position;
				}
				if (!(transform.position.x > 0.5f))
				{
					if (!(transform.position.x < -0.5f))
					{
						if (!(transform.position.z <= 0.5f))
						{
							Vector3 position = transform.position;
							position.z = transform.position.z - 0.01f;
							transform.position = position;
						}
						if (!(transform.position.z >= -0.5f))
						{
							Vector3 position = transform.position;
							position.z = transform.position.z + 0.01f;
							transform.position = position;
						}
						if (!(transform.position.z > 0.5f))
						{
							if (!(transform.position.z < -0.5f))
							{
								Vector3 position = transform.position;
								position.x = transform.position.x - 2;
								transform.position = position;
								incenter = true;
							}
						}
					}
				}
				colls = Physics.OverlapSphere(transform.position, 0.5f);
			}
		}
		// Publishes the new spot and clears the in-hand flag, so next frame Update starts
		// ComputerShot instead of relocating again.
		worldposition[mynumber] = transform.position;
		transform.GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 0f);
		transform.GetComponent<Rigidbody>().angularVelocity = new Vector3(0f, 0f, 0f);
		CameraControl.whitegrabbed = false;
		relocating = false;
	}

	/// <summary>
	/// Draws the player's predicted path through TrajectoriesControl, only while every ball is at
	/// rest. Red segments run up to each contact, white rays show the two paths after a ball
	/// contact, and green shows a path with nothing in reach or ending at a sensor.
	/// </summary>
	public virtual void GameTrajectories(Vector3 ball1pos, Vector3 dir1, float force1)
	{
		float slope = default(float);
		if (!(force1 <= 0f) && Ball_Spin_Straight.allstopped)
		{
			RaycastHit[] impacts = null;
			// Sphere cast of radius 0.5 with the same extra 0.5 of reach as DrawTrajectories. The
			// nearest impact is kept, ignoring the cue ball and the object named "Losa".
			impacts = Physics.SphereCastAll(ball1pos, 0.5f, dir1, force1 + 0.5f);
			if (impacts.Length > 0)
			{
				Vector3 hitpoint = default(Vector3);
				Vector3 hitpoint2 = default(Vector3);
				string objectName = string.Empty;
				float distance = 1000f;
				for (int i = 0; i < impacts.Length; i++)
				{
					if (!(impacts[i].distance >= distance) && !(impacts[i].transform.name == "Ball 0") && !(impacts[i].transform.name == "Losa"))
					{
						hitpoint = impacts[i].transform.position;
						objectName = impacts[i].transform.name;
						// Mirrors the struck object's centre through the contact point, which is
						// where the moving ball's centre sits at contact when both have radius
						// 0.5.
						hitpoint2 = hitpoint - 2f * (hitpoint - impacts[i].point);
						distance = impacts[i].distance;
					}
				}
				if (distance == 1000f || objectName.Contains("Detector"))
				{
					traj.DrawTsRay(ball1pos, dir1 * force1, Color.green);
				}
				if (objectName.Contains("Ball") && objectName != "Ball 0")
				{
					hitCount++;
					// Unlike DrawTrajectories this direction is not normalised. Its length is the
					// centre distance at contact, so the drawn rays scale with it.
					Vector3 finaldir = hitpoint - hitpoint2;
					float theta1 = Mathf.Atan2(dir1.x, dir1.z);
					float theta2 = Mathf.Atan2(finaldir.x, finaldir.z);
					float thetadiff = theta1 - theta2;
					float newforce = force1 - (hitpoint2 - ball1pos).magnitude;
					traj.DrawTsRay(hitpoint, finaldir * newforce * Mathf.Cos(thetadiff), Color.white);
					Vector3 ortho = Vector3.Cross(finaldir, new Vector3(0f, 1f, 0f)).normalized;
					traj.DrawTsRay(hitpoint2, ortho * newforce * (0f - Mathf.Sin(thetadiff)), Color.white);
					traj.DrawTsRay(ball1pos, hitpoint2 - ball1pos, Color.red);
				}
				else if (objectName == "Banda5" || objectName == "Banda2")
				{
					hitCount++;
					if (objectName == "Banda5")
					{
						hitpoint.x = -12.5f;
					}
					else
					{
						hitpoint.x = 12.5f;
					}
					hitpoint.y = ball1pos.y;
					if (dir1.x == 0f)
					{
						dir1.x = 1E-11f;
					}
					slope = dir1.z / dir1.x;
					hitpoint.z = ball1pos.z + (hitpoint.x - ball1pos.x) * slope;
					Vector3 finaldir2 = new Vector3(0f - dir1.x, 0f, dir1.z);
					float force2 = force1 - Vector3.Distance(hitpoint, ball1pos);
					traj.DrawTsRay(ball1pos, hitpoint - ball1pos, Color.red);
					GameTrajectories(hitpoint, finaldir2, force2);
				}
				else if (objectName == "Banda1" || objectName == "Banda3" || objectName == "Banda4" || objectName == "Banda6")
				{
					hitCount++;
					if (objectName == "Banda3" || objectName == "Banda4")
					{
						// The z rails are drawn at ±5.99 here instead of DrawTrajectories' ±6.
						hitpoint.z = -5.99f;
					}
					else
					{
						hitpoint.z = 5.99f;
					}
					hitpoint.y = ball1pos.y;
					if (dir1.z == 0f)
					{
						dir1.z = 1E-11f;
					}
					slope = dir1.x / dir1.z;
					hitpoint.x = ball1pos.x + (hitpoint.z - ball1pos.z) * slope;
					Vector3 finaldir3 = new Vector3(dir1.x, 0f, 0f - dir1.z);
					float force3 = force1 - Vector3.Distance(hitpoint, ball1pos);
					traj.DrawTsRay(ball1pos, hitpoint - ball1pos, Color.red);
					GameTrajectories(hitpoint, finaldir3, force3);
				}
			}
			else
			{
				traj.DrawTsRay(ball1pos, dir1 * force1, Color.green);
			}
		}
	}

	/// <summary>
	/// Per-frame bookkeeping after physics: saving positions, recovering balls that fell off,
	/// damping slow balls, detecting pockets, and (on the cue ball) resolving the finished shot.
	/// </summary>
	public virtual void LateUpdate()
	{
		if (!GUINavegation.isreplaying && !GUINavegation.isplaybackonline)
		{
			if (GUINavegation.savepositions)
			{
				GUINavegation.savingcount++;
				GUINavegation.savedposition[mynumber] = transform.position;
				GUINavegation.savedrotation[mynumber] = transform.rotation;
			}
			// Dropping below y 4 ends a right-click drag.
			if (!(transform.position.y >= 4f) && ballGrabbed)
			{
				ballGrabbed = false;
				CameraControl.cameraGrabbed = false;
				transform.GetComponent<Collider>().isTrigger = false;
			}
			// Below y -3 the ball is off the table. An unpocketed ball returns to its rack spot; a
			// pocketed one is parked at (0, 3.5, -7.45) and stopped.
			if (!(transform.position.y >= -3f))
			{
				if (!pocketed[mynumber])
				{
					transform.position = GUINavegation.initposition[mynumber];
				}
				else
				{
					transform.position = new Vector3(0f, 3.5f, -7.45f);
				}
				transform.GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 0f);
				transform.GetComponent<Rigidbody>().angularVelocity = new Vector3(0f, 0f, 0f);
			}
			ballmotion[mynumber] = (transform.GetComponent<Rigidbody>().velocity.magnitude + transform.GetComponent<Rigidbody>().angularVelocity.magnitude) * 0.666f;
			// On the table, a ball whose motion measure drops under 1 is stopped outright.
			// Example: speed 0.6 and spin 0.6 give 0.799, so it halts.
			if (!(transform.position.y <= 4.3f) && !(ballmotion[mynumber] >= 1f))
			{
				transform.GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 0f);
				transform.GetComponent<Rigidbody>().angularVelocity = new Vector3(0f, 0f, 0f);
			}
		}
		if (GUINavegation.isplaybackonline)
		{
			ballmotion[mynumber] = 10;
		}
		// Pocket and shot handling run only on the side responsible for the shot: any local mode,
		// or online on the local turn once a shot has started.
		if (!GUINavegation.isreplaying && (GUISettingss.selectionMode < 2 || (GUISettingss.selectionMode == 2 && GUISettingss.myturn == GUINavegation.currentplayer && GUINavegation.shotstarted)))
		{
			// A ball under the table counts as pocketed. The selected ball is excluded until a
			// pocketedpocket has been recorded.
			if (!(transform.position.y >= 4f) && !ballGrabbed && !pocketed[mynumber] && ((Ball_Spin_Straight.pocketedpocket > 0 && Ball_Spin_Straight.selectedball == mynumber) || mynumber != Ball_Spin_Straight.selectedball))
			{
				pocketed[mynumber] = true;
				if (GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin)
				{
					GetComponent<NetworkView>().RPC("RemotePocketed", RPCMode.Others, mynumber);
				}
				// Only a valid shot scores, and only for object balls. Each pocketed ball adds to
				// the player's score, the current run (sequence) and the shot's tempscore. The
				// best run is kept in rounds1/rounds2.
				if (GUINavegation.validshot == true && mynumber > 0)
				{
					if (GUINavegation.currentplayer == 1)
					{
						GUINavegation.score1++;
						GUINavegation.sequence++;
						GUINavegation.tempscore++;
						if (GUINavegation.sequence > GUINavegation.rounds1)
						{
							GUINavegation.rounds1 = GUINavegation.sequence;
						}
					}
					else
					{
						GUINavegation.score2++;
						GUINavegation.sequence++;
						GUINavegation.tempscore++;
						if (GUINavegation.sequence > GUINavegation.rounds2)
						{
							GUINavegation.rounds2 = GUINavegation.sequence;
						}
					}
					// The called ball dropping into the called pocket earns praise and sets
					// selectedin, which the shot-end logic uses to keep the turn and the points.
					if (Ball_Spin_Straight.selectedball == mynumber && Ball_Spin_Straight.selectedpocket == Ball_Spin_Straight.pocketedpocket)
					{
						SpeakString(phrases[UnityBuiltins.parseInt(Mathf.Round(UnityEngine.Random.Range(0, 16)))]);
						Ball_Spin_Straight.selectedin = true;
						if (GUISettingss.selectionMode == 2)
						{
							GetComponent<NetworkView>().RPC("RemotePhrase", RPCMode.Others);
							GetComponent<NetworkView>().RPC("RemoteScore", RPCMode.Others, GUINavegation.turns1, GUINavegation.turns2, GUINavegation.score1, GUINavegation.score2, GUINavegation.rounds1, GUINavegation.rounds2);
						}
					}
				}
				if (mynumber > 0)
				{
					GUINavegation.ballpocketed = true;
				}
			}
			// Shot end, on the cue ball only: runs once on the frame where all balls stop after
			// the shot started (prevmotion still false from the moving frames).
			if (mynumber == 0 && GUINavegation.shotstarted && Ball_Spin_Straight.allstopped && !prevmotion)
			{
				computershot = false;
				GUINavegation.shotstarted = false;
				if (GUISettingss.selectionMode == 0)
				{
					GUINavegation.turns1++;
				}
				if (GUINavegation.shotcount > 5)
				{
					GUINavegation.checklicense = true;
				}
				// Cue ball pocketed: ball in hand. Online, the local flag is cleared and
				// RemoteWhiteGrab gives the ball to the opponent instead. Respotwhite puts the
				// ball back at initpos first.
				if (pocketed[0])
				{
					kitchenstart = false;
					CameraControl.whitegrabbed = true;
					if (GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin)
					{
						CameraControl.whitegrabbed = false;
						GetComponent<NetworkView>().RPC("RemoteWhiteGrab", RPCMode.Others);
					}
					if (GUISettingss.selectionMode == 0)
					{
						pocketed[0] = false;
						SpeakString("Fault. Relocate the ball");
					}
					StartCoroutine_Auto(Respotwhite());
					if (GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin)
					{
						GetComponent<NetworkView>().RPC("RemoteRespotwhite", RPCMode.Others);
					}
				}
				if (GUINavegation.validshot)
				{
					// After a foul or a missed call, every point from this shot is taken back.
					// Example: two balls sunk but the called one missed gives score -2.
					if (CameraControl.whitegrabbed || pocketed[0] || !Ball_Spin_Straight.selectedin)
					{
						if (GUINavegation.currentplayer == 1)
						{
							GUINavegation.score1 -= GUINavegation.tempscore;
						}
						else
						{
							GUINavegation.score2 -= GUINavegation.tempscore;
						}
						if (GUISettingss.selectionMode == 2)
						{
							GetComponent<NetworkView>().RPC("RemoteScore", RPCMode.Others, GUINavegation.turns1, GUINavegation.turns2, GUINavegation.score1, GUINavegation.score2, GUINavegation.rounds1, GUINavegation.rounds2);
						}
					}
				}
				if (!Ball_Spin_Straight.selectedin)
				{
					GUINavegation.sequence = 0;
				}
				ballcounter = 0;
				// 15 object balls pocketed starts a new rack and makes the next computer shot a
				// break.
				for (i = 1; i < 16; i++)
				{
					if (pocketed[i])
					{
						ballcounter++;
					}
				}
				if (ballcounter > 14)
				{
					Ball_Spin_Straight.newrack = true;
					reracked = true;
				}
				if (GUISettingss.selectionMode >= 1)
				{
					// Turn-based modes only. No legal first contact (validshot false) is a foul:
					// ball in hand plus a turn change announced as a fault.
					if (!GUINavegation.validshot && !pocketed[0])
					{
						kitchenstart = false;
						CameraControl.whitegrabbed = true;
						if (GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin)
						{
							CameraControl.whitegrabbed = false;
							GetComponent<NetworkView>().RPC("RemoteWhiteGrab", RPCMode.Others);
						}
						changeplayer("Fault. Relocate the ball. ");
						if (GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin)
						{
							GetComponent<NetworkView>().RPC("RemoteScore", RPCMode.Others, GUINavegation.turns1, GUINavegation.turns2, GUINavegation.score1, GUINavegation.score2, GUINavegation.rounds1, GUINavegation.rounds2);
							GetComponent<NetworkView>().RPC("ChangeRemotePlayer", RPCMode.Others, "Fault. Relocate the ball. ");
						}
					}
					// A legal shot that missed the call simply passes the turn.
					if (GUINavegation.validshot && !pocketed[0] && !Ball_Spin_Straight.selectedin)
					{
						changeplayer(string.Empty);
						if (GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin)
						{
							GetComponent<NetworkView>().RPC("RemoteScore", RPCMode.Others, GUINavegation.turns1, GUINavegation.turns2, GUINavegation.score1, GUINavegation.score2, GUINavegation.rounds1, GUINavegation.rounds2);
							GetComponent<NetworkView>().RPC("ChangeRemotePlayer", RPCMode.Others, string.Empty);
						}
					}
					if (pocketed[0])
					{
						pocketed[0] = false;
						changeplayer("Fault. Relocate the ball. ");
						if (GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin)
						{
							GetComponent<NetworkView>().RPC("RemoteScore", RPCMode.Others, GUINavegation.turns1, GUINavegation.turns2, GUINavegation.score1, GUINavegation.score2, GUINavegation.rounds1, GUINavegation.rounds2);
							// With a new rack starting, the remote turn change is delayed one
							// second.
							if (Ball_Spin_Straight.newrack)
							{
								StartCoroutine_Auto(DelayedChangeRemote());
							}
							else
							{
								GetComponent<NetworkView>().RPC("ChangeRemotePlayer", RPCMode.Others, "Fault. Relocate the ball. ");
							}
						}
					}
					else if (GUINavegation.validshot && (GUINavegation.score1 >= GUISettingss.targetcount || GUINavegation.score2 >= GUISettingss.targetcount))
					{
						if (GUINavegation.currentplayer == 1)
						{
							GUINavegation.winner = GUISettingss.player1;
						}
						else
						{
							GUINavegation.winner = GUISettingss.player2;
						}
						if (GUINavegation.winner == GUISettingss.player1)
						{
							SpeakString("Player1 is the winner");
						}
						else
						{
							SpeakString("Player2 is the winner");
						}
						GUINavegation.finished = true;
						if (GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin)
						{
							GetComponent<NetworkView>().RPC("RemoteFinishGame", RPCMode.Others, GUINavegation.winner);
						}
					}
				}
				// Per-shot selection state is reset locally and on the remote peer, ready for the
				// next shot.
				Ball_Spin_Straight.selectedball = 0;
				Ball_Spin_Straight.selectedin = false;
				Ball_Spin_Straight.pocketedpocket = 0;
				GUINavegation.tempscore = 0;
				if (GUISettingss.selectionMode == 2)
				{
					GetComponent<NetworkView>().RPC("RemoteInitShot", RPCMode.Others);
				}
			}
			if (mynumber == 0)
			{
				// Updated on every frame the branch runs, so the shot-end test above sees the
				// previous frame's value.
				prevmotion = Ball_Spin_Straight.allstopped;
			}
		}
		// An announced selection (from the opponent online or from ComputerShot) makes the
		// matching ball blink once everything has stopped.
		if (Ball_Spin_Straight.allstopped && GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin && remoteselection > 0 && remoteselection == mynumber)
		{
			StartCoroutine_Auto(SelectMe());
			remoteselection = 0;
		}
		if (Ball_Spin_Straight.allstopped && GUISettingss.selectionMode == 1 && GUISettingss.computer && remoteselection > 0 && remoteselection == mynumber)
		{
			StartCoroutine_Auto(SelectMe());
			remoteselection = 0;
		}
	}

	/// <summary>
	/// Handles sounds and shot legality on contact. The first thing the cue ball touches decides
	/// validshot.
	/// </summary>
	public virtual void OnCollisionEnter(Collision collision)
	{
		if (collision.gameObject.name.IndexOf("Ball") > -1 && !GUINavegation.isreplaying && !GUINavegation.isplaybackonline)
		{
			if (!(collision.relativeVelocity.magnitude <= 1f))
			{
				// Only contacts faster than 1 are recorded for OnRecord.
				collisioninfo = (RuntimeServices.op_Addition(RuntimeServices.op_Addition(collision.gameObject.name , "#"), collision.relativeVelocity.magnitude));
			}
			if (!pocketed[mynumber])
			{
				// Louder for harder hits, then squared. Example: relative speed 15 with volumeFX 1
				// gives 0.7, then 0.49.
				float volumen = 0.5f + collision.relativeVelocity.magnitude / 75f;
				GetComponent<AudioSource>().volume = GUISettingss.volumeFX * volumen;
				GetComponent<AudioSource>().volume = (GetComponent<AudioSource>().volume * GetComponent<AudioSource>().volume);
				GetComponent<AudioSource>().Play();
				if (GUISettingss.selectionMode == 2)
				{
					GetComponent<NetworkView>().RPC("PlayHit", RPCMode.Others, volumen);
				}
			}
			if (mynumber == 0)
			{
				GUINavegation.hits++;
			}
			// Names are "Ball N", so Substring(5) leaves the number. The shot is legal when the
			// cue ball's first contact has a number above 0.
			if (mynumber == 0 && GUINavegation.hits == 1 && UnityBuiltins.parseInt(collision.gameObject.name.Substring(5)) > 0)
			{
				GUINavegation.validshot = true;
			}
		}
		// Touching a cushion ends any right-click drag and restores the solid collider.
		if (collision.gameObject.name.IndexOf("Banda") > -1)
		{
			ballGrabbed = false;
			CameraControl.cameraGrabbed = false;
			transform.GetComponent<Collider>().isTrigger = false;
		}
	}

	/// <summary>
	/// Desktop click. On the cue ball it either drops a ball held in hand or, once a ball and
	/// pocket are chosen, shows the stick and shooting line. Clicking an unpocketed object ball
	/// with nothing selected selects it.
	/// </summary>
	public virtual void OnMouseDown()
	{
		if (!PlayIntroSound.isMobile)
		{
			if (CameraControl.whitegrabbed && mynumber == 0)
			{
				transform.GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 0f);
				transform.GetComponent<Rigidbody>().angularVelocity = new Vector3(0f, 0f, 0f);
				CameraControl.whitegrabbed = false;
			}
			else
			{
				if (GUISettingss.selectionMode == 1 && GUISettingss.computer && GUINavegation.currentplayer == 2)
				{
					return;
				}
				if (Ball_Spin_Straight.pocketson && mynumber == 0 && (GUISettingss.selectionMode <= 1 || (GUISettingss.selectionMode == 2 && GUISettingss.myturn == GUINavegation.currentplayer)))
				{
					SpeakString("Please select the pocket first");
				}
				if (mynumber == 0 && Ball_Spin_Straight.selectedball == 0 && (GUISettingss.selectionMode <= 1 || (GUISettingss.selectionMode == 2 && GUISettingss.myturn == GUINavegation.currentplayer)))
				{
					SpeakString("Please select the ball and pocket first");
				}
				if (Ball_Spin_Straight.allstopped && mynumber == 0 && !GUINavegation.messagenabler && !Ball_Spin_Straight.pocketson && Ball_Spin_Straight.selectedball > 0 && (GUISettingss.selectionMode <= 1 || (GUISettingss.selectionMode == 2 && GUISettingss.myturn == GUINavegation.currentplayer)))
				{
					Stick_Control.showme = true;
					cuestick.transform.position = transform.position;
					ballx = Screen.width * ballposition[mynumber].x;
					bally = Screen.height * ballposition[mynumber].y;
					this.shootingline.gameObject.GetComponent<Renderer>().enabled = true;
					this.shootinglineEnd.gameObject.GetComponent<Renderer>().enabled = true;
					GUINavegation.allowswap = true;
					// Resetting the pointer to the ball means the first drag frame starts from
					// zero aim.
					shootpointer = transform.position;
				}
			}
			if (mynumber != 0 && Ball_Spin_Straight.selectedball == 0 && Ball_Spin_Straight.allstopped && (GUISettingss.selectionMode <= 1 || (GUISettingss.selectionMode == 2 && GUISettingss.myturn == GUINavegation.currentplayer)))
			{
				StartCoroutine_Auto(SelectMe());
				if (GUISettingss.selectionMode == 2 && GUISettingss.myturn == GUINavegation.currentplayer)
				{
					// Online, the selection is also sent as a chat-style message through SendMsg.
					StartCoroutine_Auto(SendMsg(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Ball selection from ", GUIQuabetix.username), " to "),GUIQuabetix.opponent), " Number "), mynumber)));
				}
			}
		}
	}

	/// <summary>
	/// Right-click grab for free play only. Turning the collider into a trigger lets the ball be
	/// dragged through others.
	/// </summary>
	public virtual void OnMouseOver()
	{
		if (!PlayIntroSound.isMobile && Input.GetMouseButtonDown(1) && Ball_Spin_Straight.allstopped && GUISettingss.selectionMode == 0)
		{
			ballGrabbed = true;
			CameraControl.cameraGrabbed = true;
			transform.GetComponent<Collider>().isTrigger = true;
		}
	}

	/// <summary>
	/// Returns the ball to its rack spot with up to ±0.02 of random x/z jitter and a random
	/// rotation, at rest.
	/// </summary>
	public virtual void rerack()
	{
		Vector3 randompos = new Vector3(UnityEngine.Random.Range(-0.02f, 0.02f), 0f, UnityEngine.Random.Range(-0.02f, 0.02f));
		transform.position = initpos + randompos;
		transform.rotation = UnityEngine.Random.rotation;
		transform.GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 0f);
		transform.GetComponent<Rigidbody>().angularVelocity = new Vector3(0f, 0f, 0f);
	}

	/// <summary>
	/// Puts the cue ball back at its rack spot after one frame, then uses the same nudge loop as
	/// RelocateBall to clear overlaps, and stops it.
	/// </summary>
	public virtual IEnumerator Respotwhite()
	{
		yield return null;
		Collider[] colls;
		pocketed[0] = false;
		transform.position = initpos;
		colls = Physics.OverlapSphere(transform.position, 0.5f);
		bool incenter = false;
		while (!incenter && (colls.Length > 1 || (colls.Length == 1 && colls[0].name != transform.name)))
		{
			if (!(transform.position.x <= 0.5f))
			{
				Vector3 position = transform.position;
				position.x = transform.position.x - 0.01f;
				transform.position = position;
			}
			if (!(transform.position.x >= -0.5f))
			{
				Vector3 position = transform.position;
				position.x = transform.position.x + 0.01f;
				transform.position = position;
			}
			if (!(transform.position.x > 0.5f))
			{
				if (!(transform.position.x < -0.5f))
				{
					if (!(transform.position.z <= 0.5f))
					{
						Vector3 position = transform.position;
						position.z = transform.position.z - 0.01f;
						transform.position = position;
					}
					if (!(transform.position.z >= -0.5f))
					{
						Vector3 position = transform.position;
						position.z = transform.position.z + 0.01f;
						transform.position = position;
					}
					if (!(transform.position.z > 0.5f))
					{
						if (!(transform.position.z < -0.5f))
						{
							Vector3 position = transform.position;
							position.x = transform.position.x - 2;
							transform.position = position;
							incenter = true;
						}
					}
				}
			}
			colls = Physics.OverlapSphere(transform.position, 0.5f);
		}
		transform.GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 0f);
		transform.GetComponent<Rigidbody>().angularVelocity = new Vector3(0f, 0f, 0f);
	}

	/// <summary>
	/// Marks this ball as the selection, blinks it off and on twice at 0.2 s intervals (0.6 s in
	/// all), then asks for pockets to be shown.
	/// </summary>
	public virtual IEnumerator SelectMe()
	{
		Ball_Spin_Straight.selectedball = mynumber;
		Ball_Spin_Straight.playsound = true;
		gameObject.GetComponent<Renderer>().enabled = false;
		yield return new WaitForSeconds(0.2f);
		gameObject.GetComponent<Renderer>().enabled = true;
		yield return new WaitForSeconds(0.2f);
		gameObject.GetComponent<Renderer>().enabled = false;
		yield return new WaitForSeconds(0.2f);
		gameObject.GetComponent<Renderer>().enabled = true;
		Ball_Spin_Straight.showpockets = true;
	}

	/// <summary>
	/// Initialises references and shared arrays. On a restart it racks the ball and sets
	/// ball-in-hand; otherwise it restores the saved pose.
	/// </summary>
	public virtual void Start()
	{
		spinScript = (Ball_Spin_Straight)spinball.GetComponent("Ball_Spin_Straight");
		if (!GUISettingss.reflective)
		{
			GetComponent<Renderer>().materials = nonreflective;
		}
		reracked = false;
		targetball = 1;
		computingshot = false;
		relocating = false;
		computershot = false;
		trajectories = GameObject.Find("Trajectories");
		// Trajectory drawing depends on an object named "Trajectories" that carries a
		// TrajectoriesControl.
		traj = (TrajectoriesControl)trajectories.GetComponent("TrajectoriesControl");
		phrases = new string[16]
		{
			"Splendid shot!",
			"Wonderful shot!",
			"Outstanding shot!",
			"Very Good shot!",
			"Excellent shot!",
			"Beautiful shot!",
			"Marvelous shot!",
			"Big shot!",
			"Huge shot!",
			"Sweet shot!",
			"Lovely shot!",
			"Super shot!",
			"Cool shot!",
			"Awesome shot!",
			"Great shot!",
			"Fantastic shot!"
		};
		ballposition = new Vector3[16];
		worldposition = new Vector3[16];
		ballmotion = new float[16];
		currentcueangle = 180f;
		pushstick = false;
		stickvel = 0;
		prevmotion = true;
		paused = false;
		// All three axes of both shooting-line objects take the same shootline scale.
		this.shootingline.transform.localScale = new Vector3(GUISettingss.shootline, this.shootingline.transform.localScale.y, this.shootingline.transform.localScale.z);
		this.shootingline.transform.localScale = new Vector3(this.shootingline.transform.localScale.x, GUISettingss.shootline, this.shootingline.transform.localScale.z);
		this.shootingline.transform.localScale = new Vector3(this.shootingline.transform.localScale.x, this.shootingline.transform.localScale.y, GUISettingss.shootline);
		this.shootinglineEnd.transform.localScale = new Vector3(GUISettingss.shootline, this.shootinglineEnd.transform.localScale.y, this.shootinglineEnd.transform.localScale.z);
		this.shootinglineEnd.transform.localScale = new Vector3(this.shootinglineEnd.transform.localScale.x, GUISettingss.shootline, this.shootinglineEnd.transform.localScale.z);
		this.shootinglineEnd.transform.localScale = new Vector3(this.shootinglineEnd.transform.localScale.x, this.shootinglineEnd.transform.localScale.y, GUISettingss.shootline);
		GUINavegation.sequence = 0;
		if (GUINavegation.gamestate == "RESTART")
		{
			// Every ball instance sets the shared in-hand flag here, so a restart begins with the
			// cue ball in hand in the kitchen (x ≤ -7). Online it is not the local player's until
			// their turn.
			kitchenstart = true;
			ballGrabbed = false;
			CameraControl.cameraGrabbed = false;
			CameraControl.whitegrabbed = true;
			if (GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin && GUISettingss.myturn != GUINavegation.currentplayer)
			{
				CameraControl.whitegrabbed = false;
				kitchenstart = false;
			}
			pocketed[mynumber] = false;
			// The rack spot is captured before rerack adds jitter, so repeated reracks do not
			// drift.
			initpos = transform.position;
			GUINavegation.initposition[mynumber] = transform.position;
			rerack();
			Ball_Spin_Straight.playinitrack = true;
			if (mynumber == 0 && GUISettingss.selectionMode > 0)
			{
				if (GUINavegation.currentplayer == 1)
				{
					SpeakString("Your turn Player 1");
				}
				else
				{
					SpeakString("Your turn Player 2");
				}
			}
		}
		else
		{
			transform.position = GUINavegation.savedposition[mynumber];
			transform.rotation = GUINavegation.savedrotation[mynumber];
			transform.GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 0f);
			transform.GetComponent<Rigidbody>().angularVelocity = new Vector3(0f, 0f, 0f);
			if (mynumber == 0)
			{
				initpos = transform.position;
			}
			Ball_Spin_Straight.playinitrack = false;
		}
	}

	/// <summary>
	/// Per-frame control: firing the shot after the stick animation, dragging a grabbed ball,
	/// keyboard shortcuts, online position messages, computer-turn triggers, and mobile touch
	/// aiming.
	/// </summary>
	public virtual void Update()
	{
		if (!(mynumber != 0 || CameraControl.whitegrabbed == tmpWG && CameraControl.cameraRotable == tmpCR && CameraControl.cameraZoom == tmpCZ && CameraControl.cameraGrabbed == tmpCG))
		{
			tmpWG = CameraControl.whitegrabbed;
			tmpCR = CameraControl.cameraRotable;
			tmpCZ = CameraControl.cameraZoom;
			tmpCG = CameraControl.cameraGrabbed;
		}
		// Raised every frame; Unity's default limit of 7 would clip strong spin.
		GetComponent<Rigidbody>().maxAngularVelocity = 1000f;
		if (!(transform.position.y <= 4.460135f))
		{
			Vector3 position = transform.position;
			position.y = 4.46013f;
			transform.position = position;
		}
		// Stick animation. Its speed grows by 0.2 per frame, so from a full 4.2 pull-back it
		// reaches 0 after six frames and the shot fires on the seventh.
		if (pushstick && Ball_Spin_Straight.allstopped)
		{
			kitchenstart = false;
			reracked = false;
			stickvel += 0.2f;
			stick.transform.localPosition = new Vector3(stick.transform.localPosition.x - stickvel, stick.transform.localPosition.y,stick.transform.localPosition.z);
			if (!(stick.transform.localPosition.x >= 0f))
			{
				stick.transform.localPosition = new Vector3(0f, stick.transform.localPosition.y,stick.transform.localPosition.z);
				pushstick = false;
				stickvel = 0;
				angvelmult = new Vector2(deltax, deltay).magnitude / 100f;
				if (!Ball_Spin_Straight.Masse)
				{
					// The spin ball's local y angle is sidespin, mapped into -180..180 and applied
					// about the vertical axis.
					tempanglez = spinball.transform.localEulerAngles.y;
					if (!(tempanglez <= 180f))
					{
						tempanglez -= 360f;
					}
					GetComponent<Rigidbody>().angularVelocity = new Vector3(GetComponent<Rigidbody>().angularVelocity.x, tempanglez * angvelmult, GetComponent<Rigidbody>().angularVelocity.z);
					if (tempanglez != 0f)
					{
						Cushion_hit.spinspeed = 0.6f;
					}
					else
					{
						Cushion_hit.spinspeed = 0f;
					}
					tempanglexy = spinball.transform.localEulerAngles.x;
					if (!(tempanglexy <= 180f))
					{
						tempanglexy -= 360f;
					}
					// Top or back spin from the local x angle is split onto world x and z
					// according to the aim direction.
					tempanglex = (float)(0.0 - tempanglexy * Mathf.Cos(Mathf.Atan2(deltax, deltay)));
					tempangley = (float)((double)tempanglexy * Math.Sin(Mathf.Atan2(deltax, deltay)));
					GetComponent<Rigidbody>().angularVelocity = new Vector3(tempanglex * angvelmult, GetComponent<Rigidbody>().angularVelocity.y, GetComponent<Rigidbody>().angularVelocity.z);
					GetComponent<Rigidbody>().angularVelocity = new Vector3(GetComponent<Rigidbody>().angularVelocity.x, GetComponent<Rigidbody>().angularVelocity.y, tempangley * angvelmult);
					// More spin, less speed. Example: no spin gives 100 / 270 = 0.370, so a 210
					// aim launches at about 77.8.
					velmult = (100f - new Vector2(tempanglexy, tempanglez).magnitude) / 270f;
				}
				else
				{
					tempanglez = spinball.transform.localEulerAngles.y;
					if (!(tempanglez <= 180f))
					{
						tempanglez -= 360f;
					}
					tempanglexy = spinball.transform.localEulerAngles.x;
					if (!(tempanglexy <= 180f))
					{
						tempanglexy -= 360f;
					}
					// Massé mixes both spin angles into horizontal-axis spin and divides speed by
					// 1000 instead of 270. Example: no spin gives 0.1, so a 210 aim launches at
					// 21.
					tempanglex = (float)((double)(0f - tempanglexy) * Mathf.Cos(Mathf.Atan2(deltax, deltay)) - (double)tempanglez * Mathf.Cos(Mathf.Atan2(deltay, deltax)));
					tempangley = (float)((double)tempanglexy * Math.Sin(Mathf.Atan2(deltax, deltay)) - (double)tempanglez * Math.Sin(Mathf.Atan2(deltay, deltax)));
					GetComponent<Rigidbody>().angularVelocity = new Vector3(tempanglex * angvelmult, GetComponent<Rigidbody>().angularVelocity.y, GetComponent<Rigidbody>().angularVelocity.z);
					GetComponent<Rigidbody>().angularVelocity = new Vector3(GetComponent<Rigidbody>().angularVelocity.x, GetComponent<Rigidbody>().angularVelocity.y, tempangley * angvelmult);
					velmult = (100f - new Vector2(tempanglexy, tempanglez).magnitude) / 1000f;
				}
				// The ball moves opposite the drag vector.
				GetComponent<Rigidbody>().velocity = new Vector3((float)((0.0 - (double)deltax) * velmult), GetComponent<Rigidbody>().velocity.y,GetComponent<Rigidbody>().velocity.z);
				GetComponent<Rigidbody>().velocity = new Vector3(GetComponent<Rigidbody>().velocity.x, GetComponent<Rigidbody>().velocity.y, (float)((0.0 - (double)deltay) * velmult));
				Stick_Control.hideme = true;
				// Per-shot flags reset before motion begins. shotstarted lets LateUpdate close the
				// shot when it stops.
				GUINavegation.validshot = false;
				Ball_Spin_Straight.selectedin = false;
				GUINavegation.ballpocketed = false;
				GUINavegation.tempscore = 0;
				GUINavegation.hits = 0;
				GUINavegation.shotstarted = true;
				if (mynumber == 0)
				{
					GUINavegation.gamestate = "STARTED";
				}
				// Spin and massé are cleared after each shot.
				spinball.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
				Ball_Spin_Straight.Masse = false;
				paused = false;
				lastposition = transform.position;
				lastrotation = transform.rotation;
				GUINavegation.shotcount++;
				GUINavegation.maxshots = GUINavegation.shotcount;
			}
		}
		// Follows the pointer while a ball is right-dragged, or while the cue ball is in hand. The
		// same table clamps, end circles and nudge loop as RelocateBall apply.
		if (Input.GetMouseButton(1) && ballGrabbed || (CameraControl.whitegrabbed && mynumber == 0))
		{
			CameraControl.cameraRotable = false;
			ballPos = Camera.main.WorldToViewportPoint(transform.position);
			p = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, ballPos.z));
			Vector3 position2 = transform.position;
			position2.x = p.x;
			transform.position = position2;
			Vector3 position3 = transform.position;
			position3.y = 4.46013f;
			transform.position = position3;
			Vector3 position4 = transform.position;
			position4.z = p.z;
			transform.position = position4;
			// With kitchenstart set, the cue ball in hand cannot go past x -7.
			if (CameraControl.whitegrabbed && mynumber == 0 && kitchenstart && !(transform.position.x <= -7f))
			{
				Vector3 position = transform.position;
				position.x = -7f;
				transform.position = position;
			}
			if (!(transform.position.z <= 6f))
			{
				Vector3 position = transform.position;
				position.z = 6f;
				transform.position = position;
			}
			if (!(transform.position.z >= -5.98f))
			{
				Vector3 position = transform.position;
				position.z = -5.98f;
				transform.position = position;
			}
			if (!(transform.position.x <= 12.5f))
			{
				Vector3 position = transform.position;
				position.x = 12.5f;
				transform.position = position;
			}
			if (!(transform.position.x >= -12.5f))
			{
				Vector3 position = transform.position;
				position.x = -12.5f;
				transform.position = position;
			}
			if (!(transform.position.x >= -11f) && !((transform.position - new Vector3(-6f, 4.47f, 0f)).magnitude <= 8f))
			{
				transform.position = (transform.position - new Vector3(-6f, 4.47f, 0f)).normalized * 8f + new Vector3(-6f, 4.47f, 0f);
			}
			if (!(transform.position.x <= 11f) && !((transform.position - new Vector3(6f, 4.47f, 0f)).magnitude <= 8f))
			{
				transform.position = (transform.position - new Vector3(6f, 4.47f, 0f)).normalized * 8f + new Vector3(6f, 4.47f, 0f);
			}
			colls = Physics.OverlapSphere(transform.position, 0.5f);
			incenter = false;
			while (!incenter && (colls.Length > 1 || (colls.Length == 1 && colls[0].name != transform.name)))
			{
				if (!(transform.position.x <= 0.5f))
				{
					Vector3 position = transform.position;
					position.x = transform.position.x - 0.01f;
					transform.position = position;
				}
				if (!(transform.position.x >= -0.5f))
				{
					Vector3 position = transform.position;
					position.x = transform.position.x + 0.01f;
					transform.position = position;
				}
				if (!(transform.position.x > 0.5f))
				{
					if (!(transform.position.x < -0.5f))
					{
						if (!(transform.position.z <= 0.5f))
						{
							Vector3 position = transform.position;
							position.z = transform.position.z - 0.01f;
							transform.position = position;
						}
						if (!(transform.position.z >= -0.5f))
						{
							Vector3 position = transform.position;
							position.z = transform.position.z + 0.01f;
							transform.position = position;
						}
						if (!(transform.position.z > 0.5f))
						{
							if (!(transform.position.z < -0.5f))
							{
								Vector3 position = transform.position;
								position.x = transform.position.x - 2;
								transform.position = position;
								incenter = true;
							}
						}
					}
				}
				colls = Physics.OverlapSphere(transform.position, 0.5f);
			}
		}
		if (!Input.GetMouseButton(1) && ballGrabbed)
		{
			ballGrabbed = false;
			CameraControl.cameraGrabbed = false;
			transform.GetComponent<Collider>().isTrigger = false;
		}
		// While aiming, the pose is snapshotted every frame for the "b" restore.
		if (shootingline.gameObject.GetComponent<Renderer>().enabled == true)
		{
			lastposition = transform.position;
			lastrotation = transform.rotation;
		}
		if (Input.GetKeyDown("n") && !GUINavegation.showchat)
		{
			temprotation = transform.rotation;
			transform.rotation = Quaternion.Euler(340f, 90f, 90f);
		}
		if (Input.GetKeyDown("k"))
		{
			rerack();
		}
		// Cycles the line scale 0.1 → 0.5 → 1 → 0.1. Every test reads GUISettingss.shootline,
		// which only changes after the three ifs, so at most one branch applies. Any other value
		// leaves templine as it was.
		if (Input.GetKeyDown("l") && mynumber == 0 && !GUINavegation.showchat)
		{
			if (GUISettingss.shootline == 0.1f)
			{
				this.shootingline.transform.localScale = new Vector3(0.5f, this.shootingline.transform.localScale.y,this.shootingline.transform.localScale.z);
				this.shootingline.transform.localScale = new Vector3(this.shootingline.transform.localScale.x, 0.5f,this.shootingline.transform.localScale.z);
				this.shootingline.transform.localScale = new Vector3(this.shootingline.transform.localScale.x, this.shootingline.transform.localScale.y,0.5f);
				this.shootinglineEnd.transform.localScale = new Vector3(0.5f, this.shootinglineEnd.transform.localScale.y,this.shootinglineEnd.transform.localScale.z);
				this.shootinglineEnd.transform.localScale = new Vector3(this.shootinglineEnd.transform.localScale.x, 0.5f,this.shootinglineEnd.transform.localScale.z);
				this.shootinglineEnd.transform.localScale = new Vector3(this.shootinglineEnd.transform.localScale.x, this.shootinglineEnd.transform.localScale.y,0.5f);
				templine = 0.5f;
			}
			if (GUISettingss.shootline == 0.5f)
			{
				this.shootingline.transform.localScale = new Vector3(1f, this.shootingline.transform.localScale.y,this.shootingline.transform.localScale.z);
				this.shootingline.transform.localScale = new Vector3(this.shootingline.transform.localScale.x, 1f,this.shootingline.transform.localScale.z);
				this.shootingline.transform.localScale = new Vector3(this.shootingline.transform.localScale.x, this.shootingline.transform.localScale.y,1f);
				this.shootinglineEnd.transform.localScale = new Vector3(1f, this.shootinglineEnd.transform.localScale.y,this.shootinglineEnd.transform.localScale.z);
				this.shootinglineEnd.transform.localScale = new Vector3(this.shootinglineEnd.transform.localScale.x, 1f,this.shootinglineEnd.transform.localScale.z);
				this.shootinglineEnd.transform.localScale = new Vector3(this.shootinglineEnd.transform.localScale.x, this.shootinglineEnd.transform.localScale.y,1f);
				templine = 1f;
			}
			if (GUISettingss.shootline == 1f)
			{
				this.shootingline.transform.localScale = new Vector3(0.1f, this.shootingline.transform.localScale.y,this.shootingline.transform.localScale.z);
				this.shootingline.transform.localScale = new Vector3(this.shootingline.transform.localScale.x, 0.1f,this.shootingline.transform.localScale.z);
				this.shootingline.transform.localScale = new Vector3(this.shootingline.transform.localScale.x, this.shootingline.transform.localScale.y,0.1f);
				this.shootinglineEnd.transform.localScale = new Vector3(0.1f, this.shootinglineEnd.transform.localScale.y,this.shootinglineEnd.transform.localScale.z);
				this.shootinglineEnd.transform.localScale = new Vector3(this.shootinglineEnd.transform.localScale.x, 0.1f,this.shootinglineEnd.transform.localScale.z);
				this.shootinglineEnd.transform.localScale = new Vector3(this.shootinglineEnd.transform.localScale.x, this.shootinglineEnd.transform.localScale.y,0.1f);
				templine = 0.1f;
			}
			GUISettingss.shootline = templine;
		}
		// Free play: space stops this ball while it is on the table.
		if (Input.GetKeyDown("space") && !(transform.position.y <= 4.3f) && GUISettingss.selectionMode == 0)
		{
			transform.GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 0f);
			transform.GetComponent<Rigidbody>().angularVelocity = new Vector3(0f, 0f, 0f);
		}
		// Escape cancels aiming and hides the stick and line.
		if (Input.GetKeyDown("escape") && mynumber == 0 && stick.GetComponent<Renderer>().enabled == true)
		{
			Stick_Control.hidemenow = true;
			this.shootingline.gameObject.GetComponent<Renderer>().enabled = false;
			this.shootinglineEnd.gameObject.GetComponent<Renderer>().enabled = false;
			if (GUINavegation.directcamera)
			{
				GUINavegation.swapcam = true;
			}
			GUINavegation.allowswap = false;
		}
		// Free play undo: after more than one shot, "b" restores the last snapshot.
		if (Input.GetKeyDown("b") && GUISettingss.selectionMode == 0 && GUINavegation.shotcount > 1)
		{
			transform.position = lastposition;
			transform.rotation = lastrotation;
			transform.GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 0f);
			transform.GetComponent<Rigidbody>().angularVelocity = new Vector3(0f, 0f, 0f);
		}
		if (initrackcounter < 15 && mynumber > 0 && GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin && GUISettingss.myturn == GUINavegation.currentplayer)
		{
			StartCoroutine_Auto(SendMsg(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Ball position from ",GUIQuabetix.username), " to "), GUIQuabetix.opponent), " Number "), mynumber), " Position: "), transform.position.x), " "), transform.position.y), " "), transform.position.z), " Rotation: "), transform.rotation.x), " "), transform.rotation.y), " "), transform.rotation.z), " "), transform.rotation.w)));
			initrackcounter++;
		}
		// Computer turn with the cue ball in hand: place it first. relocating prevents a second
		// RelocateBall.
		if (GUISettingss.selectionMode == 1 && GUISettingss.computer && GUINavegation.currentplayer == 2 && !computershot && mynumber == 0 && CameraControl.whitegrabbed && !GUINavegation.messagenabler && !relocating)
		{
			StartCoroutine_Auto(RelocateBall());
		}
		// Computer turn otherwise: start aiming unless it is already computing or no object ball
		// is left. computershot blocks a re-trigger until the shot ends.
		if (GUISettingss.selectionMode == 1 && GUISettingss.computer && GUINavegation.currentplayer == 2 && !computershot && mynumber == 0 && !CameraControl.whitegrabbed && !GUINavegation.messagenabler)
		{
			allin = true;
			for (int n = 1; n < 16; n++)
			{
				if (!pocketed[n])
				{
					allin = false;
				}
			}
			if (!computingshot && !allin)
			{
				StartCoroutine_Auto(ComputerShot());
			}
		}
		worldposition[mynumber] = transform.position;
		// Mobile input replaces the mouse handlers: lifting a finger fires or drops the cue ball,
		// touching selects or starts aiming, and dragging aims.
		if (PlayIntroSound.isMobile)
		{
			if (Input.GetMouseButtonUp(0) && Ball_Spin_Straight.allstopped && (GUISettingss.selectionMode == 0 || (GUISettingss.selectionMode == 1 && !GUISettingss.computer) || (GUISettingss.selectionMode == 1 && GUISettingss.computer && GUISettingss.myturn == GUINavegation.currentplayer) || (GUISettingss.selectionMode == 2 && GUISettingss.myturn == GUINavegation.currentplayer)))
			{
				if (CameraControl.whitegrabbed && mynumber == 0)
				{
					transform.GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 0f);
					transform.GetComponent<Rigidbody>().angularVelocity = new Vector3(0f, 0f, 0f);
					CameraControl.whitegrabbed = false;
					CameraControl.cameraRotable = true;
					CameraControl.cameraZoom = true;
				}
				if (shootingline.gameObject.GetComponent<Renderer>().enabled && mynumber == 0)
				{
					if (GUISettingss.selectionMode == 1 && GUISettingss.computer && GUINavegation.currentplayer == 2)
					{
						return;
					}
					cuestick.GetComponent<AudioSource>().volume = GUISettingss.volumeFX * (new Vector2(deltax, deltay).magnitude / 50f);
					cuestick.GetComponent<AudioSource>().Play();
					this.shootingline.gameObject.GetComponent<Renderer>().enabled = false;
					this.shootinglineEnd.gameObject.GetComponent<Renderer>().enabled = false;
					pushstick = true;
					CameraControl.cameraRotable = true;
					CameraControl.cameraZoom = true;
				}
			}
			if (Input.GetMouseButtonDown(0) && CameraControl.cameraRotable)
			{
				// Distance in world units between the touch and this ball, measured on a plane
				// through the ball.
				touchdist = touchDistance(Input.GetTouch(0).position, transform.position);
				if (Ball_Spin_Straight.allstopped && Ball_Spin_Straight.pocketson && mynumber == 0 && !CameraControl.whitegrabbed && !GUINavegation.finished && !(touchdist >= 2.5f) && (GUISettingss.selectionMode <= 1 || (GUISettingss.selectionMode == 2 && GUISettingss.myturn == GUINavegation.currentplayer)))
				{
					SpeakString("Please select the pocket first");
				}
				if (Ball_Spin_Straight.allstopped && mynumber == 0 && !CameraControl.whitegrabbed && !GUINavegation.finished && !(touchdist >= 2.5f) && Ball_Spin_Straight.selectedball == 0 && (GUISettingss.selectionMode <= 1 || (GUISettingss.selectionMode == 2 && GUISettingss.myturn == GUINavegation.currentplayer)))
				{
					SpeakString("Please select the ball and pocket first");
				}
				// Aiming starts only for a single touch within 2.5 units of the cue ball, with a
				// ball chosen, no pocket prompt pending and the big spin ball hidden.
				if (Input.touchCount == 1 && Ball_Spin_Straight.allstopped && !spinScript.bigSpinBall.active && mynumber == 0 && !CameraControl.whitegrabbed && !GUINavegation.finished && !(touchdist >= 2.5f) && !GUINavegation.messagenabler && !Ball_Spin_Straight.pocketson && Ball_Spin_Straight.selectedball > 0 && (GUISettingss.selectionMode <= 1 || (GUISettingss.selectionMode == 2 && GUISettingss.myturn == GUINavegation.currentplayer)))
				{
					CameraControl.cameraRotable = false;
					Stick_Control.showme = true;
					cuestick.transform.position = transform.position;
					this.shootingline.gameObject.GetComponent<Renderer>().enabled = true;
					this.shootinglineEnd.gameObject.GetComponent<Renderer>().enabled = true;
					GUINavegation.allowswap = true;
					shootpointer = transform.position;
				}
				// A touch within 0.5 of an object ball selects it only if no other unpocketed ball
				// is nearer. This ball is in the loop too, so mindist stays equal to touchdist
				// exactly when it is the closest.
				if (mynumber != 0 && !pocketed[mynumber] && Ball_Spin_Straight.selectedball == 0 && !CameraControl.whitegrabbed && !GUINavegation.finished && !(touchdist >= 0.5f) && Ball_Spin_Straight.allstopped && (GUISettingss.selectionMode <= 1 || (GUISettingss.selectionMode == 2 && GUISettingss.myturn == GUINavegation.currentplayer)))
				{
					float mindist = touchdist;
					for (int n = 1; n < 16; n++)
					{
						if (pocketed[n])
						{
							continue;
						}
						float dist = touchDistance(Input.GetTouch(0).position, worldposition[n]);
						if (!(dist >= mindist))
						{
							mindist = dist;
						}
					}
					if (mindist == touchdist)
					{
						Ball_Spin_Straight.pocketson = true;
						StartCoroutine_Auto(SelectMe());
						if (GUISettingss.selectionMode == 2 && GUISettingss.myturn == GUINavegation.currentplayer)
						{
							StartCoroutine_Auto(SendMsg(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Ball selection from ", GUIQuabetix.username), " to "), GUIQuabetix.opponent), " Number "), mynumber)));
						}
					}
				}
			}
			// Each frame with a touch while aiming, the aim is recomputed from the first touch
			// just as OnMouseDrag does for the mouse.
			if (Input.touchCount > 0 && shootingline.gameObject.GetComponent<Renderer>().enabled && mynumber == 0 && (GUISettingss.selectionMode == 0 || (GUISettingss.selectionMode == 1 && !GUISettingss.computer) || (GUISettingss.selectionMode == 1 && GUISettingss.computer && GUISettingss.myturn == GUINavegation.currentplayer) || (GUISettingss.selectionMode == 2 && GUISettingss.myturn == GUINavegation.currentplayer)))
			{
				ballPos = Camera.main.WorldToViewportPoint(shootpointer);
				p = Camera.main.ScreenToWorldPoint(new Vector3(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y, ballPos.z));
				shootpointer.x = p.x;
				shootpointer.y = 4.46013f;
				shootpointer.z = p.z;
				deltax = (shootpointer.x - transform.position.x) * 20f;
				deltay = (shootpointer.z - transform.position.z) * 20f;
				CueStickControl();
			}
		}
	}

	/// <summary>
	/// Intersects the screen ray through touchPos with a plane through objectPos. The plane's
	/// normal is the direction from the world origin to the camera. Returns the zero vector when
	/// the ray misses the plane.
	/// </summary>
	public virtual Vector3 touchPosition(Vector3 touchPos, Vector3 objectPos)
	{
		Ray ray = Camera.main.ScreenPointToRay(touchPos);
		Vector3 position = Camera.main.gameObject.transform.position;
		Vector3 position2 = Camera.main.gameObject.transform.position;
		Plane plane = new Plane(position / position2.magnitude, objectPos);
		float enter = 0f;
		Vector3 result = default(Vector3);
		if (plane.Raycast(ray, out enter))
		{
			result = ray.GetPoint(enter);
		}
		return result;
	}

	/// <summary>
	/// Distance from the object to the touched point on that plane. With no intersection it is the
	/// object's distance from the origin.
	/// </summary>
	public virtual float touchDistance(Vector3 touchPos, Vector3 objectPos)
	{
		Vector3 touchPoint = touchPosition(touchPos, objectPos);
		return (objectPos - touchPoint).magnitude;
	}
}
