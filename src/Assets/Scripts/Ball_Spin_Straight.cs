/*
 * Drives the cue-ball spin control and several table-wide duties of a pool game. Each frame,
 * Update checks whether any ball is still moving, runs one-shot requests set through static flags
 * (reshuffle, re-rack, sound, pocket selectors), and turns the spin ball from arrow keys, mouse
 * drags and the larger spin widget. InitRack shuffles balls 1 to 15 and saves the layout in
 * temppos, which repeatrack later restores. In networked mode (selectionMode 2) while logged in,
 * Beacon polls a server every two seconds through Beam, which tracks the opponent's presence and
 * applies the ball, selection and chat messages they sent. Logout and SendMsg make the other
 * server calls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Ball_Spin_Straight : MonoBehaviour
{
	[System.NonSerialized]
	public static bool Masse;
	public Material BallColor;
	/// <summary>
	/// Filled in Start with Ball0 to Ball15 so that an index equals the ball number; Beam uses it
	/// to apply a remote ball position.
	/// </summary>
	public GameObject[] Balls;
	public GameObject Ball0;
	public GameObject Ball1;
	public GameObject Ball2;
	public GameObject bigSpinBall;
	public GameObject bigSpinDot;
	/// <summary>
	/// Local rotation from the previous frame, used to spot the frame in which the ball's rotation
	/// was reset to zero.
	/// </summary>
	public Vector3 prevRotation;
	/// <summary>
	/// Number of Beam polls in a row in which the opponent was missing from the user list; it goes
	/// back to zero when they reappear or after a disconnect.
	/// </summary>
	int disconncounter;
	[System.NonSerialized]
	public static bool allstopped = true;
	[System.NonSerialized]
	public static bool allin1;
	[System.NonSerialized]
	public static bool allin2;
	[System.NonSerialized]
	public static bool newrack;
	[System.NonSerialized]
	public static bool onrack;
	[System.NonSerialized]
	public static int pocketedpocket;
	[System.NonSerialized]
	public static bool pocketson;
	[System.NonSerialized]
	public static int selectedball;
	[System.NonSerialized]
	public static bool selectedin;
	[System.NonSerialized]
	public static int selectedpocket;
	[System.NonSerialized]
	public static bool showpockets;
	[System.NonSerialized]
	public static string hidepockets = "";
	[System.NonSerialized]
	public static bool playinitrack;
	[System.NonSerialized]
	public static bool playsound;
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
	public GameObject Selector1;
	public GameObject Selector2;
	public GameObject Selector3;
	public GameObject Selector4;
	public GameObject Selector5;
	public GameObject Selector6;
	public GameObject triangle;

	/// <summary>
	/// Loop counters kept as fields and shared by several methods; each loop sets them before use.
	/// </summary>
	int i;
	int j;
	/// <summary>
	/// Scratch value for converting an Euler angle to a signed angle.
	/// </summary>
	float tempxAngles;

	public virtual void AllStopped ()
	{
		// A ball counts as settled when its ballmotion value is below 0.5, or when it is below the
		// table (y under 0) and more than 1 unit from x = 0. allstopped becomes true only if all
		// sixteen balls pass; the first failing ball drops through to false.
		if ((!(Ball0.transform.position.y >= 0) && (Ball0.transform.position.x > 1 || Ball0.transform.position.x < -1)) || !(Ball_Control_Straight.ballmotion[0] >= 0.5f)) {
			if ((!(Ball1.transform.position.y >= 0) && (Ball1.transform.position.x > 1 || Ball1.transform.position.x < -1)) || !(Ball_Control_Straight.ballmotion[1] >= 0.5f)) {
				if ((!(Ball2.transform.position.y >= 0) && (Ball2.transform.position.x > 1 || Ball2.transform.position.x < -1)) || !(Ball_Control_Straight.ballmotion[2] >= 0.5f)) {
					if ((!(Ball3.transform.position.y >= 0) && (Ball3.transform.position.x > 1 || Ball3.transform.position.x < -1)) || !(Ball_Control_Straight.ballmotion[3] >= 0.5f)) {
						if ((!(Ball4.transform.position.y >= 0) && (Ball4.transform.position.x > 1 || Ball4.transform.position.x < -1)) || !(Ball_Control_Straight.ballmotion[4] >= 0.5f)) {
							if ((!(Ball5.transform.position.y >= 0) && (Ball5.transform.position.x > 1 || Ball5.transform.position.x < -1)) || !(Ball_Control_Straight.ballmotion[5] >= 0.5f)) {
								if ((!(Ball6.transform.position.y >= 0) && (Ball6.transform.position.x > 1 || Ball6.transform.position.x < -1)) || !(Ball_Control_Straight.ballmotion[6] >= 0.5f)) {
									if ((!(Ball7.transform.position.y >= 0) && (Ball7.transform.position.x > 1 || Ball7.transform.position.x < -1)) || !(Ball_Control_Straight.ballmotion[7] >= 0.5f)) {
										if ((!(Ball8.transform.position.y >= 0) && (Ball8.transform.position.x > 1 || Ball8.transform.position.x < -1)) || !(Ball_Control_Straight.ballmotion[8] >= 0.5f)) {
											if ((!(Ball9.transform.position.y >= 0) && (Ball9.transform.position.x > 1 || Ball9.transform.position.x < -1)) || !(Ball_Control_Straight.ballmotion[9] >= 0.5f)) {
												if ((!(Ball10.transform.position.y >= 0) && (Ball10.transform.position.x > 1 || Ball10.transform.position.x < -1)) || !(Ball_Control_Straight.ballmotion[10] >= 0.5f)) {
													if ((!(Ball11.transform.position.y >= 0) && (Ball11.transform.position.x > 1 || Ball11.transform.position.x < -1)) || !(Ball_Control_Straight.ballmotion[11] >= 0.5f)) {
														if ((!(Ball12.transform.position.y >= 0) && (Ball12.transform.position.x > 1 || Ball12.transform.position.x < -1)) || !(Ball_Control_Straight.ballmotion[12] >= 0.5f)) {
															if ((!(Ball13.transform.position.y >= 0) && (Ball13.transform.position.x > 1 || Ball13.transform.position.x < -1)) || !(Ball_Control_Straight.ballmotion[13] >= 0.5f)) {
																if ((!(Ball14.transform.position.y >= 0) && (Ball14.transform.position.x > 1 || Ball14.transform.position.x < -1)) || !(Ball_Control_Straight.ballmotion[14] >= 0.5f)) {
																	if ((!(Ball15.transform.position.y >= 0) && (Ball15.transform.position.x > 1 || Ball15.transform.position.x < -1)) || !(Ball_Control_Straight.ballmotion[15] >= 0.5f)) {
																		allstopped = true;
																		return;
																	}
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
		allstopped = false;
	}
	/// <summary>
	/// Creates the shared layout array before Start or Update runs and records the cue ball's
	/// position as slot 0, so that repeatrack can return it there.
	/// </summary>
	public virtual void Awake ()
	{
		temppos = new Vector3[16];
		temppos[0] = Ball0.transform.position;
	}
	public virtual void InitRack ()
	{
		int[] randnum = new int[16];
		i = 1;
		// Draws fifteen distinct numbers from 1 to 15 by redrawing each one until it differs from
		// every earlier draw. Random.Range with integers excludes the upper bound, so 16 is never
		// drawn.
		while (i <= 15) {
			randnum[i] = Random.Range (1, 16);
			bool dupe = true;
			while (dupe) {
				dupe = false;
				randnum[i] = Random.Range (1, 16);
				if (i > 1) {
					j = 1;
					for (j = 1; j <= (i - 1); j++) {
						if (randnum[i] == randnum[j] && i != j) {
							dupe = true;
						}
					}
				}
			}
			i += 1;
		}
		// Each ball's current position goes into the slot of its drawn number, then ball k takes
		// slot k. For example, if randnum[1] is 3, ball 3 moves to where ball 1 stood. The result
		// is a permutation of the existing positions, kept in temppos for repeatrack.
		temppos[randnum[1]] = Ball1.transform.position;
		temppos[randnum[2]] = Ball2.transform.position;
		temppos[randnum[3]] = Ball3.transform.position;
		temppos[randnum[4]] = Ball4.transform.position;
		temppos[randnum[5]] = Ball5.transform.position;
		temppos[randnum[6]] = Ball6.transform.position;
		temppos[randnum[7]] = Ball7.transform.position;
		temppos[randnum[8]] = Ball8.transform.position;
		temppos[randnum[9]] = Ball9.transform.position;
		temppos[randnum[10]] = Ball10.transform.position;
		temppos[randnum[11]] = Ball11.transform.position;
		temppos[randnum[12]] = Ball12.transform.position;
		temppos[randnum[13]] = Ball13.transform.position;
		temppos[randnum[14]] = Ball14.transform.position;
		temppos[randnum[15]] = Ball15.transform.position;
		Ball1.transform.position = temppos[1];
		Ball2.transform.position = temppos[2];
		Ball3.transform.position = temppos[3];
		Ball4.transform.position = temppos[4];
		Ball5.transform.position = temppos[5];
		Ball6.transform.position = temppos[6];
		Ball7.transform.position = temppos[7];
		Ball8.transform.position = temppos[8];
		Ball9.transform.position = temppos[9];
		Ball10.transform.position = temppos[10];
		Ball11.transform.position = temppos[11];
		Ball12.transform.position = temppos[12];
		Ball13.transform.position = temppos[13];
		Ball14.transform.position = temppos[14];
		Ball15.transform.position = temppos[15];
	}
	public virtual void OnMouseDrag ()
	{
		if (allstopped) {
			float newX = 0f;
			float newY = 0f;
			// Offset in pixels of the pointer from the spin ball's on-screen centre;
			// spinballposition holds fractions of the screen size.
			newX = Input.mousePosition.x - (Screen.width * spinballposition.x);
			newY = Input.mousePosition.y - (Screen.height * spinballposition.y);
			// Offsets longer than 60 pixels are scaled back to length 60 with the same direction,
			// e.g. (120, 0) becomes (60, 0), so the rotation stays within 60 degrees on each axis.
			if (!(new Vector2(newX, newY).magnitude <= 60)) {
				Vector2 vectTouch = new Vector2(newX, newY).normalized * 60;
				newX = vectTouch.x;
				newY = vectTouch.y;
			}
			// Horizontal drag maps to negative yaw and vertical drag maps to pitch, at one degree
			// per pixel.
			Vector3 angles = gameObject.transform.localEulerAngles;
			angles.y = -newX;
			gameObject.transform.localEulerAngles = angles;
			angles = gameObject.transform.localEulerAngles;
			angles.x = newY;
			gameObject.transform.localEulerAngles = angles;
		}
	}
	/// <summary>
	/// repeatrack calls this on the other peers through the network view to clear the pocketed
	/// flags of balls 1 to 15; slot 0 is left as it is.
	/// </summary>
	[RPC]
	public virtual void RemoteUnPocket ()
	{
		i = 1;
		while (i < 16) {
			Ball_Control_Straight.pocketed[i] = false;
			i += 1;
		}
	}
	/// <summary>
	/// Shows the triangle for 0.1 seconds and gives the cue ball a small spin. It then puts balls 1
	/// to 15 back at the layout saved in temppos, stops their linear and angular motion and clears
	/// their pocketed flags. The cue ball goes back to slot 0 only when onrack is set, and its
	/// velocity is not reset here.
	/// </summary>
	public virtual IEnumerator repeatrack ()
	{
		triangle.SetActive(true);
		Ball0.transform.GetComponent<Rigidbody>().angularVelocity = new Vector3 (0, 0, 0.8f);
		yield return new WaitForSeconds(0.1f);
		triangle.SetActive(false);
		if (onrack) {
			Ball0.transform.position = temppos[0];
		}
		Ball1.transform.position = temppos[1];
		Ball2.transform.position = temppos[2];
		Ball3.transform.position = temppos[3];
		Ball4.transform.position = temppos[4];
		Ball5.transform.position = temppos[5];
		Ball6.transform.position = temppos[6];
		Ball7.transform.position = temppos[7];
		Ball8.transform.position = temppos[8];
		Ball9.transform.position = temppos[9];
		Ball10.transform.position = temppos[10];
		Ball11.transform.position = temppos[11];
		Ball12.transform.position = temppos[12];
		Ball13.transform.position = temppos[13];
		Ball14.transform.position = temppos[14];
		Ball15.transform.position = temppos[15];
		Ball1.transform.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
		Ball1.transform.GetComponent<Rigidbody>().angularVelocity = new Vector3(0, 0, 0);
		Ball2.transform.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
		Ball2.transform.GetComponent<Rigidbody>().angularVelocity = new Vector3(0, 0, 0);
		Ball3.transform.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
		Ball3.transform.GetComponent<Rigidbody>().angularVelocity = new Vector3(0, 0, 0);
		Ball4.transform.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
		Ball4.transform.GetComponent<Rigidbody>().angularVelocity = new Vector3(0, 0, 0);
		Ball5.transform.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
		Ball5.transform.GetComponent<Rigidbody>().angularVelocity = new Vector3(0, 0, 0);
		Ball6.transform.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
		Ball6.transform.GetComponent<Rigidbody>().angularVelocity = new Vector3(0, 0, 0);
		Ball7.transform.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
		Ball7.transform.GetComponent<Rigidbody>().angularVelocity = new Vector3(0, 0, 0);
		Ball8.transform.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
		Ball8.transform.GetComponent<Rigidbody>().angularVelocity = new Vector3(0, 0, 0);
		Ball9.transform.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
		Ball9.transform.GetComponent<Rigidbody>().angularVelocity = new Vector3(0, 0, 0);
		Ball10.transform.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
		Ball10.transform.GetComponent<Rigidbody>().angularVelocity = new Vector3(0, 0, 0);
		Ball11.transform.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
		Ball11.transform.GetComponent<Rigidbody>().angularVelocity = new Vector3(0, 0, 0);
		Ball12.transform.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
		Ball12.transform.GetComponent<Rigidbody>().angularVelocity = new Vector3(0, 0, 0);
		Ball13.transform.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
		Ball13.transform.GetComponent<Rigidbody>().angularVelocity = new Vector3(0, 0, 0);
		Ball14.transform.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
		Ball14.transform.GetComponent<Rigidbody>().angularVelocity = new Vector3(0, 0, 0);
		Ball15.transform.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
		Ball15.transform.GetComponent<Rigidbody>().angularVelocity = new Vector3(0, 0, 0);
		i = 1;
		while (i < 16) {
			Ball_Control_Straight.pocketed[i] = false;
			i += 1;
		}
		// In networked mode the peers are told to clear their pocketed flags too.
		if (GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin) {
			GetComponent<NetworkView>().RPC("RemoteUnPocket", RPCMode.Others, new object[0]);
		}
	}
	public virtual void Start ()
	{
		// Order matters: the array index must equal the ball number for the remote position
		// messages in Beam.
		Balls = new GameObject[]{Ball0, Ball1, Ball2, Ball3, Ball4, Ball5, Ball6, Ball7, Ball8, Ball9, Ball10, Ball11, Ball12, Ball13, Ball14, Ball15};
		// Only a restart clears the shot and rack flags and, in networked mode while logged in,
		// starts the polling loop. The resets that follow run on every Start.
		if (GUINavegation.gamestate == "RESTART") {
			Masse = false;
			allin1 = false;
			allin2 = false;
			selectedin = false;
			newrack = false;
			onrack = false;
			if (GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin) {
				StartCoroutine_Auto(Beacon());
			}
		}
		allstopped = true;
		Selector1.SetActive(false);
		Selector2.SetActive(false);
		Selector3.SetActive(false);
		Selector4.SetActive(false);
		Selector5.SetActive(false);
		Selector6.SetActive(false);
		showpockets = false;
		hidepockets = "";
		selectedpocket = 0;
		pocketson = false;
		pocketedpocket = 0;
		selectedball = 0;
		playsound = false;
		triangle.SetActive(false);
	}
	public virtual void Update ()
	{
		if (playinitrack) {
			InitRack ();
			playinitrack = false;
			if (GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin && GUISettingss.myturn == GUINavegation.currentplayer) {
				// On this player's turn in networked mode, the rack counter in
				// Ball_Control_Straight goes back to zero after the shuffle.
				Ball_Control_Straight.initrackcounter = 0;
			}
		}
		// Runs before the spin controls below, so they see this frame's motion state.
		AllStopped ();
		// Starts the re-rack coroutine once and clears the request, so it is not started again
		// next frame.
		if (newrack) {
			StartCoroutine_Auto(repeatrack());
			newrack = false;
		}
		if (playsound) {
			GetComponent<AudioSource>().volume = GUISettingss.volumeFX;
			GetComponent<AudioSource>().Play();
			playsound = false;
		}
		Vector3 angles;
		// Control or Command plus an arrow key tilts the spin ball by one degree per frame. Euler
		// angles come back as 0 to 360, so values above 180 are shifted to negative first. For
		// example, 350 becomes -10, down sets -11, and a result below -60 is clamped to -60.
		if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl) || Input.GetKey(KeyCode.LeftCommand) || Input.GetKey(KeyCode.RightCommand)) {
			if (Input.GetKey("down")) {
				tempxAngles = this.transform.localEulerAngles.x;
				if (!(tempxAngles <= 180)) {
					tempxAngles -= 360;
				}
				angles = this.transform.localEulerAngles;
				angles.x = tempxAngles - 1;
				this.transform.localEulerAngles = angles;
				if (!((tempxAngles - 1) >= -60)) {
					angles = this.transform.localEulerAngles;
					angles.x = -60;
					this.transform.localEulerAngles = angles;
				}
			}
		}
		if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl) || Input.GetKey(KeyCode.LeftCommand) || Input.GetKey(KeyCode.RightCommand)) {
			if (Input.GetKey("up")) {
				tempxAngles = this.transform.localEulerAngles.x;
				if (!(tempxAngles <= 180)) {
					tempxAngles -= 360;
				}
				angles = this.transform.localEulerAngles;
				angles.x = tempxAngles + 1;
				this.transform.localEulerAngles = angles;
				if (!((tempxAngles + 1) <= 60)) {
					angles = this.transform.localEulerAngles;
					angles.x = 60;
					this.transform.localEulerAngles = angles;
				}
			}
		}
		if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl) || Input.GetKey(KeyCode.LeftCommand) || Input.GetKey(KeyCode.RightCommand)) {
			// Right and left change yaw in the same way, kept within -60 and 60.
			if (Input.GetKey("right")) {
				tempxAngles = this.transform.localEulerAngles.y;
				if (!(tempxAngles <= 180)) {
					tempxAngles -= 360;
				}
				angles = this.transform.localEulerAngles;
				angles.y = tempxAngles - 1;
				this.transform.localEulerAngles = angles;
				if (!((tempxAngles - 1) >= -60)) {
					angles = this.transform.localEulerAngles;
					angles.y = -60;
					this.transform.localEulerAngles = angles;
				}
			}
		}
		if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl) || Input.GetKey(KeyCode.LeftCommand) || Input.GetKey(KeyCode.RightCommand)) {
			if (Input.GetKey("left")) {
				tempxAngles = this.transform.localEulerAngles.y;
				if (!(tempxAngles <= 180)) {
					tempxAngles -= 360;
				}
				angles = this.transform.localEulerAngles;
				angles.y = tempxAngles + 1;
				this.transform.localEulerAngles = angles;
				if (!((tempxAngles + 1) <= 60)) {
					angles = this.transform.localEulerAngles;
					angles.y = 60;
					this.transform.localEulerAngles = angles;
				}
			}
		}
		// A new press with exactly one touch counts only when the point under it, on the plane
		// through the ball, lies within 0.2 world units of the ball's centre. In networked mode it
		// also counts only on this player's turn.
		if (Input.GetMouseButtonDown(0) && Input.touchCount == 1) {
			float distancia = touchDistance(Input.mousePosition, this.transform.position);
			if (!(distancia >= 0.2f)) {
				if (GUISettingss.selectionMode < 2 || (GUISettingss.selectionMode == 2 && GUISettingss.myturn == GUINavegation.currentplayer)) {
					// The first hit opens the large spin widget and locks camera rotation, unless
					// the cue ball is grabbed; a hit while the widget is open toggles masse
					// instead.
					if (!(bigSpinBall.active) && !(CameraControl.whitegrabbed)) {
						bigSpinBall.active = true;
						bigSpinDot.active = true;
						CameraControl.cameraRotable = false;
					}
					else {
						Masse = !(Masse);
					}
				}
			}
		}
		// The widget closes whenever a ball is moving; while it is open, the ball copies its
		// rotation.
		if (!(allstopped)) {
			bigSpinBall.active = false;
		}
		if (bigSpinBall.active) {
			this.transform.localEulerAngles = bigSpinBall.transform.localEulerAngles;
		}
		// When the ball's rotation goes from non-zero to exactly zero in one frame, the widget is
		// zeroed too, so that copying it next frame does not bring back the old spin.
		if (prevRotation != new Vector3(0, 0, 0) && this.transform.localEulerAngles == new Vector3(0, 0, 0)) {
			bigSpinBall.transform.localEulerAngles = new Vector3(0, 0, 0);
		}
		prevRotation = this.transform.localEulerAngles;
		// The m key toggles masse unless the chat is open, so typing m into the chat leaves masse
		// as it is.
		if (Input.GetKeyDown("m") && !(GUINavegation.showchat)) {
			Masse = !(Masse);
		}
		if (Masse) {
			BallColor.SetColor("_Color", new Color(0.7f, 0.7f, 0.1f, 1f));
		}
		else {
			BallColor.SetColor("_Color", new Color(1f, 1f, 1f, 1f));
		}
		// showpockets is a one-shot request that activates all six selectors and records in
		// pocketson that they are shown.
		if (showpockets) {
			Selector1.SetActive(true);
			Selector2.SetActive(true);
			Selector3.SetActive(true);
			Selector4.SetActive(true);
			Selector5.SetActive(true);
			Selector6.SetActive(true);
			showpockets = false;
			pocketson = true;
		}
		// Hide keeps the selectors active but invisible. Kill deactivates them and turns their
		// renderers back on, so that the next showpockets makes them visible again. Both clear
		// hidepockets after use.
		if (hidepockets == "Hide") {
			Selector1.GetComponent<Renderer>().enabled = false;
			Selector2.GetComponent<Renderer>().enabled = false;
			Selector3.GetComponent<Renderer>().enabled = false;
			Selector4.GetComponent<Renderer>().enabled = false;
			Selector5.GetComponent<Renderer>().enabled = false;
			Selector6.GetComponent<Renderer>().enabled = false;
			hidepockets = "";
		}
		if (hidepockets == "Kill") {
			Selector1.SetActive(false);
			Selector2.SetActive(false);
			Selector3.SetActive(false);
			Selector4.SetActive(false);
			Selector5.SetActive(false);
			Selector6.SetActive(false);
			Selector1.GetComponent<Renderer>().enabled = true;
			Selector2.GetComponent<Renderer>().enabled = true;
			Selector3.GetComponent<Renderer>().enabled = true;
			Selector4.GetComponent<Renderer>().enabled = true;
			Selector5.GetComponent<Renderer>().enabled = true;
			Selector6.GetComponent<Renderer>().enabled = true;
			hidepockets = "";
			pocketson = false;
		}
	}
	/// <summary>
	/// Casts a ray from a screen point and intersects it with a plane through objectPos, whose
	/// normal is the direction of the camera position from the world origin. It returns the hit
	/// point, or the zero vector when the ray misses the plane.
	/// </summary>
	public virtual Vector3 touchPosition (Vector3 touchPos, Vector3 objectPos)
	{
		Ray ray;
		ray = Camera.main.ScreenPointToRay(touchPos);
		Vector3 BackOfPlane;
		BackOfPlane = Camera.main.gameObject.transform.position;
		Plane plane;
		plane = new Plane(BackOfPlane / Camera.main.gameObject.transform.position.magnitude, objectPos);
		float dist;
		dist = 0;
		if (plane.Raycast(ray, out dist)) return ray.GetPoint(dist);
		return default(Vector3);
	}
	/// <summary>
	/// World distance between objectPos and that hit point; on a miss this equals objectPos's
	/// distance from the origin.
	/// </summary>
	public virtual float touchDistance (Vector3 touchPos, Vector3 objectPos)
	{
		Vector3 ClosestPointToPlane;
		ClosestPointToPlane = touchPosition(touchPos, objectPos);
		return (objectPos - ClosestPointToPlane).magnitude;
	}
	/// <summary>
	/// Repeats Beam followed by a two-second pause while logged in; once Logout clears loggedin,
	/// the loop ends after the current wait.
	/// </summary>
	public virtual IEnumerator Beacon ()
	{
		while (GUIQuabetix.loggedin) {
			yield return StartCoroutine_Auto(Beam());
			yield return new WaitForSeconds(2);
		}
	}
	public virtual IEnumerator Beam ()
	{
		WWWForm form;
		form = new WWWForm();
		form.AddField("ajx_user", GUIQuabetix.userid);
		form.AddField("ajx_name", (GUIQuabetix.status + GUIQuabetix.username));
		form.AddField("ajx_last", GUIQuabetix.lastID);
		form.AddField("ajx_zone", 0);
		form.AddField("rnd", 36843314);
		WWW hs_get;
		hs_get = new WWW((GUIQuabetix.servername + "aroom.php"), form);
		yield return hs_get;
		// When the request fails, the error goes to the chat log and this poll ends without
		// touching lastID or the disconnect counter.
		if (!string.IsNullOrEmpty(hs_get.error)) {
			GUINavegation.chatLog = GUINavegation.chatLog + "\nGame Room Error: " + hs_get.error;
			GUINavegation.chatLog = GUINavegation.chatLog + "\nYou may experience problems";
			GUINavegation.showchat = true;
			yield return new WaitForSeconds(2);
			yield break;
		}
		// The reply is split on '^' into three parts: the new lastID, the message list and the
		// user list. A '|' is appended to the last two so that their final entry ends like the
		// others.
		string users = hs_get.text;
		GUIQuabetix.lastID = users.Substring(0, users.IndexOf("^"));
		users = users.Substring(users.IndexOf("^") + 1);
		string messages = users.Substring(0, users.IndexOf("^")) + "|";
		users = users.Substring(users.IndexOf("^") + 1) + "|";
		List<string> onlineUsers = new List<string>();
		// Each user entry runs up to '|', and only the part before '*' is kept. Entries whose name
		// contains a fixed word, in any letter case, are skipped.
		while (users.Length > 1) {
			if (users.Substring(0, users.IndexOf("*")).ToLower().IndexOf("quabetix") < 0) {
				onlineUsers.Add(users.Substring(0, users.IndexOf("*")));
			}
			users = users.Substring(users.IndexOf("|") + 1);
		}
		// The kept part is split at '#' into an id and a name; the opponent counts as online when
		// a name matches exactly.
		bool opponentOnline = false;
		if (onlineUsers.Count > 0) {
			string[] userNames = new string[onlineUsers.Count];
			string[] userIds = new string[onlineUsers.Count];
			int n = 0;
			while (n < onlineUsers.Count) {
				string entry = onlineUsers[n];
				userIds[n] = entry.Substring(0, entry.IndexOf("#"));
				userNames[n] = entry.Substring(entry.IndexOf("#") + 1);
				if (GUIQuabetix.opponent == userNames[n]) {
					opponentOnline = true;
				}
				n += 1;
			}
		}
		if (opponentOnline) {
			disconncounter = 0;
		}
		else {
			// After four polls in a row without the opponent (about eight seconds of pauses plus
			// request time), the chat reports it. Two seconds later logout starts and networked
			// mode is switched off.
			disconncounter += 1;
			if (disconncounter > 3) {
				disconncounter = 0;
				GUINavegation.chatLog = GUINavegation.chatLog + "\n" + GUIQuabetix.opponent + " is not online. Disconnecting...";
				GUINavegation.showchat = true;
				yield return new WaitForSeconds(2);
				StartCoroutine_Auto(Logout());
				GUINavegation.showchat = false;
				GUISettingss.selectionMode = 0;
			}
		}
		// Each message is read in four steps: skip past the first '*', take the sender between '#'
		// and the next '*', skip past that '*', then take the text up to '|'. Only messages from
		// the opponent that are addressed to this player have any effect.
		while (messages.Length > 1) {
			messages = messages.Substring(messages.IndexOf("*") + 1);
			string sender = messages.Substring(messages.IndexOf("#") + 1, messages.IndexOf("*") - messages.IndexOf("#") - 1);
			messages = messages.Substring(messages.IndexOf("*") + 1);
			string line = messages.Substring(0, messages.IndexOf("|"));
			messages = messages.Substring(messages.IndexOf("|") + 1);
			string[] words = line.Split(new char[]{' '});
			// In a ball position message, word 7 is the ball number, words 9 to 11 are the
			// position and words 13 to 16 are the rotation quaternion. A ball number outside 0 to
			// 15 is ignored.
			if (sender == GUIQuabetix.opponent && line.IndexOf("Ball position from " + GUIQuabetix.opponent + " to " + GUIQuabetix.username) > -1 && words.Length > 16) {
				int ballIndex = UnityScript.Lang.UnityBuiltins.parseInt(words[7]);
				if (ballIndex >= 0 && ballIndex < Balls.Length) {
					Balls[ballIndex].transform.position = new Vector3(UnityScript.Lang.UnityBuiltins.parseFloat(words[9]), UnityScript.Lang.UnityBuiltins.parseFloat(words[10]), UnityScript.Lang.UnityBuiltins.parseFloat(words[11]));
					Balls[ballIndex].transform.rotation = new Quaternion(UnityScript.Lang.UnityBuiltins.parseFloat(words[13]), UnityScript.Lang.UnityBuiltins.parseFloat(words[14]), UnityScript.Lang.UnityBuiltins.parseFloat(words[15]), UnityScript.Lang.UnityBuiltins.parseFloat(words[16]));
				}
			}
			if (sender == GUIQuabetix.opponent && line.IndexOf("Stop Game from " + GUIQuabetix.opponent + " to " + GUIQuabetix.username) > -1) {
				GUINavegation.chatLog = GUINavegation.chatLog + "\nGame terminated by " + GUIQuabetix.opponent + "\nDisconnecting...";
				GUINavegation.messagenabler = false;
				GUINavegation.showchat = true;
				yield return new WaitForSeconds(2);
				StartCoroutine_Auto(Logout());
				GUINavegation.showchat = false;
				GUISettingss.selectionMode = 0;
			}
			// Ball and pocket selections set the matching remoteselection field from word 7.
			if (sender == GUIQuabetix.opponent && line.IndexOf("Ball selection from " + GUIQuabetix.opponent + " to " + GUIQuabetix.username) > -1 && words.Length > 7) {
				Ball_Control_Straight.remoteselection = UnityScript.Lang.UnityBuiltins.parseInt(words[7]);
			}
			if (sender == GUIQuabetix.opponent && line.IndexOf("Pocket selection from " + GUIQuabetix.opponent + " to " + GUIQuabetix.username) > -1 && words.Length > 7) {
				Pocket_Selector.remoteselection = UnityScript.Lang.UnityBuiltins.parseInt(words[7]);
			}
			if (sender == GUIQuabetix.opponent && line.IndexOf("Send Message from " + GUIQuabetix.opponent + " to " + GUIQuabetix.username) > -1) {
				// The sender name is padded with spaces and cut to eight characters, so a
				// three-letter name gets five spaces; the text after the first ':' follows it.
				GUINavegation.chatLog = GUINavegation.chatLog + "\n" + (GUIQuabetix.opponent + "        ").Substring(0, 8) + ": " + line.Substring(line.IndexOf(":") + 1);
				GUINavegation.showchat = true;
			}
		}
	}
	/// <summary>
	/// Requests the logout page with the URL-escaped username. Whatever the result, it then
	/// re-enables settings and clears loggedin, which also ends Beacon.
	/// </summary>
	public virtual IEnumerator Logout ()
	{
		WWW hs_out;
		hs_out = new WWW((GUIQuabetix.servername + "login.php?blab_name=" + WWW.EscapeURL(GUIQuabetix.username)));
		yield return hs_out;
		if (!string.IsNullOrEmpty(hs_out.error)) {
			print("Error: " + hs_out.error);
		}
		GUISettingss.disabled = false;
		GUIQuabetix.loggedin = false;
	}
	/// <summary>
	/// Posts msg as a chat line with the same identity fields Beam sends. A failure goes to the
	/// chat log and the message is not sent again.
	/// </summary>
	public virtual IEnumerator SendMsg (string msg)
	{
		WWWForm form;
		form = new WWWForm();
		form.AddField("ajx_user", GUIQuabetix.userid);
		form.AddField("ajx_name", (GUIQuabetix.status + GUIQuabetix.username));
		form.AddField("ajx_last", GUIQuabetix.lastID);
		form.AddField("ajx_zone", 0);
		form.AddField("rnd", 36843314);
		form.AddField("ajx_line", msg);
		form.AddField("ajx_lbiu", "000");
		form.AddField("ajx_lclr", 0);
		WWW hs_send;
		hs_send = new WWW((GUIQuabetix.servername + "aroom.php"), form);
		yield return hs_send;
		if (!string.IsNullOrEmpty(hs_send.error)) {
			GUINavegation.chatLog = GUINavegation.chatLog + "\nMessage Error: " + hs_send.error;
			GUINavegation.showchat = true;
		}
	}
}
