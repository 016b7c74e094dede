/*
 * Applies the material choices held in GUISettingss when the scene starts, and each frame
 * publishes the viewport positions of the spin ball and three balls into static fields of other
 * scripts.
 */
using UnityEngine;

public class Camera_Control_3Balls : MonoBehaviour {

	public Transform SpinBall;
	public Transform Ball0;
	public Transform Ball1;
	public Transform Ball2;
	public Transform Mesa;
	public Transform Taco;
	public Transform Tela;
	public Transform[] Bandas;
	public Material[] Mesas;
	public Material[] Telas;

	public virtual void Start ()
	{

		MeshRenderer temp = (MeshRenderer) Mesa.GetComponent(typeof(MeshRenderer));
		temp.material = Mesas[GUISettingss.selectTable];
		
		temp = (MeshRenderer) Taco.GetComponent(typeof(MeshRenderer));
		// Taco takes its material from Mesas, with the same selectTable index as Mesa.
		temp.material = Mesas[GUISettingss.selectTable];
	
		temp = (MeshRenderer) Tela.GetComponent(typeof(MeshRenderer));
		temp.material = Telas[GUISettingss.selectColor];

		// Exactly four Bandas are recolored, so the array needs at least four entries.
		for (int i = 0; i < 4; i++)
		{
			temp = (MeshRenderer) Bandas[i].GetComponent(typeof(MeshRenderer));
			temp.material = Telas[GUISettingss.selectColor];
		}

	}
	
	// Update is called once per frame
	public virtual void Update ()
	{
		
		// Viewport x and y run from 0 to 1 across the screen, with z the distance in front of this
		// camera.
		Ball_Spin_3Balls.spinballposition = GetComponent<Camera>().WorldToViewportPoint(SpinBall.position);
		
		Ball_Control_3Balls.ballposition[0] = GetComponent<Camera>().WorldToViewportPoint(Ball0.position);
		Ball_Control_3Balls.ballposition[1] = GetComponent<Camera>().WorldToViewportPoint(Ball1.position);
		Ball_Control_3Balls.ballposition[2] = GetComponent<Camera>().WorldToViewportPoint(Ball2.position);
	}
}
