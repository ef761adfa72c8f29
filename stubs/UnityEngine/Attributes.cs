// Stand-in for Unity's script attributes and small enums (KeyCode, TextAlignment, TextAnchor), plus the UnityEngine.UI and UnityEngine.EventSystems namespaces the scripts import.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

	public enum KeyCode { Escape }

	public enum TextAlignment { Left, Center }
	public enum TextAnchor { UpperCenter, LowerCenter }
}

// Nothing from these two is used; a type in each makes the namespaces exist for the scripts' using directives.
namespace UnityEngine.UI { internal static class Namespace { } }
namespace UnityEngine.EventSystems { internal static class Namespace { } }
