/*
 * Empty MonoBehaviour holding no fields or methods, so it adds no behavior.
 */
using System;
using UnityEngine;

[Serializable]
public class J_EasyTouchTemplate : MonoBehaviour
{
}
