/*
 * Runs the online lobby for the billiards game. TestAndLogin checks the public IP and NAT type,
 * then Login joins a web chat room over HTTP, and Beacon calls Beam every two seconds to refresh
 * the player list and read room messages. Invitations, replies and "Server ready" notices are
 * plain text lines in that room, so Invite, SendMsg and Beam together form a handshake. Gotoplay
 * then opens a Unity peer-to-peer session, with the inviter as host. Nearly all state is public
 * static, so other GUI scripts read it and set flags such as restartGame and closeBox, which
 * Update consumes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//	GUI Controls and code for Networking.

[System.Serializable]
public class GUIQuabetix : MonoBehaviour {

	/// <summary>
	/// True only after Login has parsed a user id from the join reply. Beacon keeps polling while
	/// it holds, and every error path and Logout clear it.
	/// </summary>
	[System.NonSerialized]
	public static bool	loggedin;
	[System.NonSerialized]
	public static string username		= string.Empty;
	[System.NonSerialized]
	public static string password		= string.Empty;

	//	Dynamic List of Friends
	[System.NonSerialized]
    public static string[] friendslist;
	[System.NonSerialized]
    public static string[] statuslist;
	[System.NonSerialized]
	public static int selectfriend;
	[System.NonSerialized]
	public static int prevSelectfriend;

	public GUIStyle listStyle;
	public GUIStyle listStyleCopy;

	[System.NonSerialized]
	public static Vector2 scrollViewVector 	= Vector2.zero;
	
	// Error string
	[System.NonSerialized]
	public static string errorstring	= string.Empty;
	[System.NonSerialized]
	public static string msgstring		= string.Empty;

	[System.NonSerialized]
	public static string userid			= string.Empty;
	/// <summary>
	/// Taken from the front of every Beam reply and sent back as ajx_last by Beam and SendMsg. It
	/// is "0" before the first poll.
	/// </summary>
	[System.NonSerialized]
	public static string lastID			= "0";
	[System.NonSerialized]
	public static string servername		= "http://www.billiards-lobby.example/BilliardsRoom/";

	[System.NonSerialized]
	public static string[] Games			= new string[] {"9Ball","8Ball","3Balls","Straight","Snooker"};
	[System.NonSerialized]
	public static int tempgame				= 0;
	/// <summary>
	/// Every invitation line starts with this value. An invitation addressed to this user that
	/// lacks the prefix gets a "Different protocols" reply, so peers only pair when both hold the
	/// same value.
	/// </summary>
	[System.NonSerialized]
	public static string protocol 			= "003";
	/// <summary>
	/// Target count read from the third word of a received invitation. The joining side applies it
	/// in Gotoplay for game indices 2 and 3.
	/// </summary>
	private int tempcount 					= 0;

	/// <summary>
	/// Handshake state: invitedby is who invited this user, and invited is whom this user invited.
	/// An empty string means none, and Beam accepts a new invitation only while both are empty.
	/// </summary>
	[System.NonSerialized]
	public static string invitedby			= string.Empty;
	[System.NonSerialized]
	public static string invited			= string.Empty;
	/// <summary>
	/// Prefix glued in front of username in ajx_name. For example "available#" plus "pl1" gives
	/// "available#pl1", which other clients split at the first "#" into status and name.
	/// </summary>
	[System.NonSerialized]
	public static string status				= string.Empty;
	[System.NonSerialized]
	public static string opponent			= string.Empty;
	[System.NonSerialized]
	public static string gameID				= string.Empty;

	/// <summary>
	/// In Login this means "the chosen name is already in the room", not a network link.
	/// </summary>
	private bool connected 					= false;
	/// <summary>
	/// Set when Beam reads the host's "Server ready" line. The joining side waits on it in
	/// Gotoplay.
	/// </summary>
	private bool serverready				= false;
	[System.NonSerialized]
	public static bool connectedtoserver	= false;
	private bool serverinitialized			= false;

	/// <summary>
	/// True on the host (turn 1) side. Update uses it to decide whether to delay the ownership
	/// change after a restart.
	/// </summary>
	[System.NonSerialized]
	public static bool server				= true;
	public float leaveTime					= 0;
	/// <summary>
	/// Counts consecutive polls in which the invited player is missing from the list. At four
	/// misses, roughly eight seconds or more, the invitation is dropped.
	/// </summary>
	private int disconncounter				= 0;
	[System.NonSerialized]
	public static int prevmode				= 0;

	public GUIStyle titleStyleRed;
	public GUIStyle titleStyleBlue;

	public GUISkin skinrest;

	/// <summary>
	/// Host address data parsed from a received invitation. The joining side uses it in Gotoplay to
	/// choose LAN, NAT punchthrough or a direct connection.
	/// </summary>
	private string senderpubip	= string.Empty;
	private string senderlocip	= string.Empty;
	private bool sendernat		= false;

	/// <summary>
	/// Any script can set these flags. Update clears each one before sending its RPC, so one
	/// request produces one RPC.
	/// </summary>
	[System.NonSerialized]
	public static bool restartGame		= false;
	[System.NonSerialized]
	public static bool closeBox			= false;

	/// <summary>
	/// Filled by TestAndLogin and embedded in outgoing invitations. myPubIP is compared with the
	/// sender's public IP to detect a shared LAN.
	/// </summary>
	private string myPubIP;
	private string myLocIP;
	/// <summary>
	/// Used both by InitializeServer and by direct Connect, so host and joiner must agree on it.
	/// </summary>
	private int serverPort 				= 25002;
	/// <summary>
	/// Cleared before the tests start. If it is non-empty afterwards, TestAndLogin stops without
	/// logging in.
	/// </summary>
	private string connectionError 		= string.Empty;
	[System.NonSerialized]
	public static bool doneTesting		= false;
	[System.NonSerialized]
	public static bool allTests			= false;
	[System.NonSerialized]
	public static bool hidesome			= false;

	/// <summary>
	/// Host's network GUID, taken from the first word of the "Server ready" line. It is used for
	/// NAT punchthrough connects.
	/// </summary>
	private string serverGUID			= string.Empty;

	/// <summary>
	/// Chosen by the network tests and advertised as "N" or "D" in invitations. On the joining
	/// side, Gotoplay overwrites it from the LAN check or the sender's flag.
	/// </summary>
	private bool useNAT					= true;
	private bool usePRX					= false;

	/// <summary>
	/// Set by Awake, so it points at the most recently awakened component.
	/// </summary>
	[System.NonSerialized]
	public static GUIQuabetix instance;
	
	public void Awake(){
		instance = this;
	}
	
	/// <summary>
	/// Resets lobby and handshake state each time this component starts. UpdateServers keeps
	/// running after Start returns, so server addresses may change a little later.
	/// </summary>
	public void Start() {
		serverPort=25002;
		useNAT=true;
		usePRX=false;


		StartCoroutine(UpdateServers());

		connectedtoserver 	= false;
		serverready			= false;
		serverinitialized	= false;
		leaveTime			= 0;

		// Gives the locked build a display name only if none exists yet. Login later replaces it
		// with a random trial name.
		if (!GUIAbout.unlocked && username == string.Empty)
			username = "Trial Account";

		GUISettingss.disabled	= false;
		restartGame				= false;
		closeBox				= false;
		invited					= string.Empty;
		invitedby				= string.Empty;
		serverGUID				= string.Empty;
		// Empty arrays let GUI code loop over the lists before the first Beam fills them.
		friendslist 			= new string[0];
        statuslist 				= new string[0];
	}
	
	/// <summary>
	/// Downloads a line-based config and assigns host/port pairs, in order, to the master server,
	/// NAT facilitator, proxy and connection tester. It expects at least eight lines, with integer
	/// ports at the odd indices.
	/// </summary>
	public IEnumerator UpdateServers() {
        WWW getserver = new WWW ("http://www.billiards-lobby.example/Billiards/servers.txt");
		yield return getserver;

		if(string.IsNullOrEmpty(getserver.error)){
			string[] lines = getserver.text.Split("\n"[0]);

			MasterServer.ipAddress			= lines[0];
			MasterServer.port				= int.Parse(lines[1]);
		    Network.natFacilitatorIP		= lines[2];
		    Network.natFacilitatorPort		= int.Parse(lines[3]);
		    Network.proxyIP					= lines[4];
		    Network.proxyPort				= int.Parse(lines[5]);
		    Network.connectionTesterIP		= lines[6];
		    Network.connectionTesterPort	= int.Parse(lines[7]);

		} else {

			// Fallback when the download fails: all four services use one host on consecutive
			// ports 7778 to 7781.
			MasterServer.ipAddress			= "203.0.113.26";
			MasterServer.port				= 7778;
		    Network.natFacilitatorIP		= "203.0.113.26";
		    Network.natFacilitatorPort		= 7779;
		    Network.proxyIP					= "203.0.113.26";
		    Network.proxyPort				= 7780;
		    Network.connectionTesterIP		= "203.0.113.26";
		    Network.connectionTesterPort	= 7781;
		}
	}

	public void Update(){

		// Copied every frame before anything else, so prevmode holds the value selectionMode had
		// at the start of this frame.
		prevmode = GUISettingss.selectionMode;

		if (restartGame){
			restartGame = false;
			// AllBuffered keeps the call in the buffer, so a peer that connects later also runs
			// LoadLevel for the current game scene.
			GetComponent<NetworkView>().RPC("LoadLevel", RPCMode.AllBuffered, GUISettingss.GameScene[GUISettingss.selectionGame], 1);
			// Only the non-host sets NetworkLevelLoad.changeOwner, one second after sending the
			// RPC.
			if (!server)
				StartCoroutine(DelayedChangeOwner());
		}
		if (closeBox){
			closeBox = false;
			GetComponent<NetworkView>().RPC("CloseBox", RPCMode.Others);
		}
	}

	[RPC]
	public void CloseBox() {
		GUINavegation.messagenabler = false;
	}

	public IEnumerator DelayedChangeOwner() {
		yield return new WaitForSeconds (1);
		NetworkLevelLoad.changeOwner = true;
	}

	/// <summary>
	/// Order: lock the settings GUI, fetch the public IP, read the local IP, run MyNetworkTest and
	/// wait for doneTesting. On success it pauses three seconds and starts Login. Any failure shows
	/// an error for three seconds, then unlocks the GUI.
	/// </summary>
	public IEnumerator TestAndLogin(){
	
		GUISettingss.disabled = true;
		
		errorstring = LanguageManager.GetText("GUIQuabetixCheckingNetwork");

		// Resetting here stops a result left by an earlier run from ending the wait below at once.
		doneTesting	= false;
		allTests	= false;
		

		WWW myPubIPWWW = new WWW ("http://www.billiards-lobby.example/BilliardsRoom/MyIP.php");
		yield return myPubIPWWW;
		
		if(!string.IsNullOrEmpty(myPubIPWWW.error)){
			doneTesting = false;
			errorstring = LanguageManager.GetText("Error")+": "+myPubIPWWW.error+" "+LanguageManager.GetText("GUIQuabetixCheckNetwork");
			yield return new WaitForSeconds(3);
			errorstring = string.Empty;
			GUISettingss.disabled = false;
			yield break;
		}
		
		myPubIP = myPubIPWWW.text;
		// Spaces are stripped so the value matches the sender's public IP exactly in the LAN
		// comparison inside Gotoplay.
		myPubIP = myPubIP.Replace(" ", string.Empty);
		
		myLocIP = Network.player.ipAddress;
		connectionError = string.Empty;
		StartCoroutine(MyNetworkTest());

		while (!doneTesting) yield return null;
		
		if (connectionError != string.Empty) {
			doneTesting = false;
			errorstring = "Error: " + connectionError;
			yield return new WaitForSeconds(3);
			errorstring = string.Empty;
			GUISettingss.disabled = false;
			allTests = false;
		} else {
			// During this pause any warning the test wrote to errorstring stays on screen.
			yield return new WaitForSeconds(3);
			GUISettingss.disabled = false;

			StartCoroutine(Login());
			// Set as soon as Login is started, not when it finishes.
			allTests = true;
		}
	}

	/// <summary>
	/// Abandons a connection attempt: it returns the user to the available state, clears the
	/// handshake and shows a timeout for three seconds.
	/// </summary>
	public IEnumerator BackToList(){
		GUISettingss.onlinemode			= false;
		connectedtoserver				= false;
		serverready						= false;
		status							= "available#";
		opponent 						= string.Empty;
		msgstring 						= string.Empty;
		hidesome						= false;
		invited							= string.Empty;
		invitedby						= string.Empty;
		errorstring						= LanguageManager.GetText("ConnectionTimeOut");
		yield return new WaitForSeconds(3);
		errorstring						= string.Empty;
	}

	/// <summary>
	/// Unity callback after InitializeServer succeeds. The host branch of Gotoplay waits for this
	/// flag.
	/// </summary>
	public void OnServerInitialized(NetworkPlayer player) {
		serverinitialized = true;
	}

		

	/// <summary>
	/// turn 1 is the host (the inviter whose invitation was accepted), and any other value is the
	/// joiner. Both sides reset scores and ball state and set status to "playing#", so Invite on
	/// other clients refuses them. Each wait gives up after 20 seconds via BackToList. The host
	/// resets initTime between its two waits, but the joiner's two waits share one 20-second
	/// budget.
	/// </summary>
	public IEnumerator Gotoplay(int turn){
		float	initTime = Time.time;

		GUISettingss.onlinemode	= true;
		GUISettingss.myturn		= turn;
		status 					= "playing#";
		
		GUINavegation.currentplayer	= 1;
		GUINavegation.score1		= 0;
		GUINavegation.score2		= 0;
		GUINavegation.rounds1		= 0;
		GUINavegation.rounds2		= 0;
		GUINavegation.turns1		= 0;
		GUINavegation.turns2		= 0;
		
		Ball_Spin_Straight.selectedball		= 0;
		Ball_Spin_Straight.selectedin		= false;
		Ball_Spin_Straight.pocketedpocket	= 0;

		Ball_Spin_Snooker.goodshot			= false;
		Ball_Spin_Snooker.firsthit			= 0;

		GUINavegation.gamestate		= "RESTART";

		if(turn == 1){
			//	Organizer
			server 					= true;
			GUISettingss.player1	= username;
			GUISettingss.player2	= opponent;

			// Opens a server with room for four connections on serverPort, using NAT as the tests
			// decided.
			Network.InitializeServer(4, serverPort, useNAT);

			while (!serverinitialized){
				yield return null;
				if(Time.time - initTime > 20) {
					StartCoroutine(BackToList());
					yield break;
				}
			}
			// The GUID goes first because the joiner's Beam takes words[0] as serverGUID. For
			// example "abc Server ready from pl1 to pl2" gives "abc".
			StartCoroutine(SendMsg(Network.player.guid+" Server ready from "+username+" to "+invited));

			initTime = Time.time;
			while (!connectedtoserver){
				yield return null;
				if(Time.time - initTime > 20) {
					StartCoroutine(BackToList());
					yield break;
				}
			}
		} else {
			//	Sender
			server 					= false;
			GUISettingss.player2	= username;
			GUISettingss.player1	= opponent;
			while (!serverready){
				yield return null;
				if(Time.time - initTime > 20) {
					StartCoroutine(BackToList());
					yield break;
				}
			}

			string[] hostip = null;
			// The same public IP means both machines are behind one router, so the joiner tries
			// the local address first and then the public one, without NAT.
			if(senderpubip == myPubIP){
				//	Same LAN
				useNAT 		= false;
				hostip 		= new string[]{senderlocip,senderpubip};
				Debug.Log("Local network direct conection");
				Network.Connect(hostip, serverPort);
			} else {
				useNAT 	= sendernat;

				// sendernat came from the last character of the invitation ("N"). Punchthrough
				// connects by GUID instead of by address.
				if(sendernat){
					Debug.Log("NAT Punchthrough connection");
					Network.Connect(serverGUID);
				} else {
					hostip = new string[]{senderpubip};
					Debug.Log("Remote direct conection");
					Network.Connect(hostip, serverPort);
				}
			}

			while (!connectedtoserver){
				yield return null;
				if(Time.time - initTime > 20) {
					StartCoroutine(BackToList());
					yield break;
				}
			}

			// The joiner starts the level for everyone with the game index from the invitation,
			// then aligns its own selectionGame with it.
			GetComponent<NetworkView>().RPC("LoadLevel", RPCMode.AllBuffered, GUISettingss.GameScene[tempgame], 1);
            GUISettingss.selectionGame = tempgame;
            // Indices 2 and 3 are the games whose invitations carry a target count, so both
            // counters take that value.
            if (tempgame == 2 || tempgame == 3) {
                GUISettingss.targetcount = tempcount;
                GUISettingss.caromcount = tempcount;
            }
		}
	}

	
	/// <summary>
	/// Unlocked builds first check the credentials against the forum login. Both builds then poll
	/// the room under a probe name to see whether the name is already present: the unlocked build
	/// refuses a taken name, and the trial build keeps drawing new random names until one is free.
	/// Finally the user joins the room, and the user id is parsed from the reply.
	/// </summary>
	public IEnumerator Login(){
		WWW www 				= null;
		WWW www2				= null;
		serverGUID				= string.Empty;
		connectedtoserver		= false;
		serverready				= false;
		serverinitialized		= false;
		status 					= "available#";

		GUISettingss.disabled 	= true;

		if (GUIAbout.unlocked){

			WWWForm loginform = new WWWForm();
			loginform.AddField("req_username",	username);
			loginform.AddField("req_password",	password);
			www	= new WWW ("https://www.billiards-lobby.example/forum/GameLogin.php", loginform);
			errorstring = LanguageManager.GetText("Connecting");
			yield return www;
			
			if(!string.IsNullOrEmpty(www.error)){
				errorstring		= LanguageManager.GetText("Error")+": "+www.error;
				GUISettingss.disabled 	= false;
				loggedin		= false;
				StartCoroutine(FadeMessage());
				yield break;
			} else if (www.text.IndexOf("NOT AUTHORIZED")>-1){
				errorstring		= LanguageManager.GetText("PleaseFill");
				GUISettingss.disabled 	= false;
				loggedin		= false;
				StartCoroutine(FadeMessage());
				yield break;
			}

			WWWForm form = new WWWForm();
			form.AddField("ajx_user",	1);
			form.AddField("ajx_name",	"checking#quabeTix");
			form.AddField("ajx_last",	0);
			form.AddField("ajx_zone",	0);
			form.AddField("rnd",		36843315);
			
			www	= new WWW (servername+"aroom.php", form);
			yield return www;
			
			connected = false;
			if(!string.IsNullOrEmpty(www.error)){
				errorstring		= LanguageManager.GetText("Error")+": "+www.error;
				loggedin		= false;
				StartCoroutine(FadeMessage());
				yield break;
			}
			
			string tmpmsg = www.text;
			// The reply is lastID^messages^users. Two skips keep only the users part, and the
			// appended "|" terminates the last entry. For example
			// "9^m^available#pl1*a|playing#pl2*b" yields "available#pl1" and "playing#pl2".
			tmpmsg = tmpmsg.Substring(tmpmsg.IndexOf("^")+1);
			tmpmsg = tmpmsg.Substring(tmpmsg.IndexOf("^")+1)+"|";
			
			List<string> lines = new List<string>();
			// Each pass keeps the text before "*" and drops everything through the next "|". The
			// loop ends when only the one-character sentinel is left.
			while (tmpmsg.Length>1) {
				lines.Add(tmpmsg.Substring(0, tmpmsg.IndexOf("*")));
				tmpmsg = tmpmsg.Substring(tmpmsg.IndexOf("|") + 1);
			}
			
			if (lines.Count > 0) {
				for(int i=0; i < lines.Count; i++) {
					string s = lines[i];
					// This is a substring test, so a name contained inside a longer room entry
					// also counts as present.
					if (s.IndexOf(username)>-1)
						connected = true;
				}
			}

			www2 = new WWW (servername+"logout.php?name=00001");
			yield return www2;

		} else {
			connected = true;

			while (connected){
				// Random.Range with integers excludes the upper bound, giving names "Trial100"
				// through "Trial999".
				username = "Trial"+Random.Range(100,1000);

				WWWForm form = new WWWForm();
				form.AddField("ajx_user",	1);
				form.AddField("ajx_name",	"checking#quabeTix");
				form.AddField("ajx_last",	0);
				form.AddField("ajx_zone",	0);
				form.AddField("rnd",		36843315);
				
				www	= new WWW (servername+"aroom.php", form);
				yield return www;
				
				// Cleared before parsing, so the loop repeats only when the new name is found in
				// the list.
				connected = false;
				if(!string.IsNullOrEmpty(www.error)){
					errorstring		= "Error: "+www.error;
					GUISettingss.disabled 	= false;
					loggedin		= false;
					StartCoroutine(FadeMessage());
					yield break;
				}
				
				string tmpmsg = www.text;
				tmpmsg = tmpmsg.Substring(tmpmsg.IndexOf("^")+1);
				tmpmsg = tmpmsg.Substring(tmpmsg.IndexOf("^")+1)+"|";
				
				List<string> lines = new List<string>();
				while (tmpmsg.Length>1) {
					lines.Add(tmpmsg.Substring(0, tmpmsg.IndexOf("*")));
					tmpmsg = tmpmsg.Substring(tmpmsg.IndexOf("|") + 1);
				}
				
				if (lines.Count > 0) {
					for(int i=0; i < lines.Count; i++) {
						string s = lines[i];
						if (s.IndexOf(username)>-1)
							connected = true;
					}
				}

				www2 = new WWW (servername+"logout.php?name=00001");
				yield return www2;
			}
	    }

		if(connected){
			// The name is already present in the room: login is refused and the GUI is unlocked.
			// The platform branch assigns the same text.
			errorstring = LanguageManager.GetText("PleaseDownload");
			if (Application.platform == RuntimePlatform.OSXDashboardPlayer)
				errorstring = LanguageManager.GetText("PleaseDownload");
			GUISettingss.disabled = false;
			loggedin	= false;
			StartCoroutine(FadeMessage());


			yield break;
		} else {
			// Joins the chat as status plus the URL-escaped name, for example "available#"
			// followed by the name.
			www = new WWW (servername+"blab.php?blab_name="+status+WWW.EscapeURL(username));
			yield return www;
			if(!string.IsNullOrEmpty(www.error)){
				errorstring		= LanguageManager.GetText("Error")+": "+www.error;
				GUISettingss.disabled 	= false;
				loggedin		= false;
				StartCoroutine(FadeMessage());
			} else {
				string[] tmpline = www.text.Split("\n"[0]);
				// A successful join reply has more than eight lines, and the eighth holds
				// "ajx_user=parseInt('...');". Stripping the wrapper leaves the id, for example
				// "57". A shorter reply is treated as the user already being connected.
				if (tmpline.Length>8){
                    userid = tmpline[7];
                    userid = userid.Replace("ajx_user=parseInt('", string.Empty);
                    userid = userid.Replace("');", string.Empty);
                    loggedin = true;
                    errorstring = string.Empty;
                    StartCoroutine(Beacon());
                } else { 
					errorstring = LanguageManager.GetText("UserConnected");
					GUISettingss.disabled = false;
					loggedin		= false;
					StartCoroutine(FadeMessage());
				}		
			}
		}
	}
	
	/// <summary>
	/// Each round waits for Beam to finish, then two seconds. The loop stops once loggedin is false
	/// or the "Settings" scene is no longer loaded.
	/// </summary>
	public IEnumerator Beacon(){
		while (loggedin && Application.loadedLevelName == "Settings"){
			yield return StartCoroutine(Beam());
			yield return new WaitForSeconds(2);
		}
	}
	
	


	/// <summary>
	/// Each poll re-sends the current status and name, so the room keeps this user listed with an
	/// up-to-date availability. It then rebuilds the friend lists and acts on every new message.
	/// </summary>
	public IEnumerator Beam(){
		
		WWWForm form = new WWWForm();
		form.AddField("ajx_user", userid);
		form.AddField("ajx_name", status+username);
		form.AddField("ajx_last", lastID);
		form.AddField("ajx_zone", 0);
		form.AddField("rnd", 36843314);

		WWW www = new WWW (servername+"aroom.php", form);
		yield return www;

		if(!string.IsNullOrEmpty(www.error)){
			errorstring		= "Error: "+www.error;
			GUISettingss.disabled 	= false;
			loggedin		= false;
			StartCoroutine(FadeMessage());
			yield break;
		}

		string tmpmsg = www.text;

		// Reply layout: lastID ^ messages ^ users. Each section is cut at the next "^", and "|" is
		// appended to the last two as end markers.
		lastID = tmpmsg.Substring(0, tmpmsg.IndexOf("^"));
		tmpmsg = tmpmsg.Substring(tmpmsg.IndexOf("^")+1);
		string messages = tmpmsg.Substring(0, tmpmsg.IndexOf("^"))+"|";
		tmpmsg = tmpmsg.Substring(tmpmsg.IndexOf("^")+1)+"|";


		List<string> users = new List<string>();
		while (tmpmsg.Length>1) {
				// Entries containing "quabetix" in any case are left out, such as the probe name
				// Login uses.
				if (tmpmsg.Substring(0, tmpmsg.IndexOf("*")).ToLower().IndexOf("quabetix")<0)
					users.Add(tmpmsg.Substring(0, tmpmsg.IndexOf("*")));
				tmpmsg = tmpmsg.Substring(tmpmsg.IndexOf("|") + 1);
		}

		bool isusercontacted = false;
		if (users.Count > 0) {
            // The arrays are replaced only when at least one user came back, so an empty list
            // leaves the previous arrays in place.
            friendslist = new string[users.Count];
            statuslist = new string[users.Count];
			for(int i=0; i < users.Count; i++) {
				string tmpuser = users[i];
				// The status is the text before the first "#" and the name is the rest. This
				// user's own row shows "me", which Invite does not treat as "playing".
				statuslist[i] = tmpuser.Substring(0,tmpuser.IndexOf("#"));
				friendslist[i] = tmpuser.Substring(tmpuser.IndexOf("#")+1);
				if (friendslist[i] == username)
					statuslist[i] = "me";
				if (invited != string.Empty && invited == friendslist[i])
					isusercontacted = true;
			}
		}

		// Only counts while an invitation is pending. Once invited is cleared, the next poll takes
		// the else branch and resets the counter.
		if (invited != string.Empty && !isusercontacted){
			disconncounter++;
			if (disconncounter > 3){
				errorstring = invited+" "+LanguageManager.GetText("IsNotOnline");
				invited = string.Empty;
				StartCoroutine(FadeMessage());
			}
		} else disconncounter = 0;

		// Each message is "id*...#sender*text|". For example "41*x#pl2*003 0 5 invitation to pl1
		// ...|" gives messageId "41", sender "pl2" and the text after the second "*". Message text
		// cannot contain "|".
		while (messages.Length>1) {
			string messageId	= messages.Substring(0, messages.IndexOf("*"));
			messages			= messages.Substring(messages.IndexOf("*")+1);
			string sender	= messages.Substring(messages.IndexOf("#")+1, messages.IndexOf("*")-messages.IndexOf("#")-1);
			messages			= messages.Substring(messages.IndexOf("*")+1);
			string line 		= messages.Substring(0, messages.IndexOf("|"));
			messages			= messages.Substring(messages.IndexOf("|")+1);
			
			// For an invitation, words[0] is the protocol, words[1] the game index and words[2]
			// the target count.
			string[] words = line.Split(" "[0]);

			// The checks below are independent ifs, not else-ifs, so one line can trigger several
			// of them.
			if(invited == sender && line.IndexOf(protocol+" Invitation denied from "+invited+" to "+username)>-1){
				errorstring = invited+" "+LanguageManager.GetText("DidNotAccept");
				invited = string.Empty;
				StartCoroutine(FadeMessage());
			}
			if(invitedby == sender && line.IndexOf(protocol+" Invitation cancelled from "+invitedby+" to "+username)>-1){
				errorstring = LanguageManager.GetText("InvitationCancelled")+" "+invitedby;
				invitedby = string.Empty;
				StartCoroutine(FadeMessage());
			}

			//INVITATION ACCEPTED
			if(invited == sender && line.IndexOf(protocol+" Invitation accepted from "+invited+" to "+username)>-1){
				opponent = invited;
				msgstring = LanguageManager.GetText("ConnectingPleaseWait");
				hidesome = true;
				StartCoroutine(Gotoplay(1));
			}
			//SIMULTANEOUS INVITATIONS
			if(invited == sender && line.StartsWith(protocol) && words[1]==GUISettingss.selectionGame.ToString()  && line.IndexOf("invitation to "+username)>-1){
				errorstring = LanguageManager.GetText("SimultaneousInvitations");
				invitedby = string.Empty;
				StartCoroutine(FadeMessage());
			}
			//INVITATION RECIEVED
			if(invited == string.Empty && invitedby == string.Empty && line.StartsWith(protocol) && line.IndexOf("invitation to "+username)>-1){
				invitedby = sender;
				// response
				int 	pubstart = line.IndexOf(" withpublicip ",8)+14;
				int 	locstart = line.IndexOf(" andlocalip ",8);
				int 	natstart = line.Length-12;
				
				senderpubip 	= line.Substring(pubstart, locstart-pubstart);
				senderlocip 	= line.Substring(locstart+12, natstart-(locstart+12));
				string tmpnat	= line.Substring(line.Length-1, 1);
				if (tmpnat == "N")
					sendernat = true;
				else 
					sendernat = false;
				
				tempgame 	= int.Parse(words[1]);
				tempcount 	= int.Parse(words[2]);

				msgstring = LanguageManager.GetText("InvitedToPlay")+" "+GUISettingss.Game[tempgame]+" "+LanguageManager.GetText("by")+" "+sender+LanguageManager.GetText("DoYouWantAccept");
				if (tempgame == 2 || tempgame == 3)
					msgstring = LanguageManager.GetText("InvitedToPlay")+" "+GUISettingss.Game[tempgame]+LanguageManager.GetText("WithATarget")+" "+tempcount+" "+LanguageManager.GetText("by")+" "+sender+LanguageManager.GetText("DoYouWantAccept");
			}
			// The invited player has invited this user to a different game, so that invitation is
			// declined automatically and this user's own is dropped.
			if(invited == sender && line.StartsWith(protocol) && words[1]!=GUISettingss.selectionGame.ToString()  && line.IndexOf("invitation to "+username)>-1){
				errorstring = invited+" sent you an invitation to play a different game. Please try again.";
				StartCoroutine(SendMsg(protocol+" Invitation denied from "+username+" to "+sender));
				invited = string.Empty;
				StartCoroutine(FadeMessage());
			}




			//LATE RESPONSES CUT INVITATION
			if((invited != sender && invited != string.Empty) || (invitedby != sender && invitedby != string.Empty)){
				if(line.StartsWith(protocol) && line.IndexOf("invitation to "+username)>-1)
					StartCoroutine(SendMsg(protocol+" Invitation denied from "+username+" to "+sender));
			}
			//VERSION ERRORS
			if(!line.StartsWith(protocol) && line.IndexOf("invitation to "+username)>-1){
				StartCoroutine(SendMsg(protocol+" Different protocols from "+username+" to "+sender));
				if (invited == string.Empty && invitedby == string.Empty){
					errorstring = sender+" "+LanguageManager.GetText("SentInvitationDiffVersion");
					StartCoroutine(FadeMessage());
				}
			}
			if(invited == sender && line.IndexOf(protocol+" Different protocols from "+invited+" to "+username)>-1){
				errorstring = LanguageManager.GetText("VersionIncompatible");
				invited = string.Empty;
				StartCoroutine(FadeMessage());
			}
			//QUABETIX MESSAGES
			if(sender == "quabeTix controller" && line.IndexOf("Unallowed game version "+username)>-1){
				errorstring = LanguageManager.GetText("Disconnected401");
				invited = string.Empty;
				invitedby = string.Empty;
				StartCoroutine(FadeMessage());
				StartCoroutine(Logout());
			}

			//SERVER READY
			if(invitedby == sender && line.IndexOf("Server ready from "+invitedby+" to "+username)>-1){
				serverGUID = words[0];
				Debug.Log(LanguageManager.GetText("ServerReady")+" "+serverGUID);
				serverready = true;
			}
		}
	}

	/// <summary>
	/// selectfriend must index both lists. Choosing oneself or a "playing" user shows the same
	/// refusal. Otherwise the invitation is posted and invited records the target until Beam sees a
	/// reply.
	/// </summary>
	public void Invite(){
		errorstring = string.Empty;
		if (friendslist[selectfriend] == username || statuslist[selectfriend] == "playing"){
			if (friendslist[selectfriend] == username)
				errorstring = LanguageManager.GetText("InviteAnother");
			if (statuslist[selectfriend] == "playing")
				errorstring = LanguageManager.GetText("InviteAnother");
			StartCoroutine(FadeMessage());
		} else {
			string natstatus = "D";
			if (useNAT)
				natstatus = "N";
			// Format: "<protocol> <game> <count> invitation to <name> withpublicip <pub>
			// andlocalip <loc> natstatus <N|D>". The receiving Beam parses it by those markers and
			// by the final character.
			StartCoroutine(SendMsg(protocol+" "+GUISettingss.selectionGame+" "+GUISettingss.targetcount+" invitation to "+friendslist[selectfriend]+" withpublicip "+myPubIP+" andlocalip "+myLocIP+" natstatus "+natstatus));
			invited = friendslist[selectfriend];
			msgstring = LanguageManager.GetText("WaitingForResponse")+" "+invited+".";
		}
	}

	/// <summary>
	/// Posts one line to the room with the same identity fields as Beam. The reply is not parsed,
	/// so lastID and the lists stay unchanged, and only a request error is reported.
	/// </summary>
	public IEnumerator SendMsg(string msg){
		
		WWWForm form = new WWWForm();
		form.AddField("ajx_user",	userid);
		form.AddField("ajx_name",	status+username);
		form.AddField("ajx_last",	lastID);
		form.AddField("ajx_zone",	0);
		form.AddField("rnd",		36843314);
		form.AddField("ajx_line",	msg);
		form.AddField("ajx_lbiu",	"000");
		form.AddField("ajx_lclr",	0);
		
		WWW hs_send = new WWW (servername+"aroom.php", form);
		yield return hs_send;
		
		if(!string.IsNullOrEmpty(hs_send.error)){
			errorstring = "Error: "+hs_send.error;
			StartCoroutine(FadeMessage());
		}
		
	}

	/// <summary>
	/// Leaves the room under the user id from Login, then unlocks the GUI and clears loggedin even
	/// if the request failed, which stops Beacon on its next check.
	/// </summary>
	public IEnumerator Logout(){
		WWW hs_out = new WWW (servername+"logout.php?name="+userid);
		yield return hs_out;
		
		if(!string.IsNullOrEmpty(hs_out.error))
			print(LanguageManager.GetText("Error")+": "+hs_out.error);
		
		GUISettingss.disabled = false;
		loggedin = false;
	}

	/// <summary>
	/// Clears whatever errorstring holds four seconds after the call.
	/// </summary>
	public IEnumerator FadeMessage(){
		yield return new WaitForSeconds(4);
		errorstring = string.Empty;
	}

	/// <summary>
	/// Starts with a guess from whether the machine has a public address, then forces a fresh
	/// connection test and polls it each frame until the result is determined. The limited
	/// punchthrough results only warn and turn on proxy use, while Error is fatal.
	/// PublicIPPortBlocked hands off to PublicIPTest, and hastoreturn keeps doneTesting false until
	/// that test finishes.
	/// </summary>
	public IEnumerator MyNetworkTest() {

		usePRX = false;

		if (Network.HavePublicAddress()) {
			useNAT = false;
			Debug.Log("This machine has a public IP address");
		} else {
			Debug.Log("This machine has a private IP address");
			useNAT = true;
		}

		ConnectionTesterStatus natCapable = Network.TestConnection(true);

		while (natCapable == ConnectionTesterStatus.Undetermined) {
			natCapable = Network.TestConnection();
			yield return null;
		}
		
		bool hastoreturn			= false;	

		switch (natCapable) {

		//IP only but no internet connectivity?
		case ConnectionTesterStatus.Error:
			connectionError = LanguageManager.GetText("ProblemNAT");
			break;
			
		//PROBLEM ERROR message internet failure
		case ConnectionTesterStatus.LimitedNATPunchthroughPortRestricted:
			errorstring 			= LanguageManager.GetText("InvitationsNotWork");
			usePRX					= true;
			GUISettingss.activateProxyUse = true;
			useNAT 					= true;
			break;
		case ConnectionTesterStatus.LimitedNATPunchthroughSymmetric:
			errorstring 			= LanguageManager.GetText("EnablePort");
			usePRX					= true;
			GUISettingss.activateProxyUse = true;
			useNAT 					= true;
			break;
		
		//CLEAR use NAT
		case ConnectionTesterStatus.NATpunchthroughFullCone:
			useNAT = true;
			break;
		case ConnectionTesterStatus.NATpunchthroughAddressRestrictedCone:
			useNAT = true;
			break;

		//IDEAL use DIRECT
		case ConnectionTesterStatus.PublicIPIsConnectable:
			useNAT = false;
			break;
			
		//WARNING MAY NOT WORK no nat test from other ends
		case ConnectionTesterStatus.PublicIPPortBlocked:
			useNAT = false;
			StartCoroutine(PublicIPTest());
			hastoreturn = true;
			break;

		//RARE test failed but should work use DIRECT
		case ConnectionTesterStatus.PublicIPNoServerStarted:
			useNAT = false;
			break;
	    }

		Debug.Log("Conneciton test result: " + natCapable);

		if (hastoreturn)
			yield break;

		doneTesting = true;
	}

	
	/// <summary>
	/// Rechecks a blocked public IP with the NAT test. Unlike the first test, a blocked port here
	/// is fatal, and the message names serverPort. It always sets doneTesting at the end.
	/// </summary>
	public IEnumerator PublicIPTest() {
		Debug.Log("Testing if firewall can be circumnvented.");

		ConnectionTesterStatus natCapableB = Network.TestConnectionNAT();

		while (natCapableB == ConnectionTesterStatus.Undetermined) {
			natCapableB = Network.TestConnectionNAT();
			yield return null;
		}
		
		switch (natCapableB) {

		//IP only but no internet connectivity?
		case ConnectionTesterStatus.Error:
			connectionError = LanguageManager.GetText("ProblemNAT");
			break;

		//PROBLEM ERROR message internet failure
		case ConnectionTesterStatus.LimitedNATPunchthroughPortRestricted:
			errorstring 			= LanguageManager.GetText("InvitationsNotWork");
			useNAT 					= true;
			usePRX					= true;
			GUISettingss.activateProxyUse		= true;
			break;
		case ConnectionTesterStatus.LimitedNATPunchthroughSymmetric:
			errorstring 			= LanguageManager.GetText("InvitationsNotWork");
			useNAT 					= true;
			usePRX					= true;
			GUISettingss.activateProxyUse		= true;
			break;
		
		//CLEAR use NAT
		case ConnectionTesterStatus.NATpunchthroughFullCone:
			useNAT = true;
			break;
		case ConnectionTesterStatus.NATpunchthroughAddressRestrictedCone:
			useNAT = true;
			break;

		//IDEAL use DIRECT
		case ConnectionTesterStatus.PublicIPIsConnectable:
			useNAT = false;
			break;
			
		//WARNING MAY NOT WORK no nat test from other ends
		case ConnectionTesterStatus.PublicIPPortBlocked:
			connectionError = LanguageManager.GetText("NonConnectableIP")+" "+serverPort+" "+LanguageManager.GetText("OnRouterFirewall");
			useNAT = false;
			break;

		//RARE test failed but should work use DIRECT
		case ConnectionTesterStatus.PublicIPNoServerStarted:
			useNAT = false;
			break;
	    }
		
		Debug.Log("Conneciton test result: " + natCapableB);
		doneTesting = true;
	}

	/// <summary>
	/// Master server connection failures are only logged.
	/// </summary>
	public void OnFailedToConnectToMasterServer (NetworkConnectionError info) {
		Debug.Log(info);
	}

	/// <summary>
	/// Peer connection failures are only logged. Gotoplay's 20-second timeout then returns to the
	/// list.
	/// </summary>
	public void OnFailedToConnect (NetworkConnectionError info) {
		Debug.Log(info);
	}
}
