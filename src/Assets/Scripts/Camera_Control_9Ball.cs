/*
 * Same setup as Camera_Control_8Ball but for ten balls: Start applies the GUISettingss material
 * choices to Mesa, Taco, Tela and six Bandas, and Update writes each ball's viewport position,
 * plus the spin ball's, into Ball_Control_9Ball and Ball_Spin_9Ball.
 */
using UnityEngine;

public class Camera_Control_9Ball : MonoBehaviour {

	public Transform SpinBall;
	public Transform Ball0;
	public Transform Ball1;
	public Transform Ball2;
	public Transform Ball3;
	public Transform Ball4;
	public Transform Ball5;
	public Transform Ball6;
	public Transform Ball7;
	public Transform Ball8;
	public Transform Ball9;
	public Transform Mesa;
	public Transform Tela;
	public Transform Taco;
	public Transform[] Bandas;
	public Material[] Mesas;
	public Material[] Telas;

	public virtual void Start ()
	{
		
		MeshRenderer temp = (MeshRenderer) Mesa.GetComponent(typeof(MeshRenderer));
		temp.material = Mesas[GUISettingss.selectTable];
		
		temp = (MeshRenderer) Taco.GetComponent(typeof(MeshRenderer));
		// Taco shares the Mesas array and selectTable index with Mesa.
		temp.material = Mesas[GUISettingss.selectTable];
		
		temp = (MeshRenderer) Tela.GetComponent(typeof(MeshRenderer));

		temp.material = Telas[GUISettingss.selectColor];
		
		// The loop reads Bandas[0] to Bandas[5]; a shorter array throws on the first missing
		// entry, after the earlier materials are already applied.
		for (int i = 0; i < 6; i++)
		{
			temp = (MeshRenderer) Bandas[i].GetComponent(typeof(MeshRenderer));
			temp.material = Telas[GUISettingss.selectColor];
		}
		
	}
	
	// Update is called once per frame
	public virtual void Update ()
	{
		Ball_Spin_9Ball.spinballposition = GetComponent<Camera>().WorldToViewportPoint(SpinBall.position);
		
		// Ball0 to Ball9 fill indices 0 to 9, so ballposition needs ten entries;
		// GetComponent<Camera>() is looked up again for each ball.
		Ball_Control_9Ball.ballposition[0] = GetComponent<Camera>().WorldToViewportPoint(Ball0.position);
		Ball_Control_9Ball.ballposition[1] = GetComponent<Camera>().WorldToViewportPoint(Ball1.position);
		Ball_Control_9Ball.ballposition[2] = GetComponent<Camera>().WorldToViewportPoint(Ball2.position);
		Ball_Control_9Ball.ballposition[3] = GetComponent<Camera>().WorldToViewportPoint(Ball3.position);
		Ball_Control_9Ball.ballposition[4] = GetComponent<Camera>().WorldToViewportPoint(Ball4.position);
		Ball_Control_9Ball.ballposition[5] = GetComponent<Camera>().WorldToViewportPoint(Ball5.position);
		Ball_Control_9Ball.ballposition[6] = GetComponent<Camera>().WorldToViewportPoint(Ball6.position);
		Ball_Control_9Ball.ballposition[7] = GetComponent<Camera>().WorldToViewportPoint(Ball7.position);
		Ball_Control_9Ball.ballposition[8] = GetComponent<Camera>().WorldToViewportPoint(Ball8.position);
		Ball_Control_9Ball.ballposition[9] = GetComponent<Camera>().WorldToViewportPoint(Ball9.position);
	}
}
