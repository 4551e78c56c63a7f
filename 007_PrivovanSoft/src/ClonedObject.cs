/*
 * Wraps a HashDictionary and reads and writes its entries, such as Rect, Flags, Contents and
 * appearance data, through DictionaryChain lookups. The constructor makes this object the
 * dictionary's owner and builds a DictionaryList over the Items array from three callbacks that
 * get, create and remove it. Flags is handled as a bit set that counts as zero when absent.
 * CopyFrom copies a fixed set of entries from another object, re-keying arrays and dictionaries
 * for this object's writable document, and CreateFromNode picks a wrapper type from the Subtype
 * name.
 */
using System;
using System.Collections.Generic;

internal abstract partial class ClonedObject : DeferredBase
{

	/// <summary>
	/// SetStyle calls Attach on this, so it has to be non-null before SetStyle, SetPoint or SetRect
	/// run.
	/// </summary>
	private protected AnnotationBase group;

	/// <summary>
	/// The DictionaryList gets delegates instead of an array, so Items is read, created or removed
	/// only when the list asks for it.
	/// </summary>
	private protected ClonedObject(HashDictionary dictionary)
	{
		this.frd = dictionary;
		this.frd.Owner(this);
		this.C = new DictionaryList(new Func<NodeList2>(this.GetChildArray), new Func<TreeNodeBase>(this.CreateChildArray), new Action(this.RemoveChildArray));
	}

	internal override TreeNodeBase GetOrCreateResult()
	{
		return this.frd;
	}
	public AnnotationBase ResolveValue()
	{
		return this.group;
	}
	public DictionaryList GetUpdater()
	{
		return this.C;
	}
	public BoundingBox GetOrCreateValue()
	{
		// Rect is a required entry that must resolve to an array; that array is wrapped in a
		// BoundingBox.
		return BoundingBox.FromHandle((NodeList2)DictionaryChain.GetResolvedRequiredValue(this.frd, Symbol.Rect, new ValueKind[]
		{
			ValueKind.Array
		}));
	}
	public void SetStyle(BoundingBox value)
	{
		// A null box is rejected before the dictionary is touched.
		if (value == null)
		{
			throw new ArgumentNullException(EmbeddedStrings.GetString(-1351747884));
		}
		// The box's node is re-keyed to this object's writable document and marked not read-only
		// before being stored, then group is told through Attach.
		this.frd[Symbol.Rect] = NodeKeyExtensions.AssignKeyToNode((ClonableNode)((DeferredBase)value).GetOrCreateResult(), ((ClonableNode)this.GetOrCreateResult()).ValidateWritable()).WithReadOnly(false);
		this.group.Attach();
	}
	public bool IsHidden()
	{
		// Tests bit 128 of Flags; a missing Flags entry reads as zero, so the result is false.
		return (DictionaryChain.GetValueOrDefault<IntegerValue>(this.frd, Symbol.Flags, IntegerValue.Zero2).GetEmpty() & 128) != 0;
	}
	public void SetHidden(bool hidden)
	{
		// Unlike SetFlag, this always writes Flags back, even when it ends up zero; e.g. flags 130
		// with hidden false stores 2.
		int flags = DictionaryChain.GetValueOrDefault<IntegerValue>(this.frd, Symbol.Flags, IntegerValue.Zero2).GetEmpty();
		this.frd[Symbol.Flags] = IntegerValue.Create(hidden ? (flags | 128) : (flags & ~128));
	}
	public RotatedElement GetProperties()
	{
		HashDictionary entry;
		// The as cast yields null when the entry is missing or is not a dictionary, and the method
		// then returns null.
		entry = DictionaryChain.GetTypedValue(this.frd, Symbol.AppearanceCharacteristics, true, new ValueKind[]
		{
			ValueKind.Dictionary
		}) as HashDictionary;

		HashDictionary properties = entry;
		if (properties == null)
		{
			return null;
		}
		return RotatedElement.CreateFromNode(properties);
	}
	internal bool HasFlag(int flag)
	{
		return (DictionaryChain.GetValueOrDefault<IntegerValue>(this.frd, Symbol.Flags, IntegerValue.Zero2).GetEmpty() & flag) != 0;
	}
	/// <summary>
	/// Sets or clears the given bits; when no bits remain the Flags entry is removed rather than
	/// stored as zero, e.g. flags 4 with flag 4 cleared drops the entry.
	/// </summary>
	internal void SetFlag(bool enabled, int flag)
	{
		int flags = DictionaryChain.GetValueOrDefault<IntegerValue>(this.frd, Symbol.Flags, IntegerValue.Zero2).GetEmpty();
		flags = ((!enabled) ? (flags & ~flag) : (flags | flag));
		if (flags == 0)
		{
			this.frd.Remove(Symbol.Flags);
			return;
		}
		this.frd[Symbol.Flags] = IntegerValue.Create(flags);
	}
	internal virtual void OnInitialize()
	{
	}
	/// <summary>
	/// The writable document is obtained first so every copied array or dictionary can be re-keyed
	/// to it; each entry is copied only when it resolves to the expected kind, and names, strings
	/// and integers are stored as they are.
	/// </summary>
	private protected virtual void CopyFrom(ClonedObject source)
	{
		Document4 document = ((ClonableNode)ElementExtensions2.AsYhElement(this)).ValidateWritable();
		Symbol subtype = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(source), Symbol.Subtype, true, new ValueKind[]
		{
			ValueKind.Name
		}) as Symbol;
		if (subtype != null)
		{
			ElementExtensions2.AsYhElement(this)[Symbol.Subtype] = subtype;
		}
		NodeList2 rect = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(source), Symbol.Rect, true, new ValueKind[]
		{
			ValueKind.Array
		}) as NodeList2;
		if (rect != null)
		{
			ElementExtensions2.AsYhElement(this)[Symbol.Rect] = NodeKeyExtensions.AssignKeyToNode((ClonableNode)rect, document).WithReadOnly(false);
		}
		StringValue contents = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(source), Symbol.Contents, true, new ValueKind[]
		{
			ValueKind.String
		}) as StringValue;
		if (contents != null)
		{
			ElementExtensions2.AsYhElement(this)[Symbol.Contents] = contents;
		}
		IntegerValue flags = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(source), Symbol.Flags, true, new ValueKind[]
		{
			ValueKind.Number
		}) as IntegerValue;
		if (flags != null)
		{
			ElementExtensions2.AsYhElement(this)[Symbol.Flags] = flags;
		}
		HashDictionary appearance = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(source), Symbol.Appearance, true, new ValueKind[]
		{
			ValueKind.Dictionary
		}) as HashDictionary;
		if (appearance != null)
		{
			ElementExtensions2.AsYhElement(this)[Symbol.Appearance] = NodeKeyExtensions.AssignKeyToNode((ClonableNode)appearance, document).WithReadOnly(false);
		}
		Symbol appearanceState = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(source), Symbol.AppearanceState, true, new ValueKind[]
		{
			ValueKind.Name
		}) as Symbol;
		if (appearanceState != null)
		{
			ElementExtensions2.AsYhElement(this)[Symbol.AppearanceState] = appearanceState;
		}
		NodeList2 color = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(source), Symbol.Color, true, new ValueKind[]
		{
			ValueKind.Array
		}) as NodeList2;
		if (color != null)
		{
			ElementExtensions2.AsYhElement(this)[Symbol.Color] = NodeKeyExtensions.AssignKeyToNode((ClonableNode)color, document).WithReadOnly(false);
		}
		NodeList2 border = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(source), Symbol.Border, true, new ValueKind[]
		{
			ValueKind.Array
		}) as NodeList2;
		if (border != null)
		{
			ElementExtensions2.AsYhElement(this)[Symbol.Border] = NodeKeyExtensions.AssignKeyToNode((ClonableNode)border, document).WithReadOnly(false);
		}
	}
	/// <summary>
	/// Returns null here; subclasses that support copying override it.
	/// </summary>
	internal virtual ClonedObject CreateCopy(Document4 document)
	{
		return null;
	}
	public void SetPoint(double x, double y)
	{
		this.SetStyle(BoundingBox.FromSize(new Size2D2(x, y)));
	}
	public void SetRect(double left, double bottom, double right, double top)
	{
		this.SetStyle(BoundingBox.FromBounds(left, bottom, right, top));
	}
	internal static ClonedObject CreateFromNode(HashDictionary dictionary)
	{
		// Subtype is required; Widget, ColorStyle and Link are checked in that order, then
		// TypedNode.TryCreate, and KeyTypeMapper handles anything left.
		Symbol subtype = (Symbol)DictionaryChain.GetResolvedRequiredValue(dictionary, Symbol.Subtype, new ValueKind[]
		{
			ValueKind.Name
		});
		if (Symbol.Widget.Equals(subtype))
		{
			return KeyNode.Create(dictionary);
		}
		if (Symbol.ColorStyle.Equals(subtype))
		{
			return ColorStyle2.Wrap(dictionary);
		}
		if (Symbol.Link.Equals(subtype))
		{
			return Annotation2.FromDictionary(dictionary);
		}
		TypedNode typed = TypedNode.TryCreate(dictionary);
		if (typed != null)
		{
			return typed;
		}
		return KeyTypeMapper.Create(dictionary);
	}
	/// <summary>
	/// Read callback for the DictionaryList, returning the Items array.
	/// </summary>
	private NodeList2 GetChildArray()
	{
		return (NodeList2)DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this), Symbol.Items, true, new ValueKind[]
		{
			ValueKind.Array
		});
	}
	/// <summary>
	/// Create callback: stores a new empty array under Items and returns that same array for the
	/// list to use.
	/// </summary>
	private TreeNodeBase CreateChildArray()
	{
		NodeList2 list = NodeList2.GetEmpty();
		ElementExtensions2.AsYhElement(this)[Symbol.Items] = list;
		return list;
	}
	/// <summary>
	/// Remove callback: deletes the Items entry from the dictionary.
	/// </summary>
	private void RemoveChildArray()
	{
		ElementExtensions2.AsYhElement(this).Remove(Symbol.Items);
	}
}
