/// <summary>
/// Read-only value holding an alignment value or a distance that UnitConverter2 converts to points,
/// plus an owner kind. The alignment constructor sets the amount to 0, and the distance constructor
/// uses the default alignment. Equality compares all three fields exactly, so two amounts that
/// differ only by rounding after conversion are unequal. The hash combines the same three fields.
/// </summary>
internal struct Matrix : System.IEquatable<Matrix>
{
    private AlignKind _value;
    private AlignmentKind _owner;
    private double _amount;

    public Matrix(AlignKind value, AlignmentKind owner)
    {
        _value = value;
        _owner = owner;
        _amount = 0d;
    }

    public Matrix(double amount, UnitKind unit, AlignmentKind owner)
    {
        _amount = UnitConverter2.ToPoints(amount, unit);
        _value = default(AlignKind);
        _owner = owner;
    }

    public AlignKind Value
    {
        get { return _value; }
    }

    public AlignmentKind Owner
    {
        get { return _owner; }
    }

    public double Amount
    {
        get { return _amount; }
    }

    public bool Equals(Matrix other)
    {
        return this == other;
    }

    public override bool Equals(object obj)
    {
        return obj is Matrix && Equals((Matrix)obj);
    }

    public override int GetHashCode()
    {
        return HashCombiner.Combine(new int[] { Value.GetHashCode(), Owner.GetHashCode(), Amount.GetHashCode() });
    }

    public static bool operator ==(Matrix left, Matrix right)
    {
        return left.Value == right.Value && left.Owner == right.Owner && left.Amount == right.Amount;
    }

    public static bool operator !=(Matrix left, Matrix right)
    {
        return !(left == right);
    }
}
