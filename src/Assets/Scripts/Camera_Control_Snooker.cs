using UnityEngine;

public class Camera_Control_Snooker : MonoBehaviour {
	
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
	public Transform Ball10;
	public Transform Ball11;
	public Transform Ball12;
	public Transform Ball13;
	public Transform Ball14;
	public Transform Ball15;
	public Transform Ball16;
	public Transform Ball17;
	public Transform Ball18;
	public Transform Ball19;
	public Transform Ball20;
	public Transform Ball21;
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
		temp.material = Mesas[GUISettingss.selectTable];
		
		temp = (MeshRenderer) Tela.GetComponent(typeof(MeshRenderer));

		temp.material = Telas[GUISettingss.selectColor];
		
		for (int i = 0; i < 6; i++)
		{
			temp = (MeshRenderer) Bandas[i].GetComponent(typeof(MeshRenderer));
			temp.material = Telas[GUISettingss.selectColor];
		}
		
	}
	
	// Update is called once per frame
	public virtual void Update ()
	{
		Ball_Spin_Snooker.spinballposition = GetComponent<Camera>().WorldToViewportPoint(SpinBall.position);
		
		Ball_Control_Snooker.ballposition[0] = GetComponent<Camera>().WorldToViewportPoint(Ball0.position);
		Ball_Control_Snooker.ballposition[1] = GetComponent<Camera>().WorldToViewportPoint(Ball1.position);
		Ball_Control_Snooker.ballposition[2] = GetComponent<Camera>().WorldToViewportPoint(Ball2.position);
		Ball_Control_Snooker.ballposition[3] = GetComponent<Camera>().WorldToViewportPoint(Ball3.position);
		Ball_Control_Snooker.ballposition[4] = GetComponent<Camera>().WorldToViewportPoint(Ball4.position);
		Ball_Control_Snooker.ballposition[5] = GetComponent<Camera>().WorldToViewportPoint(Ball5.position);
		Ball_Control_Snooker.ballposition[6] = GetComponent<Camera>().WorldToViewportPoint(Ball6.position);
		Ball_Control_Snooker.ballposition[7] = GetComponent<Camera>().WorldToViewportPoint(Ball7.position);
		Ball_Control_Snooker.ballposition[8] = GetComponent<Camera>().WorldToViewportPoint(Ball8.position);
		Ball_Control_Snooker.ballposition[9] = GetComponent<Camera>().WorldToViewportPoint(Ball9.position);
		Ball_Control_Snooker.ballposition[10] = GetComponent<Camera>().WorldToViewportPoint(Ball10.position);
		Ball_Control_Snooker.ballposition[11] = GetComponent<Camera>().WorldToViewportPoint(Ball11.position);
		Ball_Control_Snooker.ballposition[12] = GetComponent<Camera>().WorldToViewportPoint(Ball12.position);
		Ball_Control_Snooker.ballposition[13] = GetComponent<Camera>().WorldToViewportPoint(Ball13.position);
		Ball_Control_Snooker.ballposition[14] = GetComponent<Camera>().WorldToViewportPoint(Ball14.position);
		Ball_Control_Snooker.ballposition[15] = GetComponent<Camera>().WorldToViewportPoint(Ball15.position);
		Ball_Control_Snooker.ballposition[16] = GetComponent<Camera>().WorldToViewportPoint(Ball16.position);
		Ball_Control_Snooker.ballposition[17] = GetComponent<Camera>().WorldToViewportPoint(Ball17.position);
		Ball_Control_Snooker.ballposition[18] = GetComponent<Camera>().WorldToViewportPoint(Ball18.position);
		Ball_Control_Snooker.ballposition[19] = GetComponent<Camera>().WorldToViewportPoint(Ball19.position);
		Ball_Control_Snooker.ballposition[20] = GetComponent<Camera>().WorldToViewportPoint(Ball20.position);
		Ball_Control_Snooker.ballposition[21] = GetComponent<Camera>().WorldToViewportPoint(Ball21.position);
	}
}
