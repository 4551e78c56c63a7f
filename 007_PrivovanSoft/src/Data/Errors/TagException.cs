/*
 * Exception deriving from ErrorBase; the message and inner-exception constructors forward their
 * arguments to the base.
 */
using System;

namespace Data.Errors
{
	internal class TagException : ErrorBase
	{
		public TagException()
		{
		}

		public TagException(string message) : base(message)
		{
		}

		public TagException(string message, Exception exception) : base(message, exception)
		{
		}
	}
}
