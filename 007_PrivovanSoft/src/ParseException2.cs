/*
 * An Exception subclass that carries only a message, passed straight to the base constructor.
 */
using System;

internal sealed class ParseException2 : Exception
{
	public ParseException2(string message)
		: base(message)
	{
	}
}
