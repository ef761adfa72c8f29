// Stand-in for iTween: ValueTo adds a tween to the object that sends "onupdate" with the value each frame and "oncomplete" at the end.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	Hashtable args;
	float from, to, time, elapsed;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void ValueTo(GameObject target, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.args = args;
		tween.from = Convert.ToSingle(args["from"]);
		tween.to = Convert.ToSingle(args["to"]);
		tween.time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		// iTween eases values by default; this stub moves them linearly.
		float t = Mathf.Clamp01(elapsed / time);
		Send("onupdate", "onupdatetarget", from + (to - from) * t);
		if (t < 1f) return;
		Destroy(this);
		Send("oncomplete", "oncompletetarget", args["oncompleteparams"]);
	}

	void Send(string key, string targetKey, object value)
	{
		string method = args[key] as string;
		if (method == null) return;
		GameObject receiver = args[targetKey] as GameObject ?? gameObject;
		receiver.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
	}
}
