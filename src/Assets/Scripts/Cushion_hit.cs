using System;
using UnityEngine;

[System.Serializable]
public class Cushion_hit : MonoBehaviour {
 
 [System.NonSerialized]
 public static float spinspeed;

 public void LateUpdate(){ 
	GetComponent<Collider>().material.staticFriction = spinspeed;
	GetComponent<Collider>().material.dynamicFriction = spinspeed;
 }

public void OnCollisionEnter(Collision collision){
		float magnitude = collision.relativeVelocity.magnitude;
	  if (collision.gameObject.name.IndexOf("Ball")>-1) {
		GetComponent<AudioSource>().volume=(GUISettingss.volumeFX)*(0.3f+magnitude/100);
		GetComponent<AudioSource>().Play();
	  }
 }

 
}
