/// <summary>
/// Holds an owner's frames; while empty, it adds a Frame directly, wraps a TextItem, Stamp or
/// Anchor in a new Frame before inserting it, and passes other items to the owner.
/// </summary>
internal sealed class FrameCollection : OwnedList<Frame>
{
	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="owner">Owner</param>
	internal FrameCollection(VisualNode owner)
		: base(owner, new ElementKind[] { ElementKind.Frame })
	{
	}

	internal override AddResult Attach(VisualNode item, AddOptions options)
	{
		if (Count > 0)
		{
			return base.Attach(item, options);
		}
		if (item is Frame)
		{
			item.SetScope(null);
			Add((Frame)item);
			return item.Position();
		}
		if (item is TextItem || item is Stamp || item is Anchor)
		{
			Frame frame = new Frame(item.Scope());
			Add(frame);
			return frame.Insert(item, frame.Position().Options());
		}
		return Owner().Insert(item, options);
	}
}
