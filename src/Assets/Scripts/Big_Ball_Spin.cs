/*
 * Tilts this object toward the pointer as a spin selector: a press on it sets the static
 * ballRotable flag, each frame with one touch down turns the pointer's screen offset into x and y
 * angles, and release clears the flag, re-allows camera rotation and hides this object and
 * bigSpinDot.
 */
using UnityEngine;

public class Big_Ball_Spin : MonoBehaviour {

	public GameObject bigSpinDot;

	public static bool ballRotable = false;

	// Use this for initialization
	public virtual void  Start (){

		ballRotable = false;

	}

	// Update is called once per frame
	public virtual void  Update (){

		if (ballRotable == true && Input.touchCount == 1) {
		
			Vector3 Temp;
			float tempX, tempY;

			tempX = Input.mousePosition.x - (Screen.width * Camera.main.WorldToViewportPoint(transform.position).x); 
			tempY = Input.mousePosition.y - (Screen.height * Camera.main.WorldToViewportPoint(transform.position).y);
		
			// The offset is halved and capped at length 60, so (200, 0) pixels becomes (100, 0),
			// then (60, 0), which gives a y angle of -60.
			tempX = tempX * 0.5f;
			tempY = tempY * 0.5f;

			if (new Vector2 (tempX, tempY).magnitude > 60) {

				Vector2 tempV = new Vector2(tempX,tempY).normalized*60; 

				tempX = tempV.x;
				tempY = tempV.y;
			}

			Temp = transform.localEulerAngles;
			Temp.y = - tempX;

			transform.localEulerAngles = Temp;

			Temp = transform.localEulerAngles;
			Temp.x = tempY;

			transform.localEulerAngles = Temp;
		}
		
		if (Input.GetMouseButtonUp(0) && ballRotable == true) {

			ballRotable = false;

			if (CameraControl.cameraRotable == false)
				CameraControl.cameraRotable = true;

			bigSpinDot.active = false;

			gameObject.active = false;

		}
		
		if (Input.GetMouseButtonDown (0)) {
		
			float tempD = touchDistance(Input.mousePosition, transform.position);

			// Below mode 2 the press must land within 0.08 world units of the ball; in mode 2 any
			// press counts when myturn equals currentplayer.
			if (((tempD < 0.08f) && (GUISettingss.selectionMode < 2)) || ((GUISettingss.selectionMode == 2) && (GUISettingss.myturn == GUINavegation.currentplayer)))
				ballRotable = true;
				
		}
	}

	public virtual Vector3 touchPosition (Vector3 touchPos, Vector3 objectPos){
	
		Ray touchray= Camera.main.ScreenPointToRay(touchPos);
		
		Plane touchingplane= new Plane(Camera.main.gameObject.transform.position/Camera.main.gameObject.transform.position.magnitude,objectPos);
		
		float distanceToPlane=0;

		Vector3 touchingPoint = new Vector3();

		// If the ray misses the plane, the zero vector comes back, so touchDistance returns the
		// length of objectPos.
		if (touchingplane.Raycast (touchray, out distanceToPlane))

			touchingPoint = touchray.GetPoint(distanceToPlane);
		
		return touchingPoint;
	}

	public virtual float touchDistance (Vector3 touchPos, Vector3 objectPos){

		Vector3 touchingPoint = touchPosition (touchPos, objectPos);
		return (objectPos - touchingPoint).magnitude;
	}
}
