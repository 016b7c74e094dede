using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
[System.Serializable]
public class AudioPhrases : MonoBehaviour {
	public string[] myPhrases;
	public AudioClip[] myAudios;
	[System.NonSerialized]
	public static string toSpeak="";
	
private bool istalking;

    
    public void Awake () {
		DontDestroyOnLoad(this);
	}
     public void Update () {
		if (toSpeak!="") {
			StartCoroutine(Speak(toSpeak));
		}
	}

     public IEnumerator Speak(string s) {
		toSpeak="";
		while(GetComponent<AudioSource>().isPlaying || this.istalking)
			yield return new WaitForSeconds(0.4f);
		for (int i=0; i<myPhrases.Length; i++) {
			if (s==myPhrases[i]) {
				GetComponent<AudioSource>().volume=GUISettingss.volumeNT;
				GetComponent<AudioSource>().clip=myAudios[i];
				GetComponent<AudioSource>().Play();
				yield break;
			}
		}
		yield return null;
	}
	
 
 
}
