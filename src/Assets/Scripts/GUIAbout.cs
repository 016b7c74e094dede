/*
 * Runs an in-game licensing screen. It shows version, token or subscription status, takes an email
 * and key code, and offers three purchases through either Unibill in-app purchase or a browser
 * checkout. In the browser path, BuyNow, BuyTokens or BuySubscription opens a PayPal page.
 * DelayedVerification then polls VerifyXCPurchase until the payment is confirmed, after which
 * VerifyPurchase asks the server for the key and fills keycodeString. The Unlock button checks the
 * key against three locally generated keys and starts checkRegister, which sets the static
 * unlocked, koins and expiration values and saves the credentials to PlayerPrefs. Start must run
 * first because it creates PayPalAPI and decides useXC.
 */
using UnityEngine;
using System.Collections;
using System;
using Boo.Lang;

[Serializable]
public partial class GUIAbout : MonoBehaviour
{
	/// <summary>
	/// Status text drawn by OnGUI below the entry fields, but only while the game is not unlocked
	/// and koins is below 1; purchase, verification and registration flows all overwrite or append
	/// to it.
	/// </summary>
	[NonSerialized] public static string messageString = string.Empty;
	
	[NonSerialized] public static string AsciiChars = " !\"#$%&'()*+,-./0123456789:;<=>?@"+
													  "ABCDEFGHIJKLMNOPQRSTUVWXYZ[\\]^_`"+
													  "abcdefghijklmnopqrstuvwxyz{|}~ ";

	/// <summary>
	/// Server endpoints: checkRegister queries themaddress for plain licenses, thepaddress for
	/// token keys and thesaddress for subscription keys, and VerifyPurchase posts to datesaddress.
	/// </summary>
	[NonSerialized] public static string themaddress = "https://www.quabetix.example/pppelmfhustyeurmnv/SQLCheck.php";
	[NonSerialized] public static string thepaddress = "https://www.quabetix.example/pppelmfhustyeurmnv/PPPCheck.php";
	[NonSerialized] public static string theppaddress = "https://www.quabetix.example/pppelmfhustyeurmnv/PPPSubs.php";
	[NonSerialized] public static string thesaddress = "https://www.quabetix.example/pppelmfhustyeurmnv/MSSCheck.php";
	[NonSerialized] public static string datesaddress = "https://www.quabetix.example/pppelmfhustyeurmnv/SQLCheckDates2.php";
	/// <summary>
	/// Subscription expiry text taken from the server reply in checkRegister; while it is empty and
	/// koins is below 1, OnGUI shows the title and version line instead of an expiry line.
	/// </summary>
	[NonSerialized] public static string expiration = string.Empty;
	[NonSerialized] public static string gameName = "Billiards";
	/// <summary>
	/// Sent as the Game form field and used as the seed for generatePassword when building plain
	/// license keys, so it must match what the server uses.
	/// </summary>
	[NonSerialized] public static string gameNameKEY = "Billiards";
	[NonSerialized] public static string gameNameURL = "Billiards";
	
	/// <summary>
	/// Set by checkRegister for license and subscription keys; token keys leave it false and use
	/// koins instead.
	/// </summary>
	[NonSerialized] public static bool unlocked;
	/// <summary>
	/// Selects the Unibill store buttons in OnGUI and makes getMacAddress return the device
	/// identifier.
	/// </summary>
	[NonSerialized] public static bool unibill;
	/// <summary>
	/// Filled by Start from the runtime platform and sent as the OS field and in the support mail
	/// subject; it stays null on platforms Start does not list.
	/// </summary>
	[NonSerialized] public static string theplatform;
	/// <summary>
	/// Filled by getMacAddress just before checkRegister and compared with the device the server
	/// reports for the key.
	/// </summary>
	[NonSerialized] public static string themacaddress;
	/// <summary>
	/// Remaining tokens for a token key; any value above 0 is treated like an unlocked game in
	/// OnGUI.
	/// </summary>
	[NonSerialized] public static int koins;
	[NonSerialized] public static bool coincharged;

	/// <summary>
	/// When this equals AppStore.TresDm, Start disables the component, so Update and OnGUI stop
	/// while the Start coroutine itself keeps running.
	/// </summary>
	[NonSerialized] public static AppStore appStore;

	/// <summary>
	/// Last server reply, or "Error" after a transport failure; checkRegister and the three
	/// registration coroutines all write it.
	/// </summary>
	string theresult;
	string emailString = string.Empty;
	string keycodeString = string.Empty;
	/// <summary>
	/// Email plus key code as of the previous Update, used to detect the frame in which both fields
	/// become empty.
	/// </summary>
	string prevCredentials = string.Empty;
	public GUIStyle CustomText;
	public GUIStyle TitleText;
	public GUISkin skinrest;
	public Texture2D blackBox;

	/// <summary>
	/// Created in Start; the three Buy coroutines and VerifyXCPurchase share it, reading
	/// ReturnMessage and Address after each call.
	/// </summary>
	PayPalLibrary.PayPalAPICaller PayPalAPI;
	/// <summary>
	/// Return and cancel pages handed to ExpressCheckout.
	/// </summary>
	const string gfgLiveReturnUrl = "http://www.quabetix.example/ThankYou/XCthankyou.php";
	const string gfgLiveCancelUrl = "http://www.quabetix.example/ThankYou/cancel.html";
	
	string buyURL;
	/// <summary>
	/// True only when the remote flag file reads exactly "true"; it is forced false on Linux and
	/// whenever ExpressCheckout fails, so the buy methods fall back to hosted button pages.
	/// </summary>
	bool useXC;
	/// <summary>
	/// True from the start of an Express Checkout until payment is confirmed or the checkout falls
	/// back; while set, Update neither clears the message nor shows the Verify button.
	/// </summary>
	bool XCstarted;
	bool showXCVerify;
	/// <summary>
	/// Shows the Verify button beside the email field; Update turns it on when the email looks like
	/// an address, and DelayedVerification turns it on after payment.
	/// </summary>
	bool showRegVerify;
	/// <summary>
	/// Black backdrop behind the entry form; it is drawn before the branch that sets it, so a
	/// change shows on the next frame.
	/// </summary>
	bool coverBox;
	/// <summary>
	/// Counts VerifyPurchase calls; Start resets it to 0 on every load, and VerifyPurchase refuses
	/// once it exceeds 9.
	/// </summary>
	int verifyTries;
	bool XCverified;
	/// <summary>
	/// Text fields are 480 wide when alone and 350 when a button shares the row: a field starting
	/// at maxwidth/2-240 with width 350 ends at maxwidth/2+110, just left of the button at
	/// maxwidth/2+120.
	/// </summary>
	int emailFieldWidth = 480;
	int keycodeFieldWidth = 480;
	/// <summary>
	/// Updated by OnApplicationFocus; DelayedVerification reads it to tell that the player came
	/// back before payment was confirmed.
	/// </summary>
	bool appFocus;
	bool showCancel;
	
	/// <summary>
	/// When set together with a visible message, OnGUI shows an OK button that reloads the About
	/// scene.
	/// </summary>
	[NonSerialized] public static bool showOK;
	/// <summary>
	/// Logical GUI size used for layout; it differs from the screen size when OnGUI applies a scale
	/// matrix.
	/// </summary>
	int maxwidth;
	int maxheight;
	
	/// <summary>
	/// Resets the screen's state, creates the PayPal caller, fetches the remote Express Checkout
	/// flag, then records a readable platform name.
	/// </summary>
	public virtual IEnumerator Start()
	{
		if(appStore == AppStore.TresDm)
			enabled = false;
		
		showCancel = false;
		showOK = false;
		messageString = string.Empty;
		
		// Writing 0 and reading it back means every scene load starts with a fresh attempt count,
		// whatever was saved before.
		PlayerPrefs.SetInt("VT", 0);
		verifyTries = PlayerPrefs.GetInt("VT", 0);
		
		PayPalAPI = new PayPalLibrary.PayPalAPICaller();
		PayPalAPI.ReturnMessage = string.Empty;
		PayPalAPI.Sandbox = false;
		PayPalAPI.SetCredentials("PAYPAL_API_USERNAME", "PAYPAL_API_PASSWORD", "PAYPAL_API_SIGNATURE");
		
		// Yielding the download waits for it to finish before useXC is decided, so a purchase
		// started earlier still sees useXC as false.
		WWW urlUseXC = new WWW("http://www.quabetix.example/Payment/UseExpressCheckout.txt");
		yield return urlUseXC;
		
		// Any reply text other than exactly "true" leaves useXC at its default of false.
		if(!string.IsNullOrEmpty(urlUseXC.error))
			useXC = false;
		else if(urlUseXC.text == "true")
			useXC = true;
		
		if (Application.platform == RuntimePlatform.LinuxPlayer)
			useXC = false;
		
		if(Application.platform == RuntimePlatform.OSXEditor)
			theplatform = "Mac OS X - Editor";
		
		if(Application.platform == RuntimePlatform.OSXPlayer)
			theplatform = "Mac OS X";
		
		if(Application.platform == RuntimePlatform.WindowsPlayer)
			theplatform = "Windows";
		
		if(Application.platform == RuntimePlatform.LinuxPlayer)
			theplatform = "Linux";
		
		if(Application.platform == RuntimePlatform.Android)
			theplatform = "Android";
		
		if(Application.platform == RuntimePlatform.IPhonePlayer)
			theplatform = "iOS";
	}

	/// <summary>
	/// Buys the full license: tries an Express Checkout for 4.95 USD and falls back to a fixed
	/// hosted button page on failure, then opens the page and, only on the Express path, starts
	/// polling for the payment.
	/// </summary>
	public virtual IEnumerator BuyNow()
	{
		if(useXC)
		{
			XCstarted = true;
			emailString = string.Empty;
			keycodeString = string.Empty;
			XCverified = false;
			messageString = LanguageManager.GetText("AboutPleaseReturn");
			// Yielding one frame lets OnGUI draw the "please return" message before the
			// synchronous ExpressCheckout call holds up the frame.
			yield return null;
		
			PayPalAPI.ReturnMessage = string.Empty;
			bool success;
			
			try
			{
				success = PayPalAPI.ExpressCheckout(gfgLiveReturnUrl, gfgLiveCancelUrl, (gameName + " Game"), "4.95", "USD", true);
			}
			catch(Exception ex)
			{
				Debug.Log(ex);
				success = false;
				messageString = LanguageManager.GetText("AboutConnectivityError");
			}
			
			if(success)
			{
				// On success ReturnMessage holds the checkout address, and "&useraction=commit" is
				// appended to it.
				buyURL = PayPalAPI.ReturnMessage + "&useraction=commit";
			}
			else
			{
				// WaitForSeconds counts scaled time, so multiplying by timeScale keeps the pause
				// near 2 real seconds. For example, at timeScale 0.5 it waits 1 scaled second,
				// which is 2 real seconds. This leaves the connectivity message visible before it
				// is cleared.
				yield return new WaitForSeconds(2 * Time.timeScale);
				messageString = string.Empty;
				buyURL = "https://www.paypal.com/cgi-bin/webscr?cmd=_s-xclick&hosted_button_id=LICENSE_BUTTON_ID";
				useXC = false;
				XCstarted = false;
			}
		}
		else
		{
			buyURL = "https://www.paypal.com/cgi-bin/webscr?cmd=_s-xclick&hosted_button_id=LICENSE_BUTTON_ID";
		}
		
		// On Linux the page is opened with xdg-open through a shell call; other platforms use
		// Application.OpenURL.
		if (Application.platform == RuntimePlatform.LinuxPlayer)
			Builtins.shell("xdg-open", buyURL);
		else
			Application.OpenURL(buyURL);
		
		// useXC is still true here only when ExpressCheckout succeeded, so only that path polls;
		// the amount must equal the one charged.
		if(useXC)
			StartCoroutine(DelayedVerification("4.95"));
	}

	/// <summary>
	/// Same flow as BuyNow for the 10 token package at 0.99 USD, with its own fallback button page
	/// and a matching amount for DelayedVerification.
	/// </summary>
	public virtual IEnumerator BuyTokens()
	{
		if(useXC)
		{
			XCstarted = true;
			emailString = string.Empty;
			keycodeString = string.Empty;
			XCverified = false;
			messageString = LanguageManager.GetText("AboutPleaseReturn");
			yield return null;
		
			PayPalAPI.ReturnMessage = string.Empty;
			bool success;
			
			try
			{
				success = PayPalAPI.ExpressCheckout(gfgLiveReturnUrl, gfgLiveCancelUrl, ("10 Tokens Package"), "0.99", "USD", true);
			}
			catch(Exception ex)
			{
				Debug.Log(ex);
				success = false;
				messageString = LanguageManager.GetText("AboutConnectivityError");
			}
			
			if(success)
			{
				buyURL = PayPalAPI.ReturnMessage + "&useraction=commit";
			}
			else
			{
				yield return new WaitForSeconds(2 * Time.timeScale);
				messageString = string.Empty;
				buyURL = "https://www.paypal.com/cgi-bin/webscr?cmd=_s-xclick&hosted_button_id=TOKENS_BUTTON_ID";
				useXC = false;
				XCstarted = false;
			}
		}
		else
		{
			buyURL = "https://www.paypal.com/cgi-bin/webscr?cmd=_s-xclick&hosted_button_id=TOKENS_BUTTON_ID";
		}
		
		if (Application.platform == RuntimePlatform.LinuxPlayer)
			Builtins.shell("xdg-open", buyURL);
		else
			Application.OpenURL(buyURL);
		
		if(useXC)
			StartCoroutine(DelayedVerification("0.99"));
	}
	
	/// <summary>
	/// Same flow as BuyNow for the monthly subscription at 4.95 USD, with its own fallback button
	/// page.
	/// </summary>
	public virtual IEnumerator BuySubscription()
	{
		if(useXC)
		{
			XCstarted = true;
			emailString = string.Empty;
			keycodeString = string.Empty;
			XCverified = false;
			messageString = LanguageManager.GetText("AboutPleaseReturn");
			yield return null;
		
			PayPalAPI.ReturnMessage = string.Empty;
			bool success;
			
			try
			{
				success = PayPalAPI.ExpressCheckout(gfgLiveReturnUrl, gfgLiveCancelUrl, ("Monthly Subscription"), "4.95", "USD", true);
			}
			catch(Exception ex)
			{
				Debug.Log(ex);
				success = false;
				messageString = LanguageManager.GetText("AboutConnectivityError");
			}
			
			if(success)
			{
				buyURL = PayPalAPI.ReturnMessage + "&useraction=commit";
			}
			else
			{
				yield return new WaitForSeconds(2 * Time.timeScale);
				messageString = string.Empty;
				buyURL = "https://www.paypal.com/cgi-bin/webscr?cmd=_s-xclick&hosted_button_id=SUBSCRIPTION_BUTTON_ID";
				useXC = false;
				XCstarted = false;
			}
		}
		else
		{
			buyURL = "https://www.paypal.com/cgi-bin/webscr?cmd=_s-xclick&hosted_button_id=SUBSCRIPTION_BUTTON_ID";
		}
		
		if (Application.platform == RuntimePlatform.LinuxPlayer)
			Builtins.shell("xdg-open", buyURL);
		else
			Application.OpenURL(buyURL);
		
		if(useXC)
			StartCoroutine(DelayedVerification("4.95"));
	}

	public virtual void OnApplicationFocus(bool focus)
	{
		// Unity calls this with true when the game window regains focus.
		appFocus = focus;
	}

	/// <summary>
	/// Waits 8 seconds, then checks the payment every 2 seconds with the amount that was charged,
	/// and loops until VerifyXCPurchase sets XCverified. Once the player returns to the game, each
	/// loop shows the unfinished-purchase message and a Cancel button, which reloads the About
	/// scene. After confirmation it waits 8 more seconds, takes the payer address as the email,
	/// starts VerifyPurchase and shows the Verify button.
	/// </summary>
	public virtual IEnumerator DelayedVerification(string value)
	{
		yield return new WaitForSeconds(8 * Time.timeScale);
	
		while(!XCverified)
		{
			yield return new WaitForSeconds(2 * Time.timeScale);
			VerifyXCPurchase(value);
		
			if(appFocus)
			{
				messageString = LanguageManager.GetText("AboutUnfinishedPurchase");
				showCancel = true;
			}
		}
	
		// The loop above only exits with XCverified true, so this block always runs after it.
		if(XCverified)
		{
			messageString = LanguageManager.GetText("AboutVerifyingEmail");
			yield return new WaitForSeconds(8 * Time.timeScale);
			emailString = PayPalAPI.Address;
			StartCoroutine(VerifyPurchase());
			showRegVerify = true;
		}
	}

	/// <summary>
	/// Runs one confirmation attempt: it fetches the payer details, returns quietly if no address
	/// is known yet so the next poll retries, then confirms the amount in USD. On success it clears
	/// XCstarted and sets XCverified, which ends DelayedVerification's loop; on failure it empties
	/// the email field.
	/// </summary>
	public virtual void VerifyXCPurchase(string value)
	{
		PayPalAPI.ReturnMessage = string.Empty;
		if(PayPalAPI.GetShippingDetails())
		{
			if(string.IsNullOrEmpty(PayPalAPI.Address))
				return;
		
			PayPalAPI.ReturnMessage = string.Empty;
			if(PayPalAPI.ConfirmPayment(value, "USD"))
			{
				showXCVerify = false;
				XCstarted = false;
				XCverified = true;
			}
			else
			{
				emailString = string.Empty;
			}
		}
	}
	
	/// <summary>
	/// Posts the email to the dates endpoint and turns the reply into a message. When the reply is
	/// a success line whose trailing hash equals Md5.Md5Sum of the locally generated key, it fills
	/// keycodeString with that key, ready for the Unlock button.
	/// </summary>
	public virtual IEnumerator VerifyPurchase()
	{
		// Calls 1 through 10 raise verifyTries to 1 through 10 and proceed; the eleventh call sees
		// 10 > 9 and stops with the too-many-attempts message.
		if(verifyTries > 9)
		{
			messageString = LanguageManager.GetText("AboutManyAttempts");
			yield break;
		}
	
		// The "Verifying..." line is appended only below an existing message; with no message,
		// nothing is shown while the request runs.
		if(messageString != string.Empty)
			messageString += "\n" + LanguageManager.GetText("AboutVerifying") + "...";
	
		verifyTries += 1;
		// If the counter ever wraps past int.MaxValue to a negative value, it restarts at 1.
		if(verifyTries < 0)
			verifyTries = 1;

		PlayerPrefs.SetInt("VT", verifyTries);
	
		WWWForm myform = new WWWForm();
		myform.AddField("id", "null");
		myform.AddField("Game", gameNameKEY);
		myform.AddField("Email", emailString);
		// The hash of the email joined with a fixed suffix travels with the request alongside the
		// plain email.
		myform.AddField("Hash", Md5.Md5Sum(emailString + "HASH_SALT_PLACEHOLDER"));
	
		WWW check_post = new WWW(datesaddress, myform);
		yield return check_post;
	
		if(!string.IsNullOrEmpty(check_post.error))
		{
			messageString = LanguageManager.GetText("AboutInternetVerify");
		}
		else if(check_post.text.Contains("Error."))
		{
			// Drops the first seven characters, that is "Error." and the character after it,
			// leaving the server's own sentence, which the checks below map to localized texts.
			messageString = check_post.text.Substring(7);
			
			if(messageString.Contains("There is no purchase from this email address"))
			{
				messageString = LanguageManager.GetText("AboutEarlyVerification");
				// An early check, before the server has the purchase, gives back the attempt it
				// used.
				verifyTries--;
			}
			
			if(messageString.Contains("A purchase from this email address was not made today"))
				messageString = LanguageManager.GetText("AboutLateVerification");
			
			if(messageString.Contains("Your subscription has expired"))
				messageString = LanguageManager.GetText("AboutSubExpired");
			
			if(messageString.Contains("Tokens for this email address were not added today"))
				messageString = LanguageManager.GetText("AboutTokensLateVerification");
			
			if(messageString.Contains("There is no purchase from this email address"))
				messageString = LanguageManager.GetText("AboutNoPurchaseVerification");
			
			if(messageString.Contains("There was an error verifying your purchase"))
				messageString = LanguageManager.GetText("AboutError001");
		}
		else
		{
			string keytemp;

			// Each success prefix is followed by one separator and then a hash. "License
			// Verified." is 17 characters, so Substring(18) starts at the hash; "Subscription
			// Verified." (22) uses 23 and "Tokens Verified." (16) uses 17. The seeds gameNameKEY,
			// "Subscription" and "PayPerPlay" are the same ones checkRegister uses to pick an
			// endpoint.
			if (check_post.text.Contains("License Verified.")) 
			{
				keytemp = generatePassword(emailString, gameNameKEY);
				if(check_post.text.Substring(18) == Md5.Md5Sum(keytemp))
				{
					keycodeString = keytemp;
					messageString = LanguageManager.GetText("AboutThanksUnlock");
				}
				else
				{
					messageString = LanguageManager.GetText("AboutError001");
				}
			}
			else if(check_post.text.Contains("Subscription Verified."))
			{
				keytemp = generatePassword(emailString, "Subscription");
				if(check_post.text.Substring(23) == Md5.Md5Sum(keytemp))
				{
					keycodeString = keytemp;
					messageString = LanguageManager.GetText("AboutThanksUnlock");
				}
				else
				{
					messageString = LanguageManager.GetText("AboutError001");
				}
			}
			else if(check_post.text.Contains("Tokens Verified."))
			{
				keytemp = generatePassword(emailString, "PayPerPlay");
				if(check_post.text.Substring(17) == Md5.Md5Sum(keytemp))
				{
					keycodeString = keytemp;
					messageString = LanguageManager.GetText("AboutThanksUnlock");
				}
				else
				{
					messageString = LanguageManager.GetText("AboutError001");
				}
			}
			else
			{
				// A reply that carries neither an error nor a known success prefix.
				messageString = LanguageManager.GetText("AboutError002");
			}
		}
	}

	/// <summary>
	/// Handles a Cmd+L shortcut and toggles the Verify button from the state of the entry fields.
	/// </summary>
	public virtual void Update()
	{
		if (Input.GetKeyDown("l")) 
			if ( Input.GetKey("left cmd") || Input.GetKey("right cmd") ) 
			{
				// Clears the unlock and token state in memory only; the saved PlayerPrefs
				// credentials stay as they are.
				unlocked = false;
				koins = 0;
			}
	
		// Requiring a non-empty prevCredentials makes this fire only on the frame when both fields
		// become empty, not on every frame while they stay empty.
		if(prevCredentials != string.Empty && (emailString + keycodeString) == string.Empty && !XCstarted)
		{
			messageString = string.Empty;
			if(showRegVerify)
				showRegVerify = false;
		}
		if(!showRegVerify && emailString.Length > 6 && emailString.Contains("@") && emailString.Contains(".") && keycodeString == string.Empty && !XCstarted)
		{
			showRegVerify = true;
		}
	
		prevCredentials = emailString + keycodeString;
	}

	/// <summary>
	/// Draws the whole screen each GUI event: the title or status line, the email and key entry
	/// form with Verify and Unlock buttons, the status message, and either purchase buttons or
	/// contact links.
	/// </summary>
	public virtual void OnGUI()
	{
		maxwidth = Screen.width;
		maxheight = Screen.height;
	
		// On narrow screens and on mobile the GUI is scaled uniformly by Screen.width / widthLimit
		// so layouts built for widthLimit fit. For example, with a widthLimit of 1280 on a 640x480
		// screen, the scale is 0.5, maxwidth becomes 1280 and maxheight 1280*480/640 = 960.
		if(Screen.width < GUISettingss.widthLimit || (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android))
		{
			GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.AngleAxis(0, new Vector3(0, 1, 0)), new Vector3(1f * Screen.width / (float)GUISettingss.widthLimit, 1f * Screen.width / (float)GUISettingss.widthLimit, 1));
		
			maxwidth = GUISettingss.widthLimit;
			maxheight = GUISettingss.widthLimit * Screen.height / Screen.width;
		}
	
		GUI.skin = skinrest;
		
		if(coverBox)
			GUI.DrawTexture(new Rect(maxwidth/2-400, maxheight/2-500, 800, 800), blackBox, ScaleMode.ScaleToFit, false, 0);
	
		// The title shows only below aspect 1.9 and the version line only below 1.8, which keeps
		// them clear of wider layouts.
		if(expiration == string.Empty && koins < 1)
		{
			if(Camera.main.aspect < 1.9f)
				GUI.Label(new Rect(maxwidth / 2 - 100, 80, 200, 40), gameName, TitleText);
			
			if(Camera.main.aspect < 1.8f)
			{
				// CustomText is shared by every label, so its alignment is switched for this line
				// and restored right after.
				CustomText.alignment = TextAnchor.UpperCenter;
				if(!unlocked)
					GUI.Label(new Rect(maxwidth / 2 - 100, 110, 200, 40), (LanguageManager.GetText("Trial Version") + " " + PlayIntroSound.gameversion), CustomText);
				else
					GUI.Label(new Rect(maxwidth / 2 - 100, 110, 200, 40), (LanguageManager.GetText("Version") + " " + PlayIntroSound.gameversion), CustomText);
				
				CustomText.alignment = TextAnchor.UpperLeft;
			}
		}
		
		if(unlocked || koins > 0)
		{
			coverBox = false;
			
			if(Camera.main.aspect < 2f)
			{
				if(koins > 0)
					GUI.Label(new Rect(maxwidth / 2 - 200, 80, 400, 50), koins + " " + LanguageManager.GetText("Tokens"), TitleText);
				else if(koins == 0 && unlocked && expiration != string.Empty)
					GUI.Label(new Rect(maxwidth / 2 - 300, 80, 600, 50), LanguageManager.GetText("Subscription expires on") + " " + expiration, TitleText);
			}
		}
		else if(!unibill || !UnibillHelper.IAPready)
		{
			coverBox = true;
			
			GUI.Label(new Rect(maxwidth/2-240, maxheight/2-250, 140, 60), LanguageManager.GetText("Email"), CustomText);
			GUI.SetNextControlName("email");
			emailString = GUI.TextField(new Rect(maxwidth/2-240, maxheight/2-220, emailFieldWidth, 60), emailString);
			GUI.Label(new Rect(maxwidth/2-240, maxheight/2-150, 180, 60), LanguageManager.GetText("Key Code"), CustomText);
			GUI.SetNextControlName("keycode");
			keycodeString = GUI.TextField(new Rect(maxwidth/2-240, maxheight/2-120, keycodeFieldWidth, 60), keycodeString);
			
			if(showRegVerify)
			{
				emailFieldWidth = 350;
				if(GUI.Button(new Rect(maxwidth/2+120, maxheight/2-220, 120, 60), LanguageManager.GetText("Verify")))
				{
					// A second, looser check than Update's: at least 7 characters and an "@" are
					// needed before VerifyPurchase starts.
					if(emailString == string.Empty || emailString.Length < 7 || !emailString.Contains("@"))
					{
						messageString = LanguageManager.GetText("AboutValidAddress");
					}
					else
					{
						StartCoroutine(VerifyPurchase());
					}
				}
			}
			else
			{
				emailFieldWidth = 480;
			}
			
			// Unlock appears only when both fields have text; the key field then narrows to make
			// room for it.
			if(emailString == string.Empty || keycodeString == string.Empty)
			{
				keycodeFieldWidth = 480;
			}
			else
			{
				keycodeFieldWidth = 350;
				if(GUI.Button(new Rect(maxwidth/2+120, maxheight/2-120, 120, 60), LanguageManager.GetText("Unlock")))
				{
					messageString = string.Empty;
					// Spaces and newlines, often carried along by pasting from an email, are
					// stripped from both fields before the lengths are checked.
					emailString = emailString.Trim();
					emailString = emailString.Replace(" ", string.Empty);
					emailString = emailString.Replace("\n", string.Empty);
					keycodeString = keycodeString.Trim();
					keycodeString = keycodeString.Replace(" ", string.Empty);
					keycodeString = keycodeString.Replace("\n", string.Empty);
					
					// Keys shorter than 30 characters are rejected before any key generation runs.
					if(emailString.Length < 7 || !emailString.Contains("@") || keycodeString.Length < 30)
					{
						messageString = LanguageManager.GetText("AboutFillFields");
					}
					else
					{
						string tempkey;
						
						// The typed key is compared with the three keys generated from the email,
						// one each for subscription, plain license and tokens. Only a match with
						// any of them gets as far as the server check in checkRegister.
						tempkey = generatePassword(emailString, "Subscription");
						string whilemacaddress = tempkey;

							tempkey = generatePassword(emailString, gameNameKEY);
							string whilemacaddress2 = tempkey;

								tempkey = generatePassword(emailString, "PayPerPlay");
								string whilemacaddress3 = tempkey;

								if (whilemacaddress2 != keycodeString && whilemacaddress3 != keycodeString && whilemacaddress != keycodeString)
								{
									messageString = LanguageManager.GetText("AboutInvalidCredentials");
									unlocked = false;
								}
								else
								{
									themacaddress = getMacAddress();

									StartCoroutine(checkRegister());
								}
					}
				}
			}
		}
	
		// Right alignment for Arabic persists until the reset at the end of the else branch below.
		if(LanguageManager.langNames[LanguageManager.loadedLang] == "Arabic")
			CustomText.alignment = TextAnchor.UpperRight;
	
		// The thank-you text shows whenever the game is unlocked or holds tokens and no message is
		// pending.
		if((unlocked || koins > 0) && XCverified == false && messageString == string.Empty)
			GUI.Label(new Rect(maxwidth/2-240, maxheight/2-10, 460, 300), LanguageManager.GetText("AboutThankYou"), CustomText);
		
		// A pending message takes the place of the purchase or contact buttons; Cancel and OK
		// reload the About scene, and its Start clears the state again.
		if(messageString != string.Empty && !unlocked && koins < 1)
		{
			GUI.Label(new Rect(maxwidth / 2 - 400, maxheight / 2 + 100, 800, 60), messageString, TitleText);
			
			if(showCancel)
			{
				if(GUI.Button(new Rect(maxwidth/2-60, maxheight/2+240, 120, 60), LanguageManager.GetText("Cancel")))
				{
					Application.LoadLevel("About");
				}
			}
			
			if(showOK)
			{
				if(GUI.Button(new Rect(maxwidth/2-60, maxheight/2+240, 120, 60), LanguageManager.GetText("OK")))
				{
					Application.LoadLevel("About");
				}
			}
		}
		else
		{
			if(!unlocked && koins == 0)
			{
				// Store path: items 0, 1 and 2 are the license, tokens and subscription, labelled
				// with the store's localized prices; purchaseInitiated is set before each request.
				if(unibill && UnibillHelper.IAPready)
				{
					GUI.Label(new Rect(maxwidth/2-240, maxheight/2+20, 340, 60), LanguageManager.GetText("AboutPurchaseLicense"), CustomText);
					if(GUI.Button(new Rect(maxwidth/2+120, maxheight/2+0, 120, 80), LanguageManager.GetText("License") + "\n" + UnibillHelper.items[0].localizedPriceString))
					{
						messageString = LanguageManager.GetText("IAPurchLicense");
						UnibillHelper.purchaseInitiated = true;
						Unibiller.initiatePurchase(UnibillHelper.items[0], string.Empty);
					}

					GUI.Label(new Rect(maxwidth/2-240, maxheight/2+110, 340, 60), LanguageManager.GetText("AboutPurchaseTokens"), CustomText);
					if(GUI.Button(new Rect(maxwidth/2+120, maxheight/2+90, 120, 80), "10 " + LanguageManager.GetText("Tokens") + "\n" + UnibillHelper.items[1].localizedPriceString))
					{
						messageString = LanguageManager.GetText("IAPurchTokens");
						UnibillHelper.purchaseInitiated = true;
						Unibiller.initiatePurchase(UnibillHelper.items[1], string.Empty);
					}

					GUI.Label(new Rect(maxwidth/2-240, maxheight/2+200, 340, 60), LanguageManager.GetText("AboutPurchaseSubscription"), CustomText);
					if(GUI.Button(new Rect(maxwidth/2+120, maxheight/2+180, 120, 80), LanguageManager.GetText("Subscription") + "\n" + UnibillHelper.items[2].localizedPriceString))
					{
						messageString = LanguageManager.GetText("IAPurchSubscription");
						UnibillHelper.purchaseInitiated = true;
						Unibiller.initiatePurchase(UnibillHelper.items[2], string.Empty);
					}

					GUI.Label(new Rect(maxwidth/2-240, maxheight/2+290, 340, 60), LanguageManager.GetText("AboutRestoreShort"), CustomText);
					if(GUI.Button(new Rect(maxwidth/2+120, maxheight/2+270, 120, 60), LanguageManager.GetText("Restore")))
					{
						Unibiller.restoreTransactions();
					}
				}
				else
				{
					// Browser path: the fixed prices shown here match the amounts that the Buy
					// coroutines charge.
					GUI.Label(new Rect(maxwidth/2-240, maxheight/2+20, 340, 60), LanguageManager.GetText("AboutPurchaseLicense"), CustomText);
					if(GUI.Button(new Rect(maxwidth/2+120, maxheight/2+0, 120, 80), LanguageManager.GetText("License") + "\nUS $4.95"))
					{
						StartCoroutine(BuyNow());
					}
			
					GUI.Label(new Rect(maxwidth/2-240, maxheight/2+110, 340, 60), LanguageManager.GetText("AboutPurchaseTokens"), CustomText);
					if(GUI.Button(new Rect(maxwidth/2+120, maxheight/2+90, 120, 80), "10 " + LanguageManager.GetText("Tokens") + "\nUS $0.99"))
					{
						StartCoroutine(BuyTokens());
					}

					GUI.Label(new Rect(maxwidth/2-240, maxheight/2+200, 340, 60), LanguageManager.GetText("AboutPurchaseSubscription"), CustomText);
					if(GUI.Button(new Rect(maxwidth/2+120, maxheight/2+180, 120, 80), LanguageManager.GetText("Subscription") + "\nUS $4.95"))
					{
						StartCoroutine(BuySubscription());
					}
				}
			}
			else
			{
				// Shown once the game is unlocked or holds tokens: mail, website and support
				// buttons, opened with xdg-open on Linux.
				GUI.Label(new Rect(maxwidth/2-240, maxheight/2+60, 340, 40), LanguageManager.GetText("AboutSendEmail") + " info@quabetix.example.", CustomText);
				if(GUI.Button(new Rect(maxwidth/2+120, maxheight/2+40, 120, 60), LanguageManager.GetText("Email")))
				{
					if (Application.platform == RuntimePlatform.LinuxPlayer)
						Builtins.shell("xdg-open", "mailto:info@quabetix.example?subject=" + gameNameURL + "-" + theplatform);
					else
						Application.OpenURL("mailto:info@quabetix.example?subject=" + gameNameURL + "-" + theplatform);
				}
			
				GUI.Label(new Rect(maxwidth/2-240, maxheight/2+130, 340, 40), LanguageManager.GetText("AboutMoreGames") + " www.quabetix.example.", CustomText);
				if(GUI.Button(new Rect(maxwidth/2+120, maxheight/2+110, 120, 60), LanguageManager.GetText("Website")))
				{
					if (Application.platform == RuntimePlatform.LinuxPlayer)
						Builtins.shell("xdg-open", "http://www.quabetix.example/");
					else
						Application.OpenURL("http://www.quabetix.example/");
				}
			
				GUI.Label(new Rect(maxwidth/2-240, maxheight/2+200, 340, 40), LanguageManager.GetText("AboutSupport"), CustomText);
				if(GUI.Button(new Rect(maxwidth/2+120, maxheight/2+180, 120, 60), LanguageManager.GetText("Support")))
				{
					if (Application.platform == RuntimePlatform.LinuxPlayer)
						Builtins.shell("xdg-open", "http://www.quabetix.example/Support/index.html");
					else
						Application.OpenURL("http://www.quabetix.example/Support/index.html");
				}
			}
		
			CustomText.alignment = TextAnchor.UpperLeft;
		}
	}

	/// <summary>
	/// Registers a plain license key to this device by posting the game, platform, key and device
	/// identifier; the reply, or "Error", lands in theresult.
	/// </summary>
	public virtual IEnumerator gameRegistration()
	{
		WWWForm myform = new WWWForm();
		myform.AddField("id", "null");
		myform.AddField("Game", gameNameKEY);
		myform.AddField("OS", theplatform);
		myform.AddField("Key", keycodeString);
		myform.AddField("MAC", SystemInfo.deviceUniqueIdentifier);

		WWW registration_post = new WWW("http://www.quabetix.example/pppelmfhustyeurmnv/SQLMod.php", myform);
		yield return registration_post;
		
		if(!string.IsNullOrEmpty(registration_post.error))
		{
			messageString = LanguageManager.GetText("AboutInternetRegister");
			theresult = "Error";
		}
		else
		{
			theresult = registration_post.text;
		}
	}

	/// <summary>
	/// Registers a token key to this device; unlike gameRegistration it sends no Game field.
	/// </summary>
	public virtual IEnumerator PPPRegistration()
	{
		WWWForm myform = new WWWForm();
		myform.AddField("id", "null");
		myform.AddField("OS", theplatform);
		myform.AddField("Key", keycodeString);
		myform.AddField("MAC", SystemInfo.deviceUniqueIdentifier);
		
		WWW registration_post = new WWW("http://www.quabetix.example/pppelmfhustyeurmnv/PPPMod.php", myform);
		yield return registration_post;
		
		if(!string.IsNullOrEmpty(registration_post.error))
		{
			messageString = LanguageManager.GetText("AboutInternetFinish");
			theresult = "Error";
		}
		else
		{
			theresult = registration_post.text;
		}
	}
	
	/// <summary>
	/// Registers a subscription key to this device, with the same fields as PPPRegistration.
	/// </summary>
	public virtual IEnumerator MSSRegistration()
	{
		WWWForm myform = new WWWForm();
		myform.AddField("id", "null");
		myform.AddField("OS", theplatform);
		myform.AddField("Key", keycodeString);
		myform.AddField("MAC", SystemInfo.deviceUniqueIdentifier);
		
		WWW registration_post = new WWW("http://www.quabetix.example/pppelmfhustyeurmnv/MSSMod.php", myform);
		yield return registration_post;
		
		if(!string.IsNullOrEmpty(registration_post.error))
		{
			messageString = LanguageManager.GetText("AboutInternetFinish");
			theresult = "Error";
		}
		else
		{
			theresult = registration_post.text;
		}
	}
	
	/// <summary>
	/// Checks which device a key is bound to. The endpoint is chosen by which generated key
	/// matches: subscription first, then tokens, otherwise a plain license. "Unassigned" starts
	/// registration and unlocks. A reply naming this device's MAC or identifier unlocks and saves
	/// the credentials. Any other non-empty reply reports that the key belongs to another computer.
	/// </summary>
	public virtual IEnumerator checkRegister()
	{
		string tempdate = null;
		string validity = null;
		int tempkoins = 0;
		
		//subscription level
		string substemp = generatePassword(emailString, "Subscription");
		if(substemp == keycodeString)
		{
			WWWForm subsform = new WWWForm();
			subsform.AddField("id", "null");
			subsform.AddField("Key", keycodeString);
			
			WWW macaddress_post = new WWW(thesaddress, subsform);
			yield return macaddress_post;
		
			if(!string.IsNullOrEmpty(macaddress_post.error))
			{
				messageString = LanguageManager.GetText("AboutInternetRegister");
				theresult = "Error";
			}
			else
			{
				theresult = macaddress_post.text;
				
				// The reply is split into fields by removing "<br" and cutting at '>':
				// "A<br>B<br>C<br>D" becomes "A>B>C>D", then [A,B,C,D]. Field 1 is the bound
				// device, field 2 the expiry and field 3 the validity.
				if(theresult != null && theresult != string.Empty)
				{
					theresult = theresult.Replace("<br", string.Empty);
					string[] subslines = theresult.Split(">"[0]);
					theresult = subslines[1];
					tempdate = subslines[2];
					validity = subslines[3];
				}
			}
			
			// A second request is made after 2 seconds, but only while theresult is still null.
			if(theresult == null)
			{
				yield return new WaitForSeconds(2);
				macaddress_post = new WWW(thesaddress, subsform);
				yield return macaddress_post;
			
				if(!string.IsNullOrEmpty(macaddress_post.error))
				{
					messageString = LanguageManager.GetText("AboutInternetRegister");
					theresult = "Error";
				}
				else
				{
					theresult = macaddress_post.text;
			
					if(theresult != null && theresult != string.Empty)
					{
						theresult = theresult.Replace("<br", string.Empty);
						string[] subslines = theresult.Split(">"[0]);
						theresult = subslines[1];
						tempdate = subslines[2];
						validity = subslines[3];
					}
				}
			}
			
			if(theresult == null)
				messageString = LanguageManager.GetText("AboutPleaseWait");
			if(theresult == string.Empty)
				messageString = LanguageManager.GetText("AboutNotRegistered");
			// An "EXPIRED" validity blocks unlocking even when the device matches.
			if(validity == "EXPIRED")
				messageString = LanguageManager.GetText("AboutSubExpired");
			else
			{
				if(theresult == "Unassigned")
				{
					StartCoroutine(MSSRegistration());
			
					if(theresult != "Error")
					{
						unlocked = true;
						expiration = tempdate;
						PlayerPrefs.SetString("Email", emailString);
						PlayerPrefs.SetString("KeyCode", keycodeString);
						PlayerPrefs.Save();
					}
				}
				if(theresult == themacaddress || theresult == SystemInfo.deviceUniqueIdentifier)
				{
					unlocked = true;
					expiration = tempdate;
					PlayerPrefs.SetString("Email", emailString);
					PlayerPrefs.SetString("KeyCode", keycodeString);
					PlayerPrefs.Save();
				}
			}
			
			if(theresult != "Error" && theresult != null && theresult != themacaddress && theresult != SystemInfo.deviceUniqueIdentifier && theresult != string.Empty && theresult != "Unassigned")
				messageString = LanguageManager.GetText("AboutAnotherComputer");
		}
		else
		{
			string kointemp = generatePassword(emailString, "PayPerPlay");
			if(kointemp == keycodeString)
			{
				// Tokens are zeroed before the query, so a failed lookup leaves the player with
				// none.
				koins = 0;		
			
				WWWForm pppform = new WWWForm();
				pppform.AddField("id", "null");
				pppform.AddField("Key", keycodeString);
			
				WWW macaddress_post = new WWW(thepaddress, pppform);
				yield return macaddress_post;
				
				if(!string.IsNullOrEmpty(macaddress_post.error))
				{
					messageString = LanguageManager.GetText("AboutInternetRegister");
					theresult = "Error";
				}
				else
				{
					theresult = macaddress_post.text;
					
					if(theresult != null && theresult != string.Empty)
					{
						theresult = theresult.Replace("<br", string.Empty);
						string[] lines = theresult.Split(">"[0]);
						theresult = lines[1];
						// Field 2 of a token reply is the remaining count: "A<br>B<br>5" yields
						// theresult B and tempkoins 5.
						tempkoins = int.Parse(lines[2]);
					}
				}

				if(theresult == null)
				{
					yield return new WaitForSeconds(2);
					macaddress_post = new WWW(thepaddress, pppform);
					yield return macaddress_post;
					
					if(!string.IsNullOrEmpty(macaddress_post.error))
					{
						messageString = LanguageManager.GetText("AboutInternetRegister");
						theresult = "Error";
					}
					else
					{
						theresult = macaddress_post.text;
						
						if(theresult != null && theresult != string.Empty)
						{
							theresult = theresult.Replace("<br", string.Empty);
							string[] lines = theresult.Split(">"[0]);
							theresult = lines[1];
							tempkoins = int.Parse(lines[2]);
						}
					}
				}
					
				if(theresult == null)
				{
					print(theresult);
					messageString = LanguageManager.GetText("AboutPleaseWait");
				}
				if(theresult == string.Empty)
					messageString = LanguageManager.GetText("AboutNotRegistered");
				if(theresult == "Unassigned")
				{
					StartCoroutine(PPPRegistration());
					if(theresult != "Error")
					{
						unlocked = false;
						koins = tempkoins;
						PlayerPrefs.SetString("Email", emailString);
						PlayerPrefs.SetString("KeyCode", keycodeString);
						PlayerPrefs.Save();
							
						// A registered token key with no tokens left shows the finished message
						// instead of a count.
						if(tempkoins < 1)
						{
							messageString = LanguageManager.GetText("AboutCoinsFinished");
							koins = 0;
						}
					}
				}
				
				if(theresult == themacaddress || theresult == SystemInfo.deviceUniqueIdentifier)
				{
					unlocked = false;
					koins = tempkoins;
					PlayerPrefs.SetString("Email", emailString);
					PlayerPrefs.SetString("KeyCode", keycodeString);
					PlayerPrefs.Save();
				
					if(tempkoins < 1)
					{
						messageString = LanguageManager.GetText("AboutCoinsFinished");
						koins = 0;
					}
				}
				
				if(theresult != "Error" && theresult != null && theresult != themacaddress && theresult != SystemInfo.deviceUniqueIdentifier && theresult != string.Empty && theresult != "Unassigned")
					messageString = LanguageManager.GetText("AboutAnotherComputer");
			}
			else
			{
				// Plain license replies are used as raw text, without splitting, and compared
				// directly with "Unassigned" and the device values.
				WWWForm myform = new WWWForm();
				myform.AddField("id", "null");
				myform.AddField("Game", gameNameKEY);
				myform.AddField("Key", keycodeString);
				
				WWW macaddress_post = new WWW(themaddress, myform);
				yield return macaddress_post;
				
				if(!string.IsNullOrEmpty(macaddress_post.error))
				{
					messageString = LanguageManager.GetText("AboutInternetRegister");
					theresult = "Error";
				}
				else
				{
					theresult = macaddress_post.text;
				}

				if(theresult == null)
				{
					yield return new WaitForSeconds(2);
					macaddress_post = new WWW(themaddress, myform);
					yield return macaddress_post;
				
					if(!string.IsNullOrEmpty(macaddress_post.error))
					{
						messageString = LanguageManager.GetText("AboutInternetRegister");
						theresult = "Error";
					}
					else
					{
						theresult = macaddress_post.text;
					}
				}
				
				if(theresult == null)
				{
					print(theresult);
					messageString = LanguageManager.GetText("AboutPleaseWait");
				}
				if(theresult == string.Empty)
					messageString = LanguageManager.GetText("AboutNotRegistered");
				if(theresult == "Unassigned")
				{
					StartCoroutine(gameRegistration());
					if(theresult != "Error")
					{
						unlocked = true;
						PlayerPrefs.SetString("Email", emailString);
						PlayerPrefs.SetString("KeyCode", keycodeString);
						PlayerPrefs.Save();
					}
				}
				
				if(theresult == themacaddress || theresult == SystemInfo.deviceUniqueIdentifier)
				{
					unlocked = true;
					PlayerPrefs.SetString("Email", emailString);
					PlayerPrefs.SetString("KeyCode", keycodeString);
					PlayerPrefs.Save();
				}
				
				if(theresult != "Error" && theresult != null && theresult != themacaddress && theresult != SystemInfo.deviceUniqueIdentifier && theresult != string.Empty && theresult != "Unassigned")
					messageString = LanguageManager.GetText("AboutAnotherComputer");
			}
		}
	}
	
	/// <summary>
	/// Returns the value that checkRegister compares with the server's bound device. Unibill builds
	/// and other platforms not listed below use fixed sources: the device identifier, or null.
	/// </summary>
	public static string getMacAddress()
	{
		if(unibill)
			return SystemInfo.deviceUniqueIdentifier;
	
		string thesystemmacaddress = null;
		
		if(Application.platform == RuntimePlatform.WindowsPlayer)
			thesystemmacaddress = MacFinder.GetMacAddress();
		
		if(Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor)
		{
			// Takes the 17 characters after "ether" and one separator from the en0 description,
			// the length of a colon-separated address such as "aa:bb:cc:dd:ee:ff".
			thesystemmacaddress = Builtins.shell("/sbin/ifconfig", "en0");
			thesystemmacaddress = thesystemmacaddress.Substring(thesystemmacaddress.IndexOf("ether")+6, 17);
		}
		
		if(Application.platform == RuntimePlatform.LinuxPlayer)
		{
			thesystemmacaddress = Builtins.shell("ifconfig", "-a");
			// Takes 17 characters ending two characters before the first newline of the interface
			// listing.
			thesystemmacaddress = thesystemmacaddress.Substring(thesystemmacaddress.IndexOf("\n")-19, 17);
		}
		
		return thesystemmacaddress;
	}
}
