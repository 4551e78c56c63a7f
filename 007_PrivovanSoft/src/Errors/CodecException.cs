/*
 * Exception type exposing the three standard constructors, passing message and inner exception to
 * Exception.
 */
using System;

namespace Errors
{
	internal class CodecException : Exception
	{
		public CodecException()
		{
		}

		public CodecException(string message) : base(message)
		{
		}

		public CodecException(string message, Exception exception) : base(message, exception)
		{
		}
	}
}
