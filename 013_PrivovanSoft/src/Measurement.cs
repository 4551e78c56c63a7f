/// <summary>
/// Pairs a Tag3 with a double amount, both set only in the constructor, and gives the pair value
/// equality: Equals and both operators compare tag and amount, and the hash uses both fields.
/// </summary>
internal struct Measurement : System.IEquatable<Measurement> {
	private Tag3 tag;

	private double amount;

	public Measurement(double amount, Tag3 tag)
	{
		this.tag = tag;
		this.amount = amount;
	}

	public Tag3 GetTag()
	{
		return this.tag;
	}

	public double GetAmount()
	{
		return this.amount;
	}

	public bool Equals(Measurement other)
	{
		return this == other;
	}

	public override bool Equals(object obj)
	{
		// Null or a boxed value of another type returns false before the unboxing cast runs.
		return obj is Measurement && this.Equals((Measurement)obj);
	}

	public override int GetHashCode()
	{
		return HashCombiner.Combine(new int[]
		{
			this.GetTag().GetHashCode(),
			this.GetAmount().GetHashCode()
		});
	}

	public static bool operator ==(Measurement left, Measurement right)
	{
		return left.GetTag() == right.GetTag() && left.GetAmount() == right.GetAmount();
	}

	public static bool operator !=(Measurement left, Measurement right)
	{
		// Negating == keeps the two operators consistent.
		return !(left == right);
	}
}
