/*
 * Exception with an optional message, constructible only within this assembly.
 */
using System;

internal sealed class EngineException : Exception
{
	internal EngineException(string message)
		: base(message)
	{
	}

	internal EngineException()
	{
	}
}
