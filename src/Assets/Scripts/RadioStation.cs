/*
 * Plays random songs from a downloaded list as background music that survives level loads. Start
 * picks a per-platform cache folder and launches PlaySongs, which waits out the splash, runs
 * GetSongsInfo and decides whether to work offline. The string status coordinates the coroutines:
 * "" while pending, then "failed", "loaded", "downloading" or "playing". GetNewSong picks a line,
 * loads its file from the cache or the network and assigns the clip; PlaySongs plays it, waits its
 * duration and asks for the next. Cached song files are stored with every byte bitwise inverted.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class RadioStation : MonoBehaviour {
	string song;
	float tduration;
	string status = "";
	/// <summary>
	/// Holds whole list lines already played; compared by value in played.
	/// </summary>
	List<string> playedSongs = new List<string>();
	
	
	public void Awake(){
		DontDestroyOnLoad(transform.gameObject);
		
	}
	
	WWW www;
	string songfilename;
	string songspath;
	string separator;
	bool offline;
	
	
	[System.NonSerialized]
	public static string gameName="Billiards";
	
	// Use this for initialization
	public void Start () {
		// Mobile players use mp3 clips and read the base audio address from a separate list file.
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
			ext = ".mp3";
			audioURL = "http://www.audio-host.example/audio/bbilliardsurl.txt";
	  	}


		// osx editor
		if (Application.platform == RuntimePlatform.OSXEditor){
			songspath=System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "/Library/Application Support/Example Studio/"+gameName+"/Songs";
   			if(!System.IO.Directory.Exists(songspath)){
				System.IO.Directory.CreateDirectory(songspath);
			}
		}

		offline=false;
		// Windows switches this to a backslash; every cache path is built with it.
		separator="/";
		// osx releases
		if (Application.platform == RuntimePlatform.OSXPlayer){
   			songspath=System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "/Library/Application Support/Example Studio/"+gameName+"/Songs";
   			if(!System.IO.Directory.Exists(songspath)){
				System.IO.Directory.CreateDirectory(songspath);
			}
		}
		// ios releases
		if (Application.platform == RuntimePlatform.IPhonePlayer){
			
   			songspath=System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "Library/Caches")+"/"+gameName+"/Songs";
   			if(!System.IO.Directory.Exists(songspath)){
				System.IO.Directory.CreateDirectory(songspath);
			}
		}
		if (Application.platform == RuntimePlatform.Android){
			songspath=Application.persistentDataPath + "/Songs";
   			if(!System.IO.Directory.Exists(songspath)){
				System.IO.Directory.CreateDirectory(songspath);
			}
		}
		
		// windows releases
		if (Application.platform == RuntimePlatform.WindowsPlayer){
   			string str = Application.dataPath;
   			str = str.Replace("/", "\\");
   			songspath=str + "\\Songs";
   			separator="\\";
   			System.IO.Directory.CreateDirectory(songspath);
			System.IO.File.SetAttributes(songspath, System.IO.File.GetAttributes(songspath) | System.IO.FileAttributes.Hidden);
		}
		// linux releases
		if (Application.platform == RuntimePlatform.LinuxPlayer){
			songspath=System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "/Library/Application Support/Example Studio/"+gameName+"/Songs";
   			if(!System.IO.Directory.Exists(songspath)){
				System.IO.Directory.CreateDirectory(songspath);
			}
		}
		
		StartCoroutine(PlaySongs());
		

		
	}
	
	public IEnumerator PlaySongs(){


		while(Application.loadedLevelName=="Splash")
			yield return new WaitForSeconds (1*Time.timeScale);
		
		StartCoroutine(GetSongsInfo());
		
		var starttime = Time.time;
		// Waits up to 10 scaled seconds for GetSongsInfo to set status.
		while(status=="" && Time.time - starttime < 10*Time.timeScale){
		
			yield return null;
		}
		
		// A failure, a timeout, or any reachability other than a local area network (such as
		// mobile data) puts the player offline, where only cached songs are used.
		if(status=="failed"  || !(Time.time - starttime < 10*Time.timeScale))
			offline=true;

		if(offline || Application.internetReachability != NetworkReachability.ReachableViaLocalAreaNetwork)
			offline=true;
		else
			offline=false;
		
		StartCoroutine(GetNewSong());

		
		// GetNewSong clears status first, so this waits for that song's result.
		while(status==""){
			yield return null;
		}
		if(status=="failed"){
			yield break;
		}

		while(true){

			// "downloading" means a clip is ready but not yet started; setting "playing" stops it
			// being started again. With background volume at 0, status stays "downloading" and the
			// check repeats.
			if(song!="" && GetComponent<AudioSource>().clip.isReadyToPlay && status=="downloading"){
				yield return new WaitForSeconds (3*Time.timeScale);
				if (GUISettingss.volumeBG>0){
					GetComponent<AudioSource>().Play();
					status="playing";
					// The third field of the line gives the song length in seconds.
					yield return new WaitForSeconds (tduration*Time.timeScale);
					StartCoroutine(GetNewSong());
				}
			}
			
			yield return null;
			
		}
	}
	
	public void Update(){
		if(Application.loadedLevelName=="Settings")
			GetComponent<AudioSource>().volume=GUISettingss.volumeBG*0.5f;
	}

	string songs = "";	
	string theurl="";

	string ext=".ogg";
	string audioURL="http://www.audio-host.example/audio/billiardsurl.txt";
	string songsURL="http://www.audio-host.example/audio/billiardssongs.txt";
	
	public IEnumerator GetSongsInfo() {
		
		song="";
		songfilename="";
		tduration=0;
		
		WWW urlsongs=new WWW(audioURL);
	        yield return urlsongs;
	        
	     	if(!string.IsNullOrEmpty(urlsongs.error)){
			status="failed";
			yield break;
	       }

	        theurl = urlsongs.text;
		
	  	WWW getsongs=new WWW(songsURL);
	        yield return getsongs;
	        
	     	if(!string.IsNullOrEmpty(getsongs.error)){
			status="failed";
			yield break;
	       }
		
		songs=getsongs.text;
			
		// The list is kept as songs.txt so an offline session can read it.
		System.IO.File.WriteAllBytes(songspath + separator +"songs.txt", getsongs.bytes);
			
		if(songs!="")
			status="loaded";
		else 
			status="failed";
			
	}
	
	public IEnumerator GetNewSong() {
		
		

		 status="";

		if (offline){
			if(System.IO.File.Exists(songspath + separator +"songs.txt")){
				www = new WWW("file://"+songspath + separator +"songs.txt");
				yield return www;
				songs=www.text;
				// Fewer than three files in the cache folder counts as failure.
				if(System.IO.Directory.GetFiles(songspath).Length<3){
					status="failed";
					yield break;
				}
			}else{
				status="failed";
				yield break;
			}
		}

		// Each line holds comma fields; "My Song,x,180" gives file "MySong.ogg" (spaces removed)
		// and a duration of 180.
		string[] thesong = songs.Split("\n"[0]);
		

		string thenewsong=thesong[Random.Range(0,thesong.Length)];
		

		
		string[] theinfo = thenewsong.Split(","[0]);
		
		string songn=theinfo[0].Replace(" ", "");


		songfilename=songn+ext;
		

		// Redraws at random, one draw per frame, until a line is unplayed and choosable.
		while(played(thenewsong) || !choosable(theinfo)){
			thenewsong=thesong[Random.Range(0,thesong.Length)];


			theinfo = thenewsong.Split(","[0]);

			songn=theinfo[0].Replace(" ", "");

			songfilename=songn+ext;
			yield return null;
		}
		
		playedSongs.Add(thenewsong);
		
		// Once every line is played or unchoosable, the history is cleared so later calls can draw
		// again.
		if(System.Array.TrueForAll(thesong, s => played(s) || !choosable(s.Split(","[0]))))
			playedSongs.Clear();
		

		song=theinfo[0];
		
		
		
		if(theinfo.Length<3)
			yield break;

		if(!IsPlainFileName(songfilename))
			yield break;
		

		// Int32.Parse throws if the third field is not an integer.
		tduration=System.Int32.Parse(theinfo[2]);


		
		// A song missing from the cache is fetched from the base address read by GetSongsInfo,
		// then saved inverted by SaveSong.
		if(!System.IO.File.Exists(songspath + separator +songfilename)){
			www = new WWW(theurl+songfilename);
			yield return www;
			if(!string.IsNullOrEmpty(www.error)){
				status="failed";
				yield break;
			}
			StartCoroutine(SaveSong());
		}else{
			www = new WWW("file://"+songspath + separator +songfilename);
			yield return www;


			// Inverting the cached bytes again restores them (~~b == b); the restored copy is
			// written to a Temp file, loaded, then deleted.
			byte[] songbytes=www.bytes;
			for(int i=0;i<songbytes.Length;i++)
   				songbytes[i]=(byte)~songbytes[i];

   		
   			System.IO.File.WriteAllBytes(songspath + separator +"Temp"+ext,songbytes );
	
			www = new WWW("file://"+songspath + separator +"Temp"+ext);
			yield return www;
			System.IO.File.Delete(songspath + separator +"Temp"+ext);
		}

		



	// The extension picks the decoder; any other extension leaves the clip unassigned and status
	// unset.
	if (ext==".mp3")
	GetComponent<AudioSource>().clip = www.GetAudioClip(false, true, AudioType.MPEG);
	else if (ext==".ogg")
	GetComponent<AudioSource>().clip = www.GetAudioClip(false, true, AudioType.OGGVORBIS);
	else
	yield break;

	// Half the background volume, the same scale Update applies in the Settings level.
	GetComponent<AudioSource>().volume=GUISettingss.volumeBG*0.5f;

	status="downloading";
		
		
		
	}
	
	// A line of the list that can be played: a song with its fields, a plain file name, kept here when offline.
	private bool choosable(string[] info){
		// Offline, a line is only choosable when its file is already cached.
		string name=info[0].Replace(" ", "")+ext;
		return info.Length>=3 && IsPlainFileName(name) && !(offline && !System.IO.File.Exists(songspath + separator +name));
	}

	private bool IsPlainFileName(string name){
		// Rejects any name with a separator; the GetFileName check also catches other path forms.
		if(name.IndexOf('/')>=0 || name.IndexOf('\\')>=0)
			return false;
		return System.IO.Path.GetFileName(name)==name;
	}
	
	public bool played(object songline){
		bool ok=false;
		
		ok=false;

		for(int i=0;i<playedSongs.Count;i++){
			if(object.Equals(playedSongs[i], songline))
				ok=true;
		}
		return ok;
	}

	
	public IEnumerator SaveSong(){


	// GetNewSong starts this only after its request has finished, so this wait normally passes at
	// once.
	while(www.isDone==false)
		yield return new WaitForSeconds (0.5f*Time.timeScale);

	

		byte[] songbytes=www.bytes;
		for(int i=0;i<songbytes.Length;i++)
   			songbytes[i]=(byte)~songbytes[i];

	// The inverted bytes are written only when the download had no error.
	if (string.IsNullOrEmpty(www.error))
			
		System.IO.File.WriteAllBytes(songspath + separator +songfilename, songbytes);
	else
		Debug.Log("Error");

	}
	
}
