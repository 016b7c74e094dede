/*
 * Drives the cue-ball spin selector of a pool table and a set of table-wide flags that other
 * scripts share through static fields. Each frame, Update first handles one-shot requests: rerack
 * the balls, rearrange balls held below the table, and show, hide or remove the pocket selectors.
 * It then recomputes whether every ball has stopped and applies spin input, which comes from
 * dragging, from Control or Apple plus arrow keys, or from a larger spin ball whose rotation this
 * object copies. Start builds the Balls array that remote ball updates index into, and it resets
 * the shared flags. In online mode a coroutine polls a game-room server every two seconds and
 * applies the opponent's ball positions, pocket choice, chat and stop messages. It logs out after
 * the opponent has been missing from four polls in a row.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class Ball_Spin_8Ball : MonoBehaviour
{
	/// <summary>
	/// Shared masse toggle. The M key flips it, and so does tapping the small spin ball while the
	/// big one is already open; BallColor shows its state.
	/// </summary>
	[System.NonSerialized]
	public static bool Masse;

	/// <summary>
	/// Shared material whose _Color is rewritten every frame: yellowish while Masse is on, white
	/// otherwise, so every renderer using it changes together.
	/// </summary>
	public Material BallColor;

	/// <summary>
	/// Filled in Start with Ball0..Ball15 so that an index equals the ball number; Beam relies on
	/// this to place remote ball updates.
	/// </summary>
	public GameObject[] Balls;

	public GameObject Ball0;

	public GameObject Ball1;

	public GameObject Ball2;

	public GameObject bigSpinBall;

	public GameObject bigSpinDot;

	/// <summary>
	/// This object's local Euler angles as they were at the end of the previous Update, used to
	/// notice a change from nonzero to exactly zero.
	/// </summary>
	public Vector3 prevRotation;

	/// <summary>
	/// Number of consecutive polls in which the opponent was missing from the user list; reset to
	/// zero when the opponent is seen or after a forced logout.
	/// </summary>
	private int disconncounter = 0;

	private float touchdist;

	[System.NonSerialized]
	public static bool allin1;

	[System.NonSerialized]
	public static bool allin2;

	/// <summary>
	/// Recomputed every frame by AllStopped; starts true so that spin input works before the first
	/// Update.
	/// </summary>
	[System.NonSerialized]
	public static bool allstopped = true;

	/// <summary>
	/// One-shot request, handled and cleared in Update, that rearranges balls held below the table
	/// according to groupballs1.
	/// </summary>
	[System.NonSerialized]
	public static bool distributeflag = false;

	/// <summary>
	/// Only "Solid" and "Stripe" change anything during redistribution; a restart sets it back to
	/// "None".
	/// </summary>
	[System.NonSerialized]
	public static string groupballs1 = "None";

	/// <summary>
	/// One-shot command read in Update: "Hide" hides the selector renderers and "Kill" deactivates
	/// the selectors. Either is cleared to empty once handled.
	/// </summary>
	[System.NonSerialized]
	public static string hidepockets = string.Empty;

	[System.NonSerialized]
	public static bool nineback = false;

	/// <summary>
	/// When set, the next Update reshuffles the rack once and clears the flag.
	/// </summary>
	[System.NonSerialized]
	public static bool playinitrack = false;

	[System.NonSerialized]
	public static int pocketedpocket = 0;

	/// <summary>
	/// True from the moment showpockets activates the selectors until a "Kill" command.
	/// </summary>
	[System.NonSerialized]
	public static bool pocketson = false;

	[System.NonSerialized]
	public static int selectedpocket = 0;

	[System.NonSerialized]
	public static bool showpockets = false;

	/// <summary>
	/// Spin ball position as fractions of screen width and height; OnMouseDrag multiplies by the
	/// screen size to get pixels.
	/// </summary>
	[System.NonSerialized]
	public static Vector3 spinballposition;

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

	/// <summary>
	/// The six pocket selectors are always shown, hidden and removed together.
	/// </summary>
	public GameObject Selector1;

	public GameObject Selector2;

	public GameObject Selector3;

	public GameObject Selector4;

	public GameObject Selector5;

	public GameObject Selector6;

	private bool friendconnected;

	private string[] friendslist;

	private int i;

	private int j;

	private int n;

	/// <summary>
	/// Holds either the x or the y Euler angle, converted to the range -180..180, while a keyboard
	/// tilt is applied.
	/// </summary>
	private float tempxAngles;

	/// <summary>
	/// Sets allstopped to false at the first ball that still counts as in play and has a ballmotion
	/// entry of 0.5 or more. A ball with y below 0 and |x| above 1 is skipped whatever its motion.
	/// The result only tells whether any ball moves, not which one.
	/// </summary>
	public virtual void AllStopped()
	{
		// Example: a ball at x 1.5, y -0.2 is ignored even with motion 2, while one at x 0.5, y
		// -0.2 with motion 0.6 clears allstopped.
		if ((Ball0.transform.position.y >= 0 || !(Ball0.transform.position.x > 1f || Ball0.transform.position.x < -1f)) && Ball_Control_8Ball.ballmotion[0] >= 0.5f)
		{
			allstopped = false;
			return;
		}
		if ((Ball1.transform.position.y >= 0 || !(Ball1.transform.position.x > 1f || Ball1.transform.position.x < -1f)) && Ball_Control_8Ball.ballmotion[1] >= 0.5f)
		{
			allstopped = false;
			return;
		}
		if ((Ball2.transform.position.y >= 0 || !(Ball2.transform.position.x > 1f || Ball2.transform.position.x < -1f)) && Ball_Control_8Ball.ballmotion[2] >= 0.5f)
		{
			allstopped = false;
			return;
		}
		if ((Ball3.transform.position.y >= 0 || !(Ball3.transform.position.x > 1f || Ball3.transform.position.x < -1f)) && Ball_Control_8Ball.ballmotion[3] >= 0.5f)
		{
			allstopped = false;
			return;
		}
		if ((Ball4.transform.position.y >= 0 || !(Ball4.transform.position.x > 1f || Ball4.transform.position.x < -1f)) && Ball_Control_8Ball.ballmotion[4] >= 0.5f)
		{
			allstopped = false;
			return;
		}
		if ((Ball5.transform.position.y >= 0 || !(Ball5.transform.position.x > 1f || Ball5.transform.position.x < -1f)) && Ball_Control_8Ball.ballmotion[5] >= 0.5f)
		{
			allstopped = false;
			return;
		}
		if ((Ball6.transform.position.y >= 0 || !(Ball6.transform.position.x > 1f || Ball6.transform.position.x < -1f)) && Ball_Control_8Ball.ballmotion[6] >= 0.5f)
		{
			allstopped = false;
			return;
		}
		if ((Ball7.transform.position.y >= 0 || !(Ball7.transform.position.x > 1f || Ball7.transform.position.x < -1f)) && Ball_Control_8Ball.ballmotion[7] >= 0.5f)
		{
			allstopped = false;
			return;
		}
		if ((Ball8.transform.position.y >= 0 || !(Ball8.transform.position.x > 1f || Ball8.transform.position.x < -1f)) && Ball_Control_8Ball.ballmotion[8] >= 0.5f)
		{
			allstopped = false;
			return;
		}
		if ((Ball9.transform.position.y >= 0 || !(Ball9.transform.position.x > 1f || Ball9.transform.position.x < -1f)) && Ball_Control_8Ball.ballmotion[9] >= 0.5f)
		{
			allstopped = false;
			return;
		}
		if ((Ball10.transform.position.y >= 0 || !(Ball10.transform.position.x > 1f || Ball10.transform.position.x < -1f)) && Ball_Control_8Ball.ballmotion[10] >= 0.5f)
		{
			allstopped = false;
			return;
		}
		if ((Ball11.transform.position.y >= 0 || !(Ball11.transform.position.x > 1f || Ball11.transform.position.x < -1f)) && Ball_Control_8Ball.ballmotion[11] >= 0.5f)
		{
			allstopped = false;
			return;
		}
		if ((Ball12.transform.position.y >= 0 || !(Ball12.transform.position.x > 1f || Ball12.transform.position.x < -1f)) && Ball_Control_8Ball.ballmotion[12] >= 0.5f)
		{
			allstopped = false;
			return;
		}
		if ((Ball13.transform.position.y >= 0 || !(Ball13.transform.position.x > 1f || Ball13.transform.position.x < -1f)) && Ball_Control_8Ball.ballmotion[13] >= 0.5f)
		{
			allstopped = false;
			return;
		}
		if ((Ball14.transform.position.y >= 0 || !(Ball14.transform.position.x > 1f || Ball14.transform.position.x < -1f)) && Ball_Control_8Ball.ballmotion[14] >= 0.5f)
		{
			allstopped = false;
			return;
		}
		if ((Ball15.transform.position.y >= 0 || !(Ball15.transform.position.x > 1f || Ball15.transform.position.x < -1f)) && Ball_Control_8Ball.ballmotion[15] >= 0.5f)
		{
			allstopped = false;
			return;
		}
		// Reached only when none of the sixteen checks fired.
		allstopped = true;
	}

	public virtual void InitRack()
	{
		// Balls 8 and 5 swap places first. Because order[8] stays 8, ball 8 keeps this swapped-in
		// position through the shuffle.
		Vector3 ball8Position = Ball8.transform.position;
		Ball8.transform.position = Ball5.transform.position;
		Ball5.transform.position = ball8Position;
		int[] order = new int[16];
		Vector3[] positions = new Vector3[16];
		order[8] = 8;
		// Builds a random permutation of 1..15 without 8 by rejection sampling. Random.Range(1,
		// 16) yields 1..15, and each slot redraws until its value is not 8 and not already taken
		// by an earlier slot.
		i = 1;
		while (i <= 15)
		{
			// Skips slot 8 so that its fixed value 8 is not overwritten.
			if (i == 8)
			{
				i++;
			}
			order[i] = Random.Range(1, 16);
			bool duplicate = true;
			while (duplicate)
			{
				duplicate = false;
				order[i] = Random.Range(1, 16);
				if (order[i] == 8)
				{
					duplicate = true;
				}
				// The first slot has no earlier values to compare with.
				if (i <= 1)
				{
					continue;
				}
				j = 1;
				while (j <= i - 1)
				{
					if (order[i] == order[j] && i != j)
					{
						duplicate = true;
					}
					j++;
				}
			}
			i++;
		}
		// Ball k's position is stored at index order[k], and ball m then takes positions[m].
		// Example: order[3] = 11 moves ball 11 to where ball 3 was. Because order is a
		// permutation, every slot from 1 to 15 gets filled.
		positions[order[1]] = Ball1.transform.position;
		positions[order[2]] = Ball2.transform.position;
		positions[order[3]] = Ball3.transform.position;
		positions[order[4]] = Ball4.transform.position;
		positions[order[5]] = Ball5.transform.position;
		positions[order[6]] = Ball6.transform.position;
		positions[order[7]] = Ball7.transform.position;
		positions[order[8]] = Ball8.transform.position;
		positions[order[9]] = Ball9.transform.position;
		positions[order[10]] = Ball10.transform.position;
		positions[order[11]] = Ball11.transform.position;
		positions[order[12]] = Ball12.transform.position;
		positions[order[13]] = Ball13.transform.position;
		positions[order[14]] = Ball14.transform.position;
		positions[order[15]] = Ball15.transform.position;
		Ball1.transform.position = positions[1];
		Ball2.transform.position = positions[2];
		Ball3.transform.position = positions[3];
		Ball4.transform.position = positions[4];
		Ball5.transform.position = positions[5];
		Ball6.transform.position = positions[6];
		Ball7.transform.position = positions[7];
		Ball8.transform.position = positions[8];
		Ball9.transform.position = positions[9];
		Ball10.transform.position = positions[10];
		Ball11.transform.position = positions[11];
		Ball12.transform.position = positions[12];
		Ball13.transform.position = positions[13];
		Ball14.transform.position = positions[14];
		Ball15.transform.position = positions[15];
	}

	/// <summary>
	/// Maps the pointer's pixel offset from the spin ball's screen position to this object's
	/// rotation: yaw is -dx and pitch is dy, in degrees. Ignored while balls are moving.
	/// </summary>
	public virtual void OnMouseDrag()
	{
		if (!allstopped)
		{
			return;
		}
		float dx = Input.mousePosition.x - Screen.width * spinballposition.x;
		float dy = Input.mousePosition.y - Screen.height * spinballposition.y;
		// Clamps the offset to a 60-pixel radius, keeping both angles within ±60 degrees, the same
		// limit Update uses for keys. Example: an offset of (120, 0) becomes (60, 0), giving a y
		// angle of -60.
		if (!(new Vector2(dx, dy).magnitude <= 60f))
		{
			Vector2 clamped = new Vector2(dx, dy).normalized * 60;
			dx = clamped.x;
			dy = clamped.y;
		}
		float yaw = -dx;
		Vector3 angles = transform.localEulerAngles;
		angles.y = yaw;
		transform.localEulerAngles = angles;
		float pitch = dy;
		angles = transform.localEulerAngles;
		angles.x = pitch;
		transform.localEulerAngles = angles;
	}

	/// <summary>
	/// Builds Balls, resets the shared per-rack flags and hides the pocket selectors. The group,
	/// masse and all-in flags are reset only when the navigation state is "RESTART".
	/// </summary>
	public virtual void Start()
	{
		Balls = new GameObject[16] { Ball0, Ball1, Ball2, Ball3, Ball4, Ball5, Ball6, Ball7, Ball8, Ball9, Ball10, Ball11, Ball12, Ball13, Ball14, Ball15 };
		if (GUINavegation.gamestate == "RESTART")
		{
			Masse = false;
			groupballs1 = "None";
			allin1 = false;
			allin2 = false;
			// Polling starts only in online mode (selectionMode 2) and only with a logged-in user.
			if (GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin)
			{
				StartCoroutine(Beacon());
			}
		}
		// Everything from here down is reset on every Start, whether or not it is a restart.
		allstopped = true;
		nineback = false;
		distributeflag = false;
		hidepockets = string.Empty;
		pocketedpocket = 0;
		pocketson = false;
		selectedpocket = 0;
		Selector1.SetActive(value: false);
		Selector2.SetActive(value: false);
		Selector3.SetActive(value: false);
		Selector4.SetActive(value: false);
		Selector5.SetActive(value: false);
		Selector6.SetActive(value: false);
		showpockets = false;
	}

	public virtual void Update()
	{
		// The rerack is handled before AllStopped, so this frame's motion check already runs on
		// the shuffled positions.
		if (playinitrack)
		{
			InitRack();
			playinitrack = false;
			// In online mode, only the player whose turn it is resets Ball_Control_8Ball's
			// initrackcounter.
			if (GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin && GUISettingss.myturn == GUINavegation.currentplayer)
			{
				Ball_Control_8Ball.initrackcounter = 0;
			}
		}
		AllStopped();
		// Control or Apple plus Down lowers the x angle by one degree per frame. The angle is
		// first converted from 0..360 to -180..180 so that the limit test works. Example: 350
		// becomes -10, and -11 is written. Anything below -60 is pinned to -60.
		if ((Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl) || Input.GetKey(KeyCode.LeftApple) || Input.GetKey(KeyCode.RightApple)) && Input.GetKey("down"))
		{
			tempxAngles = transform.localEulerAngles.x;
			if (!(tempxAngles <= 180))
			{
				tempxAngles -= 360;
			}
			Vector3 angles = transform.localEulerAngles;
			angles.x = tempxAngles - 1;
			transform.localEulerAngles = angles;
			if (!(tempxAngles - 1 >= -60))
			{
				angles = transform.localEulerAngles;
				angles.x = -60;
				transform.localEulerAngles = angles;
			}
		}
		// Up mirrors Down: +1 degree per frame, pinned at 60.
		if ((Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl) || Input.GetKey(KeyCode.LeftApple) || Input.GetKey(KeyCode.RightApple)) && Input.GetKey("up"))
		{
			tempxAngles = transform.localEulerAngles.x;
			if (!(tempxAngles <= 180))
			{
				tempxAngles -= 360;
			}
			Vector3 angles = transform.localEulerAngles;
			angles.x = tempxAngles + 1;
			transform.localEulerAngles = angles;
			if (!(tempxAngles + 1 <= 60))
			{
				angles = transform.localEulerAngles;
				angles.x = 60;
				transform.localEulerAngles = angles;
			}
		}
		// Right and Left do the same on the y angle, Right decreasing it and Left increasing it,
		// within ±60.
		if ((Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl) || Input.GetKey(KeyCode.LeftApple) || Input.GetKey(KeyCode.RightApple)) && Input.GetKey("right"))
		{
			tempxAngles = transform.localEulerAngles.y;
			if (!(tempxAngles <= 180))
			{
				tempxAngles -= 360;
			}
			Vector3 angles = transform.localEulerAngles;
			angles.y = tempxAngles - 1;
			transform.localEulerAngles = angles;
			if (!(tempxAngles - 1 >= -60))
			{
				angles = transform.localEulerAngles;
				angles.y = -60;
				transform.localEulerAngles = angles;
			}
		}
		if ((Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl) || Input.GetKey(KeyCode.LeftApple) || Input.GetKey(KeyCode.RightApple)) && Input.GetKey("left"))
		{
			tempxAngles = transform.localEulerAngles.y;
			if (!(tempxAngles <= 180))
			{
				tempxAngles -= 360;
			}
			Vector3 angles = transform.localEulerAngles;
			angles.y = tempxAngles + 1;
			transform.localEulerAngles = angles;
			if (!(tempxAngles + 1 <= 60))
			{
				angles = transform.localEulerAngles;
				angles.y = 60;
				transform.localEulerAngles = angles;
			}
		}
		// A press with exactly one touch counts only if it lands within 0.2 world units of this
		// object. The distance is measured in a plane through the object that faces the camera.
		if (Input.GetMouseButtonDown(0) && Input.touchCount == 1)
		{
			float distance = touchDistance(Input.mousePosition, transform.position);
			if (!(distance >= 0.2f))
			{
				// Allowed offline (selectionMode below 2), or online on this player's turn.
				if (GUISettingss.selectionMode < 2 || (GUISettingss.selectionMode == 2 && GUISettingss.myturn == GUINavegation.currentplayer))
				{
					// The first tap opens the big spin ball and its dot and locks camera rotation.
					// A tap while it is already open, or while the cue ball is grabbed, toggles
					// masse instead.
					if (!bigSpinBall.activeSelf && 
					!CameraControl.whitegrabbed)
					{
						bigSpinBall.SetActive(value: true);
						bigSpinDot.SetActive(value: true);
						CameraControl.cameraRotable = false;
					}
					else
					{
						Masse = !Masse;
					}
				}
			}
		}
		// Closes the big spin ball whenever balls are moving; only a new tap reopens it.
		if (!allstopped)
		{
			bigSpinBall.SetActive(value: false);
		}
		// While open, the big spin ball drives the spin, and its rotation is copied here every
		// frame.
		if (bigSpinBall.activeSelf)
		{
			transform.localEulerAngles = bigSpinBall.transform.localEulerAngles;
		}
		// When this rotation has just changed from nonzero to exactly zero, the big spin ball is
		// zeroed too, so reopening it does not restore the old spin.
		if (prevRotation != new Vector3(0f, 0f, 0f) && transform.localEulerAngles == new Vector3(0f, 0f, 0f))
		{
			bigSpinBall.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
		}
		prevRotation = transform.localEulerAngles;
		// M toggles masse unless the chat is shown.
		if (Input.GetKeyDown(KeyCode.M) && !GUINavegation.showchat)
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
		// One-shot redistribution of balls held below the table (y below 0). Balls with x above 1
		// have x mirrored about 2, and balls with x below -1 have x mirrored about -2. groupballs1
		// decides which balls are affected; ball 8 is never moved.
		if (distributeflag)
		{
			// Solid: balls 1-7 on the positive side get newX = 4 - x, and balls 9-15 on the
			// negative side get newX = -4 - x. Example: x 1.5 becomes 2.5, and x -3 becomes -1.
			if (groupballs1 == "Solid")
			{
				if (!(Ball1.transform.position.y >= 0) && !(Ball1.transform.position.x <= 1f))
				{
					float newX = 0f - Ball1.transform.position.x + 4;
					Vector3 position = Ball1.transform.position;
					position.x = newX;
					Ball1.transform.position = position;
				}
				if (!(Ball2.transform.position.y >= 0))
				{
					if (!(Ball2.transform.position.x <= 1f))
					{
						float newX = 0f - Ball2.transform.position.x + 4;
						Vector3 position = Ball2.transform.position;
						position.x = newX;
						Ball2.transform.position = position;
					}
				}
				if (!(Ball3.transform.position.y >= 0))
				{
					if (!(Ball3.transform.position.x <= 1f))
					{
						float newX = 0f - Ball3.transform.position.x + 4;
						Vector3 position = Ball3.transform.position;
						position.x = newX;
						Ball3.transform.position = position;
					}
				}
				if (!(Ball4.transform.position.y >= 0))
				{
					if (!(Ball4.transform.position.x <= 1f))
					{
						float newX = 0f - Ball4.transform.position.x + 4;
						Vector3 position = Ball4.transform.position;
						position.x = newX;
						Ball4.transform.position = position;
					}
				}
				if (!(Ball5.transform.position.y >= 0))
				{
					if (!(Ball5.transform.position.x <= 1f))
					{
						float newX = 0f - Ball5.transform.position.x + 4;
						Vector3 position = Ball5.transform.position;
						position.x = newX;
						Ball5.transform.position = position;
					}
				}
				if (!(Ball6.transform.position.y >= 0))
				{
					if (!(Ball6.transform.position.x <= 1f))
					{
						float newX = 0f - Ball6.transform.position.x + 4;
						Vector3 position = Ball6.transform.position;
						position.x = newX;
						Ball6.transform.position = position;
					}
				}
				if (!(Ball7.transform.position.y >= 0))
				{
					if (!(Ball7.transform.position.x <= 1f))
					{
						float newX = 0f - Ball7.transform.position.x + 4;
						Vector3 position = Ball7.transform.position;
						position.x = newX;
						Ball7.transform.position = position;
					}
				}
				if (!(Ball9.transform.position.y >= 0))
				{
					if (!(Ball9.transform.position.x >= -1f))
					{
						float newX = 0f - Ball9.transform.position.x - 4;
						Vector3 position = Ball9.transform.position;
						position.x = newX;
						Ball9.transform.position = position;
					}
				}
				if (!(Ball10.transform.position.y >= 0))
				{
					if (!(Ball10.transform.position.x >= -1f))
					{
						float newX = 0f - Ball10.transform.position.x - 4;
						Vector3 position = Ball10.transform.position;
						position.x = newX;
						Ball10.transform.position = position;
					}
				}
				if (!(Ball11.transform.position.y >= 0))
				{
					if (!(Ball11.transform.position.x >= -1f))
					{
						float newX = 0f - Ball11.transform.position.x - 4;
						Vector3 position = Ball11.transform.position;
						position.x = newX;
						Ball11.transform.position = position;
					}
				}
				if (!(Ball12.transform.position.y >= 0))
				{
					if (!(Ball12.transform.position.x >= -1f))
					{
						float newX = 0f - Ball12.transform.position.x - 4;
						Vector3 position = Ball12.transform.position;
						position.x = newX;
						Ball12.transform.position = position;
					}
				}
				if (!(Ball13.transform.position.y >= 0))
				{
					if (!(Ball13.transform.position.x >= -1f))
					{
						float newX = 0f - Ball13.transform.position.x - 4;
						Vector3 position = Ball13.transform.position;
						position.x = newX;
						Ball13.transform.position = position;
					}
				}
				if (!(Ball14.transform.position.y >= 0))
				{
					if (!(Ball14.transform.position.x >= -1f))
					{
						float newX = 0f - Ball14.transform.position.x - 4;
						Vector3 position = Ball14.transform.position;
						position.x = newX;
						Ball14.transform.position = position;
					}
				}
				if (!(Ball15.transform.position.y >= 0))
				{
					if (!(Ball15.transform.position.x >= -1f))
					{
						float newX = 0f - Ball15.transform.position.x - 4;
						Vector3 position = Ball15.transform.position;
						position.x = newX;
						Ball15.transform.position = position;
					}
				}
			}
			// Stripe swaps the sides: it acts on balls 1-7 with x below -1 and balls 9-15 with x
			// above 1.
			if (groupballs1 == "Stripe")
			{
				if (!(Ball1.transform.position.y >= 0))
				{
					if (!(Ball1.transform.position.x >= -1f))
					{
						float newX = 0f - Ball1.transform.position.x - 4;
						Vector3 position = Ball1.transform.position;
						position.x = newX;
						Ball1.transform.position = position;
					}
				}
				if (!(Ball2.transform.position.y >= 0))
				{
					if (!(Ball2.transform.position.x >= -1f))
					{
						float newX = 0f - Ball2.transform.position.x - 4;
						Vector3 position = Ball2.transform.position;
						position.x = newX;
						Ball2.transform.position = position;
					}
				}
				if (!(Ball3.transform.position.y >= 0))
				{
					if (!(Ball3.transform.position.x >= -1f))
					{
						float newX = 0f - Ball3.transform.position.x - 4;
						Vector3 position = Ball3.transform.position;
						position.x = newX;
						Ball3.transform.position = position;
					}
				}
				if (!(Ball4.transform.position.y >= 0))
				{
					if (!(Ball4.transform.position.x >= -1f))
					{
						float newX = 0f - Ball4.transform.position.x - 4;
						Vector3 position = Ball4.transform.position;
						position.x = newX;
						Ball4.transform.position = position;
					}
				}
				if (!(Ball5.transform.position.y >= 0))
				{
					if (!(Ball5.transform.position.x >= -1f))
					{
						float newX = 0f - Ball5.transform.position.x - 4;
						Vector3 position = Ball5.transform.position;
						position.x = newX;
						Ball5.transform.position = position;
					}
				}
				if (!(Ball6.transform.position.y >= 0))
				{
					if (!(Ball6.transform.position.x >= -1f))
					{
						float newX = 0f - Ball6.transform.position.x - 4;
						Vector3 position = Ball6.transform.position;
						position.x = newX;
						Ball6.transform.position = position;
					}
				}
				if (!(Ball7.transform.position.y >= 0))
				{
					if (!(Ball7.transform.position.x >= -1f))
					{
						float newX = 0f - Ball7.transform.position.x - 4;
						Vector3 position = Ball7.transform.position;
						position.x = newX;
						Ball7.transform.position = position;
					}
				}
				if (!(Ball9.transform.position.y >= 0))
				{
					if (!(Ball9.transform.position.x <= 1f))
					{
						float newX = 0f - Ball9.transform.position.x + 4;
						Vector3 position = Ball9.transform.position;
						position.x = newX;
						Ball9.transform.position = position;
					}
				}
				if (!(Ball10.transform.position.y >= 0))
				{
					if (!(Ball10.transform.position.x <= 1f))
					{
						float newX = 0f - Ball10.transform.position.x + 4;
						Vector3 position = Ball10.transform.position;
						position.x = newX;
						Ball10.transform.position = position;
					}
				}
				if (!(Ball11.transform.position.y >= 0))
				{
					if (!(Ball11.transform.position.x <= 1f))
					{
						float newX = 0f - Ball11.transform.position.x + 4;
						Vector3 position = Ball11.transform.position;
						position.x = newX;
						Ball11.transform.position = position;
					}
				}
				if (!(Ball12.transform.position.y >= 0))
				{
					if (!(Ball12.transform.position.x <= 1f))
					{
						float newX = 0f - Ball12.transform.position.x + 4;
						Vector3 position = Ball12.transform.position;
						position.x = newX;
						Ball12.transform.position = position;
					}
				}
				if (!(Ball13.transform.position.y >= 0))
				{
					if (!(Ball13.transform.position.x <= 1f))
					{
						float newX = 0f - Ball13.transform.position.x + 4;
						Vector3 position = Ball13.transform.position;
						position.x = newX;
						Ball13.transform.position = position;
					}
				}
				if (!(Ball14.transform.position.y >= 0))
				{
					if (!(Ball14.transform.position.x <= 1f))
					{
						float newX = 0f - Ball14.transform.position.x + 4;
						Vector3 position = Ball14.transform.position;
						position.x = newX;
						Ball14.transform.position = position;
					}
				}
				if (!(Ball15.transform.position.y >= 0))
				{
					if (!(Ball15.transform.position.x <= 1f))
					{
						float newX = 0f - Ball15.transform.position.x + 4;
						Vector3 position = Ball15.transform.position;
						position.x = newX;
						Ball15.transform.position = position;
					}
				}
			}
			// Cleared even when groupballs1 matches neither value, so that request has no effect.
			distributeflag = false;
		}
		// The selectors are activated once, and pocketson records that they are on.
		if (showpockets)
		{
			Selector1.SetActive(value: true);
			Selector2.SetActive(value: true);
			Selector3.SetActive(value: true);
			Selector4.SetActive(value: true);
			Selector5.SetActive(value: true);
			Selector6.SetActive(value: true);
			showpockets = false;
			pocketson = true;
		}
		// Hide keeps the selectors active but invisible.
		if (hidepockets == "Hide")
		{
			Selector1.GetComponent<Renderer>().enabled = false;
			Selector2.GetComponent<Renderer>().enabled = false;
			Selector3.GetComponent<Renderer>().enabled = false;
			Selector4.GetComponent<Renderer>().enabled = false;
			Selector5.GetComponent<Renderer>().enabled = false;
			Selector6.GetComponent<Renderer>().enabled = false;
			hidepockets = string.Empty;
		}
		// Kill deactivates the selectors and turns their renderers back on, so a later showpockets
		// makes them visible again.
		if (hidepockets == "Kill")
		{
			Selector1.SetActive(value: false);
			Selector2.SetActive(value: false);
			Selector3.SetActive(value: false);
			Selector4.SetActive(value: false);
			Selector5.SetActive(value: false);
			Selector6.SetActive(value: false);
			Selector1.GetComponent<Renderer>().enabled = true;
			Selector2.GetComponent<Renderer>().enabled = true;
			Selector3.GetComponent<Renderer>().enabled = true;
			Selector4.GetComponent<Renderer>().enabled = true;
			Selector5.GetComponent<Renderer>().enabled = true;
			Selector6.GetComponent<Renderer>().enabled = true;
			hidepockets = string.Empty;
			pocketson = false;
		}
	}

	/// <summary>
	/// Projects a screen point onto the plane through objectPos whose normal points from the world
	/// origin toward the main camera. Returns the hit point, or the zero vector when Plane.Raycast
	/// reports no hit (ray parallel to the plane, or plane behind the camera).
	/// </summary>
	public virtual Vector3 touchPosition(Vector3 touchPos, Vector3 objectPos)
	{
		Ray ray = Camera.main.ScreenPointToRay(touchPos);
		Vector3 cameraPosition = Camera.main.gameObject.transform.position;
		Vector3 cameraOffset = Camera.main.gameObject.transform.position;
		// cameraPosition and cameraOffset both hold the camera position, so the normal is the unit
		// vector of the camera position.
		Plane plane = new Plane(cameraPosition / cameraOffset.magnitude, objectPos);
		float enter = 0;
		Vector3 result = default(Vector3);
		if (plane.Raycast(ray, out enter))
		{
			result = ray.GetPoint(enter);
		}
		return result;
	}

	/// <summary>
	/// World distance between the object and the projected touch point. When the projection misses,
	/// this equals the object's distance from the world origin.
	/// </summary>
	public virtual float touchDistance(Vector3 touchPos, Vector3 objectPos)
	{
		Vector3 touchPoint = touchPosition(touchPos, objectPos);
		Vector3 offset = objectPos - touchPoint;
		return offset.magnitude;
	}

	/// <summary>
	/// Runs Beam, waits for it to finish, then pauses two seconds, for as long as the user stays
	/// logged in. Once Logout clears loggedin, the loop ends after the current cycle.
	/// </summary>
	public virtual System.Collections.IEnumerator Beacon()
	{
		while (GUIQuabetix.loggedin)
		{
			yield return StartCoroutine(Beam());
			yield return new WaitForSeconds(2f);
		}
	}

	public virtual System.Collections.IEnumerator Beam()
	{
		// Sends the player identity and the last message ID; each successful reply replaces that
		// ID. SendMsg sends the same fields.
		WWWForm form = new WWWForm();
		form.AddField("ajx_user", GUIQuabetix.userid);
		form.AddField("ajx_name", GUIQuabetix.status + GUIQuabetix.username);
		form.AddField("ajx_last", GUIQuabetix.lastID);
		form.AddField("ajx_zone", 0);
		form.AddField("rnd", 36843314);
		WWW hs_get = new WWW(GUIQuabetix.servername + "aroom.php", form);
		yield return hs_get;
		// On a request error, this poll ends after a two-second pause; Beacon then adds its own
		// pause before the next one.
		if (!string.IsNullOrEmpty(hs_get.error))
		{
			GUINavegation.chatLog += "\nGame Room Error: " + hs_get.error;
			GUINavegation.chatLog += "\nYou may experience problems";
			GUINavegation.showchat = true;
			yield return new WaitForSeconds(2f);
			yield break;
		}
		// Reply layout is lastID^messages^users. Each segment gets a trailing | so its last entry
		// is terminated like the others, and an empty segment becomes just "|", which ends its
		// loop at once.
		string response = hs_get.text;
		GUIQuabetix.lastID = response.Substring(0, response.IndexOf("^"));
		response = response.Substring(response.IndexOf("^") + 1);
		string messages = response.Substring(0, response.IndexOf("^")) + "|";
		response = response.Substring(response.IndexOf("^") + 1) + "|";
		List<string> users = new List<string>();
		// User entries are separated by |, and only the text before the first * of each is kept.
		// Entries containing a fixed word in any letter case are dropped. Example: "7#P2*x|"
		// yields "7#P2".
		while (response.Length > 1)
		{
			if (response.Substring(0, response.IndexOf("*")).ToLower().IndexOf("quabetix") < 0)
			{
				users.Add(response.Substring(0, response.IndexOf("*")));
			}
			response = response.Substring(response.IndexOf("|") + 1);
		}
		bool opponentOnline = false;
		if (users.Count > 0)
		{
			string[] names = new string[users.Count];
			string[] ids = new string[users.Count];
			n = 0;
			while (n < users.Count)
			{
				// Each kept entry has the form id#name; the opponent counts as online only on an
				// exact name match.
				string entry = users[n];
				ids[n] = entry.Substring(0, entry.IndexOf("#"));
				names[n] = entry.Substring(entry.IndexOf("#") + 1);
				if (GUIQuabetix.opponent == names[n])
				{
					opponentOnline = true;
				}
				n++;
			}
		}
		// A missing opponent raises the counter. On the fourth consecutive miss the game logs out
		// and returns to selectionMode 0. Logout runs as its own coroutine and is not awaited.
		if (!opponentOnline)
		{
			disconncounter++;
			if (disconncounter > 3)
			{
				disconncounter = 0;
				GUINavegation.chatLog += "\n" + GUIQuabetix.opponent + " is not online. Disconnecting...";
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
		// Messages are parsed as id*…#sender*line|. The text before the first * is skipped, the
		// sender is read between the next # and *, and the line runs up to the next |.
		while (messages.Length > 1)
		{
			string messageId = messages.Substring(0, messages.IndexOf("*"));
			messages = messages.Substring(messages.IndexOf("*") + 1);
			string sender = messages.Substring(messages.IndexOf("#") + 1, messages.IndexOf("*") - messages.IndexOf("#") - 1);
			messages = messages.Substring(messages.IndexOf("*") + 1);
			string line = messages.Substring(0, messages.IndexOf("|"));
			messages = messages.Substring(messages.IndexOf("|") + 1);
			// Lines are split on single spaces. With space-free names, the fixed prefixes below
			// take words 0-5, and the word indexes count on from there.
			string[] words = line.Split(new char[] { ' ' });
			// Only lines from the current opponent addressed to this user are acted on. A ball
			// update needs at least 17 words: word 7 is the ball index, words 9-11 the position,
			// and words 13-16 the quaternion x, y, z, w. Indexes outside Balls are ignored.
			if (sender == GUIQuabetix.opponent && line.IndexOf("Ball position from " + GUIQuabetix.opponent + " to " + GUIQuabetix.username) > -1)
			{
				if (words.Length > 16)
				{
					int ballIndex = UnityBuiltins.parseInt(words[7]);
					if (ballIndex >= 0 && ballIndex < Balls.Length)
					{
						Balls[ballIndex].transform.position = new Vector3(UnityBuiltins.parseFloat(words[9]), UnityBuiltins.parseFloat(words[10]), UnityBuiltins.parseFloat(words[11]));
						Balls[ballIndex].transform.rotation = new Quaternion(UnityBuiltins.parseFloat(words[13]), UnityBuiltins.parseFloat(words[14]), UnityBuiltins.parseFloat(words[15]), UnityBuiltins.parseFloat(words[16]));
					}
				}
			}
			// Stop Game shows a notice and disables messaging, then after two seconds logs out and
			// leaves online mode.
			if (sender == GUIQuabetix.opponent && line.IndexOf("Stop Game from " + GUIQuabetix.opponent + " to " + GUIQuabetix.username) > -1)
			{
				GUINavegation.chatLog += "\nGame terminated by" + " " + GUIQuabetix.opponent + "\nDisconnecting...";
				GUINavegation.messagenabler = false;
				GUINavegation.showchat = true;
				yield return new WaitForSeconds(2f);
				StartCoroutine(Logout());
				GUINavegation.showchat = false;
				GUISettingss.selectionMode = 0;
			}
			// Stores the opponent's chosen pocket number, taken from word 7, for Pocket_Selector.
			if (sender == GUIQuabetix.opponent && line.IndexOf("Pocket selection from " + GUIQuabetix.opponent + " to " + GUIQuabetix.username) > -1 && words.Length > 7)
			{
				Pocket_Selector.remoteselection = UnityBuiltins.parseInt(words[7]);
			}
			// Chat lines show the opponent's name padded or cut to eight characters, then the text
			// after the line's first colon. Example: name Bo with ":hi" shows "Bo      : hi".
			if (sender == GUIQuabetix.opponent && line.IndexOf("Send Message from " + GUIQuabetix.opponent + " to " + GUIQuabetix.username) > -1)
			{
				GUINavegation.chatLog += "\n" + (GUIQuabetix.opponent + "        ").Substring(0, 8) + ": " + line.Substring(line.IndexOf(":") + 1);
				GUINavegation.showchat = true;
			}
		}
	}

	/// <summary>
	/// Sends the escaped user name to the login endpoint. Whatever the result, it then clears
	/// GUISettingss.disabled and loggedin, and clearing loggedin stops Beacon.
	/// </summary>
	public virtual System.Collections.IEnumerator Logout()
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
	/// Posts one chat line with the same identity fields as Beam, plus the line and two fixed extra
	/// fields. Errors go to the chat log; the reply body is not read, so lastID does not change
	/// here.
	/// </summary>
	public virtual System.Collections.IEnumerator SendMsg(string msg)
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
			GUINavegation.chatLog += "\nMessage Error: " + hs_send.error;
			GUINavegation.showchat = true;
		}
	}

	public virtual void Main()
	{
	}
}
