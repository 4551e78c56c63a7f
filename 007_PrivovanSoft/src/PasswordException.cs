/*
 * An AppException raised with a fixed embedded message and no inner exception.
 */
using System;
using System.Runtime.Serialization;
internal sealed class PasswordException : AppException, ISerializable
{
	internal PasswordException()
		: base(EmbeddedStrings.GetString(-1351780706), (Exception)null)
	{
	}
}
