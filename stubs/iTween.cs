// A small working replacement of iTween (an outside tweening library): only the members that the scripts call.
// A move runs as a component that advances with Time.deltaTime, so it halts while Time.timeScale is 0.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { easeOutBack }

	Vector3 from, to;
	float time, elapsed;
	string oncomplete;
	GameObject oncompletetarget;

	/// <summary>The name/value pairs as a table whose names are case-insensitive.</summary>
	public static Hashtable Hash(params object[] args)
	{
		var table = new Hashtable(StringComparer.OrdinalIgnoreCase);
		for (int i = 0; i < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	/// <summary>Moves to "position" over "time" seconds along easeOutBack, then sends "oncomplete" to "oncompletetarget".</summary>
	public static void MoveTo(GameObject target, Hashtable args)
	{
		var tween = target.AddComponent<iTween>();
		tween.from = target.transform.position;
		tween.to = (Vector3)args["position"];
		tween.time = (float)args["time"];
		tween.oncomplete = (string)args["oncomplete"];
		tween.oncompletetarget = (GameObject)args["oncompletetarget"] ?? target;
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		float t = elapsed / time - 1f;
		if (t < 0f)
		{
			// easeOutBack: passes the end a little, then settles on it.
			const float s = 1.70158f;
			transform.position = from + (to - from) * (t * t * ((s + 1f) * t + s) + 1f);
			return;
		}
		transform.position = to;
		Destroy(this);
		if (oncomplete != null) oncompletetarget.SendMessage(oncomplete);
	}

	/// <summary>The point at that fraction (clamped to 0..1) of a Catmull-Rom curve through every point in order.</summary>
	public static Vector3 PointOnPath(Transform[] path, float percent)
	{
		int last = path.Length - 1;
		float f = Math.Clamp(percent, 0f, 1f) * last;
		int i = Math.Min((int)f, last - 1);
		float u = f - i;
		Vector3 p0 = path[Math.Max(i - 1, 0)].position, p1 = path[i].position, p2 = path[i + 1].position, p3 = path[Math.Min(i + 2, last)].position;
		return (p1 * 2f + (p2 - p0) * u + (p0 * 2f - p1 * 5f + p2 * 4f - p3) * (u * u) + (p1 * 3f - p0 - p2 * 3f + p3) * (u * u * u)) * 0.5f;
	}

	public static void PutOnPath(GameObject target, Transform[] path, float percent)
	{
		target.transform.position = PointOnPath(path, percent);
	}

	/// <summary>An editor gizmo: there is no editor or renderer here.</summary>
	public static void DrawPath(Transform[] path) { }
}
