using System;
using UnityEngine;

// The Settings level's script: it holds the settings that the rest of the game reads
// (PlayIntroSound reads them back from PlayerPrefs at the start, GUINavegation saves them)
// and draws the Settings screen that changes them.
[Serializable]
public class GUISettingss : MonoBehaviour
{
	[NonSerialized] public static int selectionGame = 0;
	[NonSerialized] public static int selectionMode = 0;
	[NonSerialized] public static int selectTable = 0;
	[NonSerialized] public static int selectColor = 0;
	[NonSerialized] public static int myturn = 1;
	[NonSerialized] public static int targetcount = 10;
	[NonSerialized] public static int caromcount = 10;
	[NonSerialized] public static int defaultLanguage = 0;
	[NonSerialized] public static int widthLimit = 1280;

	[NonSerialized] public static float volumeFX = 1f;
	[NonSerialized] public static float volumeBG = 0.5f;
	[NonSerialized] public static float volumeNT = 1f;
	[NonSerialized] public static float shootline = 0.5f;

	[NonSerialized] public static string player1 = "Player 1";
	[NonSerialized] public static string player2 = "Player 2";
	[NonSerialized] public static string langsVersions = string.Empty;

	[NonSerialized] public static bool reflective = true;
	[NonSerialized] public static bool effects = true;
	[NonSerialized] public static bool computer = true;
	[NonSerialized] public static bool trajectories = true;
	[NonSerialized] public static bool disabled = false;
	[NonSerialized] public static bool onlinemode = false;
	[NonSerialized] public static bool activateProxyUse = false;

	[NonSerialized] public static Color customColor = new Color(0.5f, 0.5f, 0.5f, 1f);

	[NonSerialized] public static string[] Game = new string[] {"9-Ball", "8-Ball", "3 Balls", "Straight Pool", "Snooker"};
	[NonSerialized] public static string[] GameScene = new string[] {"Game_9Ball", "Game_8Ball", "Game_3Balls", "Game_Straight", "Game_Snooker"};

	// the tables and cloths of the games' Camera_Control scripts (Mesas and Telas), in their order
	[NonSerialized] public static string[] Tables = new string[] {"Walnut", "Mahogany", "Oak", "Ebony"};
	[NonSerialized] public static string[] Cloths = new string[] {"Green", "Blue", "Red", "Purple", "Gray"};

	public GUISkin skinrest;
	public GUIStyle titleStyle;

	private float[] volumes = new float[] {0f, 0.25f, 0.5f, 0.75f, 1f};
	private string[] volumeNames = new string[] {"0", "25", "50", "75", "100"};
	private float[] lines = new float[] {0.1f, 0.5f, 1f};
	private int[] targets = new int[] {5, 10, 15, 20, 25, 50};
	private int maxwidth;
	private int maxheight;

	public virtual void OnGUI()
	{
		maxwidth = Screen.width;
		maxheight = Screen.height;

		if (Screen.width < widthLimit || PlayIntroSound.isMobile)
		{
			GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.AngleAxis(0, new Vector3(0, 1, 0)), new Vector3(1f * Screen.width / widthLimit, 1f * Screen.width / widthLimit, 1));
			maxwidth = widthLimit;
			maxheight = widthLimit * Screen.height / Screen.width;
		}

		GUI.skin = skinrest;
		if (disabled)
			GUI.enabled = false;

		int x = maxwidth / 2 - 600;
		int y = 70;
		string[] onOff = new string[] {LanguageManager.GetText("Off"), LanguageManager.GetText("On")};

		int prevGame = selectionGame;
		int prevMode = selectionMode;
		GUI.Label(new Rect(x, y, 200, 30), LanguageManager.GetText("Game"), titleStyle);
		selectionGame = GUI.SelectionGrid(new Rect(x + 200, y, 600, 30), selectionGame, Game, 5);
		y += 40;
		GUI.Label(new Rect(x, y, 200, 30), LanguageManager.GetText("Mode"), titleStyle);
		selectionMode = GUI.SelectionGrid(new Rect(x + 200, y, 360, 30), selectionMode, new string[] {LanguageManager.GetText("Practice"), LanguageManager.GetText("Two Players"), LanguageManager.GetText("Online")}, 3);
		y += 40;
		// another game or mode is a new game: the Game button starts it afresh instead of going on with the saved one
		if (selectionGame != prevGame || selectionMode != prevMode)
			GUINavegation.gamestate = "RESTART";
		GUI.Label(new Rect(x, y, 200, 30), LanguageManager.GetText("Computer Player"), titleStyle);
		computer = GUI.SelectionGrid(new Rect(x + 200, y, 160, 30), computer ? 1 : 0, onOff, 2) == 1;
		y += 40;
		GUI.Label(new Rect(x, y, 200, 30), LanguageManager.GetText("Player 1"), titleStyle);
		player1 = GUI.TextField(new Rect(x + 200, y, 240, 30), player1);
		GUI.Label(new Rect(x + 460, y, 140, 30), LanguageManager.GetText("Player 2"), titleStyle);
		player2 = GUI.TextField(new Rect(x + 600, y, 240, 30), player2);
		y += 40;
		GUI.Label(new Rect(x, y, 200, 30), LanguageManager.GetText("Table"), titleStyle);
		selectTable = GUI.SelectionGrid(new Rect(x + 200, y, 480, 30), selectTable, Tables, Tables.Length);
		y += 40;
		GUI.Label(new Rect(x, y, 200, 30), LanguageManager.GetText("Cloth"), titleStyle);
		selectColor = GUI.SelectionGrid(new Rect(x + 200, y, 600, 30), selectColor, Cloths, Cloths.Length);
		y += 40;
		GUI.Label(new Rect(x, y, 200, 30), LanguageManager.GetText("Effects Volume"), titleStyle);
		volumeFX = volumes[GUI.SelectionGrid(new Rect(x + 200, y, 400, 30), Array.IndexOf(volumes, Nearest(volumes, volumeFX)), volumeNames, 5)];
		y += 40;
		GUI.Label(new Rect(x, y, 200, 30), LanguageManager.GetText("Music Volume"), titleStyle);
		volumeBG = volumes[GUI.SelectionGrid(new Rect(x + 200, y, 400, 30), Array.IndexOf(volumes, Nearest(volumes, volumeBG)), volumeNames, 5)];
		y += 40;
		GUI.Label(new Rect(x, y, 200, 30), LanguageManager.GetText("Voice Volume"), titleStyle);
		volumeNT = volumes[GUI.SelectionGrid(new Rect(x + 200, y, 400, 30), Array.IndexOf(volumes, Nearest(volumes, volumeNT)), volumeNames, 5)];
		y += 40;
		GUI.Label(new Rect(x, y, 200, 30), LanguageManager.GetText("Shot Line"), titleStyle);
		shootline = lines[GUI.SelectionGrid(new Rect(x + 200, y, 360, 30), Array.IndexOf(lines, Nearest(lines, shootline)), new string[] {LanguageManager.GetText("Thin"), LanguageManager.GetText("Medium"), LanguageManager.GetText("Wide")}, 3)];
		y += 40;
		GUI.Label(new Rect(x, y, 200, 30), LanguageManager.GetText("Reflections"), titleStyle);
		reflective = GUI.SelectionGrid(new Rect(x + 200, y, 160, 30), reflective ? 1 : 0, onOff, 2) == 1;
		GUI.Label(new Rect(x + 400, y, 200, 30), LanguageManager.GetText("Effects"), titleStyle);
		effects = GUI.SelectionGrid(new Rect(x + 600, y, 160, 30), effects ? 1 : 0, onOff, 2) == 1;
		y += 40;
		GUI.Label(new Rect(x, y, 200, 30), LanguageManager.GetText("Trajectories"), titleStyle);
		trajectories = GUI.SelectionGrid(new Rect(x + 200, y, 160, 30), trajectories ? 1 : 0, onOff, 2) == 1;
		y += 40;
		if (selectionGame == 2 || selectionGame == 3)
		{
			GUI.Label(new Rect(x, y, 200, 30), LanguageManager.GetText("Target Score"), titleStyle);
			GUI.changed = false;
			int target = GUI.SelectionGrid(new Rect(x + 200, y, 480, 30), Array.IndexOf(targets, caromcount), Array.ConvertAll(targets, t => t.ToString()), targets.Length);
			if (target >= 0 && GUI.changed)
			{
				caromcount = targets[target];
				targetcount = caromcount;
			}
			y += 40;
		}
		GUI.Label(new Rect(x, y, 200, 30), LanguageManager.GetText("Language"), titleStyle);
		defaultLanguage = GUI.SelectionGrid(new Rect(x + 200, y, 720, 60), defaultLanguage, LanguageManager.langNames, 6);

		GUI.enabled = true;
		if (selectionMode == 2 && GUIQuabetix.instance != null)
			OnlinePanel(maxwidth / 2 + 260, 70);
	}

	// The online lobby: log in, the friends and their status, invitations sent and received, log out.
	private void OnlinePanel(int x, int y)
	{
		GUIQuabetix q = GUIQuabetix.instance;
		GUI.Label(new Rect(x, y, 340, 30), LanguageManager.GetText("Online"), titleStyle);
		y += 40;
		if (!GUIQuabetix.loggedin)
		{
			if (GUIAbout.unlocked)
			{
				GUI.Label(new Rect(x, y, 120, 30), LanguageManager.GetText("Username"));
				GUIQuabetix.username = GUI.TextField(new Rect(x + 120, y, 220, 30), GUIQuabetix.username);
				y += 40;
				GUI.Label(new Rect(x, y, 120, 30), LanguageManager.GetText("Password"));
				GUIQuabetix.password = GUI.TextField(new Rect(x + 120, y, 220, 30), GUIQuabetix.password);
				y += 40;
			}
			if (!disabled && GUI.Button(new Rect(x, y, 160, 40), LanguageManager.GetText("Login")))
				q.StartCoroutine(q.TestAndLogin());
			y += 50;
		}
		else
		{
			GUI.Label(new Rect(x, y, 340, 30), GUIQuabetix.username);
			y += 40;
			string[] friends = new string[GUIQuabetix.friendslist.Length];
			for (int i = 0; i < friends.Length; i++)
				friends[i] = GUIQuabetix.friendslist[i] + " (" + GUIQuabetix.statuslist[i] + ")";
			GUIQuabetix.scrollViewVector = GUI.BeginScrollView(new Rect(x, y, 340, 200), GUIQuabetix.scrollViewVector, new Rect(0, 0, 320, 30 * friends.Length));
			GUIQuabetix.selectfriend = GUI.SelectionGrid(new Rect(0, 0, 320, 30 * friends.Length), GUIQuabetix.selectfriend, friends, 1);
			GUI.EndScrollView();
			y += 210;
			if (!GUIQuabetix.hidesome)
			{
				if (GUIQuabetix.invitedby != string.Empty)
				{
					if (GUI.Button(new Rect(x, y, 160, 40), LanguageManager.GetText("Accept")))
					{
						q.StartCoroutine(q.SendMsg(GUIQuabetix.protocol + " Invitation accepted from " + GUIQuabetix.username + " to " + GUIQuabetix.invitedby));
						GUIQuabetix.opponent = GUIQuabetix.invitedby;
						GUIQuabetix.msgstring = LanguageManager.GetText("ConnectingPleaseWait");
						GUIQuabetix.hidesome = true;
						q.StartCoroutine(q.Gotoplay(2));
					}
					if (GUI.Button(new Rect(x + 180, y, 160, 40), LanguageManager.GetText("Decline")))
					{
						q.StartCoroutine(q.SendMsg(GUIQuabetix.protocol + " Invitation denied from " + GUIQuabetix.username + " to " + GUIQuabetix.invitedby));
						GUIQuabetix.invitedby = string.Empty;
						GUIQuabetix.msgstring = string.Empty;
					}
				}
				else if (GUIQuabetix.invited != string.Empty)
				{
					if (GUI.Button(new Rect(x, y, 160, 40), LanguageManager.GetText("Cancel")))
					{
						q.StartCoroutine(q.SendMsg(GUIQuabetix.protocol + " Invitation cancelled from " + GUIQuabetix.username + " to " + GUIQuabetix.invited));
						GUIQuabetix.invited = string.Empty;
						GUIQuabetix.msgstring = string.Empty;
					}
				}
				else if (GUIQuabetix.friendslist.Length > 0 && GUI.Button(new Rect(x, y, 160, 40), LanguageManager.GetText("Invite")))
				{
					q.Invite();
				}
				if (GUI.Button(new Rect(x + 180, y + (GUIQuabetix.invitedby != string.Empty ? 50 : 0), 160, 40), LanguageManager.GetText("Logout")))
					q.StartCoroutine(q.Logout());
			}
			y += 100;
		}
		GUI.Label(new Rect(x, y, 340, 60), GUIQuabetix.invited != string.Empty || GUIQuabetix.invitedby != string.Empty || GUIQuabetix.hidesome ? GUIQuabetix.msgstring : string.Empty);
		GUI.Label(new Rect(x, y + 60, 340, 60), GUIQuabetix.errorstring);
	}

	private static float Nearest(float[] values, float v)
	{
		float best = values[0];
		foreach (float candidate in values)
			if (Mathf.Abs(candidate - v) < Mathf.Abs(best - v))
				best = candidate;
		return best;
	}
}
