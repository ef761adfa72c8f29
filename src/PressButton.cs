/*
 * Relays dfButton state changes upward: Pressed sends OnButtonPressed, and other states except
 * Disabled send OnButtonReleased.
 */
using UnityEngine;

public class PressButton : MonoBehaviour {
	
	
	public void OnButtonStateChanged (dfControl control, dfButton.ButtonState value)
	{
		if (value == dfButton.ButtonState.Pressed)
		{
			SendMessageUpwards("OnButtonPressed", this);	
		}
		else if (value != dfButton.ButtonState.Disabled)
		{
			SendMessageUpwards("OnButtonReleased", this);
		}
	}
	
}
