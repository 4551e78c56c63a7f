internal readonly partial struct TaggedCodePoint
{
	public TaggedCodePoint(int codePoint, Annotation note)
	{
		// Without a separate kind, the code point also serves as its own kind.
		fhp = fhq = codePoint;
		C = note;
	}

	public TaggedCodePoint(int codePoint, int kind, Annotation note)
	{
		fhq = codePoint;
		fhp = kind;
		C = note;
	}

	public int Kind()
	{
		return fhp;
	}

	public int CodePoint()
	{
		return fhq;
	}

	public Annotation Note()
	{
		return C;
	}

	public override string ToString()
	{
		// Whenever CharConverter.u accepts the kind, a fixed table string replaces the character.
		if (CharConverter.u(Kind()))
		{
			return StringTable.Z(-358497060);
		}

		// Code points accepted by CharConverter.Z become a string through hgs; all others are cast
		// to one char.
		return string.Format(StringTable.Z(-358497070), CharConverter.Z(CodePoint()) ? new string(CharConverter.hgs(CodePoint())) : (object)(char)CodePoint(), (object)Note());
	}
}
