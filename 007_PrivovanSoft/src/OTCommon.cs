/*
 * Holds a label and a value string for a document element, and writes them out as one formatted
 * entry. Every setter first checks the owning container and refuses the change when the container
 * holds an element of another kind. FormattableValue is an immutable wrapper around a date, a
 * number or a string plus an optional format string, with value equality over both parts.
 */
using System;
using System.Text;

internal sealed class LabeledValue : ObjectNode, ILabeledValue, ElementState, IWritable
{
    private string value;
    private string label;

    /// <summary>
    /// Both strings start empty, and the setters turn null into empty, so neither string is ever
    /// null.
    /// </summary>
    internal LabeledValue(Context2 context) : base(context, ElementKind4.AssociatedStrings)
    {
        this.value = string.Empty;
        this.label = string.Empty;
    }

    public string Value
    {
        get
        {
            return this.value;
        }
        set
        {
            // The check runs before the assignment, so a rejected set leaves the old value
            // unchanged.
            this.EnsureNoConflicts();
            this.value = value ?? string.Empty;
        }
    }

    public string Label
    {
        get
        {
            return this.label;
        }
        set
        {
            this.EnsureNoConflicts();
            this.label = value ?? string.Empty;
        }
    }

    /// <summary>
    /// Copies both strings directly, without the conflict check that the setters run. The source
    /// must implement ILabeledValue, or the cast throws InvalidCastException.
    /// </summary>
    protected override void AttachNode(ElementState source)
    {
        ILabeledValue other = (ILabeledValue)source;
        this.value = other.Value;
        this.label = other.Label;
    }

    public override void WriteTo(System.IO.TextWriter writer, WriteContext context)
    {
        // The separator is added only for a non-empty label, so an empty label yields just the
        // normalized value.
        string separator = (string.IsNullOrEmpty(this.label) ? string.Empty : EmbeddedStrings.GetString(-1352011435));
        // Only the value goes through NormalizeWithTable. The label is written as it is.
        string combined = this.label + separator + StringExtensions.NormalizeWithTable(this.value);
        writer.Write(context.Format(LookupKeys.NinthName, combined));
    }

    /// <summary>
    /// Only the VideoUse, CheckOnText and AssociatedStrings kinds may share a container. This
    /// element's own kind, AssociatedStrings, is among them.
    /// </summary>
    private static bool IsConflictingKind(ElementKind4 kind)
    {
        return kind != ElementKind4.VideoUse && kind != ElementKind4.CheckOnText && kind != ElementKind4.AssociatedStrings;
    }

    /// <summary>
    /// Passes when there is no container or it has no item list, and throws DomException at the
    /// first item whose kind conflicts.
    /// </summary>
    private void EnsureNoConflicts()
    {
        Context2 container = base.GetContainer();
        ICssRuleList items = ((container != null) ? container.Items : null);
        if (items != null)
        {
            foreach (ElementState item in items)
            {
                if (LabeledValue.IsConflictingKind(item.Kind))
                {
                    throw new DomException(ErrorCode2.CannotCombineTextAndLinkOptions);
                }
            }
        }
    }
}

/// <summary>
/// A default instance holds a null value. Its ToString overloads then return null, and its hash is
/// 0 combined with 0.
/// </summary>
internal readonly struct FormattableValue : IEquatable<FormattableValue>, IFormattable
{
    private readonly object value;
    private readonly string format;

    public FormattableValue(DateTimeOffset value, string format = null)
    {
        this.value = value;
        this.format = format;
    }

    public FormattableValue(double value, string format = null)
    {
        this.value = value;
        this.format = format;
    }

    public FormattableValue(string value, string format = null)
    {
        if (value == null)
        {
            throw new ArgumentNullException(EmbeddedStrings.GetString(-1351780932));
        }
        this.value = value;
        this.format = format;
    }

    public object GetValue()
    {
        return this.value;
    }

    public string GetFormat()
    {
        return this.format;
    }

    public bool Equals(FormattableValue other)
    {
        // Uses object.Equals on the boxed values, so a double 1 and a string "1" differ, and two
        // NaN doubles count as equal. Format strings compare ordinally, so "F2" and "f2" differ.
        return object.Equals(this.GetValue(), other.GetValue()) && string.Equals(this.GetFormat(), other.GetFormat());
    }

    public override bool Equals(object obj)
    {
        if (obj is FormattableValue)
        {
            FormattableValue other = (FormattableValue)obj;
            return this.Equals(other);
        }
        return false;
    }

    public override int GetHashCode()
    {
        // A null part adds 0, and equal instances give equal hashes.
        return HashCombiner.Combine(new int[]
        {
            (this.GetValue() != null) ? this.GetValue().GetHashCode() : 0,
            (this.GetFormat() != null) ? this.GetFormat().GetHashCode() : 0
        });
    }

    public override string ToString()
    {
        object obj = this.GetValue();
        if (obj == null)
        {
            return null;
        }
        return obj.ToString();
    }

    public string ToString(string format, IFormatProvider formatProvider)
    {
        string text = this.GetValue() as string;
        if (text != null)
        {
            // A string ignores the format argument and is returned as it is.
            return text.ToString(formatProvider);
        }
        double number;
        if (this.GetValue() is double)
        {
            number = (double)this.GetValue();
            // For example, 1.5 with format "F2" and the invariant culture gives "1.50".
            return number.ToString(format, formatProvider);
        }
        DateTimeOffset date;
        if (this.GetValue() is DateTimeOffset)
        {
            date = (DateTimeOffset)this.GetValue();
            return date.ToString(format, formatProvider);
        }
        return null;
    }

    public static bool operator ==(FormattableValue left, FormattableValue right)
    {
        return left.Equals(right);
    }

    public static bool operator !=(FormattableValue left, FormattableValue right)
    {
        return !left.Equals(right);
    }
}
