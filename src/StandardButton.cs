/*
 * Sends a UI click to UIManager, then up the hierarchy with this button.
 */
using UnityEngine;

public class StandardButton : MonoBehaviour {
	public string id;
	public void OnClick(dfControl control, dfMouseEventArgs mouseEvent){
		UIManager.DoButtonClick();
		SendMessageUpwards("OnButtonClick", this);
	}
}
