/*
 * Makes a Daikon Forge control drive an EnergyBar3DBase so the bar follows the control's
 * placement, size and look. Assigning energyBar sizes the control to the bar's DrawAreaRect and
 * records that rect as the bar's base size. Update refreshes the base size and forces a centered
 * pivot. LateUpdate, which runs after that, moves, rotates and scales the bar to fit the control's
 * corners and copies tint and opacity. When enabled, an anchor that shares its bar with another
 * anchor clones the bar, and destroying an anchor destroys its bar.
 */
using UnityEngine;
using EnergyBarToolkit;

[System.Serializable]
[ExecuteInEditMode]
[AddComponentMenu("Daikon Forge/User Interface/Energy Bar Toolkit")]
public class EnergyBarToolkitDFAnchor : dfControl
{
	[SerializeField]
	EnergyBar3DBase _energyBar;
    [SerializeField]
    float energyBarBaseWidth;
    [SerializeField]
    float energyBarBaseHeight;

    bool dirty;

	public EnergyBar3DBase energyBar
	{
		get { return _energyBar; }
		set
		{
			// Clearing the bar leaves the control's size as it was; only a different non-null bar
			// resizes it.
			if (value == null)
				_energyBar = null;
			else if (_energyBar != value)
			{
				_energyBar = value;
				var rect = energyBar.DrawAreaRect;

				// Width and Height are set from the bar's rect before the base size, so a new bar
				// starts at scale 1 in LateUpdate.
				Width = rect.width;
				Height = rect.height;
                energyBarBaseWidth = rect.width;
                energyBarBaseHeight = rect.height;
			}
		}
	}

    public override void OnEnable()
    {
        base.OnEnable();
        DuplicateFix();
    }

    public override void OnDestroy()
    {
        if (energyBar != null)
        {
            // In a test scene, the energyBar element may have already been destroyed
            // manually by the developer.. this check lets us skip destroying the gameObject if so .. since it already has been destroyed
            MadGameObject.SafeDestroy(energyBar.gameObject);
        }

        base.OnDestroy();
    }

    public override void Update()
	{
		base.Update();

        if (energyBar != null)
        {
            Rect rect = energyBar.DrawAreaRect;
            energyBarBaseWidth = rect.width;
            energyBarBaseHeight = rect.height;

            //New pivot
            energyBar.pivot = EnergyBar3DBase.Pivot.Center;

            //Enabled by default, turn it off
            energyBar.editorSelectable = false;
        }
    }

	public override void LateUpdate()
	{
		base.LateUpdate();

        if(energyBar != null)
        {
            // Corners 0, 1 and 3 are read below as upper-left, upper-right and lower-left.
            Vector3[] corners = GetCorners();

            //Center
            energyBar.transform.position = Center(corners);
            energyBar.transform.rotation = transform.rotation;

            Vector3 upperLeftCorner = corners[0];
            Vector3 upperRightCorner = corners[1];
            Vector3 lowerLeftCorner = corners[3];
            Vector3 parentScale = energyBar.transform.parent.lossyScale;

            //Note measurements are not rounded, so it's possible that there's fractional error.
            float upperRightToUpperLeftDist = Vector3.Distance(upperRightCorner, upperLeftCorner);
            float upperRightToLowerLeftDist = Vector3.Distance(upperRightCorner, lowerLeftCorner);
            //Note we have to divide by our parent scale to make sure to prevent double scaling
            energyBar.transform.localScale = new Vector3(upperRightToUpperLeftDist / parentScale.x / energyBarBaseWidth, upperRightToLowerLeftDist / parentScale.y / energyBarBaseHeight, 1);

            if (IsEnabled == true)
            {
                energyBar.tint = Color;
            }
            else
            {
                energyBar.tint = DisabledColor;
            }

            energyBar.opacity = CalculateOpacity();

            if (IsVisible == false)
            {
                // This runs after the enabled/disabled tint is chosen so a hidden control always
                // ends with a clear tint.
                energyBar.tint = UnityEngine.Color.clear;
            }

            if (dirty == false)
            {
                dirty = true;
            }
            else
            {
                dirty = false;
            }
        }
    }

    public Vector3 Center(Vector3[] corners)
    {
        Vector3 upperLeftCorner = corners[0];
        Vector3 lowerLeftCorner = corners[3];
        // Returns the midpoint of corners 0 and 3, where LateUpdate places the bar.
        return ((upperLeftCorner + lowerLeftCorner) / 2);
    }

    public void ResetDimensions()
    {
        //Get our energy bar
        if (energyBar != null)
        {
            Rect rect = energyBar.DrawAreaRect;

            // Control size is truncated to whole units while the base size keeps the fractional
            // rect.
            Width = (int) rect.width;
            Height = (int) rect.height;
            energyBarBaseWidth = rect.width;
            energyBarBaseHeight = rect.height;
        }
    }

    private void DuplicateFix()
    {
        if(energyBar == null)
        {
            return;
        }

        if (HasDuplicate())
        {
            CopyEnergyBar();
        }
    }

    private bool HasDuplicate()
    {
        // Compares by reference below, so only anchors pointing at the very same bar count.
        EnergyBarToolkitDFAnchor[] anchors = FindObjectsOfType(typeof(EnergyBarToolkitDFAnchor)) as EnergyBarToolkitDFAnchor[];

        foreach (EnergyBarToolkitDFAnchor anchor in anchors)
        {
            if (anchor == this)
                continue;

            if (anchor.energyBar == energyBar)
            {
                //Found duplicate!
                return true;
            }
        }

        return false;
    }

    private void CopyEnergyBar()
    {
        EnergyBar3DBase duplicate = Instantiate(energyBar) as EnergyBar3DBase;
        duplicate.transform.parent = energyBar.transform.parent;

        // The size is saved first because assigning a new bar resizes the control to the bar's
        // rect; restoring it keeps the anchor's current size.
        float width = Width;
        float height = Height;
        energyBar = duplicate;
        
        Width = width;
        Height = height;
    }
}
