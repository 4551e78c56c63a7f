/*
 * A document node that stores a marquee value and top, right and bottom integers. The marquee
 * value is readable by anyone but settable only inside the class. Two public methods pass a
 * private event sender to ChangeTracker.Z together with mvw(). Each sender posts a different
 * constant through EventBus on this node.
 */
using System;

[Marker]
internal sealed class PageMargins : NodeBase3, IMarqueeElement, StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed
{
	private int marqueeValue;

	private int top;

	private int right;

	private int bottom;

	public PageMargins(DocumentContext context, string prefix = null) : base(context, KeyNames.T, prefix, ElementFlags2.Presentation | ElementFlags2.Layout)
	{
	}

	public int ReadMarqueeValue()
	{ return marqueeValue; }

    private void SetMarqueeValue(int value)
    {
        marqueeValue = value;
    }

	public int GetTop()
	{
		return top;
	}

	public void SetTop(int value)
	{
		top = value;
	}

	public int GetRight()
	{
		return right;
	}

	public void SetRight(int value)
	{
		right = value;
	}

	public int GetBottom()
	{
		return bottom;
	}

	public void SetBottom(int value)
	{
		bottom = value;
	}

	public void GetStyleSheet()
	{
		// Returns nothing; it hands SendPrimaryEvent to ChangeTracker.Z as an Action, and that
		// call decides when the action runs.
		ChangeTracker.Z(mvw(), new Action(SendPrimaryEvent));
	}

    public void ApplySecondaryStyle()
	{
		ChangeTracker.Z(mvw(), new Action(SendSecondaryEvent));
	}

	private void SendPrimaryEvent()
	{
		// Sends Constants.B for this node with both options false; SendSecondaryEvent differs only
		// in sending Constants.z.
		EventBus.SendWithOptions(this, Constants.B, false, false);
	}

	private void SendSecondaryEvent()
	{
		EventBus.SendWithOptions(this, Constants.z, false, false);
	}
}
