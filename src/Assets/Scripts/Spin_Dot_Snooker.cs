using System;
using UnityEngine;

// On the spin ball's dot in Snooker: it shows the target, red while the reds are on, the colour of the
// balls' group otherwise; Ball_Control_Snooker raises changecolor when the target switches.
[Serializable]
public class Spin_Dot_Snooker : MonoBehaviour
{
	[NonSerialized] public static bool changecolor;

	public virtual void Start()
	{
		changecolor = true;
	}

	public virtual void Update()
	{
		if (changecolor)
		{
			changecolor = false;
			if (Ball_Spin_Snooker.redballs)
				GetComponent<Renderer>().material.color = Color.red;
			else
				GetComponent<Renderer>().material.color = new Color(0.1f, 0.4f, 0.9f, 1f);
		}
	}
}
