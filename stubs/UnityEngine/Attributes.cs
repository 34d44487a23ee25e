// Stand-in for UnityEngine's scripting attributes (headless engine stand-in).
using System;

namespace UnityEngine;
public sealed class SerializeField : Attribute { }
public sealed class HideInInspector : Attribute { }
public sealed class ExecuteInEditMode : Attribute { }
// Base class for inspector drawing attributes; game code derives its own from it.
public abstract class PropertyAttribute : Attribute { public int order { get; set; } }
[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
public class HeaderAttribute : PropertyAttribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = true)]
public class SpaceAttribute : PropertyAttribute { public readonly float height; public SpaceAttribute() : this(8f) { } public SpaceAttribute(float height) { this.height = height; } }
public sealed class RangeAttribute : PropertyAttribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
public class TooltipAttribute : PropertyAttribute { public readonly string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }
/// <summary>
/// Only the one-name constructor exists; Unity's ContextMenu also takes validate-function and
/// priority arguments.
/// </summary>
public sealed class ContextMenu : Attribute { public readonly string menuItem; public ContextMenu(string itemName) { menuItem = itemName; } }
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public sealed class RequireComponent : Attribute {
    public Type m_Type0, m_Type1, m_Type2;
    public RequireComponent(Type requiredComponent, Type requiredComponent2 = null, Type requiredComponent3 = null) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
}
