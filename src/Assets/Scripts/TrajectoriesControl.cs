using System;
using System.Collections.Generic;
using UnityEngine;

// On the GameObject "Trajectories": the predicted path of a shot, drawn as line segments
// for the frame in which the Ball_Control scripts ask for them.
[Serializable]
public class TrajectoriesControl : MonoBehaviour
{
	public struct Segment
	{
		public Vector3 start;
		public Vector3 end;
		public Color color;
	}

	[NonSerialized]
	public List<Segment> segments = new List<Segment>();
	[NonSerialized]
	public int frame = -1;

	public virtual void DrawTsRay(Vector3 start, Vector3 dir, Color c)
	{
		if (frame != Time.frameCount)
		{
			segments.Clear();
			frame = Time.frameCount;
		}
		Segment s = new Segment();
		s.start = start;
		s.end = start + dir;
		s.color = c;
		segments.Add(s);
	}
}
