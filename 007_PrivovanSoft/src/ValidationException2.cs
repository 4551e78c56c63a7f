/*
 * Serializable exception derived from ReaderException; the private constructor lets serialization
 * rebuild instances.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
internal sealed class ValidationException2 : ReaderException
{
	public ValidationException2()
	{
	}

	public ValidationException2(string message) : base(message)
	{
	}

	private ValidationException2(SerializationInfo info, StreamingContext context) : base(info, context)
	{
	}
}
