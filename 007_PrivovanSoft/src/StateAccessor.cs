/*
 * Exposes the border and color settings of an AnnotationBase built from a ClonedObject under other
 * accessor names. GetStore reads the border width, GetTransform the border style kind and GetStyle
 * the border dash, while GetOpacity and SetOpacity read and write the color; the remaining setters
 * forward to the base setters of the same name.
 */
using System;

internal sealed class StateAccessor : AnnotationBase
{
    internal StateAccessor(ClonedObject source)
        : base(source)
    {
    }

    public double GetStore()
    {
        return this.GetBorderWidth();
    }

    public void SetBorderWidth(double value)
    {
        base.SetBorderWidth(value);
    }

    public AlignmentKind2 GetTransform()
    {
        return this.GetBorderStyleKind();
    }

    public void SetBorderStyleKind(AlignmentKind2 value)
    {
        base.SetBorderStyleKind(value);
    }

    public WeightedSet GetStyle()
    {
        return this.GetBorderDash();
    }

    public void SetBorderDash(WeightedSet value)
    {
        base.SetBorderDash(value);
    }

    public Nullable<ColorValue> GetOpacity()
    {
        return this.GetColor();
    }

    public void SetOpacity(Nullable<ColorValue> value)
    {
        this.SetColor(value);
    }
}
