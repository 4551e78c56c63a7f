using System;

internal sealed class ExceptionThrower
{
	/// <summary>
	/// Always throws a new, empty Exception; the argument is not used.
	/// </summary>
	public static void Throw(Exception exception)
	{
		throw new Exception();
	}
}
