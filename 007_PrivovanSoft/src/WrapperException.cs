/*
 * A DomEvent built from a message with both base flags false, carrying an inner exception that
 * GetInnerException returns.
 */
using System;

internal sealed class WrapperException : DomEvent
{
	private readonly Exception innerException;

	public WrapperException(string errorMessage, Exception innerEx)
		: base(errorMessage, false, false)
	{
		innerException = innerEx;
	}

	public Exception GetInnerException()
	{
		return innerException;
	}
}
