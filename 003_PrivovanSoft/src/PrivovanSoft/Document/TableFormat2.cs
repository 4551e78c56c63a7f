/*
 * Holds table formatting as ten nullable properties, where null means "not set" and stays distinct
 * from a default value. GetHashCode, Equals and Clone each cover exactly these ten properties, in
 * the same order. Anyone adding a property must add it to all three methods, or equal objects
 * could hash differently, or clones could drop the value.
 */
using PrivovanSoft.Document.Tables;

namespace PrivovanSoft.Document;

internal sealed class TableFormat2 : StyleBase
{
    public HorizontalAlignment? Alignment;

    public bool? Enabled;

    public Color? Color;

    public int? Spacing;

    public Padding? Padding;

    public double? Width;

    public double? Height;

    public TableWidth? TableWidth;

    public int? Indent;

    public TableStyleOptions? StyleOptions;

    /// <summary>
    /// Mixes HasValue into the hash alongside each value, so an unset property and one set to its
    /// default value usually give different hashes. That matches how Equals tells them apart.
    /// </summary>
    public override int GetHashCode()
    {
        return HashCombiner.Combine(Alignment.HasValue.GetHashCode(), Alignment.GetHashCode(), Enabled.HasValue.GetHashCode(), Enabled.GetHashCode(), Color.HasValue.GetHashCode(), Color.GetHashCode(), Spacing.HasValue.GetHashCode(), Spacing.GetHashCode(), Padding.HasValue.GetHashCode(), Padding.GetHashCode(), Width.HasValue.GetHashCode(), Width.GetHashCode(), Height.HasValue.GetHashCode(), Height.GetHashCode(), TableWidth.HasValue.GetHashCode(), TableWidth.GetHashCode(), Indent.HasValue.GetHashCode(), Indent.GetHashCode(), StyleOptions.HasValue.GetHashCode(), StyleOptions.GetHashCode());
    }

    /// <summary>
    /// Compares the properties one after another and returns false at the first mismatch. Two
    /// formats are equal only when every property is either unset on both sides or set to equal
    /// values.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (this == obj)
        {
            return true;
        }

        if (!(obj is TableFormat2 other))
        {
            return false;
        }

        HorizontalAlignment? horizontalAlignment = Alignment;
        HorizontalAlignment? horizontalAlignment2 = other.Alignment;
        // Each test needs both the value and HasValue to match. For Spacing, null and 0 give the
        // same GetValueOrDefault of 0, but their HasValue differs, so they count as unequal.
        if (horizontalAlignment.GetValueOrDefault() == horizontalAlignment2.GetValueOrDefault() && horizontalAlignment.HasValue == horizontalAlignment2.HasValue)
        {
            bool? flag = Enabled;
            bool? flag2 = other.Enabled;
            if (flag.GetValueOrDefault() == flag2.GetValueOrDefault() && flag.HasValue == flag2.HasValue)
            {
                Color? color = Color;
                Color? color2 = other.Color;
                if ((color.GetValueOrDefault() == color2.GetValueOrDefault()) & (color.HasValue == color2.HasValue))
                {
                    int? num = Spacing;
                    int? num2 = other.Spacing;
                    if (num.GetValueOrDefault() == num2.GetValueOrDefault() && num.HasValue == num2.HasValue)
                    {
                        Padding? padding = Padding;
                        Padding? padding2 = other.Padding;
                        if ((padding.GetValueOrDefault() == padding2.GetValueOrDefault()) & (padding.HasValue == padding2.HasValue))
                        {
                            // The double comparisons use ==, so a NaN Width or Height never equals
                            // another NaN, and such a format is not equal to a copy of itself.
                            double? num3 = Width;
                            double? num4 = other.Width;
                            if (num3.GetValueOrDefault() == num4.GetValueOrDefault() && num3.HasValue == num4.HasValue)
                            {
                                num4 = Height;
                                num3 = other.Height;
                                if (num4.GetValueOrDefault() == num3.GetValueOrDefault() && num4.HasValue == num3.HasValue)
                                {
                                    TableWidth? tableWidth = TableWidth;
                                    TableWidth? tableWidth2 = other.TableWidth;
                                    if ((tableWidth.GetValueOrDefault() == tableWidth2.GetValueOrDefault()) & (tableWidth.HasValue == tableWidth2.HasValue))
                                    {
                                        num = Indent;
                                        num2 = other.Indent;
                                        if (num.GetValueOrDefault() == num2.GetValueOrDefault() && num.HasValue == num2.HasValue)
                                        {
                                            TableStyleOptions? tableStyleOptions = StyleOptions;
                                            TableStyleOptions? tableStyleOptions2 = other.StyleOptions;
                                            // This is the last property. Once the values match,
                                            // HasValue decides the result directly.
                                            if (tableStyleOptions.GetValueOrDefault() == tableStyleOptions2.GetValueOrDefault())
                                            {
                                                return tableStyleOptions.HasValue == tableStyleOptions2.HasValue;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Copies the ten nullable properties into a new instance. They are all nullable value types,
    /// so the copy shares no mutable state with the original through these fields.
    /// </summary>
    public TableFormat2 Clone()
    {
        return new TableFormat2
        {
            Alignment = Alignment,
            Enabled = Enabled,
            Color = Color,
            Spacing = Spacing,
            Padding = Padding,
            Width = Width,
            Height = Height,
            TableWidth = TableWidth,
            Indent = Indent,
            StyleOptions = StyleOptions
        };
    }
}
