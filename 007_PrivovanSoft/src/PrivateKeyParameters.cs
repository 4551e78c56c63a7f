/*
 * Defines exactly two instances, with values "in" and "cm", returned by Primary and Secondary. The
 * constructor is private, so no other instance can be made. Equality is reference identity, and
 * the hash comes from the stored string. ToString returns that string, and the == operator treats
 * two nulls as equal and a null against an instance as unequal.
 */
using System;

internal sealed class PrivateKeyParameters : IEquatable<PrivateKeyParameters>
{
    private string _value;

    private PrivateKeyParameters() { }

    private static readonly PrivateKeyParameters inch = new() { _value = "in" };
    public static PrivateKeyParameters Primary() => inch;

    private static readonly PrivateKeyParameters cm = new() { _value = "cm" };
    public static PrivateKeyParameters Secondary() => cm;

    public bool Equals(PrivateKeyParameters frm)
    {
        if (frm == null) return false;
        return ReferenceEquals(this, frm);
    }

    public override bool Equals(Object frm) => Equals(frm as PrivateKeyParameters);

    public override int GetHashCode() => _value.GetHashCode();

    public override string ToString() => this._value;

    public static bool operator ==(PrivateKeyParameters lhs, PrivateKeyParameters rhs)
    {
        if (lhs is not null)
            return lhs.Equals(rhs);

        return rhs is null;
    }

    public static bool operator !=(PrivateKeyParameters lhs, PrivateKeyParameters rhs) => !(lhs == rhs);
}
