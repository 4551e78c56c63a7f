/*
 * Holds the settings of one rule: a list of string pairs, a RuleKind, a Comparison2, two integers,
 * a title and a description. The constructor sets all of them to fixed starting values.
 */
using System.Collections.Generic;

internal sealed class FormatRule
{
	private List<(string, string)> entries;

	private RuleKind mode;

	private int limit;

	private Comparison2 format;

	private int offset;

	private string title;

	private string description;

	public List<(string, string)> Entries
	{
		get
		{
			return entries;
		}
		set
		{
			entries = value;
		}
	}

	public RuleKind GetMode()
	{
		return mode;
	}

	public void SetMode(RuleKind value)
	{
		mode = value;
	}

	public int GetLimit()
	{
		return limit;
	}

	public void SetLimit(int value)
	{
		limit = value;
	}

	public Comparison2 GetFormat()
	{
		return format;
	}

	public void SetFormat(Comparison2 value)
	{
		format = value;
	}

	public int GetOffset()
	{
		return offset;
	}

	public void SetOffset(int value)
	{
		offset = value;
	}

	public string GetTitle()
	{
		return title;
	}

	public void SetTitle(string value)
	{
		title = value;
	}

	public string GetDescription()
	{
		return description;
	}

	public void SetDescription(string value)
	{
		description = value;
	}

	/// <summary>
	/// Entries starts as an empty list, so callers can add to it without a null check; the setter
	/// can still replace it with null. Limit and offset both start at -1 instead of 0, and title
	/// and description start as null.
	/// </summary>
	public FormatRule()
	{
		Entries = new List<(string, string)>();
		SetMode(default(RuleKind));
		SetLimit(-1);
		SetFormat(default(Comparison2));
		SetOffset(-1);
		SetTitle(null);
		SetDescription(null);
	}
}
