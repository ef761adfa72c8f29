/*
 * Clicking this caption navigates to the parent BodyLabel's target unless a UI control is under
 * the mouse.
 */
using UnityEngine;

public class BodyLabelText : MonoBehaviour {

	void OnMouseDown()
	{
        if (dfInputManager.ControlUnderMouse == null)
        {
            SolarManager.NavigateTo(transform.parent.GetComponent<BodyLabel>().target.gameObject, false);
        }
	}
}
