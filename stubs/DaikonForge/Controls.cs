// Stand-in for Daikon Forge's concrete controls: panels, labels, sprites, sliders, checkboxes,
// buttons and the rich text label, with the state and change events that the game reads.
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using dfScriptLite;

public class dfPanel : dfControl { }

public class dfScrollPanel : dfControl { }

public class dfLabel : dfControl
{
	public string Text = "";
	public dfFont Font;
	public dfAtlas Atlas;
	public float TextScale = 1f;
	public TextAlignment TextAlignment = TextAlignment.Left;
}

public class dfSprite : dfControl
{
	public string SpriteName;
	// There are no atlas images here: every sprite is a blank 64x64 placeholder.
	public dfAtlas.ItemInfo SpriteInfo { get { return new dfAtlas.ItemInfo { sizeInPixels = new Vector2(64, 64) }; } }
}

public class dfSlider : dfControl
{
	public float MinValue = 0, MaxValue = 100, StepSize = 1;
	[SerializeField] float rawValue;
	public event PropertyChangedEventHandler<float> ValueChanged;

	// Clamped to the range and rounded to the step; ValueChanged is raised only on a change.
	public float Value
	{
		get { return rawValue; }
		set
		{
			value = Mathf.Clamp(value, MinValue, MaxValue);
			if (StepSize > 0)
				value = Mathf.Clamp(Mathf.Round(value / StepSize) * StepSize, MinValue, MaxValue);
			if (value == rawValue)
				return;
			rawValue = value;
			if (ValueChanged != null)
				ValueChanged(this, value);
		}
	}
}

public class dfCheckbox : dfControl
{
	[SerializeField] bool isChecked;
	public event PropertyChangedEventHandler<bool> CheckChanged;

	public bool IsChecked
	{
		get { return isChecked; }
		set
		{
			if (value == isChecked)
				return;
			isChecked = value;
			if (CheckChanged != null)
				CheckChanged(this, value);
		}
	}

	protected override void OnMouse(string message)
	{
		if (message == "OnClick")
			IsChecked = !IsChecked;
	}
}

public class dfButton : dfControl
{
	public enum ButtonState { Default, Pressed, Disabled }
	[SerializeField] ButtonState state;

	// A change is signalled as OnButtonStateChanged(control, state) to the object's scripts.
	public ButtonState State
	{
		get { return state; }
		set
		{
			if (value == state)
				return;
			state = value;
			Signal("OnButtonStateChanged", this, value);
		}
	}

	protected override void OnMouse(string message)
	{
		if (message == "OnMouseDown")
			State = ButtonState.Pressed;
		else if (message == "OnMouseUp")
			State = ButtonState.Default;
	}
}

public class dfMarkupTagAnchor { }

public class dfRichTextLabel : dfControl
{
	public string Text = "";
	public float textScale = 1f;
	public event Action<dfRichTextLabel, dfMarkupTagAnchor> LinkClicked;

	// A click lands on the first link of the text, if there is one.
	protected override void OnMouse(string message)
	{
		if (message == "OnClick" && Regex.IsMatch(Text, "<a\\b[^>]*\\bhref\\s*=", RegexOptions.IgnoreCase) && LinkClicked != null)
			LinkClicked(this, new dfMarkupTagAnchor());
	}
}
