/*
 * Draws the top navigation bar, the score panel, the chat window and the end-of-game dialog for
 * the billiards scenes with Unity's immediate-mode GUI, and switches between the Settings,
 * Instructions, About and game scenes. Match state lives in static fields, so it outlives scene
 * loads and is shared with other scripts. Start resets the per-scene part of that state, Update
 * reacts to one-shot flags such as finished, checklicense and swapcam, and OnGUI draws from the
 * result on each GUI event. Online play uses coroutines that post chat and stop messages to the
 * server and log out, and a license coroutine compares a server reply with this device and may
 * spend one coin. Settings go to PlayerPrefs when a menu scene starts a game and on quit.
 */
using System;
using System.Collections;
using UnityEngine;

[System.Serializable]
public class GUINavegation : MonoBehaviour
{
	/// <summary>
	/// The text colors of both name styles are overwritten every Update from colorname1 and
	/// colorname2, which OnGUI sets to white for the player to move and gray for the other.
	/// </summary>
	public GUIStyle NameStyle1;
	public GUIStyle NameStyle2;
	public GUIStyle TitleStyle;
	public GUIStyle ScoreGray;
	public GUIStyle ScoreWhite;
	public GUIStyle chatStyle;

	public Camera stickcamera;
	public GUISkin skinleft;
	public GUISkin skincenter;
	public GUISkin skinright;
	public GUISkin skinalone;
	public GUISkin skinrest;

	/// <summary>
	/// These are static, so their values persist across Application.LoadLevel while this component
	/// is recreated with each scene, and any script can read or change them.
	/// </summary>
	public static int score1;
	public static int score2;
	public static int rounds1;
	public static int rounds2;
	public static int sequence;
	public static int turns1;
	public static int turns2;
	public static bool whitereset;
	public static Color colorname1;
	public static Color colorname2;
	public static int currentplayer = 1;
	/// <summary>
	/// "RESTART" makes Start reset the shot counters and lets the game button zero all counters;
	/// Update sets it again when a non-carom game finishes.
	/// </summary>
	public static string gamestate = "RESTART";

	/// <summary>
	/// Twenty-two slots, matching the savingcount value that LoadNonGameLevel waits for before it
	/// leaves a game scene.
	/// </summary>
	public static Vector3[] savedposition = new Vector3[22];
	public static Quaternion[] savedrotation = new Quaternion[22];
	public static Vector3[] initposition = new Vector3[22];

	public static int tempscore;
	public static bool messagenabler;
	public static bool finished;
	public static string winner;
	public static bool checklicense;
	public static string gamebutton;
	public static bool savepositions;
	public static int savingcount;
	public static bool istalking;
	public static bool isreplaying;
	public static bool directcamera;
	public static bool swapcam;
	public static bool allowswap;
	public static int hits;
	public static bool isplaybackonline;
	public static bool shotstarted;
	public static bool showchat;
	/// <summary>
	/// Holds only local text: SendChatMsg appends the player's own lines, and Start clears it on
	/// every scene load.
	/// </summary>
	public static string chatLog = "";
	/// <summary>
	/// ShotCounterDown and ShotCounterUp keep this between 1 and maxshots-1.
	/// </summary>
	public static int shotcount = 1;
	public static int maxshots = 1;
	public static bool validshot;
	public static bool ballpocketed;

	int scstate;

	string myText = "";
	/// <summary>
	/// Lets OnApplicationQuit cancel the first quit request, save, and then let the second request
	/// through.
	/// </summary>
	bool quitsaved;

	/// <summary>
	/// The draggable chat window's rectangle; GUI.Window returns the dragged rect each frame, and
	/// OnGUI stores it back here.
	/// </summary>
	private Rect chatwindowRect;
	/// <summary>
	/// The virtual GUI width and height after OnGUI's scaling; the layout and the chat bounds check
	/// use these instead of the raw screen size.
	/// </summary>
	private int maxwidth;
	private int maxheight;

	// Use this for initialization
	public void Start()
	{
		// Shot counters are reset only at the start of a fresh match, so a scene reload in the
		// middle of a match keeps them.
		if (gamestate == "RESTART") {
			shotcount = 1;
			maxshots = 1;
		}
		ballpocketed = false;
		validshot = false;

		chatLog = "";
		// Centered here on the real screen size; ChatWindow recenters it later using the scaled
		// maxwidth and maxheight.
		chatwindowRect = new Rect((Screen.width - 200) / 2, (Screen.height - 300) / 2, 200, 300);
		shotstarted = false;
		isplaybackonline = false;
		hits = 0;
		allowswap = false;
		isreplaying = false;
		istalking = false;
		messagenabler = false;
		finished = false;
		winner = "";

		GUIAbout.coincharged = false;
		checklicense = false;
		savepositions = false;
		savingcount = 0;
		scstate = 0;
		// Sends one analytics event per scene load, tagged with the scene name.
		StartCoroutine(Analytiks.LogEvent(Application.loadedLevelName, "Load Scene"));
	}
	
	// Update is called once per frame
	public void Update()
	{
		NameStyle1.normal.textColor = colorname1;
		NameStyle2.normal.textColor = colorname2;

		// swapcam is a one-shot request, and clearing it first makes Swapcamera run only once per
		// request.
		if (swapcam) {
			swapcam = false;
			Swapcamera();
		}

		// With an unlock or any coins, a coin is charged only while coincharged is false; Start
		// clears that flag and checkPPPRegister sets it. With neither, an online session is
		// stopped and the player is sent to About with the match marked for restart.
		if (checklicense) {
			if (GUIAbout.unlocked || GUIAbout.koins > 0) {
				if (!GUIAbout.coincharged && GUIAbout.koins > 0)
					StartCoroutine(checkPPPRegister());
			} else {
				if (GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin)
					StopGame();
				gamestate = "RESTART";
				Application.LoadLevel("About");
			}
	
			checklicense = false;
		}

		// gamebutton doubles as a scene flag: it holds the localized "New Game" only in the five
		// game scenes, and other methods compare against that text to tell whether a match is on
		// screen.
		if (Application.loadedLevelName == "Game_9Ball" || Application.loadedLevelName == "Game_8Ball" || Application.loadedLevelName == "Game_3Balls" || Application.loadedLevelName == "Game_Straight" || Application.loadedLevelName == "Game_Snooker") {	
			gamebutton = LanguageManager.GetText("New Game");

			// Return or keypad Enter sends the typed text while chat is open; empty text is
			// ignored.
			if (showchat && (Input.GetKeyDown("return") || Input.GetKeyDown("enter")) && myText != "")
				SendChatMsg();

			// finished is a one-shot signal; turning it into messagenabler opens the winner dialog
			// in OnGUI.
			if (finished) {
				finished = false;
				messagenabler = true;
				
				// Carom-style games (selectionGame 2 and 3) keep playing with a raised target, so
				// a target of 10 with a caromcount of 10 becomes 20. Other games credit a round to
				// the winner, give the next turn to the other player and mark a restart.
				if (GUISettingss.selectionGame == 2 || GUISettingss.selectionGame == 3) {
					GUISettingss.targetcount += GUISettingss.caromcount;
				} else {
					if (winner == GUISettingss.player1) {	
						rounds1++;
						currentplayer = 2;
					} else {
						rounds2++;
						currentplayer = 1;
					}
					gamestate = "RESTART";
				}
			}
		} else {
			gamebutton = LanguageManager.GetText("Game");
		}
	}

	/// <summary>
	/// Leaving a game scene first raises savepositions and yields frame by frame until savingcount
	/// reaches 22, then loads the level and sets savingcount back to 0 for the next save. Only this
	/// path bumps the session counters; outside a game the level loads at once.
	/// </summary>
	public System.Collections.IEnumerator LoadNonGameLevel(string LevelName)
	{
		if (gamebutton == LanguageManager.GetText("New Game")) {
			savepositions = true;
			while (savingcount<22) yield return null;
			savepositions = false;

			Analytiks.session++;
			Analytiks.totalsessions++;

			Application.LoadLevel(LevelName);
			savingcount = 0;
		} else {
			Application.LoadLevel(LevelName);
		}
	}

	public void Swapcamera()
	{
		// Going full screen needs allowswap, and any other call, including a second swap, shrinks
		// the stick camera's viewport to nothing and clears directcamera.
		if (!directcamera && allowswap) {
			stickcamera.rect = new Rect(0, 0, 1.0f, 1.0f);
			directcamera = true;
		} else {
			stickcamera.rect = new Rect(0,0,0,0);
			directcamera = false;
		}
	}

	public void OnGUI()
	{
		maxwidth = Screen.width;
		maxheight = Screen.height;

		// Narrow screens and mobile devices draw on a virtual canvas widthLimit pixels wide that
		// is scaled evenly to the real width. With a limit of 1280 and a 640x360 screen, the scale
		// is 0.5 and maxheight becomes 1280*360/640 = 720.
		if (Screen.width < GUISettingss.widthLimit || PlayIntroSound.isMobile) {
			GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.AngleAxis(0, new Vector3(0, 1, 0)), new Vector3((1.0f*Screen.width)/GUISettingss.widthLimit, (1.0f*Screen.width)/GUISettingss.widthLimit, 1));
			maxwidth = GUISettingss.widthLimit;
			maxheight = (int)((1.0f*GUISettingss.widthLimit*Screen.height)/(1.0f*Screen.width));
		} else {
			maxwidth = Screen.width;
			maxheight = Screen.height;
		}

		if (isreplaying == true) {
			GUI.skin = skinrest;
			GUI.Label(new Rect((maxwidth/2)-40, maxheight-20, 300, 40), LanguageManager.GetText("Replay"), TitleStyle);
		}

		// The navigation bar and the score panel are hidden while the stick camera fills the
		// screen.
		if (directcamera == false) {

			if (isreplaying == false) {
				// The bar appears only in the menu scenes, or in a game scene once its balls
				// report allstopped, so scenes cannot be switched while balls are moving.
				if (((Application.loadedLevelName == "Game_9Ball") && (Ball_Spin_9Ball.allstopped == true)) ||
				    ((Application.loadedLevelName == "Game_8Ball") && (Ball_Spin_8Ball.allstopped == true)) ||
				    ((Application.loadedLevelName == "Game_3Balls") && (Ball_Spin_3Balls.allstopped == true)) ||
				    ((Application.loadedLevelName == "Game_Straight") && (Ball_Spin_Straight.allstopped == true)) ||
				    ((Application.loadedLevelName == "Game_Snooker") && (Ball_Spin_Snooker.allstopped == true)) ||
				    (Application.loadedLevelName == "Settings" || Application.loadedLevelName == "Instructions" ||
				 Application.loadedLevelName == "About")) {

					GUI.skin = skinleft;

					if (GUISettingss.disabled && Application.loadedLevelName.Substring(0,4) == "Game") {
						if (GUI.Button(new Rect(((maxwidth/2))-(60*2), 0, 60*2, 60), LanguageManager.GetText("Chat")))
							showchat = !showchat;

						GUI.skin = skinright;
						if (GUI.Button (new Rect(((maxwidth/2)), 0, 60*2, 60), LanguageManager.GetText("Logout")))
							StopGame();
					} else {
						// In online mode the scene buttons are greyed out; GUI.enabled is turned
						// back on at the end of this block so the controls drawn later stay
						// active.
						if (GUISettingss.selectionMode == 2)
							GUI.enabled = false;
						if (GUI.Button(new Rect(((maxwidth/2))-(60*4), 0, 60*2, 60), gamebutton)) {
							// A new match zeroes every counter, gives player 1 the first turn,
							// resets the target to caromcount and asks for a cue ball reset
							// through whitereset.
							if (gamebutton == LanguageManager.GetText("New Game") || gamestate == "RESTART") {
								whitereset = true;
								currentplayer = 1;
								score1 = 0;
								score2 = 0;
								rounds1 = 0;
								rounds2 = 0;
								turns1 = 0;
								turns2 = 0;
								GUISettingss.targetcount = GUISettingss.caromcount;
								gamestate = "RESTART";
							}
						
							// Preferences are saved only when this button is pressed from a menu
							// scene.
							if (Application.loadedLevelName != "Game_9Ball" && Application.loadedLevelName != "Game_8Ball" && Application.loadedLevelName != "Game_3Balls" && Application.loadedLevelName != "Game_Straight" && Application.loadedLevelName != "Game_Snooker")
								SavePrefs(false);
							// selectionGame values 0 to 4 load the 9-ball, 8-ball, 3-balls,
							// straight and snooker scenes in that order; any other value loads
							// nothing.
							if (GUISettingss.selectionGame == 0) {
								Analytiks.session++;
								Analytiks.totalsessions++;
								Application.LoadLevel("Game_9Ball");
							}
							if (GUISettingss.selectionGame == 1) {
								Analytiks.session++;
								Analytiks.totalsessions++;
								Application.LoadLevel("Game_8Ball");
							}
							if (GUISettingss.selectionGame == 2) {
								Analytiks.session++;
								Analytiks.totalsessions++;
								Application.LoadLevel("Game_3Balls");
							}
							if (GUISettingss.selectionGame == 3) {
								Analytiks.session++;
								Analytiks.totalsessions++;
								Application.LoadLevel("Game_Straight");
							}
							if (GUISettingss.selectionGame == 4) {
								Analytiks.session++;
								Analytiks.totalsessions++;
								Application.LoadLevel("Game_Snooker");
							}
						}
					
						// Empty buttons are drawn in the current scene's slot first, then the
						// labelled buttons over all three slots, then a one-item SelectionGrid
						// with index 0 over the current slot. IMGUI paints later controls on top,
						// so the current scene shows in the selected style.
						GUI.skin = skincenter;
						if (Application.loadedLevelName == "Settings")
							GUI.Button(new Rect(((maxwidth/2))-(60*2), 0, 60*2, 60), "");
						if (Application.loadedLevelName == "Instructions")
							GUI.Button(new Rect(((maxwidth/2)), 0, 60*2, 60), "");
						GUI.skin = skinright;
						if (Application.loadedLevelName == "About")
							GUI.Button(new Rect(((maxwidth/2)+(60*2)), 0, 60*2, 60), "");
					
						GUI.skin = skincenter;
						if (GUI.Button(new Rect(((maxwidth/2))-(60*2), 0, 60*2, 60), LanguageManager.GetText("Settings")))
							StartCoroutine(LoadNonGameLevel("Settings"));
						if (GUI.Button(new Rect(((maxwidth/2)), 0, 60*2, 60), LanguageManager.GetText("Instructions")))
							StartCoroutine(LoadNonGameLevel("Instructions"));
						GUI.skin = skinright;
						if (GUI.Button(new Rect(((maxwidth/2)+(60*2)), 0, 60*2, 60), LanguageManager.GetText("About")))
							StartCoroutine(LoadNonGameLevel("About"));
					
						GUI.skin = skincenter;
						if (Application.loadedLevelName == "Settings")
							GUI.SelectionGrid(new Rect(((maxwidth/2))-(60*2), 0, 60*2, 60), 0, new string[] {LanguageManager.GetText("Settings")}, 1);
						if (Application.loadedLevelName == "Instructions")
							GUI.SelectionGrid(new Rect(((maxwidth/2)), 0, 60*2, 60), 0, new string[] {LanguageManager.GetText("Instructions")}, 1);
						GUI.skin = skinright;
						if (Application.loadedLevelName == "About")
							GUI.SelectionGrid(new Rect(((maxwidth/2)+(60*2)), 0, 60*2, 60), 0, new string[] {LanguageManager.GetText("About")}, 1);

						if (GUISettingss.selectionMode == 2)
							GUI.enabled = true;
					}
				}
			}

			GUI.skin = skinrest;

			// The score panel is drawn only in game scenes.
			if (gamebutton == LanguageManager.GetText("New Game")) {
				if (showchat && GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin) {
					// A null skin makes the chat window use Unity's default skin, and skinrest is
					// restored right after.
					GUI.skin = null;
					chatwindowRect = GUI.Window(0, chatwindowRect, ChatWindow, "Chat");
					GUI.skin = skinrest;
				}

				if (currentplayer == 1) {
					colorname1 = Color.white;
					colorname2 = Color.gray;
				} else {
					colorname2 = Color.white;
					colorname1 = Color.gray; 
				}

				GUI.Label(new Rect((maxwidth/2)-550, 20, 240, 40), GUISettingss.player1, NameStyle1);
				GUI.Label(new Rect((maxwidth/2)-(80*7), maxheight-70, 200, 40), LanguageManager.GetText("Turns"), TitleStyle);

				if (Application.loadedLevelName == "Game_3Balls" || Application.loadedLevelName == "Game_Straight")
					GUI.Label(new Rect((maxwidth/2)-(80*5), maxheight-70, 200, 40), LanguageManager.GetText("Sequence"), TitleStyle);
				else
					GUI.Label(new Rect((maxwidth/2)-(80*5), maxheight-70, 200, 40), LanguageManager.GetText("Rounds"), TitleStyle);
				GUI.Label(new Rect((maxwidth/2)-(80*3), maxheight-70, 200, 40), LanguageManager.GetText("Score"), TitleStyle);

				// Gray "88" labels go down first as a backdrop in the same rects as the white
				// numbers that follow and paint over them.
				GUI.Label(new Rect((maxwidth/2)-600, maxheight-50, 80, 80), "88", ScoreGray);
				GUI.Label(new Rect((maxwidth/2)-440, maxheight-50, 80, 80), "88", ScoreGray);
				GUI.Label(new Rect((maxwidth/2)-280, maxheight-50, 80, 80), "88", ScoreGray);

				GUI.Label(new Rect((maxwidth/2)-600, maxheight-50, 80, 80), turns1+"", ScoreWhite);
				GUI.Label(new Rect((maxwidth/2)-440, maxheight-50, 80, 80), rounds1+"", ScoreWhite);
				GUI.Label(new Rect((maxwidth/2)-280, maxheight-50, 80, 80), score1+"", ScoreWhite);

				// The second player's name and counters appear for mode 1 and above, mirrored on
				// the right side.
				if (GUISettingss.selectionMode >= 1) {
					GUI.Label(new Rect((maxwidth/2)+310, 20, 240, 40), GUISettingss.player2, NameStyle2);
					GUI.Label(new Rect((maxwidth/2)+180, maxheight-70, 40*15, 40), LanguageManager.GetText("Score"), TitleStyle);
					if (Application.loadedLevelName == "Game_3Balls" || Application.loadedLevelName == "Game_Straight")
						GUI.Label(new Rect((maxwidth/2)+340, maxheight-70, 40*15, 40), LanguageManager.GetText("Sequence"), TitleStyle);
					else
						GUI.Label(new Rect((maxwidth/2)+340, maxheight-70, 40*15, 40), LanguageManager.GetText("Rounds"), TitleStyle);
					GUI.Label(new Rect((maxwidth/2)+500, maxheight-70, 40*15, 40), LanguageManager.GetText("Turns"), TitleStyle);

					GUI.Label(new Rect((maxwidth/2)+140, maxheight-50, 80, 80), "88", ScoreGray);
					GUI.Label(new Rect((maxwidth/2)+300, maxheight-50, 80, 80), "88", ScoreGray);
					GUI.Label(new Rect((maxwidth/2)+460, maxheight-50, 80, 80), "88", ScoreGray);

					GUI.Label(new Rect((maxwidth/2)+140, maxheight-50, 80, 80), score2+"", ScoreWhite);
					GUI.Label(new Rect((maxwidth/2)+300, maxheight-50, 80, 80), rounds2+"", ScoreWhite);
					GUI.Label(new Rect((maxwidth/2)+460, maxheight-50, 80, 80), turns2+"", ScoreWhite);
				}
			}
		}
		GUI.skin = skinrest;

		if (messagenabler == true) {
			GUI.Label(new Rect((maxwidth/2)-300, (maxheight/2)-200, 600, 400), "", "box");

			string target = ""; 

			// Carom games add the new target score to the winner message.
			if (GUISettingss.selectionGame == 2 || GUISettingss.selectionGame == 3) {
				target = LanguageManager.GetText("NewTargetScore")+" "+GUISettingss.targetcount+".";
			}

			// Online, the side whose myturn differs from currentplayer can only wait, or cancel,
			// which stops the game. The other online side and local mode 1 get Yes and No.
			if (GUISettingss.selectionMode == 2 && GUISettingss.myturn != currentplayer) {
				GUI.Label(new Rect((maxwidth/2)-180, (maxheight/2)-100, 400, 200), winner + " " + LanguageManager.GetText("IsTheWinner") + target + LanguageManager.GetText("WaitingConfirmation")); 

				if (GUI.Button(new Rect((maxwidth/2)-80, (maxheight/2)+60, 160, 60), LanguageManager.GetText("Cancel"))) {
					messagenabler = false;
					if (GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin)
						StopGame();
				}
			}

			if (GUISettingss.selectionMode == 1 || (GUISettingss.selectionMode == 2 && GUISettingss.myturn == currentplayer)) {
				GUI.Label(new Rect((maxwidth/2)-180, (maxheight/2)-100, 400, 200), winner + " " + LanguageManager.GetText("IsTheWinner") + target + LanguageManager.GetText("WantToContinue")); 

				if (GUI.Button(new Rect((maxwidth/2)-100, (maxheight/2)+60, 80, 60), LanguageManager.GetText("Yes"))) {
					messagenabler = false;
					
					// Yes online raises a flag for GUIQuabetix: closeBox for carom games and
					// restartGame for the others. Offline, non-carom games reload the current
					// scene, while carom games just close the dialog and play on.
					if (GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin) {
						if (GUISettingss.selectionGame == 2 || GUISettingss.selectionGame == 3) {
							GUIQuabetix.closeBox = true;
						} else {
							GUIQuabetix.restartGame = true;
						}
					} else {
						if (GUISettingss.selectionGame != 2 && GUISettingss.selectionGame != 3) {
							StartCoroutine(Analytiks.LogEvent(Application.loadedLevelName, "Load Scene"));
							Application.LoadLevel(Application.loadedLevelName);
						}
					}
				}
				
				// No ends an online session, and in mode 1 it also drops selectionMode to 0.
				if (GUI.Button(new Rect((maxwidth/2)+20, (maxheight/2)+60, 80, 60), LanguageManager.GetText("No"))) {
					messagenabler = false;
					if (GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin)
						StopGame();
					if (GUISettingss.selectionMode == 1)
						GUISettingss.selectionMode = 0;
				}
			}
		}
	}

	public void ChatWindow(int windowID)
	{
		if (GUI.Button(new Rect(5, 5, 10, 10), ""))
			showchat = false;

		GUI.Label(new Rect(5, 20, chatwindowRect.width-10, chatwindowRect.height-55), chatLog, chatStyle);

		myText = GUI.TextField(new Rect(5, chatwindowRect.height-25, chatwindowRect.width-50, 20), myText);

		if (GUI.Button(new Rect(chatwindowRect.width-45, chatwindowRect.height-25, 40, 20), LanguageManager.GetText("Send")) && myText != "")
			SendChatMsg();

		GUI.DragWindow();
		
		// When a drag ends, the window is recentered if its center left the screen grown by half a
		// window on each side. A 200 by 300 window may have its center up to 100 px past the left
		// or right edge and 150 px past the top or bottom.
		if (Input.GetMouseButtonUp(0)) {
			if (!new Rect(-chatwindowRect.width/2, -chatwindowRect.height/2, maxwidth+chatwindowRect.width, maxheight+chatwindowRect.height).Contains(new Vector2(chatwindowRect.x+(chatwindowRect.width/2), chatwindowRect.y+(chatwindowRect.height/2)))) {
				chatwindowRect = new Rect((maxwidth-200)/2, (maxheight-300)/2, 200, 300);
			}
		}
	}

	public void SpeakString(string s)
	{
		// Only hands the text to AudioPhrases.toSpeak; nothing in this method plays it.
		AudioPhrases.toSpeak = s;
	}
	
	/// <summary>
	/// Posts PlayIntroSound.thecode and parses the reply by removing "&lt;br" and splitting on
	/// '&gt;'. For example, "A&lt;br&gt;B&lt;br&gt;3" becomes "A&gt;B&gt;3", so lines[1] is "B" and
	/// lines[2] parses to 3 coins. A network error sets theresult to "Error".
	/// </summary>
	public System.Collections.IEnumerator checkPPPRegister() {
		int tempkoins = 0;
		string theresult = null;
		WWWForm myform = new WWWForm();
		
		myform.AddField("id", "null");
		myform.AddField("Key", PlayIntroSound.thecode);
		WWW macaddress_post = new WWW(GUIAbout.thepaddress, myform);
		yield return macaddress_post;
		
		if (!string.IsNullOrEmpty(macaddress_post.error)) {
			theresult = "Error";
		} else {
			theresult = macaddress_post.text;

			if (theresult != null && theresult != "") {
				theresult = theresult.Replace("<br", "");
				
				string[] lines = theresult.Split(">"[0]);
				theresult = lines[1];
				tempkoins = int.Parse(lines[2]);
			}
		}

		// The single retry after 2 s happens only when the reply text itself was null; an empty
		// text leaves theresult empty and skips it.
		if (theresult == null) {
			yield return new WaitForSeconds(2.0f);
			macaddress_post = new WWW(GUIAbout.thepaddress, myform);
			yield return macaddress_post;
			
			if (!string.IsNullOrEmpty(macaddress_post.error)) {
				theresult = "Error";
			} else {
				theresult = macaddress_post.text;
				
				if (theresult != null && theresult != "") {
					theresult = theresult.Replace("<br", "");
					
					string[] lines = theresult.Split(">"[0]);
					theresult = lines[1];
					tempkoins = int.Parse(lines[2]);
				}
			}
		}

		string themacaddress = GUIAbout.getMacAddress();

		// The returned id is checked against this machine's MAC address and Unity's
		// deviceUniqueIdentifier. On a match with fewer than one coin, koins is cleared. Otherwise
		// a second post to theppaddress, if it has no error, stores one coin fewer, sets
		// coincharged and plays this object's AudioSource at the effects volume.
		if (theresult == themacaddress || theresult == SystemInfo.deviceUniqueIdentifier) {
			if (tempkoins < 1) {
				GUIAbout.koins = 0;
			} else {
				myform = new WWWForm();
				myform.AddField("id", "null");
				myform.AddField("Key", PlayIntroSound.thecode);
				macaddress_post = new WWW(GUIAbout.theppaddress, myform);
				yield return macaddress_post;
				
				if (string.IsNullOrEmpty(macaddress_post.error)) {
					GUIAbout.koins = tempkoins-1;
					GUIAbout.coincharged = true;
					this.GetComponent<AudioSource>().volume = GUISettingss.volumeFX;
					this.GetComponent<AudioSource>().Play();
				}
			}
		}
	}

	/// <summary>
	/// Waits 0.1 s, then steps shotcount down but never below 1.
	/// </summary>
	public System.Collections.IEnumerator ShotCounterDown()
	{
		yield return new WaitForSeconds(0.1f);	

		shotcount--;
		if (shotcount < 1)
			shotcount = 1;
	}

	/// <summary>
	/// Waits 0.3 s, then steps shotcount up with a cap of maxshots-1: with maxshots 5, a shotcount
	/// of 4 stays at 4.
	/// </summary>
	public System.Collections.IEnumerator ShotCounterUp()
	{
		yield return new WaitForSeconds(0.3f);	
		
		shotcount++;
		if (shotcount > maxshots-1)
			shotcount = maxshots-1;
	}

	public void SendChatMsg ()
	{
		StartCoroutine(SendMsg("Send Message from "+GUIQuabetix.username+" to "+GUIQuabetix.opponent+" :"+myText));
		// The name is padded with eight spaces and cut to eight characters so the log lines align.
		// "Bob" becomes "Bob" plus five spaces, and longer names are truncated.
		chatLog += "\n"+(GUIQuabetix.username+"        ").Substring(0,8)+": "+myText;
		myText = "";
	}

	/// <summary>
	/// Posts one line to aroom.php under the logged-in user's id and name; a failure is only
	/// printed.
	/// </summary>
	public System.Collections.IEnumerator SendMsg(string msg) 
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

		WWW hs_send = new WWW(GUIQuabetix.servername+"aroom.php", form);

		yield return hs_send;
		if(!string.IsNullOrEmpty(hs_send.error)) 
			print(LanguageManager.GetText("Error")+": "+hs_send.error);
	}

	/// <summary>
	/// The stop notice and the logout run as separate coroutines, so chat is hidden and
	/// selectionMode is 0 before either request finishes.
	/// </summary>
	public void StopGame()
	{
		StartCoroutine(SendMsg("Stop Game from "+GUIQuabetix.username+" to "+GUIQuabetix.opponent));
		StartCoroutine(Logout());
		showchat = false;
		GUISettingss.selectionMode = 0;
	}

	public System.Collections.IEnumerator Logout() 
	{
		// disabled and loggedin are cleared after the request whether it failed or not.
		WWW hs_out = new WWW(GUIQuabetix.servername+"logout.php?name="+GUIQuabetix.userid);
		yield return hs_out;
		if(!string.IsNullOrEmpty(hs_out.error)) 
			print(LanguageManager.GetText("Error")+": "+hs_out.error);
		GUISettingss.disabled = false;
		GUIQuabetix.loggedin = false;
	}

	/// <summary>
	/// The first quit is cancelled so the quit event can be logged and the prefs saved.
	/// SavePrefs(true) then calls Application.Quit again, and quitsaved makes this handler return
	/// early on that second call.
	/// </summary>
	public void OnApplicationQuit()
	{
		if (quitsaved)
			return;
		quitsaved = true;
		Application.CancelQuit();
		
		StartCoroutine(Analytiks.LogEvent(Application.loadedLevelName, "Quit Game"));
		SavePrefs(true);
	}

	/// <summary>
	/// Booleans are stored as 0 or 1, and PlayerPrefs.Save writes everything to disk before the
	/// optional quit.
	/// </summary>
	public void SavePrefs(bool quitting)
	{
		PlayerPrefs.SetFloat("VolumeFX", GUISettingss.volumeFX);
		PlayerPrefs.SetFloat("VolumeBG", GUISettingss.volumeBG);
		PlayerPrefs.SetFloat("VolumeNT", GUISettingss.volumeNT);
		PlayerPrefs.SetInt("Game", GUISettingss.selectionGame);
		PlayerPrefs.SetInt("Mode", GUISettingss.selectionMode);
		PlayerPrefs.SetInt("Table", GUISettingss.selectTable);
		PlayerPrefs.SetInt("Color", GUISettingss.selectColor);
		PlayerPrefs.SetString("Player1", GUISettingss.player1);
		PlayerPrefs.SetString("Player2", GUISettingss.player2);
		PlayerPrefs.SetFloat("ShootLine", GUISettingss.shootline);
		PlayerPrefs.SetString("Username", GUIQuabetix.username);
		PlayerPrefs.SetString("Password", string.Empty); // the password is not kept on disk
		PlayerPrefs.SetInt("Reflections", GUISettingss.reflective==false?0:1);
		PlayerPrefs.SetInt("Effects", GUISettingss.effects==false?0:1);
		PlayerPrefs.SetInt("ComputerPlayer", GUISettingss.computer==false?0:1);
		PlayerPrefs.SetInt("Trajectories", GUISettingss.trajectories==false?0:1);
		PlayerPrefs.SetFloat("CustomColorR", GUISettingss.customColor.r);
		PlayerPrefs.SetFloat("CustomColorG", GUISettingss.customColor.g);
		PlayerPrefs.SetFloat("CustomColorB", GUISettingss.customColor.b);
		PlayerPrefs.SetInt("Language", GUISettingss.defaultLanguage);
		PlayerPrefs.SetString("LangVersions", GUISettingss.langsVersions);
		
		PlayerPrefs.Save();
		
		if(quitting) Application.Quit();
	}
}
