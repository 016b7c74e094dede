/*
 * Catches a ball entering this pocket: snaps it to the pocket's position, stops it, plays the
 * pocket sound at the effects volume, and stores this pocket's number in the static of whichever
 * game level is loaded when the ball qualifies.
 */
using UnityEngine;

[System.Serializable]
public class Pocket_Detector : MonoBehaviour {

public int mynumber;

public void OnTriggerEnter(Collider other) {
	
					if(other.attachedRigidbody){
						other.transform.position=transform.position;
						other.GetComponent<Rigidbody>().velocity=new Vector3(0,0,0);
						
		GetComponent<AudioSource>().volume=GUISettingss.volumeFX;
		GetComponent<AudioSource>().Play();
					}
		
			if(other.name.Substring(5)=="8" && Application.loadedLevelName=="Game_8Ball"){
				Ball_Spin_8Ball.pocketedpocket=mynumber;
				
			}
			
			// The ball number is read from the name after its fifth character, so a name like
			// "Ball_12" gives 12; Int32.Parse throws if that remainder is not an integer.
			if(System.Int32.Parse(other.name.Substring(5))==Ball_Spin_Straight.selectedball && Application.loadedLevelName=="Game_Straight"){
				
				Ball_Spin_Straight.pocketedpocket=mynumber;
				
			}
			
	}
	
	public void OnTriggerStay (Collider other) {
		
					if(other.attachedRigidbody){
						int forceDown = -10;
Vector3 velocity = other.attachedRigidbody.velocity;
velocity.y=forceDown;
other.attachedRigidbody.velocity=velocity;
						
					}
		
	}
	
}
