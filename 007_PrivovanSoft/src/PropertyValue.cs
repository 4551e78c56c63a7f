using System;
using System.Collections.Generic;
using System.Text;

/// <summary> Represents revision marks appearance dictionary,
/// see [ISO32000-1], appendix 5.22 </summary>
internal sealed class PropertyValue : DeferredBase
{
    private readonly HashDictionary dictionary;

    /// <summary> Initializes a new instance of the <see cref="PropertyValue"/> class.
    /// Constructor to prevent default instantiation. </summary>
    /// <param name="node"> <see cref="HashDictionary"/>. </param>
    private PropertyValue(HashDictionary node)
    {
        dictionary = node;
    }

    /// <returns>Never null.</returns>
    internal override TreeNodeBase GetOrCreateResult()
    {
        return dictionary;
    }

    /// <returns><see cref="ValueSource.Zero"/> when not exists.</returns>
    public ValueSource ResolveValue()
    {
        // A missing key or an unrecognised name gives ValueSource.Zero.
        VisitableNode t = DictionaryChain.GetResolvedValue(dictionary, Symbol.bw, true, ValueKind.Name);

        if (Symbol.GS.Equals(t))
        {
            return ValueSource.Long;
        }
        else if (Symbol.eg.Equals(t))
        {
            return ValueSource.Diagonal;
        }
        else if (Symbol.G2.Equals(t))
        {
            return ValueSource.Text;
        }
        else if (Symbol.eT.Equals(t))
        {
            return ValueSource.Thought;
        }
        else if (Symbol.Tg.Equals(t))
        {
            return ValueSource.Rectangular;
        }
        else if (Symbol.q2.Equals(t))
        {
            return ValueSource.Rough;
        }
        else if (Symbol.Cg.Equals(t))
        {
            return ValueSource.Cloud;
        }
        else if (Symbol.yC.Equals(t))
        {
            return ValueSource.Triangle;
        }
        else if (Symbol.L9.Equals(t))
        {
            return ValueSource.Ellipse;
        }

        return ValueSource.Zero;
    }

    /// <param name="kind">Any unlisted value is written as <see cref="ValueSource.Long"/>.</param>
    private void SetKind(ValueSource kind)
    {
        // Long, Zero and any unlisted value all write the same name, so a kind set as Zero reads
        // back as Long.
        switch (kind)
        {
            case ValueSource.Diagonal:
                dictionary[Symbol.bw] = Symbol.eg;
                break;
            case ValueSource.Text:
                dictionary[Symbol.bw] = Symbol.G2;
                break;
            case ValueSource.Thought:
                dictionary[Symbol.bw] = Symbol.eT;
                break;
            case ValueSource.Rectangular:
                dictionary[Symbol.bw] = Symbol.Tg;
                break;
            case ValueSource.Rough:
                dictionary[Symbol.bw] = Symbol.q2;
                break;
            case ValueSource.Cloud:
                dictionary[Symbol.bw] = Symbol.Cg;
                break;
            case ValueSource.Triangle:
                dictionary[Symbol.bw] = Symbol.yC;
                break;
            case ValueSource.Ellipse:
                dictionary[Symbol.bw] = Symbol.L9;
                break;
            default: // Long
                dictionary[Symbol.bw] = Symbol.GS;
                break;
        }
    }

    /// <summary> Gets a value indicating whether line (rectangular or
    /// triangle) should be revealed. </summary>
    /// <returns> True when value is log, otherwise false. </returns>
    public bool IsHighlighted()
    {
        // This is inverted: an absent key defaults to true, so the getter returns false until the
        // setter stores false.
        return !DictionaryChain.GetValueOrDefault<BooleanValue>(dictionary, Symbol.fU, BooleanValue.GetTrue()).GetValue();
    }

    /// <summary> Sets a value indicating whether line (rectangular or
    /// triangle) should be revealed. </summary>
    /// <param name="value"> True when value is log, otherwise false. </param>
    public void IsHighlighted(bool value)
    {
        // True is kept by storing false. False is kept by removing the key, which reads back as
        // false.
        if (value)
        {
            dictionary[Symbol.fU] = BooleanValue.GetFalse();
        }
        else
        {
            dictionary.Remove(Symbol.fU);
        }
    }

    /// <returns>Null when not exists.</returns>
    public string Title()
    {
        StringValue t = DictionaryChain.GetResolvedValue(dictionary, Symbol.G2, true, ValueKind.String) as StringValue;
        if (t == null)
        {
            return null;
        }

        return t.ToString();
    }

    /// <exception cref="ArgumentNullException"> When <paramref name="value"/> is empty. </exception>
    public void Title(string value)
    {
        // Both null and empty text throw ArgumentNullException.
        if (string.IsNullOrEmpty(value))
        {
            throw new ArgumentNullException(EmbeddedStrings.GetString(-1351781028));
        }
        dictionary[Symbol.G2] = StringValue.FromString(value);
    }

    /// <value> See [ISO32000-1], appendix 5.22. </value>
    /// <returns> An integer number indicating the offset from positive 
    /// vertical axis for this cloud's bumps. </returns>
    /// <remarks> An angle of 0 places all bumps on the positive 
    /// vertical axis of the flare. </remarks>
    public int? Index()
    {
        // A missing key or a value that is not an integer gives null.
        IntegerValue t = DictionaryChain.GetResolvedValue(dictionary, Symbol.UL, true, ValueKind.Number) as IntegerValue;
        if (t == null)
        {
            return null;
        }

        return t.GetEmpty();
    }

    /// <value> See [ISO32000-1], appendix 5.22. </value>
    /// <param name="value"> Specify <see langword="null"/> for default value. </param>
    /// <remarks> An angle of 0 places all bumps on the positive 
    /// vertical axis of the flare. </remarks>
    public void Index(int? value)
    {
        // Null removes the key so the default applies.
        if (value == null)
        {
            dictionary.Remove(Symbol.UL);
        }
        else
        {
            dictionary[Symbol.UL] = IntegerValue.Create((int)value);
        }
    }

    /// <returns> The intensity value; see [ISO32000-1], appendix 5.22. </returns>
    public bool IsLocked()
    {
        // This is inverted as well: an absent key defaults to false, so the getter returns true.
        return !DictionaryChain.GetValueOrDefault<BooleanValue>(dictionary, Symbol.cB, BooleanValue.GetFalse()).GetValue();
    }

    /// <param name="value"> The intensity value; see [ISO32000-1], appendix 5.22. </param>
    public void IsLocked(bool value)
    {
        // True is kept by removing the key, and false by storing true.
        if (value)
        {
            dictionary.Remove(Symbol.cB);
        }
        else
        {
            dictionary[Symbol.cB] = BooleanValue.GetTrue();
        }
    }

    /// <returns>The title; null when not exists.</returns>
    public override string ToString()
    {
        // Returns null when there is no title.
        return Title();
    }

    /// <summary> Creates <see cref="PropertyValue"/> with specified parameters. </summary>
    /// <param name="node"> Can be null or <see cref="HashDictionary"/> of another type. </param>
    /// <returns> Never null. </returns>
    internal static PropertyValue WrapNode(HashDictionary node)
    {
        return ElementExtensions2.GetOrCreate(node, () => new PropertyValue(node));
    }

    /// <summary> Creates <see cref="PropertyValue"/> with specified parameters. </summary>
    /// <param name="kind"> The kind to set. </param>
    /// <param name="title"> The title; must not be empty. </param>
    /// <returns> Never null. </returns>
    internal static PropertyValue CreateWithKind(ValueSource kind, string title)
    {
        // The title is set before the kind, so an empty title throws before any kind is written to
        // the new dictionary.
        PropertyValue result = WrapNode(HashDictionary.CreateDefault());
        result.Title(title);
        result.SetKind(kind);
        return result;
    }
}
