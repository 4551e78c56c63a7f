/*
 * Wraps a Worksheet and maps each property onto it. Left and Top map to the scroll row and scroll
 * column. The two scale properties map to the default column and row counts, with a 10 to 400
 * range check. The boolean properties map to single display or outline flag bits. No state is held
 * here, so every read shows the sheet's current values and every write changes the sheet.
 */
using System;

internal sealed class ShapeProperties
{
    private Worksheet sheet;

    internal ShapeProperties(Worksheet sheet)
    {
        this.sheet = sheet;
    }

    public int Left()
    {
        return sheet.ScrollRow;
    }

    public void Left(int value)
    {
        sheet.ScrollRow = value;
    }

    public int Top()
    {
        return sheet.ScrollColumn;
    }

    public void Top(int value)
    {
        sheet.ScrollColumn = value;
    }

    public int HorizontalScale()
    {
        return sheet.DefaultColumnCount;
    }

    public void HorizontalScale(int value)
    {
        // Values outside 10 to 400 inclusive throw ArgumentOutOfRangeException before the sheet is
        // touched; 9 throws, while 10 and 400 are stored.
        if (value < 10 || value > 400)
        {
            throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351981128), value, EmbeddedStrings.GetString(-1351981137));
        }

        sheet.DefaultColumnCount = value;
    }

    public int VerticalScale()
    {
        return sheet.DefaultRowCount;
    }

    public void VerticalScale(int value)
    {
        if (value < 10 || value > 400)
        {
            throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351981117), value, EmbeddedStrings.GetString(-1351981066));
        }

        sheet.DefaultRowCount = value;
    }

    /// <summary>
    /// Each display property uses its own single-bit value (1, 2, 4, 16, 64, 128 or 2048), and no
    /// two properties share one.
    /// </summary>
    public bool Locked()
    {
        return sheet.HasDisplayFlag((SheetFlags)1);
    }

    public void Locked(bool value)
    {
        sheet.SetDisplayFlag(value, (SheetFlags)1);
    }

    public bool Hidden()
    {
        return sheet.HasDisplayFlag((SheetFlags)2);
    }

    public void Hidden(bool value)
    {
        sheet.SetDisplayFlag(value, (SheetFlags)2);
    }

    public bool Printable()
    {
        return sheet.HasDisplayFlag((SheetFlags)4);
    }

    public void Printable(bool value)
    {
        sheet.SetDisplayFlag(value, (SheetFlags)4);
    }

    public bool Selectable()
    {
        return sheet.HasDisplayFlag((SheetFlags)16);
    }

    public void Selectable(bool value)
    {
        sheet.SetDisplayFlag(value, (SheetFlags)16);
    }

    public bool Filled()
    {
        return sheet.HasDisplayFlag((SheetFlags)64);
    }

    public void Filled(bool value)
    {
        sheet.SetDisplayFlag(value, (SheetFlags)64);
    }

    public bool Outlined()
    {
        return sheet.HasDisplayFlag((SheetFlags)128);
    }

    public void Outlined(bool value)
    {
        sheet.SetDisplayFlag(value, (SheetFlags)128);
    }

    public bool Shadowed()
    {
        return sheet.HasDisplayFlag((SheetFlags)2048);
    }

    public void Shadowed(bool value)
    {
        sheet.SetDisplayFlag(value, (SheetFlags)2048);
    }

    /// <summary>
    /// Bordered and Transparent use values 64 and 128 of the separate outline flags, which are
    /// distinct from the display flags with the same numbers.
    /// </summary>
    public bool Bordered()
    {
        return sheet.HasOutlineFlag((AddressInfo)64);
    }

    public void Bordered(bool value)
    {
        sheet.SetOutlineFlag(value, (AddressInfo)64);
    }

    public bool Transparent()
    {
        return sheet.HasOutlineFlag((AddressInfo)128);
    }

    public void Transparent(bool value)
    {
        sheet.SetOutlineFlag(value, (AddressInfo)128);
    }
}
