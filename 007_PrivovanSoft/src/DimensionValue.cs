/// <summary>
/// Represents a percentage.
/// </summary>
internal struct DimensionValue
{
    #region constructors
    /// <summary>
    /// Initializes a new instance of the <code>Percentage</code> structure.
    /// </summary>
    /// <param name="value">The value of this <code>Percentage</code> structure.</param>
    public DimensionValue(double value)
    {
        this.value = value;
    }
    #endregion

    #region operators
    /// <summary>
    /// Defines an implicit conversion of a <code>Percentage</code> to a <code>double</code>.
    /// </summary>
    /// <param name="dimension">The percentage value.</param>
    /// <returns>The converted value.</returns>
    public static implicit operator double(DimensionValue dimension)
    {
        return dimension.value;
    }

    /// <summary>
    /// Defines an implicit conversion of a <code>Percentage</code> to an <code>int</code>.
    /// </summary>
    /// <param name="dimension">The percentage value.</param>
    /// <returns>The converted value.</returns>
    public static implicit operator int(DimensionValue dimension)
    {
        // The cast truncates toward zero: 12.9 becomes 12 and -12.9 becomes -12.
        return (int)dimension.value;
    }

    /// <summary>
    /// Defines an implicit conversion of a <code>Percentage</code> to a <code>string</code>.
    /// </summary>
    /// <param name="dimension">The percentage value.</param>
    /// <returns>The converted value.</returns>
    public static implicit operator string(DimensionValue dimension)
    {
        // The text is the number followed by the suffix ToString appends.
        return dimension.ToString();
    }

    /// <summary>
    /// Defines an implicit conversion of a <code>double</code> to a <code>Percentage</code>.
    /// </summary>
    /// <param name="number">The percentage value.</param>
    /// <returns>The converted value.</returns>
    public static implicit operator DimensionValue(double number)
    {
        return new DimensionValue(number);
    }

    /// <summary>
    /// Defines an implicit conversion of an <code>int</code> to a <code>Percentage</code>.
    /// </summary>
    /// <param name="number">The percentage value.</param>
    /// <returns>The converted value.</returns>
    public static implicit operator DimensionValue(int number)
    {
        return new DimensionValue(number);
    }

    /// <summary>
    /// Defines an implicit conversion of a <code>string</code> to a <code>Percentage</code>.
    /// </summary>
    /// <param name="text">The <code>string</code> representation of the percentage value.</param>
    /// <returns>The converted value.</returns>
    public static implicit operator DimensionValue(string text)
    {
        // Null, empty or unparsable text gives 0 rather than throwing.
        if (!string.IsNullOrEmpty(text))
        {
            text = text.Trim(' ');
            // Text that ends in the suffix ToString writes is taken without scaling, after '%'
            // characters are trimmed from both ends.
            if (text.EndsWith(EmbeddedStrings.GetString(-1352019626)))
            {
                text = text.Trim('%');
                double percentage;
                // double.TryParse without a format provider follows the current culture, so the
                // decimal separator depends on it.
                if (double.TryParse(text, out percentage))
                {
                    return new DimensionValue(percentage);
                }
            }
            else
            {
                // Other text has 'f' trimmed from both ends and is divided by 1000. For example,
                // "50000" gives 50 and "1500f" gives 1.5.
                text = text.Trim('f');
                double fixedPoint;
                if (double.TryParse(text, out fixedPoint))
                {
                    return new DimensionValue(fixedPoint / 1000.0);
                }
            }
        }
        return new DimensionValue(0.0);
    }
    #endregion

    #region methods
    /// <summary>
    /// Returns the percentage representation of <code>this</code>.
    /// </summary>
    /// <returns>The percentage representation of <code>this</code>.</returns>
    public override string ToString()
    {
        return this.value + EmbeddedStrings.GetString(-1352019626);
    }
    #endregion

    #region fields
    /// <summary>
    /// The value of this <code>Percentage</code> structure.
    /// </summary>
    private double value;
    #endregion
}
