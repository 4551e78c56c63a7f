/*
 * Page setup values for printing: paper size, scale, copies, four margins held as 16-bit unsigned
 * values, a first page number, a set of bit flags and an AffineTransform of six default values.
 * Several setters also clear bit 4 of the flags. The left and right margin setters mark
 * marginsChanged, while SetScalePercent clears it, so the order of setter calls decides the final
 * state. The copy constructor copies every field, and Equals and GetHashCode use the same twenty
 * values, so a copy compares equal to its source.
 */
using System;

internal sealed class PageSetupOptions
{
    /// <summary>
    /// Bit flags handled through DataConvert: 1 left to right, 2 portrait, 8 black and white, 16
    /// draft, 32 print notes, 128 uses first page, 512 notes at end. No setter here sets bit 4 or
    /// bit 64; several clear them.
    /// </summary>
    internal PageSetupFlags orientation;

    internal ushort paperSize;

    /// <summary>
    /// Percent, 100 by default. SetScalePercent accepts only 10 to 400, but the copy constructor
    /// copies the value without a check.
    /// </summary>
    internal int scalePercent;

    internal ushort copies;

    internal ushort leftMargin;

    internal ushort rightMargin;

    internal ushort topMargin;

    internal ushort bottomMargin;

    internal ushort firstPage;

    /// <summary>
    /// Set true by SetLeftMargin and SetRightMargin and cleared by SetScalePercent; apart from
    /// SetMarginsChanged, no other setter touches it.
    /// </summary>
    internal bool marginsChanged;

    /// <summary>
    /// A struct value, copied on assignment; it defaults to A=1.9, B=1.9, C=1.8, D=1.8, E=0.5,
    /// F=0.5.
    /// </summary>
    public AffineTransform margins;

    private bool optionA;

    private bool optionB;

    private bool optionC;

    private bool optionD;

    /// <summary>
    /// Defaults are the Portrait flags value, 100 percent, one copy and first page 1. Paper size,
    /// the four margins, marginsChanged and the four options start at zero or false.
    /// </summary>
    internal PageSetupOptions()
    {
        this.orientation = PageSetupFlags.Portrait;
        this.scalePercent = 100;
        this.copies = 1;
        this.firstPage = 1;
        AffineTransform defaults = default(AffineTransform);
        defaults.SetElementA(1.9);
        defaults.SetElementB(1.9);
        defaults.SetElementC(1.8);
        defaults.SetElementD(1.8);
        defaults.SetElementE(0.5);
        defaults.SetElementF(0.5);
        this.margins = defaults;
    }

    /// <summary>
    /// Starts from the same defaults as the parameterless constructor and then overwrites every
    /// field from source, so none of the defaults survive; a null source throws.
    /// </summary>
    internal PageSetupOptions(PageSetupOptions source)
    {
        this.orientation = PageSetupFlags.Portrait;
        this.scalePercent = 100;
        this.copies = 1;
        this.firstPage = 1;
        AffineTransform defaults = default(AffineTransform);
        defaults.SetElementA(1.9);
        defaults.SetElementB(1.9);
        defaults.SetElementC(1.8);
        defaults.SetElementD(1.8);
        defaults.SetElementE(0.5);
        defaults.SetElementF(0.5);
        this.margins = defaults;
        this.orientation = source.orientation;
        this.paperSize = source.paperSize;
        this.scalePercent = source.scalePercent;
        this.copies = source.copies;
        this.leftMargin = source.leftMargin;
        this.rightMargin = source.rightMargin;
        this.topMargin = source.topMargin;
        this.bottomMargin = source.bottomMargin;
        this.firstPage = source.firstPage;
        this.marginsChanged = source.marginsChanged;
        // margins is a struct, so the copy gets its own elements, and later changes on either side
        // do not affect the other.
        this.margins = source.margins;
        // The options go through their setters; their order has no effect because each setter
        // touches only its own field.
        this.SetOptionD(source.GetOptionD());
        this.SetOptionC(source.GetOptionC());
        this.SetOptionA(source.GetOptionA());
        this.SetOptionB(source.GetOptionB());
    }

    public bool GetOptionA()
    {
        return this.optionA;
    }

    public void SetOptionA(bool value)
    {
        this.optionA = value;
    }

    public bool GetOptionB()
    {
        return this.optionB;
    }

    public void SetOptionB(bool value)
    {
        this.optionB = value;
    }

    public bool GetOptionC()
    {
        return this.optionC;
    }

    public void SetOptionC(bool value)
    {
        this.optionC = value;
    }

    public bool GetOptionD()
    {
        return this.optionD;
    }

    public void SetOptionD(bool value)
    {
        this.optionD = value;
    }

    public int GetScalePercent()
    {
        return this.scalePercent;
    }

    public void SetScalePercent(int value)
    {
        // Inclusive range: 10 and 400 pass, while 9 or 401 throws ArgumentOutOfRangeException
        // before any field changes.
        if (value < 10 || value > 400)
        {
            throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351981570), value, EmbeddedStrings.GetString(-1351981579));
        }
        this.scalePercent = value;
        // A valid scale also clears bit 4 and resets marginsChanged, undoing a mark left by the
        // margin setters. For example, SetLeftMargin followed by SetScalePercent(100) leaves
        // marginsChanged false.
        this.orientation = (PageSetupFlags)DataConvert.SetFlags16((ushort)this.orientation, 4, false);
        this.SetMarginsChanged(false);
    }

    public bool GetMarginsChanged()
    {
        return this.marginsChanged;
    }

    public void SetMarginsChanged(bool value)
    {
        this.marginsChanged = value;
    }

    public kG GetPaperSize()
    {
        return (kG)this.paperSize;
    }

    public void SetPaperSize(kG value)
    {
        // The kG value is stored as a 16-bit number, and GetPaperSize casts back whatever was
        // stored.
        this.paperSize = (ushort)value;
        this.orientation = (PageSetupFlags)DataConvert.SetFlags16((ushort)this.orientation, 4, false);
    }

    public int GetCopies()
    {
        return this.copies;
    }

    public void SetCopies(int value)
    {
        // The cast keeps only the low 16 bits, so 70000 is stored as 4464 and -1 as 65535. The
        // margin and first page setters truncate the same way.
        this.copies = (ushort)value;
    }

    public int GetLeftMargin()
    {
        return this.leftMargin;
    }

    public void SetLeftMargin(int value)
    {
        this.leftMargin = (ushort)value;
        // Marks the margins as changed. SetTopMargin clears bit 4 instead, and SetBottomMargin
        // only stores its value.
        SetMarginsChanged(true);
    }

    public int GetRightMargin()
    {
        return this.rightMargin;
    }

    public void SetRightMargin(int value)
    {
        this.rightMargin = (ushort)value;
        SetMarginsChanged(true);
    }

    public bool IsLeftToRight()
    {
        return DataConvert.HasAnyFlag16((ushort)this.orientation, 1);
    }

    public void SetLeftToRight(bool value)
    {
        this.orientation = (PageSetupFlags)DataConvert.SetFlags16((ushort)this.orientation, 1, value);
    }

    public bool IsPortrait()
    {
        return DataConvert.HasAnyFlag16((ushort)this.orientation, 2);
    }

    public void SetPortrait(bool value)
    {
        // Besides setting or clearing bit 2, this also clears bits 4 and 64, whatever value is
        // passed.
        this.orientation = (PageSetupFlags)DataConvert.SetFlags16((ushort)this.orientation, 2, value);
        this.orientation = (PageSetupFlags)DataConvert.SetFlags16((ushort)this.orientation, 4, false);
        this.orientation = (PageSetupFlags)DataConvert.SetFlags16((ushort)this.orientation, 64, false);
    }

    public bool IsBlackAndWhite()
    {
        return DataConvert.HasAnyFlag16((ushort)this.orientation, 8);
    }

    public void SetBlackAndWhite(bool value)
    {
        this.orientation = (PageSetupFlags)DataConvert.SetFlags16((ushort)this.orientation, 8, value);
    }

    public bool IsDraft()
    {
        return DataConvert.HasAnyFlag16((ushort)this.orientation, 16);
    }

    public void SetDraft(bool value)
    {
        this.orientation = (PageSetupFlags)DataConvert.SetFlags16((ushort)this.orientation, 16, value);
    }

    public bool GetPrintNotes()
    {
        return DataConvert.HasAnyFlag16((ushort)this.orientation, 32);
    }

    public void SetPrintNotes(bool value)
    {
        this.orientation = (PageSetupFlags)DataConvert.SetFlags16((ushort)this.orientation, 32, value);
    }

    internal bool UsesFirstPage()
    {
        return DataConvert.HasAnyFlag16((ushort)this.orientation, 128);
    }

    internal void SetUsesFirstPage(bool value)
    {
        this.orientation = (PageSetupFlags)DataConvert.SetFlags16((ushort)this.orientation, 128, value);
    }

    public bool IsNotesAtEnd()
    {
        return DataConvert.HasAnyFlag16((ushort)this.orientation, 512);
    }

    public void SetNotesAtEnd(bool value)
    {
        this.orientation = (PageSetupFlags)DataConvert.SetFlags16((ushort)this.orientation, 512, value);
    }

    public int GetTopMargin()
    {
        return this.topMargin;
    }

    public void SetTopMargin(int value)
    {
        this.topMargin = (ushort)value;
        this.orientation = (PageSetupFlags)DataConvert.SetFlags16((ushort)this.orientation, 4, false);
    }

    internal int GetBottomMargin()
    {
        return this.bottomMargin;
    }

    internal void SetBottomMargin(int value)
    {
        // The only margin setter that leaves both the flags and marginsChanged untouched.
        this.bottomMargin = (ushort)value;
    }

    internal int GetFirstPage()
    {
        return this.firstPage;
    }

    internal void SetFirstPage(int value)
    {
        this.firstPage = (ushort)value;
        this.orientation = (PageSetupFlags)DataConvert.SetFlags16((ushort)this.orientation, 4, false);
    }

    public override int GetHashCode()
    {
        // XOR of the same twenty values that Equals compares, so equal instances hash alike;
        // scalePercent is already an int and is used as it is.
        return this.margins.GetElementB().GetHashCode() ^ this.marginsChanged.GetHashCode() ^ this.rightMargin.GetHashCode() ^ this.leftMargin.GetHashCode() ^ this.margins.GetElementE().GetHashCode() ^ this.margins.GetElementF().GetHashCode() ^ this.margins.GetElementC().GetHashCode() ^ this.firstPage.GetHashCode() ^ this.paperSize.GetHashCode() ^ this.topMargin.GetHashCode() ^ this.margins.GetElementD().GetHashCode() ^ this.scalePercent ^ this.orientation.GetHashCode() ^ this.copies.GetHashCode() ^ this.margins.GetElementA().GetHashCode() ^ this.bottomMargin.GetHashCode() ^ this.GetOptionD().GetHashCode() ^ this.GetOptionC().GetHashCode() ^ this.GetOptionA().GetHashCode() ^ this.GetOptionB().GetHashCode();
    }

    public override bool Equals(object obj)
    {
        PageSetupOptions other = obj as PageSetupOptions;
        // Null or another type gives false. Otherwise every field, the four options and all six
        // margin elements must match, with the doubles compared by ==.
        return other != null && this.margins.GetElementB() == other.margins.GetElementB() && this.marginsChanged == other.marginsChanged && this.rightMargin == other.rightMargin && this.leftMargin == other.leftMargin && this.margins.GetElementE() == other.margins.GetElementE() && this.margins.GetElementF() == other.margins.GetElementF() && this.margins.GetElementC() == other.margins.GetElementC() && this.firstPage == other.firstPage && this.paperSize == other.paperSize && this.topMargin == other.topMargin && this.margins.GetElementD() == other.margins.GetElementD() && this.scalePercent == other.scalePercent && this.orientation == other.orientation && this.copies == other.copies && this.margins.GetElementA() == other.margins.GetElementA() && this.bottomMargin == other.bottomMargin && this.GetOptionD() == other.GetOptionD() && this.GetOptionC() == other.GetOptionC() && this.GetOptionA() == other.GetOptionA() && this.GetOptionB() == other.GetOptionB();
    }
}
