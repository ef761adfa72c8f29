/*
 * Holds a button's icon, normal label and low-res label. SetLowRes shows either the icon with the
 * normal label or the low-res label alone. Clone copies icon, visibility, text and label names
 * from another popup; copying the names makes Translate look up the source's keys.
 */
using UnityEngine;

public class WidePopup : MonoBehaviour {
	public dfLabel labelNormal;
	public dfLabel labelLowRes;
	public dfSprite icon;
	public void Start() {
		labelLowRes.TextScale = 0.6F;
		labelNormal.TextScale = 0.5F;
	}
	public void SetLowRes(bool set) {
		if (set) {
			icon.IsVisible = false;
			labelLowRes.IsVisible = true;
			labelNormal.IsVisible = false;
		} else {
			icon.IsVisible = true;
			labelLowRes.IsVisible = false;
			labelNormal.IsVisible = true;
		}
	}
	public void Clone(WidePopup other) {
		icon.IsVisible = other.icon.IsVisible;
		icon.SpriteName = other.icon.SpriteName;
		labelLowRes.IsVisible = other.labelLowRes.IsVisible;
		labelLowRes.Text = other.labelLowRes.Text;
		labelNormal.IsVisible = other.labelNormal.IsVisible;
		labelNormal.Text = other.labelNormal.Text;
		labelLowRes.name = other.labelLowRes.name;
		labelNormal.name = other.labelNormal.name;
	}
	public void Translate() {
		UIManager.Translate(labelNormal.gameObject);
		UIManager.Translate(labelLowRes.gameObject);
	}
}
