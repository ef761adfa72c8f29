/*
 * Empty MonoBehaviour with no members; as a component it does nothing.
 */
using System;
using UnityEngine;

[Serializable]
public class J_EasyJoystickTemplate : MonoBehaviour
{
}
