internal readonly partial struct CharToken
{
	/// <summary>
	/// This constructor stores one value in both fields, so Kind() returns the code itself.
	/// </summary>
	public CharToken(int code, TokenSource origin)
	{
		fhp = (fhq = code);
		this.C = origin;
	}

	public CharToken(int code, int kind, TokenSource origin)
	{
		fhq = code;
		fhp = kind;
		this.C = origin;
	}

	public int Kind()
	{
		return fhp;
	}

	public int Code()
	{
		return fhq;
	}

	public TokenSource Origin()
	{
		return this.C;
	}

	public override string ToString()
	{
		if (J1.u(Kind()))
		{
			return QJ.Z(1582237027);
		}
		// Code() is formatted either as a new string or as a single char, with Origin() as the
		// second argument.
		return string.Format(QJ.Z(1582237045), J1.Z(Code()) ? ((object)new string(J1.hgr(Code()))) : ((object)(char)Code()), Origin());
	}
}
