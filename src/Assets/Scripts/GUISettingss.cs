using System;
using UnityEngine;

// The Settings level's script: it holds the settings that the rest of the game reads
// (PlayIntroSound reads them back from PlayerPrefs at the start, GUINavegation saves them).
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
}
