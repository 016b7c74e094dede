/*
 * Controls one ball of a nine-ball pool table. Every ball carries this script, and `mynumber`
 * indexes the static arrays (`pocketed`, `ballmotion`, `worldposition`, `ballposition`) that all
 * balls share. Ball 0 is the cue ball: mouse or touch input sets the drag vector
 * `deltax`/`deltay`, `CueStickControl` turns that into the stick pose and power line, and on
 * release `Update` animates the stick before setting velocity and spin. `LateUpdate` on each ball
 * detects pocketing, and on the cue ball it applies the turn, foul and win rules once all balls
 * stop, mirroring them to peers through NetworkView RPCs in `selectionMode` 2. For the computer
 * player, `ComputerShot` searches aims with the ray predictor `DrawTrajectories`, `RelocateBall`
 * places a ball in hand, and `GameTrajectories` draws the human aiming preview.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using Boo.Lang;

[System.Serializable]
public class Ball_Control_9Ball : MonoBehaviour
{
	 /// <summary>
	 /// Shared by all balls and indexed by ball number (0 to 9). A slot turns true on the first
	 /// frame that ball drops below y 4, and the respot methods clear it again.
	 /// </summary>
	 public static bool[] pocketed = new bool[10];
	 /// <summary>
	 /// Per-ball motion measure written by each ball in `LateUpdate`. Start allocates a fresh
	 /// array.
	 /// </summary>
	 public static float[] ballmotion;
	 /// <summary>
	 /// Read as viewport fractions and multiplied by the screen size to fill `ballx` and `bally`.
	 /// </summary>
	 public static Vector3[] ballposition;
	 /// <summary>
	 /// True from the moment `ComputerShot` commits a shot until the cue ball's end-of-shot block
	 /// in `LateUpdate` clears it. `Update` starts no new computer shot while it is set.
	 /// </summary>
	 public static bool computershot;
	 /// <summary>
	 /// Recursion counter for `DrawTrajectories`. It is reset before each prediction, and calls
	 /// beyond the fiftieth return at once, which bounds the branching recursion.
	 /// </summary>
	 public static int drawcalls;
	 /// <summary>
	 /// The cue ball's copy of `Ball_Spin_9Ball.allstopped` from the previous frame. The
	 /// end-of-shot rules fire only on the frame where `allstopped` is true and this is false, so
	 /// they run once per shot. Start sets it true so that nothing fires before balls have moved.
	 /// </summary>
	 public static bool prevmotion;
	 /// <summary>
	 /// Each ball writes its position here every `Update`. The computer aiming and `RelocateBall`
	 /// read the slot of the lowest ball.
	 /// </summary>
	 public static Vector3[] worldposition;
	 /// <summary>
	 /// Set by a right-click on a ball in practice mode. While it is set the collider is a trigger
	 /// and `Update` moves the ball with the mouse.
	 /// </summary>
	 public bool ballGrabbed;
	 public float ballx;
	 public float bally;
	 public GameObject Ball9;
	 public GameObject cuestick;
	 public float currentcueangle;
	 public float deltax;
	 public float deltay;
	 /// <summary>
	 /// Rack position recorded in `Start` on a restart. `rerack` and `Respotwhite` return the ball
	 /// here.
	 /// </summary>
	 public Vector3 initpos;
	 /// <summary>
	 /// True at the start of a rack. While set, a ball in hand is held at x &lt;= -7, and the
	 /// computer's break shoots along +x.
	 /// </summary>
	 public bool kitchenstart;
	 public Vector3 lastposition;
	 public Quaternion lastrotation;
	 /// <summary>
	 /// Index into every shared array. The code treats 0 as the cue ball for aiming, shot physics
	 /// and fouls.
	 /// </summary>
	 public int mynumber;
	 public Material[] nonreflective;
	 public string[] phrases;
	 /// <summary>
	 /// Set when a shot is released. `Update` then advances the stick each frame and applies the
	 /// shot once the stick's local x drops below 0.
	 /// </summary>
	 public bool pushstick;
	 public GameObject shootingline;
	 public GameObject shootinglineEnd;
	 public GameObject spinball;
	 public GameObject stick;
	 /// <summary>
	 /// Stick speed during the push. It grows by 0.2 per frame, so the stick accelerates toward the
	 /// ball.
	 /// </summary>
	 public float stickvel;
	 /// <summary>
	 /// Spin scale for the current shot: drag length / 100. For example, 210 gives 2.1.
	 /// </summary>
	 private float angvelmult;
	 /// <summary>
	 /// Holds "name#speed" of the most recent ball-to-ball impact with relative speed above 0.66.
	 /// `CollisionInfo` reads and clears it.
	 /// </summary>
	 private string collisioninfo;
	 private Collider[] colls;
	 /// <summary>
	 /// Prevents `Update` from starting a second `ComputerShot` coroutine while one is running.
	 /// </summary>
	 private bool computingshot;
	 /// <summary>
	 /// Cushion count along the current predicted path, incremented by `DrawTrajectories`.
	 /// </summary>
	 private int CushionsHit;
	 private float firstDeltax;
	 private float firstDeltay;
	 /// <summary>
	 /// Number of the first object ball that a predicted cue path reaches. 0 means none yet, and 10
	 /// marks a predicted cue-ball entry into a Detector.
	 /// </summary>
	 private int firstHit;
	 /// <summary>
	 /// `DrawTrajectories` sums here the numbers of balls predicted to reach a Detector after a
	 /// legal first hit. `GameTrajectories` counts each contact here.
	 /// </summary>
	 private int hitCount;
	 /// <summary>
	 /// A field rather than a local, and used as the loop counter by `LateUpdate` and
	 /// `RemotePocketed`.
	 /// </summary>
	 private int i;
	 private bool incenter;
	 private UnityScript.Lang.Array lastDeltas;
	 private int n;
	 public bool paused;
	 private Vector3 p;
	 private Vector3 ballPos;
	 private bool relocating;
	 /// <summary>
	 /// When true, `DrawTrajectories` stops at the first ball contact. The coarse angle scan only
	 /// needs `firstHit` and `CushionsHit`.
	 /// </summary>
	 private bool scanmode;
	 private float selpos;
	 /// <summary>
	 /// World point under the pointer, kept at table height 4.46013. The drag vector is measured
	 /// from the ball to this point.
	 /// </summary>
	 private Vector3 shootpointer;
	 private Ball_Spin_9Ball spinScript;
	 /// <summary>
	 /// The spin angles, in degrees mapped to -180..180, that `Update` reads from the spinball's
	 /// local rotation at the moment a shot fires.
	 /// </summary>
	 private float tempanglex;
	 private float tempanglexy;
	 private float tempangley;
	 private float tempanglez;
	 private float templine;
	 public Quaternion temprotation;
	 private float touchdist;
	 private TrajectoriesControl traj;
	 private GameObject trajectories;
	 /// <summary>
	 /// Speed factor applied to the drag vector. It shrinks as more spin is dialled in, see
	 /// `Update`.
	 /// </summary>
	 private float velmult;
	
	public Ball_Control_9Ball()
	{
		lastDeltas = new UnityScript.Lang.Array();
		collisioninfo = string.Empty;
	}
	
	/// <summary>
	/// Read-once accessor. It returns the pending collision text and empties it, so a second call
	/// before a new impact returns an empty string.
	/// </summary>
	public virtual string CollisionInfo()
	{
		string s = collisioninfo;
		collisioninfo = string.Empty;
		return s;
	}
	
	/// <summary>
	/// Positions the cue stick and power line from `deltax`/`deltay`. The callers are mouse drag,
	/// touch drag and the `ComputerShot` aiming animation.
	/// </summary>
	public virtual void CueStickControl()
	{
		CameraControl.cameraZoom = false;
		// Caps the drag vector at length 210 and keeps its direction. For example, (300, 400) has
		// length 500, realmag becomes 2.381, and the vector becomes (126, 168) with length 210.
		if ( new Vector2(deltax, deltay).magnitude > 210 )
		{
			float realmag = new Vector2(deltax, deltay).magnitude / 210;
			deltax = deltax / realmag;
			deltay = deltay / realmag;
		}
		// The stick's yaw is the drag angle measured from +z, minus 90 degrees.
		float cangle = Mathf.Atan2(deltax, deltay) * Mathf.Rad2Deg;
		float tangle = cangle - 90;
		Vector3 ttrans = cuestick.transform.eulerAngles;
		ttrans.y = tangle;
		cuestick.transform.eulerAngles = ttrans;
		currentcueangle = cuestick.transform.eulerAngles.y;
		// Power equals the drag length, at most 210. The stick sits back force/50 (up to 4.2) and
		// the line is scaled to force/10 (up to 21). The end marker's local x is set to minus the
		// line's x scale.
		float force1 = new Vector2(deltax, deltay).magnitude;
		float localscale_x = force1 / 50;
		Vector3 treal = stick.transform.localPosition;
		treal.x = localscale_x;
		stick.transform.localPosition = treal;
		float tscale = force1 / 10;
		Vector3 j = shootingline.transform.localScale;
		j.x = tscale;
		shootingline.transform.localScale = j;
		float templine2_x = -shootingline.transform.localScale.x;
		Vector3 ttranso = shootinglineEnd.transform.localPosition;
		ttranso.x = templine2_x;
		shootinglineEnd.transform.localPosition = ttranso;
		MeshRenderer myrend = (MeshRenderer) shootingline.GetComponent("MeshRenderer");
		// Red rises and green falls with power. Zero power is pure green with red 0, and full
		// power (210) is red 1 with green 0. Alpha stays at 0.3.
		Color cfinal = new Color(force1 / 210, 1 - (force1 / 210), 0.1f, 0.3f);
		myrend.material.color = cfinal;
		myrend = (MeshRenderer) shootinglineEnd.GetComponent("MeshRenderer");
		myrend.material.color = cfinal;
		// In online mode, only the peer whose turn it is broadcasts the colour, so the other
		// players' lines match.
		if ( ( GUISettingss.selectionMode == 2 ) && ( GUIQuabetix.loggedin ) && GUISettingss.myturn == GUINavegation.currentplayer )
		{
			GetComponent<NetworkView>().RPC("RemoteColor", RPCMode.Others, cfinal.r, cfinal.g, cfinal.b, cfinal.a);
		}
		// The preview is drawn only for player 1 in modes 0 and 1 with trajectories enabled, and
		// in mode 1 only against the computer. The ball travels opposite the drag, so the
		// direction is negated, and the preview length is half the power.
		if ( ( ( GUISettingss.selectionMode <= 1 ) && ( GUISettingss.trajectories ) ) && ( GUINavegation.currentplayer == 1 ) )
		{
			if ( ( GUISettingss.selectionMode == 1 ) && !GUISettingss.computer )
			{
				return;
			}
			GameTrajectories(transform.position, new Vector3(-deltax, 0, -deltay).normalized, force1 * 0.5f);
		}
	}
	
	/// <summary>
	/// Keeps physics from lifting a ball above the table height 4.46013 that the aiming and
	/// dragging code assumes.
	/// </summary>
	public virtual void FixedUpdate()
	{
		if ( transform.position.y > 4.460135f )
		{
			float d = 4.46013f;
			Vector3 temp = transform.position;
			temp.y = d;
			transform.position = temp;
		}
	}
	
	/// <summary>
	/// Desktop aiming while the stick is visible. It is ignored in direct-camera view and during
	/// the computer's turn in mode 1, and online it only works on your own turn.
	/// </summary>
	public virtual void OnMouseDrag()
	{
		if ( ! PlayIntroSound.isMobile )
		{
			if ( GUINavegation.directcamera )
			{
				return;
			}
			if ( stick.GetComponent<Renderer>().enabled == true )
			{
				if ( ( GUISettingss.selectionMode <= 1 ) || ( ( GUISettingss.selectionMode == 2 ) && GUISettingss.myturn == GUINavegation.currentplayer ) )
				{
					if ( ( GUISettingss.selectionMode == 1 ) && ( GUISettingss.computer && ( GUINavegation.currentplayer == 2 ) ) )
					{
						return;
					}
					// The viewport z of `shootpointer` is its distance from the camera. Passing it
					// as the depth to `ScreenToWorldPoint` puts the pointer at that depth.
					Vector3 _screenpos = Camera.main.WorldToViewportPoint(shootpointer);
					Vector3 _worldpos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, _screenpos.z));
					shootpointer.x = _worldpos.x;
					shootpointer.y = 4.46013f;
					shootpointer.z = _worldpos.z;
					// The world offset is scaled by 20. A pointer 3 units from the ball gives 60,
					// so 10.5 units reaches the 210 cap applied in `CueStickControl`.
					deltax = ( shootpointer.x - transform.position.x ) * 20;
					deltay = ( shootpointer.z - transform.position.z ) * 20;
					CueStickControl();
				}
			}
		}
	}
	
	/// <summary>
	/// On desktop, releasing the button while the stick is visible fires the shot. The actual push
	/// happens in `Update` through `pushstick`.
	/// </summary>
	public virtual void OnMouseUp()
	{
		if ( ! PlayIntroSound.isMobile )
		{
			if ( stick.GetComponent<Renderer>().enabled == true )
			{
				if ( ( GUISettingss.selectionMode == 1 ) && GUISettingss.computer && ( GUINavegation.currentplayer == 2 ) )
				{
					return;
				}
				if ( GUINavegation.directcamera )
				{
					GUINavegation.swapcam = true;
				}
				GUINavegation.allowswap = false;
				// Stick sound volume is `volumeFX` times drag/50. A drag of 50 plays at `volumeFX`
				// and weaker shots play quieter.
				cuestick.GetComponent<AudioSource>().volume = GUISettingss.volumeFX * ( (new Vector2(deltax, deltay).magnitude) / 50 );
				cuestick.GetComponent<AudioSource>().Play();
				shootingline.gameObject.GetComponent<Renderer>().enabled = false;
				shootinglineEnd.gameObject.GetComponent<Renderer>().enabled = false;
				pushstick = true;
			}
		}
		else if ( CameraControl.whitegrabbed && ( mynumber == 0 ) )
		{
			transform.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
			transform.GetComponent<Rigidbody>().angularVelocity = new Vector3(0, 0, 0);
			CameraControl.whitegrabbed = false;
		}
		CameraControl.cameraRotable = true;
		CameraControl.cameraZoom = true;
	}
	
	/// <summary>
	/// Prefixes the pending collision text with this ball's number. For example, ball 3 hitting
	/// "Ball 5" at speed 1.2 yields "3*Ball 5#1.2". With nothing pending it returns an empty
	/// string.
	/// </summary>
	public virtual string OnRecord()
	{
		string _msg = CollisionInfo();
		return _msg == string.Empty ? _msg : RuntimeServices.Stringify(mynumber) + "*" + _msg;
	}
	
	/// <summary>
	/// Coroutine that posts a form built from `GUIQuabetix` session fields plus `msg` to
	/// `servername + "aroom.php"`. It yields until the request ends and prints any error.
	/// </summary>
	public virtual System.Collections.IEnumerator SendMsg(string msg)
	{
		WWWForm form = new WWWForm();
		form.AddField("ajx_user", GUIQuabetix.userid);
		form.AddField("ajx_name", RuntimeServices.Stringify(GUIQuabetix.status) + GUIQuabetix.username);
		form.AddField("ajx_last", GUIQuabetix.lastID);
		form.AddField("ajx_zone", 0);
		form.AddField("rnd", 36843314);
		form.AddField("ajx_line", msg);
		form.AddField("ajx_lbiu", "000");
		form.AddField("ajx_lclr", 0);
		WWW hs_send = new WWW(GUIQuabetix.servername + "aroom.php", form);
		yield return hs_send;
		if ( ! string.IsNullOrEmpty(hs_send.error) )
		{
			print("SendMsg Error: " + hs_send.error);
		}
	}
	
	/// <summary>
	/// Hands the text to `AudioPhrases.toSpeak`, which is read outside this script.
	/// </summary>
	public virtual void SpeakString(string s)
	{
		AudioPhrases.toSpeak = s;
	}
	
	/// <summary>
	/// Peer-side turn switch. Unlike `changeplayer`, it does not touch turn counters, because the
	/// sender transmits them separately through `RemoteScore`.
	/// </summary>
	[RPC]
	public virtual void ChangeRemotePlayer(string initphrase, NetworkMessageInfo info)
	{
		if ( GUINavegation.currentplayer == 1 )
		{
			GUINavegation.currentplayer = 2;
			SpeakString(RuntimeServices.Stringify(initphrase) + "Your turn Player 2");
		}
		else
		{
			GUINavegation.currentplayer = 1;
			SpeakString(RuntimeServices.Stringify(initphrase) + "Your turn Player 1");
		}
		NetworkLevelLoad.changeOwner = true;
	}
	
	/// <summary>
	/// Mirrors a collision sound on other peers. The volume is `volumeFX` × `volumen`, then
	/// squared: with `volumeFX` 1 and `volumen` 0.6 it plays at 0.36.
	/// </summary>
	[RPC]
	public virtual void PlayHit(float volumen)
	{
		GetComponent<AudioSource>().volume = GUISettingss.volumeFX * volumen;
		GetComponent<AudioSource>().volume = GetComponent<AudioSource>().volume * GetComponent<AudioSource>().volume;
		GetComponent<AudioSource>().Play();
	}
	
	[RPC]
	public virtual void RemoteColor(float rr, float gg, float bb, float aa)
	{
		Color c = new Color(rr, gg, bb, aa);
		MeshRenderer myrend = (MeshRenderer) shootingline.GetComponent("MeshRenderer");
		myrend.material.color = c;
		myrend = (MeshRenderer) shootinglineEnd.GetComponent("MeshRenderer");
		myrend.material.color = c;
	}
	
	[RPC]
	public virtual void RemoteFinishGame(string winner)
	{
		GUINavegation.winner = winner;
		if ( GUINavegation.winner == GUISettingss.player1 )
		{
			SpeakString("Player1 is the winner");
		}
		else
		{
			SpeakString("Player2 is the winner");
		}
		GUINavegation.finished = true;
	}
	
	/// <summary>
	/// `Random.Range` with int arguments returns 0 to 15, one index for each of the sixteen phrases
	/// set in `Start`.
	/// </summary>
	[RPC]
	public virtual void RemotePhrase()
	{
		SpeakString(phrases[UnityBuiltins.parseInt(Mathf.Round(UnityEngine.Random.Range(0, 16)))]);
	}
	
	/// <summary>
	/// Overwrites all six counters with the sender's values, so every peer shows the shooter's
	/// totals.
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
	/// Ends the current player's turn. It counts the turn for the player who just shot, hands play
	/// to the other player and announces them, prefixed by `initphrase`.
	/// </summary>
	public virtual void changeplayer(object initphrase)
	{
		if ( GUINavegation.currentplayer == 1 )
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
	}
	
	/// <summary>
	/// Runs after all `Update` calls. Every ball does its pocket and motion bookkeeping, and the
	/// cue ball alone resolves the end of each shot.
	/// </summary>
	public virtual void LateUpdate()
	{
		if ( ! GUINavegation.isreplaying && ! GUINavegation.isplaybackonline )
		{
			// Snapshots this ball's pose for the saved-state path that `Start` takes when
			// `gamestate` is not "RESTART".
			if ( GUINavegation.savepositions )
			{
				GUINavegation.savingcount++;
				GUINavegation.savedposition[mynumber] = transform.position;
				GUINavegation.savedrotation[mynumber] = transform.rotation;
			}
			// A grabbed ball that drops below y 4 is released and solid again.
			if ( ( transform.position.y < 4 ) && (ballGrabbed) )
			{
				ballGrabbed = false;
				CameraControl.cameraGrabbed = false;
				GetComponent<Collider>().isTrigger = false;
			}
			// A ball that falls below -3 is recovered. Unpocketed balls go back to their rack
			// spot, and pocketed ones are parked at (0, 3.5, -7.45).
			if ( transform.position.y < -3 )
			{
				if ( !pocketed[mynumber] )
				{
					transform.position = GUINavegation.initposition[mynumber];
				}
				else
				{
					transform.position = new Vector3(0, 3.5f, -7.45f);
				}
				transform.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
				transform.GetComponent<Rigidbody>().angularVelocity = new Vector3(0, 0, 0);
			}
			// Motion measure = (speed + angular speed) × 0.666. For example, speed 1.2 and spin
			// 0.3 give 0.999, which is below 1. A ball still on the table (y > 4.3) is then
			// stopped outright, which ends slow creeping.
			ballmotion[mynumber] = ( transform.GetComponent<Rigidbody>().velocity.magnitude + transform.GetComponent<Rigidbody>().angularVelocity.magnitude ) * 0.666f;
			if ( (transform.position.y > 4.3f) && (ballmotion[mynumber] < 1) )
			{
				transform.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
				transform.GetComponent<Rigidbody>().angularVelocity = new Vector3(0, 0, 0);
			}
		}
		if ( GUINavegation.isplaybackonline )
		{
			// During online playback, every slot reads as moving (10).
			ballmotion[mynumber] = 10;
		}
		if ( ! GUINavegation.isreplaying )
		{
			// Offline modes apply the rules on this machine. Online, only the shooter's peer
			// applies them, and only while a shot is in progress. The other peers receive the
			// results by RPC.
			if ( GUISettingss.selectionMode < 2 || 
				( GUISettingss.selectionMode == 2 && 
				 GUISettingss.myturn == GUINavegation.currentplayer && 
				 GUINavegation.shotstarted ) )
			{
				// Pocket detection runs once per ball: the first frame the ball is below y 4, not
				// grabbed and not yet marked.
				if ( ( transform.position.y < 4f ) && ( ! ballGrabbed ) && ( ! pocketed[mynumber] ) )
				{
					pocketed[mynumber] = true;
					if ( GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin )
					{
						GetComponent<NetworkView>().RPC("RemotePocketed", RPCMode.Others, mynumber);
					}
					// Scans down from 9 to 1, so the last write is the smallest unpocketed number.
					// For example, with 1 and 2 pocketed, `lowestball` becomes 3. If 1 to 9 are
					// all pocketed it keeps its old value.
					for ( i = 9; i > 0; i--)
					{
						if ( ! pocketed[i] )
						{
							Ball_Spin_9Ball.lowestball = i;
						}
					}
					// Points are scored only on a legal shot, meaning the first contact was the
					// lowest ball. Each ball is worth its own number, and `tempscore` keeps this
					// shot's total so a scratch can take it back.
					if ( GUINavegation.validshot == true && ( mynumber > 0 ) )
					{
						if ( GUINavegation.currentplayer == 1 )
						{
							GUINavegation.score1 += mynumber;
							GUINavegation.tempscore += mynumber;
						}
						else
						{
							GUINavegation.score2 += mynumber;
							GUINavegation.tempscore += mynumber;
						}
						SpeakString(phrases[UnityBuiltins.parseInt(Mathf.Round(UnityEngine.Random.Range(0, 16)))]);
						if ( GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin)
						{
							GetComponent<NetworkView>().RPC("RemotePhrase", RPCMode.Others);
							GetComponent<NetworkView>().RPC("RemoteScore", RPCMode.Others, GUINavegation.turns1,
						GUINavegation.turns2, GUINavegation.score1, GUINavegation.score2, GUINavegation.rounds1,
						GUINavegation.rounds2);
						}
					}
					// Any object ball pocketed lets the shooter continue, see the switch test
					// below.
					if ( mynumber > 0 )
					{
						GUINavegation.ballpocketed = true;
					}
				}
				// End of shot: fires on the cue ball's object once, on the frame all balls come to
				// rest.
				if ( ( mynumber == 0 ) && ( GUINavegation.shotstarted ) && ( Ball_Spin_9Ball.allstopped ) && ( ! prevmotion ) )
				{
					Ball_Control_9Ball.computershot = false;
					GUINavegation.shotstarted = false;
					if ( GUISettingss.selectionMode == 0 )
					{
						GUINavegation.turns1++;
					}
					if ( GUINavegation.shotcount > 5 )
					{
						GUINavegation.checklicense = true;
					}
					// Scratch: the cue ball becomes a ball in hand and is respotted. Online, the
					// shooter does not take it in hand; instead `RemoteWhiteGrab` gives it to the
					// peers. In practice mode the flag is cleared here, so the mode-1/2 scratch
					// penalty below never runs there.
					if ( pocketed[0] )
					{
						kitchenstart = false;
						CameraControl.whitegrabbed = true;
						if ( GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin )
						{
							CameraControl.whitegrabbed = false;
							GetComponent<NetworkView>().RPC("RemoteWhiteGrab", RPCMode.Others);
						}
						if ( GUISettingss.selectionMode == 0 )
						{
							pocketed[0] = false;
							SpeakString("Fault. Relocate the ball");
						}
						StartCoroutine_Auto(Respotwhite());
						if ( GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin )
						{
							GetComponent<NetworkView>().RPC("RemoteRespotwhite", RPCMode.Others);
						}
					}
					if ( GUISettingss.selectionMode >= 1 )
					{
						// Foul by missing the lowest ball first without scratching. The opponent
						// gets ball in hand and the turn.
						if ( ( ! GUINavegation.validshot ) && ( ! pocketed[0] ) )
						{
							kitchenstart = false;
							CameraControl.whitegrabbed = true;
							if ( ( GUISettingss.selectionMode == 2 ) && ( GUIQuabetix.loggedin ) )
							{
								CameraControl.whitegrabbed = false;
								GetComponent<NetworkView>().RPC("RemoteWhiteGrab", RPCMode.Others);
							}
							changeplayer("Fault. Relocate the ball. ");
							if ( (GUISettingss.selectionMode == 2) && (GUIQuabetix.loggedin) )
							{
								GetComponent<NetworkView>().RPC("RemoteScore", RPCMode.Others, GUINavegation.turns1,
					GUINavegation.turns2, GUINavegation.score1, GUINavegation.score2, GUINavegation.rounds1,
					GUINavegation.rounds2);
								GetComponent<NetworkView>().RPC("ChangeRemotePlayer", RPCMode.Others, "Fault. Relocate the ball. ");
							}
						}
						// A legal shot that pocketed nothing passes the turn with no foul
						// announcement.
						if ( ( GUINavegation.validshot ) && ( ! GUINavegation.ballpocketed ) && ( ! pocketed[0] ) )
						{
							changeplayer(string.Empty);
							if ( GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin )
							{
								GetComponent<NetworkView>().RPC("RemoteScore", RPCMode.Others, GUINavegation.turns1,
					GUINavegation.turns2, GUINavegation.score1, GUINavegation.score2, GUINavegation.rounds1,
					GUINavegation.rounds2);
								GetComponent<NetworkView>().RPC("ChangeRemotePlayer", RPCMode.Others, string.Empty);
							}
						}
						// Scratch penalty: the shooter loses this shot's points. For example,
						// pocketing 3 and 5 then scratching removes 8. `validshot` is cleared
						// before the nine-ball tests, so a nine sunk on a scratch is respotted
						// rather than winning.
						if ( pocketed[0] )
						{
							pocketed[0] = false;
							GUINavegation.validshot = false;
							if ( GUINavegation.currentplayer == 1 )
							{
								GUINavegation.score1 -= GUINavegation.tempscore;
							}
							else
							{
								GUINavegation.score2 -= GUINavegation.tempscore;
							}
							changeplayer("Fault. Relocate the ball. ");
							if ( GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin )
							{
								GetComponent<NetworkView>().RPC("RemoteScore", RPCMode.Others, GUINavegation.turns1,
					GUINavegation.turns2, GUINavegation.score1, GUINavegation.score2, GUINavegation.rounds1,
					GUINavegation.rounds2);
								GetComponent<NetworkView>().RPC("ChangeRemotePlayer", RPCMode.Others, "Fault. Relocate the ball. ");
							}
						}
						// A nine pocketed on an illegal shot goes back on its spot, locally and on
						// the peers.
						if ( ( ! GUINavegation.validshot ) && pocketed[9] )
						{
							ReposNineBall();
							if ( GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin )
							{
								GetComponent<NetworkView>().RPC("RemoteReposNineBall", RPCMode.Others);
							}
						}
						// Pocketing the nine sets `ballpocketed`, so the turn-switch branch above
						// did not run and `currentplayer` is still the shooter who wins.
						if ( ( GUINavegation.validshot ) && pocketed[9] )
						{
							if ( GUINavegation.currentplayer == 1 )
							{
								GUINavegation.winner = GUISettingss.player1;
							}
							else
							{
								GUINavegation.winner = GUISettingss.player2;
							}
							if ( GUINavegation.winner == GUISettingss.player1 )
							{
								SpeakString("Player1 is the winner");
							}
							else
							{
								SpeakString("Player2 is the winner");
							}
							GUINavegation.finished = true;
							if ( GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin )
							{
								GetComponent<NetworkView>().RPC("RemoteFinishGame", RPCMode.Others, GUINavegation.winner);
							}
						}
					}
				}
				if ( mynumber == 0 )
				{
					// Updated after the rule block, so the end-of-shot test compares against the
					// previous frame.
					prevmotion = Ball_Spin_9Ball.allstopped;
				}
			}
		}
	}
	
	/// <summary>
	/// Handles contacts with objects whose name contains "Ball" and, separately, with objects whose
	/// name contains "Banda". Ball contacts are skipped during replay and playback.
	/// </summary>
	public virtual void OnCollisionEnter(Collision collision)
	{
		if ( collision.gameObject.name.IndexOf("Ball") > -1 && ! GUINavegation.isreplaying && ! GUINavegation.isplaybackonline )
		{
			if ( collision.relativeVelocity.magnitude > 0.66f )
			{
				collisioninfo = collision.gameObject.name + "#" + collision.relativeVelocity.magnitude.ToString();
			}
			if ( !pocketed[mynumber] )
			{
				// Impact volume is 0.5 + speed/75, multiplied by `volumeFX` and then squared.
				// Speed 15 gives 0.7, which plays at 0.49 with `volumeFX` 1. Pocketed balls stay
				// silent.
				float volumen = 0.5f + ( collision.relativeVelocity.magnitude / 75 );
				GetComponent<AudioSource>().volume = GUISettingss.volumeFX * volumen;
				GetComponent<AudioSource>().volume = GetComponent<AudioSource>().volume * GetComponent<AudioSource>().volume;
				GetComponent<AudioSource>().Play();
				if ( GUISettingss.selectionMode == 2 )
				{
					GetComponent<NetworkView>().RPC("PlayHit", RPCMode.Others, volumen);
				}
			}
			if ( mynumber == 0 )
			{
				GUINavegation.hits++;
			}
			// A shot is legal when the cue ball's first contact is the lowest ball. `Substring(5)`
			// drops the five-character "Ball " prefix, so "Ball 3" parses to 3.
			if ( ( mynumber == 0 ) && ( GUINavegation.hits == 1 ) && ( UnityBuiltins.parseInt(collision.gameObject.name.Substring(5)) == Ball_Spin_9Ball.lowestball ) )
			{
				GUINavegation.validshot = true;
			}
		}
		// Touching a Banda object ends any right-click grab and makes the collider solid again.
		if ( collision.gameObject.name.IndexOf("Banda") > -1 )
		{
			CameraControl.cameraGrabbed = false;
			ballGrabbed = false;
			transform.GetComponent<Collider>().isTrigger = false;
		}
	}
	
	/// <summary>
	/// A click while holding a ball in hand drops the cue ball. Otherwise, when all balls are at
	/// rest, a click starts aiming under the same turn rules as `OnMouseDrag`.
	/// </summary>
	public virtual void OnMouseDown()
	{
		if ( CameraControl.whitegrabbed && ( mynumber == 0 ) )
		{
			transform.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
			transform.GetComponent<Rigidbody>().angularVelocity = new Vector3(0, 0, 0);
			CameraControl.whitegrabbed = false;
		}
		else if ( ( Ball_Spin_9Ball.allstopped && ( mynumber == 0 ) ) && ! GUINavegation.messagenabler )
		{
			if ( ( ( GUISettingss.selectionMode <= 1 ) || ( ( GUISettingss.selectionMode == 2 ) && GUISettingss.myturn == GUINavegation.currentplayer ) ) )
			{
				if ( ( GUISettingss.selectionMode == 1 ) && ( GUISettingss.computer && ( GUINavegation.currentplayer == 2 ) )
				    )
				{
					return;
				}
				Stick_Control.showme = true;
				cuestick.transform.position = transform.position;
				ballx = Screen.width * ballposition[mynumber].x;
				bally = Screen.height * ballposition[mynumber].y;
				shootingline.gameObject.GetComponent<Renderer>().enabled = true;
				shootinglineEnd.gameObject.GetComponent<Renderer>().enabled = true;
				GUINavegation.allowswap = true;
				// Aiming starts with the pointer on the ball, which is a zero-length drag.
				shootpointer = transform.position;
			}
		}
	}
	
	/// <summary>
	/// Practice mode only: a right-click on any resting ball grabs it. The collider becomes a
	/// trigger so the ball passes through others while `Update` moves it.
	/// </summary>
	public virtual void OnMouseOver()
	{
		if ( ! PlayIntroSound.isMobile )
		{
			if ( ( Input.GetMouseButtonDown(1) && Ball_Spin_9Ball.allstopped ) && GUISettingss.selectionMode == 0 )
			{
				ballGrabbed = true;
				CameraControl.cameraRotable = false;
				CameraControl.cameraZoom = false;
				CameraControl.cameraGrabbed = true;
				GetComponent<Collider>().isTrigger = true;
			}
		}
	}
	
	/// <summary>
	/// Re-racks this ball at its rack spot, shifted by up to ±0.02 on x and z, with a random
	/// orientation and all motion zeroed. The "k" key in `Update` runs this on every ball.
	/// </summary>
	public virtual void rerack()
	{
		Vector3 vari = new Vector3(UnityEngine.Random.Range(-0.02f, 0.02f), 0, UnityEngine.Random.Range(-0.02f, 0.02f));
		transform.position = initpos + vari;
		transform.rotation = UnityEngine.Random.rotation;
		transform.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
		transform.GetComponent<Rigidbody>().angularVelocity = new Vector3(0, 0, 0);
	}
	
	/// <summary>
	/// Respots the nine on its rack position, then walks it away from overlaps found within radius
	/// 0.5.
	/// </summary>
	public virtual void ReposNineBall()
	{
		pocketed[9] = false;
		Ball9.transform.position = GUINavegation.initposition[9];
		bool flag = false;
		Collider[] colls = Physics.OverlapSphere(Ball9.transform.position, 0.5f);
		// Each pass moves the ball 0.01 toward |x| <= 0.5, then toward |z| <= 0.5. Once it sits
		// inside that central square, it makes a single jump of -2 on x and the loop ends. For
		// example, from x = 6 it creeps toward 0.5 for as long as something overlaps.
		while ( ! flag && ( (colls.Length > 1) || ( ( colls.Length == 1 ) && ( colls[0].name.IndexOf("Ball 9") == -1 ) ) ) )
		{
			if ( Ball9.transform.position.x > 0.5f )
			{
				float _x = Ball9.transform.position.x - 0.01f;
				Vector3 _pos = Ball9.transform.position;
				_pos.x = _x;
				Ball9.transform.position = _pos;
			}
			if ( Ball9.transform.position.x < -0.5f )
			{
				float _x2 = Ball9.transform.position.x + 0.01f;
				Vector3 _pos2 = Ball9.transform.position;
				_pos2.x = _x2;
				Ball9.transform.position = _pos2;
			}
			if ( ! ( Ball9.transform.position.x > 0.5f ) )
			{
				if ( ! ( Ball9.transform.position.x < -0.5f ) )
				{
					if ( Ball9.transform.position.z > 0.5f )
					{
						float _z = Ball9.transform.position.z - 0.01f;
						Vector3 _pos3 = Ball9.transform.position;
						_pos3.z = _z;
						Ball9.transform.position = _pos3;
					}
					if ( Ball9.transform.position.z < -0.5f )
					{
						float _z2 = Ball9.transform.position.z + 0.01f;
						Vector3 _pos4 = Ball9.transform.position;
						_pos4.z = _z2;
						Ball9.transform.position = _pos4;
					}
					if ( ! ( Ball9.transform.position.z > 0.5f ) )
					{
						if ( ! ( Ball9.transform.position.z < -0.5f ) )
						{
							float _x3 = Ball9.transform.position.x - 2;
							Vector3 _pos5 = Ball9.transform.position;
							_pos5.x = _x3;
							Ball9.transform.position = _pos5;
							flag = true;
						}
					}
				}
			}
			colls = Physics.OverlapSphere(Ball9.transform.position, 0.5f);
		}
		Ball9.transform.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
		Ball9.transform.GetComponent<Rigidbody>().angularVelocity = new Vector3(0, 0, 0);
	}
	
	/// <summary>
	/// Respots the cue ball at `initpos` a frame after being started, using the same overlap walk
	/// as `ReposNineBall`. A ball overlapping only its own collider counts as clear.
	/// </summary>
	public virtual System.Collections.IEnumerator Respotwhite()
	{
		yield return null;
		bool flag = false;
		pocketed[0] = false;
		transform.position = initpos;
		Collider[] colls = Physics.OverlapSphere(transform.position, 0.5f);
		while ( ! flag && ( (colls.Length > 1) || ( ( colls.Length == 1 ) && (
				  colls[0].name != transform.name ) ) ) )
		{
			if ( transform.position.x > 0.5f )
			{
				float temp1 = transform.position.x - 0.01f;
				Vector3 temp2 = transform.position;
				temp2.x = temp1;
				transform.position = temp2;
			}
			if ( transform.position.x < -0.5f )
			{
				float temp3 = transform.position.x + 0.01f;
				Vector3 temp4 = transform.position;
				temp4.x = temp3;
				transform.position = temp4;
			}
			if ( ! (transform.position.x > 0.5f) )
			{
				if ( ! (transform.position.x < -0.5f) )
				{
					if ( transform.position.z > 0.5f )
					{
						float temp5 = transform.position.z - 0.01f;
						Vector3 temp6 = transform.position;
						temp6.z = temp5;
						transform.position = temp6;
					}
					if ( transform.position.z < -0.5f )
					{
						float temp7 = transform.position.z + 0.01f;
						Vector3 temp8 = transform.position;
						temp8.z = temp7;
						transform.position = temp8;
					}
					if ( ! (transform.position.z > 0.5f) )
					{
						if ( ! (transform.position.z < -0.5f) )
						{
							float temp9 = transform.position.x - 2;
							Vector3 temp10 = transform.position;
							temp10.x = temp9;
							transform.position = temp10;
							flag = true;
						}
					}
				}
			}
			colls = Physics.OverlapSphere(transform.position, 0.5f);
		}
		transform.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
		transform.GetComponent<Rigidbody>().angularVelocity = new Vector3(0, 0, 0);
	}
	
	/// <summary>
	/// Sets up per-ball state. On a "RESTART" state it records the rack, re-racks and hands ball in
	/// hand to the starting player. Otherwise it restores the poses saved by `LateUpdate`.
	/// </summary>
	public virtual void Start()
	{
		spinScript = (Ball_Spin_9Ball) spinball.GetComponent("Ball_Spin_9Ball");
		if ( ! GUISettingss.reflective )
		{
			GetComponent<Renderer>().materials = nonreflective;
		}
		ballmotion = new float[10];
		ballposition = new Vector3[10];
		CameraControl.cameraRotable = false;
		CameraControl.cameraZoom = false;
		computershot = false;
		computingshot = false;
		currentcueangle = 180;
		paused = false;
		// Sixteen praise lines, matching the 0..15 index used by `RemotePhrase` and the pocket
		// scoring code.
		phrases = new string[]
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
		prevmotion = true;
		pushstick = false;
		relocating = false;
		stickvel = 0;
		GameObject temp = GameObject.Find("Trajectories");
		traj = (TrajectoriesControl) temp.GetComponent("TrajectoriesControl");
		worldposition = new Vector3[10];
		// Sets the aiming line and its end marker to a uniform scale equal to the `shootline`
		// setting. The "l" key cycles this setting in `Update`.
		float templine2 = GUISettingss.shootline;
		Vector3 tscale = shootingline.transform.localScale;
		tscale.x = templine2;
		shootingline.transform.localScale = tscale;
		templine2 = GUISettingss.shootline;
		tscale = shootingline.transform.localScale;
		tscale.y = templine2;
		shootingline.transform.localScale = tscale;
		templine2 = GUISettingss.shootline;
		tscale = shootingline.transform.localScale;
		tscale.z = templine2;
		shootingline.transform.localScale = tscale;
		templine2 = GUISettingss.shootline;
		tscale = shootinglineEnd.transform.localScale;
		tscale.x = templine2;
		shootinglineEnd.transform.localScale = tscale;
		templine2 = GUISettingss.shootline;
		tscale = shootinglineEnd.transform.localScale;
		tscale.y = templine2;
		shootinglineEnd.transform.localScale = tscale;
		templine2 = GUISettingss.shootline;
		tscale = shootinglineEnd.transform.localScale;
		tscale.z = templine2;
		shootinglineEnd.transform.localScale = tscale;
		if ( GUINavegation.gamestate == "RESTART" )
		{
			ballGrabbed = false;
			CameraControl.cameraGrabbed = false;
			CameraControl.whitegrabbed = true;
			kitchenstart = true;
			// Online, only the peer whose turn it is gets the ball in hand. The other peers
			// neither grab it nor are held to the kitchen.
			if ( GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin )
			{
				if ( GUISettingss.myturn != GUINavegation.currentplayer )
				{
					CameraControl.whitegrabbed = false;
					kitchenstart = false;
				}
			}
			pocketed[mynumber] = false;
			initpos = transform.position;
			GUINavegation.initposition[mynumber] = transform.position;
			rerack();
			if ( ( mynumber == 0 ) && ( GUISettingss.selectionMode > 0 ) )
			{
				if ( GUINavegation.currentplayer == 1 )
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
			// Restores the saved pose at rest. The cue ball also takes it as its respot point.
			transform.position = GUINavegation.savedposition[mynumber];
			transform.rotation = GUINavegation.savedrotation[mynumber];
			transform.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
			transform.GetComponent<Rigidbody>().angularVelocity = new Vector3(0, 0, 0);
			if ( mynumber == 0 )
			{
				initpos = transform.position;
			}
		}
	}
	
	public virtual void Update()
	{
		bool azg = true;
		// Raises Unity's angular velocity cap so the spin set at the shot is not clamped.
		GetComponent<Rigidbody>().maxAngularVelocity = 1000;
		if ( transform.position.y > 4.460135f )
		{
			float d = 4.46013f;
			Vector3 temp = transform.position;
			temp.y = d;
			transform.position = temp;
		}
		// Shot animation for the cue ball: the stick moves 0.2, 0.4, 0.6… further each frame. From
		// the full pull-back of 4.2, the cumulative 0.2, 0.6, 1.2, 2.0, 3.0, 4.2 crosses zero on
		// the sixth frame.
		if ( (mynumber == 0 ) && pushstick && Ball_Spin_9Ball.allstopped )
		{
			kitchenstart = false;
			float stickvel_add = 0.2f;
			stickvel += stickvel_add;
			float tempstick_x = stick.transform.localPosition.x - stickvel;
			Vector3 tempstick = stick.transform.localPosition;
			tempstick.x = tempstick_x;
			stick.transform.localPosition = tempstick;
			if ( stick.transform.localPosition.x < 0 )
			{
				int j = 0;
				Vector3 tempstick2 = stick.transform.localPosition;
				tempstick2.x = j;
				stick.transform.localPosition = tempstick2;
				pushstick = false;
				stickvel = 0;
				// The shot fires when the stick reaches the ball. Spin angles come from the
				// spinball's local rotation, remapped from 0..360 to -180..180.
				angvelmult = (new Vector2(deltax, deltay).magnitude) / 100;
				if ( ! Ball_Spin_9Ball.Masse )
				{
					// Side spin: yaw becomes y angular velocity. For example, a spinball yaw of
					// 350 is -10, and with a drag of 210 that gives -21.
					tempanglez = spinball.transform.localEulerAngles.y;
					if ( tempanglez > 180 )
					{
						tempanglez -= 360;
					}
					Vector3 tempang = transform.GetComponent<Rigidbody>().angularVelocity;
					tempang.y = tempanglez * angvelmult;
					transform.GetComponent<Rigidbody>().angularVelocity = tempang;
					// The spin speed that `Cushion_hit` uses is 0.6 when side spin is set and 0
					// otherwise.
					if ( tempanglez != 0 )
					{
						Cushion_hit.spinspeed = 0.6f;
					}
					else
					{
						Cushion_hit.spinspeed = 0;
					}
					// Top or back spin is split into x and z angular components using the cosine
					// and sine of the aim angle.
					tempanglexy = spinball.transform.localEulerAngles.x;
					if ( tempanglexy > 180 )
					{
						tempanglexy -= 360;
					}
					tempanglex = -tempanglexy * Mathf.Cos(Mathf.Atan2(deltax, deltay));
					tempangley = tempanglexy * Mathf.Sin(Mathf.Atan2(deltax, deltay));
					Vector3 tempang2 = transform.GetComponent<Rigidbody>().angularVelocity;
					tempang2.x = tempanglex * angvelmult;
					transform.GetComponent<Rigidbody>().angularVelocity = tempang2;
					Vector3 tempang3 = transform.GetComponent<Rigidbody>().angularVelocity;
					tempang3.z = tempangley * angvelmult;
					transform.GetComponent<Rigidbody>().angularVelocity = tempang3;
					// Speed factor = (100 − spin magnitude)/270. With no spin it is about 0.370,
					// so a full 210 drag gives about 77.8. Spin angles (30, 40) have magnitude 50
					// and halve it to about 0.185.
					velmult = ( 100 - ( new Vector2(tempanglexy, tempanglez) ).magnitude ) / 270;
				}
				else
				{
					// Masse mode mixes both spin angles into the horizontal axes and sets no y
					// spin. Its speed factor is divided by 1000, so a full drag without spin gives
					// 21.
					tempanglez = spinball.transform.localEulerAngles.y;
					if ( tempanglez > 180 )
					{
						tempanglez -= 360;
					}
					tempanglexy = spinball.transform.localEulerAngles.x;
					if ( tempanglexy > 180 )
					{
						tempanglexy -= 360;
					}
					tempanglex = (
					(  ( - tempanglexy ) *
					Mathf.Cos(Mathf.Atan2(deltax, deltay))  ) -
					(  tempanglez * Mathf.Cos(Mathf.Atan2(deltay, deltax))  )
					);
					tempangley = ( ( tempanglexy * Mathf.Sin(Mathf.Atan2(deltax, deltay)) ) - ( tempanglez * Mathf.Sin(Mathf.Atan2(deltay, deltax)) ) );
					Vector3 tempang4 = transform.GetComponent<Rigidbody>().angularVelocity;
					tempang4.x = tempanglex * angvelmult;
					transform.GetComponent<Rigidbody>().angularVelocity = tempang4;
					Vector3 tempang5 = transform.GetComponent<Rigidbody>().angularVelocity;
					tempang5.z = tempangley * angvelmult;
					transform.GetComponent<Rigidbody>().angularVelocity = tempang5;
					velmult = ( 100 - ( new Vector2(tempanglexy, tempanglez) ).magnitude ) / 1000;
				}
				// The ball moves opposite to the drag, like pulling back a stick.
				Vector3 tempvel = transform.GetComponent<Rigidbody>().velocity;
				tempvel.x = -deltax * velmult;
				transform.GetComponent<Rigidbody>().velocity = tempvel;
				Vector3 tempvel2 = transform.GetComponent<Rigidbody>().velocity;
				tempvel2.z = -deltay * velmult;
				transform.GetComponent<Rigidbody>().velocity = tempvel2;
				// Per-shot flags are reset here before `LateUpdate` judges the shot. The spinball
				// and masse are cleared for the next aim.
				Stick_Control.hideme = true;
				GUINavegation.validshot = false;
				GUINavegation.ballpocketed = false;
				GUINavegation.tempscore = 0;
				GUINavegation.hits = 0;
				GUINavegation.shotstarted = true;
				if ( mynumber == 0 )
				{
					GUINavegation.gamestate = "STARTED";
				}
				spinball.transform.localEulerAngles = new Vector3(0, 0, 0);
				Ball_Spin_9Ball.Masse = false;
				paused = false;
				lastposition = transform.position;
				lastrotation = transform.rotation;
				GUINavegation.shotcount++;
				GUINavegation.maxshots = GUINavegation.shotcount;
			}
		}
		// Moves a right-click-grabbed ball, or the cue ball in hand, to the pointer on the table
		// plane, then applies limits.
		if ( ( Input.GetMouseButton(1) && ballGrabbed ) || ( CameraControl.whitegrabbed && ( mynumber == 0 ) ) )
		{
			CameraControl.cameraRotable = false;
			ballPos = Camera.main.WorldToViewportPoint(transform.position);
			p = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, ballPos.z));
			float temp_x = p.x;
			Vector3 temp = transform.position;
			temp.x = temp_x;
			transform.position = temp;
			float temp_y = 4.46013f;
			Vector3 temp2 = transform.position;
			temp2.y = temp_y;
			transform.position = temp2;
			float temp_z = p.z;
			Vector3 temp3 = transform.position;
			temp3.z = temp_z;
			transform.position = temp3;
			// At the start of a rack, the ball in hand cannot go past x = -7.
			if ( CameraControl.whitegrabbed && kitchenstart && ( mynumber == 0 ) )
			{
				if ( transform.position.x > -7f )
				{
					float temp_x3 = -7f;
					Vector3 temp2_2 = transform.position;
					temp2_2.x = temp_x3;
					transform.position = temp2_2;
				}
			}
			// Keeps the ball between z -5.98 and 6 and x ±12.5.
			if ( transform.position.z > 6f )
			{
				float temp_z2 = 6f;
				Vector3 temp3_2 = transform.position;
				temp3_2.z = temp_z2;
				transform.position = temp3_2;
			}
			if ( transform.position.z < -5.98f )
			{
				float temp_z3 = -5.98f;
				Vector3 temp3_3 = transform.position;
				temp3_3.z = temp_z3;
				transform.position = temp3_3;
			}
			if ( transform.position.x > 12.5f )
			{
				float temp_x4 = 12.5f;
				Vector3 temp2_4 = transform.position;
				temp2_4.x = temp_x4;
				transform.position = temp2_4;
			}
			if ( transform.position.x < -12.5f )
			{
				float temp_x5 = -12.5f;
				Vector3 temp2_5 = transform.position;
				temp2_5.x = temp_x5;
				transform.position = temp2_5;
			}
			// Beyond |x| = 11, the ball is pulled within 8 of (±6, 4.47, 0), which rounds the
			// ends. For example, (-12, y, 5.9) is about 8.4 away and gets pulled back to 8.
			if ( ! ( transform.position.x > -11 ) )
			{
				if ( ( transform.position - new Vector3(-6, 4.47f, 0) ).magnitude > 8 )
				{
					transform.position = ( transform.position - new Vector3(-6, 4.47f, 0) ).normalized * 8 + new Vector3(-6, 4.47f, 0);
				}
			}
			if ( ! ( transform.position.x < 11 ) )
			{
				if ( ( transform.position - new Vector3(6, 4.47f, 0) ).magnitude > 8 )
				{
					transform.position = ( transform.position - new Vector3(6, 4.47f, 0) ).normalized * 8 + new Vector3(6, 4.47f, 0);
				}
			}
			// Pushes the dragged ball off other balls with the same overlap walk used by the
			// respot methods.
			colls = Physics.OverlapSphere(transform.position, 0.5f);
			bool flag = false;
			while ( ! flag && ( (colls.Length > 1) || ( ( colls.Length == 1 ) && (colls[0].name != transform.name ) ) ) )
			{
				if ( transform.position.x > 0.5f )
				{
					float temp_x6 = transform.position.x - 0.01f;
					Vector3 temp2_6 = transform.position;
					temp2_6.x = temp_x6;
					transform.position = temp2_6;
				}
				if ( transform.position.x < -0.5f )
				{
					float temp_x7 = transform.position.x + 0.01f;
					Vector3 temp2_7 = transform.position;
					temp2_7.x = temp_x7;
					transform.position = temp2_7;
				}
				if ( ! ( transform.position.x > 0.5f ) )
				{
					if ( ! ( transform.position.x < -0.5f ) )
					{
						if ( transform.position.z > 0.5f )
						{
							float temp_z4 = transform.position.z - 0.01f;
							Vector3 temp3_4 = transform.position;
							temp3_4.z = temp_z4;
							transform.position = temp3_4;
						}
						if ( transform.position.z < -0.5f )
						{
							float temp_z5 = transform.position.z + 0.01f;
							Vector3 temp3_5 = transform.position;
							temp3_5.z = temp_z5;
							transform.position = temp3_5;
						}
						if ( ! ( transform.position.z > 0.5f ) )
						{
							if ( ! ( transform.position.z < -0.5f ) )
							{
								float temp_x8 = transform.position.x - 2;
								Vector3 temp2_8 = transform.position;
								temp2_8.x = temp_x8;
								transform.position = temp2_8;
								flag = true;
							}
						}
					}
				}
				colls = Physics.OverlapSphere(transform.position, 0.5f);
			}
		}
		if ( ( ! Input.GetMouseButton(1) && ballGrabbed ) )
		{
			ballGrabbed = false;
			CameraControl.cameraGrabbed = false;
			GetComponent<Collider>().isTrigger = false;
		}
		// While the aiming line is showing, the pose is remembered for the "b" key undo.
		if ( shootingline.gameObject.GetComponent<Renderer>().enabled == azg )
		{
			lastposition = transform.position;
			lastrotation = transform.rotation;
		}
		if ( Input.GetKeyDown("k") )
		{
			rerack();
		}
		// "l" or a two-finger double tap cycles the line scale 0.1 → 0.5 → 1 → 0.1. The setting is
		// written only after all three tests, so at most one branch matches per press.
		if ( Input.GetKeyDown("l") && ( mynumber == 0 ) && !GUINavegation.showchat ||
		    Input.touchCount == 2 && 
		    ( Input.GetTouch(1).tapCount == 2 && ( mynumber == 0 ) && ( stick.GetComponent<Renderer>().enabled == azg ) ))
		{
			if ( GUISettingss.shootline == 0.1f )
			{
				float templine2 = 0.5f;
				Vector3 tscale = shootingline.transform.localScale;
				tscale.x = templine2;
				shootingline.transform.localScale = tscale;
				templine2 = 0.5f;
				tscale = shootingline.transform.localScale;
				tscale.y = templine2;
				shootingline.transform.localScale = tscale;
				templine2 = 0.5f;
				tscale = shootingline.transform.localScale;
				tscale.z = templine2;
				shootingline.transform.localScale = tscale;
				templine2 = 0.5f;
				tscale = shootinglineEnd.transform.localScale;
				tscale.x = templine2;
				shootinglineEnd.transform.localScale = tscale;
				templine2 = 0.5f;
				tscale = shootinglineEnd.transform.localScale;
				tscale.y = templine2;
				shootinglineEnd.transform.localScale = tscale;
				templine2 = 0.5f;
				tscale = shootinglineEnd.transform.localScale;
				tscale.z = templine2;
				shootinglineEnd.transform.localScale = tscale;
				templine = 0.5f;
			}
			if ( GUISettingss.shootline == 0.5f )
			{
				float templine2 = 1f;
				Vector3 tscale = shootingline.transform.localScale;
				tscale.x = templine2;
				shootingline.transform.localScale = tscale;
				templine2 = 1f;
				tscale = shootingline.transform.localScale;
				tscale.y = templine2;
				shootingline.transform.localScale = tscale;
				templine2 = 1f;
				tscale = shootingline.transform.localScale;
				tscale.z = templine2;
				shootingline.transform.localScale = tscale;
				templine2 = 1f;
				tscale = shootinglineEnd.transform.localScale;
				tscale.x = templine2;
				shootinglineEnd.transform.localScale = tscale;
				templine2 = 1f;
				tscale = shootinglineEnd.transform.localScale;
				tscale.y = templine2;
				shootinglineEnd.transform.localScale = tscale;
				templine2 = 1f;
				tscale = shootinglineEnd.transform.localScale;
				tscale.z = templine2;
				shootinglineEnd.transform.localScale = tscale;
				templine = 1f;
			}
			if ( GUISettingss.shootline == 1f )
			{
				float templine2 = 0.1f;
				Vector3 tscale = shootingline.transform.localScale;
				tscale.x = templine2;
				shootingline.transform.localScale = tscale;
				templine2 = 0.1f;
				tscale = shootingline.transform.localScale;
				tscale.y = templine2;
				shootingline.transform.localScale = tscale;
				templine2 = 0.1f;
				tscale = shootingline.transform.localScale;
				tscale.z = templine2;
				shootingline.transform.localScale = tscale;
				templine2 = 0.1f;
				tscale = shootinglineEnd.transform.localScale;
				tscale.x = templine2;
				shootinglineEnd.transform.localScale = tscale;
				templine2 = 0.1f;
				tscale = shootinglineEnd.transform.localScale;
				tscale.y = templine2;
				shootinglineEnd.transform.localScale = tscale;
				templine2 = 0.1f;
				tscale = shootinglineEnd.transform.localScale;
				tscale.z = templine2;
				shootinglineEnd.transform.localScale = tscale;
				templine = 0.1f;
			}
			GUISettingss.shootline = templine;
		}
		// Holding "n" shows the ball at a fixed orientation, and releasing it restores the
		// rotation saved on key down.
		if ( Input.GetKeyDown("n") && !GUINavegation.showchat )
		{
			temprotation = transform.rotation;
			transform.rotation = Quaternion.Euler(340, 90, 90);
		}
		if ( Input.GetKeyUp("n") && !GUINavegation.showchat )
		{
			transform.rotation = temprotation;
		}
		// Space stops the ball in practice mode, provided it is still on the table.
		if ( Input.GetKeyDown("space") )
		{
			if ( transform.position.y > 4.300000f )
			{
				if ( GUISettingss.selectionMode == 0 )
				{
					transform.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
					transform.GetComponent<Rigidbody>().angularVelocity = new Vector3(0, 0, 0);
				}
			}
		}
		// Escape cancels aiming: it hides the stick and lines and hands the camera back.
		if ( Input.GetKeyDown("escape") )
		{
			if ( ( mynumber == 0 ) && stick.GetComponent<Renderer>().enabled )
			{
				Stick_Control.hidemenow = true;
				shootingline.gameObject.GetComponent<Renderer>().enabled = false;
				shootinglineEnd.gameObject.GetComponent<Renderer>().enabled = false;
				if ( GUINavegation.directcamera )
				{
					GUINavegation.swapcam = true;
				}
				GUINavegation.allowswap = false;
			}
		}
		// "b" in practice mode puts the ball back where it was while the aiming line last showed.
		if ( Input.GetKeyDown("b") && ( GUISettingss.selectionMode == 0 ) && ( GUINavegation.shotcount > 1 ) )
		{
			transform.position = lastposition;
			transform.rotation = lastrotation;
			transform.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
			transform.GetComponent<Rigidbody>().angularVelocity = new Vector3(0, 0, 0);
		}
		// On the computer's turn, the cue ball either places itself (ball in hand) or plans a
		// shot. The coroutine flags keep each one from starting twice.
		if ( ( ( ( ( ( GUISettingss.selectionMode == 1 ) && GUISettingss.computer ) && ( GUINavegation.currentplayer == 2 ) ) && ! computershot ) && ( mynumber == 0 ) ) && ! GUINavegation.messagenabler )
		{
			if ( CameraControl.whitegrabbed )
			{
				if ( ! relocating )
				{
					StartCoroutine_Auto(RelocateBall());
				}
			}
			else if ( ! computingshot )
			{
				StartCoroutine_Auto(ComputerShot());
			}
		}
		worldposition[mynumber] = transform.position;
		// Mobile input: lifting the finger drops a ball in hand or fires the current aim, a touch
		// near the resting cue ball starts aiming, and holding a touch steers the aim.
		if ( PlayIntroSound.isMobile )
		{
			if ( Input.GetMouseButtonUp(0) && Ball_Spin_9Ball.allstopped && 
			    ( GUISettingss.selectionMode == 0 || ( GUISettingss.selectionMode == 1 && !GUISettingss.computer ) || ( GUISettingss.selectionMode == 1 && GUISettingss.computer && GUISettingss.myturn == GUINavegation.currentplayer ) || ( GUISettingss.selectionMode == 2 && GUISettingss.myturn == GUINavegation.currentplayer ) ) )
			{
				if ( CameraControl.whitegrabbed && ( mynumber == 0 ) )
				{
					transform.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
					transform.GetComponent<Rigidbody>().angularVelocity = new Vector3(0, 0, 0);
					CameraControl.whitegrabbed = false;
					CameraControl.cameraRotable = true;
					CameraControl.cameraZoom = true;
				}
				if ( shootingline.gameObject.GetComponent<Renderer>().enabled && ( mynumber == 0 ) )
				{
					if ( ( ( GUISettingss.selectionMode == 1 ) && GUISettingss.computer && ( GUINavegation.currentplayer == 2 ) ) )
					{
						return;
					}
					cuestick.GetComponent<AudioSource>().volume = GUISettingss.volumeFX * ( ( new Vector2(deltax, deltay).magnitude ) / 50 );
					cuestick.GetComponent<AudioSource>().Play();
					shootingline.gameObject.GetComponent<Renderer>().enabled = false;
					shootinglineEnd.gameObject.GetComponent<Renderer>().enabled = false;
					pushstick = true;
					CameraControl.cameraRotable = true;
					CameraControl.cameraZoom = true;
				}
			}
			if ( Input.GetMouseButtonDown(0) && CameraControl.cameraRotable && ( mynumber == 0 ) )
			{
				// Aiming starts only when the touch lands within 2.5 world units of the ball and
				// no other mode (spin dial, ball in hand, finished game, message) is active.
				touchdist = touchDistance((Vector3)Input.GetTouch(0).position, transform.position);
				if ( ( Input.touchCount == 1 ) && Ball_Spin_9Ball.allstopped && ! spinScript.bigSpinBall.active && ( mynumber == 0 ) && ! CameraControl.whitegrabbed && ! GUINavegation.finished && ! ( touchdist >= 2.5f ) && ! GUINavegation.messagenabler )
				{
					if ( ( GUISettingss.selectionMode <= 1 ) || ( ( GUISettingss.selectionMode == 2 ) && GUISettingss.myturn == GUINavegation.currentplayer ) )
					{
						CameraControl.cameraRotable = false;
						CameraControl.cameraZoom = false;
						Stick_Control.showme = true;
						cuestick.transform.position = transform.position;
						ballx = Screen.width * ballposition[mynumber].x;
						bally = Screen.height * ballposition[mynumber].y;
						shootingline.gameObject.GetComponent<Renderer>().enabled = true;
						shootinglineEnd.gameObject.GetComponent<Renderer>().enabled = true;
						GUINavegation.allowswap = true;
						shootpointer = transform.position;
					}
				}
			}
			if ( Input.touchCount > 0 && shootingline.gameObject.GetComponent<Renderer>().enabled && ( mynumber == 0 ) &&
			    ( GUISettingss.selectionMode == 0 || ( GUISettingss.selectionMode == 1 && !GUISettingss.computer ) || ( GUISettingss.selectionMode == 1 && GUISettingss.computer && GUISettingss.myturn == GUINavegation.currentplayer ) || ( GUISettingss.selectionMode == 2 && GUISettingss.myturn == GUINavegation.currentplayer ) )
			    )
			{
				ballPos = Camera.main.WorldToViewportPoint(shootpointer);
				p = Camera.main.ScreenToWorldPoint(new Vector3(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y, ballPos.z));
				shootpointer.x = p.x;
				shootpointer.y = 4.46013f;
				shootpointer.z = p.z;
				deltax = ( shootpointer.x - transform.position.x ) * 20;
				deltay = ( shootpointer.z - transform.position.z ) * 20;
				CueStickControl();
			}
		}
		if ( ( ( ( ( ( GUISettingss.selectionMode == 1 ) && GUISettingss.computer ) && ( GUINavegation.currentplayer == 2 ) ) && ! computershot ) && ( mynumber == 0 ) ) && ( CameraControl.whitegrabbed && ! GUINavegation.messagenabler ) && ! relocating )
		{
			StartCoroutine_Auto(RelocateBall());
		}
		if ( shootingline.gameObject.GetComponent<Renderer>().enabled == azg )
		{
			lastposition = transform.position;
			lastrotation = transform.rotation;
		}
		if ( Input.GetKeyDown("n") && !GUINavegation.showchat )
		{
			temprotation = transform.rotation;
			transform.rotation = Quaternion.Euler(340, 90, 90);
		}
	}
	
	/// <summary>
	/// Intersects the touch ray with a plane through `objectPos`. The plane's normal is the
	/// direction from the world origin to the camera. If the ray misses, it returns the zero
	/// vector.
	/// </summary>
	public virtual Vector3 touchPosition(Vector3 touchPos, Vector3 objectPos)
	{
		Ray ti = Camera.main.ScreenPointToRay(touchPos);
		Vector3 tv = Camera.main.gameObject.transform.position;
		Plane tPlane = new Plane(tv / (Camera.main.gameObject.transform.position).magnitude, objectPos);
		float tDistance = 0;
		Vector3 touchPosition_ = default(Vector3);
		if ( tPlane.Raycast(ti, out tDistance) )
		{
			touchPosition_ = ti.GetPoint(tDistance);
		}
		return touchPosition_;
	}
	
	/// <summary>
	/// World distance from the object to the touch point found by `touchPosition`.
	/// </summary>
	public virtual float touchDistance(Vector3 touchPos, Vector3 objectPos)
	{
		Vector3 relativeTouchPosition = touchPosition(touchPos, objectPos);
		return ( objectPos - relativeTouchPosition ).magnitude;
	}
	
	/// <summary>
	/// Peer copy of the pocket mark. Out-of-range numbers are ignored, and the lowest ball is
	/// recomputed with the same downward scan as `LateUpdate`.
	/// </summary>
	[RPC]
	public virtual void RemotePocketed(int pocketedballnumber)
	{
		if ( pocketedballnumber < 0 || pocketedballnumber >= pocketed.Length )
		{
			return;
		}
		pocketed[pocketedballnumber] = true;
		for ( i = 9; i > 0; )
		{
			if ( pocketed[i] == false )
			{
				Ball_Spin_9Ball.lowestball = i;
			}
			--i;
		}
	}
	
	[RPC]
	public virtual void RemoteReposNineBall()
	{
		ReposNineBall();
	}
	
	/// <summary>
	/// Peer-side respot. The flag is also cleared at once, because `Respotwhite` only clears it
	/// after waiting a frame.
	/// </summary>
	[RPC]
	public virtual void RemoteRespotwhite()
	{
		StartCoroutine_Auto(Respotwhite());
		pocketed[0] = false;
	}
	
	[RPC]
	public virtual void RemoteWhiteGrab()
	{
		kitchenstart = false;
		CameraControl.whitegrabbed = true;
	}
	
	/// <summary>
	/// Computer shot planner, run over several frames. The kitchen case breaks with a fixed strong
	/// drag. Otherwise a coarse angle scan finds a direction whose first contact is the lowest
	/// ball, a strength sweep refines it, and then the stick is swung into place and fired.
	/// </summary>
	public virtual System.Collections.IEnumerator ComputerShot()
	{
		Vector3 lowerpos = default(Vector3);
		computingshot = true;
		yield return null;
		yield return null;
		// Nothing is planned once the nine is down.
		if ( pocketed[9] )
		{
			computingshot = false;
			yield break;
		}
		computershot = true;
		if ( kitchenstart )
		{
			// Drag -200 on x sends the ball along +x with a small random sideways component.
			deltax = -200;
			deltay = UnityEngine.Random.Range(-5f, 5f);
		}
		else
		{
			int steps = 2000;
			float[] cushions = new float[steps];
			float[] deltasxx = new float[steps];
			float[] deltasyy = new float[steps];
			scanmode = true;
			// Tests 2000 evenly spaced directions at prediction force 150. A direction costs its
			// cushion count if its first contact is the lowest ball, and 100 otherwise.
			for ( n = 0; n < steps; n++ )
			{
				float angle = n * 2 * Mathf.PI / steps;
				deltax = Mathf.Cos(angle);
				deltay = Mathf.Sin(angle);
				firstHit = 0;
				CushionsHit = 0;
				drawcalls = 0;
				DrawTrajectories(transform.position, new Vector3(deltax, 0, deltay), 150f, 0);
				if ( firstHit == Ball_Spin_9Ball.lowestball )
				{
					cushions[n] = CushionsHit;
				}
				else
				{
					cushions[n] = 100;
				}
				deltasxx[n] = deltax;
				deltasyy[n] = deltay;
			}
			int lower = 100;
			for ( n = 0; n < steps; n++ )
			{
				if ( ! ( cushions[n] >= lower ) )
				{
					lower = (int) cushions[n];
				}
			}
			// `lowers` numbers consecutive directions that share the minimum cost, if that cost is
			// under 20. `higher` is the longest such run, and `selpos` is its middle: a run over
			// indices 100..109 has length 10, so `selpos` = 109 − 5 = 104.
			int[] lowers = new int[steps];
			for ( n = 0; n < steps; n++ )
			{
				if ( cushions[n] == lower )
				{
					if ( ! ( cushions[n] >= 20 ) )
					{
						if ( n == 0 )
						{
							lowers[n] = 1;
						}
						else
						{
							lowers[n] = lowers[n - 1] + 1;
						}
					}
				}
			}
			int higher = 0;
			for ( n = 0; n < steps; n++ )
			{
				if ( lowers[n] > higher )
				{
					higher = lowers[n];
				}
			}
			if ( higher > 0 )
			{
				for ( n = 0; n < steps; n++ )
				{
					if ( lowers[n] == higher )
					{
						selpos = n - Mathf.Round(higher / 2);
					}
				}
				// Scan directions were cast along (cos, sin), so the drag is their negation.
				deltax = -deltasxx[(int)selpos];
				deltay = -deltasyy[(int)selpos];
			}
			lowerpos = worldposition[Ball_Spin_9Ball.lowestball];
			// When a direct hit exists (0 cushions), the refinement starts from the vector
			// pointing from the lowest ball to the cue ball, which aims at its centre. Otherwise
			// it starts from the scanned direction.
			if ( lower == 0 )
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
			int i = default(int);
			// Tries drag lengths 25, 50 … 200. Each length fans 100 samples between the start
			// vector offset by ± a unit perpendicular. The first sample is the start vector
			// itself, because `grabpoint` is advanced after each prediction.
			for ( i = 25; i < 210; )
			{
				deltax = firstDeltax;
				deltay = firstDeltay;
				Vector3 grabpoint = new Vector3(deltax, 0, deltay);
				Vector3 ortho = Vector3.Cross(grabpoint, new Vector3(0, 1, 0)).normalized;
				Vector3 grabpoint1 = ( ( grabpoint + ortho ).normalized * i );
				Vector3 grabpoint2 = ( ( grabpoint - ortho ).normalized * i );
				float[] deltasx = new float[100];
				float[] deltasy = new float[100];
				int[] ballHits = new int[100];
				for ( n = 0; n < 100; n++ )
				{
					deltax = grabpoint.x;
					deltay = grabpoint.z;
					hitCount = 0;
					firstHit = 0;
					drawcalls = 0;
					// Predicts with force 0.4 × drag length. `hitCount` then holds the sum of the
					// numbers of balls that reach a Detector.
					DrawTrajectories(transform.position, new Vector3(-deltax, 0, -deltay).normalized, new Vector2(deltax, deltay).magnitude * 0.4f, 0);
					if ( hitCount > 0 )
					{
						deltasx[n] = deltax;
						deltasy[n] = deltay;
						ballHits[n] = hitCount;
					}
					else
					{
						ballHits[n] = 0;
					}
					grabpoint = Vector3.Slerp(grabpoint1, grabpoint2, n * 0.01f);
				}
				higher = 0;
				for ( n = 0; n < 100; n++ )
				{
					if ( ballHits[n] > higher )
					{
						higher = ballHits[n];
					}
				}
				// Finds the longest run of samples with the best positive score and takes its
				// middle, as in the angle scan. A hit sets `i` to 2000 to leave the loop.
				int[] highers = new int[100];
				for ( n = 0; n < 100; n++ )
				{
					if ( ballHits[n] == higher && ballHits[n] > 0 )
					{
						if ( n == 0 )
						{
							highers[n] = 1;
						}
						else
						{
							highers[n] = highers[n - 1] + 1;
						}
					}
				}
				int higher2 = 0;
				for ( n = 0; n < 100; n++ )
				{
					if ( highers[n] > higher2 )
					{
						higher2 = highers[n];
					}
				}
				selpos = UnityEngine.Random.Range(25, 75);
				if ( higher2 > 0 )
				{
					for ( n = 0; n < 100; n++ )
					{
						if ( highers[n] == higher2 )
						{
							selpos = n - Mathf.Round(higher2 / 2);
						}
					}
					deltax = deltasx[(int)selpos];
					deltay = deltasy[(int)selpos];
					i = 2000;
				}
				i += 25;
			}
			// `i` stays below 2000 only if no length scored. The last sampled vector is then used
			// at a quarter of its length.
			if ( i < 2000 )
			{
				UnityEngine.Debug.Log("Not Found");
				deltax = deltax * 0.25f;
				deltay = deltay * 0.25f;
			}
		}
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
		// The visible aim starts pointing from the lowest ball to the cue ball and is slerped
		// toward the planned drag over 50 frames, each calling `CueStickControl`.
		deltax = transform.position.x - lowerpos.x;
		deltay = transform.position.z - lowerpos.z;
		Vector3 grabpoint3 = new Vector3(deltax, 0, deltay);
		Vector3 grabpoint10 = grabpoint3;
		Vector3 grabpoint21 = new Vector3(finaldeltax, 0, finaldeltay);
		for ( n = 0; n < 50; n++ )
		{
			deltax = grabpoint10.x;
			deltay = grabpoint10.z;
			CueStickControl();
			grabpoint10 = Vector3.Slerp(grabpoint3, grabpoint21, (n + 2) * 0.02f); // the last step applies the computed aim
			yield return null;
		}
		// Fires the same way as a mouse release after a 0.2 s pause.
		yield return new WaitForSeconds(0.2f);
		if ( GUINavegation.directcamera )
		{
			GUINavegation.swapcam = true;
		}
		GUINavegation.allowswap = false;
		cuestick.GetComponent<AudioSource>().volume = GUISettingss.volumeFX * ( (new Vector2(deltax, deltay).magnitude ) / 50 );
		cuestick.GetComponent<AudioSource>().Play();
		shootingline.gameObject.GetComponent<Renderer>().enabled = false;
		shootinglineEnd.gameObject.GetComponent<Renderer>().enabled = false;
		pushstick = true;
		computingshot = false;
	}
	
	/// <summary>
	/// Silent shot predictor. It follows a ball path of length `force1` from `ball1pos` and
	/// recurses through ball contacts and cushions, updating `firstHit`, `CushionsHit` and
	/// `hitCount`. `ballNumber` is the ball whose path is being traced.
	/// </summary>
	public virtual void DrawTrajectories(Vector3 ball1pos, Vector3 dir1, float force1, int ballNumber)
	{
		drawcalls++;
		if ( drawcalls > 50 )
		{
			return;
		}
		// Casts three parallel rays, one from the centre and two offset half a unit to each side,
		// so contacts across the ball's width are caught.
		Vector3 mydir = Vector3.Cross(dir1, new Vector3(0, 1, 0)).normalized * 0.5f;
		RaycastHit hit1 = new RaycastHit();
		RaycastHit hit2 = new RaycastHit();
		RaycastHit hit3 = new RaycastHit();
		bool r1 = false, r2 = false, r3 = false;
		if ( force1 > 0 )
		{
			r1 = Physics.Raycast(ball1pos, dir1, out hit1, force1 + 0.5f);
			r2 = Physics.Raycast(ball1pos + mydir, dir1, out hit2, force1);
			r3 = Physics.Raycast(ball1pos - mydir, dir1, out hit3, force1);
		}
		if ( r1 || r2 || r3 )
		{
			Vector3 hitpoint = default(Vector3);
			string objectName = string.Empty;
			// Hit choice: the centre ray is used only when neither side ray hits, a lone side ray
			// wins, and when both side rays hit, the nearer one wins.
			if ( r1 && ! r2 && ! r3 )
			{
				hitpoint = hit1.transform.position;
				objectName = hit1.transform.name;
			}
			if ( r2 && ! r3 )
			{
				hitpoint = hit2.transform.position;
				objectName = hit2.transform.name;
			}
			if ( ! r2 )
			{
				if ( r3 )
				{
					hitpoint = hit3.transform.position;
					objectName = hit3.transform.name;
				}
			}
			if ( r2 && r3 )
			{
				if ( ! ( hit2.distance < hit3.distance ) )
				{
					hitpoint = hit3.transform.position;
					objectName = hit3.transform.name;
				}
				else
				{
					hitpoint = hit2.transform.position;
					objectName = hit2.transform.name;
				}
			}
			// Ball contact. When not scanning, the code finds where the moving ball's centre is at
			// contact. On the line through the origin with the ray's slope s, it solves (1+s²)a² −
			// (2x+2zs)a + (x²+z²−1) = 0 for a point 1 unit from the object ball's centre (x, z).
			if ( objectName.Contains("Ball") && ( objectName != "Ball 0" ) )
			{
				int hitball = UnityBuiltins.parseInt(objectName.Replace("Ball ", string.Empty));
				if ( firstHit == 0 )
				{
					firstHit = hitball;
				}
				if ( scanmode )
				{
					return;
				}
				float x = hitpoint.x - ball1pos.x;
				float z = hitpoint.z - ball1pos.z;
				if ( dir1.x == 0 )
				{
					dir1.x = 0.00000000001f;
				}
				float slope = dir1.z / dir1.x;
				// A non-positive discriminant means the path passes clear of the object ball, so
				// the branch stops.
				if ( ( ( 2 * x ) + ( 2 * z * slope ) ) * ( ( 2 * x ) + ( 2 * z * slope ) ) <= 4 * ( 1 + slope * slope ) *
				    ( x * x + z * z - 1 ) )
				{
					return;
				}
				float a1 = ( ( ( 2 * x ) + ( 2 * z * slope ) ) +
				Mathf.Sqrt(
				(  ( ( 2 * x ) + ( 2 * z * slope ) ) *
				( ( 2 * x ) + ( 2 * z * slope ) )  ) - 4 *
				( 1 + slope * slope ) * ( x * x + z * z
				                                                                 - 1 )  ) ) / ( 2 + ( 2 * slope * slope ) );
				float a2 = ( ( ( 2 * x ) + ( 2 * z * slope ) ) -
				Mathf.Sqrt(
				(  ( ( 2 * x ) + ( 2 * z * slope ) ) *
				( ( 2 * x ) + ( 2 * z * slope ) )  ) - 4 *
				( 1 + slope * slope ) * ( x * x + z * z
				                                                                 - 1 )  ) ) / ( 2 + ( 2 * slope * slope ) );
				float b1 = slope * a1;
				float b2 = slope * a2;
				Vector3 aa = default(Vector3);
				// Takes the closer root. The second root is compared and used with 0.1 added to
				// both of its coordinates.
				if ( !( new Vector3(a1, 0, b1).magnitude >= new Vector3(a2 + 0.1f, 0, b2 + 0.1f).magnitude ) )
				{
					aa = new Vector3(a1, 0, b1);
				}
				else
				{
					aa = new Vector3(a2 + 0.1f, 0, b2 + 0.1f);
				}
				// The object ball leaves along the line from the contact centre to its own centre
				// and gets force × cos of the angle between paths. The striking ball leaves at
				// right angles with force × sin.
				Vector3 grabpoint = ball1pos + aa;
				Vector3 finaldir = hitpoint - grabpoint;
				float theta1 = Mathf.Atan2(dir1.x, dir1.z);
				float theta2 = Mathf.Atan2(finaldir.x, finaldir.z);
				float thetadiff = theta1 - theta2;
				float newforce = force1 - aa.magnitude;
				DrawTrajectories(hitpoint, finaldir.normalized, Mathf.Abs(( newforce * Mathf.Cos(thetadiff) )), hitball);
				Vector3 to = Vector3.Cross(finaldir, new Vector3(0, 1, 0)).normalized;
				DrawTrajectories(grabpoint, ( to *
				                             (  - Mathf.Sin(thetadiff)  ) ).normalized, Mathf.Abs(( newforce *
				                                                                                   Mathf.Sin(thetadiff) )),
				                 ballNumber);
			}
			else
			{
				// Banda5 and Banda2 are treated as walls at x = −12.5 and x = 12.5. The path is
				// extended to that x, x is mirrored, and the force shrinks by the distance
				// travelled.
				if ( ( objectName == "Banda5" ) || ( objectName == "Banda2" ) )
				{
					CushionsHit++;
					if ( objectName == "Banda5" )
					{
						hitpoint.x = -12.5f;
					}
					else
					{
						hitpoint.x = 12.5f;
					}
					hitpoint.y = ball1pos.y;
					if ( dir1.x == 0 )
					{
						dir1.x = 0.00000000001f;
					}
					float m = dir1.z / dir1.x;
					hitpoint.z = ball1pos.z + ( ( hitpoint.x - ( ball1pos.x ) ) * m );
					Vector3 finaldir2 = new Vector3(-dir1.x, 0, dir1.z);
					float force2 = force1 - Vector3.Distance(hitpoint, ball1pos);
					DrawTrajectories(hitpoint, finaldir2, force2, ballNumber);
				}
				// The four other Banda objects are walls at z = ±6, handled the same way with z
				// mirrored.
				if ( ( ( objectName == "Banda1" ) || ( objectName == "Banda3" ) || ( objectName == "Banda4" ) ) ||
				    ( objectName == "Banda6" ) )
				{
					CushionsHit++;
					if ( ( objectName == "Banda3" ) || ( objectName == "Banda4" ) )
					{
						hitpoint.z = -6;
					}
					else
					{
						hitpoint.z = 6;
					}
					hitpoint.y = ball1pos.y;
					if ( dir1.z == 0 )
					{
						dir1.z = 0.00000000001f;
					}
					float slope = dir1.x / dir1.z;
					hitpoint.x = ball1pos.x + ( ( hitpoint.z - ( ball1pos.z ) ) * slope );
					Vector3 finaldir3 = new Vector3(dir1.x, 0, -dir1.z);
					float force3 = force1 - Vector3.Distance(hitpoint, ball1pos);
					DrawTrajectories(hitpoint, finaldir3, force3, ballNumber);
				}
				// After a legal first hit, an object ball reaching a Detector adds its number to
				// `hitCount`. For example, balls 2 and 5 reaching one score 7.
				if ( objectName.Contains("Detector") && ( ballNumber != 0 ) && ( firstHit == Ball_Spin_9Ball.lowestball ) )
				{
					hitCount += ballNumber;
				}
				// The cue ball reaching a Detector wipes the score. `firstHit` becomes 10, which
				// fails the lowest-ball test, so later Detector hits on this path add nothing.
				if ( objectName.Contains("Detector") && ( ballNumber == 0 ) && ( firstHit == Ball_Spin_9Ball.lowestball ) )
				{
					hitCount = 0;
					firstHit = 10;
				}
			}
		}
	}
	
	/// <summary>
	/// Computer ball in hand, started after two frames. It places the cue ball in the kitchen at
	/// rack start; otherwise it chooses a Detector for the lowest ball and sets up behind it.
	/// </summary>
	public virtual System.Collections.IEnumerator RelocateBall()
	{
		relocating = true;
		yield return null;
		yield return null;
		if ( kitchenstart )
		{
			transform.position = new Vector3(-7.35f, 4.47f, 0);
		}
		else
		{
			Vector3[] points = new Vector3[6];
			points[0] = GameObject.Find("Detector1").transform.position;
			points[1] = GameObject.Find("Detector2").transform.position;
			points[2] = GameObject.Find("Detector3").transform.position;
			points[3] = GameObject.Find("Detector4").transform.position;
			points[4] = GameObject.Find("Detector5").transform.position;
			points[5] = GameObject.Find("Detector6").transform.position;
			Vector3 lowest = points[0];
			// Takes Detectors no farther than the current pick, whose ray from the lowest ball
			// reaches a Detector first. If the first Detector is blocked, the second is used as
			// the starting pick.
			for ( n = 0; n < 6; n++ )
			{
				if ( ! ( Vector3.Distance(Ball_Control_9Ball.worldposition[Ball_Spin_9Ball.lowestball], points[n]) > Vector3.Distance(Ball_Control_9Ball.worldposition[Ball_Spin_9Ball.lowestball], lowest) ) )
				{
					RaycastHit hitrac = new RaycastHit();
					Vector3 ndir = points[n] - Ball_Control_9Ball.worldposition[Ball_Spin_9Ball.lowestball];
					bool r = Physics.Raycast(Ball_Control_9Ball.worldposition[Ball_Spin_9Ball.lowestball], ndir, out hitrac, 200f);
					if ( r )
					{
						if ( hitrac.transform.name.Contains("Detector") )
						{
							lowest = points[n];
						}
						else
						{
							if ( n == 0 )
							{
								lowest = points[1];
							}
						}
					}
				}
			}
			Vector3 dir2 = lowest - Ball_Control_9Ball.worldposition[Ball_Spin_9Ball.lowestball];
			// Puts the cue ball 2 units behind the lowest ball on the line from the Detector
			// through it.
			transform.position = Ball_Control_9Ball.worldposition[Ball_Spin_9Ball.lowestball] - dir2.normalized * 2;
			// Same table limits as the hand-drag code in `Update`, then the same overlap walk.
			if ( ! ( transform.position.z <= 5.9f ) )
			{
				float temp_z = 5.9f;
				Vector3 temp3_2 = transform.position;
				temp3_2.z = temp_z;
				transform.position = temp3_2;
			}
			if ( ! ( transform.position.z >= -5.98f ) )
			{
				float temp_z2 = -5.98f;
				Vector3 temp3_4 = transform.position;
				temp3_4.z = temp_z2;
				transform.position = temp3_4;
			}
			if ( ! ( transform.position.x <= 12.5f ) )
			{
				float temp_x = 12.5f;
				Vector3 temp2_6 = transform.position;
				temp2_6.x = temp_x;
				transform.position = temp2_6;
			}
			if ( ! ( transform.position.x >= -12.5f ) )
			{
				float temp_x2 = -12.5f;
				Vector3 temp2_8 = transform.position;
				temp2_8.x = temp_x2;
				transform.position = temp2_8;
			}
			if ( ! ( transform.position.x >= -11 ) )
			{
				if ( ( transform.position - new Vector3(-6, 4.47f, 0) ).magnitude > 8 )
				{
					transform.position = ( transform.position - new Vector3(-6, 4.47f, 0) ).normalized * 8 + new Vector3(-6, 4.47f, 0);
				}
			}
			if ( ! ( transform.position.x <= 11 ) )
			{
				if ( ( transform.position - new Vector3(6, 4.47f, 0) ).magnitude > 8 )
				{
					transform.position = ( transform.position - new Vector3(6, 4.47f, 0) ).normalized * 8 + new Vector3(6, 4.47f, 0);
				}
			}
			bool flag = false;
			Collider[] colls = Physics.OverlapSphere(transform.position, 0.5f);
			while ( ! flag && ( (colls.Length > 1) || ( ( colls.Length == 1 ) && colls[0].name != transform.name ) ) )
			{
				if ( transform.position.x > 0.5f )
				{
					float temp_x3 = transform.position.x - 0.01f;
					Vector3 temp2_10 = transform.position;
					temp2_10.x = temp_x3;
					transform.position = temp2_10;
				}
				if ( transform.position.x < -0.5f )
				{
					float temp_x4 = transform.position.x + 0.01f;
					Vector3 temp2_12 = transform.position;
					temp2_12.x = temp_x4;
					transform.position = temp2_12;
				}
				if ( ! ( transform.position.x > 0.5f ) )
				{
					if ( ! ( transform.position.x < -0.5f ) )
					{
						if ( transform.position.z > 0.5f )
						{
							float temp_z3 = transform.position.z - 0.01f;
							Vector3 temp3_6 = transform.position;
							temp3_6.z = temp_z3;
							transform.position = temp3_6;
						}
						if ( transform.position.z < -0.5f )
						{
							float temp_z4 = transform.position.z + 0.01f;
							Vector3 temp3_8 = transform.position;
							temp3_8.z = temp_z4;
							transform.position = temp3_8;
						}
						if ( ! ( transform.position.z > 0.5f ) )
						{
							if ( ! ( transform.position.z < -0.5f ) )
							{
								float temp_x5 = transform.position.x - 2;
								Vector3 temp2_14 = transform.position;
								temp2_14.x = temp_x5;
								transform.position = temp2_14;
								flag = true;
							}
						}
					}
				}
				colls = Physics.OverlapSphere(transform.position, 0.5f);
			}
		}
		// Publishes the new position at once, so the shot planner that follows sees it.
		worldposition[mynumber] = transform.position;
		transform.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
		transform.GetComponent<Rigidbody>().angularVelocity = new Vector3(0, 0, 0);
		CameraControl.whitegrabbed = false;
		relocating = false;
	}
	
	/// <summary>
	/// Aiming preview. It sphere-casts a radius-0.5 ball along `dir1` and draws green for a clear
	/// path or a path into a Detector, red for the cue path, and white for the lines after a ball
	/// contact. At a cushion it recurses with the reflected direction and reduced force, and it
	/// stops once the force is not positive.
	/// </summary>
	public virtual void GameTrajectories(Vector3 ball1pos, Vector3 dir1, float force1)
	{
		if ( force1 > 0 && Ball_Spin_9Ball.allstopped )
		{
			RaycastHit[] rs = null;
			
			rs = Physics.SphereCastAll(ball1pos, 0.5f, dir1, force1 + 0.5f);
			if ( ( rs.Length ) > 0 )
			{
				Vector3 hitpoint = default(Vector3);
				Vector3 hitpoint2 = default(Vector3);
				string objectName = string.Empty;
				float distance = 1000;
				for ( n = 0; n < (rs.Length); n++ )
				{
					// Keeps the nearest hit, skipping the cue ball itself and "Losa". The 1000
					// starting value doubles as the "nothing hit" marker.
					if ( ! ( rs[n].distance >= distance ) )
					{
						if ( rs[n].transform.name != "Ball 0" && ( rs[n].transform.name != "Losa" ) )
						{
							hitpoint = rs[n].transform.position;
							objectName = rs[n].transform.name;
							// Reflects the object ball's centre through the contact point, which
							// gives the moving ball's centre at contact.
							hitpoint2 = hitpoint - ( ( float ) 2 ) * ( hitpoint - rs[n].point );
							distance = rs[n].distance;
						}
					}
				}
				if ( distance == 1000 || ( objectName.Contains("Detector") ) )
				{
					traj.DrawTsRay(ball1pos, dir1 * force1, Color.green);
				}
				if ( objectName.Contains("Ball") && ( objectName != "Ball 0" ) )
				{
					hitCount++;
					Vector3 finaldir2 = hitpoint - hitpoint2;
					float theta1 = Mathf.Atan2(dir1.x, dir1.z);
					float theta2 = Mathf.Atan2(finaldir2.x, finaldir2.z);
					float thetadiff = theta1 - theta2;
					float newforce = force1 - ( ( hitpoint2 - ball1pos ) ).magnitude;
					// The object ball's line points from the contact centre through its own centre
					// and is scaled by the remaining force × cos of the deflection. The cue ball's
					// line is perpendicular and scaled by −sin.
					traj.DrawTsRay(hitpoint, ( finaldir2 ) * newforce * Mathf.Cos(thetadiff), Color.white);
					Vector3 to = Vector3.Cross(finaldir2, new Vector3(0, 1, 0)).normalized;
					traj.DrawTsRay(hitpoint2, to * newforce * ( - Mathf.Sin(thetadiff) ), Color.white);
					traj.DrawTsRay(ball1pos, hitpoint2 - ball1pos, Color.red);
				}
				else
				{
					// Banda5 and Banda2 reflect x at ±12.5, and the other four Banda objects
					// reflect z at ±5.99. Each draws the red segment up to the wall before
					// recursing.
					if ( ( objectName == "Banda5" ) || ( objectName == "Banda2" ) )
					{
						hitCount++;
						if ( objectName == "Banda5" )
						{
							hitpoint.x = -12.5f;
						}
						else
						{
							hitpoint.x = 12.5f;
						}
						hitpoint.y = ball1pos.y;
						if ( dir1.x == 0 )
						{
							dir1.x = 0.00000000001f;
						}
						float m = dir1.z / dir1.x;
						hitpoint.z = ball1pos.z + ( ( hitpoint.x - ball1pos.x ) * m );
						Vector3 finaldir2_2 = new Vector3(-dir1.x, 0, dir1.z);
						float force2 = ( force1 - Vector3.Distance(hitpoint, ball1pos) );
						traj.DrawTsRay(ball1pos, hitpoint - ball1pos, Color.red);
						GameTrajectories(hitpoint, ( ( finaldir2_2 ) ), force2);
					}
					if ( ( ( objectName == "Banda1" ) || ( objectName == "Banda3" ) || ( objectName == "Banda4" ) ) ||
					    ( objectName == "Banda6" ) )
					{
						hitCount++;
						if ( ( objectName == "Banda3" ) || ( objectName == "Banda4" ) )
						{
							hitpoint.z = -5.99f;
						}
						else
						{
							hitpoint.z = 5.99f;
						}
						hitpoint.y = ball1pos.y;
						if ( dir1.z == 0 )
						{
							dir1.z = 0.00000000001f;
						}
						float slope = dir1.x / dir1.z;
						hitpoint.x = ball1pos.x + ( ( hitpoint.z - ball1pos.z ) * slope );
						Vector3 finaldir2 = new Vector3(dir1.x, 0, -dir1.z);
						float force2 = ( force1 - Vector3.Distance(hitpoint, ball1pos) );
						traj.DrawTsRay(ball1pos, hitpoint - ball1pos, Color.red);
						GameTrajectories(hitpoint, ( ( finaldir2 ) ), force2);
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
