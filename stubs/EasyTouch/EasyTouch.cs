// Stand-in for EasyTouch: the static gesture events the game subscribes to and the gesture they
// carry. The host raises them: each gesture begins with a touch down, then its own events.
using System;
using UnityEngine;

public class Gesture
{
	public GameObject pickObject;
	public Vector2 deltaPosition;
	public float deltaPinch;
}

public static class EasyTouch
{
	public static event Action<Gesture> On_TouchDown, On_SimpleTap, On_DoubleTap, On_SwipeStart, On_Swipe, On_SwipeEnd, On_PinchIn, On_PinchOut, On_PinchEnd;

	public static void Swipe(Vector2 delta)
	{
		var g = new Gesture { deltaPosition = delta };
		Raise(On_TouchDown, g);
		Raise(On_SwipeStart, g);
		Raise(On_Swipe, g);
		Raise(On_SwipeEnd, g);
	}

	// A positive delta pinches in (fingers closing), a negative one pinches out.
	public static void Pinch(float delta)
	{
		var g = new Gesture { deltaPinch = Math.Abs(delta) };
		Raise(On_TouchDown, g);
		Raise(delta > 0 ? On_PinchIn : On_PinchOut, g);
		Raise(On_PinchEnd, g);
	}

	static void Raise(Action<Gesture> e, Gesture g)
	{
		if (e != null)
			e(g);
	}
}
