/*
 * An exception that carries a text and an integer error code. It is built either from an enum
 * code, whose description becomes the message and whose name becomes the text, or from free text
 * with code zero.
 */
using System;
using System.Runtime.CompilerServices;

internal sealed class DomException : Exception, IErrorInfo
{
	private string text;

	private int errorCode;

	public DomException(ErrorCode2 code) : base(CollectionExtensions.GetDescription(code))
	{
		// Only the low byte of the enum value is kept, so a value of 256 or more wraps around.
		this.ErrorCode((int)((byte)code));
		this.Text(code.ToString());
	}

	public DomException(string text)
	{
		this.ErrorCode(0);
		this.Text(text);
	}

	public string Text()
	{
		return this.text;
	}

	private void Text(string value)
	{
		this.text = value;
	}

	[SpecialName]
	public int ErrorCode()
	{
		return this.errorCode;
	}

	private void ErrorCode(int value)
	{
		this.errorCode = value;
	}
}
