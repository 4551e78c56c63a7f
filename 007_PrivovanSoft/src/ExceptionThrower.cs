using System;

internal sealed class ExceptionThrower
{
	/// <summary>
	/// Throws the given exception.
	/// </summary>
	public static void Throw(Exception exception)
	{
		throw exception;
	}
}
