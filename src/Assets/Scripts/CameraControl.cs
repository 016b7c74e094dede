/*
 * Orbits the camera around a focus point after other scripts update, driven by right-drag or left
 * alt with the mouse, one-finger drags, arrow keys, scroll wheel, pinch and the a/z keys. Yaw and
 * pitch live in static fields, with pitch clamped to 20–90 degrees, distance to 15–45 and camera
 * height kept at or above 6.14. A double tap or releasing c switches the focus between two points
 * and AnimateCam glides there, while isanimating suspends all input handling.
 */
using UnityEngine;
using System.Collections;

public class CameraControl : MonoBehaviour {

	public static float cameraX;
	public static float cameraY;
	public static bool cameraGrabbed = false;
	public static bool whitegrabbed = false;
	public static bool cameraRotable;
	public static bool cameraZoom = true;
	public static bool rightMouseButtonPressed = false;
	public static bool flagToLook = false;
	public Transform target1;
	public Transform target2;
	 public float deltadistance;
     public float prevdistance;
	private Vector3 target1pos;
	private Vector3 target2pos;
	private Vector3 mytarget;
	private float camdistance;
	private float prevx;
	private float prevy;
	private float prevd;
	private float zoomcorr;
	private Vector3 targetposition;
	private bool isanimating;

	// Use this for initialization
	public virtual void  Start (){


		Vector3 cameraperspective = transform.eulerAngles;
		cameraX = cameraperspective.y;
		cameraY = cameraperspective.x;

		// prevd matches camdistance while prevx and prevy start at 0, so the first zoom-enabled
		// frame normally sees a change and places the camera.
		camdistance = 27;
		prevd = camdistance;
		zoomcorr = 0;

		target1pos = target1.position;
		target1pos.y = target1pos.y-1;

		target2pos = target2.position;
		target2pos.y = target2pos.y-1;
		
		mytarget = target1pos;

		targetposition = transform.position;

		isanimating = false;
		cameraRotable = true;
		
	}
	
	// Update is called once per frame
	public virtual void  LateUpdate (){
		if (isanimating == false)
		{

			// With no touches the pinch baseline resets, so the next two-finger gesture first
			// records a distance before zooming.
			if (Input.touchCount == 0)
				prevdistance = 0;

			if (PlayIntroSound.isMobile == false)
			{
				if (Input.GetMouseButtonDown(1))
					rightMouseButtonPressed = true;
			     if (Input.GetMouseButtonUp(1))
					rightMouseButtonPressed = false;
			}

			 
			if (cameraRotable == true) {
				if (PlayIntroSound.isMobile == false)
				{
				if(rightMouseButtonPressed||Input.GetKey("left alt")){	
					cameraX -= Input.GetAxis ("Mouse X")*1;

					cameraY += Input.GetAxis ("Mouse Y")*1;
				cameraY = ClampAngle(cameraY, 20, 90);
				}
				}

				if (Input.touchCount == 1)
				{
					if (Input.GetTouch(0).phase == TouchPhase.Moved)
					{
						cameraZoom = false;
						Vector2 deltaPosition = Input.GetTouch(0).deltaPosition;						
						cameraX += deltaPosition.x * 0.4f;
						cameraY -= deltaPosition.y * 0.4f;
						
						cameraY = ClampAngle (cameraY, 20, 90);
					}
				}

				
				
				// Arrow keys turn one degree per frame, and only while none of keypad 8, 5, 2 or 4
				// is held.
				if(Input.GetKey(KeyCode.Keypad8)==false&&Input.GetKey(KeyCode.Keypad5)==false&&Input.GetKey(KeyCode.Keypad2)==false&&Input.GetKey(KeyCode.Keypad4)==false&&Input.GetKey("up")){
					cameraY += 1;
					cameraY = ClampAngle (cameraY, 20, 90);
				}
				if(Input.GetKey(KeyCode.Keypad8)==false&&Input.GetKey(KeyCode.Keypad5)==false&&Input.GetKey(KeyCode.Keypad2)==false&&Input.GetKey(KeyCode.Keypad4)==false&&Input.GetKey("down")){
					cameraY -= 1;
					cameraY = ClampAngle (cameraY, 20, 90);
				}
				if(Input.GetKey(KeyCode.Keypad8)==false&&Input.GetKey(KeyCode.Keypad5)==false&&Input.GetKey(KeyCode.Keypad2)==false&&Input.GetKey(KeyCode.Keypad4)==false&&Input.GetKey("left")){
					cameraX += 1;
				}
				if(Input.GetKey(KeyCode.Keypad8)==false&&Input.GetKey(KeyCode.Keypad5)==false&&Input.GetKey(KeyCode.Keypad2)==false&&Input.GetKey(KeyCode.Keypad4)==false&&Input.GetKey("right")){
					cameraX -= 1;
				}
				UpdateCam();
				cameraZoom = true;
			}

			if(Input.touchCount == 1)
			{
				if(Input.GetTouch(0).tapCount == 2 && Input.GetTouch(0).phase == TouchPhase.Began && !whitegrabbed){
					cameraRotable = true;
					cameraZoom = true;
					SwapTarget();
				}
				
			}

			if(Input.GetKeyUp("c") && !GUINavegation.showchat)
				SwapTarget();
			
			if(cameraZoom == true && !whitegrabbed){
				if(PlayIntroSound.isMobile == false)
				camdistance += -(Input.GetAxis("Mouse ScrollWheel")*Time.deltaTime*5)* Mathf.Abs(camdistance);
				
				if(Input.touchCount == 2)
				{
					if(Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(1).phase == TouchPhase.Moved)
					{
				   		 Vector2 tempPosition = Input.GetTouch(0).position;
			        	Vector2 tempPosition2 = Input.GetTouch(1).position;
						
						float touchDistance = (tempPosition - tempPosition2).magnitude;
						// Fingers spreading by 50 pixels since the last frame bring the camera 1
						// unit closer.
						if(prevdistance == 0){prevdistance = touchDistance;deltadistance = 0;}else{
							deltadistance = touchDistance - prevdistance;
			        		camdistance -= deltadistance*0.02f;
						}
						prevdistance = touchDistance;
						
					
					}
				}
				
				if(Input.GetKey("a")&& !GUINavegation.showchat)camdistance += 1;
				if(Input.GetKey("z")&& !GUINavegation.showchat)camdistance -= 1;
				
				// The camera only moves when distance or angles differ from the values saved last
				// frame; those are saved below only while cameraZoom is true and whitegrabbed is
				// false.
				if(camdistance != prevd || cameraX != prevx || cameraY != prevy){
				
				if(camdistance > 45.0f) camdistance = 45.0f;
				if(camdistance < 15.0f) camdistance = 15.0f;
				
				UpdateCam();
				Quaternion rotation = Quaternion.Euler (cameraY, cameraX, 0);
				Vector3 position = rotation*new Vector3 (0, 0, -camdistance)+mytarget;
				if(position.y < 6.14f)
					position.y = 6.14f;
			
				transform.rotation = rotation;
				transform.position = position;	
			
				}
			prevx = cameraX;
			prevy = cameraY;
			prevd = camdistance;
		}
	}
	// Runs every LateUpdate, even while animating, so a swap toward target2 uses its current
	// position.
	target2pos = target2.position;
	}

     /// <summary>
     /// Folds an angle back by one turn only when it lies beyond ±360, then clamps it: 400 becomes
     /// 40 and stays, while -370 becomes -10 and is clamped to 20.
     /// </summary>
     public static float ClampAngle (float angle, float min, float max) {
        if (angle < -360) angle += 360;
        if (angle > 360) angle -= 360;
        return Mathf.Clamp (angle, min, max);
     }

	 public virtual void  UpdateCam (){
		Quaternion rotation = Quaternion.Euler (cameraY, cameraX, 0);
		// Rotating (0, 0, -distance) by the view rotation puts the camera that far behind the
		// focus point along its view direction.
		Vector3 position = rotation*new Vector3 (0, 0, -camdistance)+mytarget;
		
		transform.rotation = rotation;
		transform.position = position;
		
		if(transform.position.y < 6.14f)
		{
			Vector3 temppos = transform.position; 
			temppos.y = 6.14f;
			transform.position = temppos;
		}
	}
	 public virtual void  SwapTarget (){
		// In the Game_3Balls scene target2 is looked up by name on each swap, picking Ball 0 when
		// currentplayer is 1 and Ball 1 otherwise.
		if(Application.loadedLevelName == "Game_3Balls"){

				if(GUINavegation.currentplayer == 1)
					target2 = GameObject.Find("Ball 0").transform;
				else
					target2 = GameObject.Find("Ball 1").transform;
				target2pos = target2.position;
			}
		// Toggles by comparing with target1pos, which works because AnimateCam restores mytarget
		// to the exact value chosen here.
		if (mytarget == target1pos)
			mytarget = target2pos;
		else
			mytarget = target1pos;

		StartCoroutine(AnimateCam());
	}
	
	 public virtual IEnumerator  AnimateCam (){
		isanimating = true;

		Quaternion myrotation = Quaternion.Euler (cameraY, cameraX, 0);
		Vector3 myposition = myrotation*new Vector3 (0, 0, -camdistance)+mytarget;
		
		transform.rotation = myrotation;
		targetposition = myposition;
		if(targetposition.y < 6.14f)
			targetposition.y = 6.14f;
		
		Vector3 temptarget = mytarget;
		
		// Each axis moves 4 × deltaTime of the remaining gap per frame, about 6.7% at 60 frames
		// per second, until within 0.1 units, then snaps to the end.
		while ((transform.position-targetposition).magnitude > 0.1f)
		{
			Vector3 temppos = transform.position;
			temppos.x = Mathf.Lerp(transform.position.x,targetposition.x,4*Time.deltaTime);
			transform.position = temppos;
			temppos = transform.position;
			temppos.y = Mathf.Lerp(transform.position.y,targetposition.y,4*Time.deltaTime);
			transform.position = temppos;
			temppos = transform.position;
			temppos.z = Mathf.Lerp(transform.position.z,targetposition.z,4*Time.deltaTime);
			transform.position = temppos;

			// mytarget follows the point in front of the moving camera during the glide and is
			// restored afterwards.
			mytarget = transform.position - myrotation*new Vector3 (0, 0, -camdistance);
			
			yield return null;
		}

		
		mytarget = temptarget;
		transform.position = targetposition;
		isanimating = false;
	}
}
