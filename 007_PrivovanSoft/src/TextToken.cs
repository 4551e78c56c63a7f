/*
 * Holds one immutable text token: its position values, its characters, a measured width, and a
 * scale that defaults to 1. The characters are also exposed as code points and as a string.
 */
using System.Collections.Generic;

internal readonly struct TextToken {
	private readonly int _line;
	private readonly int _column;
	private readonly int _offset;
	private readonly int? _count;
	private readonly char[] _chars;
	private readonly double _width;
	private readonly double _scale;

	public TextToken(int line, int column, int offset, int? count, char[] chars,
		double width, double scale = 1d) {
		_line = line;
		_column = column;
		_offset = offset;
		_count = count;
		_chars = chars;
		_width = width;
		_scale = scale;
	}

	public int Line() {
		return _line;
	}

	public int Column() {
		return _column;
	}

	public int Offset() {
		return _offset;
	}

	public int? Count() {
		return _count;
	}

	public char[] Chars() {
		return _chars;
	}

	/// <summary>
	/// Enumerates the code points of Chars() through TextIterators, starting at index 0.
	/// </summary>
	public IEnumerable<int> CharIndexes() {
		return TextIterators.EnumerateCodePoints(Chars(), 0);
	}

	public double Width() {
		return _width;
	}

	public double Scale() {
		return _scale;
	}

	public bool IsSpaceRun() {
		return Column() == 32 && Offset() == 1;
	}

	/// <summary>
	/// A null Chars() gives an empty string, because new string receives a null array.
	/// </summary>
	public override string ToString() {
		return new string(Chars());
	}
}
