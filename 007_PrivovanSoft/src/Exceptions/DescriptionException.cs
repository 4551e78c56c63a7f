/*
 * Exception whose single constructor passes the description on as its message.
 */
using System;

namespace Exceptions
{
	internal class DescriptionException : Exception
	{
		public DescriptionException(string description) : base(description)
		{
		}
	}
}
