/*
 * Handle that joins a WeakRegistry. Register returns the equivalent entry Find locates in the
 * owner, or adds this handle and marks it registered.
 */
using System;

internal class ResourceHandle
{
    private WeakRegistry owner;
    bool registered;

    public ResourceHandle(WeakRegistry owner, bool registered)
    {
        this.owner = owner;
        this.registered = registered;
    }

    public WeakRegistry Owner() => owner;
    public bool IsRegistered() => registered;
    public ResourceHandle Register()
    {
        ResourceHandle cache = owner.Find(this);
        // When an equal handle is already held, that one is returned and this handle's registered
        // flag is left as it was.
        if (cache != null)
            return cache;

        owner.Add(this);
        registered = true;
        return this;
    }

    /// <summary>
    /// The base Resolve, GetHashCode and Equals all throw, so any handle used through them has to
    /// be a subclass that overrides them.
    /// </summary>
    public virtual ResourceHandle Resolve(WeakRegistry registry) => throw new Exception(EmbeddedStrings.GetString(-1351985887));
    public override int GetHashCode() => throw new Exception(EmbeddedStrings.GetString(-1351985816));
    public override bool Equals(object other) => throw new Exception(EmbeddedStrings.GetString(-1351985747));
}
