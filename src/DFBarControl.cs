/*
 * Each frame, converts the sibling dfSlider's value to a 0–1 fraction and pushes it to every
 * non-null bar.
 */
using UnityEngine;
using EnergyBarToolkit;

[ExecuteInEditMode]
public class DFBarControl : MonoBehaviour
{
	public EnergyBar[] bars;
	dfSlider slider;

	void Start ()
	{
		slider = GetComponent<dfSlider> ();
	}

	void Update ()
	{
		// A slider ranging 0–200 at 50 gives 0.25.
		float value = (slider.Value - slider.MinValue) / (slider.MaxValue - slider.MinValue);
		if (bars != null) {
			foreach (var bar in bars) {
				if (bar != null)
					bar.ValueF = value;
			}
		}
	}
}
