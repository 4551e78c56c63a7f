/*
 * An exception that carries a numeric code and a source position alongside its message. Both
 * values are set once in the constructor and can only be read afterwards.
 */
using System;

internal sealed class CodedException : Exception
{
	private SourcePosition detail;

	private int code;

	public CodedException(int code, string message, SourcePosition position) : base(message)
	{
		this.Code(code);
		this.Detail(position);
	}

	public SourcePosition Detail()
	{
		return this.detail;
	}

	private void Detail(SourcePosition value)
	{
		this.detail = value;
	}

	public int Code()
	{
		return this.code;
	}

	private void Code(int value)
	{
		this.code = value;
	}
}
