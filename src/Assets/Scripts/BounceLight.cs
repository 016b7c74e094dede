using System;
using UnityEngine;

[System.Serializable]
public class BounceLight : MonoBehaviour {
 	private float vel = 0.5f;
	private float ran = 40f;
	public GameObject smoke;
	private Vector3 initrot;
	private float deltax;
	private float deltay;
	private float deltaz;
	
public void Start () {
	initrot=transform.localEulerAngles; 
	if (!GUISettingss.effects)
		smoke.SetActive(false);
}
public void Update () {
	if (GUISettingss.effects) {
		transform.localEulerAngles=initrot; 
		deltax=ran*Mathf.Sin(Time.time*vel);
		deltay=0.5f*ran*Mathf.Cos(Time.time*vel);
		deltaz=0;
		transform.Rotate(deltax, deltay, deltaz);
	    
	}
    
		
	
}
}
