/*
 * Runs the intro scene. It plays the attached audio and loads saved settings from PlayerPrefs into
 * static fields of other GUI classes. It then checks a stored email and key code against up to
 * three derived codes and, in most cases, against a remote server. Start launches the
 * InitializeGame coroutine, which sets allchecks only once every check and the optional version
 * download are done. Update waits for the audio to end, for allchecks and for
 * LanguageManager.allDone before loading the chosen game scene, with a fallback after fifteen
 * scaled seconds. Meanwhile OnGUI draws messageString, which the coroutine fills with localized
 * status text.
 */
using System;
using UnityEngine;
[Serializable]
public class PlayIntroSound : MonoBehaviour
{
	public GUIStyle CustomText;
	/// <summary>
	/// Localized status text set by InitializeGame and drawn every frame by OnGUI; it stays empty
	/// unless a check sets a message.
	/// </summary>
	private string messageString;
	/// <summary>
	/// Reply from the last key request, reduced to one field; null before any request and "Error"
	/// after a network error.
	/// </summary>
	private string theresult;
	[NonSerialized]
	public static string publishedversion;
	[NonSerialized]
	public static string mayorversion;
	[NonSerialized]
	public static string publmayorversion;
	[NonSerialized]
	public static bool allchecks;
	public GUISkin skinrest;
	/// <summary>
	/// Chooses store-specific behaviour: values 1 to 5 turn on GUIAbout.unibill, TresDm sends
	/// locked players to About and changes the default language, and WebStore enables the version
	/// checks.
	/// </summary>
	public AppStore appStore;
	[NonSerialized]
	public static bool mobile;
	[NonSerialized]
	public static bool isMobile;
	private WWWForm myformm;
	private WWW macaddress_post;
	/// <summary>
	/// Fields of the subscription reply after splitting on '&gt;'.
	/// </summary>
	private string[] subslines;
	/// <summary>
	/// Fields of the pay-per-play reply after splitting on '&gt;'.
	/// </summary>
	private string[] lines;
	private string tempdate;
	private string validity;
	private string subsmacaddress;
	private string thekeytemp;
	public PlayIntroSound()
	{
		this.messageString = string.Empty;
	}
	[NonSerialized]
	public static string theemail = string.Empty;
	[NonSerialized]
	public static string thecode = string.Empty;
	[NonSerialized]
	public static string gameversion = "9.1.0.0";
	[NonSerialized]
	public static string gameNameKEY = "Billiards";
	[NonSerialized]
	public static string gameNameURL = "Billiards";
	[NonSerialized]
	public static string gameNameZIP = "Billiards";
	public virtual void Awake()
	{
		// Enum values 1 through 5 turn unibill on; 0 and anything above 5 turn it off.
		if ((int)this.appStore > 0 && (int)this.appStore < 6)
		{
			GUIAbout.unibill = true;
		} else {
			GUIAbout.unibill = false;
		}
		GUIAbout.appStore = this.appStore;
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			PlayIntroSound.mobile = true;
		}
		PlayIntroSound.isMobile = PlayIntroSound.mobile;
	}
	public virtual void Start()
	{
		PlayIntroSound.gameversion = "9.1.0.0";
		PlayIntroSound.mayorversion = "22";
		PlayIntroSound.allchecks = false;
		this.StartCoroutine(this.InitializeGame());
	}
	public virtual System.Collections.IEnumerator InitializeGame()
	{
		if (!this.GetComponent<AudioSource>().isPlaying)
		{
			this.GetComponent<AudioSource>().Play();
		}
		// Start from the local versions, so OnGUI shows no download button unless the web check
		// below returns something different.
		PlayIntroSound.publishedversion = PlayIntroSound.gameversion;
		PlayIntroSound.publmayorversion = PlayIntroSound.mayorversion;
		GUIAbout.coincharged = false;
		PlayIntroSound.theemail = string.Empty;
		PlayIntroSound.thecode = string.Empty;
		GUISettingss.volumeFX = PlayerPrefs.GetFloat("VolumeFX", 1f);
		GUISettingss.volumeBG = PlayerPrefs.GetFloat("VolumeBG", 0.5f);
		GUISettingss.volumeNT = PlayerPrefs.GetFloat("VolumeNT", 1f);
		GUISettingss.selectionGame = PlayerPrefs.GetInt("Game", 0);
		GUISettingss.selectionMode = PlayerPrefs.GetInt("Mode", 0);
		// Mode 2 is never restored from prefs; it is loaded as mode 1.
		if (GUISettingss.selectionMode == 2)
		{
			GUISettingss.selectionMode = 1;
		}
		GUISettingss.selectTable = PlayerPrefs.GetInt("Table", 0);
		GUISettingss.selectColor = PlayerPrefs.GetInt("Color", 0);
		GUISettingss.player1 = PlayerPrefs.GetString("Player1", LanguageManager.GetText("Player 1"));
		GUISettingss.player2 = PlayerPrefs.GetString("Player2", LanguageManager.GetText("Player 2"));
		GUISettingss.shootline = PlayerPrefs.GetFloat("ShootLine", 0.5f);
		GUIQuabetix.username = PlayerPrefs.GetString("Username", string.Empty);
		GUIQuabetix.password = PlayerPrefs.GetString("Password", string.Empty);
		GUISettingss.reflective = PlayerPrefs.GetInt("Reflections", 1) == 1;
		GUISettingss.effects = PlayerPrefs.GetInt("Effects", 1) == 1;
		GUISettingss.computer = PlayerPrefs.GetInt("ComputerPlayer", 1) == 1;
		GUISettingss.trajectories = PlayerPrefs.GetInt("Trajectories", 1) == 1;
		GUISettingss.customColor.r = PlayerPrefs.GetFloat("CustomColorR", 0.5f);
		GUISettingss.customColor.g = PlayerPrefs.GetFloat("CustomColorG", 0.5f);
		GUISettingss.customColor.b = PlayerPrefs.GetFloat("CustomColorB", 0.5f);
		GUISettingss.customColor.a = 1f;
		Analytiks.runs = PlayerPrefs.GetInt("Runs", 0);
		Analytiks.totalsessions = PlayerPrefs.GetInt("TotalSessions", 0);
		// Counts this launch: the stored count is incremented and read back, so Analytiks.runs
		// includes the current run.
		PlayerPrefs.SetInt("Runs", Analytiks.runs + 1);
		Analytiks.runs = PlayerPrefs.GetInt("Runs", 0);
		// Fallback index used when the system language is not in langNames: 0, or 5 for the TresDm
		// store.
		int theLangIndex = 0;
		if (this.appStore == AppStore.TresDm)
		{
			theLangIndex = 5;
		}
		string theLang = Application.systemLanguage.ToString();
		int i = 0;
		// If several entries match, the last one wins.
		while (i < LanguageManager.langNames.Length)
		{
			if (LanguageManager.langNames[i] == theLang)
			{
				theLangIndex = i;
			}
			i++;
		}
		// A saved Language preference overrides the detected index.
		GUISettingss.defaultLanguage = PlayerPrefs.GetInt("Language", theLangIndex);
		string l = "Arabic,1\nChinese,1\nEnglish,1\nFrench,1\nGerman,1\nHindi,1\nItalian,1\nJapanese,1\nKorean,1\nPortuguese,1\nRussian,1\nSpanish,1";
		GUISettingss.langsVersions = PlayerPrefs.GetString("LangVersions", l);
		// A stored list under 50 characters is replaced by the default list.
		if (GUISettingss.langsVersions.Length < 50)
		{
			GUISettingss.langsVersions = l;
		}
		if (GUISettingss.langsVersions == null)
		{
			GUISettingss.langsVersions = l;
		}
		PlayIntroSound.theemail = PlayerPrefs.GetString("Email", string.Empty);
		PlayIntroSound.thecode = PlayerPrefs.GetString("KeyCode", string.Empty);
		// Waits one second multiplied by the current time scale before any key check.
		yield return new WaitForSeconds(1 * Time.timeScale);
		// Only an email longer than six characters triggers a key check; otherwise the game is
		// locked.
		if (PlayIntroSound.theemail.Length > 6)
		{
			// The stored code is tried first as a subscription key, then as a pay-per-play key,
			// then as the per-game key. The first match decides which server address is contacted.
			string th1 = GUIAbout.generatePassword(PlayIntroSound.theemail, "Subscription");
			if (th1 == PlayIntroSound.thecode)
			{
				this.myformm = new WWWForm();
				this.myformm.AddField("id", "null");
				this.myformm.AddField("Key", PlayIntroSound.thecode);
				this.macaddress_post = new WWW(GUIAbout.thesaddress, this.myformm);
				// Yields until the request completes.
				yield return this.macaddress_post;
				if (!string.IsNullOrEmpty(this.macaddress_post.error))
				{
					this.theresult = "Error";
				} else {
					this.theresult = this.macaddress_post.text;
					if (this.theresult != null && this.theresult != string.Empty)
					{
						// Example: a reply "<br>ID<br>D<br>VALID" becomes ">ID>D>VALID". Splitting
						// that gives ["", "ID", "D", "VALID"], so theresult is "ID", tempdate "D"
						// and validity "VALID".
						this.theresult = this.theresult.Replace("<br", string.Empty);
						this.subslines = this.theresult.Split(">"[0]);
						this.theresult = this.subslines[1];
						this.tempdate = this.subslines[2];
						this.validity = this.subslines[3];
					}
				}
				// A second request is sent only if theresult is still null after the first. It is
				// created first, then the coroutine waits two scaled seconds and yields until it
				// completes.
				if (this.theresult == null)
				{
					this.macaddress_post = new WWW(GUIAbout.thesaddress, this.myformm);
					yield return new WaitForSeconds(2 * Time.timeScale);
					yield return this.macaddress_post;
					if (!string.IsNullOrEmpty(this.macaddress_post.error))
					{
						this.theresult = "Error";
					} else {
						this.theresult = this.macaddress_post.text;
						if (this.theresult != null && this.theresult != string.Empty)
						{
							this.theresult = this.theresult.Replace("<br", string.Empty);
							this.subslines = this.theresult.Split(">"[0]);
							this.theresult = this.subslines[1];
							this.tempdate = this.subslines[2];
							this.validity = this.subslines[3];
						}
					}
				}
				// An empty reply means not registered, and "Error" asks the player to validate
				// later; neither changes the unlock state in this branch.
				if (this.theresult == string.Empty)
				{
					this.messageString = LanguageManager.GetText("IntroNotRegistered");
				}
				if (this.theresult == "Error")
				{
					this.messageString = LanguageManager.GetText("IntroValidate");
				}
				this.subsmacaddress = GUIAbout.getMacAddress();
				// The device is recognised when the returned field equals the MAC address from
				// GUIAbout or Unity's device unique identifier; only then does the validity field
				// matter.
				if (this.theresult == this.subsmacaddress || this.theresult == SystemInfo.deviceUniqueIdentifier)
				{
					if (this.validity == "EXPIRED")
					{
						this.messageString = LanguageManager.GetText("IntroExpired");
					}
				}
				if (this.theresult == this.subsmacaddress || this.theresult == SystemInfo.deviceUniqueIdentifier)
				{
					if (this.validity == "VALID")
					{
						// A VALID subscription unlocks the game and keeps the date field as the
						// expiration.
						GUIAbout.unlocked = true;
						GUIAbout.expiration = this.tempdate;
					}
				}
				// Any other non-empty reply except "Unassigned" shows the IntroComputer message;
				// "Unassigned" sets no message.
				if (this.theresult != null && this.theresult != "Error" && this.theresult != this.subsmacaddress && this.theresult != SystemInfo.deviceUniqueIdentifier && this.theresult != string.Empty && this.theresult != "Unassigned")
				{
					this.messageString = LanguageManager.GetText("IntroComputer");
				}
				Debug.Log("Subscription Unlocked: " + GUIAbout.unlocked);
			} else {
				// Coins are reset before the pay-per-play check, so every outcome other than a
				// recognised device leaves zero.
				GUIAbout.koins = 0;
				string th2 = GUIAbout.generatePassword(PlayIntroSound.theemail, "PayPerPlay");
				if (th2 == PlayIntroSound.thecode)
				{
					int koinstemp = 0;
					this.myformm = new WWWForm();
					this.myformm.AddField("id", "null");
					this.myformm.AddField("Key", PlayIntroSound.thecode);
					this.macaddress_post = new WWW(GUIAbout.thepaddress, this.myformm);
					yield return this.macaddress_post;
					if (!string.IsNullOrEmpty(this.macaddress_post.error))
					{
						this.theresult = "Error";
					} else {
						this.theresult = this.macaddress_post.text;
						if (this.theresult != null && this.theresult != string.Empty)
						{
							// Same '>' split as the subscription reply, but field 2 holds the coin
							// count. For example, ">ID>3" gives theresult "ID" and koinstemp 3.
							this.theresult = this.theresult.Replace("<br", string.Empty);
							this.lines = this.theresult.Split(">"[0]);
							this.theresult = this.lines[1];
							koinstemp = int.Parse(this.lines[2]);
						}
					}
					if (this.theresult == null)
					{
						this.macaddress_post = new WWW(GUIAbout.thepaddress, this.myformm);
						yield return new WaitForSeconds(2 * Time.timeScale);
						yield return this.macaddress_post;
						if (!string.IsNullOrEmpty(this.macaddress_post.error))
						{
							this.theresult = "Error";
						} else {
							this.theresult = this.macaddress_post.text;
							if (this.theresult != null && this.theresult != string.Empty)
							{
								this.theresult = this.theresult.Replace("<br", string.Empty);
								this.lines = this.theresult.Split(">"[0]);
								this.theresult = this.lines[1];
								koinstemp = int.Parse(this.lines[2]);
							}
						}
					}
					if (this.theresult == string.Empty)
					{
						this.messageString = LanguageManager.GetText("IntroNotRegistered");
					}
					if (this.theresult == "Error")
					{
						this.messageString = LanguageManager.GetText("IntroCoinsValidate");
					}
					string subsmacaddress2 = GUIAbout.getMacAddress();
					if (this.theresult == subsmacaddress2 || this.theresult == SystemInfo.deviceUniqueIdentifier)
					{
						GUIAbout.koins = koinstemp;
						// A count below 1 shows IntroCoinsFinished and stores zero coins.
						if (koinstemp < 1)
						{
							this.messageString = LanguageManager.GetText("IntroCoinsFinished");
							GUIAbout.koins = 0;
						}
					}
					if (this.theresult != null && this.theresult != "Error" && this.theresult != subsmacaddress2 && this.theresult != SystemInfo.deviceUniqueIdentifier && this.theresult != string.Empty && this.theresult != "Unassigned")
					{
						this.messageString = LanguageManager.GetText("IntroComputer");
					}
					Debug.Log("Koins Unlocked: " + GUIAbout.koins);
				} else {
					string th = GUIAbout.generatePassword(PlayIntroSound.theemail, PlayIntroSound.gameNameKEY);
					// No derived code matches: the game is locked and, unless unibill is on, the
					// player is asked for an email and key code.
					if (th != PlayIntroSound.thecode)
					{
						GUIAbout.unlocked = false;
						if (!GUIAbout.unibill)
						{
							this.messageString = LanguageManager.GetText("IntroEmailKeyCode");
						}
					} else {
						// On the dashboard player the key match alone unlocks, without a request.
						if (Application.platform == RuntimePlatform.OSXDashboardPlayer)
						{
							GUIAbout.unlocked = true;
						} else {
							// This request also sends gameNameKEY. The reply text is compared
							// whole, without the '>' split used above.
							WWWForm myform = new WWWForm();
							myform.AddField("id", "null");
							myform.AddField("Game", PlayIntroSound.gameNameKEY);
							myform.AddField("Key", PlayIntroSound.thecode);
							this.macaddress_post = new WWW(GUIAbout.themaddress, myform);
							yield return this.macaddress_post;
							if (!string.IsNullOrEmpty(this.macaddress_post.error))
							{
								this.theresult = "Error";
							} else {
								this.theresult = this.macaddress_post.text;
							}
							if (this.theresult == null)
							{
								this.macaddress_post = new WWW(GUIAbout.themaddress, myform);
								yield return new WaitForSeconds(2 * Time.timeScale);
								yield return this.macaddress_post;
								if (!string.IsNullOrEmpty(this.macaddress_post.error))
								{
									this.theresult = "Error";
								} else {
									this.theresult = this.macaddress_post.text;
								}
							}
							if (this.theresult == string.Empty)
							{
								this.messageString = LanguageManager.GetText("IntroNotRegistered");
								GUIAbout.unlocked = false;
							}
							// A network error unlocks the game here, whereas in the subscription
							// and pay-per-play branches an error only sets a message.
							if (this.theresult == "Error")
							{
								GUIAbout.unlocked = true;
							}
							string subsmacaddress = GUIAbout.getMacAddress();
							if (this.theresult == subsmacaddress || this.theresult == SystemInfo.deviceUniqueIdentifier)
							{
								GUIAbout.unlocked = true;
							}
							// An unrecognised non-empty reply other than "Unassigned" locks the
							// game again and shows IntroComputer.
							if (this.theresult != null && this.theresult != "Error" && this.theresult != subsmacaddress && this.theresult != SystemInfo.deviceUniqueIdentifier && this.theresult != string.Empty && this.theresult != "Unassigned")
							{
								this.messageString = LanguageManager.GetText("IntroComputer");
								GUIAbout.unlocked = false;
							}
						}
					}
				}
			}
		} else {
			GUIAbout.unlocked = false;
		}
		// Web store builds download the published version and major version text. Each value is
		// replaced only on success, so a failed download keeps the local value and hides the
		// download button.
		if (this.appStore == AppStore.WebStore)
		{
			WWW www = new WWW("https://www.quabetix.com/" + PlayIntroSound.gameNameURL + "/downloads/version.txt");
			yield return www;
			if (string.IsNullOrEmpty(www.error))
			{
				PlayIntroSound.publishedversion = www.text;
			}
			www = new WWW("https://www.quabetix.com/" + PlayIntroSound.gameNameURL + "/downloads/mayorversion.txt");
			yield return www;
			if (string.IsNullOrEmpty(www.error))
			{
				PlayIntroSound.publmayorversion = www.text;
			}
		}
		// Lets Update proceed to scene loading.
		PlayIntroSound.allchecks = true;
		yield break;
	}
	public virtual void OnGUI()
	{
		int theGUIWidth = Screen.width;
		int theGUIHeight = Screen.height;
		// Narrow screens are scaled down uniformly so that layout can use a virtual width of
		// widthLimit. For a limit of 800 and a 400x300 screen, the scale is 0.5 and the virtual
		// size 800x600.
		if (Screen.width < GUISettingss.widthLimit)
		{
			GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.AngleAxis(0, new Vector3(0, 1, 0)), new Vector3(1f * Screen.width / GUISettingss.widthLimit, 1f * Screen.width / GUISettingss.widthLimit, 1));
			theGUIWidth = GUISettingss.widthLimit;
			theGUIHeight = (GUISettingss.widthLimit * Screen.height / Screen.width);
		}
		GUI.skin = this.skinrest;
		GUI.skin.label.alignment = TextAnchor.UpperCenter;
		// Message label 400 wide, centred horizontally and placed at 10% of the GUI height.
		GUI.Label(new Rect(theGUIWidth / 2 - 100 * 2, theGUIHeight * 0.1f, 400, 50), this.messageString);
		if (this.appStore == AppStore.WebStore)
		{
			// Plain string comparison, so any difference from the local major version, including
			// extra whitespace in the downloaded file, shows the button.
			if (PlayIntroSound.publmayorversion != PlayIntroSound.mayorversion)
			{
				// Button 260 by 60, centred horizontally, with its top 80 units above the bottom
				// edge.
				if (GUI.Button(new Rect(theGUIWidth / 2 - 65 * 2, theGUIHeight - (40 * 2), 130 * 2, 30 * 2), LanguageManager.GetText("Download New Version")))
				{
					// Each desktop platform opens its own zip download; Linux uses xdg-open
					// through Boo's shell, and other platforms do nothing on click.
					if (Application.platform == RuntimePlatform.OSXPlayer)
					{
						Application.OpenURL("https://www.quabetix.com/" + PlayIntroSound.gameNameURL + "/downloads/MacOSX/" + PlayIntroSound.gameNameZIP + ".zip");
					}
					if (Application.platform == RuntimePlatform.WindowsPlayer)
					{
						Application.OpenURL("https://www.quabetix.com/" + PlayIntroSound.gameNameURL + "/downloads/Windows/" + PlayIntroSound.gameNameZIP + ".zip");
					}
					if (Application.platform == RuntimePlatform.LinuxPlayer)
					{
						Boo.Lang.Builtins.shell("xdg-open", "https://www.quabetix.com/" + PlayIntroSound.gameNameURL + "/downloads/Linux/" + PlayIntroSound.gameNameZIP + ".zip");
					}
				}
			}
		}
		// The alignment was changed on the skin's label style itself, so it is put back after
		// drawing.
		GUI.skin.label.alignment = TextAnchor.UpperLeft;
	}
	public virtual void Update()
	{
		// Every frame the match counters in GUINavegation are cleared, so the loaded game starts
		// with player 1 and zero scores.
		GUINavegation.currentplayer = 1;
		GUINavegation.score1 = 0;
		GUINavegation.score2 = 0;
		GUINavegation.rounds1 = 0;
		GUINavegation.rounds2 = 0;
		GUINavegation.turns1 = 0;
		GUINavegation.turns2 = 0;
		// Loads a scene only after the intro audio has stopped, InitializeGame has finished and
		// the language data is ready.
		if (!this.GetComponent<AudioSource>().isPlaying && PlayIntroSound.allchecks && LanguageManager.allDone)
		{
			// TresDm sends a locked player to About; other stores load the game whether or not it
			// is unlocked. Game values 0 to 4 map to the five scenes, and any other value loads
			// nothing.
			if (this.appStore == AppStore.TresDm)
			{
				if (!GUIAbout.unlocked)
				{
					Application.LoadLevel("About");
				} else {
					if (GUISettingss.selectionGame == 0)
					{
						Application.LoadLevel("Game_9Ball");
					}
					if (GUISettingss.selectionGame == 1)
					{
						Application.LoadLevel("Game_8Ball");
					}
					if (GUISettingss.selectionGame == 2)
					{
						Application.LoadLevel("Game_3Balls");
					}
					if (GUISettingss.selectionGame == 3)
					{
						Application.LoadLevel("Game_Straight");
					}
					if (GUISettingss.selectionGame == 4)
					{
						Application.LoadLevel("Game_Snooker");
					}
				}
			} else {
				if (GUISettingss.selectionGame == 0)
				{
					Application.LoadLevel("Game_9Ball");
				}
				if (GUISettingss.selectionGame == 1)
				{
					Application.LoadLevel("Game_8Ball");
				}
				if (GUISettingss.selectionGame == 2)
				{
					Application.LoadLevel("Game_3Balls");
				}
				if (GUISettingss.selectionGame == 3)
				{
					Application.LoadLevel("Game_Straight");
				}
				if (GUISettingss.selectionGame == 4)
				{
					Application.LoadLevel("Game_Snooker");
				}
			}
		}
		// Timeout once Time.time passes 15 times the time scale, even if the audio or checks are
		// unfinished. The unlock state is recomputed from the per-game key alone, so a
		// subscription unlock reported by the server is dropped here.
		if (Time.time > 15 * Time.timeScale)
		{
			GUIAbout.unlocked = false;
			if (PlayIntroSound.theemail.Length > 6)
			{
				this.thekeytemp = GUIAbout.generatePassword(PlayIntroSound.theemail, PlayIntroSound.gameNameKEY);
				if (this.thekeytemp == PlayIntroSound.thecode)
				{
					GUIAbout.unlocked = true;
				}
			} else {
				GUIAbout.unlocked = false;
			}
			if (this.appStore == AppStore.TresDm)
			{
				if (!GUIAbout.unlocked)
				{
					Application.LoadLevel("About");
				} else {
					if (GUISettingss.selectionGame == 0)
					{
						Application.LoadLevel("Game_9Ball");
					}
					if (GUISettingss.selectionGame == 1)
					{
						Application.LoadLevel("Game_8Ball");
					}
					if (GUISettingss.selectionGame == 2)
					{
						Application.LoadLevel("Game_3Balls");
					}
					if (GUISettingss.selectionGame == 3)
					{
						Application.LoadLevel("Game_Straight");
					}
					if (GUISettingss.selectionGame == 4)
					{
						Application.LoadLevel("Game_Snooker");
					}
				}
			} else {
				if (GUISettingss.selectionGame == 0)
				{
					Application.LoadLevel("Game_9Ball");
				}
				if (GUISettingss.selectionGame == 1)
				{
					Application.LoadLevel("Game_8Ball");
				}
				if (GUISettingss.selectionGame == 2)
				{
					Application.LoadLevel("Game_3Balls");
				}
				if (GUISettingss.selectionGame == 3)
				{
					Application.LoadLevel("Game_Straight");
				}
				if (GUISettingss.selectionGame == 4)
				{
					Application.LoadLevel("Game_Snooker");
				}
			}
		}
	}
}
