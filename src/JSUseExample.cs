/*
 * Draws a Click button that sends ConnectToPlaySertivce to this object's components; the other two
 * methods only log when called.
 */
using System;
using UnityEngine;

[Serializable]
public class JSUseExample : MonoBehaviour
{
	public virtual void Start()
	{
	}

	public virtual void OnGUI()
	{
		if (GUI.Button(new Rect(10, 70, 200, 70), "Click"))
		{
			gameObject.SendMessage("ConnectToPlaySertivce");
		}
	}

	public virtual void PlayerConnectd()
	{
		Debug.Log("Player Connected Event received");
	}

	public virtual void PlayerDisconected()
	{
		Debug.Log("Player Disconected Event received");
	}
}
