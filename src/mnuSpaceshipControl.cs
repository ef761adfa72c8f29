/*
 * Holds the in-flight control overlay as a singleton window. Awake stores the instance, marks it
 * ready and hides it. The static Show and Hide then switch the window, the velocity bar and both
 * joysticks on or off together. SetVelocity passes a value to the velocity bar, and button clicks
 * go to the tools menu, sharing, more apps or leaving flight mode.
 */
using UnityEngine;
using System;
using UnityEngine.UI;


using dfScriptLite;

/// <summary>
/// On-screen controls shown while in flight mode.
/// </summary>
public class mnuSpaceshipControl : CustomWindow
{
	#region Exposed to editor

	public GameObject btnShare;
	public GameObject btnMoreApps;
	public GameObject btnOptions;
	public GameObject btnExitFlightMode;
	public EnergyBar ebVelocity;
	public dfTouchJoystick btnLeftJoystick;
	public dfTouchJoystick btnRightJoystick;

	#endregion

	public static mnuSpaceshipControl me;

	void Awake()
	{
		me = this;
		isReady = true;

		// The check runs before Hide deactivates the joysticks, so it sees their state as loaded
		// in the scene.
		if (!me.btnLeftJoystick.gameObject.activeSelf ||
			!me.btnRightJoystick.gameObject.activeSelf)
		{
			Debug.LogError("mnuSpaceshipControl.Awake: The left and right joystick must be active at app startup or they will be positioned incorrectly");
		}

		Hide();
	}

	private static bool isReady = false;

	public static void Show()
	{
		// Before Awake has run, me is unset, so Show and Hide return early instead of using it.
		if (!isReady)
		{
			return;
		}
		me.gameObject.SetActive(true);
		me.ebVelocity.gameObject.SetActive(true);
		me.btnLeftJoystick.gameObject.SetActive(true);
		me.btnRightJoystick.gameObject.SetActive(true);
	}

	public static void Hide()
	{
		if (!isReady)
		{
			return;
		}
		me.gameObject.SetActive(false);
		me.ebVelocity.gameObject.SetActive(false);
		me.btnLeftJoystick.gameObject.SetActive(false);
		me.btnRightJoystick.gameObject.SetActive(false);
	}

	public static void SetVelocity(float velocity)
	{
		me.ebVelocity.SetValueF(velocity);
	}

	public void OnButtonClick(StandardButton sender)
	{
		if (this.btnOptions.Equals(sender.gameObject))
		{
			mnuTools.Show();
		}
		else if (this.btnShare.Equals(sender.gameObject))
		{
			UIManager.ShareApp(me.name, true);
		}
		else if (this.btnMoreApps.Equals(sender.gameObject))
		{
			UIManager.GotoMoreApps(gameObject);
		}
		else if (this.btnExitFlightMode.Equals(sender.gameObject))
		{
			UIManager.ExitFlightMode();
		}
	}
}
