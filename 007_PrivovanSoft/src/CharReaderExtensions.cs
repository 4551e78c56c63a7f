using System.Runtime.CompilerServices;

/// <summary>
/// Enhances the character reader with methods for skipping
/// whitespace and stepping through the input.
/// </summary>
internal static class CharReaderExtensions
{
	/// <summary>
	/// Skips whitespace, starting with the current character.
	/// </summary>
	/// <param name="reader">The character reader to create this object on.</param>
	/// <returns>The first non-whitespace character.</returns>
	public static char SkipWhitespace(this TokenReader2 reader)
	{
		// Returns the current character when it is not whitespace, without consuming it.
		char c = reader.Peek();
		while (CharClassifier.IsWhitespace(c))
		{
			// Read both advances and yields the next character, so the loop ends on the first
			// non-whitespace one.
			c = reader.Read();
		}
		return c;
	}

	/// <summary>
	/// Reads the specified number of characters and returns the current character.
	/// </summary>
	/// <param name="reader">The character reader to create this object on.</param>
	/// <param name="count">The amount of steps to advance forward.</param>
	/// <returns>The character at the current position advanced the specified steps.</returns>
	public static char AdvanceAndRead(this TokenReader2 reader, int count)
	{
		// AdvanceAndRead consumes through Read while SkipAndRead uses Advance; both leave the
		// reader count characters on and peek the next one.
		for (int i = 0; i < count; i++)
		{
			reader.Read();
		}
		return reader.Peek();
	}

	/// <summary>
	/// Advances the reader the specified number of times and returns the current character.
	/// </summary>
	/// <param name="reader">The character reader to create this object on.</param>
	/// <param name="count">The amount of steps to advance forward.</param>
	/// <returns>The character at the current position advanced the specified steps.</returns>
	public static char SkipAndRead(this TokenReader2 reader, int count)
	{
		for (int i = 0; i < count; i++)
		{
			reader.Advance();
		}
		return reader.Peek();
	}

	/// <summary>
	/// Reads a character and then advances the reader once more.
	/// </summary>
	/// <param name="reader">The character reader to create this object on.</param>
	/// <returns>The character that was read.</returns>
	public static char ReadAndSkip(this TokenReader2 reader)
	{
		// Moves two positions in all and returns the first of them.
		char result = reader.Read();
		reader.Advance();
		return result;
	}
}
