/*
 * Serializable occlusion flag and scale, defaulting to unoccluded at 1.0.
 */
using UnityEngine;

[System.Serializable]
public class FlareOcclusion
{
    public bool occluded = false;
    public float occlusionScale = 1.0f;
}
