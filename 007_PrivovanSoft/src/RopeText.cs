/*
 * Text node type covering DOM-style text operations: a whitespace test, gathering the run of
 * adjacent text siblings, splitting at an offset while moving live ranges, and cloning.
 */
using System.Text;

internal sealed class RopeText : TextNode4, SplittableText, TextNode2, CompletionOption, EventTarget, ITextSerializer, IVersioned, IAnchor
{
	internal RopeText(DocumentContext document)
		: this(document, string.Empty)
	{
	}

	internal RopeText(DocumentContext document, string text)
		: base(document, EmbeddedStrings.GetString(-1352036203), ElementKind.Text, text)
	{
	}

	/// <summary>
	/// True when every character is whitespace, and also for empty text.
	/// </summary>
	internal bool IsValid()
	{
		for (int i = 0; i < Length(); i++)
		{
			if (!CharClassifier.IsWhiteSpace(this[i]))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Walks back to the first RopeText in the run of adjacent RopeText siblings, then appends each
	/// node's data going forward until a non-RopeText sibling or the end.
	/// </summary>
	public string WholeText()
	{
		ContainerNode3 node = PreviousSibling();
		RopeText text = this;
		StringBuilder stringBuilder = BuilderPool.RentBuilder();
		while (node is RopeText)
		{
			text = (RopeText)node;
			node = text.PreviousSibling();
		}
		do
		{
			stringBuilder.Append(text.Data());
			text = text.NextSibling() as RopeText;
		}
		while (text != null);
		return BuilderPool.ReturnBuilder(stringBuilder);
	}

	public IMeasurable ResolvedTarget()
	{
		IMeasurable element = ParentElement();
		if (PropertyStore.HasTarget(element))
		{
			return TreeExtensions.FindTarget(element.Target, (string)null);
		}
		return null;
	}

	/// <summary>
	/// Only offsets past the end are rejected here. The text from offset onward becomes a new node
	/// inserted right after this one. Ranges inside the moved tail shift onto it: with length 10
	/// and offset 4, a start at 7 becomes 3 in the new node. Container ranges sitting just after
	/// this node move up by one.
	/// </summary>
	public SplittableText Slice(int offset)
	{
		int length = Length();
		if (offset > length)
		{
			throw new DomException(ErrorCode2.IndexSize);
		}
		int count = length - offset;
		string text = Remove(offset, count);
		RopeText newPart = new RopeText(OwnerDocument(), text);
		ContainerNode3 container = Parent();
		DocumentContext document = OwnerDocument();
		if (container != null)
		{
			int splitPoint = TreeExtensions.GetIndex((CompletionOption)this);
			container.InsertBefore(newPart, (CompletionOption)NextSibling());
			ChangeTracker.UpdateRanges(document, range => (object)range.StartContainer() == this && range.StartOffset() > offset, range => range.SetStart(newPart, range.StartOffset() - offset));
			ChangeTracker.UpdateRanges(document, range => (object)range.EndContainer() == this && range.EndOffset() > offset, range => range.SetEnd(newPart, range.EndOffset() - offset));
			ChangeTracker.UpdateRanges(document, range => (object)range.StartContainer() == container && range.StartOffset() == splitPoint + 1, range => range.SetStart((CompletionOption)container, range.StartOffset() + 1));
			ChangeTracker.UpdateRanges(document, range => (object)range.EndContainer() == container && range.EndOffset() == splitPoint + 1, range => range.SetEnd((CompletionOption)container, range.EndOffset() + 1));
		}
		// Truncation runs after the new node is inserted and ranges are moved; ranges still past
		// offset are then clamped to offset.
		Replace(offset, count, string.Empty);
		if (container != null)
		{
			ChangeTracker.UpdateRanges(document, range => (object)range.StartContainer() == this && range.StartOffset() > offset, range => range.SetStart(this, offset));
			ChangeTracker.UpdateRanges(document, range => (object)range.EndContainer() == this && range.EndOffset() > offset, range => range.SetEnd(this, offset));
		}
		return newPart;
	}

	/// <summary>
	/// Copies the current data first, then CopyTo handles the rest according to the deep flag.
	/// </summary>
	public override ContainerNode3 Clone(DocumentContext document, bool deep)
	{
		RopeText copy = new RopeText(document, Data());
		CopyTo(copy, document, deep);
		return copy;
	}
}
