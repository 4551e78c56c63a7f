/*
 * Writes a list of fractions as whole percentages, 0.256 as 25%, with an embedded separator
 * between them and nothing for an empty list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

internal sealed class PercentageSeries : ISeriesBase, IWritable
{
    /// <summary>
    /// The caller's list is stored by reference, so later changes to it show in Values and in the
    /// output.
    /// </summary>
    private readonly List<double> values;
    public PercentageSeries(List<double> values)
    {
        this.values = values;
    }
    public IEnumerable<double> Values
    {
        get
        {
            return this.values;
        }
    }
    public string Description
    {
        get
        {
            return DocumentTextExtensions.ToDocumentText(this);
        }
    }
    public void WriteValues(TextWriter writer, WriteContext context)
    {
        if (this.values.Count > 0)
        {
            PercentageSeries.WritePercentage(writer, this.values[0]);
            for (int i = 1; i < this.values.Count; i++)
            {
                writer.Write(EmbeddedStrings.GetString(-1352013694));
                PercentageSeries.WritePercentage(writer, this.values[i]);
            }
        }
    }
    private static void WritePercentage(TextWriter writer, double value)
    {
        // Truncate cuts toward zero, so -0.019 becomes -1%; invariant culture keeps the text the
        // same on every machine.
        double percent = Math.Truncate(100.0 * value);
        string text = percent.ToString(CultureInfo.InvariantCulture);
        writer.Write(text);
        writer.Write('%');
    }
}
