/*
 * Wraps one value of type T in a reference object whose equality and hash code follow the wrapped
 * value rather than the wrapper's identity.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class Box<T>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly T value;

    [DebuggerHidden]
    public Box(T value)
    {
        this.value = value;
    }

    public T GetValue()
    {
        return value;
    }

    [DebuggerHidden]
    public override bool Equals(object obj)
    {
        Box<T> other = obj as Box<T>;
        // True for the same instance, or for another Box<T> whose values match under the default
        // comparer; a null or a different type gives false.
        return ReferenceEquals(this, other) || other != null && EqualityComparer<T>.Default.Equals(value, other.value);
    }

    [DebuggerHidden]
    public override int GetHashCode()
    {
        // Adds a fixed constant to the value's hash, so equal values always give equal hashes.
        return 52689675 + EqualityComparer<T>.Default.GetHashCode(value);
    }

    [DebuggerHidden]
    public override string ToString()
    {
        string format = EmbeddedStrings.GetString(-1352010348);
        object[] args = new object[1];
        // A null value is passed to the format as a null argument rather than being converted to
        // text.
        args[0] = value != null ? value.ToString() : null;
        return string.Format((IFormatProvider)null, format, args);
    }
}
