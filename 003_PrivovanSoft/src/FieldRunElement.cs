/*
 * A ControlBase created for a container context with CurveDefaults.AA and ElementFlags.Field, and
 * an optional name that defaults to null.
 */
using System.Collections.Concurrent;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

internal sealed class FieldRunElement : ControlBase
{
    public FieldRunElement(ContainerContext context, string name = null) : base(context, CurveDefaults.AA, name, ElementFlags.Field)
    {
    }
}
