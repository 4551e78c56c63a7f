/*
 * Manages the DefaultAppearance, DefaultResources and Quadding entries of a KeyNode whose outline
 * is a ShapeOutline, along with DefaultStyle and RichValue when copying. EnsureDefaults fills
 * missing entries from the first ancestor dictionary that resolves them. TransferMetadata pushes
 * local values into another dictionary chain and drops local copies that only repeat what is
 * inherited there. CopyFrom pulls resolved values from a source element into this one. Every
 * lookup walks a chain with DictionaryChain.WalkParents and keeps the first non-null resolved
 * value of the wanted type.
 */
using System.Linq;

internal abstract class ResultBinder : KeyNode
{
	/// <summary>
	/// The constructor assigns a ShapeOutline, so this cast relies on outline not being replaced
	/// with another type.
	/// </summary>
	public new ShapeOutline GetNodeSet() => (ShapeOutline)outline;

	private protected ResultBinder(HashDictionary dictionary)
		: base(dictionary)
		=> outline = new ShapeOutline(this);

	internal override void EnsureDefaults()
	{
		if (!entries.ContainsKey(Symbol.DefaultAppearance))
		{
			// Takes the first ancestor that resolves DefaultAppearance to a node. A ClonableNode
			// is stored read-only; any other node is stored as found.
			VisitableNode? objectv = (from parent in DictionaryChain.WalkParents(entries, false)
									  select DictionaryChain.GetResolvedValue(parent, Symbol.DefaultAppearance, true))
									 .OfType<VisitableNode>()
									 .FirstOrDefault();

			if (objectv is not null)
			{
				entries[Symbol.DefaultAppearance] = (objectv as ClonableNode)?.WithReadOnly(true) ?? objectv;
			}
		}

		if (!entries.ContainsKey(Symbol.DefaultResources))
		{
			VisitableNode? objectv = (from parent in DictionaryChain.WalkParents(entries, false)
									  select DictionaryChain.GetResolvedValue(parent, Symbol.DefaultResources, true))
									 .OfType<VisitableNode>()
									 .FirstOrDefault();

			if (objectv is not null)
			{
				entries[Symbol.DefaultResources] = (objectv as ClonableNode)?.WithReadOnly(true) ?? objectv;
			}
		}

		// Quadding is looked up with true as WalkParents' flag, unlike the two lookups above. It
		// is kept only when GetEmpty() is nonzero. A value of 0, or no value at all, removes the
		// entry, so zero is never stored here.
		IntegerValue? quadding = (from parent in DictionaryChain.WalkParents(entries, true)
								  select (IntegerValue)DictionaryChain.GetResolvedValue(parent, Symbol.Quadding, true, ValueKind.Number))
								 .OfType<IntegerValue>()
								 .FirstOrDefault();

		if (quadding is not null && quadding.GetEmpty() != 0)
		{
			entries[Symbol.Quadding] = quadding;
		}
		else
		{
			entries.Remove(Symbol.Quadding);
		}

		// The base runs only after the local defaults are settled.
		base.EnsureDefaults();
	}

	private protected override void TransferMetadata(HashDictionary dic)
	{
		base.TransferMetadata(dic);

		// Appearance is written into dic only when no dictionary in dic's chain already has the
		// key, and the local entry is removed either way.
		VisitableNode? objectv = DictionaryChain.GetResolvedValue(entries, Symbol.DefaultAppearance, true);

		if (objectv is not null)
		{
			if (!DictionaryChain.WalkParents(dic, true).Any(x => x.ContainsKey(Symbol.DefaultAppearance)))
			{
				dic[Symbol.DefaultAppearance] = (objectv as ClonableNode)?.WithReadOnly(true) ?? objectv;
			}
			entries.Remove(Symbol.DefaultAppearance);
		}

		objectv = DictionaryChain.GetResolvedValue(entries, Symbol.DefaultResources, true);

		if (objectv is not null)
		{
			if (!DictionaryChain.WalkParents(dic, true).Any(x => x.ContainsKey(Symbol.DefaultResources)))
			{
				dic[Symbol.DefaultResources] = (objectv as ClonableNode)?.WithReadOnly(true) ?? objectv;
			}
			entries.Remove(Symbol.DefaultResources);
		}

		// If dic's chain supplies a quadding, the local entry is dropped only when equal: local 1
		// against inherited 1 is removed, local 2 against inherited 1 is kept. With nothing
		// inherited, the local entry is removed and moved to dic only when nonzero.
		if (DictionaryChain.GetResolvedValue(entries, Symbol.Quadding, true, ValueKind.Number) is IntegerValue quadding)
		{
			IntegerValue? inherited = (from parent in DictionaryChain.WalkParents(dic, true)
									   select (IntegerValue)DictionaryChain.GetResolvedValue(parent, Symbol.Quadding, true, ValueKind.Number))
									  .OfType<NumericValue>()
									  .FirstOrDefault() as IntegerValue;

			if (inherited is not null)
			{
				if (quadding.GetEmpty() == inherited.GetEmpty())
				{
					entries.Remove(Symbol.Quadding);
				}
			}
			else
			{
				entries.Remove(Symbol.Quadding);

				if (quadding.GetEmpty() != 0)
				{
					dic[Symbol.Quadding] = quadding;
				}
			}
		}
	}

	private protected override void CopyFrom(ClonedObject a)
	{
		base.CopyFrom(a);

		// The writable document is fetched first. Clonable appearance and resources copied below
		// are keyed into it with AssignKeyToNode and made writable.
		Document4 fsInfo = ((ClonableNode)ElementExtensions2.AsYhElement(this)).ValidateWritable();

		if ((from parent in DictionaryChain.WalkParents(ElementExtensions2.AsYhElement(a), true)
			 select DictionaryChain.GetResolvedValue(parent, Symbol.DefaultAppearance, true))
			.OfType<VisitableNode>()
			.FirstOrDefault() is VisitableNode appearance)
		{
			ElementExtensions2.AsYhElement(this)[Symbol.DefaultAppearance] = appearance is ClonableNode appearanceNode
				? NodeKeyExtensions.AssignKeyToNode(appearanceNode, fsInfo).WithReadOnly(false)
				: appearance;
		}

		if ((from parent in DictionaryChain.WalkParents(ElementExtensions2.AsYhElement(a), true)
			 select DictionaryChain.GetResolvedValue(parent, Symbol.DefaultResources, true))
			.OfType<VisitableNode>()
			.FirstOrDefault() is VisitableNode resources)
		{
			ElementExtensions2.AsYhElement(this)[Symbol.DefaultResources] = resources is ClonableNode resourcesNode
				? NodeKeyExtensions.AssignKeyToNode(resourcesNode, fsInfo).WithReadOnly(false)
				: resources;
		}

		if ((from parent in DictionaryChain.WalkParents(ElementExtensions2.AsYhElement(a), true)
			 select DictionaryChain.GetResolvedValue(parent, Symbol.Quadding, true, ValueKind.Number))
			.OfType<IntegerValue>()
			.FirstOrDefault() is IntegerValue quadding)
		{
			ElementExtensions2.AsYhElement(this)[Symbol.Quadding] = quadding;
		}

		// DefaultStyle and RichValue are resolved on the source element directly rather than
		// through a WalkParents loop.
		if (DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(a), Symbol.DefaultStyle, true, ValueKind.String) is StringValue style)
		{
			ElementExtensions2.AsYhElement(this)[Symbol.DefaultStyle] = style;
		}

		// RichValue may be a string or a stream; a string is copied as is, and any other kind is
		// ignored.
		VisitableNode? richValue = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(a), Symbol.RichValue, true, ValueKind.String, ValueKind.Stream);

		if (richValue is StringValue richText)
		{
			ElementExtensions2.AsYhElement(this)[Symbol.RichValue] = richText;
		}
		else if (richValue is PdfStreamObject richStream)
		{
			// Unlike appearance and resources, a rich value stream is keyed into the document but
			// left read-only.
			ElementExtensions2.AsYhElement(this)[Symbol.RichValue] = NodeKeyExtensions.AssignKeyToNode(richStream, fsInfo).WithReadOnly(true);
		}
	}
}
