// Stand-in for Daikon Forge's fonts and atlases, its Vector3 tween, its touch joysticks (whose
// positions the host sets) and the dfScriptLite namespace, which holds the change-event delegate
// that the settings and speed windows import from it.
using System;
using System.Collections.Generic;
using UnityEngine;

public class dfAtlas : MonoBehaviour
{
	public class ItemInfo
	{
		public Vector2 sizeInPixels;
	}
}

public class dfFont : MonoBehaviour
{
	public dfAtlas Atlas;
}

public class dfTouchJoystick : MonoBehaviour
{
	static readonly Dictionary<string, Vector2> positions = new Dictionary<string, Vector2>();

	public static Vector2 GetJoystickPosition(string joystickID)
	{
		Vector2 p;
		return positions.TryGetValue(joystickID, out p) ? p : Vector2.zero;
	}

	// Host input: the stick's deflection, each axis -1..1.
	public static void SetJoystickPosition(string joystickID, Vector2 position) { positions[joystickID] = position; }
}

public abstract class dfTweenPlayableBase : MonoBehaviour
{
	public string TweenName;
}

// Moves Target from StartValue to EndValue over Length seconds.
public class dfTweenVector3 : dfTweenPlayableBase
{
	public dfControl Target;
	public Vector3 StartValue, EndValue;
	public float Length = 1f;
	public event Action<dfTweenPlayableBase> TweenCompleted;
	bool playing;
	float elapsed;

	public void Play() { playing = true; elapsed = 0; }
	public void Stop() { playing = false; }
	public void Reset() { playing = false; Target.RelativePosition = StartValue; }

	void Update()
	{
		if (!playing)
			return;
		elapsed += Time.deltaTime;
		float t = Mathf.Clamp01(elapsed / Length);
		Target.RelativePosition = Vector3.Lerp(StartValue, EndValue, t);
		if (t < 1f)
			return;
		playing = false;
		if (TweenCompleted != null)
			TweenCompleted(this);
	}
}

namespace dfScriptLite
{
	public delegate void PropertyChangedEventHandler<T>(dfControl control, T value);
}
