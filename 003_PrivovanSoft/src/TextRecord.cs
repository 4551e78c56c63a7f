/*
 * Exposes an element's string properties through three routes. Some read and write a PropertyStore
 * value keyed by a FieldKey. Ten readers, Prefix through Notes, read a field of a style record
 * whose ID is kept under FieldKey.e, and nine of them have setters that rewrite that record and
 * store the resulting ID back under the same key. Sources and Targets build list wrappers lazily
 * from stored values and register callbacks so that list changes are written back to those keys.
 */
using System;
using System.Threading.Tasks;

internal abstract class TextRecord : ControlBase, ZC
{
    /// <summary>
    /// Null until Sources() is first called; PushSource does nothing while it is null.
    /// </summary>
    private fC sourceList;

    /// <summary>
    /// Null until Targets() is first called; PushTarget does nothing while it is null.
    /// </summary>
    private LC targetList;

    private bool isLocked;

    private bool isHidden;

    public TextRecord(ContainerContext context, string localName, string namespaceUri, ElementFlags flags)
        : base(context, localName, namespaceUri, flags)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Heading()
    {
        return PropertyStore.Z(this, FieldKey.H);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Heading(string value)
    {
        PropertyStore.Z(this, FieldKey.H, value, false);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Reference()
    {
        // Reads FieldKey.e, the same key the style-backed properties below use for their style ID
        // and overwrite in UpdateStyle.
        return PropertyStore.u(this, FieldKey.e);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Reference(string value)
    {
        GetAttributeNs(FieldKey.e, value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Prefix()
    {
        return this.ReadStyleValue((uC style) => ((ZC)style).t);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Prefix(string value)
    {
        // Like every style-backed setter, this goes through UpdateStyle, which may start a new
        // style record and overwrites the stored ID with the one it produces.
        this.UpdateStyle(delegate (uC style)
        {
            ((ZC)style).t = value;
        });
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Suffix()
    {
        return this.ReadStyleValue((uC style) => ((ZC)style).C);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Suffix(string value)
    {
        this.UpdateStyle(delegate (uC style)
        {
            ((ZC)style).C = value;
        });
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Middle()
    {
        return this.ReadStyleValue((uC style) => ((ZC)style).y);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Middle(string value)
    {
        this.UpdateStyle(delegate (uC style)
        {
            ((ZC)style).y = value;
        });
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Initials()
    {
        return this.ReadStyleValue((uC style) => ((ZC)style).b);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Initials(string value)
    {
        this.UpdateStyle(delegate (uC style)
        {
            ((ZC)style).b = value;
        });
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Region()
    {
        return this.ReadStyleValue((uC style) => ((ZC)style).U);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Region(string value)
    {
        this.UpdateStyle(delegate (uC style)
        {
            ((ZC)style).U = value;
        });
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Locale()
    {
        return this.ReadStyleValue((uC style) => ((ZC)style).u);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Locale(string value)
    {
        this.UpdateStyle(delegate (uC style)
        {
            ((ZC)style).u = value;
        });
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Category()
    {
        return this.ReadStyleValue((uC style) => ((ZC)style).M);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Category(string value)
    {
        this.UpdateStyle(delegate (uC style)
        {
            ((ZC)style).M = value;
        });
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Code()
    {
        return this.ReadStyleValue((uC style) => ((ZC)style).e);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Code(string value)
    {
        this.UpdateStyle(delegate (uC style)
        {
            ((ZC)style).e = value;
        });
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Summary()
    {
        return this.ReadStyleValue((uC style) => ((ZC)style).D);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Summary(string value)
    {
        this.UpdateStyle(delegate (uC style)
        {
            ((ZC)style).D = value;
        });
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Notes()
    {
        // Reads m from the uC view directly rather than through ZC, and unlike its neighbours it
        // has no setter here.
        return this.ReadStyleValue((uC style) => style.m);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Owner()
    {
        return PropertyStore.Z(this, FieldKey.m);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Owner(string value)
    {
        PropertyStore.Z(this, FieldKey.m, value, false);
    }

    public string GetDescription()
    {
        return PropertyStore.Z(this, FieldKey.q);
    }

    public void SetDescription(string value)
    {
        PropertyStore.Z(this, FieldKey.q, value, false);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Source()
    {
        return PropertyStore.Z(this, FieldKey.E);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Source(string value)
    {
        PropertyStore.Z(this, FieldKey.E, value, false);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public MC Sources()
    {
        if (this.sourceList == null)
        {
            // The list is seeded once from the current FieldKey.E value; later calls to the Source
            // setter don't touch it, while values passed to PushSource are handed to it.
            this.sourceList = new fC(PropertyStore.Z(this, FieldKey.E));
            // The callback given here is UpdateSource, which writes FieldKey.E.
            this.sourceList.eAFgZ(new Action<string>(this.UpdateSource));
        }
        return this.sourceList;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public eC Targets()
    {
        if (this.targetList == null)
        {
            // Same lazy pattern as Sources, seeded from FieldKey.IA with UpdateTarget as the
            // callback.
            this.targetList = new LC(PropertyStore.Z(this, FieldKey.IA));
            this.targetList.eAFgZ(new Action<string>(this.UpdateTarget));
        }
        return this.targetList;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Author()
    {
        return PropertyStore.Z(this, FieldKey.c);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Author(string value)
    {
        PropertyStore.Z(this, FieldKey.c, value, false);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Edition()
    {
        return PropertyStore.Z(this, FieldKey.x);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Edition(string value)
    {
        PropertyStore.Z(this, FieldKey.x, value, false);
    }

    internal bool IsLocked()
    {
        return isLocked;
    }

    internal void SetLocked (bool value)
    {
        isLocked = value;
    }

    internal bool IsHidden()
    {
        return isHidden;
    }

    internal void SetHidden (bool value)
    {
        isHidden = value;
    }

    /// <summary>
    /// Being async void, this can't be awaited and its exceptions don't reach the caller.
    /// PropertyStore.v runs only when awaiting Z() yields false, and ConfigureAwait(false) lets
    /// both continuations run off the caller's context.
    /// </summary>
    public async override void SaveAsync()
    {
        if (!await this.Z().ConfigureAwait(continueOnCapturedContext: false))
        {
            await PropertyStore.v(this).ConfigureAwait(continueOnCapturedContext: false);
        }
    }

    internal void PushSource(string value)
    {
		sourceList?.eAFgZ(value);
    }

    internal void PushTarget(string value)
    {
		targetList?.eAFgZ(value);
    }

    private string ReadStyleValue(Func<uC, string> selector)
    {
        // With no stored ID, or when llf() is true for the record that ID names, the result is
        // string.Empty; otherwise the selector reads one field through an NC view of the record.
        string styleID = PropertyStore.Z(this, FieldKey.e);
        wE val = ((styleID != null) ? new wE(c0FgZ(), styleID) : null);
        if (val != null && !val.llf())
        {
            NC val2 = new NC(val);
            return selector(val2);
        }
        return string.Empty;
    }

    private void UpdateStyle(Action<uC> assign)
    {
        string styleID = PropertyStore.Z(this, FieldKey.e);
        wE val = ((styleID != null) ? new wE(c0FgZ(), styleID) : null);
        // A missing ID, or one for which llf() is true, is replaced by a new wE made from c0FgZ()
        // alone, so setters also work on elements that have no record yet.
        if (val == null || val.llf())
        {
            val = new wE(c0FgZ());
        }
        NC val2 = new NC(val);
        assign(val2);
        // The ID produced by ZCFgZ() after the change replaces the stored one, so the element may
        // end up pointing at a different record than before.
        PropertyStore.Z(this, FieldKey.e, val2.ZCFgZ(), false);
    }

    private void UpdateSource(string value)
    {
        // Writes the same key that Source and the initial Sources list read.
        SetPropertyValue(FieldKey.E, value);
    }

    private void UpdateTarget(string value)
    {
        // Writes FieldKey.IA, the key Targets seeds its list from.
        SetPropertyValue(FieldKey.IA, value);
    }
}
