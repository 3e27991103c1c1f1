// Stand-in for iTween: RotateTo as this project calls it, turning the local y angle linearly
// over the time and starting over.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear }
	public enum LoopType { loop }

	float from, to, time, elapsed;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
		return hash;
	}

	/// <summary>A repeat call while the target's tween runs keeps that tween.</summary>
	public static void RotateTo(GameObject target, Hashtable args)
	{
		if (target.GetComponent<iTween>() != null) return;
		iTween tween = target.AddComponent<iTween>();
		tween.from = target.transform.localEulerAngles.y;
		tween.to = (float)args["y"];
		tween.time = (float)args["time"];
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		if (elapsed >= time) elapsed = 0;
		Vector3 angles = transform.localEulerAngles;
		transform.localEulerAngles = new Vector3(angles.x, from + (to - from) * elapsed / time, angles.z);
	}
}
