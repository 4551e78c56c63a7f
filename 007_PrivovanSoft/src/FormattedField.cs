using System;
using System.Globalization;

/// <summary>
/// Represents a field that allows the user to enter a value.
/// </summary>
internal sealed class FormattedField : RecordBase
{
    private string text;
    private int maxLength;
    private int lines;
    private QwKind kind;
    private string format;

    /// <summary>
    /// Initializes a new instance of the <see cref="FormattedField"/> class
    /// The default value is an empty string, the max length is <see cref="int.MaxValue"/>, the format type is unknown.
    /// </summary>
    /// <param name="context">The field owning the control.</param>
    internal FormattedField(FieldNode context) : base(context)
    {
        // The defaults match the documented ones: unknown kind, unlimited length and one line.
        kind = QwKind.Unknown;
        maxLength = int.MaxValue;

        SetText(string.Empty);
        SetFormatString(null);
        SetPrecision(1);
    }

    /// <summary>
    /// Gets the value of the control.
    /// </summary>
    public string IsEnabled() => text;

    /// <summary>
    /// Sets the value of the control.
    /// </summary>
    /// <param name="value">String value.</param>
    public void SetText(string value)
    {
        text = value == null ? string.Empty : value;
    }

    /// <summary>
    /// Gets maximum of characters.
    /// </summary>
    public int GetMaxLength() => maxLength;

    /// <summary>
    /// Sets the maximum of characters.
    /// </summary>
    /// <param name="value">Value.</param>
    public void SetMaxLength(int value)
    {
        // Values below 1 are raised to 1, so zero or a negative value never disables input.
        maxLength = Math.Max(1, value);
    }
    /// <summary>
    /// Gets the number of lines of text within a field. If the number is greater than 1, word wrapping is turned on.
    /// </summary>
    public int IsReadOnly() => this.lines;

    /// <summary>
    /// Sets the maximum of lines.
    /// </summary>
    /// <param name="value">Value.</param>
    public void SetPrecision(int value)
    {
        // The line count is at least 1; a value above 1 turns on word wrapping.
        this.lines = Math.Max(1, value);
    }

    /// <summary>
    /// Gets format type of the value.
    /// </summary>
    public QwKind GetKind() => kind;

    /// <summary>
    /// Sets the format type.
    /// </summary>
    /// <param name="value">Value.</param>
    public void SetKind(QwKind value)
    {
        this.kind = value;
    }

    /// <summary>
    /// Gets format.
    /// </summary>
    public string GetFormatString() => format;

    /// <summary>
    /// Sets the format.
    /// </summary>
    /// <param name="value">Value.</param>
    public void SetFormatString(string value)
    {
        // Null is stored as an empty string, so GetFormatString never returns null.
        format = value == null ? string.Empty : value;
    }

    /// <summary>
    /// Converts the text to a value of the format type.
    /// </summary>
    private object FormatValue(string value)
    {
        switch (kind)
        {
            case QwKind.Number:
                // Parsing uses the current culture, so "1,5" is 1.5 under a comma-decimal culture
                // and 15 under an invariant-style one.
                if (double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentCulture, out double d))
                    return d;
                break;

            case QwKind.Date:
            case QwKind.Time:
            case QwKind.Special:
                if (DateTime.TryParse(value, CultureInfo.CurrentCulture, DateTimeStyles.AllowLeadingWhite | DateTimeStyles.AllowTrailingWhite | DateTimeStyles.AllowInnerWhite | DateTimeStyles.AssumeLocal, out DateTime date))
                    return date;
                break;
        }

        return value;
    }

    protected override object ReadValue() => FormatValue(Owner().GetArguments().mny().ToString());

    public object ReadValueObject() => ReadValue();

    public void WriteValue(object value)
    {
        // Time and Special fields always store the current time and ignore the given value, even
        // when it is null.
        if (kind == QwKind.Time || kind == QwKind.Special)
            value = DateTime.Now;
        else if (value == null)
            return;

        string strValue;
        // Only formattable values of the number and date kinds use the format string; everything
        // else uses plain ToString.
        if ((kind == QwKind.Number || kind == QwKind.Date || kind == QwKind.Time || kind == QwKind.Special) && value is IFormattable iFormattable)
            strValue = iFormattable.ToString(format, CultureInfo.CurrentCulture);
        else
            strValue = value.ToString();

        // any entry larger than the maximum of characters must be truncated.
        if (strValue.Length > maxLength)
            strValue = strValue.Remove(maxLength);

        Owner().GetArguments().mny().onm(strValue);
    }

    protected override object ReadDisplayValue()
    {
        // With no stored arguments the field falls back to its default text.
        if (Owner().GetArguments().Count == 0)
            return FormatValue(text);
        else return ReadValue();
    }

    /// <summary>
    /// Resets the control value
    /// </summary>
    public override void Reset()
    {
        Owner().GetArguments().Clear();
    }

    internal override void CopyFrom(RecordBase source)
    {
        base.CopyFrom(source);

        FormattedField control = (FormattedField)source;
        // The format string is copied from the source.
        format = control.format;
        maxLength = control.maxLength;
        text = control.text;
        kind = control.kind;
        // The line count goes through the setter, which keeps the value at 1 or more.
        SetPrecision(control.IsReadOnly());
    }
}
