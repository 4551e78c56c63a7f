/*
 * Holds a set of integer layout counters plus Scale, Minimum and Maximum. Those three start at 1
 * and the rest at 0. ToString renders all of them for inspection, using GetValue() to pick a
 * label, while subclasses must implement ApplyValue.
 */
using System;

internal abstract partial class StatisticsBase
{
    public int Index;
    public int Offset;
    public int Extent;
    public int Length;
    /// <summary>
    /// Parent is the only field ToString leaves out.
    /// </summary>
    public CellValue Parent;
    public int Level;
    public int Priority;
    public int Count;
    public int Capacity;
    public int Rank;
    public int Order;
    public int Weight;
    public float Scale = 1f;
    public double Minimum = 1.0;
    public double Maximum = 1.0;
    public abstract void ApplyValue(object value);
    protected StatisticsBase()
    {
    }
    public override string ToString()
    {
        string text = string.Empty;
        // Only results 0, 1, 3 and 4 have labels; any other value, such as 2, leaves the label
        // empty while the rest of the string is still built.
        switch (this.GetValue())
        {
            case 0:
                text = EmbeddedStrings.GetString(-1351888959);
                break;
            case 1:
                text = EmbeddedStrings.GetString(-1351888915);
                break;
            case 3:
                text = EmbeddedStrings.GetString(-1351888927);
                break;
            case 4:
                text = EmbeddedStrings.GetString(-1351889389);
                break;
        }
        // Length is written before Extent, not in declaration order, and Scale, Minimum and
        // Maximum use the current culture's number format, so the decimal separator can differ
        // between machines.
        return string.Concat(new string[]
        {
            EmbeddedStrings.GetString(-1352131513),
            this.Index.ToString(),
            EmbeddedStrings.GetString(-1351881153),
            this.Offset.ToString(),
            EmbeddedStrings.GetString(-1351904159),
            this.Length.ToString(),
            EmbeddedStrings.GetString(-1352019671),
            this.Extent.ToString(),
            EmbeddedStrings.GetString(-1351904109),
            this.Level.ToString(),
            EmbeddedStrings.GetString(-1351881177),
            this.Priority.ToString(),
            EmbeddedStrings.GetString(-1351904121),
            this.Count.ToString(),
            EmbeddedStrings.GetString(-1351889305),
            this.Capacity.ToString(),
            EmbeddedStrings.GetString(-1351904072),
            this.Scale.ToString(),
            EmbeddedStrings.GetString(-1351904091),
            this.Minimum.ToString(),
            EmbeddedStrings.GetString(-1351904052),
            this.Maximum.ToString(),
            EmbeddedStrings.GetString(-1351889258),
            text,
            EmbeddedStrings.GetString(-1351904006),
            this.Rank.ToString(),
            EmbeddedStrings.GetString(-1351904021),
            this.Order.ToString(),
            EmbeddedStrings.GetString(-1351903466),
            this.Weight.ToString()
        });
    }
}
