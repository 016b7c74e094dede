/*
 * Drives one ball of a three-ball carom game. The player's aim input (mouse drag or touch) becomes
 * a pull vector (deltax, deltay) that positions the cue stick and shooting line. On release,
 * pushstick makes Update animate the stick forward, and Update then sets the ball's velocity and
 * spin, with spin taken from the spinball's rotation. Collisions score a point when the current
 * player's ball touches two different balls, and ball 0's LateUpdate notices when all balls stop,
 * then switches turns or ends the game. The instances share the static per-ball arrays and the
 * GUINavegation and GUISettingss statics, send networked play through RPCs, and let a computer
 * opponent choose an aim by simulating shots with DrawTrajectories.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityScript.Lang;

/// <summary>
/// Each ball carries one instance. mynumber indexes the shared per-ball arrays, and a ball is the
/// active cue ball when mynumber equals GUINavegation.currentplayer - 1.
/// </summary>
[System.Serializable]
public class Ball_Control_3Balls : MonoBehaviour
{
	/// <summary>
	/// Screen-pixel position of the ball, computed from the ballposition viewport fractions when
	/// aiming starts.
	/// </summary>
	public float ballx;
	public float bally;
	/// <summary>
	/// Set by a right click in free mode (selectionMode 0). While it stays set, Update moves the
	/// ball with the mouse; it clears on button release or on contact with a cushion.
	/// </summary>
	public bool ballGrabbed;
	/// <summary>
	/// Index 0..2 into the three-element static arrays such as ballmotion, ballposition and
	/// worldposition.
	/// </summary>
	public int mynumber;
	/// <summary>
	/// Number parsed from the name of the first ball this ball touched during the current shot.
	/// Start sets it to 5, which lies outside 0..2.
	/// </summary>
	public int firstball;
	private UnityScript.Lang.Array lastDeltas;
	private bool paused;
	[NonSerialized]
	public static bool validshot;
	[NonSerialized]
	public static bool computershot;
	[NonSerialized]
	public static Vector3[] worldposition;
	/// <summary>
	/// Holds "name#speed" for the latest ball collision faster than 1. CollisionInfo consumes it.
	/// </summary>
	private string collisioninfo;
	/// <summary>
	/// Speed factor applied to the pull vector at the strike. It depends on the spin offsets and on
	/// whether masse is on.
	/// </summary>
	private float velmult;
	/// <summary>
	/// Spin factor at the strike: pull magnitude / 100, so at most 2.1.
	/// </summary>
	private float angvelmult;
	public Transform cubo;
	/// <summary>
	/// Results of a DrawTrajectories simulation: whether ball 0 and ball 2 were reached, and how
	/// many balls and cushions were struck along the way.
	/// </summary>
	private bool hitBall0;
	private bool hitBall2;
	private int hitCount;
	/// <summary>
	/// Loop counters kept as fields, so ComputerShot's loops keep their values across its yields.
	/// GameTrajectories also uses n.
	/// </summary>
	private int i;
	private int n;
	/// <summary>
	/// Last world point projected from the mouse or touch position.
	/// </summary>
	private Vector3 p;
	/// <summary>
	/// Aim pointer on the horizontal plane y = 4.46013. Its viewport depth is used as the depth for
	/// the next screen-to-world projection.
	/// </summary>
	private Vector3 shootpointer;
	/// <summary>
	/// Copies of the four CameraControl flags. Ball 0 refreshes them in Update whenever any flag
	/// differs.
	/// </summary>
	public bool tmpWG;
	public bool tmpCR;
	public bool tmpCZ;
	public bool tmpCG;
	public float currentxpos;
	public GameObject cuestick;
	public GameObject shootingline;
	public GameObject shootinglineEnd;
	public GameObject spinball;
	public GameObject stick;
	/// <summary>
	/// Stick speed during the push animation. It grows by 0.2 per frame and resets to 0 at the
	/// strike.
	/// </summary>
	public float stickvel;
	/// <summary>
	/// Set when a shot is released. Update then moves the stick toward the ball and strikes when
	/// the stick reaches local x 0.
	/// </summary>
	public bool pushstick;
	/// <summary>
	/// Pull vector: 20 times the table-plane offset from the ball to the pointer, with deltay taken
	/// from the z axis. CueStickControl clamps its length to 210, and the ball is sent in the
	/// opposite direction.
	/// </summary>
	public float deltax;
	public float deltay;
	public float currentcueangle;
	[NonSerialized]
	public static float[] ballmotion;
	[NonSerialized]
	public static Vector3[] ballposition;
	/// <summary>
	/// Materials that replace the renderer's materials when GUISettingss.reflective is off.
	/// </summary>
	public Material[] nonreflective;
	/// <summary>
	/// Centre that rerack scatters the ball around.
	/// </summary>
	public Vector3 initpos;
	/// <summary>
	/// Sixteen praise lines. Start fills them, and a random one is spoken after each scoring hit.
	/// </summary>
	public string[] phrases;
	/// <summary>
	/// Pose captured while aiming and at the strike. The "b" key restores it in free mode.
	/// </summary>
	public Vector3 lastposition;
	public Quaternion lastrotation;
	private Ball_Spin_3Balls spinScript;
	private TrajectoriesControl traj;
	private float touchdist;
	/// <summary>
	/// Spin offsets read from the spinball's local Euler angles and folded into -180..180 degrees.
	/// </summary>
	private float tempangley;
	private float tempanglexy;
	private float tempanglez;
	private float tempanglex;
	/// <summary>
	/// New shooting-line scale chosen by the "l" key cycle before it is written back to
	/// GUISettingss.shootline.
	/// </summary>
	private float templine;
	[NonSerialized]
	public static bool prevmotion;

	public Ball_Control_3Balls()
	{
		lastDeltas = new UnityScript.Lang.Array();
		collisioninfo = string.Empty;
	}

	static Ball_Control_3Balls()
	{
	}

	/// <summary>
	/// Returns the pending collision text and clears it, so each collision is reported at most
	/// once. It returns the empty string when nothing happened.
	/// </summary>
	public virtual string CollisionInfo()
	{
		string text = collisioninfo;
		collisioninfo = string.Empty;
		return text;
	}

	/// <summary>
	/// Turns the pull vector into visuals: cue yaw, stick pull-back, shooting-line length and
	/// colour. In online play it mirrors the colour to the other side, and for player 1 it previews
	/// trajectories when that is enabled. Both the aiming input and ComputerShot's aim animation
	/// call it.
	/// </summary>
	public virtual void CueStickControl()
	{
		CameraControl.cameraZoom = false;
		// Clamps the pull to length 210 and keeps its direction. For example, (300, 400) has
		// length 500; dividing both by 500/210 ≈ 2.381 gives about (126, 168), whose length is
		// 210.
		if (!(new Vector2(deltax, deltay).magnitude <= 210f))
		{
			float realmag = new Vector2(deltax, deltay).magnitude / 210f;
			deltax /= realmag;
			deltay /= realmag;
		}
		// Atan2(x, y) measures the angle from the +z axis toward +x. 57.29578 converts radians to
		// degrees.
		float cangle = (Mathf.Atan2(deltax, deltay)) * 57.29578f;
		Vector3 vector3 = cuestick.transform.eulerAngles;
		// Cue yaw is the aim angle minus 90 degrees. currentcueangle then reads back the yaw Unity
		// actually stores.
		vector3.y = cangle - 90f;
		cuestick.transform.eulerAngles = vector3;
		currentcueangle = cuestick.transform.eulerAngles.y;
		float magnitude = (new Vector2(deltax, deltay)).magnitude;
		Vector3 vector31 = stick.transform.localPosition;
		// The stick pulls back 1 unit per 50 of pull, at most 4.2. Update's push animation travels
		// this distance back to 0.
		vector31.x = magnitude / 50f;
		stick.transform.localPosition = vector31;
		Vector3 vector32 = shootingline.transform.localScale;
		// Line length is pull / 10, at most 21. The end marker sits at the negative of that length
		// so it stays at the line's far end.
		vector32.x = magnitude / 10f;
		shootingline.transform.localScale = vector32;
		Vector3 vector33 = shootinglineEnd.transform.localPosition;
		vector33.x = -shootingline.transform.localScale.x;
		shootinglineEnd.transform.localPosition = vector33;
		MeshRenderer component = (MeshRenderer)shootingline.GetComponent("MeshRenderer");
		// Colour moves from green to red with power and stays at alpha 0.3. For example, pull 105
		// gives (0.5, 0.5, 0.1, 0.3) and pull 210 gives (1, 0, 0.1, 0.3).
		Color color = new Color(magnitude / 210f, 1f - magnitude / 210f, 0.1f, 0.3f);
		component.material.color = color;
		component = (MeshRenderer)shootinglineEnd.GetComponent("MeshRenderer");
		component.material.color = color;
		// In online mode only the player whose turn it is sends the colour, through the
		// RemoteColor RPC.
		if (GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin && GUISettingss.myturn == GUINavegation.currentplayer)
		{
			GetComponent<NetworkView>().RPC("RemoteColor", RPCMode.Others, new object[] { color.r, color.g, color.b, color.a });
		}
		// The preview runs only for player 1 in modes 0 or 1, and in mode 1 only against the
		// computer. It starts from the ball's position, heads opposite the pull, and reaches half
		// the pull length (at most 105).
		if (GUISettingss.selectionMode <= 1 && GUISettingss.trajectories && GUINavegation.currentplayer == 1)
		{
			if (GUISettingss.selectionMode == 1 && !GUISettingss.computer)
			{
				return;
			}
			GameTrajectories(transform.position, (new Vector3(-deltax, 0f, -deltay)).normalized, magnitude * 0.5f);
		}
	}

	/// <summary>
	/// Keeps the ball from rising above y 4.46013, the same height the aim pointer is projected to.
	/// The trigger threshold is slightly higher, so a ball resting at that height is not rewritten
	/// every step.
	/// </summary>
	public virtual void FixedUpdate()
	{
		if (transform.position.y > 4.460135f)
		{
			Vector3 vector3 = transform.position;
			vector3.y = 4.46013f;
			transform.position = vector3;
		}
	}

	/// <summary>
	/// Desktop aiming. While the stick is visible and it is the local player's turn, dragging moves
	/// the pointer and recomputes the pull. It does nothing in direct-camera view or during the
	/// computer's turn.
	/// </summary>
	public virtual void OnMouseDrag()
	{
		if (!PlayIntroSound.isMobile)
		{
			if (GUINavegation.directcamera)
			{
				return;
			}
			if (stick.GetComponent<Renderer>().enabled == true && (GUISettingss.selectionMode <= 1 || (GUISettingss.selectionMode == 2 && GUISettingss.myturn == GUINavegation.currentplayer)))
			{
				if (GUISettingss.selectionMode == 1 && GUISettingss.computer && GUINavegation.currentplayer == 2)
				{
					return;
				}
				// The pointer's viewport z gives the camera distance, and that distance is used as
				// the depth for projecting the mouse. The projected point is then flattened onto y
				// 4.46013.
				Vector3 ballPos = Camera.main.WorldToViewportPoint(shootpointer);
				Vector3 point = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, ballPos.z));
				shootpointer.x = point.x;
				shootpointer.y = 4.46013f;
				shootpointer.z = point.z;
				// Offsets are scaled by 20. For example, a pointer 5 units behind the ball in x
				// gives deltax 100.
				deltax = (shootpointer.x - transform.position.x) * 20f;
				deltay = (shootpointer.z - transform.position.z) * 20f;
				CueStickControl();
			}
		}
	}

	/// <summary>
	/// Desktop release fires the shot. It plays the cue sound scaled by pull/50, hides the shooting
	/// line, and sets pushstick so Update performs the strike. On mobile, releasing a grabbed white
	/// ball (ball 0) stops it instead. In every case the camera is made rotatable and zoomable
	/// again.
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
					// Requests a camera swap back from the direct view, and disables further swaps
					// until the next aim.
					GUINavegation.swapcam = true;
				}
				GUINavegation.allowswap = false;
				cuestick.GetComponent<AudioSource>().volume = GUISettingss.volumeFX * ((new Vector2(deltax, deltay)).magnitude / 50f);
				cuestick.GetComponent<AudioSource>().Play();
				shootingline.gameObject.GetComponent<Renderer>().enabled = false;
				shootinglineEnd.gameObject.GetComponent<Renderer>().enabled = false;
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
	/// Produces a record entry "mynumber*name#speed", for example "0*Ball 2#3.5", or the empty
	/// string when no collision is pending. Calling it consumes the pending text.
	/// </summary>
	public virtual string OnRecord()
	{
		string s = CollisionInfo();
		return (s == string.Empty ? s : mynumber + "*" + s);
	}

	/// <summary>
	/// Coroutine that posts a form with the user's id, name, last id, the message and fixed fields
	/// to the server path built from GUIQuabetix.servername. It waits for the response and only
	/// prints any error.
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
		WWW wWW = new WWW((GUIQuabetix.servername) + "aroom.php", wWWForm);
		yield return wWW;
		if (!string.IsNullOrEmpty(wWW.error))
		{
			print("SendMsg Error: " + wWW.error);
		}
	}

	/// <summary>
	/// Stores the text in the static AudioPhrases.toSpeak; nothing here speaks it directly.
	/// </summary>
	public virtual void SpeakString(string s)
	{
		AudioPhrases.toSpeak = s;
	}

	/// <summary>
	/// Remote side of a turn change. It toggles currentplayer like ChangePlayer and also sets
	/// NetworkLevelLoad.changeOwner.
	/// </summary>
	[RPC]
	public virtual void ChangeRemotePlayer(string initphrase, NetworkMessageInfo info)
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

	/// <summary>
	/// Remote hit sound. The volume is squared after scaling by volumeFX, so soft hits fade faster;
	/// for example, volumeFX 1 and volumen 0.6 give 0.36.
	/// </summary>
	[RPC]
	public virtual void PlayHit(float volumen)
	{
		GetComponent<AudioSource>().volume = GUISettingss.volumeFX * volumen;
		GetComponent<AudioSource>().volume = GetComponent<AudioSource>().volume * GetComponent<AudioSource>().volume;
		GetComponent<AudioSource>().Play();
	}

	/// <summary>
	/// Applies the shooting-line colour sent by the active player's CueStickControl.
	/// </summary>
	[RPC]
	public virtual void RemoteColor(float rr, float gg, float bb, float aa)
	{
		Color color = new Color(rr, gg, bb, aa);
		MeshRenderer component = (MeshRenderer)shootingline.GetComponent("MeshRenderer");
		component.material.color = color;
		component = (MeshRenderer)shootinglineEnd.GetComponent("MeshRenderer");
		component.material.color = color;
	}

	/// <summary>
	/// Receives the winner's name, announces Player1 only if it equals GUISettingss.player1 and
	/// Player2 otherwise, then flags the game finished.
	/// </summary>
	[RPC]
	public virtual void RemoteFinishGame(string winner)
	{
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
	public virtual void RemotePhrase()
	{
		// Random.Range with two ints returns 0..15, so the index always falls within the sixteen
		// phrases set in Start.
		SpeakString(phrases[UnityBuiltins.parseInt(Mathf.Round(UnityEngine.Random.Range(0, 16)))]);
	}

	/// <summary>
	/// Overwrites the local turn, score and best-run counters with the sender's values, keeping
	/// both sides in sync.
	/// </summary>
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
	/// Toggles the current player. Any value other than 1 becomes 1.
	/// </summary>
	public virtual void ChangePlayer(string initphrase)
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
	}

	/// <summary>
	/// Runs after Update. When neither a replay nor online playback is running, it saves poses,
	/// recovers balls that fell off, measures motion and settles slow balls. Ball 0 then resolves
	/// the end of each shot: it counts turns, switches players, and checks for a winner.
	/// </summary>
	public virtual void LateUpdate()
	{
		if (!GUINavegation.isreplaying && !GUINavegation.isplaybackonline)
		{
			if (GUINavegation.savepositions)
			{
				// Snapshot used when the scene restarts without re-racking, because Start restores
				// savedposition and savedrotation.
				GUINavegation.savingcount++;
				GUINavegation.savedposition[mynumber] = transform.position;
				GUINavegation.savedrotation[mynumber] = transform.rotation;
			}
			// A ball that fell below y -3 goes back to its recorded initial position at rest.
			if (transform.position.y < -3f)
			{
				transform.position = GUINavegation.initposition[mynumber];
				transform.GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 0f);
				transform.GetComponent<Rigidbody>().angularVelocity = new Vector3(0f, 0f, 0f);
			}
			// For example, speed 1.2 and angular speed 0.3 give 1.5 * 0.666 = 0.999.
			ballmotion[mynumber] = (transform.GetComponent<Rigidbody>().velocity.magnitude + transform.GetComponent<Rigidbody>().angularVelocity.magnitude) * 0.666f;
			// A ball above height 4.3 whose motion measure is below 1 is stopped outright, so
			// rolling ends without a long crawl.
			if (transform.position.y > 4.3f && ballmotion[mynumber] < 1f)
			{
				transform.GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 0f);
				transform.GetComponent<Rigidbody>().angularVelocity = new Vector3(0f, 0f, 0f);
			}
		}
		if (GUINavegation.isplaybackonline)
		{
			// During online playback the value is held at 10.
			ballmotion[mynumber] = 10;
		}
		if (!GUINavegation.isreplaying)
		{
			// Only ball 0 runs this check, and only on the first frame where all balls are stopped
			// after a shot started (prevmotion is still false).
			if (mynumber == 0 && GUINavegation.shotstarted && Ball_Spin_3Balls.allstopped && !prevmotion)
			{
				computershot = false;
				GUINavegation.shotstarted = false;
				if (Ball_Spin_3Balls.allstopped && !prevmotion && mynumber == 0 && GUINavegation.shotcount > 5)
				{
					// Once more than five shots have been played, GUINavegation.checklicense is
					// set at each shot end.
					GUINavegation.checklicense = true;
				}
				// Turn bookkeeping runs in mode 1, and in online mode only on the side whose turn
				// it is. Mode 0 never switches players.
				if (GUISettingss.selectionMode == 1 || (GUISettingss.selectionMode == 2 && GUISettingss.myturn == GUINavegation.currentplayer))
				{
					// No point this shot: the current player's turns counter rises, play passes to
					// the other player, and the scoring run in sequence resets to 0.
					if (!GUINavegation.validshot)
					{
						if (GUINavegation.currentplayer == 1)
						{
							GUINavegation.turns1++;
						}
						else
						{
							GUINavegation.turns2++;
						}
						if (GUISettingss.selectionMode >= 1)
						{
							ChangePlayer(string.Empty);
							if (GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin)
							{
								// Informs the other side of the turn change and the updated
								// counters.
								GetComponent<NetworkView>().RPC("ChangeRemotePlayer", RPCMode.Others, new object[] { string.Empty });
								GetComponent<NetworkView>().RPC("RemoteScore", RPCMode.Others, new object[] { GUINavegation.turns1, GUINavegation.turns2, GUINavegation.score1, GUINavegation.score2, GUINavegation.rounds1, GUINavegation.rounds2 });
							}
						}
						GUINavegation.sequence = 0;
					}
					else
					{
						// After a scoring shot, reaching targetcount ends the game. The winner is
						// the current player, who just scored.
						if (GUINavegation.score1 >= GUISettingss.targetcount || GUINavegation.score2 >= GUISettingss.targetcount)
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
								GetComponent<NetworkView>().RPC("RemoteFinishGame", RPCMode.Others, new object[] { GUINavegation.winner });
							}
						}
					}
				}
				// Cleared here, and ball 0 copies allstopped into prevmotion below, so the check
				// fires only once per stop.
				validshot = false;
			}
			if (mynumber == 0)
			{
				prevmotion = Ball_Spin_3Balls.allstopped;
			}
		}
	}

	/// <summary>
	/// Handles ball and cushion contacts. For ball contacts it records the collision, plays a
	/// speed-scaled click (mirrored online), and, for the active cue ball, counts hits and awards a
	/// point when a second, different ball is touched. On the online side that is not playing, ball
	/// contacts are ignored.
	/// </summary>
	public virtual void OnCollisionEnter(Collision collision)
	{
		float volumen;
		if (!(GUISettingss.selectionMode == 2 && GUISettingss.myturn != GUINavegation.currentplayer) && collision.gameObject.name.IndexOf("Ball") > -1)
		{
			if (!GUINavegation.isreplaying && !GUINavegation.isplaybackonline)
			{
				// Slow touches (relative speed 1 or less) still make a sound but are not recorded
				// in collisioninfo.
				if (collision.relativeVelocity.magnitude > 1f)
				{
					collisioninfo = (collision.gameObject.name + "#") + collision.relativeVelocity.magnitude;
				}
				// Volume grows with impact speed and is squared after scaling by volumeFX. For
				// example, speed 15 gives 0.5 + 0.2 = 0.7, which becomes 0.49 at volumeFX 1.
				volumen = 0.5f + (collision.relativeVelocity.magnitude) / 75f;
				GetComponent<AudioSource>().volume = GUISettingss.volumeFX * volumen;
				GetComponent<AudioSource>().volume = GetComponent<AudioSource>().volume * GetComponent<AudioSource>().volume;
				GetComponent<AudioSource>().Play();
				if (GUISettingss.selectionMode == 2)
				{
					GetComponent<NetworkView>().RPC("PlayHit", RPCMode.Others, new object[] { volumen });
				}
				// Only the current player's cue ball counts hits; the other balls' collisions just
				// make sound.
				if (mynumber == GUINavegation.currentplayer - 1)
				{
					GUINavegation.hits++;
				}
				if (mynumber == GUINavegation.currentplayer - 1 && GUINavegation.hits == 1)
				{
					// Parses the ball number after the five-character name prefix; for example,
					// "Ball 2" gives 2.
					firstball = UnityBuiltins.parseInt((collision.gameObject.name).Substring(5));
				}
				// A later hit on a ball other than the first one scores. The
				// GUINavegation.validshot guard limits this to one point per shot.
				if (mynumber == GUINavegation.currentplayer - 1 && (GUINavegation.hits > 1 && !GUINavegation.validshot && firstball != UnityBuiltins.parseInt((collision.gameObject.name).Substring(5))))
				{
					GUINavegation.validshot = true;
					if (GUINavegation.currentplayer == 1)
					{
						GUINavegation.score1++;
						// sequence counts consecutive scoring shots, and rounds1 and rounds2 keep
						// each player's best run.
						GUINavegation.sequence++;
						if (GUINavegation.sequence > GUINavegation.rounds1)
						{
							GUINavegation.rounds1 = GUINavegation.sequence;
						}
					}
					else
					{
						GUINavegation.score2++;
						GUINavegation.sequence++;
						if (GUINavegation.sequence > GUINavegation.rounds2)
						{
							GUINavegation.rounds2 = GUINavegation.sequence;
						}
					}
					SpeakString(phrases[UnityBuiltins.parseInt(Mathf.Round(UnityEngine.Random.Range(0, 16)))]);
					if (GUISettingss.selectionMode == 2)
					{
						GetComponent<NetworkView>().RPC("RemotePhrase", RPCMode.Others, new object[0]);
						GetComponent<NetworkView>().RPC("RemoteScore", RPCMode.Others, new object[] { GUINavegation.turns1, GUINavegation.turns2, GUINavegation.score1, GUINavegation.score2, GUINavegation.rounds1, GUINavegation.rounds2 });
					}
				}
			}
		}
		// Any cushion contact ends a grab and makes the collider solid again. This runs regardless
		// of turn or mode.
		if (collision.gameObject.name.IndexOf("Banda") > -1)
		{
			ballGrabbed = false;
			CameraControl.cameraGrabbed = false;
			transform.GetComponent<Collider>().isTrigger = false;
		}
	}

	/// <summary>
	/// A desktop left press on the ball starts aiming, provided all balls are stopped and the large
	/// spin ball is hidden.
	/// </summary>
	public virtual void OnMouseDown()
	{
		if (!PlayIntroSound.isMobile && (!spinScript.bigSpinBall.active && Input.GetMouseButtonDown(0) && Ball_Spin_3Balls.allstopped))
		{
			prepareShoot();
		}
	}

	/// <summary>
	/// A desktop right press on the ball in free mode grabs it. The collider becomes a trigger so
	/// the ball can be dragged through others without pushing them, and the camera is locked.
	/// </summary>
	public virtual void OnMouseOver()
	{
		if (!PlayIntroSound.isMobile && (Input.GetMouseButtonDown(1) && Ball_Spin_3Balls.allstopped && GUISettingss.selectionMode == 0))
		{
			ballGrabbed = true;
			CameraControl.cameraRotable = false;
			CameraControl.cameraZoom = false;
			CameraControl.cameraGrabbed = true;
			transform.GetComponent<Collider>().isTrigger = true;
		}
	}

	/// <summary>
	/// Starts aiming with this ball. It locks the camera first. If this is the current player's cue
	/// ball, all balls are stopped, no message is open and it is the local player's turn, it shows
	/// the stick and shooting line at the ball. On the computer's turn it only unlocks the camera
	/// again.
	/// </summary>
	public virtual void prepareShoot()
	{
		CameraControl.cameraRotable = false;
		CameraControl.cameraZoom = false;
		if ((Ball_Spin_3Balls.allstopped && !spinScript.bigSpinBall.active && !GUINavegation.messagenabler) && (mynumber == GUINavegation.currentplayer - 1) && (GUISettingss.selectionMode <= 1 || (GUISettingss.selectionMode == 2 && GUISettingss.myturn == GUINavegation.currentplayer && mynumber == GUINavegation.currentplayer - 1)))
		{
			if (GUISettingss.selectionMode == 1 && GUISettingss.computer && GUINavegation.currentplayer == 2)
			{
				CameraControl.cameraRotable = true;
				CameraControl.cameraZoom = true;
			}
			else
			{
				Stick_Control.showme = true;
				cuestick.transform.position = transform.position;
				ballx = Screen.width * ballposition[mynumber].x;
				bally = Screen.height * ballposition[mynumber].y;
				shootingline.gameObject.GetComponent<Renderer>().enabled = true;
				shootinglineEnd.gameObject.GetComponent<Renderer>().enabled = true;
				GUINavegation.allowswap = true;
				// Resets the pointer to the ball, so the first drag projects at the ball's depth.
				shootpointer = transform.position;
			}
		}
	}

	/// <summary>
	/// Puts the ball back near initpos, offset by up to ±0.03 in x and z, with a random orientation
	/// and no motion.
	/// </summary>
	public virtual void rerack()
	{
		Vector3 randompos = new Vector3(UnityEngine.Random.Range(-0.03f, 0.03f), 0f, UnityEngine.Random.Range(-0.03f, 0.03f));
		transform.position = initpos + randompos;
		transform.rotation = UnityEngine.Random.rotation;
		transform.GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 0f);
		transform.GetComponent<Rigidbody>().angularVelocity = new Vector3(0f, 0f, 0f);
	}

	/// <summary>
	/// Wires the spin and trajectory helpers, applies the reflective setting, allocates the shared
	/// per-ball arrays, resets shot state and applies the shooting-line scale. It then either
	/// re-racks from the scene positions (gamestate "RESTART") or restores the saved poses.
	/// </summary>
	public virtual void Start()
	{
		spinScript = (Ball_Spin_3Balls)spinball.GetComponent("Ball_Spin_3Balls");
		CameraControl.whitegrabbed = false;
		if (!GUISettingss.reflective)
		{
			GetComponent<Renderer>().materials = nonreflective;
		}
		ballmotion = new float[3];
		ballposition = new Vector3[3];
		computershot = false;
		currentcueangle = 180f;
		// Integer division of the screen width happens before the conversion to float.
		currentxpos = Screen.width / 2;
		firstball = 5;
		GUINavegation.sequence = 0;
		paused = false;
		phrases = new string[] { "Splendid shot!", "Wonderful shot!", "Outstanding shot!", "Very Good shot!", "Excellent shot!", "Beautiful shot!", "Marvelous shot!", "Big shot!", "Huge shot!", "Sweet shot!", "Lovely shot!", "Super shot!", "Cool shot!", "Awesome shot!", "Great shot!", "Fantastic shot!" };
		prevmotion = true;
		pushstick = false;
		stickvel = 0f;
		// Requires a scene object named "Trajectories" that carries a TrajectoriesControl, which
		// GameTrajectories draws with.
		GameObject gameObject = GameObject.Find("Trajectories");
		traj = (TrajectoriesControl)gameObject.GetComponent("TrajectoriesControl");
		Ball_Control_3Balls.worldposition = new Vector3[3];
		// All three scale axes of the line and its end marker take the single shootline setting.
		Vector3 vector3 = shootingline.transform.localScale;
		vector3.x = GUISettingss.shootline;
		shootingline.transform.localScale = vector3;
		vector3 = shootingline.transform.localScale;
		vector3.y = GUISettingss.shootline;
		shootingline.transform.localScale = vector3;
		vector3 = shootingline.transform.localScale;
		vector3.z = GUISettingss.shootline;
		shootingline.transform.localScale = vector3;
		vector3 = shootinglineEnd.transform.localScale;
		vector3.x = GUISettingss.shootline;
		shootinglineEnd.transform.localScale = vector3;
		vector3 = shootinglineEnd.transform.localScale;
		vector3.y = GUISettingss.shootline;
		shootinglineEnd.transform.localScale = vector3;
		vector3 = shootinglineEnd.transform.localScale;
		vector3.z = GUISettingss.shootline;
		shootinglineEnd.transform.localScale = vector3;
		// On restart, the current scene position becomes both initpos and the shared fall-recovery
		// position, and then the ball is scattered. Ball 0 alone announces whose turn it is, in
		// modes other than free play.
		if (GUINavegation.gamestate == "RESTART")
		{
			ballGrabbed = false;
			CameraControl.cameraGrabbed = false;
			initpos = transform.position;
			GUINavegation.initposition[mynumber] = transform.position;
			rerack();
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
			// Without a restart, the ball returns to the pose LateUpdate saved, at rest. Only ball
			// 0 moves initpos to that pose.
			transform.position = GUINavegation.savedposition[mynumber];
			transform.rotation = GUINavegation.savedrotation[mynumber];
			transform.GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 0f);
			transform.GetComponent<Rigidbody>().angularVelocity = new Vector3(0f, 0f, 0f);
			if (mynumber == 0)
			{
				initpos = transform.position;
			}
		}
	}

	/// <summary>
	/// Per-frame logic: the height cap, the stick push and strike, dragging a grabbed ball, the
	/// keyboard shortcuts, starting the computer's shot, publishing the world position, and the
	/// mobile aim-and-release handling.
	/// </summary>
	public virtual void Update()
	{
		if (mynumber == 0)
		{
			if (CameraControl.whitegrabbed != tmpWG || CameraControl.cameraRotable != tmpCR || CameraControl.cameraZoom != tmpCZ || CameraControl.cameraGrabbed != tmpCG)
			{
				tmpWG = CameraControl.whitegrabbed;
				tmpCR = CameraControl.cameraRotable;
				tmpCZ = CameraControl.cameraZoom;
				tmpCG = CameraControl.cameraGrabbed;
			}
		}
		// Raised every frame so strong spin is not cut off by Unity's default angular velocity
		// limit.
		GetComponent<Rigidbody>().maxAngularVelocity = 1000f;
		if (transform.position.y <= 4.460135f)
		{
		}
		else
		{
			Vector3 vector3 = transform.position;
			vector3.y = 4.46013f;
			transform.position = vector3;
		}
		// The push runs only while all balls are stopped and the spin editor is hidden. The stick
		// moves 0.2, 0.4, 0.6 and so on each frame. From a full pull-back of 4.2 it has covered
		// 4.2 after six frames, and the strike happens once the position goes below 0.
		if (pushstick && Ball_Spin_3Balls.allstopped && !spinScript.bigSpinBall.active)
		{
			stickvel = stickvel + 0.2f;
			Vector3 vector31 = stick.transform.localPosition;
			vector31.x = stick.transform.localPosition.x - stickvel;
			stick.transform.localPosition = vector31;
			if (stick.transform.localPosition.x < 0f)
			{
				Vector3 vector32 = stick.transform.localPosition;
				vector32.x = 0f;
				stick.transform.localPosition = vector32;
				pushstick = false;
				stickvel = 0f;
				angvelmult = (new Vector2(deltax, deltay)).magnitude / 100f;
				// Normal stroke. The spinball's yaw becomes side spin around y. Its pitch becomes
				// top or back spin, split between x and z by the aim angle, so it acts along the
				// shot line.
				if (!Ball_Spin_3Balls.Masse)
				{
					tempanglez = spinball.transform.localEulerAngles.y;
					// Folds angles above 180 to negative; for example, 350 becomes -10.
					if (tempanglez > 180f)
					{
						tempanglez -= 360f;
					}
					Vector3 vector33 = transform.GetComponent<Rigidbody>().angularVelocity;
					vector33.y = tempanglez * angvelmult;
					transform.GetComponent<Rigidbody>().angularVelocity = vector33;
					// Any side spin sets Cushion_hit.spinspeed to 0.6; no side spin sets it to 0.
					if (tempanglez != 0f)
					{
						Cushion_hit.spinspeed = 0.6f;
					}
					else
					{
						Cushion_hit.spinspeed = 0f;
					}
					tempanglexy = spinball.transform.localEulerAngles.x;
					if (tempanglexy > 180f)
					{
						tempanglexy -= 360f;
					}
					tempanglex = -tempanglexy * Mathf.Cos(Mathf.Atan2(deltax, deltay));
					tempangley = tempanglexy * Mathf.Sin(Mathf.Atan2(deltax, deltay));
					Vector3 vector35 = transform.GetComponent<Rigidbody>().angularVelocity;
					vector35.x = tempanglex * angvelmult;
					transform.GetComponent<Rigidbody>().angularVelocity = vector35;
					vector35 = transform.GetComponent<Rigidbody>().angularVelocity;
					vector35.z = tempangley * angvelmult;
					transform.GetComponent<Rigidbody>().angularVelocity = vector35;
					// Larger spin offsets weaken the stroke. With no spin, velmult = 100/270 ≈
					// 0.37, so a full pull of 210 gives a speed of about 77.8. Offsets of length
					// 30 give 70/270 ≈ 0.26.
					velmult = (100f - (new Vector2(tempanglexy, tempanglez)).magnitude) / 270f;
				}
				else
				{
					tempanglez = spinball.transform.localEulerAngles.y;
					if (tempanglez > 180f)
					{
						tempanglez -= 360f;
					}
					tempanglexy = spinball.transform.localEulerAngles.x;
					if (tempanglexy > 180f)
					{
						tempanglexy -= 360f;
					}
					tempanglex = -tempanglexy * Mathf.Cos(Mathf.Atan2(deltax, deltay)) - tempanglez * Mathf.Cos(Mathf.Atan2(deltay, deltax));
					tempangley = tempanglexy * Mathf.Sin(Mathf.Atan2(deltax, deltay)) - tempanglez * Mathf.Sin(Mathf.Atan2(deltay, deltax));
					Vector3 vector36 = transform.GetComponent<Rigidbody>().angularVelocity;
					vector36.x = tempanglex * angvelmult;
					transform.GetComponent<Rigidbody>().angularVelocity = vector36;
					vector36 = transform.GetComponent<Rigidbody>().angularVelocity;
					vector36.z = tempangley * angvelmult;
					transform.GetComponent<Rigidbody>().angularVelocity = vector36;
					velmult = (100f - (new Vector2(tempanglexy, tempanglez)).magnitude) / 1000f;
				}
				// The ball moves opposite the pull: pulling back toward +x sends it toward -x.
				Vector3 vector37 = transform.GetComponent<Rigidbody>().velocity;
				vector37.x = -1f * deltax * velmult;
				transform.GetComponent<Rigidbody>().velocity = vector37;
				vector37 = transform.GetComponent<Rigidbody>().velocity;
				vector37.z = -1f * deltay * velmult;
				transform.GetComponent<Rigidbody>().velocity = vector37;
				// Resets per-shot scoring state. shotstarted arms LateUpdate's end-of-shot check,
				// and the spin ball and masse flag return to neutral for the next shot.
				Stick_Control.hideme = true;
				GUINavegation.validshot = false;
				validshot = false;
				GUINavegation.tempscore = 0;
				GUINavegation.hits = 0;
				GUINavegation.shotstarted = true;
				if (mynumber == 0)
				{
					GUINavegation.gamestate = "STARTED";
				}
				spinball.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
				Ball_Spin_3Balls.Masse = false;
				paused = false;
				lastposition = transform.position;
				lastrotation = transform.rotation;
				GUINavegation.shotcount++;
				GUINavegation.maxshots = GUINavegation.shotcount;
			}
		}
		// Dragging a grabbed ball follows the mouse at the ball's depth. The ball stays at y
		// 4.46013 and is clamped to x in -12.5..12.5 and z in -5.98..6.
		if (!PlayIntroSound.isMobile && (Input.GetMouseButton(1) && ballGrabbed))
		{
			Vector3 ballPos = Camera.main.WorldToViewportPoint(transform.position);
			p = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, ballPos.z));
			Vector3 vector39 = transform.position;
			vector39.x = p.x;
			transform.position = vector39;
			vector39 = transform.position;
			vector39.y = 4.46013f;
			transform.position = vector39;
			vector39 = transform.position;
			vector39.z = p.z;
			transform.position = vector39;
			if (transform.position.z > 6f)
			{
				vector39 = transform.position;
				vector39.z = 6f;
				transform.position = vector39;
			}
			if (transform.position.z < -5.98f)
			{
				vector39 = transform.position;
				vector39.z = -5.98f;
				transform.position = vector39;
			}
			if (transform.position.x > 12.5f)
			{
				vector39 = transform.position;
				vector39.x = 12.5f;
				transform.position = vector39;
			}
			if (transform.position.x < -12.5f)
			{
				vector39 = transform.position;
				vector39.x = -12.5f;
				transform.position = vector39;
			}
			Collider[] colliderArray = Physics.OverlapSphere(transform.position, 0.5f);
			// Each pass queries a 0.5-radius sphere around the ball and nudges the ball 0.01
			// toward x 0, then toward z 0, while the overlap test still finds other colliders. If
			// the ball reaches the central square of ±0.5, it jumps 2 units toward -x and the loop
			// ends.
			for (bool incenter = false; !incenter && (colliderArray.Length > 2 || (colliderArray.Length == 2 && (colliderArray[0].name.IndexOf("Ball " + mynumber) == -1 && colliderArray[1].name != transform.name))); colliderArray = Physics.OverlapSphere(transform.position, 0.5f))
			{
				if (transform.position.x > 0.5f)
				{
					vector39 = transform.position;
					vector39.x = transform.position.x - 0.01f;
					transform.position = vector39;
				}
				if (transform.position.x < -0.5f)
				{
					vector39 = transform.position;
					vector39.x = transform.position.x + 0.01f;
					transform.position = vector39;
				}
				if (transform.position.x <= 0.5f && transform.position.x >= -0.5f)
				{
					if (transform.position.z > 0.5f)
					{
						vector39 = transform.position;
						vector39.z = transform.position.z - 0.01f;
						transform.position = vector39;
					}
					if (transform.position.z < -0.5f)
					{
						vector39 = transform.position;
						vector39.z = transform.position.z + 0.01f;
						transform.position = vector39;
					}
					if (transform.position.z <= 0.5f && transform.position.z >= -0.5f)
					{
						vector39 = transform.position;
						vector39.x = transform.position.x - 2f;
						transform.position = vector39;
						incenter = true;
					}
				}
			}
		}
		// Releasing the right button ends the grab and makes the collider solid again.
		if (!Input.GetMouseButton(1) && ballGrabbed)
		{
			ballGrabbed = false;
			CameraControl.cameraGrabbed = false;
			transform.GetComponent<Collider>().isTrigger = false;
		}
		// While the shooting line is visible, the ball's pose is captured, so "b" can later undo
		// the shot.
		if (shootingline.gameObject.GetComponent<Renderer>().enabled == true)
		{
			lastposition = transform.position;
			lastrotation = transform.rotation;
		}
		if (Input.GetKeyDown("k"))
		{
			rerack();
		}
		// "l", or a double tap with a second finger while the stick is shown, cycles the line
		// scale 0.1 → 0.5 → 1 → 0.1. The setting is written back only at the end, so exactly one
		// of the three checks matches on each press.
		if ((Input.GetKeyDown("l") && mynumber == 0 && !GUINavegation.showchat) || (Input.touchCount == 2 && Input.GetTouch(1).tapCount == 2 && mynumber == 0 && stick.GetComponent<Renderer>().enabled == true))
		{
			if (GUISettingss.shootline == 0.1f)
			{
				Vector3 vector310 = shootingline.transform.localScale;
				vector310.x = 0.5f;
				shootingline.transform.localScale = vector310;
				vector310 = shootingline.transform.localScale;
				vector310.y = 0.5f;
				shootingline.transform.localScale = vector310;
				vector310 = shootingline.transform.localScale;
				vector310.z = 0.5f;
				shootingline.transform.localScale = vector310;
				vector310 = shootinglineEnd.transform.localScale;
				vector310.x = 0.5f;
				shootinglineEnd.transform.localScale = vector310;
				vector310 = shootinglineEnd.transform.localScale;
				vector310.y = 0.5f;
				shootinglineEnd.transform.localScale = vector310;
				vector310 = shootinglineEnd.transform.localScale;
				vector310.z = 0.5f;
				shootinglineEnd.transform.localScale = vector310;
				templine = 0.5f;
			}
			if (GUISettingss.shootline == 0.5f)
			{
				Vector3 vector311 = shootingline.transform.localScale;
				vector311.x = 1f;
				shootingline.transform.localScale = vector311;
				vector311 = shootingline.transform.localScale;
				vector311.y = 1f;
				shootingline.transform.localScale = vector311;
				vector311 = shootingline.transform.localScale;
				vector311.z = 1f;
				shootingline.transform.localScale = vector311;
				vector311 = shootinglineEnd.transform.localScale;
				vector311.x = 1f;
				shootinglineEnd.transform.localScale = vector311;
				vector311 = shootinglineEnd.transform.localScale;
				vector311.y = 1f;
				shootinglineEnd.transform.localScale = vector311;
				vector311 = shootinglineEnd.transform.localScale;
				vector311.z = 1f;
				shootinglineEnd.transform.localScale = vector311;
				templine = 1f;
			}
			if (GUISettingss.shootline == 1f)
			{
				Vector3 vector312 = shootingline.transform.localScale;
				vector312.x = 0.1f;
				shootingline.transform.localScale = vector312;
				vector312 = shootingline.transform.localScale;
				vector312.y = 0.1f;
				shootingline.transform.localScale = vector312;
				vector312 = shootingline.transform.localScale;
				vector312.z = 0.1f;
				shootingline.transform.localScale = vector312;
				vector312 = shootinglineEnd.transform.localScale;
				vector312.x = 0.1f;
				shootinglineEnd.transform.localScale = vector312;
				vector312 = shootinglineEnd.transform.localScale;
				vector312.y = 0.1f;
				shootinglineEnd.transform.localScale = vector312;
				vector312 = shootinglineEnd.transform.localScale;
				vector312.z = 0.1f;
				shootinglineEnd.transform.localScale = vector312;
				templine = 0.1f;
			}
			GUISettingss.shootline = templine;
		}
		if (Input.GetKeyDown("space"))
		{
			// Space stops a ball resting at table height, in free mode only.
			if (transform.position.y > 4.3f && GUISettingss.selectionMode == 0)
			{
				transform.GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 0f);
				transform.GetComponent<Rigidbody>().angularVelocity = new Vector3(0f, 0f, 0f);
			}
		}
		// Escape cancels aiming: it hides the stick and line and restores the camera swap state.
		if (Input.GetKeyDown("escape") && mynumber == 0 && stick.GetComponent<Renderer>().enabled)
		{
			Stick_Control.hidemenow = true;
			shootingline.gameObject.GetComponent<Renderer>().enabled = false;
			shootinglineEnd.gameObject.GetComponent<Renderer>().enabled = false;
			if (GUINavegation.directcamera)
			{
				GUINavegation.swapcam = true;
			}
			GUINavegation.allowswap = false;
		}
		// "b" restores the pose captured before the last shot, in free mode and once more than one
		// shot has been played.
		if (Input.GetKeyDown("b") && GUISettingss.selectionMode == 0 && GUINavegation.shotcount > 1)
		{
			transform.position = lastposition;
			transform.rotation = lastrotation;
			transform.GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 0f);
			transform.GetComponent<Rigidbody>().angularVelocity = new Vector3(0f, 0f, 0f);
		}
		// The computer plays player 2 with ball 1. computershot prevents a second coroutine until
		// LateUpdate clears it at the end of the shot.
		if (GUISettingss.selectionMode == 1 && GUISettingss.computer && GUINavegation.currentplayer == 2 && (!computershot && mynumber == 1 && !GUINavegation.messagenabler))
		{
			StartCoroutine(ComputerShot());
		}
		worldposition[mynumber] = transform.position;
		if (PlayIntroSound.isMobile)
		{
			// Mobile release fires the shot, as OnMouseUp does on desktop, but only when the line
			// is showing for the current player's cue ball and it is the local side's turn.
			if (Input.GetMouseButtonUp(0) && !spinScript.bigSpinBall.active && Ball_Spin_3Balls.allstopped)
			{
				if ((GUISettingss.selectionMode == 0 || (GUISettingss.selectionMode == 1 && !GUISettingss.computer || (GUISettingss.selectionMode == 1 && GUISettingss.computer && GUISettingss.myturn == GUINavegation.currentplayer || GUISettingss.selectionMode == 2 && GUISettingss.myturn == GUINavegation.currentplayer))) && (shootingline.gameObject.GetComponent<Renderer>().enabled && mynumber == GUINavegation.currentplayer - 1))
				{
					if (GUISettingss.selectionMode == 1 && GUISettingss.computer && GUINavegation.currentplayer == 2)
					{
						return;
					}
					cuestick.GetComponent<AudioSource>().volume = GUISettingss.volumeFX * ((new Vector2(deltax, deltay)).magnitude / 50f);
					cuestick.GetComponent<AudioSource>().Play();
					shootingline.gameObject.GetComponent<Renderer>().enabled = false;
					shootinglineEnd.gameObject.GetComponent<Renderer>().enabled = false;
					pushstick = true;
					CameraControl.cameraRotable = true;
					CameraControl.cameraZoom = true;
				}
			}
			// A mobile press starts aiming only when it lands within 2.5 units of the ball,
			// measured on a plane through the ball.
			if (Input.GetMouseButtonDown(0) && CameraControl.cameraRotable && mynumber == GUINavegation.currentplayer - 1)
			{
				touchdist = touchDistance((Vector3)Input.GetTouch(0).position, transform.position);
				if ((Input.touchCount == 1 && !spinScript.bigSpinBall.active && Ball_Spin_3Balls.allstopped && mynumber == GUINavegation.currentplayer - 1 && !GUINavegation.finished && !(touchdist >= 2.5f)) && (!GUINavegation.messagenabler) && (GUISettingss.selectionMode <= 1 || (GUISettingss.selectionMode == 2 && GUISettingss.myturn == GUINavegation.currentplayer && mynumber == GUINavegation.currentplayer - 1)))
				{
					CameraControl.cameraRotable = false;
					CameraControl.cameraZoom = false;
					Stick_Control.showme = true;
					cuestick.transform.position = transform.position;
					shootingline.gameObject.GetComponent<Renderer>().enabled = true;
					shootinglineEnd.gameObject.GetComponent<Renderer>().enabled = true;
					GUINavegation.allowswap = true;
					shootpointer = transform.position;
				}
			}
			// While a finger is down and the line is shown, the touch updates the pointer and the
			// pull vector, just as the mouse does in OnMouseDrag.
			if (Input.touchCount > 0 && shootingline.gameObject.GetComponent<Renderer>().enabled && mynumber == GUINavegation.currentplayer - 1 && (GUISettingss.selectionMode == 0 || (GUISettingss.selectionMode == 1 && !GUISettingss.computer || (GUISettingss.selectionMode == 1 && GUISettingss.computer && GUISettingss.myturn == GUINavegation.currentplayer || GUISettingss.selectionMode == 2 && GUISettingss.myturn == GUINavegation.currentplayer))))
			{
				Vector3 ballPos = Camera.main.WorldToViewportPoint(shootpointer);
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
	/// Projects a screen point onto a plane through objectPos. The plane's normal is the unit
	/// direction from the world origin to the camera. If the ray does not hit the plane, the method
	/// returns the zero vector.
	/// </summary>
	public virtual Vector3 touchPosition(Vector3 touchPos, Vector3 objectPos)
	{
		Vector3 point;
		Ray ray = Camera.main.ScreenPointToRay(touchPos);
		Vector3 cameraPos = Camera.main.gameObject.transform.position;
		Plane plane = new Plane((cameraPos / ((Camera.main.gameObject.transform.position).magnitude)), objectPos);
		float enter = 0f;
		if (plane.Raycast(ray, out enter))
		{
			point = ray.GetPoint(enter);
		}
		else
		{
			point = new Vector3();
		}
		return point;
	}

	/// <summary>
	/// World distance between the object and the projected touch point. It is used to decide
	/// whether a touch hit the ball.
	/// </summary>
	public virtual float touchDistance(Vector3 touchPos, Vector3 objectPos)
	{
		Vector3 touchPoint = touchPosition(touchPos, objectPos);
		return (objectPos - touchPoint).magnitude;
	}

	/// <summary>
	/// Computer aim. After one frame it targets whichever of balls 0 and 2 is nearer. It sweeps
	/// candidate pulls in fans of growing length, simulating each with DrawTrajectories, and picks
	/// the middle of the longest run of samples that reach both balls with the fewest contacts. It
	/// then animates the cue toward that pull over 50 frames and fires.
	/// </summary>
	public virtual IEnumerator ComputerShot()
	{
		computershot = true;
		yield return null;
		Vector3 closerpos;
		if (Vector3.Distance(worldposition[1], worldposition[0]) < Vector3.Distance(worldposition[1], worldposition[2]))
		{
			closerpos = worldposition[0];
		}
		else
		{
			closerpos = worldposition[2];
		}
		Vector3 grabpoint;
		Vector3 grabpoint1;
		Vector3 grabpoint2;
		// Pull lengths of 25, 50, …, 200 are tried in turn. Setting i to 2000 ends the sweep once
		// a usable run is found.
		for (i = 25; i < 210; i += 25)
		{
			// The pull points from the target to this ball, so the shot, which goes opposite the
			// pull, heads at the target.
			deltax = worldposition[mynumber].x - closerpos.x;
			deltay = worldposition[mynumber].z - closerpos.z;
			grabpoint = new Vector3(deltax, 0f, deltay);
			Vector3 ortho = Vector3.Cross(grabpoint, new Vector3(0f, 1f, 0f)).normalized;
			// The fan spans the direct pull ± a unit perpendicular. Its half-angle is atan(1 /
			// ball distance): 45° at distance 1, about 11° at distance 5.
			grabpoint1 = (grabpoint + ortho).normalized * i;
			grabpoint2 = (grabpoint - ortho).normalized * i;
			float[] deltasx = new float[100];
			float[] deltasy = new float[100];
			int[] ballHits = new int[100];
			for (n = 0; n < 100; n++)
			{
				// Sample 0 tests the direct pull at its raw length (the ball distance). Later
				// samples walk the fan from one side, at t = 0.00 to 0.98 in steps of 0.01.
				deltax = grabpoint.x;
				deltay = grabpoint.z;
				hitBall0 = false;
				hitBall2 = false;
				hitCount = 0;
				// Simulation force is 0.4 times the pull length.
				DrawTrajectories(transform.position, (new Vector3(-deltax, 0f, -deltay)).normalized, (new Vector2(deltax, deltay)).magnitude * 0.4f);
				if (hitBall0 && hitBall2)
				{
					deltasx[n] = deltax;
					deltasy[n] = deltay;
					ballHits[n] = hitCount;
				}
				else
				{
					// A miss gets 100 contacts, so it can never be the minimum of a successful
					// sample.
					ballHits[n] = 100;
				}
				grabpoint = Vector3.Slerp(grabpoint1, grabpoint2, n * 0.01f);
			}
			int lower = 100;
			for (n = 0; n < 100; n++)
			{
				if (ballHits[n] < lower)
				{
					lower = ballHits[n];
				}
			}
			int[] lowers = new int[100];
			for (n = 0; n < 100; n++)
			{
				if (ballHits[n] == lower && ballHits[n] < 20)
				{
					// Run lengths of consecutive minimum-contact samples. For example, if samples
					// 34 to 40 qualify, entry 40 holds 7.
					lowers[n] = (n == 0) ? 1 : lowers[n - 1] + 1;
				}
			}
			int higher = 0;
			for (n = 0; n < 100; n++)
			{
				if (lowers[n] > higher)
				{
					higher = lowers[n];
				}
			}
			int selpos = UnityEngine.Random.Range(25, 75);
			if (higher > 0)
			{
				for (n = 0; n < 100; n++)
				{
					if (lowers[n] == higher)
					{
						// Takes the middle of the last longest run: n - higher/2 with integer
						// halving. For a run of 7 ending at 40 this gives 40 - 3 = 37.
						selpos = (int)(n - Mathf.Round(higher / 2));
					}
				}
				deltax = deltasx[selpos];
				deltay = deltasy[selpos];
				i = 2000;
			}
		}
		// If no run was found, deltax and deltay keep the last sample of the length-200 fan, at t
		// = 0.98.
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
		// The aim animation slerps from 1% of the chosen pull to the full pull over 50 frames, so
		// the stick visibly draws back.
		deltax = finaldeltax * 0.01f;
		deltay = finaldeltay * 0.01f;
		grabpoint1 = new Vector3(deltax, 0f, deltay);
		grabpoint = grabpoint1;
		grabpoint2 = new Vector3(finaldeltax, 0f, finaldeltay);
		for (n = 0; n < 50; n++)
		{
			deltax = grabpoint.x;
			deltay = grabpoint.z;
			CueStickControl();
			grabpoint = Vector3.Slerp(grabpoint1, grabpoint2, (n + 2) * 0.02f); // the last step applies the computed aim
			yield return null;
		}
		// A short pause precedes the strike. It then clears spin and masse and fires exactly as a
		// desktop release does.
		yield return new WaitForSeconds(0.2f);
		spinball.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
		Ball_Spin_3Balls.Masse = false;
		if (GUINavegation.directcamera)
		{
			GUINavegation.swapcam = true;
		}
		GUINavegation.allowswap = false;
		cuestick.GetComponent<AudioSource>().volume = GUISettingss.volumeFX * ((new Vector2(deltax, deltay)).magnitude / 50f);
		cuestick.GetComponent<AudioSource>().Play();
		shootingline.gameObject.GetComponent<Renderer>().enabled = false;
		shootinglineEnd.gameObject.GetComponent<Renderer>().enabled = false;
		pushstick = true;
	}

	/// <summary>
	/// Simulates, without drawing, where ball 1 would travel. It casts three parallel rays (the
	/// centre and ±0.5 sideways) of length force1, adding 0.5 for the centre ray. It records the
	/// hits in hitBall0, hitBall2 and hitCount, and recurses after each ball or cushion contact
	/// with the force reduced by the distance travelled.
	/// </summary>
	public virtual void DrawTrajectories(Vector3 ball1pos, Vector3 dir1, float force1)
	{
		RaycastHit raycastHit = default(RaycastHit);
		RaycastHit raycastHit1 = default(RaycastHit);
		RaycastHit raycastHit2 = default(RaycastHit);
		float m;
		bool doesHit = false;
		bool doesHitC = false;
		bool doesHitT = false;
		Vector3 collsPos;
		string collsName;
		float xTemp;
		float zTemp;
		float xx;
		float xx2;
		float zz;
		float zz2;
		float d1;
		float d2;
		Vector3 dir;
		Vector3 newpos;
		float d;
		float f;
		Vector3 newdir;
		Vector3 Cdir = Vector3.Cross(dir1, new Vector3(0f, 1f, 0f)).normalized * 0.5f;
		if (force1 > 0f)
		{
			doesHit = Physics.Raycast(ball1pos, dir1, out raycastHit, force1 + 0.5f);
			doesHitC = Physics.Raycast((ball1pos) + Cdir, dir1, out raycastHit1, force1);
			doesHitT = Physics.Raycast((ball1pos) - Cdir, dir1, out raycastHit2, force1);
		}
		if (doesHit || doesHitC || doesHitT)
		{
			collsPos = new Vector3();
			collsName = string.Empty;
			// The centre ray counts only when neither side ray hits. When both side rays hit, the
			// nearer one wins.
			if (doesHit && !doesHitC && !doesHitT)
			{
				collsPos = raycastHit.transform.position;
				collsName = raycastHit.transform.name;
			}
			if (doesHitC && !doesHitT)
			{
				collsPos = raycastHit1.transform.position;
				collsName = raycastHit1.transform.name;
			}
			if (!doesHitC && doesHitT)
			{
				collsPos = raycastHit2.transform.position;
				collsName = raycastHit2.transform.name;
			}
			if (doesHitC && doesHitT)
			{
				if (raycastHit1.distance < raycastHit2.distance)
				{
					collsPos = raycastHit1.transform.position;
					collsName = raycastHit1.transform.name;
				}
				else
				{
					collsPos = raycastHit2.transform.position;
					collsName = raycastHit2.transform.name;
				}
			}
			// Ball 1 is excluded, since it is the ball being simulated.
			if (collsName.Contains("Ball") && collsName != ("Ball " + 1))
			{
				hitCount++;
				if (collsName == ("Ball " + 0))
				{
					hitBall0 = true;
				}
				if (collsName == ("Ball " + 2))
				{
					hitBall2 = true;
				}
				xTemp = collsPos.x - ball1pos.x;
				zTemp = collsPos.z - ball1pos.z;
				// A tiny x keeps the slope m finite for straight travel along z.
				if (dir1.x == 0f)
				{
					dir1.x = 1E-11f;
				}
				m = dir1.z / dir1.x;
				// Solves where the path z = m·x (relative to the start) meets a radius-1 circle
				// around the struck ball's centre: (1+m²)x² − 2(xT + zT·m)x + (xT² + zT² − 1) = 0.
				// Its two roots are the candidate contact points.
				xx = (2f * xTemp + 2f * zTemp * m + Mathf.Sqrt((2f * xTemp + 2f * zTemp * m) * (2f * xTemp + 2f * zTemp * m) - 4f * (1f + m * m) * (xTemp * xTemp + zTemp * zTemp - 1f))) / (2f + 2f * m * m);
				xx2 = (2f * xTemp + 2f * zTemp * m - Mathf.Sqrt((2f * xTemp + 2f * zTemp * m) * (2f * xTemp + 2f * zTemp * m) - 4f * (1f + m * m) * (xTemp * xTemp + zTemp * zTemp - 1f))) / (2f + 2f * m * m);
				// A real contact exists only when the discriminant is positive; otherwise the
				// branch ends and the simulation stops on this path.
				if ((2f * xTemp + 2f * zTemp * m) * (2f * xTemp + 2f * zTemp * m) > 4f * (1f + m * m) * (xTemp * xTemp + zTemp * zTemp - 1f))
				{
					zz = m * xx;
					zz2 = m * xx2;
					dir = new Vector3();
					// The contact point closer to the start is kept, using a 0.1 offset on the
					// second root in the comparison.
					if (new Vector3(xx, 0f, zz).magnitude < new Vector3(xx2 + 0.1f, 0f, zz2 + 0.1f).magnitude)
					{
						dir = new Vector3(xx, 0f, zz);
					}
					else
					{
						dir = new Vector3(xx2 + 0.1f, 0f, zz2 + 0.1f);
					}
					newpos = ball1pos + dir;
					Vector3 collPos = collsPos - newpos;
					d1 = Mathf.Atan2(dir1.x, dir1.z);
					d2 = Mathf.Atan2(collPos.x, collPos.z);
					d = d1 - d2;
					f = force1 - dir.magnitude;
					newdir = Vector3.Cross(collPos, new Vector3(0f, 1f, 0f)).normalized;
					// After contact, the moving ball continues along the perpendicular to the line
					// of centres, with force scaled by |sin d|. A head-on hit (d = 0) leaves zero
					// force, so the recursion stops.
					DrawTrajectories(newpos, (newdir * -Mathf.Sin(d)).normalized, Mathf.Abs(f * Mathf.Sin(d)));
				}
			}
			else
			{
				// Cushions Banda2 and Banda4 sit at x = -12.5 and 12.5. The hit point is placed on
				// that line along the path, and the x direction is mirrored.
				if ((collsName == "Banda2" || collsName == "Banda4"))
				{
					hitCount++;
					if (collsName == "Banda2")
					{
						collsPos.x = -12.5f;
					}
					else
					{
						collsPos.x = 12.5f;
					}
					collsPos.y = ball1pos.y;
					if (dir1.x == 0f)
					{
						dir1.x = 1E-11f;
					}
					m = dir1.z / dir1.x;
					collsPos.z = ball1pos.z + (collsPos.x - ball1pos.x) * m;
					newdir = new Vector3(-dir1.x, 0f, dir1.z);
					f = force1 - Vector3.Distance(collsPos, ball1pos);
					DrawTrajectories(collsPos, newdir, f);
				}
				// Cushions Banda1 and Banda3 sit at z = -6 and 6, handled the same way with z
				// mirrored. Each recursion subtracts the distance travelled, so the chain ends
				// once force1 reaches 0.
				if ((collsName == "Banda1" || collsName == "Banda3"))
				{
					hitCount++;
					if (collsName == "Banda1")
					{
						collsPos.z = -6f;
					}
					else
					{
						collsPos.z = 6f;
					}
					collsPos.y = ball1pos.y;
					if (dir1.z == 0f)
					{
						dir1.z = 1E-11f;
					}
					m = dir1.x / dir1.z;
					collsPos.x = ball1pos.x + (collsPos.z - ball1pos.z) * m;
					newdir = new Vector3(dir1.x, 0f, -dir1.z);
					f = force1 - Vector3.Distance(collsPos, ball1pos);
					DrawTrajectories(collsPos, newdir, f);
				}
			}
		}
	}

	/// <summary>
	/// Draws the aim preview for ball 0 with traj.DrawTsRay. It sphere-casts a 0.5-radius ball
	/// along the shot and finds the nearest hit that is neither Ball 0 nor "Losa". For a ball hit
	/// it draws the paths of both balls; for a cushion it draws the segment and recurses. It runs
	/// only while all balls are stopped.
	/// </summary>
	public virtual void GameTrajectories(Vector3 ball1pos, Vector3 dir1, float force1)
	{
		float single;
		Vector3 collsPos;
		Vector3 newpos;
		Vector3 newdir;
		string collsName;
		float distance;
		float d1;
		float d2;
		float d;
		single = 0f;
		if (force1 > 0f && Ball_Spin_3Balls.allstopped)
		{
			RaycastHit[] objArray = null;
			objArray = Physics.SphereCastAll(ball1pos, 0.5f, dir1, force1 + 0.5f);
			if (objArray.Length > 0)
			{
				collsPos = new Vector3();
				newpos = new Vector3();
				newdir = new Vector3();
				collsName = string.Empty;
				distance = 1000f;
				for (n = 0; n < objArray.Length; n++)
				{
					if (!((objArray[n].distance >= distance) || (objArray[n].transform.name == ("Ball " + 0) || objArray[n].transform.name == "Losa")))
					{
						collsPos = objArray[n].transform.position;
						collsName = objArray[n].transform.name;
						// Reflecting the struck ball's centre through the contact point gives the
						// moving ball's centre at contact: 2·point − collsPos.
						newpos = collsPos - (2f * (collsPos - objArray[n].point));
						distance = objArray[n].distance;
					}
				}
				// A distance still at 1000 means no qualifying hit, so the full-length path is
				// drawn in green.
				if (distance == 1000f)
				{
					traj.DrawTsRay(ball1pos, dir1 * force1, Color.green);
				}
				if ((collsName.Contains("Ball")) && collsName != ("Ball " + 0))
				{
					hitCount++;
					newdir = collsPos - newpos;
					d1 = Mathf.Atan2(dir1.x, dir1.z);
					d2 = Mathf.Atan2(newdir.x, newdir.z);
					d = d1 - d2;
					single = force1 - (newpos - ball1pos).magnitude;
					// White rays show the struck ball going along the line of centres with
					// force·cos d and the cue ball going along the perpendicular with force·−sin
					// d. The red ray is the approach to contact.
					traj.DrawTsRay(collsPos, newdir * single * Mathf.Cos(d), Color.white);
					Vector3 perp = Vector3.Cross(newdir, new Vector3(0f, 1f, 0f)).normalized;
					traj.DrawTsRay(newpos, perp * single * -Mathf.Sin(d), Color.white);
					traj.DrawTsRay(ball1pos, newpos - ball1pos, Color.red);
				}
				else
				{
					if ((collsName == "Banda2" || collsName == "Banda4"))
					{
						hitCount++;
						if (collsName == "Banda2")
						{
							// The targets 12.49 and 5.99 sit just inside the cushion planes used
							// elsewhere, so the next sphere cast starts inside the table.
							collsPos.x = -12.49f;
						}
						else
						{
							collsPos.x = 12.49f;
						}
						collsPos.y = ball1pos.y;
						if (dir1.x == 0f)
						{
							dir1.x = 1E-11f;
						}
						single = dir1.z / dir1.x;
						collsPos.z = ball1pos.z + (collsPos.x - ball1pos.x) * single;
						newdir = new Vector3(-dir1.x, 0f, dir1.z);
						single = force1 - Vector3.Distance(collsPos, ball1pos);
						traj.DrawTsRay(ball1pos, collsPos - ball1pos, Color.red);
						// The remaining force is the incoming force minus the length of the
						// segment just drawn. The recursion stops once it is 0 or below.
						GameTrajectories(collsPos, newdir, single);
					}
					if ((collsName == "Banda1" || collsName == "Banda3"))
					{
						hitCount++;
						if (collsName == "Banda1")
						{
							collsPos.z = -5.99f;
						}
						else
						{
							collsPos.z = 5.99f;
						}
						collsPos.y = ball1pos.y;
						if (dir1.z == 0f)
						{
							dir1.z = 1E-11f;
						}
						single = dir1.x / dir1.z;
						collsPos.x = ball1pos.x + (collsPos.z - ball1pos.z) * single;
						newdir = new Vector3(dir1.x, 0f, -dir1.z);
						single = force1 - Vector3.Distance(collsPos, ball1pos);
						traj.DrawTsRay(ball1pos, collsPos - ball1pos, Color.red);
						GameTrajectories(collsPos, newdir, single);
					}
				}
			}
			else
			{
				traj.DrawTsRay(ball1pos, dir1 * force1, Color.green);
			}
		}
	}

	public virtual void Main()
	{
	}
}
