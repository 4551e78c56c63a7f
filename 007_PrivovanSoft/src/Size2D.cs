/*
 * Immutable width and height pair; the constructor throws for either value below zero, while zero
 * itself is accepted.
 */
using System;

internal readonly struct Size2D
{
	private readonly int width, height;

	public Size2D(int width, int height)
	{
		if (width < 0)
			throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351749883));
		if (height < 0)
			throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351749832));
		this.width = width;
		this.height = height;
	}

	public int Width() => this.width;

	public int Height() => this.height;
}
