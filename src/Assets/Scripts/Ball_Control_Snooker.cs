/*
 * Controls one snooker ball per instance. mynumber 0 is the cue ball, 1 to 15 are the reds and 16
 * to 21 are the colours, and all instances share static arrays such as pocketed, ballmotion and
 * worldposition indexed by that number. Mouse or touch input sets deltax/deltay, CueStickControl
 * turns them into the cue pose, aim line and preview, and Update animates the stick and launches
 * the cue ball with spin. LateUpdate detects pots and scores them; on the cue ball, once all balls
 * stop, it settles fouls, targets and turns. RPC methods mirror these changes to online peers,
 * while RelocateBall, ComputerShot and DrawTrajectories place and aim for the computer opponent.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Ball_Control_Snooker : MonoBehaviour {	
	/// <summary>
	/// Shared by every ball. Each instance writes slot mynumber in LateUpdate as (linear speed +
	/// angular speed) * 0.666, and a value under 1 on the table makes that ball stop outright.
	/// </summary>
	public static float[] ballmotion;
	/// <summary>
	/// Entries are multiplied by Screen.width and Screen.height into ballx and bally, so each one
	/// is used as a 0-to-1 viewport fraction of a ball's screen position.
	/// </summary>
	public static Vector3[] ballposition;
	/// <summary>
	/// Set when ComputerShot commits to aiming and cleared by the cue ball's end-of-shot block.
	/// While it is set, Update starts neither RelocateBall nor ComputerShot again.
	/// </summary>
	public static bool computershot;
	/// <summary>
	/// Each ball copies its own position into its slot every Update. RelocateBall and ComputerShot
	/// read the other balls' positions from here.
	/// </summary>
	public static Vector3[] worldposition;
	/// <summary>
	/// Raised for one frame by AllBack. While it is true, every ball's Update snaps back to its
	/// lastposition and lastrotation.
	/// </summary>
	public static bool allback;
	/// <summary>
	/// Counts recursive DrawTrajectories calls for one simulated shot. Callers zero it first, and
	/// any call past 50 returns at once, which bounds the branching at balls and cushions.
	/// </summary>
	public static int drawcalls;
	/// <summary>
	/// True while the foul dialog in OnGUI awaits a choice. Aiming, dragging, mouse-up and the
	/// whole input part of Update are skipped until a button clears it.
	/// </summary>
	public static bool faultquestion;
	/// <summary>
	/// Set together with flagFoul2 after a foul on mobile and cleared by either dialog button.
	/// flagFoul2 makes the next touch release keep the white held instead of dropping it.
	/// </summary>
	public static bool flagFoul1;
	public static bool flagFoul2;
	public static bool prevmotion;
	/// <summary>
	/// One slot per ball number, with 0 for the cue ball and 21 for the highest colour. A ball is
	/// flagged once when it drops below the table and cleared again when it is respotted.
	/// </summary>
	public static bool[] pocketed = new bool[22];
	
	/// <summary>
	/// Set by a right-click in practice mode. While it is set the collider is a trigger, so the
	/// ball can be dragged through others. It is dropped when the button is released, when the ball
	/// touches a cushion or when it falls under the table surface.
	/// </summary>
	public bool ballGrabbed;
	public float ballx;
	public float bally;
	public GameObject cuestick;
	public float currentcueangle;
	public float deltax;
	public float deltay;
	/// <summary>
	/// Rack position captured in Start before rerack adds jitter. rerack and Respotwhite put the
	/// ball back relative to it.
	/// </summary>
	public Vector3 initpos;
	/// <summary>
	/// Pose saved while the aim line is showing and again at launch, so the 'b' key and AllBack can
	/// undo the last shot.
	/// </summary>
	public Vector3 lastposition;
	public Quaternion lastrotation;
	/// <summary>
	/// Ball number. It must match the number after 'Ball ' in the GameObject name, because
	/// collisions and simulated hits parse that name to identify balls.
	/// </summary>
	public int mynumber;
	public Material[] nonreflective;
	public string[] phrases;
	/// <summary>
	/// Set when the shot is released. Update then drives the stick forward and launches the ball
	/// once the stick reaches it.
	/// </summary>
	public bool pushstick;
	public GameObject shootingline;
	public GameObject shootinglineEnd;
	public GameObject spinball;
	public GameObject stick;
	public float stickvel;
	public float currentxpos;
	/// <summary>
	/// While this is true and the white is held, Update confines the cue ball to a strip at the
	/// left end of the table. It is cleared when a shot is launched.
	/// </summary>
	public bool kitchenstart;
	public GUISkin skinrest;
	
	private float angvelmult;
	private bool allcoloredout;
	private int allHits;
	private bool amIpocketed;
	private Vector3 ballPos;
	private bool computingshot;
	private int cushionsHit;
	private int firstHit;
	private int hitCount;
	/// <summary>
	/// Shared loop counter used by several methods. ComputerShot also sets it to 2000, both to
	/// leave its strength loop and to mark that a pot was found.
	/// </summary>
	private int i;
	private bool incenter;
	private Collider[] colls;
	private UnityScript.Lang.Array lastDeltas = new UnityScript.Lang.Array();
	private int lowercolored;
	private int m;
	private int n;
	private float maxwidth;
	private float maxheight;
	/// <summary>
	/// Last ball-to-ball impact as 'name#speed'. OnCollisionEnter writes it only when the relative
	/// speed exceeds 1.
	/// </summary>
	private string collisioninfo = "";
	private Vector3 p;
	private bool paused;
	private bool relocating;
	private bool scanmode;
	/// <summary>
	/// World point under the pointer at table height 4.46013. Its offset from the ball, times 20,
	/// becomes deltax and deltay.
	/// </summary>
	private Vector3 shootpointer;
	private Ball_Spin_Snooker spinScript;
	private float tempanglex;
	private float tempanglexy;
	private float tempangley;
	private float tempanglez;
	private float templine;
	/// <summary>
	/// Ball the computer is aiming for. DrawTrajectories credits pocket detectors only in
	/// simulations whose first ball hit equals it.
	/// </summary>
	private int targetball;
	/// <summary>
	/// Number taken from the name of the last pocket detector reached in a simulation.
	/// </summary>
	private int targetpocket;
	private float touchdist;
	private TrajectoriesControl traj;
	private GameObject trajectories;
	private int tempscoreadd;
	/// <summary>
	/// Scales the aim vector into launch velocity, and shrinks as the spin settings grow.
	/// </summary>
	private float velmult;
	
	/// <summary>
	/// Returns the pending impact text and empties it. Each impact is therefore reported at most
	/// once, and the result is empty when none has happened since the last call.
	/// </summary>
	public virtual string CollisionInfo () {
		string s = collisioninfo;
		collisioninfo = "";
		return s;
	}
		
	public virtual void CueStickControl () {
		if (!faultquestion) {
			float d;
			// Example: a drag of (300, 400) has length 500, so d is about 2.38 and the vector
			// becomes (126, 168). The direction is kept and the strength is capped at 210.
			if (new Vector2(deltax,deltay).magnitude > 210) { // Limitar la longitud del vector que gira el pi­olo
				d = new Vector2(deltax,deltay).magnitude / 210;
				deltax = deltax / d;
				deltay = deltay / d;
			}
			// Orienta el pi­olo
			float ang = (Mathf.Atan2(deltax,deltay) * Mathf.Rad2Deg);	
			Vector3 cueAngles = cuestick.transform.eulerAngles;
			cueAngles.y = ang - 90;
			cuestick.transform.eulerAngles = cueAngles;
			currentcueangle = cuestick.transform.eulerAngles.y;
			float l=new Vector2(deltax,deltay).magnitude;
			// Mueve el pi­olo
			float ox = l / 50;
			Vector3 stickPos = stick.transform.localPosition;
			stickPos.x = ox;
			stick.transform.localPosition = stickPos; 
		
			// Traza el vector de direccion
			float ls = l / 10;
			Vector3 lineScale = shootingline.transform.localScale;
			lineScale.x = ls;
			shootingline.transform.localScale = lineScale;
			float xx = - shootingline.transform.localScale.x;
			Vector3 endPos = shootinglineEnd.transform.localPosition;
			endPos.x = xx;
			shootinglineEnd.transform.localPosition = endPos;
		
			// Colorea el vector de direccion segun la longitud del mismo
			UnityEngine.MeshRenderer odotColor;
			Color colorin;
			odotColor = (MeshRenderer)shootingline.GetComponent<Renderer>();
			// Red rises and green falls with strength. l = 105 gives (0.5, 0.5, 0.1, 0.3), and l =
			// 210 gives full red.
			colorin = new Color(l/210,1 - l/210,0.1f,0.3f);
			odotColor.material.color = colorin;
			odotColor = (MeshRenderer)shootinglineEnd.GetComponent<Renderer>();
			odotColor.material.color = colorin;
		
			// Envia a los participantes de matchs online los comandos para el color del vector de direccion
			if (GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin && GUISettingss.myturn == GUINavegation.currentplayer) {
				GetComponent<NetworkView>().RPC("RemoteColor", RPCMode.Others, colorin.r, colorin.g, colorin.b, colorin.a);
			}
			// Llama a la funcion para trazar las trayectorias
			if (GUISettingss.selectionMode <= 1 && GUISettingss.trajectories && GUINavegation.currentplayer == 1) {
				if (GUISettingss.selectionMode == 1 && ! GUISettingss.computer) {
					return;
				}
				GameTrajectories(transform.position, new Vector3(-deltax, 0, -deltay).normalized, l * 0.5F );
			}
		}
	}
	
	/// <summary>
	/// Clamps height on every physics step so a ball cannot rise above the table surface after a
	/// hard impact. The threshold sits a hair above the value it snaps to, so a ball resting at the
	/// surface is left alone.
	/// </summary>
	public virtual void FixedUpdate () {
		if (transform.position.y > 4.460135f) {
			float yy = 4.46013f;
			Vector3 vvv = transform.position;
			vvv.y = yy;
			transform.position = vvv;
		}
	}
	
	/// <summary>
	/// Aims while the stick is visible. The mouse is projected into the world at the depth of
	/// shootpointer, and the offset from the ball then drives CueStickControl.
	/// </summary>
	public virtual void OnMouseDrag () {
		if (!faultquestion) {
			if (GUINavegation.directcamera == true) { 
				return; 
			}
			if (stick.GetComponent<Renderer>().enabled == true) {
				if (GUISettingss.selectionMode <= 1 || (GUISettingss.selectionMode == 2 && GUISettingss.myturn == GUINavegation.currentplayer)) {
					if (GUISettingss.selectionMode == 1 && GUISettingss.computer && GUINavegation.currentplayer == 2) {
						return;
					}	
					// Viewport z is the distance from the camera, which ScreenToWorldPoint needs
					// as the depth that puts the pointer on the ball's plane.
					Vector3 ballPos = Camera.main.WorldToViewportPoint(shootpointer);
					Vector3 p = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, ballPos.z));
					shootpointer.x = p.x;
					shootpointer.y = 4.46013f;
					shootpointer.z = p.z;
					// Scaled by 20, so a pointer about 10.5 units away reaches the 210 strength
					// cap.
					deltax = (shootpointer.x - transform.position.x) * 20;
					deltay = (shootpointer.z - transform.position.z) * 20;
					CueStickControl();
				}
			}
		}
	}
	
	/// <summary>
	/// On desktop, releasing the mouse fires the shot. It plays the cue sound at volumeFX times
	/// strength over 50, hides the aim line and sets pushstick for Update.
	/// </summary>
	public virtual void OnMouseUp () {
		if (! PlayIntroSound.isMobile && ! faultquestion) {
			if (stick.GetComponent<Renderer>().enabled == true) { // Para pulsar el efecto con el boton
				if (GUISettingss.selectionMode == 1 && GUISettingss.computer && GUINavegation.currentplayer == 2) {
					return;
				}
				if (GUINavegation.directcamera == true) {
					GUINavegation.swapcam = true;
				}
				GUINavegation.allowswap = false;
				cuestick.GetComponent<AudioSource>().volume = GUISettingss.volumeFX * (new Vector2 (deltax,deltay).magnitude / 50);
				cuestick.GetComponent<AudioSource>().Play();
				shootingline.gameObject.GetComponent<Renderer>().enabled = false;
				shootinglineEnd.gameObject.GetComponent<Renderer>().enabled = false;				
				pushstick = true;
			}
			CameraControl.cameraRotable = true;
			CameraControl.cameraZoom = true;
		}
		else if ( PlayIntroSound.isMobile && !faultquestion) {
			// On mobile the shot fires from Update instead, so releasing here only drops a held
			// cue ball.
			if (CameraControl.whitegrabbed && mynumber == 0 && ! faultquestion) { // Suelta la bola blanca si est asida (para las plataformas mviles)
				GetComponent<Rigidbody>().velocity = new Vector3(0,0,0);
				GetComponent<Rigidbody>().angularVelocity = new Vector3(0,0,0);
				CameraControl.whitegrabbed = false;
			}
		}
		// Camera rotation and zoom are re-enabled on every release, whichever branch ran.
		CameraControl.cameraRotable = true;
		CameraControl.cameraZoom = true;
	}
	
	/// <summary>
	/// Prefixes the ball number. Ball 3 with pending 'Ball 0#4.2' yields '3*Ball 0#4.2', and no
	/// pending impact yields an empty string.
	/// </summary>
	public virtual string OnRecord () {
		string s = CollisionInfo();
		return (s == "" ? s : mynumber+"*" + s);
	}
	
	public virtual IEnumerator SendMsg ( string msg ) {
		WWWForm form = new WWWForm(); 
		form.AddField( "ajx_user", (GUIQuabetix.userid) ); 
		form.AddField( "ajx_name", (GUIQuabetix.status+GUIQuabetix.username) ); 	
		form.AddField( "ajx_last", (GUIQuabetix.lastID) );         
		form.AddField( "ajx_zone", (0) );
		form.AddField( "rnd", (36843314) );
		form.AddField( "ajx_line", (msg) );
		form.AddField( "ajx_lbiu", ("000") );
		form.AddField( "ajx_lclr", (0) );

	    WWW hs_send = new WWW (GUIQuabetix.servername+"aroom.php", form);
	    yield return hs_send;
	    if ( !string.IsNullOrEmpty (hs_send.error) ){
	        print( "SendMsg Error: "+hs_send.error );
	    }
	}
	
	/// <summary>
	/// Only stores the text in AudioPhrases.toSpeak; nothing is played here.
	/// </summary>
	public virtual void SpeakString ( string s ) {
		AudioPhrases.toSpeak = s;
	}
	
	///// NETWORK FUNCTIONS /////
	
	[RPC]
	public virtual void ChangeRemotePlayer ( string initphrase, NetworkMessageInfo info ) {
		Ball_Spin_Snooker.lastred = false; // Cancels the last red ball flag if the turn changes
		if (GUINavegation.currentplayer == 1) {
			GUINavegation.currentplayer = 2;
			SpeakString ( initphrase + "Your turn Player 2");
		}
		else {
			GUINavegation.currentplayer = 1;
			SpeakString ( initphrase + "Your turn Player 1");
		}		
		NetworkLevelLoad.changeOwner = true;
	}
	
	[RPC]
	public virtual void PlayHit ( float volumen ) {
		GetComponent<AudioSource>().volume = GUISettingss.volumeFX * volumen;		
		GetComponent<AudioSource>().volume = GetComponent<AudioSource>().volume * GetComponent<AudioSource>().volume;		
		GetComponent<AudioSource>().Play();
	}
	
	[RPC]
	public virtual void RemoteColor ( float rr, float gg, float bb, float aa ) {
		UnityEngine.MeshRenderer odotColor;
		Color colorin;
		colorin = new Color(rr,gg,bb,aa);
		
		odotColor = (MeshRenderer)shootingline.GetComponent<Renderer>();
		odotColor.material.color = colorin;
		odotColor = (MeshRenderer)shootinglineEnd.GetComponent<Renderer>();
		odotColor.material.color = colorin;
	}
	
	[RPC]
	public virtual void RemoteFinishGame ( string winner ) {
		// Mirrors the game end on the peer: it stores the winner, announces that player and sets
		// finished.
		GUINavegation.winner = winner;
		if (GUINavegation.winner == GUISettingss.player1) {
			SpeakString("Player1 is the winner");
		}
		else {
			SpeakString("Player2 is the winner");
		}
		GUINavegation.finished = true;
	}
	
	[RPC]
	public virtual void RemotePhrase () {
		// The peer draws its own random index, so it may speak a different phrase than the scorer.
		// The int overload of Random.Range returns 0 to 15.
		SpeakString(phrases[(int)(Mathf.Round(Random.Range(0,16)))]); // Speak last phrase remotely
	}
	
	[RPC]
	public virtual void RemoteScore ( int turns1, int turns2, int score1, int score2, int rounds1, int rounds2 ) {
		// Overwrites all six counters with the sender's values, so the shooter's client decides
		// the scores.
		GUINavegation.turns1 = turns1;
		GUINavegation.turns2 = turns2;
		GUINavegation.score1 = score1;
		GUINavegation.score2 = score2;
		GUINavegation.rounds1 = rounds1;
		GUINavegation.rounds2 = rounds2;
	}
	
	///// END NETWORK FUNCTIONS /////
	
	public virtual IEnumerator AllBack () { // Returns the balls to their positions before the shot
		allback = true;
		yield return null;
		allback = false;
		pocketed[0] = false;
	}
	
	/// <summary>
	/// Counts a finished turn for the outgoing player, switches currentplayer and announces the new
	/// player with the given prefix, such as 'Foul. '.
	/// </summary>
	public virtual void changeplayer ( object initphrase ) {
		Ball_Spin_Snooker.lastred = false; // Cancels the last red ball flag if the turn changes
		if (GUINavegation.currentplayer == 1) {
			GUINavegation.turns1++;
			GUINavegation.currentplayer = 2;
			SpeakString(initphrase + "Your turn Player 2");
		}
		else {
			GUINavegation.turns2++;
			GUINavegation.currentplayer = 1;
			SpeakString(initphrase + "Your turn Player 1");
		}
	}
	
	public virtual void LateUpdate () {
		// Save projectiles positions
		if (GUINavegation.isreplaying == false && GUINavegation.isplaybackonline == false) {
			// Each ball saves its pose into the GUINavegation arrays. Start restores from them
			// when the game is not a restart.
			if (GUINavegation.savepositions == true) {
				GUINavegation.savingcount++;
				GUINavegation.savedposition[mynumber] = transform.position;
				GUINavegation.savedrotation[mynumber] = transform.rotation;
			}
			// Locate balls grabbed by the mouse (Takes the right click of the mouse to relocate a ball)
			if (transform.position.y < 4.0f && ballGrabbed == true) { 
				ballGrabbed = false;
				CameraControl.cameraGrabbed = false;
				GetComponent<Collider>().isTrigger = false;
			}
			// Locates balls at initial position if it falls under the pocket (It falls to the ground by gravity)
			if (transform.position.y < -3) {
				if (pocketed[mynumber] == false) {
					transform.position = GUINavegation.initposition[mynumber];  
				}
				else {
					transform.position = new Vector3(0,3.5f,-7.45f);
				}
				GetComponent<Rigidbody>().velocity = new Vector3(0,0,0);// Stops the ball from falling down
				GetComponent<Rigidbody>().angularVelocity = new Vector3(0,0,0);// Stops the ball from falling down
			}
			// Save the speed of projectiles and cue ball
			ballmotion[mynumber] = (GetComponent<Rigidbody>().velocity.magnitude + GetComponent<Rigidbody>().angularVelocity.magnitude) * 0.666f;
		
			// Stops the projectiles if it is slow.
			if ((transform.position.y > 4.300F) && ballmotion[mynumber] < 1) {
				GetComponent<Rigidbody>().velocity = new Vector3(0,0,0);
				GetComponent<Rigidbody>().angularVelocity = new Vector3(0,0,0);
			}
		}
		////////////////////////////////
		/////// REPLAY ON PLAYBACK /////
		////////////////////////////////
		if (GUINavegation.isplaybackonline == true) {
			ballmotion[mynumber] = 10; // Defines the projectiles motion as if they were always moving when replaying onine for compatibility
		}
		
		//// PLAYING PROJECTILE STUFF, AS POTTING AND RESPOSITION OF HIS OWN PROJECTILE, AS WELL AS FOR THE CUE BALL
		if (GUINavegation.isreplaying == false) {
			// Offline, every client runs the rules. Online, only the shooter's client does, and
			// only after a shot has started, so points are counted once and then sent out by RPC.
			if (GUISettingss.selectionMode < 2 || (GUISettingss.selectionMode == 2 && GUISettingss.myturn == GUINavegation.currentplayer && GUINavegation.shotstarted == true)) { // Para ver quien hace las funciones de limpiar las bolas
				// A ball under 4.0 that is not held and not yet flagged counts as potted. The flag
				// makes this fire once per pot.
				if (transform.position.y < 4.0F && ballGrabbed == false && pocketed[mynumber] == false) { // If pocketed
					pocketed[mynumber] = true;
					if (GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin) {
						GetComponent<NetworkView>().RPC("RemotePocketed", RPCMode.Others, mynumber);
					}
					// OnCollisionEnter sets validshot only on a legal first contact, so pots after
					// an illegal first contact score nothing.
					if (GUINavegation.validshot == true) {
						// Scores a red on a red turn, or a colour on a colour turn only if it is
						// the ball first struck.
						if ((Ball_Spin_Snooker.redballs && mynumber < 16 && mynumber > 0) || (! Ball_Spin_Snooker.redballs && mynumber > 15 && Ball_Spin_Snooker.firsthit == mynumber)) { // if pocketed red or colored
							Ball_Spin_Snooker.goodshot = true;							
							if (Ball_Spin_Snooker.redballs) { // Red pocketed
								// Scans colours 16 to 21. A red scores 1 only when none of them is
								// flagged pocketed at this moment.
								allcoloredout = true;
								for (i = 21; i > 15; i--) {
									if (pocketed[i]) {
										allcoloredout = false;
									}
								}
								if (allcoloredout == true) {
									tempscoreadd = 1; // Adds one point for not potting a colored after pocketing a red.
								}
								else {
									tempscoreadd = 0; // Otherwise
								}
							}
							else { // Color pocketed
								// Colour values follow the ball number: 16 scores 2 and 21 scores
								// 7.
								tempscoreadd = mynumber - 14;
							}
							if (mynumber == 0) { // The cue ball scores nothing
								tempscoreadd = 0;
							}
							// tempscore collects this shot's points, so later rules can take back
							// exactly those points if the shot turns into a foul.
							if (tempscoreadd > 0) {
								if (GUINavegation.currentplayer == 1) {
									GUINavegation.score1 += tempscoreadd;
									GUINavegation.tempscore += tempscoreadd;
								}
								else {
									GUINavegation.score2 += tempscoreadd;
									GUINavegation.tempscore += tempscoreadd;
								}
								SpeakString(phrases[(int)(Mathf.Round(Random.Range(0,16)))]);
								if (GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin) {
									GetComponent<NetworkView>().RPC("RemotePhrase", RPCMode.Others);
									GetComponent<NetworkView>().RPC("RemoteScore", RPCMode.Others, GUINavegation.turns1, GUINavegation.turns2, GUINavegation.score1, GUINavegation.score2, GUINavegation.rounds1, GUINavegation.rounds2);
								}
							}
						}
					}
					if (mynumber > 0) {
						GUINavegation.ballpocketed = true;
					}				
					// True only when reds 1 to 15 are all flagged pocketed.
					Ball_Spin_Snooker.allredsin = true;
					for (i = 1; i < 16; i++) {
						if (pocketed[i] == false) {
							Ball_Spin_Snooker.allredsin = false;
						}
					}
					// lastred marks that the pot which emptied the reds was itself a red, so one
					// free colour follows.
					if (mynumber < 16 && mynumber > 0 && Ball_Spin_Snooker.allredsin == true) {
						Ball_Spin_Snooker.lastred = true; // With all reds pocketed, this is the last red ball.
					}
					// Checks object balls 1 to 21 only, so the cue ball never blocks the end of
					// the game.
					Ball_Spin_Snooker.allballsin = true; // Flag to test if balls are pocketed
					for (i = 1; i < 22; i++) {
						if (pocketed[i] == false) {
							Ball_Spin_Snooker.allballsin = false;
						}
					}
					if ( GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin) {
						GetComponent<NetworkView>().RPC("RemoteFlags",RPCMode.Others,Ball_Spin_Snooker.allredsin,Ball_Spin_Snooker.lastred);
					}
				}
			
				// Runs once per ball (guarded by amIpocketed), on the frame the balls come to
				// rest; prevmotion false with allstopped true marks that transition. A red potted
				// on a colour turn voids the shot and removes its points.
				if (mynumber < 16 && mynumber > 0 && pocketed[mynumber] == true && amIpocketed == false && GUINavegation.shotstarted == true && Ball_Spin_Snooker.allstopped == true && prevmotion == false) { // Reset final position if reds pocketed after all projectiles stop
					amIpocketed = true;
					if ( GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin) {
						GetComponent<NetworkView>().RPC("RemoteamIpocketed",RPCMode.Others,mynumber);
					}
					if ( GUINavegation.validshot == true && Ball_Spin_Snooker.redballs == false ) {
						GUINavegation.validshot = false;
						if (Ball_Spin_Snooker.goodshot == true) {
							if (GUINavegation.currentplayer == 1) {
								GUINavegation.score1 -= GUINavegation.tempscore;
							}
							else {
								GUINavegation.score2 -= GUINavegation.tempscore;
							}	
						}
						if ( GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin) {
							GetComponent<NetworkView>().RPC("RemoteScore",RPCMode.Others,GUINavegation.turns1, GUINavegation.turns2, GUINavegation.score1, GUINavegation.score2, GUINavegation.rounds1, GUINavegation.rounds2);
						}
					}
				}
	
				// lowercolored starts at 21, and the downward loop leaves it at the smallest
				// colour still on the table. The colour is respotted unless the reds are all gone,
				// no free colour is pending and it was the lowest one. Example: green 17 potted
				// while yellow 16 is still up gives lowercolored 16, and since 17 > 16 the green
				// is respotted.
				if (mynumber > 15 && pocketed[mynumber] == true && amIpocketed == false && GUINavegation.shotstarted == true && Ball_Spin_Snooker.allstopped == true && prevmotion == false) { // Reset final position if colors pocketed in the wrong order
					lowercolored = 21;
					amIpocketed = true;
					if ( GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin) {
						GetComponent<NetworkView>().RPC("RemoteamIpocketed",RPCMode.Others,mynumber);
					}
					for (i = 21; i > 15; i--) {
						if (pocketed[i] == false) {
							lowercolored = i;
						}
					}
					if (!Ball_Spin_Snooker.allredsin || (Ball_Spin_Snooker.allredsin && Ball_Spin_Snooker.lastred) || (Ball_Spin_Snooker.allredsin && Ball_Spin_Snooker.lastred == false && mynumber > lowercolored)) {
						ReposBall();
						if ( GUINavegation.validshot == true && Ball_Spin_Snooker.redballs == true ) {
							GUINavegation.validshot = false;
							if (Ball_Spin_Snooker.goodshot == true) {							
								if (GUINavegation.currentplayer == 1) {
									GUINavegation.score1 -= GUINavegation.tempscore;
								}
								else {
									GUINavegation.score2 -= GUINavegation.tempscore;
								}	
							}
							// Potting ball 19 or higher on a red turn also gives the opponent
							// mynumber - 18 points: ball 19 gives 1 and ball 21 gives 3.
							if (mynumber > 18) {
								if (GUINavegation.currentplayer == 1) {
									GUINavegation.score2 = GUINavegation.score2 + mynumber - 18;
								}
								else {
									GUINavegation.score1 = GUINavegation.score1 + mynumber - 18;
								}
							}
						}
						if ( GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin) {
							GetComponent<NetworkView>().RPC("RemoteReposBall",RPCMode.Others);
							GetComponent<NetworkView>().RPC("RemoteScore",RPCMode.Others,GUINavegation.turns1, GUINavegation.turns2, GUINavegation.score1, GUINavegation.score2, GUINavegation.rounds1, GUINavegation.rounds2);
						}
					}
				}
	
				// Runs on the cue ball once per transition to all-stopped. shotstarted is cleared
				// at once, so the block cannot repeat for the same shot.
				if (mynumber == 0 && GUINavegation.shotstarted == true && Ball_Spin_Snooker.allstopped == true && prevmotion == false) { // If cue ball is pocketed and all balls stopped, locate it
					computershot = false;
					GUINavegation.shotstarted = false;
					if (GUISettingss.selectionMode == 0) {
						GUINavegation.turns1++;
					}
					if (GUINavegation.shotcount > 5) {
						GUINavegation.checklicense = true;
					}
					// A scoring shot that ends with the white held or potted loses its points.
					if (Ball_Spin_Snooker.goodshot == true) {
						if (CameraControl.whitegrabbed == true || pocketed[0] == true) {
							if (GUINavegation.currentplayer == 1) {
								GUINavegation.score1 -= GUINavegation.tempscore;
							}
							else {
								GUINavegation.score2 -= GUINavegation.tempscore;
							}
							if ( GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin) {
								GetComponent<NetworkView>().RPC("RemoteScore",RPCMode.Others,GUINavegation.turns1, GUINavegation.turns2, GUINavegation.score1, GUINavegation.score2, GUINavegation.rounds1, GUINavegation.rounds2);
							}
						}
					}
					if (Ball_Spin_Snooker.goodshot == false && GUINavegation.validshot == true && pocketed[0] == false) { // Valid shot with nothing potted: the target resets and the turn changes
						if (Ball_Spin_Snooker.allredsin) {
							Ball_Spin_Snooker.redballs = false;
						}
						else {
							Ball_Spin_Snooker.redballs = true;
						}
						Spin_Dot_Snooker.changecolor = true;
						if (GUISettingss.selectionMode > 0) {
							changeplayer("");
							if (GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin) {	
								GetComponent<NetworkView>().RPC("ChangeRemotePlayer",RPCMode.Others,"");
							}
						}
					}
					if (Ball_Spin_Snooker.goodshot == true && GUINavegation.validshot == true && pocketed[0] == false) { // Good shot: the target alternates between reds and colors
						if (Ball_Spin_Snooker.allredsin) {
							Ball_Spin_Snooker.redballs = false;
						}
						else {
							// Example: after a red pot, redballs goes from true to false, so the
							// next target is a colour. After a colour pot it goes back to reds.
							Ball_Spin_Snooker.redballs = ! Ball_Spin_Snooker.redballs;
						}
						Spin_Dot_Snooker.changecolor = true;
					}
					if (Ball_Spin_Snooker.allredsin == true) {
						Ball_Spin_Snooker.redballs = false; // After reds are potted, now the target is the lowest colored ball.
						Spin_Dot_Snooker.changecolor = true;
					}
					if ( GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin) {
						GetComponent<NetworkView>().RPC("RemoteFlags2",RPCMode.Others,Ball_Spin_Snooker.redballs,Spin_Dot_Snooker.changecolor);
					}
					if (GUISettingss.selectionMode == 0) {
						// In practice mode, any shot that is illegal, scores nothing or loses the
						// white cancels a pending free colour.
						if (GUINavegation.validshot == false || Ball_Spin_Snooker.goodshot == false || pocketed[0] == true) {
							Ball_Spin_Snooker.lastred = false;
						}
					}					
					if (GUINavegation.validshot == false || pocketed[0] == true) { // Foul
						if ( PlayIntroSound.isMobile ) {
							flagFoul1 = true;
							flagFoul2 = true;
						}
						// Against the computer, a foul by the myturn side is settled at once with
						// no dialog. Other fouls go to the else branch, which shows the dialog
						// outside practice mode.
						if (GUISettingss.selectionMode == 1 && GUISettingss.computer && GUISettingss.myturn == GUINavegation.currentplayer ) {
							if (GUINavegation.currentplayer == 1) {
								// Fixed 4-point penalty to the other side.
								GUINavegation.score2 += 4;
							}
							else {
								GUINavegation.score1 += 4;
							}
							changeplayer("Foul. ");
							if (Ball_Spin_Snooker.allredsin) {
								Ball_Spin_Snooker.redballs = false; // After reds are potted, now the target is the lowest colored ball.
							}
							else {
								Ball_Spin_Snooker.redballs = true;
							}
							Spin_Dot_Snooker.changecolor = true;
							if(pocketed[0] == true) {
								CameraControl.whitegrabbed = true;
								if (GUISettingss.selectionMode == 0) { // Allow to use the left button of the mouse as "Moving to white"
									pocketed[0] = false;
									SpeakString("Foul. Relocate the ball");
								}
								// Respotwhite waits one frame, then puts the white back at its
								// rack spot, nudging it off any ball already there.
								StartCoroutine(Respotwhite());
							}
						}
						else {
							SpeakString("Foul");
							if(GUISettingss.selectionMode == 0) {
								if (Ball_Spin_Snooker.allredsin) {
									Ball_Spin_Snooker.redballs = false; 
								}
								else {
									Ball_Spin_Snooker.redballs = true;
								}
								Spin_Dot_Snooker.changecolor = true;							
								if(pocketed[0] == true) {
									kitchenstart = true;
									CameraControl.whitegrabbed = true;
									pocketed[0] = false;
									SpeakString("Relocate the ball");
									StartCoroutine(Respotwhite());
								}
							}
							else {
								// Opens the OnGUI foul dialog, which blocks input until a button
								// is chosen.
								faultquestion = true;
							}
							if ( GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin ) {
								GetComponent<NetworkView>().RPC("RemoteSpeak",RPCMode.Others,"Foul");
								GetComponent<NetworkView>().RPC("RemoteFaultQuestion",RPCMode.Others,1);
							}
						}
					}
					if (GUISettingss.selectionMode > 0 && Ball_Spin_Snooker.allballsin == true) { // If all balls pocketed, finishes the game
						// Equal scores still name player 2 as winner here. However, the game only
						// finishes when the scores differ; a tie respots the black instead.
						if (GUINavegation.score1 > GUINavegation.score2) {
							GUINavegation.winner = GUISettingss.player1;
						}
						else {
							GUINavegation.winner = GUISettingss.player2;
						}
						if ( GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin) {
							GetComponent<NetworkView>().RPC("RemoteScore",RPCMode.Others,GUINavegation.turns1, GUINavegation.turns2, GUINavegation.score1, GUINavegation.score2, GUINavegation.rounds1, GUINavegation.rounds2);
						}
						if (GUINavegation.score1 != GUINavegation.score2) {
							if (GUINavegation.winner == GUISettingss.player1) {
								SpeakString("Player1 is the winner");
							}
							else {
								SpeakString("Player2 is the winner");
							}
							GUINavegation.finished = true;
							if (GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin) {
								GetComponent<NetworkView>().RPC("RemoteFinishGame",RPCMode.Others,GUINavegation.winner);
							}
						}
						else {
							SpeakString("Tied Score");
							transform.position = GUINavegation.initposition[mynumber]; // Locates the cue ball again
							GetComponent<Rigidbody>().velocity = new Vector3(0,0,0); // Stops the ball from falling down
							GetComponent<Rigidbody>().angularVelocity = new Vector3(0,0,0);// Stops the ball from falling down	
							Ball_Spin_Snooker.allballsin = false;
							// Finds the black by the object name 'Ball 21', so that name must
							// exist in the scene.
							GameObject.Find("Ball 21").GetComponent<Ball_Control_Snooker>().ReposBall(); // Respots the black
							if (GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin) {
								GetComponent<NetworkView>().RPC("RemoteTie",RPCMode.Others);
							}
						}
					}
				}
			}
			// Recorded after the rules run, so the next frame can tell whether the balls have just
			// come to rest.
			if (mynumber == 0) {
				prevmotion = Ball_Spin_Snooker.allstopped; 
			}
		}
	}
	
	public virtual void OnCollisionEnter (Collision collision) {
		// Handles ball-to-ball impacts only (names containing 'Ball') and is skipped during
		// replays. Cushion impacts are handled at the end of the method.
		if (collision.gameObject.name.IndexOf("Ball") > -1 && GUINavegation.isreplaying == false && GUINavegation.isplaybackonline == false) {
			if (collision.relativeVelocity.magnitude > 1) {
				collisioninfo = collision.gameObject.name + "#" + collision.relativeVelocity.magnitude;
			}
			if (pocketed[mynumber] == false) { // To avoid playing sound when the ball is potted.
				// Example: a relative speed of 15 gives 0.5 + 0.2 = 0.7, which plays at 0.49 with
				// volumeFX 1 after squaring. Peers get the unsquared 0.7 and apply their own
				// volumeFX.
				float volumen = 0.5f + (collision.relativeVelocity.magnitude / 75); // It is mandatory to get this variable to be able to make the networked game sound like the master of the game.
				GetComponent<AudioSource>().volume = GUISettingss.volumeFX * volumen;
				GetComponent<AudioSource>().volume = GetComponent<AudioSource>().volume * GetComponent<AudioSource>().volume;
				GetComponent<AudioSource>().Play(); // Collision sound
				if (GUISettingss.selectionMode == 2) {
					GetComponent<NetworkView>().RPC("PlayHit",RPCMode.Others,volumen);
				}
			}
			if (mynumber == 0) {
				// hits is zeroed when a shot launches, so a value of 1 below means this is the cue
				// ball's first ball contact.
				GUINavegation.hits++;  // Counts the hits of the cue ball
			}
			// True after the free colour that follows the last red has passed. From then on, only
			// the lowest colour on the table is a legal first contact.
			bool allredsinout = Ball_Spin_Snooker.allredsin && Ball_Spin_Snooker.lastred == false;
			int lowestcolored = 0;
			if (allredsinout) {
				lowestcolored = 21;
				for (i = 21; i > 15; i--) { // Before the last red, this variable stores the lowest colored ball on the table.
					if (pocketed[i] == false) {
						lowestcolored = i;
					}
				}
			}
			// Reads the number after the five characters 'Ball ', so 'Ball 17' gives 17.
			int firstHit = int.Parse(collision.gameObject.name.Substring(5));
			// A first contact is legal when it is a red on a red turn, a colour on a colour turn,
			// or, during the clearance, exactly the lowest colour.
			if (mynumber == 0 && GUINavegation.hits == 1 && firstHit > 0) {  // If the cue ball hits a ball as a first contact
				if ( (firstHit < 16 && Ball_Spin_Snooker.redballs == true && allredsinout == false) || 
					(firstHit > 15 && Ball_Spin_Snooker.redballs == false && allredsinout == false) ||
					(firstHit == lowestcolored && allredsinout != false) ) {
					GUINavegation.validshot = true;
					if (GUINavegation.isplaybackonline == false) {
						// firsthit stays at 0 from launch unless the first contact was legal.
						Ball_Spin_Snooker.firsthit = int.Parse(collision.gameObject.name.Substring(5)); // Make the last ball touched the first to be taken into accountforpotted balls in the settings
					}
				}
			}
		}
		// Touching a cushion ends a right-click grab.
		if (collision.gameObject.name.IndexOf ("Banda") > -1) { // Collision with the sides of the table.
			ballGrabbed = false; // Releases the ball grabbing
			CameraControl.cameraGrabbed = false;
			GetComponent<Collider>().isTrigger = false;
		}
	}
	
	public virtual void OnGUI () {	
		// Only the cue ball instance draws the foul dialog, so it appears once.
		if (mynumber == 0 && faultquestion == true) {
			// After a foul, allows the other player to play.
			if (Screen.width < GUISettingss.widthLimit) {
				GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.AngleAxis(0, new Vector3(0, 1, 0)), new Vector3(1.0f*Screen.width/GUISettingss.widthLimit, 1.0f*Screen.width/GUISettingss.widthLimit, 1)); 
				maxwidth = GUISettingss.widthLimit;
				maxheight = GUISettingss.widthLimit * Screen.height/Screen.width;
			}
			else {
				maxwidth = Screen.width;
				maxheight = Screen.height;
			}
			GUI.skin = skinrest;
			GUI.Label(new Rect(maxwidth/2 - 300,maxheight/2 - 200,600,400), "", "box");
			// The buttons go to the side that did not foul: both players in mode 1 without the
			// computer, the human when the computer is on turn, or the online peer who is not on
			// turn.
			if ((GUISettingss.selectionMode == 1 && ! GUISettingss.computer) || (GUISettingss.selectionMode == 1 && GUISettingss.computer && GUISettingss.myturn != GUINavegation.currentplayer) || (GUISettingss.selectionMode == 2 && GUISettingss.myturn != GUINavegation.currentplayer) ) {
				GUI.Label(new Rect(maxwidth/2 - 200,maxheight/2 - 100,400,200), LanguageManager.GetText("FoulNextShot"));
				if (GUI.Button(new Rect(maxwidth/2 - 100,maxheight/2 + 80,90,60), LanguageManager.GetText("Play"))) { // Change the player after a foul for the following shot
					faultquestion = false;
					flagFoul1 = false;
					CameraControl.cameraRotable = false;
					// The penalty of 4 goes to the player not currently on turn. changeplayer then
					// hands the turn over, and the target resets to reds, or to colours once the
					// reds are gone.
					if (GUINavegation.currentplayer == 1) {
						GUINavegation.score2 += 4;
					}
					else {
						GUINavegation.score1 += 4;
					}
					changeplayer("");
					if (Ball_Spin_Snooker.allredsin) {
						Ball_Spin_Snooker.redballs = false; // After reds are potted, now the target is the lowest colored ball.
					}
					else {
						Ball_Spin_Snooker.redballs = true;
					}
					Spin_Dot_Snooker.changecolor = true;
					if (GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin) {
						GetComponent<NetworkView>().RPC("RemoteFaultQuestion", RPCMode.Others, 0);
						GetComponent<NetworkView>().RPC("RemoteScore",RPCMode.Others,GUINavegation.turns1, GUINavegation.turns2, GUINavegation.score1, GUINavegation.score2, GUINavegation.rounds1, GUINavegation.rounds2);
						GetComponent<NetworkView>().RPC("RemoteFlags2",RPCMode.Others, Ball_Spin_Snooker.redballs,Spin_Dot_Snooker.changecolor);
						GetComponent<NetworkView>().RPC("ChangeRemotePlayerLite",RPCMode.Others,"");
						NetworkLevelLoad.changeOwner = true;
					}
					if (pocketed[0]) {
						CameraControl.whitegrabbed = true;
						StartCoroutine(Respotwhite());
						if (GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin) {
							GetComponent<NetworkView>().RPC("RemoteRespotwhite", RPCMode.Others);
						}
					}
				}
				if (GUI.Button(new Rect(maxwidth/2 + 10,maxheight/2 + 80,90,60),  LanguageManager.GetText("Pass"))) { // The player has to relocate the cue ball after a foul
					faultquestion = false;
					flagFoul1 = false;
					CameraControl.cameraRotable = false;
					// Same 4-point penalty, but currentplayer is unchanged, so the same player
					// takes the next shot.
					if (GUINavegation.currentplayer == 1) {
						GUINavegation.score2 += 4;
					}
					else {
						GUINavegation.score1 += 4;
					}
					SpeakString("Try again");
					if ( GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin) {
						GetComponent<NetworkView>().RPC("RemoteFaultQuestion", RPCMode.Others, 0);
						GetComponent<NetworkView>().RPC("RemoteScore",RPCMode.Others,GUINavegation.turns1, GUINavegation.turns2, GUINavegation.score1, GUINavegation.score2, GUINavegation.rounds1, GUINavegation.rounds2);
					}
					if (pocketed[0] == true) {
						StartCoroutine(Respotwhite()); // Is the same code than the function
						if (GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin) {
							CameraControl.whitegrabbed = false;
							GetComponent<NetworkView>().RPC("RemoteRespotwhite", RPCMode.Others);
							GetComponent<NetworkView>().RPC("RemoteWhiteGrab", RPCMode.Others);
							GetComponent<NetworkView>().RPC("RemoteKitchenstart", RPCMode.Others);
						}
						if (GUISettingss.selectionMode == 0) {
							pocketed[0] = false;
							SpeakString("Relocate the ball");
						}
					}
				}
			}
			// Online, the shooter only sees a waiting message.
			if ( GUISettingss.selectionMode == 2 && GUISettingss.myturn == GUINavegation.currentplayer) {
				GUI.Label(new Rect(maxwidth/2 - 200,maxheight/2 - 100,400,200), LanguageManager.GetText("FoulOpponentDecides"));
			}
		}
	}
	
	public virtual void OnMouseDown () { // Allow Dragging the Cue in the mouse and use keystrokes plus more features.	
		if (! faultquestion && ! PlayIntroSound.isMobile) {
			if (CameraControl.whitegrabbed && mynumber == 0) { // Release the white ball if it grabbed
				GetComponent<Rigidbody>().velocity = new Vector3(0,0,0);
				GetComponent<Rigidbody>().angularVelocity = new Vector3(0,0,0);
				CameraControl.whitegrabbed = false;
			}
			else if (Ball_Spin_Snooker.allstopped && mynumber == 0 && GUINavegation.messagenabler == false) { // Line marker (just for the cue ball)
				if (GUISettingss.selectionMode <= 1 || (GUISettingss.selectionMode == 2 && GUISettingss.myturn == GUINavegation.currentplayer)) { // Allow the controls if it is playing under any circumstance, or if is playing online in his turn
					if (GUISettingss.selectionMode == 1 && GUISettingss.computer && GUINavegation.currentplayer == 2) {
						return;
					}
					Stick_Control.showme = true; // Stick_Control script controls the showing or hding of the Cue Stick
					cuestick.transform.position = transform.position; // Places the cue at the ball
					ballx = Screen.width * ballposition[mynumber].x;
					bally = Screen.height * ballposition[mynumber].y;
					shootingline.gameObject.GetComponent<Renderer>().enabled = true;
					shootinglineEnd.gameObject.GetComponent<Renderer>().enabled = true;
					GUINavegation.allowswap = true; // Allow change the view of the cue with C
					shootpointer = transform.position;
				}
			}
		}
	}
	
	/// <summary>
	/// Grabbing makes the collider a trigger so the dragged ball passes through others. Update then
	/// moves the ball while the right button is held.
	/// </summary>
	public virtual void OnMouseOver () {
		if (! PlayIntroSound.isMobile && Input.GetMouseButtonDown(1) && Ball_Spin_Snooker.allstopped && GUISettingss.selectionMode == 0 ) { // Right mouse button click on the ball to grab it and relocate it (Just on practice game mode)
			ballGrabbed = true;
			CameraControl.cameraGrabbed = true;
			GetComponent<Collider>().isTrigger = true;
		}
	}
	
	public virtual void rerack () { // Places the ball at its initial position with a small random offset
		Vector3 randompos = new Vector3(Random.Range(-0.02f, 0.02f),0,Random.Range(-0.02f, 0.02f));
		transform.position = initpos + randompos;
		transform.rotation = Random.rotation;
		// Velocities are zeroed so the teleport does not keep any leftover motion.
		GetComponent<Rigidbody>().velocity = new Vector3(0,0,0);
		GetComponent<Rigidbody>().angularVelocity = new Vector3(0,0,0);
	}
	
	/// <summary>
	/// Respots the ball to its GUINavegation spot and clears both pocket flags. It then loops while
	/// the 0.5 sphere overlaps any collider other than its own.
	/// </summary>
	public virtual void ReposBall () {
		transform.position = GUINavegation.initposition[mynumber];
		GetComponent<Rigidbody>().velocity = new Vector3(0,0,0);
		GetComponent<Rigidbody>().angularVelocity = new Vector3(0,0,0);		
		pocketed[mynumber] = false;
		amIpocketed = false;
		Collider[] colls = Physics.OverlapSphere(transform.position, 0.5f);
		bool incenter = false;
		int i = mynumber;
		// Search order: a colour first tries each higher-numbered spot up to the black's. Once it
		// reaches 21 it goes back to its own spot and switches to nudging. Reds and the black
		// nudge straight away: 0.01 steps toward the band where |x| ≤ 0.5, then toward |z| ≤ 0.5.
		// Reaching that box moves the ball 2 to the left and ends the loop, even if it still
		// overlaps.
		while (incenter == false && (colls.Length > 1 || (colls.Length == 1 && colls[0].name != transform.name))) {
			// Locate projectiles randomly if others has the initial position occupied
			if (i==21 && mynumber < 21) { // partimos desde el verde a la izquierda del todo
				transform.position = GUINavegation.initposition[mynumber];
				i++;
			}
			if (mynumber > 15 && mynumber < 21 && i < 21) { // Put colored balls in reposition from green to yellow
				// Avoids the balls from collapse if they were pocketed in the right order
				i++;
				transform.position = GUINavegation.initposition[i];
			}
			else {
				if (transform.position.x > 0.5f) {
					transform.position += new Vector3(-0.01f, 0, 0);
				}
				if (transform.position.x < -0.5f) {
					transform.position += new Vector3(0.01f, 0, 0);
				}
				if (transform.position.x <= 0.5f && transform.position.x >= -0.5f) {
					if (transform.position.z > 0.5f) {
						transform.position += new Vector3(0, 0, -0.01f);
					}
					if (transform.position.z < -0.5f) {
						transform.position += new Vector3(0, 0, 0.01f);
					}
					if (transform.position.z <= 0.5f && transform.position.z >= -0.5f) {
						transform.position += new Vector3(-2, 0, 0); // Spread the balls from the center
						incenter = true;
					}
				}
			}
			colls = Physics.OverlapSphere(transform.position, 0.5f);
		}
		if (Ball_Spin_Snooker.lastred == true) { // Clears the last red flag
			Ball_Spin_Snooker.lastred = false;
		}
	}
	
	/// <summary>
	/// Waits one frame and clears the cue ball's pocket flag. It then searches from initpos with
	/// the same nudging as ReposBall and stops the ball.
	/// </summary>
	public virtual IEnumerator Respotwhite () { // Repositioning of the cue ball.
		yield return null;
		Ball_Control_Snooker.pocketed[0] = false;
		transform.position = initpos;			
		Collider[] colls = Physics.OverlapSphere(transform.position, 0.5f);
		bool incenter = false;
		while (incenter == false && (colls.Length > 1 || (colls.Length == 1 && colls[0].name != transform.name))) {
			if (transform.position.x > 0.5f) {
				transform.position += new Vector3(-0.01f, 0, 0);
			}
			if (transform.position.x < -0.5f) {
				transform.position += new Vector3(0.01f, 0, 0);
			}
			if (transform.position.x <= 0.5f && transform.position.x >= -0.5f) {
				if (transform.position.z > 0.5f) {
					transform.position += new Vector3(0, 0, -0.01f);
				}
				if (transform.position.z < -0.5f) {
					transform.position += new Vector3(0, 0, 0.01f);
				}
				if (transform.position.z <= 0.5f && transform.position.z >= -0.5f) {
					transform.position += new Vector3(-2, 0, 0); // Spread the balls from the center
					incenter = true;
				}
			}
			colls = Physics.OverlapSphere(transform.position, 0.5f);
		}
		GetComponent<Rigidbody>().velocity = new Vector3(0,0,0);
		GetComponent<Rigidbody>().angularVelocity = new Vector3(0,0,0);
	}
	
	public virtual void Start () {
		// Every instance re-creates the shared arrays and resets the shared flags here. The
		// RESTART branch also resets the scores and racks the balls.
		spinScript = spinball.GetComponent<Ball_Spin_Snooker>();
		if (!GUISettingss.reflective) {
			GetComponent<Renderer>().materials = nonreflective;
		}
		allback = false;
		ballmotion = new float[22];
		ballposition = new Vector3[22];
		CameraControl.cameraRotable = false;
		CameraControl.cameraZoom = false;
		computershot = false;
		computingshot = false;
		currentcueangle = 180f;
		currentxpos = Screen.width / 2;
		paused = false;
		phrases = new string[] {"Splendid shot!", "Wonderful shot!", "Outstanding shot!", "Very Good shot!", "Excellent shot!", "Beautiful shot!", "Marvelous shot!", "Big shot!", "Huge shot!", "Sweet shot!", "Lovely shot!", "Super shot!", "Cool shot!", "Awesome shot!", "Great shot!", "Fantastic shot!"};
		// Starting at true means the end-of-shot block cannot fire until a shot first makes the
		// balls move.
		prevmotion = true;
		pushstick = false;
		relocating = false;
		stickvel = 0;
		targetball = 1;
		GameObject trajectoriesObject = GameObject.Find("Trajectories");
		traj = trajectoriesObject.GetComponent<TrajectoriesControl>();
		worldposition = new Vector3[22];
		float line = GUISettingss.shootline;
		shootingline.transform.localScale = new Vector3(line, line, line);
		shootinglineEnd.transform.localScale = new Vector3(line, line, line);
		if (GUINavegation.gamestate == "RESTART") { // New game: racks the balls
			faultquestion = false;
			flagFoul1 = false;
			flagFoul2 = false;
			kitchenstart = true;
			ballGrabbed = false;
			CameraControl.cameraGrabbed = false;
			CameraControl.whitegrabbed = true;
			// Online, the client that is not on turn does not get the white in hand.
			if (GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin && GUISettingss.myturn != GUINavegation.currentplayer) {
				CameraControl.whitegrabbed = false;
				kitchenstart = false;
			}
			pocketed[mynumber] = false;
			amIpocketed = false;
			// Spots are taken before rerack adds jitter, so respots and Respotwhite use the
			// positions placed in the scene.
			initpos = transform.position;
			GUINavegation.initposition[mynumber] = transform.position;
			rerack();
			GUINavegation.score1 = 0;
			GUINavegation.score2 = 0;
			Ball_Spin_Snooker.playinitrack = true;
			if (mynumber == 0 && GUISettingss.selectionMode > 0) {
				if (GUINavegation.currentplayer == 1) {
					SpeakString("Your turn Player 1");
				}
				else {
					SpeakString("Your turn Player 2");
				}
			}
		}
		else { // Resumed game: restores the saved positions
			transform.position = GUINavegation.savedposition[mynumber];
			transform.rotation = GUINavegation.savedrotation[mynumber];
			GetComponent<Rigidbody>().velocity = new Vector3(0,0,0);
			GetComponent<Rigidbody>().angularVelocity = new Vector3(0,0,0);
			// A ball already pocketed in the saved game is marked as handled, so the end-of-shot
			// rules do not process it again.
			amIpocketed = pocketed[mynumber];
			if (mynumber == 0) {
				initpos = transform.position;
			}
			Ball_Spin_Snooker.playinitrack = false;
		}
	}
	
	public virtual void Update () {
		Rigidbody body = GetComponent<Rigidbody>();
		// Raised from Unity's default so the spin applied at launch is not clipped.
		body.maxAngularVelocity = 1000;
		if (transform.position.y > 4.460135f) {
			transform.position = new Vector3(transform.position.x, 4.46013f, transform.position.z);
		}
		if (!faultquestion) {
			// stickvel grows by 0.2 per frame, so the stick moves 0.2, 0.4, 0.6 and so on. From
			// the full 4.2 pull-back it reaches 0 after about six or seven frames, and the shot
			// fires.
			if (pushstick && Ball_Spin_Snooker.allstopped) { // Pushes the cue stick and shoots when it reaches the ball
				kitchenstart = false;
				stickvel += 0.2f;
				Vector3 stickPos = stick.transform.localPosition;
				stickPos.x -= stickvel;
				stick.transform.localPosition = stickPos;
				if (stick.transform.localPosition.x < 0) {
					stickPos = stick.transform.localPosition;
					stickPos.x = 0;
					stick.transform.localPosition = stickPos;
					pushstick = false;
					stickvel = 0;
					// Spin scale from strength: the 210 cap gives 2.1.
					angvelmult = new Vector2(deltax, deltay).magnitude / 100;
					Vector3 spin;
					if (!Ball_Spin_Snooker.Masse) {
						// Side spin comes from the spin ball's yaw, wrapped to -180..180 so that
						// 350 becomes -10. It spins the cue ball about the vertical axis.
						tempanglez = spinball.transform.localEulerAngles.y;
						if (tempanglez > 180) {
							tempanglez -= 360;
						}
						spin = body.angularVelocity;
						spin.y = tempanglez * angvelmult;
						body.angularVelocity = spin;
						// Any side spin switches Cushion_hit.spinspeed on.
						if (tempanglez != 0) {
							Cushion_hit.spinspeed = 0.6f;
						}
						else {
							Cushion_hit.spinspeed = 0;
						}
						tempanglexy = spinball.transform.localEulerAngles.x;
						if (tempanglexy > 180) {
							tempanglexy -= 360;
						}
						// Top or back spin: with θ = Atan2(deltax, deltay), the axis (-cosθ, sinθ)
						// is horizontal and perpendicular to the shot direction.
						tempanglex = -tempanglexy * Mathf.Cos(Mathf.Atan2(deltax, deltay));
						tempangley = tempanglexy * Mathf.Sin(Mathf.Atan2(deltax, deltay));
						spin = body.angularVelocity;
						spin.x = tempanglex * angvelmult;
						spin.z = tempangley * angvelmult;
						body.angularVelocity = spin;
						// With no spin, velmult is 100/270 ≈ 0.37, so a full 210 drag launches at
						// about 78. A tilt of 30 with side 40 gives magnitude 50, so velmult is
						// about 0.185 and the launch speed about 39.
						velmult = (100 - new Vector2(tempanglexy, tempanglez).magnitude) / 270;
					}
					else { // Masse shot
						tempanglez = spinball.transform.localEulerAngles.y;
						if (tempanglez > 180) {
							tempanglez -= 360;
						}
						tempanglexy = spinball.transform.localEulerAngles.x;
						if (tempanglexy > 180) {
							tempanglexy -= 360;
						}
						// Massé: Atan2(deltay, deltax) is 90° minus θ, so the side term becomes an
						// axis along the shot line, added to the top/back axis. There is no
						// vertical spin in this branch.
						tempanglex = -tempanglexy * Mathf.Cos(Mathf.Atan2(deltax, deltay)) - tempanglez * Mathf.Cos(Mathf.Atan2(deltay, deltax));
						tempangley = tempanglexy * Mathf.Sin(Mathf.Atan2(deltax, deltay)) - tempanglez * Mathf.Sin(Mathf.Atan2(deltay, deltax));
						spin = body.angularVelocity;
						spin.x = tempanglex * angvelmult;
						spin.z = tempangley * angvelmult;
						body.angularVelocity = spin;
						// Massé launches far slower: with no spin the factor is 0.1 instead of
						// 0.37.
						velmult = (100 - new Vector2(tempanglexy, tempanglez).magnitude) / 1000;
					}
					Vector3 shot = body.velocity;
					// The ball goes opposite the drag, like pulling a cue back.
					shot.x = -deltax * velmult;
					shot.z = -deltay * velmult;
					body.velocity = shot;
					Stick_Control.hideme = true;
					// Per-shot state is reset before any collision of this shot can set validshot,
					// firsthit or the score.
					GUINavegation.validshot = false;
					GUINavegation.ballpocketed = false;
					Ball_Spin_Snooker.goodshot = false;
					Ball_Spin_Snooker.firsthit = 0;
					GUINavegation.tempscore = 0;
					GUINavegation.hits = 0;
					GUINavegation.shotstarted = true;
					if (mynumber == 0) {
						GUINavegation.gamestate = "STARTED";
					}
					// The spin controls and massé mode reset after each shot.
					spinball.transform.localEulerAngles = new Vector3(0,0,0);
					Ball_Spin_Snooker.Masse = false;
					paused = false;
					lastposition = transform.position;
					lastrotation = transform.rotation;
					GUINavegation.shotcount++;
					GUINavegation.maxshots = GUINavegation.shotcount;
				}
			}
			// Both a right-click grab and a held white follow the pointer at table height.
			if ((Input.GetMouseButton(1) && ballGrabbed) || (CameraControl.whitegrabbed && mynumber == 0)) { // Moves a grabbed ball with the pointer
				ballPos = Camera.main.WorldToViewportPoint(transform.position);
				CameraControl.cameraRotable = false;
				p = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, ballPos.z));
				transform.position = new Vector3(p.x, 4.46013f, p.z);
				Vector3 kitchen = new Vector3(-5.96f, 4.47f, 0);
				// Kitchen placement keeps the ball within 3 of (-5.96, 4.47, 0) and then at x no
				// greater than -7, which leaves a strip from about -8.96 to -7 in x. A pointer at
				// x = -2 on the axis ends up at x = -7.
				if (CameraControl.whitegrabbed && mynumber == 0 && kitchenstart) {
					if ((transform.position - kitchen).magnitude > 3f) {
						transform.position = (transform.position - kitchen).normalized * 3 + kitchen;
					}
				}
				if (CameraControl.whitegrabbed && kitchenstart) {
					if (transform.position.x > -7f && mynumber == 0) {
						transform.position = new Vector3(-7f, transform.position.y, transform.position.z);
					}
				}
				// Table bounds: z runs from -5.98 to 6 and x from -12.5 to 12.5.
				if (transform.position.z > 6f) {
					transform.position = new Vector3(transform.position.x, transform.position.y, 6f);
				}
				if (transform.position.z < -5.98f) {
					transform.position = new Vector3(transform.position.x, transform.position.y, -5.98f);
				}
				if (transform.position.x > 12.5f) {
					transform.position = new Vector3(12.5f, transform.position.y, transform.position.z);
				}
				if (transform.position.x < -12.5f) {
					transform.position = new Vector3(-12.5f, transform.position.y, transform.position.z);
				}
				if (transform.position.x < -11) { // Keeps the ball away from the left pockets
					// Example: (-12.5, y, 6) lies about 8.85 from (-6, 4.47, 0), so it is pulled
					// back onto the radius-8 circle.
					if ((transform.position - new Vector3(-6f, 4.47f, 0)).magnitude > 8f) {
						transform.position = (transform.position - new Vector3(-6f, 4.47f, 0)).normalized * 8f + new Vector3(-6f, 4.47f, 0);
					}
				}
				if (transform.position.x > 11) { // Keeps the ball away from the right pockets
					if ((transform.position - new Vector3(6f, 4.47f, 0)).magnitude > 8f) {
						transform.position = (transform.position - new Vector3(6f, 4.47f, 0)).normalized * 8f + new Vector3(6f, 4.47f, 0);
					}
				}
				// Overlaps are resolved with the same nudging search as ReposBall.
				colls = Physics.OverlapSphere(transform.position, 0.5f);
				incenter = false;
				while (incenter == false && (colls.Length > 1 || (colls.Length == 1 && colls[0].name != transform.name))) {
					if (transform.position.x > 0.5f) {
						transform.position += new Vector3(-0.01f, 0, 0);
					}
					if (transform.position.x < -0.5f) {
						transform.position += new Vector3(0.01f, 0, 0);
					}
					if (transform.position.x <= 0.5f && transform.position.x >= -0.5f) {
						if (transform.position.z > 0.5f) {
							transform.position += new Vector3(0, 0, -0.01f);
						}
						if (transform.position.z < -0.5f) {
							transform.position += new Vector3(0, 0, 0.01f);
						}
						if (transform.position.z <= 0.5f && transform.position.z >= -0.5f) {
							transform.position += new Vector3(-2, 0, 0); // Spread the balls from the center
							incenter = true;
						}
					}
					colls = Physics.OverlapSphere(transform.position, 0.5f);
				}
			}
			if (!PlayIntroSound.isMobile && !Input.GetMouseButton(1) && ballGrabbed) { // Releases the grabbed ball
				ballGrabbed = false;
				CameraControl.cameraGrabbed = false;
				CameraControl.cameraRotable = true;
				GetComponent<Collider>().isTrigger = false;
			}
			// While aiming, the pose keeps updating, so the undo pose is the one taken just before
			// the shot.
			if (shootingline.gameObject.GetComponent<Renderer>().enabled == true) {
				lastposition = transform.position;
				lastrotation = transform.rotation;
			}
			// Cycles the line scale 0.1 → 0.5 → 1 → 0.1. Each if compares the setting before it is
			// written back, so only one step happens per press.
			if ((Input.GetKeyDown("l") && mynumber == 0 && !GUINavegation.showchat) || (Input.touchCount == 2 && Input.GetTouch(1).tapCount == 2 && mynumber == 0 && stick.GetComponent<Renderer>().enabled == true)) { // Cycles the size of the aiming line
				if (GUISettingss.shootline == 0.1f) {
					shootingline.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
					shootinglineEnd.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
					templine = 0.5f;
				}
				if (GUISettingss.shootline == 0.5f) {
					shootingline.transform.localScale = new Vector3(1f, 1f, 1f);
					shootinglineEnd.transform.localScale = new Vector3(1f, 1f, 1f);
					templine = 1f;
				}
				if (GUISettingss.shootline == 1f) {
					shootingline.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
					shootinglineEnd.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
					templine = 0.1f;
				}
				GUISettingss.shootline = templine;
			}
			if (Input.GetKeyDown("space")) { // Stops the ball in practice mode
				if (transform.position.y > 4.3f && GUISettingss.selectionMode == 0) {
					body.velocity = new Vector3(0,0,0);
					body.angularVelocity = new Vector3(0,0,0);
				}
			}
			if (Input.GetKeyDown("escape") && mynumber == 0 && stick.GetComponent<Renderer>().enabled) { // Hides the cue stick
				Stick_Control.hidemenow = true;
				shootingline.gameObject.GetComponent<Renderer>().enabled = false;
				shootinglineEnd.gameObject.GetComponent<Renderer>().enabled = false;
				if (GUINavegation.directcamera) {
					GUINavegation.swapcam = true;
				}
				GUINavegation.allowswap = false;
			}
			if (Input.GetKeyDown("b") && GUISettingss.selectionMode == 0 && GUINavegation.shotcount > 1) { // Goes back to the position before the shot
				transform.position = lastposition;
				transform.rotation = lastrotation;
				body.velocity = new Vector3(0,0,0);
				body.angularVelocity = new Vector3(0,0,0);
			}
			// A ball restored above the table no longer counts as pocketed.
			if (allback) {
				transform.position = lastposition;
				transform.rotation = lastrotation;
				body.velocity = new Vector3(0,0,0);
				body.angularVelocity = new Vector3(0,0,0);
				if (transform.position.y > 4) {
					pocketed[mynumber] = false;
				}
			}
			// RelocateBall and ComputerShot start only on the cue ball, for computer player 2.
			// relocating and computingshot limit each coroutine to a single run, and ComputerShot
			// waits until the white is no longer held.
			if (GUISettingss.selectionMode == 1 && GUISettingss.computer && GUINavegation.currentplayer == 2 && !computershot && mynumber == 0 && CameraControl.whitegrabbed && !GUINavegation.messagenabler && !relocating) {
				StartCoroutine(RelocateBall());
			}
			if (GUISettingss.selectionMode == 1 && GUISettingss.computer && GUINavegation.currentplayer == 2 && !computershot && mynumber == 0 && !CameraControl.whitegrabbed && !GUINavegation.messagenabler && !computingshot) {
				StartCoroutine(ComputerShot());
			}
			worldposition[mynumber] = transform.position;
			// On mobile, a touch release while the balls rest either drops a held white or fires
			// an aimed shot.
			if (PlayIntroSound.isMobile) { // Touch controls
				if (Input.GetMouseButtonUp(0) && Ball_Spin_Snooker.allstopped) {
					if (GUISettingss.selectionMode == 0 || (GUISettingss.selectionMode == 1 && !GUISettingss.computer) || (GUISettingss.selectionMode == 1 && GUISettingss.computer && GUISettingss.myturn == GUINavegation.currentplayer) || (GUISettingss.selectionMode == 2 && GUISettingss.myturn == GUINavegation.currentplayer)) {
						if (CameraControl.whitegrabbed && mynumber == 0) {
							body.velocity = new Vector3(0,0,0);
							body.angularVelocity = new Vector3(0,0,0);
							// After a mobile foul the first release is swallowed, so the white
							// stays held for placing.
							if (flagFoul2) {
								flagFoul2 = false;
							}
							else {
								CameraControl.whitegrabbed = false;
								CameraControl.cameraRotable = true;
							}
							CameraControl.cameraZoom = true;
						}
						if (shootingline.gameObject.GetComponent<Renderer>().enabled && mynumber == 0) {
							if (GUISettingss.selectionMode == 1 && GUISettingss.computer && GUINavegation.currentplayer == 2) {
								return;
							}
							cuestick.GetComponent<AudioSource>().volume = GUISettingss.volumeFX * (new Vector2(deltax, deltay).magnitude / 50);
							cuestick.GetComponent<AudioSource>().Play();
							shootingline.gameObject.GetComponent<Renderer>().enabled = false;
							shootinglineEnd.gameObject.GetComponent<Renderer>().enabled = false;
							pushstick = true;
							CameraControl.cameraRotable = true;
							CameraControl.cameraZoom = true;
						}
					}
				}
				// A touch starts aiming only within 2.5 units of the cue ball, measured on the
				// camera-facing plane through the ball.
				if (Input.GetMouseButtonDown(0) && CameraControl.cameraRotable && mynumber == 0) {
					touchdist = touchDistance((Vector3)Input.GetTouch(0).position, transform.position);
					if (Input.touchCount == 1 && Ball_Spin_Snooker.allstopped && !spinScript.bigSpinBall.active && mynumber == 0 && !CameraControl.whitegrabbed && !GUINavegation.finished && touchdist < 2.5f && !GUINavegation.messagenabler) {
						if (GUISettingss.selectionMode <= 1 || (GUISettingss.selectionMode == 2 && GUISettingss.myturn == GUINavegation.currentplayer)) {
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
				// Touch drag aims the same way as OnMouseDrag.
				if (Input.touchCount > 0 && shootingline.gameObject.GetComponent<Renderer>().enabled && mynumber == 0) {
					if (GUISettingss.selectionMode == 0 || (GUISettingss.selectionMode == 1 && !GUISettingss.computer) || (GUISettingss.selectionMode == 1 && GUISettingss.computer && GUISettingss.myturn == GUINavegation.currentplayer) || (GUISettingss.selectionMode == 2 && GUISettingss.myturn == GUINavegation.currentplayer)) {
						ballPos = Camera.main.WorldToViewportPoint(shootpointer);
						p = Camera.main.ScreenToWorldPoint(new Vector3(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y, ballPos.z));
						shootpointer.x = p.x;
						shootpointer.y = 4.46013f;
						shootpointer.z = p.z;
						deltax = (shootpointer.x - transform.position.x) * 20;
						deltay = (shootpointer.z - transform.position.z) * 20;
						CueStickControl();
					}
				}
			}
		}
	}
	
	/// <summary>
	/// The plane's normal is the camera position normalised, that is, the direction from the world
	/// origin to the camera. If the ray misses the plane, the zero vector is returned.
	/// </summary>
	public virtual Vector3 touchPosition ( Vector3 touchPos, Vector3 objectPos ) { // Point of the touch on the plane through the object facing the camera
		Ray ray = Camera.main.ScreenPointToRay(touchPos);
		Vector3 cameraPos = Camera.main.gameObject.transform.position;
		Plane plane = new Plane(cameraPos / cameraPos.magnitude, objectPos);
		float enter = 0;
		Vector3 point = new Vector3();
		if (plane.Raycast(ray, out enter)) {
			point = ray.GetPoint(enter);
		}
		return point;
	}
	
	/// <summary>
	/// When the ray misses, the result is the ball's distance from the origin. That is at least its
	/// 4.46 height, so the 2.5 touch test fails.
	/// </summary>
	public virtual float touchDistance ( Vector3 touchPos, Vector3 objectPos ) {
		Vector3 point = touchPosition(touchPos, objectPos);
		return (objectPos - point).magnitude;
	}
	
	///// NETWORK FUNCTIONS COMPLEMENTARY /////
	
	[RPC]
	public virtual void ChangeRemotePlayerLite ( string initphrase, NetworkMessageInfo info ) {
		Ball_Spin_Snooker.lastred = false; // Cancels the last red ball flag if the turn changes
		if (GUINavegation.currentplayer == 1) {
			GUINavegation.currentplayer = 2;
			SpeakString ( initphrase + "Your turn Player 2");
		}
		else {
			GUINavegation.currentplayer = 1;
			SpeakString ( initphrase + "Your turn Player 1");
		}		
	}
	
	[RPC]
	public virtual void RemoteAllBack () {
		StartCoroutine(AllBack());
	}
	
	[RPC]
	public virtual void RemoteamIpocketed ( int pocketedballnumber ) {
		// Sent to every ball; only the ball with the matching number marks itself as handled.
		if (mynumber == pocketedballnumber) {
			amIpocketed = true;
		}
	}
	
	[RPC]
	public virtual void RemoteFaultQuestion ( int val ) {
		if (val == 1) {
			faultquestion = true;
		}
		else {
			faultquestion = false;
		}
	}
	
	[RPC]
	public virtual void RemoteFlags ( bool allreds, bool tlastred ) {
		Ball_Spin_Snooker.allredsin = allreds; // Flag to test if reds were ponted
		Ball_Spin_Snooker.lastred = tlastred; // Flag to test if the last red was pocketed
	}
		
	[RPC]
	public virtual void RemoteFlags2 ( bool redballs, bool changecolor ) {
		Ball_Spin_Snooker.redballs = redballs;
		Spin_Dot_Snooker.changecolor = changecolor;
	}
	
	[RPC]
	public virtual void RemoteKitchenstart () {
		kitchenstart = true;
	}
		
	[RPC]
	public virtual void RemotePocketed ( int pocketedballnumber ) {
		pocketed[pocketedballnumber] = true;
		for (i = 9; i > 0; i--) {
			if (pocketed[i] == false) {
				Ball_Spin_9Ball.lowestball = i; // Stores the lowest ball of the 9 colored, for knowing when the last ball is potted and finish the game
			}
		}
	}
	
	[RPC]
	public virtual void RemoteReposBall () {
		ReposBall();
	}
	
	[RPC]
	public virtual void RemoteRespotwhite () {
		StartCoroutine(Respotwhite());
	}
	
	[RPC]
	public virtual void RemoteSpeak ( string phrase ) {
		SpeakString(phrase);
	}
	
	[RPC]
	public virtual void RemoteTie () {
		// Mirrors the tie branch of LateUpdate on the peer.
		SpeakString("Tied Score");
		transform.position = GUINavegation.initposition[mynumber]; // Locates the cue ball again
		GetComponent<Rigidbody>().velocity = new Vector3(0,0,0); // Stops the ball from falling down
		GetComponent<Rigidbody>().angularVelocity = new Vector3(0,0,0);// Stops the ball from falling down	
		Ball_Spin_Snooker.allballsin = false;
		GameObject.Find("Ball 21").GetComponent<Ball_Control_Snooker>().ReposBall(); // Respots the black
	}
	
	[RPC]
	public virtual void RemoteWhiteGrab () {
		CameraControl.whitegrabbed = true;
	}
	
	///// END NETWORK FUNCTIONS COMPLEMENTARY /////
	
	///// VIDEO GAME STRATEGY STUFF /////
	
	public virtual IEnumerator ComputerShot () {
		int selpos = 0;
		computingshot = true;
		// Waits two frames so that the positions written by RelocateBall and Update are current.
		yield return null;
		yield return null;
		if (Ball_Spin_Snooker.allballsin == true) { // If everyone was pocketed, finishes the loop and go for the option menu
			computingshot = false;
			yield break;
		}
		else {
			computershot = true;
			int lowerbounce = 100;
			float lowerdeltax = 0;
			float lowerdeltay = 0;
			int lowerpocket = 0;
			int pocket = 0;
			// Leaves lowercolored at the smallest colour still on the table, or at 21 if none is.
			lowercolored = 21;
			for (i = 21; i > 15; i--) {
				if (pocketed[i] == false) {
					lowercolored = i;
				}
			}
			// Reds are numbers 1 to 15 and colours are 16 to 21.
			int tope = 22;
			if (Ball_Spin_Snooker.redballs) { // If reds are in use
				tope = 16;
			}
			Vector3 grabpoint;
			Vector3 grabpoint1;
			Vector3 grabpoint2;
			for (int m = 1; m < tope; m++) { // Testing all balls over the table.
				// Yields once per candidate ball, so the heavy search is spread across frames.
				yield return null;
				
				if (Ball_Spin_Snooker.redballs == false && m < 16) {
					m = 16;
				}
				
				// Legal targets are any unpocketed ball while reds remain. After the reds, any
				// colour is legal if the free colour is due; otherwise only the lowest colour is.
				if ((Ball_Spin_Snooker.allredsin == false && pocketed[m] == false) || (Ball_Spin_Snooker.allredsin == true && m == lowercolored && Ball_Spin_Snooker.lastred == false && pocketed[m] == false)  ||  (Ball_Spin_Snooker.allredsin == true && Ball_Spin_Snooker.lastred && pocketed[m] == false)) {
					targetball = m;					
					// Scans 2000 directions 0.18° apart, each simulated with reach 150. scanmode
					// makes DrawTrajectories stop at the first ball hit, so cushions[n] holds the
					// cushions crossed before reaching the target, or 100 if another ball comes
					// first.
					int steps = 2000;
					float[] cushions = new float[steps];
					float[] deltasxx = new float[steps];
					float[] deltasyy = new float[steps];
					scanmode = true;
					for (int n = 0; n < steps; n++) {
						float mangle = n * 2.0f * Mathf.PI / steps;
						deltax = Mathf.Cos(mangle);
						deltay = Mathf.Sin(mangle);
						firstHit = 0;
						allHits = 0;
						cushionsHit = 0;
						drawcalls = 0;
						DrawTrajectories(transform.position, new Vector3(deltax, 0, deltay), 150, 0);
						if (firstHit == targetball) {
							cushions[n] = cushionsHit;
						}
						else {
							cushions[n] = 100;
						}
						deltasxx[n] = deltax;
						deltasyy[n] = deltay;
					}
					// lower is the fewest cushions of any direction; it stays 100 when no
					// direction reaches the target.
					int lower = 200;
					for (int n = 0; n < steps; n++) {
						if (cushions[n] < lower) {
							lower = (int) cushions[n];
						}
					}
					// lowers holds the run lengths of consecutive best directions, counted only
					// when fewer than 20 cushions. Cushions 1,0,0,0,2 with lower 0 give 0,1,2,3,0.
					int[] lowers = new int[steps];
					for (int n = 0; n < steps; n++) {
						if (cushions[n] == lower && cushions[n] < 20) {
							if (n==0) {
								lowers[n] = 1;
							}
							else {
								lowers[n] = lowers[n - 1] + 1;
							}
						}
					}
					int higher = 0;
					for (int n = 0; n < steps; n++) {
						if (lowers[n] > higher) {
							higher = lowers[n];
						}
					}
					// selpos is the middle of the longest run, and the last such run wins. A run
					// of 3 ending at index 10 gives 10 - 1 = 9.
					if (higher > 0) {
						for (int n = 0; n < steps; n++) {
							if (lowers[n] == higher) {
								selpos = (int) (n - Mathf.Round(higher/2));
							}
						}
						// Negated because a shot travels opposite its drag vector.
						deltax = -deltasxx[selpos];
						deltay = -deltasyy[selpos];
					}
					Vector3 lowerpos = worldposition[targetball];
					float firstDeltax;
					float firstDeltay;
					// When no cushion is needed, the aim is the exact line from the target to the
					// cue ball, with a length equal to their distance. Otherwise the scanned unit
					// direction is used.
					if (lower == 0) {
						firstDeltax = transform.position.x - lowerpos.x;
						firstDeltay = transform.position.z - lowerpos.z;
					}
					else {
						firstDeltax = deltax;
						firstDeltay = deltay;
					}
					scanmode = false;
					// Strengths 25, 50 … 200 are tried in turn, and the first one that finds a pot
					// stops the loop.
					for (i = 25; i < 210; i += 25) { 
						deltax = firstDeltax;
						deltay = firstDeltay;
	
						grabpoint = new Vector3(deltax, 0, deltay);
						// The fan spans grabpoint plus or minus a unit perpendicular, so its
						// half-width depends on grabpoint's length: 45° for a unit vector, or
						// about 11.3° for a target 5 units away.
						Vector3 ortho = Vector3.Cross(grabpoint, new Vector3(0,1,0)).normalized;
						grabpoint1 = (grabpoint + ortho).normalized*i;
						grabpoint2 = (grabpoint - ortho).normalized*i;
						float[] deltasx = new float[100];
						float[] deltasy = new float[100];
						int[] ballHits = new int[100];
						int[] pockets = new int[100];
	
						// Takes 100 aims across the fan. The first uses the centre aim; the rest
						// step by Slerp from one edge at 0.01 per sample.
						for (int n = 0; n < 100; n++) {
							deltax = grabpoint.x;
							deltay = grabpoint.z;
							hitCount = 0;
							firstHit = 0;
							drawcalls = 0;
							// Reach is 0.4 of the aim length. The fan samples have length i, so i
							// = 100 simulates a reach of 40.
							DrawTrajectories(transform.position, new Vector3(-deltax, 0, -deltay).normalized, new Vector2(deltax,deltay).magnitude*0.4F, 0); // 0.4
							// hitCount is the sum of the ball numbers this simulation sent into
							// pockets, under the credit rules in DrawTrajectories.
							if (hitCount > 0) {
								deltasx[n] = deltax;
								deltasy[n] = deltay;
								ballHits[n] = hitCount; // The more valued at the end
								pockets[n] = targetpocket;
							}
							else {
								ballHits[n] = 0;
							}
							grabpoint = Vector3.Slerp(grabpoint1, grabpoint2, n*0.01f);
						}
		
						//converting ballHits in consecutive steps
						higher = 0;
						for (int n = 0; n < 100; n++) {
							if (ballHits[n] > higher) {
								higher = ballHits[n];
							}
						}
						int[] highers = new int[100];
						for (int n = 0; n < 100; n++) {
							highers[n] = 0;
							if ( ballHits[n] == higher && ballHits[n] > 0) {
								if (n==0) {
									highers[n] = 1;
								}
								else {
									highers[n] = highers[n - 1] + 1;
								}
							}
						}
		
						int higher2 = 0;
						for (int n = 0; n < 100; n++) {
							if (highers[n] > higher2) {
								higher2 = highers[n];
							}
						}
		
						selpos = Random.Range(25,75);
						if (higher2 > 0) {
							for (int n = 0; n < 100; n++) {
								if (highers[n] == higher2) {
									selpos = (int) (n - Mathf.Round(higher2/2));
								}
							}
							deltax = deltasx[selpos];
							deltay = deltasy[selpos];
							pocket = pockets[selpos];
							// Setting i to 2000 ends the strength loop. The test below uses it to
							// tell success from having tried every strength, which leaves i at
							// 225.
							i = 2000;
						}
					}
					if (i < 2000) { // If there is no possible way, leaves the best option, For example 1 rail and hit, or cue ball is behind balls frontier.
						continue;
					}
					// The chosen shot is simulated again to count every ball and cushion contact.
					// The candidate with the fewest contacts wins, and later candidates win ties.
					allHits = 0;
					drawcalls = 0;
					DrawTrajectories(transform.position, new Vector3(-deltax, 0, -deltay).normalized, new Vector2(deltax,deltay).magnitude*0.4F, 0);
					if (allHits <= lowerbounce) {
						lowerbounce = allHits;
						lowerdeltax = deltax;
						lowerdeltay = deltay;
						lowerpocket = pocket;
					}
				}
			}
			if (lowerdeltax == 0 && lowerdeltay == 0) { // Punisher: shoot the cue ball with low strength in a random way if no one is potted in the frontier.
				deltax = deltax * 0.25f;
				deltay = deltay * 0.25f;
			}
			else { // Select finally the good way and get a shot according to Ai.
				deltax = lowerdeltax;
				deltay =lowerdeltay;
			}
			// The aim grows over 50 frames from 1% of its length to the full value through
			// CueStickControl, which also caps the strength at 210 and draws the line.
			float finaldeltax = deltax;
			float finaldeltay = deltay;
			Stick_Control.showme = true; // Stick_Control script controls the showing or hding of the Cue Stick
			cuestick.transform.position = transform.position; // Places the cue at the ball
			ballx = Screen.width * ballposition[mynumber].x;
			bally = Screen.height * ballposition[mynumber].y;
			shootingline.gameObject.GetComponent<Renderer>().enabled = true;
			shootinglineEnd.gameObject.GetComponent<Renderer>().enabled = true;
			GUINavegation.allowswap = true; // Allow change the view of the cue with C
			shootpointer = transform.position;
			deltax = finaldeltax * 0.01f;
			deltay = finaldeltay * 0.01f;
			grabpoint1 = new Vector3(deltax, 0, deltay);
			grabpoint = grabpoint1;
			grabpoint2 = new Vector3(finaldeltax, 0, finaldeltay);
			for (int n = 0; n < 50; n++) {
				deltax = grabpoint.x;
				deltay = grabpoint.z;
				CueStickControl();
				grabpoint = Vector3.Slerp(grabpoint1, grabpoint2, (n+2)*0.02f); // the last step applies the computed aim
				yield return null;
			}
		}
		// After a short pause the shot fires the same way as in OnMouseUp.
		yield return new WaitForSeconds(0.2f);
		if (GUINavegation.directcamera == true) {
			GUINavegation.swapcam = true;
		}
		GUINavegation.allowswap = false;
		cuestick.GetComponent<AudioSource>().volume = GUISettingss.volumeFX * (new Vector2 (deltax,deltay).magnitude / 50);
		cuestick.GetComponent<AudioSource>().Play();
		shootingline.gameObject.GetComponent<Renderer>().enabled = false;
		shootinglineEnd.gameObject.GetComponent<Renderer>().enabled = false;
		pushstick = true;
		computingshot = false;
	}
	
	/// <summary>
	/// Recursive shot simulator used by the computer. Each call follows one ball path with three
	/// parallel rays: the centre ray reaches 0.5 further, and the two side rays are offset by 0.5
	/// to cover the ball's width. It branches at balls and cushions while force remains.
	/// </summary>
	public virtual void DrawTrajectories ( Vector3 ball1pos, Vector3 dir1, float force1, int ballNumber ) {
		drawcalls++;
		if (drawcalls > 50) {
			return;
		}
		Vector3 Cdir = Vector3.Cross(dir1, new Vector3(0,1,0)).normalized * 0.5f;
		RaycastHit hit = new RaycastHit();
		RaycastHit hitC = new RaycastHit();
		RaycastHit hitT = new RaycastHit();
		bool doesHit = false;
		bool doesHitC = false;
		bool doesHitT = false;
		if (force1 > 0) { // Ray emission to get trajectories
			doesHit = Physics.Raycast(ball1pos, dir1, out hit, force1 + 0.5f);
			doesHitC = Physics.Raycast(ball1pos + Cdir, dir1, out hitC, force1);
			doesHitT = Physics.Raycast(ball1pos - Cdir, dir1, out hitT, force1);
		}
		if (doesHit || doesHitC || doesHitT) {
			Vector3 collsPos = new Vector3();
			string collsName = "";
			// The centre ray is used only when neither side ray hits; when both side rays hit, the
			// nearer one wins.
			if (doesHit && ! doesHitC && ! doesHitT)
			{
			 	collsPos = hit.transform.position;
				collsName = hit.transform.name;
			}
			if (doesHitC && ! doesHitT)
			{
			 	collsPos = hitC.transform.position;
				collsName = hitC.transform.name;
			}
			if (! doesHitC && doesHitT)
			{
			 	collsPos = hitT.transform.position;
				collsName = hitT.transform.name;
			}
			if (doesHitC && doesHitT) {
				if (hitC.distance < hitT.distance) {
					collsPos = hitC.transform.position;
					collsName = hitC.transform.name;
				}
				else {
					collsPos = hitT.transform.position;
					collsName = hitT.transform.name;
				}
			}
			// Object-ball hit: allHits counts it, and firstHit keeps the first ball struck in this
			// simulation.
			if (collsName.Contains("Ball") && collsName != "Ball 0") {
				allHits++;
				int num = System.Int32.Parse(collsName.Replace("Ball ", ""));
				if (firstHit == 0) {
					firstHit = num;
				}
				if (scanmode) {
					return;
				}
				float xTemp = (collsPos.x - ball1pos.x);
				float zTemp = (collsPos.z - ball1pos.z);
				if (dir1.x == 0) {
					dir1.x = 0.00000000001f;
				}
				// Solves (1+m²)x² - 2(xT + m·zT)x + (xT² + zT² - 1) = 0, where m is the z/x slope.
				// The root is the point on the travel line where the two centres are 1 apart, that
				// is, two radii of 0.5.
				float m = dir1.z/dir1.x;
				float xx = (2*xTemp+2*zTemp*m+Mathf.Sqrt(((2*xTemp+2*zTemp*m)*(2*xTemp+2*zTemp*m)) - 4*(1+m*m)*(xTemp*xTemp+zTemp*zTemp-1)))/(2+2*m*m);
				float xx2 = (2*xTemp+2*zTemp*m-Mathf.Sqrt(((2*xTemp+2*zTemp*m)*(2*xTemp+2*zTemp*m)) - 4*(1+m*m)*(xTemp*xTemp+zTemp*zTemp-1)))/(2+2*m*m);
				// A positive discriminant means the path actually meets the ball; grazes and
				// misses add nothing.
				if (((2*xTemp+2*zTemp*m)*(2*xTemp+2*zTemp*m)) > 4*(1+m*m)*(xTemp*xTemp+zTemp*zTemp-1)) {
					float zz = m*xx;
					float zz2 = m*xx2;
					Vector3 dir;
					// Takes the contact nearer the start, comparing it with the second root
					// shifted by 0.1 in x and z.
					if ((new Vector3(xx,0,zz)).magnitude < (new Vector3(xx2+0.1f,0,zz2+0.1f)).magnitude) {
						dir = new Vector3(xx,0,zz);
					}
					else {
						dir = new Vector3(xx2+0.1f,0,zz2+0.1f);
					}
					Vector3 newpos = ball1pos + dir;
					Vector3 collPos = collsPos - newpos;
					// d is the angle between the incoming path and the line of centres. The struck
					// ball gets f·cos d along that line and the striker gets f·sin d across it.
					// Example: f = 10 and d = 30° give 8.66 and 5.
					float d1 = Mathf.Atan2(dir1.x,dir1.z);
					float d2 = Mathf.Atan2(collPos.x,collPos.z);
					float d = d1 - d2;
					float f = force1 - dir.magnitude;
					DrawTrajectories(collsPos,collPos.normalized,Mathf.Abs((f * Mathf.Cos(d))),num); // Branch 1
					Vector3 perp = Vector3.Cross(collPos,new Vector3(0,1,0)).normalized;
					DrawTrajectories(newpos,(perp * -Mathf.Sin(d)).normalized,Mathf.Abs((f * Mathf.Sin(d))),ballNumber); // Branch 2
				}
			}
			else { // if other
				// Banda5 and Banda2 are treated as walls at x = -12.5 and 12.5. The x direction
				// flips, and the force drops by the distance travelled.
				if (collsName == "Banda5" || collsName == "Banda2") {
					cushionsHit++;
					allHits++;
					if (collsName == "Banda5") {
						collsPos.x = -12.5f;
					}
					else {
						collsPos.x = 12.5f;
					}
					collsPos.y = ball1pos.y;
					if (dir1.x == 0) {
						dir1.x = 0.00000000001f;
					}
					float m = dir1.z/dir1.x;	
					collsPos.z = ball1pos.z + (collsPos.x - ball1pos.x) * m; // Point of collision
					Vector3 dir = new Vector3(-dir1.x, 0, dir1.z);
					float f = force1 - Vector3.Distance(collsPos, ball1pos);
					DrawTrajectories(collsPos, dir, f, ballNumber);
				}
				// Banda3 and Banda4 are walls at z = -6, and Banda1 and Banda6 at z = 6; here the
				// z direction flips.
				if (collsName == "Banda1" || collsName == "Banda3" || collsName == "Banda4" || collsName == "Banda6") {
					cushionsHit++;
					allHits++;
					if (collsName == "Banda3" || collsName == "Banda4") {
						collsPos.z = -6;
					}
					else {
						collsPos.z = 6;
					}
					collsPos.y = ball1pos.y;
					if (dir1.z == 0) {
						dir1.z = 0.00000000001f;
					}
					float m = dir1.x/dir1.z;	
					collsPos.x = ball1pos.x + (collsPos.z - ball1pos.z) * m;
					Vector3 dir = new Vector3(dir1.x, 0, -dir1.z);
					float f = force1 - Vector3.Distance(collsPos, ball1pos);
					DrawTrajectories(collsPos, dir, f, ballNumber);
				}
				// When an object ball reaches a pocket detector, its number is added, but only if
				// the target was struck first. The number is taken away again for a colour on a
				// red turn, or, on a colour turn, for any ball other than the one struck first.
				if (collsName.Contains("Detector") && ballNumber != 0 && firstHit == targetball) { // Adds points if the pocket is "seen" from the ball
					hitCount += ballNumber;
					targetpocket = System.Int32.Parse(collsName.Replace("Detector", ""));
					if (Ball_Spin_Snooker.redballs == true && ballNumber > 15) { // Do not use targets that are not availables
						hitCount -= ballNumber;
					}
					if (Ball_Spin_Snooker.redballs == false && ballNumber != firstHit) { // Do not use detectors of balls touched after it.
						hitCount -= ballNumber;
					}
				}
				// When the cue ball reaches a pocket, the score is cleared and firstHit is
				// overwritten.
				if (collsName.Contains("Detector") && ballNumber == 0 && firstHit == targetball) { // Penalty: the cue ball reaches a pocket
					hitCount = 0;
					firstHit = 16;
				}
			}
		}
	}
	
	/// <summary>
	/// Ball in hand for the computer. When kitchenstart is set it uses the break spot; otherwise it
	/// places the ball two units behind the legal ball nearest a pocket it can see, on the line
	/// from that pocket through the ball.
	/// </summary>
	public virtual IEnumerator RelocateBall () {
		relocating = true;
		yield return null;
		yield return null;
		if (Ball_Spin_Snooker.allballsin == true) { // If everyone was pocketed, nothing to relocate
			computingshot = false;
			relocating = false;
		}
		else {
			if (kitchenstart) {
				transform.position = new Vector3(-7.35f, 4.47f, 1.2f);
			}
			else {
				// Pocket detectors are found by the names 'Detector1' to 'Detector6'.
				Vector3[] detectors = new Vector3[6];
				detectors[0] = GameObject.Find("Detector1").transform.position;
				detectors[1] = GameObject.Find("Detector2").transform.position;
				detectors[2] = GameObject.Find("Detector3").transform.position;
				detectors[3] = GameObject.Find("Detector4").transform.position;
				detectors[4] = GameObject.Find("Detector5").transform.position;
				detectors[5] = GameObject.Find("Detector6").transform.position;				
				float longer = 100;
				targetball = 22;
				Vector3 detectorSelected = detectors[0];
				int tope = 22;
				if (Ball_Spin_Snooker.redballs) { // If reds are in use, preparing to scan trough all balls
					tope = 16;
				}
				for (int m = 1; m < tope; m++) { // Testing all balls over the table.
					if (Ball_Spin_Snooker.redballs == false && m < 16) {
						m = 16; // Test colored balls
					}
					if (pocketed[m] == false) { // if the ball wasn't pocketed
						Vector3 point = detectors[0];
						for (int n = 0; n < detectors.Length; n++) {
							// For each detector no farther than the current best, a ray from the
							// ball must first hit a detector for that detector to count. If the
							// ray toward the first detector hits something else, the second
							// detector becomes the fallback.
							if (Vector3.Distance(worldposition[m], detectors[n]) <= Vector3.Distance(worldposition[m], point)) {
								RaycastHit hitDetector = new RaycastHit();
								Vector3 pointTemp = detectors[n] - worldposition[m];
								bool hit = Physics.Raycast(worldposition[m], pointTemp, out hitDetector, 200);
								if (hit) {
									if ((hitDetector.transform.name).Contains("Detector")) {
										point = detectors[n];
									}
									else if (n == 0) {
										point = detectors[1];
									}
								}
							}
						}
						if (Vector3.Distance(worldposition[m], point) < longer) {
							longer = Vector3.Distance(worldposition[m], point);
							targetball = m; // Target will be nearest ball to the detector, and not the pocket, so the path can be done more consistently (for example top side balls)
							detectorSelected = point;
						}
					}
				}
				// targetball stays 22 when no candidate lies within 100 of its pocket. The loop
				// then keeps the highest-numbered unpocketed candidate and picks its detector the
				// same way.
				if (targetball == 22) { // If only the cue ball is in the table, to locate it to the shortest point
					tope = 22;
					if (Ball_Spin_Snooker.redballs) { // If reds are in use, preparing to scan trough all balls
						tope = 16;
					}
					for (int m = 1; m < tope; m++) { // Testing all balls over the table.
						if (Ball_Spin_Snooker.redballs == false && m < 16) {
							m = 16; // Test colored balls
						}
						if (pocketed[m] == false) { // if the ball wasn't pocketed
							targetball = m;
						}
					}
					for (int n = 0; n < detectors.Length; n++) {
						if (Vector3.Distance(worldposition[targetball], detectors[n]) <= Vector3.Distance(worldposition[targetball], detectorSelected)) {
							RaycastHit hitDetector = new RaycastHit();
							Vector3 pointTemp = detectors[n] - worldposition[targetball];
							bool hit = Physics.Raycast(worldposition[targetball], pointTemp, out hitDetector, 200);
							if (hit) {
								if ((hitDetector.transform.name).Contains("Detector")) {
									detectorSelected = detectors[n];
								}
								else if (n == 0) {
									detectorSelected = detectors[1];
								}
							}
						}
					}
				}
				Vector3 deltapoint = detectorSelected - worldposition[targetball];
				// Example: a ball at (2, y, 0) with the chosen detector at (12, y, 0) puts the cue
				// ball at (0, y, 0), two units behind the ball.
				transform.position = worldposition[targetball] - deltapoint.normalized*2; // Relocate cue ball
				// Same table clamps as manual placement, except that the top edge is 5.9.
				if (transform.position.z > 5.9f) {
					transform.position = new Vector3(transform.position.x, transform.position.y, 5.9f);
				}
				if (transform.position.z < -5.98f) {
					transform.position = new Vector3(transform.position.x, transform.position.y, -5.98f);
				}
				if (transform.position.x > 12.5f) {
					transform.position = new Vector3(12.5f, transform.position.y, transform.position.z);
				}
				if (transform.position.x < -12.5f) {
					transform.position = new Vector3(-12.5f, transform.position.y, transform.position.z);
				}
				if (transform.position.x < -11) { // Move the cue ball from the detectors and borders to right side
					if ((transform.position-(new Vector3(-6.0f,4.47f,0))).magnitude > 8) {
						transform.position = (transform.position-(new Vector3(-6.0f,4.47f,0))).normalized*8f + (new Vector3(-6.0f,4.47f,0)); // If x is so small, then the cue ball will fall out of the table
					}
				}
				if (transform.position.x > 11) { // Move the cue ball from the detectors and borders to left side
					if ((transform.position-(new Vector3(6.0f,4.47f,0))).magnitude > 8) { // This prevents potting the cue ball when randomly relocated
						transform.position = (transform.position-(new Vector3(6.0f,4.47f,0))).normalized*8f + (new Vector3(6.0f,4.47f,0));
					}
				}
				Collider[] colls = Physics.OverlapSphere(transform.position, 0.5f); 
				bool incenter = false;
				while (incenter == false && (colls.Length > 1 || (colls.Length == 1 && colls[0].name != transform.name))) { 
					if (transform.position.x > 0.5f) {
						transform.position += new Vector3(-0.01f, 0, 0);
					}
					if (transform.position.x < -0.5f) {
						transform.position += new Vector3(0.01f, 0, 0);
					}
					if (transform.position.x <= 0.5f && transform.position.x >= -0.5f) {
						if (transform.position.z > 0.5f) {
							transform.position += new Vector3(0, 0, -0.01f);
						}
						if (transform.position.z < -0.5f) {
							transform.position += new Vector3(0, 0, 0.01f);
						}
						if (transform.position.z <= 0.5f && transform.position.z >= -0.5f) {
							transform.position += new Vector3(-2, 0, 0); // Spread the balls from the center
							incenter = true;
						}
					}
					colls = Physics.OverlapSphere(transform.position, 0.5f);
				}
			}
			// Published at once so that ComputerShot, which starts once the white is released,
			// reads the new position.
			worldposition[mynumber] = transform.position;
			GetComponent<Rigidbody>().velocity = new Vector3(0,0,0); // Stops the ball from falling down
			GetComponent<Rigidbody>().angularVelocity = new Vector3(0,0,0);// Stops the ball from falling down
			CameraControl.whitegrabbed = false;
			relocating = false;
		}
	}
	
	/// <summary>
	/// Aim preview. A 0.5-radius sphere cast stands in for the cue ball, and the nearest hit other
	/// than the cue ball and 'Losa' is chosen. Segments are drawn through TrajectoriesControl:
	/// green for open paths or pockets, red up to a contact, and white for the branches after a
	/// ball hit.
	/// </summary>
	public virtual void GameTrajectories ( Vector3 ball1pos, Vector3 dir1, float force1 ) { // Trajectories drawing on the game
		float m;
		float d;
		Vector3 collPos;
		float f;
		Vector3 dir = new Vector3();
		if (force1 > 0 && Ball_Spin_Snooker.allstopped == true) {
			RaycastHit[] hit = null;
			hit = Physics.SphereCastAll(ball1pos, 0.5f, dir1, force1 + 0.5f);
			if (hit.Length > 0) {
				Vector3 collsPos = new Vector3();
				string collsName = "";
				float longer = 1000;
				for (int n = 0; n < hit.Length; n++) {
					if (hit[n].distance < longer && hit[n].transform.name != "Ball 0" && hit[n].transform.name != "Losa") {
						collsPos = hit[n].transform.position;
						collsName = hit[n].transform.name;
						// 2·hit.point - collsPos mirrors the struck ball's centre through the
						// contact point, which gives the cue ball's centre at contact for equal
						// radii.
						dir = collsPos - (2 * (collsPos - hit[n].point));
						longer = hit[n].distance;
					}
				}
				// If nothing is hit, or a pocket detector is hit, the full remaining reach is
				// drawn in green.
				if (longer == 1000 || collsName.Contains("Detector")) {
					traj.DrawTsRay(ball1pos, dir1 * force1, Color.green);
				}
				if (collsName.Contains("Ball") && collsName != "Ball 0") {
					hitCount++;
					collPos = collsPos - dir;
					float d1 = Mathf.Atan2(dir1.x, dir1.z); // Asumo en x, y en z el plano horizontal
					float d2 = Mathf.Atan2(collPos.x, collPos.z); // Asumo en x, y en z el plano horizontal
					d = d1 - d2; // Diferencia de angulos // Orden invertido
					f = force1 - (dir - ball1pos).magnitude;
					// The branches split the remaining force by the cos and sin of the impact
					// angle, as in DrawTrajectories.
					traj.DrawTsRay(collsPos, collPos * f * Mathf.Cos(d) , Color.white); // Branch 1
					traj.DrawTsRay(dir, Vector3.Cross(collPos,new Vector3(0,1,0)).normalized * f * -Mathf.Sin(d), Color.white); // Branch 2
					traj.DrawTsRay(ball1pos, dir - ball1pos, Color.red);
				}
				else { // if other
					// Cushions reflect as in DrawTrajectories, but with the long walls at z =
					// ±5.99. The recursion ends once the remaining force is no longer positive.
					if (collsName == "Banda5" || collsName == "Banda2") {
						hitCount++;
						if (collsName == "Banda5") {
							collsPos.x = -12.5f;
						}
						else {
							collsPos.x = 12.5f;
						}
						collsPos.y = ball1pos.y;
						if (dir1.x == 0) {
							dir1.x = 0.00000000001f;
						}
						m = dir1.z/dir1.x;	
						collsPos.z = ball1pos.z + (collsPos.x - ball1pos.x) * m; // Point of collision
						dir = new Vector3(-dir1.x, 0, dir1.z);
						f = force1 - Vector3.Distance(collsPos, ball1pos);
						traj.DrawTsRay(ball1pos, collsPos - ball1pos, Color.red);
						GameTrajectories(collsPos, dir, f);
					}
					if (collsName == "Banda1" || collsName == "Banda3" || collsName == "Banda4" || collsName == "Banda6") {
						hitCount++;
						if (collsName == "Banda3" || collsName == "Banda4") {
							collsPos.z = -5.99f;
						}
						else {
							collsPos.z = 5.99f;
						}
						collsPos.y = ball1pos.y;
						if (dir1.z == 0) {
							dir1.z = 0.00000000001f;
						}
						m = dir1.x/dir1.z;	
						collsPos.x = ball1pos.x + (collsPos.z - ball1pos.z) * m;
						dir = new Vector3(dir1.x, 0, -dir1.z);
						f = force1 - Vector3.Distance(collsPos, ball1pos);
						traj.DrawTsRay(ball1pos, collsPos - ball1pos, Color.red);
						GameTrajectories(collsPos, dir, f);
					}
				}
			}
			else {
				traj.DrawTsRay(ball1pos, dir1 * force1, Color.green); 
			}
		}
	}
	
	///// END OF VIDEO GAME STRATEGY STUFF /////
	
	public virtual void Main () {
		
	}
}
