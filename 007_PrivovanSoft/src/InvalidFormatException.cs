/*
 * ArgumentException subtype with parameterless and message-only constructors.
 */
using System;

internal sealed class InvalidFormatException : ArgumentException
{
	public InvalidFormatException()
	{
	}

	public InvalidFormatException(string message)
		: base(message)
	{
	}
}
