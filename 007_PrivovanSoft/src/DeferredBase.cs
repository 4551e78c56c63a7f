/*
 * GetOrCreateResult builds an XmlSettingsStore on the first call, caches it in gvd and returns
 * that instance afterwards. AsDictionary, handed to the store, returns the cached store cast to
 * HashDictionary.
 */
using System;

abstract partial class DeferredBase
{
    private protected DeferredBase()
    {
    }

    /// <summary>
    /// Throws unless a derived class overrides it.
    /// </summary>
    internal virtual TreeNodeBase GetNativeHandle()
    {
        throw new NotSupportedException();
    }

    public virtual XmlSettingsStore GetOrCreateResult()
    {
        if (this.gvd == null)
        {
            this.gvd = new XmlSettingsStore(this.AsDictionary);
        }
        return this.gvd;
    }

    private HashDictionary AsDictionary()
    {
        return (HashDictionary)(object)this.GetOrCreateResult();
    }
}
