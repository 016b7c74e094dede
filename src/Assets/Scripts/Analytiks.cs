using UnityEngine;
using System;
using System.Collections;
using System.IO;
[System.Serializable]
public class Analytiks : MonoBehaviour {
 [System.NonSerialized]
 public static int totalsessions = 0;
 [System.NonSerialized]
 public static int runs = 0;
 [System.NonSerialized]
 public static int session= 1;
 [System.NonSerialized]
 public static string logDate;
 [System.NonSerialized]
 public static string timeZone;
 [System.NonSerialized]
 public static string gameName="Billiards";
 [System.NonSerialized]
 public static bool uploadOk=false;
 [System.NonSerialized]
 public static string logspath;
 [System.NonSerialized]
 public static string separator;
public void Start () {
	separator="/";
	if (Application.platform==RuntimePlatform.OSXEditor) { 
	    logspath = Environment.GetFolderPath(Environment.SpecialFolder.Personal)+"/Library/Application Support/Example Studio/"+gameName+"/Logs";     
     	if (!Directory.Exists(logspath)) 
			Directory.CreateDirectory(logspath);
	}
	if (Application.platform==RuntimePlatform.OSXPlayer) { 
	    logspath = Environment.GetFolderPath(Environment.SpecialFolder.Personal)+"/Library/Application Support/Example Studio/"+gameName+"/Logs";     
     	if (!Directory.Exists(logspath)) 
			Directory.CreateDirectory(logspath);
	}
	if (Application.platform==RuntimePlatform.IPhonePlayer) {
	  logspath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal),"Library/Caches")+"/"+gameName+"/Logs";     
     if (!Directory.Exists(logspath)) 
			Directory.CreateDirectory(logspath);    	
	}
	if (Application.platform==RuntimePlatform.Android) {
		logspath = Application.persistentDataPath+"/Logs";     
     	if (!Directory.Exists(logspath)) 
			Directory.CreateDirectory(logspath);
      	
	}
	if (Application.platform==RuntimePlatform.WindowsPlayer) { 
		var winpath=Application.dataPath;
		winpath=winpath.Replace("/","\\");
	    logspath = winpath+"\\Logs";     
     	separator="\\";
     	Directory.CreateDirectory(logspath);
	}
     	if (Application.platform==RuntimePlatform.LinuxPlayer) { 
	    logspath = Environment.GetFolderPath(Environment.SpecialFolder.Personal)+"/Library/Application Support/Example Studio/"+gameName+"/Logs";     
     	if (!Directory.Exists(logspath)) 
			Directory.CreateDirectory(logspath);
	}

    StartCoroutine(LogEvent(Application.loadedLevelName,"Start Game"));     
	StartCoroutine(reportDevice());     
}

public static IEnumerator reportDevice() {
	var url = "https://analytics.example/analytik/index.php";
	var form = new WWWForm();
	form.AddField( "myform_clave", gameName );
    form.AddField( "myform_so", SystemInfo.operatingSystem );
    form.AddField( "myform_sw", Screen.width);
    form.AddField( "myform_sh", Screen.height);
    form.AddField( "myform_ram", SystemInfo.systemMemorySize );
    form.AddField( "myform_platform", Application.platform.ToString() );
    form.AddField( "myform_ua", SystemInfo.deviceUniqueIdentifier );
    form.AddField( "myform_session", session );
    var w = new WWW(url, form);
    yield return w;
    if (w.error != null) {
		print( "error: "+w.error);
	}
    
}

public static IEnumerator LogEvent(string scene, string @event) {
	var url = "https://analytics.example/analytik/index.php";
	var form = new WWWForm();
	form.AddField( "myform_clave", gameName );
    form.AddField( "myform_escena", scene );
    form.AddField( "myform_accion", @event );
    form.AddField( "myform_session", session );

    var w = new WWW(url, form);
    yield return w;
    if (w.error != null) {
		print( "error: "+w.error );
	}
    
}
}
