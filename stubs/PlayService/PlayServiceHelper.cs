// Stand-in for the play-service helper script of the play-service example: a connect request on its object is answered with a connected message to the same object.
using UnityEngine;

public class PlayServiceHelper : MonoBehaviour
{
	void ConnectToPlaySertivce()
	{
		Debug.Log("Play service: player connected");
		gameObject.SendMessage("PlayerConnectd");
	}
}
