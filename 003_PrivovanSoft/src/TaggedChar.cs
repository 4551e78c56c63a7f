internal readonly partial struct TaggedChar
{
	public TaggedChar(int codePoint, SourceRef origin)
	{
		// With no separate kind given, the code point doubles as the kind, so code point 65 yields
		// Kind() and Value() both 65.
		this.kind = (this.value = codePoint);
		this.origin = origin;
	}
	/// <summary>
	/// Use this overload when the kind must differ from the code point.
	/// </summary>
	public TaggedChar(int codePoint, int kind, SourceRef origin)
	{
		this.value = codePoint;
		this.kind = kind;
		this.origin = origin;
	}
	public int Kind()
	{
		return this.kind;
	}
	public int Value()
	{
		return this.value;
	}
	public SourceRef Origin()
	{
		return this.origin;
	}
	public override string ToString()
	{
		if (CodePointUtil.u(this.Kind()))
		{
			return Strings.Z(1124011225);
		}
		// Depending on a check of the value, it is shown either as a string built from the code
		// point or as one cast char, then formatted with the origin.
		return string.Format(Strings.Z(1124011223), CodePointUtil.Z((long)this.Value()) ? new string(CodePointUtil.hgs((long)this.Value())) : ((object)((char)this.Value())), this.Origin());
	}
}
