using System;

namespace PrivovanSoft.Document;

/// <summary>
/// Event arguments for <see cref="DocumentCore.FontFileSelection"/>.
/// </summary>
public sealed class FontFileSelectionEventArgs : EventArgs
{
	/// <summary>
	/// Only SelectedFont can change after construction; the request fields are fixed.
	/// </summary>
	private readonly string fontName;
	private readonly bool bold;
	private readonly bool italic;
	private readonly int character;
	private FontFile selectedFont;

	internal FontFileSelectionEventArgs(string fontName, bool bold, bool italic, int character, FontFile selectedFont)
	{
		this.fontName = fontName;
		this.bold = bold;
		this.italic = italic;
		this.character = character;
		this.selectedFont = selectedFont;
	}

	/// <summary>
	/// Name of the font.
	/// </summary>
	public string FontName => fontName;

	/// <summary>
	/// Specifies whether font is bold.
	/// </summary>
	public bool Bold => bold;

	/// <summary>
	/// Specifies whether font is italic.
	/// </summary>
	public bool Italic => italic;

	/// <summary>
	/// Font is requested for this character.
	/// </summary>
	public int Character => character;

	/// <summary>
	/// Get or set the selected font file.
	/// </summary>
	public FontFile SelectedFont
	{
		get => selectedFont;
		set
		{
			// Null is rejected so SelectedFont never becomes null through this setter.
			if (value == null)
				throw new ArgumentNullException(nameof(value));

			// A negative Character means no particular character was requested, so any font file
			// is accepted without a glyph check.
			if (Character > -1)
			{
				// Check if the specified font file contains the required character.
				int? glyphIndex = value.GetHandle().GetGlyphIndex(Character);
				// A file lacking the glyph is rejected before assignment, so SelectedFont keeps
				// its previous value.
				if (glyphIndex == null)
					throw new ArgumentException($"Specified font file doesn not contain the glyph for the character {(char)Character}.");
			}

			selectedFont = value;
		}
	}
}
