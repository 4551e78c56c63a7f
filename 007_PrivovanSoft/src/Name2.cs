/*
 * Wraps a Symbol built from a name's text, together with an Mf value parsed from the same text.
 * Equality and hashing use only the Symbol, so two names with the same text are equal whatever
 * their kind.
 */
using System;

internal struct Name2 : IEquatable<Name2> {
    private readonly Symbol value;

    private readonly Mf kind;

    public Name2(Mf kind) {
        // Zero is refused, so a name built from an Mf value always carries a non-zero kind.
        if (kind == 0)
            throw ExceptionFactory.NotSupportedFormatted(new object[2]{
        EmbeddedStrings.GetString(-1352114257),
        EmbeddedStrings.GetString(-1351749504)
      });
        value = Symbol.FromText(kind.ToString());
        this.kind = kind;
    }

    public Name2(string text) {
        if (text == null)
            throw new ArgumentNullException(EmbeddedStrings.GetString(-1351749468));
        value = Symbol.FromText(text);
        // Parsing is case-sensitive, and unmatched text becomes Mf.Unknown rather than failing.
        // Enum.TryParse also accepts numeric text such as "3".
        if (!Enum.TryParse<Mf>(text, false, out var result))
            result = Mf.Unknown;
        kind = result;
    }

    internal readonly Symbol GetValue() {
        return value;
    }

    public readonly Mf GetKind() {
        return kind;
    }

    public override string ToString() {
        return GetValue().GetEmpty();
    }

    public bool Equals(Name2 other) {
        return GetValue().Equals(other.GetValue());
    }

    public override bool Equals(object obj) {
        if (obj is Name2) {
            Name2 other = (Name2)obj;
            return Equals(other);
        }
        return false;
    }

    public override int GetHashCode() {
        return GetValue().GetHashCode();
    }

    public static bool operator ==(Name2 left, Name2 right) {
        return left.Equals(right);
    }

    public static bool operator !=(Name2 left, Name2 right) {
        return !left.Equals(right);
    }
}
