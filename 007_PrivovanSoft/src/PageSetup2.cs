/*
 * Mutable holder of page output settings with unchecked Get/Set pairs; ResetDefaults, run by the
 * constructor and callable later, writes every field, including replacing the columns list and the
 * Regions dictionary with new empty ones. Each getter returns exactly what the last setter or
 * reset stored.
 */
using System.Collections.Generic;
using System.Drawing;

sealed class PageSetup2
{
    OutputFormat2 mode;
    PaperSize style;
    double scale;

    double offsetX;
    double offsetY;
    Size viewSize;
    bQ margins;

    CqFlag layout;
    List<int> columns;

    /// <summary>
    /// The initializer matches what ResetDefaults writes, so construction and a later reset both
    /// give 1000.
    /// </summary>
    private int limit = 1000;
    private bool enabled = true;

    internal PageSetup2()
    {
        this.ResetDefaults();
    }

    internal void SetMode(OutputFormat2 value) { this.mode = value; }
    internal OutputFormat2 GetMode() { return this.mode; }

    internal void SetStyle(PaperSize value) { this.style = value; }
    internal PaperSize GetStyle() { return this.style; }

    internal void SetScale(double value) { this.scale = value; }
    internal double GetScale() { return this.scale; }

    internal void SetOffsetX(double value) { this.offsetX = value; }
    internal double GetOffsetX() { return this.offsetX; }

    internal void SetOffsetY(double value) { this.offsetY = value; }
    internal double GetOffsetY() { return this.offsetY; }

    internal void SetViewSize(Size value) { this.viewSize = value; }
    internal Size GetViewSize() { return this.viewSize; }

    internal void SetMargins(bQ value) { this.margins = value; }
    internal bQ GetMargins() { return this.margins; }

    internal void SetLayout(CqFlag value) { this.layout = value; }
    internal CqFlag GetLayout() { return this.layout; }

    /// <summary>
    /// Returns the stored list itself, so adding to it changes this object's state.
    /// </summary>
    internal List<int> GetColumns() { return this.columns; }
    internal void SetColumns(List<int> value) { this.columns = value; }

    internal int GetLimit() { return this.limit; }
    internal void SetLimit(int value) { this.limit = value; }

    internal bool GetEnabled() { return this.enabled; }
    internal void SetEnabled(bool value) { this.enabled = value; }

    /// <summary>
    /// A value type: changing a copy read from Regions does not update the stored entry, so it must
    /// be written back by key.
    /// </summary>
    internal struct CellBounds
    {
        internal int Left;
        internal int Top;
        internal int Right;
        internal int Bottom;

        internal CellBounds(int left, int top, int right, int bottom)
        {
            this.Left = left;
            this.Top = top;
            this.Right = right;
            this.Bottom = bottom;
        }
    }

    /// <summary>
    /// ResetDefaults replaces this with a new empty dictionary, so references taken earlier keep
    /// the old entries.
    /// </summary>
    internal Dictionary<int, PageSetup2.CellBounds> Regions;

    internal void ResetDefaults()
    {
        // Margins start at -1.0 through Z, U, b and D and at 0.0 through u, y and C; offsets and
        // scale are 0 and the view size is empty.
        SetOffsetY(0.0); SetOffsetX(0.0); SetScale(0.0); SetViewSize(new Size(0, 0)); SetLayout((CqFlag)0); bQ newMargins = new bQ(); newMargins.Z(-1.0); newMargins.U(-1.0); newMargins.b(-1.0); newMargins.D(-1.0); newMargins.u(0.0); newMargins.y(0.0); newMargins.C(0.0); SetMargins(newMargins);
        // Mode 8 and style 4 are cast from numbers; a list given earlier to SetColumns is dropped,
        // not cleared.
        SetMode((OutputFormat2)8); SetStyle((PaperSize)4); SetColumns(new List<int>()); SetLimit(1000); SetEnabled(true); Regions = new Dictionary<int, PageSetup2.CellBounds>();
    }
}
