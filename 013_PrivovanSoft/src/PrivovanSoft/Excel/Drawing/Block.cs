namespace PrivovanSoft.Excel.Drawing;

/// <summary>
/// A paragraph (the std:p element).  It can contain one or more runs of content (std:r), each of which defines a separate region of text that shares the same formatting.
/// </summary>
public sealed class Block
{
	private RichText runs;

	private ParagraphFormat format;

	/// <summary>
	/// Defines a contiguous run of text that shares the same formatting properties.
	/// </summary>
	public RichText Runs
	{
		get
		{
			return runs;
		}
		set
		{
			runs = value;
		}
	}

	/// <summary>
	/// Specifies a collection of properties which determine how the parent paragraph is formatted.
	/// </summary>
	public ParagraphFormat Format
	{
		get
		{
			return format;
		}
		set
		{
			format = value;
		}
	}

	/// <summary>
	/// Creates Block instance.
	/// </summary>
	/// <param name="runs">Runs containing a the text Runs.</param>
	/// <param name="format">Paragraph format.</param>
	public Block(RichText runs, ParagraphFormat format)
	{
		// No null check, so null runs or a null format are stored as given.
		Runs = runs;
		Format = format;
	}

	public Block()
	{
		// Both properties start non-null, with an empty run list and a default format.
		Runs = new RichText();
		Format = new ParagraphFormat();
	}
}
