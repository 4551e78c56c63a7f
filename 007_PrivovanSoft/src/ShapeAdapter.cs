/*
 * Exposes a TextRecord2's text, label and attachment flag, and translates its outer and inner
 * anchor positions into CacheKey values that reference columns and rows of the Theme worksheet.
 * The record must be supplied through SetShape before any accessor is used. Both kinds of bounds
 * share the Theme field and the record's linked flag, so clearing either with null detaches both
 * and makes both getters return null.
 */
using System;

internal sealed class ShapeAdapter
{
    private TextRecord2 shape;
    internal Worksheet Theme;

    internal ShapeAdapter(Worksheet worksheet)
    {
        this.Theme = worksheet;
    }
    public string Title()
    {
        return this.shape.GetText();
    }

    public void Title(string value)
    {
        this.shape.SetText(value);
    }

    public string Caption()
    {
        return this.shape.GetLabel();
    }

    public void Caption(string value)
    {
        this.shape.SetLabel(value);
    }        

    public bool IsLocked()
    {
        return this.shape.IsAttached();
    }

    public void SetLocked(bool value)
    {
        this.shape.SetAttached(value);
    }
    

    internal CacheKey GetOuterBounds()
    {
        TextRecord2 val = this.GetShape();
        if (this.Theme != null)
        {
            // Sizes are multiplied by 12700 and truncated to long; for example, a spacing of 2
            // becomes 25400.
            return new CacheKey(this.Theme.GetColumns()[((CellLayout)(object)val).GetOffsetY()], this.Theme.GetRows()[val.GetSizeX()], (long)((double)val.GetSpacingY() * 12700.0), (long)((double)val.GetExtentX() * 12700.0));
        }
        return null;
    }

    internal void SetOuterBounds(CacheKey bounds)
    {
        TextRecord2 val = this.GetShape();
        if (bounds == null)
        {
            this.Theme = null;
            val.linked = false;
            return;
        }
        // The worksheet comes from the source cell's layout and replaces whatever Theme held
        // before.
        this.Theme = ((ScopedValue)bounds.GetSource()).GetLayout().Z();
        ((CellLayout)(object)val).SetOffsetY(bounds.GetSource().khm());
        // Offsets are divided by 12700 and rounded to the nearest integer, with halves going to
        // even; 19050 gives 2 and 6350 gives 0.
        val.SetSpacingY(System.Convert.ToInt32((double)bounds.GetOffset() / 12700.0));
        val.SetSizeX(bounds.GetTarget().khm());
        val.SetExtentX(System.Convert.ToInt32((double)bounds.GetLimit() / 12700.0));
        val.linked = true;
    }

    internal CacheKey GetInnerBounds()
    {
        TextRecord2 val = this.GetShape();
        if (this.Theme != null)
        {
            return new CacheKey(this.Theme.GetColumns()[val.GetSizeY()], this.Theme.GetRows()[val.GetSpacingX()], (long)((double)val.GetExtentY() * 12700.0), (long)((double)val.GetExtentZ() * 12700.0));
        }
        return null;
    }

    internal void SetInnerBounds(CacheKey bounds)
    {
        TextRecord2 val = this.GetShape();
        if (bounds == null)
        {
            this.Theme = null;
            val.linked = false;
            return;
        }
        this.Theme = ((ScopedValue)bounds.GetSource()).GetLayout().Z();
        val.SetSizeY(bounds.GetSource().khm());
        val.SetExtentY(System.Convert.ToInt32((double)bounds.GetOffset() / 12700.0));
        val.SetSpacingX(bounds.GetTarget().khm());
        val.SetExtentZ(System.Convert.ToInt32((double)bounds.GetLimit() / 12700.0));
        val.linked = true;
    }

    internal TextRecord2 GetShape()
    {
        return this.shape;
    }

    internal void SetShape(TextRecord2 value)
    {
        this.shape = value;
    }

    internal void SetOuterOffset(int value)
    {
        // The value is truncated to 16 bits, so 70000 becomes 4464 and -1 becomes 65535.
        this.shape.SetOffsetX((int)(ushort)value);
    }

    internal void SetInnerOffset(int value)
    {
        this.shape.SetOffsetY((int)(ushort)value);
    }
}
