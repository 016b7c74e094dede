using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class Ball_Spin_3Balls : MonoBehaviour
{
	[NonSerialized]
	public static bool Masse;

	[NonSerialized]
	public static bool allstopped = true;

	public Material BallColor;

	public GameObject[] Balls;

	public GameObject Ball0;

	public GameObject Ball1;

	public GameObject Ball2;

	public GameObject bigSpinBall;

	public GameObject bigSpinDot;

	public Vector3 prevRotation;

	private int disconncounter;

	[NonSerialized]
	public static Vector3 spinballposition;

	private string[] friendslist;

	private int n;

	private float tempxAngles;

	public virtual void AllStopped()
	{
		if (((!(Ball0.transform.position.z >= -7f) && (Ball0.transform.position.x > 4f || Ball0.transform.position.x < -4f)) || !(Ball_Control_3Balls.ballmotion[0] >= 0.5f)) && ((!(Ball1.transform.position.z >= -7f) && (Ball1.transform.position.x > 4f || Ball1.transform.position.x < -4f)) || !(Ball_Control_3Balls.ballmotion[1] >= 0.5f)) && ((!(Ball2.transform.position.z >= -7f) && (Ball2.transform.position.x > 4f || Ball2.transform.position.x < -4f)) || !(Ball_Control_3Balls.ballmotion[2] >= 0.5f)))
		{
			allstopped = true;
		}
		else
		{
			allstopped = false;
		}
	}

	public virtual void OnMouseDrag()
	{
		if (allstopped)
		{
			float num = Input.mousePosition.x - (float)Screen.width * spinballposition.x;
			float num2 = Input.mousePosition.y - (float)Screen.height * spinballposition.y;
			Vector2 vector = new Vector2(num, num2);
			if (!(vector.magnitude <= 60f))
			{
				vector = new Vector2(num, num2).normalized * 60;
				num = vector.x;
				num2 = vector.y;
			}
			float y = 0f - num;
			Vector3 localEulerAngles = base.transform.localEulerAngles;
			base.transform.localEulerAngles = new Vector3(localEulerAngles.x, y, localEulerAngles.z);
			float x = num2;
			Vector3 localEulerAngles2 = base.transform.localEulerAngles;
			base.transform.localEulerAngles = new Vector3(x, localEulerAngles2.y, localEulerAngles2.z);
		}
	}

	public virtual void Start()
	{
		Balls = new GameObject[3] { Ball0, Ball1, Ball2 };
		if (GUINavegation.gamestate == "RESTART")
		{
			Masse = false;
			if (GUISettingss.selectionMode == 2 && GUIQuabetix.loggedin)
			{
				StartCoroutine(Beacon());
			}
		}
		allstopped = true;
	}

	public virtual void Update()
	{
		AllStopped();
		if ((Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl) || Input.GetKey(KeyCode.LeftCommand) || Input.GetKey(KeyCode.RightCommand)) && Input.GetKey("down"))
		{
			tempxAngles = base.transform.localEulerAngles.x;
			if (tempxAngles > 180f)
			{
				tempxAngles -= 360f;
			}
			float num = tempxAngles - 1f;
			Vector3 localEulerAngles = base.transform.localEulerAngles;
			localEulerAngles.x = num;
			base.transform.localEulerAngles = localEulerAngles;
			if (tempxAngles - 1f < -60f)
			{
				num = -60f;
				Vector3 localEulerAngles2 = base.transform.localEulerAngles;
				localEulerAngles2.x = num;
				base.transform.localEulerAngles = localEulerAngles2;
			}
		}
		if ((Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl) || Input.GetKey(KeyCode.LeftCommand) || Input.GetKey(KeyCode.RightCommand)) && Input.GetKey("up"))
		{
			tempxAngles = base.transform.localEulerAngles.x;
			if (tempxAngles > 180f)
			{
				tempxAngles -= 360f;
			}
			float num2 = tempxAngles + 1f;
			Vector3 localEulerAngles3 = base.transform.localEulerAngles;
			localEulerAngles3.x = num2;
			base.transform.localEulerAngles = localEulerAngles3;
			if (tempxAngles + 1f > 60f)
			{
				num2 = 60f;
				Vector3 localEulerAngles4 = base.transform.localEulerAngles;
				localEulerAngles4.x = num2;
				base.transform.localEulerAngles = localEulerAngles4;
			}
		}
		if ((Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl) || Input.GetKey(KeyCode.LeftCommand) || Input.GetKey(KeyCode.RightCommand)) && Input.GetKey("right"))
		{
			tempxAngles = base.transform.localEulerAngles.y;
			if (tempxAngles > 180f)
			{
				tempxAngles -= 360f;
			}
			float num3 = tempxAngles - 1f;
			Vector3 localEulerAngles5 = base.transform.localEulerAngles;
			localEulerAngles5.y = num3;
			base.transform.localEulerAngles = localEulerAngles5;
			if (tempxAngles - 1f < -60f)
			{
				num3 = -60f;
				Vector3 localEulerAngles6 = base.transform.localEulerAngles;
				localEulerAngles6.y = num3;
				base.transform.localEulerAngles = localEulerAngles6;
			}
		}
		if ((Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl) || Input.GetKey(KeyCode.LeftCommand) || Input.GetKey(KeyCode.RightCommand)) && Input.GetKey("left"))
		{
			tempxAngles = base.transform.localEulerAngles.y;
			if (tempxAngles > 180f)
			{
				tempxAngles -= 360f;
			}
			float num4 = tempxAngles + 1f;
			Vector3 localEulerAngles7 = base.transform.localEulerAngles;
			localEulerAngles7.y = num4;
			base.transform.localEulerAngles = localEulerAngles7;
			if (tempxAngles + 1f > 60f)
			{
				num4 = 60f;
				Vector3 localEulerAngles8 = base.transform.localEulerAngles;
				localEulerAngles8.y = num4;
				base.transform.localEulerAngles = localEulerAngles8;
			}
		}
		if (Input.GetMouseButtonDown(0) && Input.touchCount == 1)
		{
			float num5 = touchDistance(Input.mousePosition, base.transform.position);
			if (!(num5 >= 0.2f) && (GUISettingss.selectionMode < 2 || (GUISettingss.selectionMode == 2 && GUISettingss.myturn == GUINavegation.currentplayer)))
			{
				if (!bigSpinBall.active)
				{
					bigSpinBall.active = true;
					bigSpinDot.active = true;
					CameraControl.cameraRotable = false;
				}
				else
				{
					Masse = !Masse;
				}
			}
		}
		if (!allstopped)
		{
			bigSpinBall.active = false;
		}
		if (bigSpinBall.active)
		{
			base.transform.localEulerAngles = bigSpinBall.transform.localEulerAngles;
		}
		if (prevRotation != new Vector3(0f, 0f, 0f) && base.transform.localEulerAngles == new Vector3(0f, 0f, 0f))
		{
			bigSpinBall.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
		}
		prevRotation = base.transform.localEulerAngles;
		if (Input.GetKeyDown("m") && !GUINavegation.showchat)
		{
			Masse = !Masse;
		}
		if (Masse)
		{
			BallColor.SetColor("_Color", new Color(0.7f, 0.7f, 0.1f, 1f));
		}
		else
		{
			BallColor.SetColor("_Color", new Color(1f, 1f, 1f, 1f));
		}
	}

	public virtual Vector3 touchPosition(Vector3 touchPos, Vector3 objectPos)
	{
		Ray ray = Camera.main.ScreenPointToRay(touchPos);
		Vector3 position = Camera.main.gameObject.transform.position;
		Vector3 normal = position / Camera.main.gameObject.transform.position.magnitude;
		Plane plane = new Plane(normal, objectPos);
		float enter = 0f;
		Vector3 result = default(Vector3);
		if (plane.Raycast(ray, out enter))
		{
			result = ray.GetPoint(enter);
		}
		return result;
	}

	public virtual float touchDistance(Vector3 touchPos, Vector3 objectPos)
	{
		Vector3 vector = touchPosition(touchPos, objectPos);
		return (objectPos - vector).magnitude;
	}

	public virtual IEnumerator Beacon()
	{
		while (GUIQuabetix.loggedin)
		{
			yield return StartCoroutine(Beam());
			yield return new WaitForSeconds(2f);
		}
	}

	public virtual IEnumerator Beam()
	{
		WWWForm form = new WWWForm();
		form.AddField("ajx_user", GUIQuabetix.userid);
		form.AddField("ajx_name", GUIQuabetix.status + GUIQuabetix.username);
		form.AddField("ajx_last", GUIQuabetix.lastID);
		form.AddField("ajx_zone", 0);
		form.AddField("rnd", 36843314);
		WWW www = new WWW(GUIQuabetix.servername + "aroom.php", form);
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
		{
			GUINavegation.chatLog = GUINavegation.chatLog + "\nGame Room Error: " + www.error;
			GUINavegation.chatLog += "\nYou may experience problems";
			GUINavegation.showchat = true;
			yield return new WaitForSeconds(2f);
			yield break;
		}
		string text = www.text;
		GUIQuabetix.lastID = text.Substring(0, text.IndexOf("^"));
		text = text.Substring(text.IndexOf("^") + 1);
		string text2 = text.Substring(0, text.IndexOf("^")) + "|";
		text = text.Substring(text.IndexOf("^") + 1) + "|";
		UnityScript.Lang.Array array = new UnityScript.Lang.Array();
		while (text.Length > 1)
		{
			if (text.Substring(0, text.IndexOf("*")).ToLower().IndexOf("quabetix") < 0)
			{
				array.Push(text.Substring(0, text.IndexOf("*")));
			}
			text = text.Substring(text.IndexOf("|") + 1);
		}
		bool flag = false;
		if (array.length > 0)
		{
			string[] array2 = new string[array.length];
			string[] array3 = new string[array.length];
			for (n = 0; n < array.length; n++)
			{
				string text3 = (string)((!(array[n] is string)) ? RuntimeServices.Coerce(array[n], typeof(string)) : array[n]);
				array3[n] = text3.Substring(0, text3.IndexOf("#"));
				array2[n] = text3.Substring(text3.IndexOf("#") + 1);
				if (GUIQuabetix.opponent == array2[n])
				{
					flag = true;
				}
			}
		}
		if (!flag)
		{
			disconncounter++;
			if (disconncounter > 3)
			{
				disconncounter = 0;
				GUINavegation.chatLog = GUINavegation.chatLog + "\n" + GUIQuabetix.opponent + " is not online. Disconnecting...";
				GUINavegation.showchat = true;
				yield return new WaitForSeconds(2f);
				StartCoroutine(Logout());
				GUINavegation.showchat = false;
				GUISettingss.selectionMode = 0;
			}
		}
		else
		{
			disconncounter = 0;
		}
		while (text2.Length > 1)
		{
			string text4 = text2.Substring(0, text2.IndexOf("*"));
			text2 = text2.Substring(text2.IndexOf("*") + 1);
			string text5 = text2.Substring(text2.IndexOf("#") + 1, text2.IndexOf("*") - text2.IndexOf("#") - 1);
			text2 = text2.Substring(text2.IndexOf("*") + 1);
			string text6 = text2.Substring(0, text2.IndexOf("|"));
			text2 = text2.Substring(text2.IndexOf("|") + 1);
			string[] array4 = text6.Split(" "[0]);
			if (text5 == GUIQuabetix.opponent && text6.IndexOf("Ball position from " + GUIQuabetix.opponent + " to " + GUIQuabetix.username) > -1)
			{
				int num = -1;
				float[] array5 = new float[7];
				if (array4.Length > 16 && int.TryParse(array4[7], out num) && num >= 0 && num < Balls.Length && float.TryParse(array4[9], out array5[0]) && float.TryParse(array4[10], out array5[1]) && float.TryParse(array4[11], out array5[2]) && float.TryParse(array4[13], out array5[3]) && float.TryParse(array4[14], out array5[4]) && float.TryParse(array4[15], out array5[5]) && float.TryParse(array4[16], out array5[6]))
				{
					Balls[num].transform.position = new Vector3(array5[0], array5[1], array5[2]);
					Balls[num].transform.rotation = new Quaternion(array5[3], array5[4], array5[5], array5[6]);
				}
			}
			if (text5 == GUIQuabetix.opponent && text6.IndexOf("Stop Game from " + GUIQuabetix.opponent + " to " + GUIQuabetix.username) > -1)
			{
				GUINavegation.chatLog = GUINavegation.chatLog + "\nGame terminated by" + " " + GUIQuabetix.opponent + "\nDisconnecting...";
				GUINavegation.messagenabler = false;
				GUINavegation.showchat = true;
				yield return new WaitForSeconds(2f);
				StartCoroutine(Logout());
				GUINavegation.showchat = false;
				GUISettingss.selectionMode = 0;
			}
			if (text5 == GUIQuabetix.opponent && text6.IndexOf("Send Message from " + GUIQuabetix.opponent + " to " + GUIQuabetix.username) > -1)
			{
				GUINavegation.chatLog = GUINavegation.chatLog + "\n" + (GUIQuabetix.opponent + "        ").Substring(0, 8) + ": " + text6.Substring(text6.IndexOf(":") + 1);
				GUINavegation.showchat = true;
			}
		}
	}

	public virtual IEnumerator Logout()
	{
		WWW hs_out = new WWW(GUIQuabetix.servername + "login.php?blab_name=" + WWW.EscapeURL(GUIQuabetix.username));
		yield return hs_out;
		if (!string.IsNullOrEmpty(hs_out.error))
		{
			print("Error: " + hs_out.error);
		}
		GUISettingss.disabled = false;
		GUIQuabetix.loggedin = false;
	}

	public virtual IEnumerator SendMsg(string msg)
	{
		WWWForm form = new WWWForm();
		form.AddField("ajx_user", GUIQuabetix.userid);
		form.AddField("ajx_name", GUIQuabetix.status + GUIQuabetix.username);
		form.AddField("ajx_last", GUIQuabetix.lastID);
		form.AddField("ajx_zone", 0);
		form.AddField("rnd", 36843314);
		form.AddField("ajx_line", msg);
		form.AddField("ajx_lbiu", "000");
		form.AddField("ajx_lclr", 0);
		WWW hs_send = new WWW(GUIQuabetix.servername + "aroom.php", form);
		yield return hs_send;
		if (!string.IsNullOrEmpty(hs_send.error))
		{
			GUINavegation.chatLog = GUINavegation.chatLog + "\nMessage Error: " + hs_send.error;
			GUINavegation.showchat = true;
		}
	}
}
