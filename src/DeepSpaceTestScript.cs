/*
 * Draws a skinned demo of up to three draggable windows over a fixed background. OnGUI sets the
 * skin, paints the background, then opens windows 0, 1 and 2 when their flags are set, and stores
 * each returned rect so drags persist. The window methods keep control values in private fields,
 * and the toggles in DoMyWindow2 write doWindow0 and doWindow1 for OnGUI's next pass.
 */
using System;
using UnityEngine;

[Serializable]
public class DeepSpaceTestScript : MonoBehaviour
{
	public bool doWindow0;
	
	public bool doWindow1;
	
	public bool doWindow2;
	
	public GUISkin mySkin;
	
	private Rect TestBackground;
	
	private Rect windowRect0;
	
	private Rect windowRect1;
	
	private Rect windowRect2;
	
	private Vector2 scrollPosition;
	
	private float HorizSliderValue;
	
	private float VertSliderValue;
	
	private bool ToggleBTN;
	
	private int selGridInt;
	
	private string[] selStrings;
	
	private string TestText;

	/// <summary>
	/// Defaults are set in the constructor; for the public flags, values saved on the component in
	/// the editor replace these after construction.
	/// </summary>
	public DeepSpaceTestScript()
	{
		doWindow0 = true;
		doWindow1 = true;
		doWindow2 = true;
		TestBackground = new Rect(0, 0, 1300, 700);
		// Rects are in screen pixels: window 2 sits on the left, window 0 in the middle and window
		// 1 on the right.
		windowRect0 = new Rect(440, 40, 350, 580);
		windowRect1 = new Rect(840, 40, 360, 480);
		windowRect2 = new Rect(40, 40, 350, 380);
		HorizSliderValue = 0.5f;
		VertSliderValue = 0.5f;
		selStrings = new string[]
		             	{
		             		"Radio Button 1",
		             		"Radio Button 2"
		             	};
		TestText = "Lorem Ipsum is simply dummy text of the \nprinting and typesetting industry. \nLorem Ipsum has been the industry\'s standard dummy text ever since the 1500s, \nwhen an unknown printer took a galley of type \nand scrambled it to make a type specimen book. \nIt has survived not only five centuries, but also the leap into electronic typesetting, \nremaining essentially unchanged. \nIt was popularised in the 1960s with the release of \nLetraset sheets containing Lorem Ipsum passages, \nand more recently with desktop publishing software like Aldus PageMaker \nincluding versions of Lorem Ipsum.";
	}

	public virtual void DoMyWindow0(int windowID)
	{
		GUILayout.BeginVertical();
		GUILayout.Space(8);
		GUILayout.Label("Standard Label");
		GUILayout.Label(string.Empty, "Divider");
		GUILayout.Button("BUTTON");
		GUILayout.Label(string.Empty, "Divider");
		ToggleBTN = GUILayout.Toggle(ToggleBTN, "This is a Toggle Button");
		GUILayout.Label(string.Empty, "Divider");
		GUILayout.Box("This is a textbox\n this can be expanded\nby using \\n");
		// The returned text is not stored, so the field shows this literal again every frame.
		GUILayout.TextField("This is a textfield\n You cant see this text!!");
		GUILayout.TextArea("This is a textArea and can\nhold many lines of text");
		GUILayout.Label(string.Empty, "Divider");
		// Placed by an absolute rect inside the window rather than by layout; one column stacks
		// both entries vertically, and the return value is the selected index into selStrings.
		selGridInt = GUI.SelectionGrid(new Rect(45, 460, 280, 70), selGridInt, selStrings, 1, "RadioButton");
		GUILayout.EndVertical();
		// Called last so the controls above get clicks first; the oversized rect lets any empty
		// part of the window act as a drag handle.
		GUI.DragWindow(new Rect(0, 0, 10000, 10000));
	}

	public virtual void DoMyWindow1(int windowID)
	{
		GUILayout.Space(8);
		GUILayout.BeginVertical();
		GUILayout.BeginHorizontal();
		// Both true flags keep the horizontal and vertical scrollbars shown even when the text
		// fits; the returned offset is stored so scrolling persists.
		scrollPosition = GUILayout.BeginScrollView(scrollPosition, true, true);
		GUILayout.Label(TestText, "ScrollText");
		GUILayout.EndScrollView();
		GUILayout.EndHorizontal();
		GUILayout.Space(8);
		HorizSliderValue = GUILayout.HorizontalSlider(HorizSliderValue, 0f, 1.1f);
		GUILayout.BeginHorizontal();
		VertSliderValue = GUILayout.VerticalSlider(VertSliderValue, 0f, 1.1f, GUILayout.Height(120f));
		GUI.Label(new Rect(110, 250, 128, 128), string.Empty, "Waiting");
		GUILayout.EndHorizontal();
		GUILayout.Label(string.Empty, "Divider");
		GUILayout.Space(70);
		GUI.Label(new Rect(50, 400, 256, 32), string.Empty, "ProgressBar");
		// Drawn at the same rect as the line above, so this style paints on top of it.
		GUI.Label(new Rect(50, 400, 256, 32), string.Empty, "ProgressBarBg");
		GUILayout.EndVertical();
		GUI.DragWindow(new Rect(0, 0, 10000, 10000));
	}

	public virtual void DoMyWindow2(int windowID)
	{
		GUILayout.Space(8);
		GUILayout.BeginVertical();
		GUILayout.Label("DeepSpace", "BigText");
		GUILayout.Label(string.Empty, "Divider");
		GUILayout.Label("DeepSpace is a GUI skin for Unity. Cold, elegant design makes it a perfect fit for space-themed games.", "PlainText");
		GUILayout.Label(string.Empty, "Divider");
		GUILayout.Space(8);
		// These toggles write the flags OnGUI checks, hiding or showing windows 0 and 1 on the
		// next frame; window 2 has no toggle, so it stays open.
		doWindow0 = GUILayout.Toggle(doWindow0, "Standard Components");
		doWindow1 = GUILayout.Toggle(doWindow1, "Sliders & Scrollbars");
		GUILayout.Space(8);
		GUILayout.Label(string.Empty, "Divider");
		GUILayout.Label("Please read through the source of this script to see how to use special fonts", "PlainText");
		GUILayout.BeginHorizontal();
		GUILayout.Label("like this one.", "BigText");
		GUILayout.EndHorizontal();
		GUILayout.EndVertical();
		GUI.DragWindow(new Rect(0, 0, 10000, 10000));
	}

	public virtual void OnGUI()
	{
		// The skin is assigned on every call because a GUI.skin assignment applies only within the
		// current OnGUI pass.
		GUI.skin = mySkin;
		GUI.Label(TestBackground, string.Empty, "Background");
		if (doWindow0)
		{
			// Window IDs 0, 1 and 2 must stay distinct; GUI.Window returns the rect after any
			// drag, so it is written back.
			windowRect0 = GUI.Window(0, windowRect0, DoMyWindow0, string.Empty);
		}
		GUI.BeginGroup(new Rect(0, 0, 100, 100));
		GUI.EndGroup();
		if (doWindow1)
		{
			windowRect1 = GUI.Window(1, windowRect1, DoMyWindow1, string.Empty);
		}
		GUI.BeginGroup(new Rect(0, 0, 100, 100));
		GUI.EndGroup();
		if (doWindow2)
		{
			windowRect2 = GUI.Window(2, windowRect2, DoMyWindow2, string.Empty);
		}
		GUI.BeginGroup(new Rect(0, 0, 100, 100));
		GUI.EndGroup();
	}
}
