/*
 * Pairs a Key with an on/off flag as an immutable value: two instances are equal only when both
 * key and flag match, and the hash is built from the same two parts.
 */
using System;

internal readonly struct KeyFlag : IEquatable<KeyFlag> {
    private readonly bool isActive;

	private readonly Key key;

	public KeyFlag(Key key, bool isActive = true) {
        this.key = key;
        this.isActive = isActive;
    }

	public bool IsActive() {
        return isActive;
    }

	public Key GetKey() {
        return this.key;
    }

	public bool Equals(KeyFlag other) {
        return GetKey().Equals(other.GetKey()) && IsActive() == other.IsActive();
    }

	public override bool Equals(object obj) {
        // Null or any other boxed type yields false.
        if (obj is KeyFlag) {
            KeyFlag other = (KeyFlag)obj;
            return Equals(other);
        }
        return false;
    }

	public override int GetHashCode() {
        // Hashes both fields that Equals compares, so equal values hash alike.
        return HashCombiner.Combine(new int[] { GetKey().GetHashCode(), IsActive().GetHashCode() });
    }

	public override string ToString() {
        // The last part is one of two table strings, chosen by IsActive.
        return GetKey().Z() + StringTable.Z(401677321) + (IsActive() ? StringTable.Z(401971972) : StringTable.Z(401972087));
    }

	public static bool operator ==(KeyFlag left, KeyFlag right) {
        return left.Equals(right);
    }

	public static bool operator !=(KeyFlag left, KeyFlag right) {
        return !left.Equals(right);
    }
}
