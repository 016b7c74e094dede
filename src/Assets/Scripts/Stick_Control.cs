using System;
using System.Collections;
using UnityEngine;

// On the cue stick: the Ball_Control scripts raise a flag and the stick shows, hides after the shot
// (once its stroke is over) or hides at once; the flag is then cleared.
[Serializable]
public class Stick_Control : MonoBehaviour
{
	[NonSerialized] public static bool showme;
	[NonSerialized] public static bool hideme;
	[NonSerialized] public static bool hidemenow;

	public virtual void Start()
	{
		showme = false;
		hideme = false;
		hidemenow = false;
		GetComponent<Renderer>().enabled = false;
	}

	public virtual void Update()
	{
		if (showme)
		{
			showme = false;
			GetComponent<Renderer>().enabled = true;
		}
		if (hideme)
		{
			hideme = false;
			StartCoroutine(HideAfterStroke());
		}
		if (hidemenow)
		{
			hidemenow = false;
			GetComponent<Renderer>().enabled = false;
		}
	}

	public virtual IEnumerator HideAfterStroke()
	{
		yield return new WaitForSeconds(0.3f);
		GetComponent<Renderer>().enabled = false;
	}
}
