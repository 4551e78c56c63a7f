/*
 * Builds bound values through three static factories. Named and tagged values carry a text and a
 * flag. Range values carry a start and an end, and leave text null and flag false.
 */
using System;

internal sealed class BoundValue : BindingBase
{
    private bool flag;

    private string text;

    internal BoundValue(string name, ConditionKind kind)
        : base(name, kind)
    {
    }

    /// <summary>
    /// The named and tagged factories use this parameterless constructor, then fill the fields one
    /// by one.
    /// </summary>
    internal BoundValue()
    {
    }

    internal static BoundValue CreateNamed(string name, Annotation annotation, string text, bool flag)
    {
        BoundValue boundValue = new BoundValue();
        boundValue.Z(name);
        boundValue.Z(ConditionKind.Named);
        boundValue.Z(annotation);
        boundValue.text = text;
        boundValue.flag = flag;
        return boundValue;
    }

    internal static BoundValue CreateTagged(string name, Annotation annotation, string text, bool flag)
    {
        BoundValue boundValue = new BoundValue();
        boundValue.Z(name);
        boundValue.Z(ConditionKind.Tagged);
        boundValue.Z(annotation);
        boundValue.text = text;
        boundValue.flag = flag;
        return boundValue;
    }

    internal static BoundValue CreateRange(string name, Annotation annotation, long start, long end)
    {
        // Only the range factory passes the name and kind to the base constructor; text and flag
        // keep their defaults.
        BoundValue boundValue = new BoundValue(name, ConditionKind.Range);
        boundValue.Z(name);
        boundValue.Z(annotation);
        boundValue.Z(start);
        boundValue.u(end);
        return boundValue;
    }
}
