/*
 * A worksheet cell keeps its value, style and border either in its own fields or, once
 * AttachReference has run, in the BorderedCell held as content. While attached, those reads and
 * writes are forwarded to that object, until Detach copies value and style back. Text set through
 * DrawText becomes a FormulaRecord, and value reads and writes pass through such a record when
 * present. The label, style, image adapter and border are created on first use. Image and border
 * objects are handed to the sheet's row store and merge-cell collection when created or replaced.
 */
using System;
using System.Text;

internal sealed class Cell : Renderer
{
    // Fields
    private object content;
    /// <summary>
    /// Local style, used only while content is not a BorderedCell; null counts as default in
    /// IsStyleDefault.
    /// </summary>
    private StyleHandle style;
    private ShapeAdapter shape;
    /// <summary>
    /// Local border, likewise bypassed while the cell is attached.
    /// </summary>
    private ServiceEndpoint border;
    /// <summary>
    /// Cached result of FindCellAddress, computed on the first GetLabel call.
    /// </summary>
    private string label;

    // Methods
    internal Cell(Worksheet sheet) : base(sheet)
    {
        this.label = null;
    }

    /// <summary>
    /// Copies the unwrapped value, so a copy of an attached cell is never itself attached. Style,
    /// image and border go through the setters, so they are registered with this sheet.
    /// </summary>
    internal Cell(Worksheet sheet, Cell source) : base(sheet)
    {
        content = source.Context();
        DrawShape(((Renderer)source).DrawShape());
        this.label = null;
        if (source.shape != null)
        {
            DrawImage(source.shape);
        }
        if (source.border != null)
        {
            this.SetBorder(source.border);
        }
    }

    public override void DrawRun(BorderEdges edges, SkiaSharp.SKColor color, BorderStyle3 lineStyle)
    {
        DrawShape().Protection().Z(edges, color, lineStyle);
    }

    public override object DrawObject()
    {
        object current = this.Context();
        // A formula-backed value is read through its record rather than returned as the record
        // itself.
        if (current is FormulaRecord)
        {
            current = ((FormulaRecord)current).Z();
        }
        return current;
    }

    public override void DrawObject(object value)
    {
        if (value != null)
        {
            Workbook.Z(value);
        }
        object current = this.Context();
        // Writing to a formula cell goes into the record, so the formula object is kept and
        // MarkMultiline is not called.
        if (current is FormulaRecord)
        {
            ((FormulaRecord)current).Z(value);
            return;
        }
        this.SetContent(value);
        base.MarkMultiline(value);
    }

    /// <summary>
    /// Follows an attached BorderedCell to its value; otherwise returns content as it is.
    /// </summary>
    internal object Context()
    {
        if (content is BorderedCell)
        {
            return ((BorderedCell)content).Context();
        }
        return content;
    }

    internal void SetContent(object newContent)
    {
        if (content is BorderedCell)
        {
            ((BorderedCell)content).Value(newContent);
            return;
        }
        content = newContent;
    }

    /// <summary>
    /// Cached after the first lookup.
    /// </summary>
    public string GetLabel()
    {
        if (this.label == null)
        {
            this.label = base.Context().FindCellAddress(this);
        }
        return this.label;
    }

    public override StyleHandle DrawShape()
    {
        if (content is BorderedCell)
        {
            return ((Renderer)(BorderedCell)content).DrawShape();
        }
        if (style == null)
        {
            // Created lazily from the style table's row buffer.
            style = new StyleHandle(base.Context().GetStyleTable().GetRowBuffer());
        }
        return style;
    }

    public override void DrawShape(StyleHandle newStyle)
    {
        if (content is BorderedCell)
        {
            ((BorderedCell)content).DrawShape(newStyle);
            return;
        }
        // Stores a new StyleHandle built from newStyle and the row buffer, not newStyle itself.
        style = new StyleHandle(newStyle, (WeakRegistry)base.Context().GetStyleTable().GetRowBuffer());
    }

    public override bool IsStyleDefault()
    {
        return style == null || style.IsDefault();
    }

    public CellRange GetReference()
    {
        if (content is BorderedCell)
        {
            return (BorderedCell)content;
        }
        return null;
    }

    internal void AttachReference(BorderedCell reference)
    {
        // The reference keeps its own value if it has one. Only an empty reference receives this
        // cell's content and any non-default style before content is replaced.
        if (((Renderer)reference).DrawObject() == null && content != null)
        {
            reference.Value(content);
            if (style != null && !style.IsDefault())
            {
                reference.DrawShape(style);
            }
        }
        this.SetReference(reference);
    }

    internal void SetReference(BorderedCell reference)
    {
        content = reference;
    }

    internal void Detach()
    {
        // Throws when the cell is not attached; on success the reference's value and style become
        // local again.
        var reference = content as BorderedCell;
        if (reference == null)
        {
            throw new System.Exception(EmbeddedStrings.GetString(-1351977986));
        }
        content = reference.Context();
        style = new StyleHandle(((Renderer)reference).DrawShape(), (WeakRegistry)base.Context().GetStyleTable().GetRowBuffer());
    }

    public static System.DateTime ToDateTime(double serial, bool use1904)
    {
        // NaN or infinite serials return this base date unchanged.
        System.DateTime baseDate = Workbook.muw(use1904);
        if (double.IsNaN(serial) || double.IsInfinity(serial))
        {
            return baseDate;
        }
        // Splits the serial into whole days and a fraction in milliseconds, at 86,400,000 per day.
        // Serial 3.25 gives the base date plus 1 day and 6 hours.
        long days = (long)serial;
        double milliseconds = (serial - days) * 8.64E+07;
        System.DateTime result;
        try
        {
            result = baseDate.AddDays((double)(days - 2L));
            result = result.AddMilliseconds(milliseconds);
        }
        catch (System.Exception)
        {
            // A result outside DateTime's range makes AddDays or AddMilliseconds throw, and the
            // base date is returned instead.
            result = baseDate;
        }
        return result;
    }

    public static bool IsSimpleValue(object candidate)
    {
        // candidate must not be null, since GetType is called on it first.
        var candidateType = candidate.GetType();
        if (candidateType.IsEnum)
        {
            return true;
        }
        // Only these exact types count as simple, plus any enum.
        if (candidate is System.DBNull || candidate is byte || candidate is sbyte || candidate is short || candidate is ushort || candidate is long || candidate is ulong || candidate is uint || candidate is int || candidate is float || candidate is double || candidate is bool || candidate is char || candidate is StringBuilder || candidate is decimal || candidate is System.DateTime || candidate is string || candidate is TextPartCollection)
        {
            return true;
        }
        return false;
    }

    public override string DrawText()
    {
        FormulaRecord formula = this.Context() as FormulaRecord;
        if (formula != null)
        {
            return formula.lwh();
        }
        return null;
    }

    public override void DrawText(string text)
    {
        // Null or empty text clears the value instead of creating a formula.
        if (text == null || text == string.Empty)
        {
            this.SetContent((object)null);
            return;
        }
        this.SetContent((object)new FormulaRecord(text, base.Context()));
    }

    internal FormulaRecord GetValueHolder()
    {
        var current = this.Context();
        if (current is FormulaRecord)
        {
            return (FormulaRecord)current;
        }
        return null;
    }

    public override ShapeAdapter DrawImage()
    {
        // An empty adapter is created on first use and handed to the row store.
        if (shape == null)
        {
            shape = new ShapeAdapter(null);
            base.Context().GetRowStore().Z(shape);
        }
        return shape;
    }

    public override void DrawImage(ShapeAdapter image)
    {
        // An existing adapter is reused; its previous shape is passed to the row store before the
        // new one.
        if (shape != null)
        {
            base.Context().GetRowStore().Z((CellLayout)shape.GetShape());
        }
        else
        {
            shape = new ShapeAdapter((image == null) ? null : image.Theme);
        }
        if (image != null)
        {
            base.Context().GetRowStore().Z(shape, new TextRecord2(image.GetShape()));
            return;
        }
        // A null image drops the adapter.
        shape = null;
    }

    internal bool HasOutline()
    {
        return shape != null;
    }

    public ServiceEndpoint GetBorder()
    {
        // A border is created on first use and registered with the merge-cell collection.
        if (BorderValue() == null)
        {
            SetBorderValue(new ServiceEndpoint());
            base.Context().GetMergeCells().Z(BorderValue());
        }
        return BorderValue();
    }

    public void SetBorder(ServiceEndpoint newBorder)
    {
        // The old border is passed to the merge-cell collection before it is replaced; a non-null
        // argument is wrapped in a new ServiceEndpoint.
        if (BorderValue() != null)
        {
            base.Context().GetMergeCells().u(BorderValue());
        }
        if (newBorder != null)
        {
            SetBorderValue(new ServiceEndpoint(newBorder));
            base.Context().GetMergeCells().Z(BorderValue());
            return;
        }
        SetBorderValue((ServiceEndpoint)null);
    }

    internal bool HasBorder()
    {
        return BorderValue() != null;
    }

    /// <summary>
    /// Border reads and writes go to the attached reference when there is one.
    /// </summary>
    internal ServiceEndpoint BorderValue()
    {
        if (content is BorderedCell)
        {
            return ((BorderedCell)content).Owner();
        }
        return border;
    }

    internal void SetBorderValue(ServiceEndpoint newBorder)
    {
        if (content is BorderedCell)
        {
            ((BorderedCell)content).Owner(newBorder);
            return;
        }
        border = newBorder;
    }
}
