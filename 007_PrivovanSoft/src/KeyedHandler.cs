/*
 * Immutable key/value struct whose equality looks only at the value, so instances with different
 * keys but equal values compare equal. Equals(object) is false for anything that is not this
 * struct type, null included.
 */
#nullable disable

using System;
using System.Runtime.CompilerServices;

internal struct KeyedHandler<T0> : IColorKey, INode, IEquatable<KeyedHandler<T0>>
{
    private readonly string key;

    private readonly T0 value;

    public KeyedHandler(string key, T0 value)
    {
        this.key = key;
        this.value = value;
    }

    public T0 Value()
    {
        return value;
    }

    [SpecialName]
    public string Key()
    {
        return key;
    }

    public bool Equals(KeyedHandler<T0> other)
    {
        return object.Equals(other.Value(), Value());
    }

    public override bool Equals(object obj)
    {
        KeyedHandler<T0> handler;
        if (obj is KeyedHandler<T0>)
        {
            handler = (KeyedHandler<T0>)obj;
        }
        else
        {
            return false;
        }
        return Equals(handler);
    }

    public override int GetHashCode()
    {
        T0 val = value;
        // A null value hashes to 0, which matches Equals, since it also ignores the key.
        return val == null ? 0 : val.GetHashCode();
    }
}
