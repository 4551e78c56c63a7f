/*
 * Filter entry that passes data through unchanged and keeps a mode as a name in its parameter
 * dictionary. ParseMode maps the stored name to bN.Primary, bN.Secondary or bN.Other, and
 * WriteMode stores the name that matches a mode.
 */
#pragma warning disable 1591

internal sealed class MarkerEntry : FilterBase2
{
    public MarkerEntry()
    {
    }

    public override FilterType ResolveType()
    {
        return FilterType.Crypt;
    }

    internal override Symbol GetFilterName()
    {
        return Symbol.Dg;
    }

    public bN ParseMode()
    {
        string name = this.ReadModeName();
        if (name == EmbeddedStrings.GetString(-1351752519))
        {
            return bN.Primary;
        }
        if (name == EmbeddedStrings.GetString(-1351749990))
        {
            return bN.Secondary;
        }
        return bN.Other;
    }

    public void WriteMode(bN mode)
    {
        switch (mode)
        {
            case bN.Primary:
                this.WriteModeName(EmbeddedStrings.GetString(-1351752519));
                return;
            case bN.Secondary:
                this.WriteModeName(EmbeddedStrings.GetString(-1351749990));
                return;
            // For any other mode, the third name is written only when the stored name currently
            // parses as Primary or Secondary, so a name that is already unrecognized is left as it
            // is.
            default:
                if (this.ParseMode() != bN.Other)
                {
                    this.WriteModeName(EmbeddedStrings.GetString(-1352114257));
                }
                return;
        }
    }

    public string ReadModeName()
    {
        // Looks up Symbol.T2, with Symbol.Ix as the fallback, and returns that symbol's text.
        return DictionaryChain.GetValueOrDefault<Symbol>(base.GetOrCreateValue(false), Symbol.T2, Symbol.Ix).ToString();
    }

    public void WriteModeName(string name)
    {
        // Each write sets Symbol.IU to a fixed value as well as storing the name under Symbol.T2.
        HashDictionary parameters = base.GetOrCreateValue(true);
        parameters[Symbol.IU] = Symbol.FromText(EmbeddedStrings.GetString(-1351750002));
        parameters[Symbol.T2] = Symbol.FromText(name);
    }

    private protected override byte[] EncodeCore(byte[] data)
    {
        return data;
    }

    private protected override byte[] DecodeCore(byte[] data)
    {
        return data;
    }
}
