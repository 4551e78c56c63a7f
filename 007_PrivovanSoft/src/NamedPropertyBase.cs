/// <summary>
/// Exposes two string values kept in the element's dictionary under Symbol.pw and Symbol.Cw, as
/// paired getter and setter methods. A getter falls back to StringValue.bth when the key is missing
/// and returns the text of whatever is found. A setter given null removes the key instead of
/// storing anything.
/// </summary>
internal abstract class NamedPropertyBase : ClonedObject
{
    public string Caption()
    {
        return DictionaryChain.GetValueOrDefault(ElementExtensions2.AsYhElement(this), Symbol.pw, StringValue.bth).ToString();
    }

    public void Caption(string value)
    {
        if (value == null)
        {
            ElementExtensions2.AsYhElement(this).Remove(Symbol.pw);
        }
        else
        {
            ElementExtensions2.AsYhElement(this)[Symbol.pw] = StringValue.Z(value);
        }
    }

    public string Summary()
    {
        return DictionaryChain.GetValueOrDefault(ElementExtensions2.AsYhElement(this), Symbol.Cw, StringValue.bth).ToString();
    }

    public void Summary(string value)
    {
        if (value == null)
        {
            ElementExtensions2.AsYhElement(this).Remove(Symbol.Cw);
        }
        else
        {
            ElementExtensions2.AsYhElement(this)[Symbol.Cw] = StringValue.Z(value);
        }
    }

    private protected NamedPropertyBase(HashDictionary node)
        : base(node)
    {
    }
}
