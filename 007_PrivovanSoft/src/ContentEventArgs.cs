/*
 * Event arguments holding an index, a content kind, a target, a name and start and end offsets.
 * These are written through the setters or the two-argument constructor. IsPending always returns
 * false.
 */
using System;

internal class ContentEventArgs : EventArgs
{
	private int index;
	private ContentKind kind;
	private ContentTarget target;
	private string name;
	private long startOffset;
	private long endOffset;

	internal ContentEventArgs()
	{
	}
	internal ContentEventArgs(string name, ContentTarget target)
	{
		this.name = name;
		this.target = target;
	}
	public void SetIndex(int index)
	{
		this.index = index;
	}
	public void SetKind(ContentKind kind)
	{
		this.kind = kind;
	}
	public bool IsPending()
	{
		return false;
	}
	public void SetTarget(ContentTarget target)
	{
		this.target = target;
	}
	public void SetName(string name)
	{
		this.name = name;
	}
	public void SetStartOffset(long offset)
	{
		this.startOffset = offset;
	}
	public void SetEndOffset(long offset)
	{
		this.endOffset = offset;
	}
}
