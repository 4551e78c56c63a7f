/*
 * An exception that carries an integer error code and an hE value; both are fixed at construction
 * because their setters are private.
 */
using System;

internal sealed class ShapeException : Exception
{

	private hE context;

	private int errorCode;
	public ShapeException(int errorCode, string message, hE context)

		: base(message)
	{
		this.SetErrorCode(errorCode);
		this.SetContext(context);
	}

	public hE GetContext()

	{
		return this.context;
	}

	private void SetContext(hE context)

	{
		this.context = context;
	}

	public int GetErrorCode()

	{
		return this.errorCode;
	}

	private void SetErrorCode(int errorCode)

	{
		this.errorCode = errorCode;
	}
}
