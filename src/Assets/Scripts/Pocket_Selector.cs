/*
 * Lets the player pick a pocket by clicking it and replays a pick made remotely. A click either
 * selects at once or, in selection mode 2, only on the player's own turn, and then also posts a
 * chat line naming the pocket. Selecting writes the pocket number into both game classes and
 * drives their hidepockets flag from "Hide" to "Kill" across a one-second blink.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Pocket_Selector : MonoBehaviour {

public int mynumber;

[System.NonSerialized]
public static int remoteselection;

public void Update(){
	
	// The static remoteselection is shared by every pocket; only the visible pocket whose number
	// matches runs the selection, and resetting it to 0 makes that happen once.
	if (GetComponent<Renderer>().enabled==true && remoteselection==mynumber){
		
		StartCoroutine(SelectMe());
		remoteselection=0;
	}
	
	
}

public void OnMouseUp(){
	if(GUISettingss.selectionMode==2 && GUISettingss.myturn==GUINavegation.currentplayer)
		StartCoroutine(SendMsg ("Pocket selection from "+GUIQuabetix.username+" to "+GUIQuabetix.opponent+" Number "+mynumber));
	
	// && binds tighter than ||, so modes 0 and 1 select on any click, while mode 2 selects only on
	// the player's turn.
	if(GUISettingss.selectionMode<=1 || GUISettingss.selectionMode==2 && GUISettingss.myturn==GUINavegation.currentplayer)
		StartCoroutine(SelectMe());
	
}
 
public IEnumerator SelectMe(){
		GetComponent<AudioSource>().volume=GUISettingss.volumeFX;
		GetComponent<AudioSource>().Play();
		Ball_Spin_Straight.selectedpocket=mynumber;
		Ball_Spin_8Ball.selectedpocket=mynumber;
		yield return new WaitForSeconds (0.2f);
		Ball_Spin_Straight.hidepockets="Hide";
		Ball_Spin_8Ball.hidepockets="Hide";
		yield return new WaitForSeconds (0.2f);
		GetComponent<Renderer>().enabled=true;
		yield return new WaitForSeconds (0.2f);
		GetComponent<Renderer>().enabled=false;
		yield return new WaitForSeconds (0.2f);
		GetComponent<Renderer>().enabled=true;
		yield return new WaitForSeconds (0.2f);
		Ball_Spin_Straight.hidepockets="Kill";
		Ball_Spin_8Ball.hidepockets="Kill";
	}
	
	// sends chat messages
	public IEnumerator SendMsg(string msg) {
	
	// The message is posted to aroom.php on the configured server; a failed request only appends a
	// localized error to the chat log and opens the chat.
	WWWForm form = new WWWForm();
	
	form.AddField("ajx_user", GUIQuabetix.userid);
	form.AddField("ajx_name", GUIQuabetix.status+GUIQuabetix.username);
	
	form.AddField("ajx_last", GUIQuabetix.lastID);
	form.AddField("ajx_zone", 0);
	form.AddField("rnd", "36843314");
	
	form.AddField("ajx_line", msg);
	form.AddField("ajx_lbiu", "000");
	form.AddField("ajx_lclr", 0);
	
	WWW hs_send=new WWW(GUIQuabetix.servername + "aroom.php", form);
	yield return hs_send;
	if(!string.IsNullOrEmpty(hs_send.error)){
		GUINavegation.chatLog+="\n"+LanguageManager.GetText("Message Error")+": "+hs_send.error;
		GUINavegation.showchat=true;
	}
	}
	
}
