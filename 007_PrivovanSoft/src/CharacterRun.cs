/*
 * Models a run with a list kind, text, a nesting level and a parent run, plus an optional item
 * list whose owner holds bookmarks.
 */
using System;
using System.Linq;
using System.Text;

#nullable disable

internal sealed class CharacterRun
{
	internal CharacterRun()
	{
		this.text = string.Empty;
		this.Items = null;
		this.Level = 0;
		this.Parent = null;
	}

	private ListKind kind;

	private string text;

	internal ItemList3 Items;

	internal int Level;

	internal CharacterRun Parent;

	public ListKind GetKind()
	{
		return this.kind;
	}

	internal void SetKind(ListKind value)
	{
		this.kind = value;
	}

	public string GetText()
	{
		return this.text;
	}

	internal void SetText(string value)
	{
		this.text = value;
	}

	/// <summary>
	/// Appends, in the owner's order, the string form of a value reached through each bookmark that
	/// IsOwnedBookmark accepts; returns an empty string when Items is null.
	/// </summary>
	public string GetLinkedText()
	{
		StringBuilder stringBuilder = new StringBuilder();
		if (this.Items != null)
		{
			foreach (BookmarkInfo bookmark in this.Items.Owner.Where(new Func<BookmarkInfo, bool>(this.IsOwnedBookmark)))
			{
				stringBuilder.Append(bookmark.kkj().u().ToString());
			}
		}
		return stringBuilder.ToString();
	}

	private bool IsOwnedBookmark(BookmarkInfo bookmark)
	{
		// Ownership is decided by reference, so a bookmark that points at another run with the
		// same content does not count.
		return bookmark.kkj() is NodeAxis && bookmark.kkk() == this;
	}
}
