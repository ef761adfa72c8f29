/*
 * Single panel hidden on Awake; Block shows it in front of the other panels, and Unblock hides it
 * again.
 */
using UnityEngine;

public class pnlBlocker : MonoBehaviour {

	public static pnlBlocker me;

	// Use this for initialization
	void Awake () {
		pnlBlocker.me = this;
		me.gameObject.SetActive(false);
	}
	
	public static void Block() {
		me.gameObject.SetActive(true);
		me.GetComponent<dfPanel>().BringToFront();
	}
	public static void Unblock() {
		me.gameObject.SetActive(false);
	}
}
