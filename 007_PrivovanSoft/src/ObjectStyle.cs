/*
 * Implements a style that keeps nineteen property values in a reference-counted TextStyle,
 * alongside a border rule set and an ordered list of angle entries. Each property getter hands
 * Evaluate a static delegate, built on first use and kept in StyleCache, and supplies its own
 * default when no value comes back. Each setter writes one slot and, when the TextStyle reports a
 * ReferenceCounted owner, swaps in a retained replacement before releasing the old one. SetValues,
 * ClearBinding and OnContextChanged replace the TextStyle as the context changes. Clone and Bind
 * build new styles with cloned rule sets and entries.
 */
using System;
using System.Linq;

sealed class ObjectStyle : BoundNode, IPositionResolver
{
	
	/// <summary>
	/// Slots for all nineteen properties. A null slot means unset, which each getter turns into its
	/// own default. Setters and OnContextChanged may replace this instance rather than edit it.
	/// </summary>
	TextStyle attributes;

	/// <summary>
	/// Border values keyed by side. Its Provider points back at this style, and FindPosition and
	/// Equals read borders from it.
	/// </summary>
	FlagValueSet flags;

	/// <summary>
	/// Angle entries. Equals and Bind both work on a sorted copy of this list rather than on its
	/// stored order.
	/// </summary>
	OrderedItemList entries;

	
	/// <summary>
	/// Starts with a rule set for BorderFlag.All, an empty entry list and an empty TextStyle.
	/// SetRuleSet and SetEntries link both collections back to this instance.
	/// </summary>
	public ObjectStyle()
	{
		SetRuleSet(new FlagValueSet(BorderFlag.All));
		SetEntries(new OrderedItemList());
		this.attributes = new TextStyle();
	}

	
	internal TextStyle GetContext()
	{
		return this.attributes;
	}

	
	/// <summary>
	/// Assigns the given slots without calling Retain itself, then lets OnContextChanged retain or
	/// release them according to whether ohl() returns a value.
	/// </summary>
	internal void SetValues(TextStyle values)
	{
		this.attributes = values;
		OnContextChanged();
	}

	
	/// <summary>
	/// Fills every slot from the resolved getters rather than the stored values, so unset slots
	/// come out with defaults. With nothing stored, Underline is true, Width is 1 because the unit
	/// defaults to Relative, and Spacing is 0, or 14 when auto fit resolves true.
	/// </summary>
	internal override ReferenceCounted CreateSnapshot()
	{
		return new TextStyle
		{
			Anchor = new HorizontalAlign?(GetDirection()),
			Direction = new Color?(GetAlignment()),
			Visible = new bool?(GetVisible()),
			Enabled = new bool?(GetLocked()),
			Opacity = new double?(GetWeight()),
			Width = new double?(GetScale()),
			Alignment = new AlignmentMode?(GetUnit()),
			Locked = new bool?(GetEnabled()),
			Pinned = new bool?(GetEditable()),
			Layer = new MarkerShape?(GetKind()),
			Hidden = new bool?(GetBold()),
			Height = new double?(GetSpacing()),
			Wrap = new bool?(GetWrapped()),
			Bold = new bool?(GetAutoFit()),
			Spacing = new double?(GetFontSize()),
			Italic = new bool?(GetStretched()),
			Margin = new double?(GetWidth()),
			Padding = new double?(GetMargin()),
			Underline = new bool?(GetShown())
		};
	}

	
	/// <summary>
	/// Returns the base binding as a ChartElement; a binding of any other type gives null.
	/// </summary>
	public ChartElement GetOwner()
	{
		return binding as ChartElement;
	}

	
	public void SetOwner(ChartElement owner)
	{
		SetBinding(owner);
	}

	
	public FlagValueSet GetRuleSet()
	{
		return flags;
	}

	
	/// <summary>
	/// The passed set is stored as is, not cloned, and its Provider is set to this style.
	/// </summary>
	internal void SetRuleSet(FlagValueSet ruleSet)
	{
		flags = ruleSet;
		flags.Provider = this;
	}

	
	public OrderedItemList GetEntries()
	{
		return entries;
	}

	
	/// <summary>
	/// The list is stored as is, and its parent is set to this style.
	/// </summary>
	internal void SetEntries(OrderedItemList list)
	{
		entries = list;
		entries.parent = this;
	}

	
	/// <summary>
	/// Reports the Anchor slot of the given node and returns true only when that slot holds a
	/// value. The node is expected to be an ObjectStyle.
	/// </summary>
	private static bool TryGetDirection(BoundNode node, out HorizontalAlign? value, object[] args)
	{
		value = (node as ObjectStyle).attributes.Anchor;
		return value.HasValue;
	}

	
	public HorizontalAlign GetDirection()
	{
		// The ?? assignment builds the delegate on the first call only and reuses it on later
		// calls. When Evaluate returns no value, the result is HorizontalAlign.Left.
		return Evaluate<HorizontalAlign?>(StyleCache.DirectionCache ?? (StyleCache.DirectionCache = new CacheGetter<HorizontalAlign?>(ObjectStyle.TryGetDirection)), new object[0]).GetValueOrDefault(HorizontalAlign.Left);
	}

	
	/// <summary>
	/// When the TextStyle has no ReferenceCounted owner, the slot is written in place. Otherwise
	/// the value goes on the TextStyle from attributes.GetOwner(), which is then passed to Z on the
	/// previous value's ReferenceCounted owner. The result becomes attributes and is retained, and
	/// the previous instance is released last. Every setter below repeats this sequence for its own
	/// slot.
	/// </summary>
	public void SetDirection(HorizontalAlign value)
	{
		if (((ReferenceCounted)attributes).GetOwner() == null)
		{
			attributes.Anchor = new HorizontalAlign?(value);
			return;
		}
		ReferenceCounted previous = attributes;
		attributes = attributes.GetOwner();
		attributes.Anchor = new HorizontalAlign?(value);
		attributes = (TextStyle)previous.GetOwner().Z(attributes);
		// Retain runs before ReleaseRef, so an instance that is both the new and the previous
		// value has its count raised before it is lowered.
		attributes.Retain();
		previous.ReleaseRef();
	}

	
	private static bool TryGetAlignment(BoundNode node, out Color? value, object[] args)
	{
		value = (node as ObjectStyle).attributes.Direction;
		return value.HasValue;
	}

	
	/// <summary>
	/// Reads the Direction slot and falls back to Color.q when it is unset.
	/// </summary>
	public Color GetAlignment()
	{
		return Evaluate<Color?>(StyleCache.AlignmentCache ?? (StyleCache.AlignmentCache = new CacheGetter<Color?>(ObjectStyle.TryGetAlignment)), new object[0]).GetValueOrDefault(Color.q);
	}

	
	public void SetAlignment(Color value)
	{
		if (((ReferenceCounted)attributes).GetOwner() == null)
		{
			attributes.Direction = new Color?(value);
			return;
		}
		ReferenceCounted previous = attributes;
		attributes = attributes.GetOwner();
		attributes.Direction = new Color?(value);
		attributes = (TextStyle)previous.GetOwner().Z(attributes);
		attributes.Retain();
		previous.ReleaseRef();
	}

	
	private static bool TryGetVisible(BoundNode node, out bool? value, object[] args)
	{
		value = (node as ObjectStyle).attributes.Visible;
		return value.HasValue;
	}

	
	/// <summary>
	/// Reads the Visible slot; unset gives false.
	/// </summary>
	public bool GetVisible()
	{
		return Evaluate(StyleCache.VisibleCache ?? (StyleCache.VisibleCache = new CacheGetter<bool?>(ObjectStyle.TryGetVisible)), new object[0]).GetValueOrDefault(false);
	}

	
	public void SetVisible(bool value)
	{
		if (((ReferenceCounted)attributes).GetOwner() == null)
		{
			attributes.Visible = new bool?(value);
			return;
		}
		ReferenceCounted previous = attributes;
		attributes = attributes.GetOwner();
		attributes.Visible = new bool?(value);
		attributes = (TextStyle)previous.GetOwner().Z(attributes);
		attributes.Retain();
		previous.ReleaseRef();
	}

	
	private static bool TryGetLocked(BoundNode node, out bool? value, object[] args)
	{
		value = (node as ObjectStyle).attributes.Enabled;
		return value.HasValue;
	}

	
	/// <summary>
	/// Reads the Enabled slot, which is also the slot SetLocked writes, so the pair round-trips.
	/// </summary>
	public bool GetLocked()
	{
		return Evaluate(StyleCache.LockedCache ?? (StyleCache.LockedCache = new CacheGetter<bool?>(ObjectStyle.TryGetLocked)), new object[0]).GetValueOrDefault(false);
	}

	
	public void SetLocked(bool value)
	{
		if (((ReferenceCounted)attributes).GetOwner() == null)
		{
			attributes.Enabled = new bool?(value);
			return;
		}
		ReferenceCounted previous = attributes;
		attributes = attributes.GetOwner();
		attributes.Enabled = new bool?(value);
		attributes = (TextStyle)previous.GetOwner().Z(attributes);
		attributes.Retain();
		previous.ReleaseRef();
	}

	
	private static bool TryGetWeight(BoundNode node, out double? value, object[] args)
	{
		value = (node as ObjectStyle).attributes.Opacity;
		return value.HasValue;
	}

	
	/// <summary>
	/// Reads the Opacity slot; unset gives 0.
	/// </summary>
	public double GetWeight()
	{
		return Evaluate<double?>(StyleCache.WeightCache ?? (StyleCache.WeightCache = new CacheGetter<double?>(ObjectStyle.TryGetWeight)), new object[0]).GetValueOrDefault(0.0);
	}

	
	public void SetWeight(double value)
	{
		if (((ReferenceCounted)attributes).GetOwner() == null)
		{
			attributes.Opacity = new double?(value);
			return;
		}
		ReferenceCounted previous = attributes;
		attributes = attributes.GetOwner();
		attributes.Opacity = new double?(value);
		attributes = (TextStyle)previous.GetOwner().Z(attributes);
		attributes.Retain();
		previous.ReleaseRef();
	}

	
	private static bool TryGetScale(BoundNode node, out double? value, object[] args)
	{
		value = (node as ObjectStyle).attributes.Width;
		return value.HasValue;
	}

	
	/// <summary>
	/// With no stored width, the fallback depends on the unit: 1 when GetUnit is Relative,
	/// otherwise 0. Because GetUnit itself defaults to Relative, a style with nothing stored
	/// reports 1.
	/// </summary>
	public double GetScale()
	{
		System.Nullable<double> scale = Evaluate<double?>(StyleCache.ScaleCache ?? (StyleCache.ScaleCache = new CacheGetter<double?>(ObjectStyle.TryGetScale)), new object[0]);
		return scale.GetValueOrDefault((double)(GetUnit() == AlignmentMode.Relative ? 1f : 0f));
	}

	
	/// <summary>
	/// Stores the absolute value, so -2.5 is kept as 2.5. The unit slot is set to Relative only
	/// when it was unset, so an explicit unit is left as it was.
	/// </summary>
	public void SetScale(double value)
	{
		if (((ReferenceCounted)attributes).GetOwner() == null)
		{
			attributes.Width = new double?(Math.Abs(value));
			if (!attributes.Alignment.HasValue)
			{
				attributes.Alignment = new AlignmentMode?(AlignmentMode.Relative);
				// This return ends only the in-place branch. When a unit was already stored,
				// control falls out of the if and the method ends with the same state.
				return;
			}
		}
		else
		{
			ReferenceCounted previous = attributes;
			attributes = attributes.GetOwner();
			attributes.Width = new double?(Math.Abs(value));
			if (!attributes.Alignment.HasValue)
			{
				attributes.Alignment = new AlignmentMode?(AlignmentMode.Relative);
			}
			attributes = (TextStyle)previous.GetOwner().Z(attributes);
			attributes.Retain();
			previous.ReleaseRef();
		}
	}

	
	private static bool TryGetUnit(BoundNode node, out AlignmentMode? value, object[] args)
	{
		value = (node as ObjectStyle).attributes.Alignment;
		return value.HasValue;
	}

	
	/// <summary>
	/// Reads the Alignment slot; unset gives AlignmentMode.Relative, which GetScale also relies on.
	/// </summary>
	public AlignmentMode GetUnit()
	{
		return Evaluate<AlignmentMode?>(StyleCache.UnitCache ?? (StyleCache.UnitCache = new CacheGetter<AlignmentMode?>(ObjectStyle.TryGetUnit)), new object[0]).GetValueOrDefault(AlignmentMode.Relative);
	}

	
	public void SetUnit(AlignmentMode value)
	{
		if (((ReferenceCounted)attributes).GetOwner() == null)
		{
			attributes.Alignment = new AlignmentMode?(value);
			return;
		}
		ReferenceCounted previous = attributes;
		attributes = attributes.GetOwner();
		attributes.Alignment = new AlignmentMode?(value);
		attributes = (TextStyle)previous.GetOwner().Z(attributes);
		attributes.Retain();
		previous.ReleaseRef();
	}

	
	private static bool TryGetEnabled(BoundNode node, out bool? value, object[] args)
	{
		value = (node as ObjectStyle).attributes.Locked;
		return value.HasValue;
	}

	
	/// <summary>
	/// Reads the Locked slot, the same slot SetEnabled writes.
	/// </summary>
	public bool GetEnabled()
	{
		return Evaluate(StyleCache.EnabledCache ?? (StyleCache.EnabledCache = new CacheGetter<bool?>(ObjectStyle.TryGetEnabled)), new object[0]).GetValueOrDefault(false);
	}

	
	public void SetEnabled(bool value)
	{
		if (((ReferenceCounted)attributes).GetOwner() == null)
		{
			attributes.Locked = new bool?(value);
			return;
		}
		ReferenceCounted previous = attributes;
		attributes = attributes.GetOwner();
		attributes.Locked = new bool?(value);
		attributes = (TextStyle)previous.GetOwner().Z(attributes);
		attributes.Retain();
		previous.ReleaseRef();
	}

	
	private static bool TryGetEditable(BoundNode node, out bool? value, object[] args)
	{
		value = (node as ObjectStyle).attributes.Pinned;
		return value.HasValue;
	}

	
	public bool GetEditable()
	{
		// Reads the Pinned slot; unset gives false.
		return Evaluate(StyleCache.EditableCache ?? (StyleCache.EditableCache = new CacheGetter<bool?>(ObjectStyle.TryGetEditable)), new object[0]).GetValueOrDefault(false);
	}

	
	public void SetEditable(bool value)
	{
		if (((ReferenceCounted)attributes).GetOwner() == null)
		{
			attributes.Pinned = new bool?(value);
			return;
		}
		ReferenceCounted previous = attributes;
		attributes = attributes.GetOwner();
		attributes.Pinned = new bool?(value);
		attributes = (TextStyle)previous.GetOwner().Z(attributes);
		attributes.Retain();
		previous.ReleaseRef();
	}

	
	private static bool TryGetKind(BoundNode node, out MarkerShape? value, object[] args)
	{
		value = (node as ObjectStyle).attributes.Layer;
		return value.HasValue;
	}

	
	public MarkerShape GetKind()
	{
		// Reads the Layer slot; unset gives MarkerShape.None.
		return Evaluate<MarkerShape?>(StyleCache.KindCache ?? (StyleCache.KindCache = new CacheGetter<MarkerShape?>(ObjectStyle.TryGetKind)), new object[0]).GetValueOrDefault(MarkerShape.None);
	}

	
	public void SetKind(MarkerShape value)
	{
		if (((ReferenceCounted)attributes).GetOwner() == null)
		{
			attributes.Layer = new MarkerShape?(value);
			return;
		}
		ReferenceCounted previous = attributes;
		attributes = attributes.GetOwner();
		attributes.Layer = new MarkerShape?(value);
		attributes = (TextStyle)previous.GetOwner().Z(attributes);
		attributes.Retain();
		previous.ReleaseRef();
	}

	
	private static bool TryGetBold(BoundNode node, out bool? value, object[] args)
	{
		value = (node as ObjectStyle).attributes.Hidden;
		return value.HasValue;
	}

	
	public bool GetBold()
	{
		// Reads the Hidden slot. The Bold slot belongs to the auto-fit pair instead.
		return Evaluate(StyleCache.BoldCache ?? (StyleCache.BoldCache = new CacheGetter<bool?>(ObjectStyle.TryGetBold)), new object[0]).GetValueOrDefault(false);
	}

	
	public void SetBold(bool value)
	{
		if (((ReferenceCounted)attributes).GetOwner() == null)
		{
			attributes.Hidden = new bool?(value);
			return;
		}
		ReferenceCounted previous = attributes;
		attributes = attributes.GetOwner();
		attributes.Hidden = new bool?(value);
		attributes = (TextStyle)previous.GetOwner().Z(attributes);
		attributes.Retain();
		previous.ReleaseRef();
	}

	
	private static bool TryGetSpacing(BoundNode node, out double? value, object[] args)
	{
		value = (node as ObjectStyle).attributes.Height;
		return value.HasValue;
	}

	
	public double GetSpacing()
	{
		// Reads the Height slot; unset gives 0.
		return Evaluate<double?>(StyleCache.SpacingCache ?? (StyleCache.SpacingCache = new CacheGetter<double?>(ObjectStyle.TryGetSpacing)), new object[0]).GetValueOrDefault(0.0);
	}

	
	public void SetSpacing(double value)
	{
		if (((ReferenceCounted)attributes).GetOwner() == null)
		{
			attributes.Height = new double?(value);
			return;
		}
		ReferenceCounted previous = attributes;
		attributes = attributes.GetOwner();
		attributes.Height = new double?(value);
		attributes = (TextStyle)previous.GetOwner().Z(attributes);
		attributes.Retain();
		previous.ReleaseRef();
	}

	
	private static bool TryGetWrapped(BoundNode node, out bool? value, object[] args)
	{
		value = (node as ObjectStyle).attributes.Wrap;
		return value.HasValue;
	}

	
	public bool GetWrapped()
	{
		System.Nullable<bool> wrapped = Evaluate<bool?>(StyleCache.WrappedCache ?? (StyleCache.WrappedCache = new CacheGetter<bool?>(ObjectStyle.TryGetWrapped)), new object[0]);
		// True only when a value was found and it is true, so unset reads as false.
		return wrapped.HasValue && wrapped.Value;
	}

	
	public void SetWrapped(bool value)
	{
		if (((ReferenceCounted)attributes).GetOwner() == null)
		{
			attributes.Wrap = new bool?(value);
			return;
		}
		ReferenceCounted previous = attributes;
		attributes = attributes.GetOwner();
		attributes.Wrap = new bool?(value);
		attributes = (TextStyle)previous.GetOwner().Z(attributes);
		attributes.Retain();
		previous.ReleaseRef();
	}

	
	private static bool TryGetFontSize(BoundNode node, out double? value, object[] args)
	{
		value = (node as ObjectStyle).attributes.Spacing;
		return value.HasValue;
	}

	
	/// <summary>
	/// When auto fit resolves true, the stored size is ignored and 14.0 is returned. Otherwise the
	/// Spacing slot is returned, or 0 when it is unset.
	/// </summary>
	public double GetFontSize()
	{
		if (GetAutoFit())
		{
			return 14.0;
		}
		return Evaluate<double?>(StyleCache.FontSizeCache ?? (StyleCache.FontSizeCache = new CacheGetter<double?>(ObjectStyle.TryGetFontSize)), new object[0]).GetValueOrDefault(0.0);
	}

	
	/// <summary>
	/// Writing a size also turns the auto-fit slot (Bold) to false when it already held a value, so
	/// later GetFontSize calls return this size instead of 14. An unset auto-fit slot is left
	/// unset.
	/// </summary>
	public void SetFontSize(double value)
	{
		if (((ReferenceCounted)attributes).GetOwner() == null)
		{
			attributes.Spacing = new double?(value);
			if (attributes.Bold.HasValue)
			{
				attributes.Bold = new bool?(false);
				return;
			}
		}
		else
		{
			ReferenceCounted previous = attributes;
			attributes = attributes.GetOwner();
			attributes.Spacing = new double?(value);
			if (attributes.Bold.HasValue)
			{
				attributes.Bold = new bool?(false);
			}
			attributes = (TextStyle)previous.GetOwner().Z(attributes);
			attributes.Retain();
			previous.ReleaseRef();
		}
	}

	
	private static bool TryGetAutoFit(BoundNode node, out bool? value, object[] args)
	{
		value = (node as ObjectStyle).attributes.Bold;
		return value.HasValue;
	}

	
	/// <summary>
	/// Reads the Bold slot, which is also the slot GetFontSize tests and SetFontSize clears.
	/// </summary>
	public bool GetAutoFit()
	{
		return Evaluate<bool?>(StyleCache.AutoFitCache ?? (StyleCache.AutoFitCache = new CacheGetter<bool?>(ObjectStyle.TryGetAutoFit)), new object[0]).GetValueOrDefault(false);
	}

	
	public void SetAutoFit(bool value)
	{
		if (((ReferenceCounted)attributes).GetOwner() == null)
		{
			attributes.Bold = new bool?(value);
			return;
		}
		ReferenceCounted previous = attributes;
		attributes = attributes.GetOwner();
		attributes.Bold = new bool?(value);
		attributes = (TextStyle)previous.GetOwner().Z(attributes);
		attributes.Retain();
		previous.ReleaseRef();
	}

	
	private static bool TryGetWidth(BoundNode node, out double? value, object[] args)
	{
		value = (node as ObjectStyle).attributes.Margin;
		return value.HasValue;
	}

	
	/// <summary>
	/// Works like GetFontSize: stretched resolving true forces 14.0, otherwise the Margin slot is
	/// returned, or 0 when it is unset.
	/// </summary>
	public double GetWidth()
	{
		if (GetStretched())
		{
			return 14.0;
		}
		return Evaluate<double?>(StyleCache.WidthCache ?? (StyleCache.WidthCache = new CacheGetter<double?>(ObjectStyle.TryGetWidth)), new object[0]).GetValueOrDefault(0.0);
	}

	
	/// <summary>
	/// Alongside the width, sets a stored stretched flag (the Italic slot) to false, in the same
	/// way SetFontSize treats auto fit.
	/// </summary>
	public void SetWidth(double value)
	{
		if (((ReferenceCounted)attributes).GetOwner() == null)
		{
			attributes.Margin = new double?(value);
			if (attributes.Italic.HasValue)
			{
				attributes.Italic = new bool?(false);
				return;
			}
		}
		else
		{
			ReferenceCounted previous = attributes;
			attributes = attributes.GetOwner();
			attributes.Margin = new double?(value);
			if (attributes.Italic.HasValue)
			{
				attributes.Italic = new bool?(false);
			}
			attributes = (TextStyle)previous.GetOwner().Z(attributes);
			attributes.Retain();
			previous.ReleaseRef();
		}
	}

	
	private static bool TryGetStretched(BoundNode node, out bool? value, object[] args)
	{
		value = (node as ObjectStyle).attributes.Italic;
		return value.HasValue;
	}

	
	/// <summary>
	/// Reads the Italic slot, which GetWidth tests before reading the width.
	/// </summary>
	public bool GetStretched()
	{
		return Evaluate<bool?>(StyleCache.StretchedCache ?? (StyleCache.StretchedCache = new CacheGetter<bool?>(ObjectStyle.TryGetStretched)), new object[0]).GetValueOrDefault(false);
	}

	
	public void SetStretched(bool value)
	{
		if (((ReferenceCounted)attributes).GetOwner() == null)
		{
			attributes.Italic = new bool?(value);
			return;
		}
		ReferenceCounted previous = attributes;
		attributes = attributes.GetOwner();
		attributes.Italic = new bool?(value);
		attributes = (TextStyle)previous.GetOwner().Z(attributes);
		attributes.Retain();
		previous.ReleaseRef();
	}

	
	private static bool TryGetMargin(BoundNode node, out double? value, object[] args)
	{
		value = (node as ObjectStyle).attributes.Padding;
		return value.HasValue;
	}

	
	/// <summary>
	/// Reads the Padding slot; unset gives 0.
	/// </summary>
	public double GetMargin()
	{
		return Evaluate<double?>(StyleCache.MarginCache ?? (StyleCache.MarginCache = new CacheGetter<double?>(ObjectStyle.TryGetMargin)), new object[0]).GetValueOrDefault(0.0);
	}

	
	public void SetMargin(double value)
	{
		if (((ReferenceCounted)attributes).GetOwner() == null)
		{
			attributes.Padding = new double?(value);
			return;
		}
		ReferenceCounted previous = attributes;
		attributes = attributes.GetOwner();
		attributes.Padding = new double?(value);
		attributes = (TextStyle)previous.GetOwner().Z(attributes);
		attributes.Retain();
		previous.ReleaseRef();
	}

	
	private static bool TryGetShown(BoundNode node, out bool? value, object[] args)
	{
		value = (node as ObjectStyle).attributes.Underline;
		return value.HasValue;
	}

	
	public bool GetShown()
	{
		// The only boolean getter here whose unset default is true.
		return Evaluate<bool?>(StyleCache.ShownCache ?? (StyleCache.ShownCache = new CacheGetter<bool?>(ObjectStyle.TryGetShown)), new object[0]).GetValueOrDefault(true);
	}

	
	public void SetShown(bool value)
	{
		if (((ReferenceCounted)attributes).GetOwner() == null)
		{
			attributes.Underline = new bool?(value);
			return;
		}
		ReferenceCounted previous = attributes;
		attributes = attributes.GetOwner();
		attributes.Underline = new bool?(value);
		attributes = (TextStyle)previous.GetOwner().Z(attributes);
		attributes.Retain();
		previous.ReleaseRef();
	}

	
	/// <summary>
	/// The copy keeps the same owner and takes attributes.GetOwner() directly, with no Retain or
	/// OnContextChanged call. The rule set and entries are replaced with their own Clone and
	/// CloneList results, which overwrites the constructor's defaults.
	/// </summary>
	public ObjectStyle Clone()
	{
		ObjectStyle copy = new ObjectStyle();
		copy.SetOwner(GetOwner());
		copy.attributes = attributes.GetOwner();
		copy.SetRuleSet(GetRuleSet().Clone());
		copy.SetEntries(GetEntries().CloneList());
		return copy;
	}

	
	/// <summary>
	/// Builds a copy for a resolver's target. An existing owner is resolved directly. With no owner
	/// and a ControlNode context, the source's default ChartElement is resolved only when it
	/// differs from the target's; if the two are equal, the copy gets no owner.
	/// </summary>
	internal override BoundNode Bind(ReferenceResolver resolver)
	{
		ObjectStyle copy = new ObjectStyle();
		if (GetOwner() != null)
		{
			copy.SetOwner((ChartElement)resolver.Resolve(GetOwner()));
		}
		else if (base.GetContext() is ControlNode)
		{
			ChartElement owner = resolver.GetSource().GetExtension<ChartElement>(AcKind.Default);
			if (owner != null && !owner.Equals(resolver.GetTarget().GetExtension<ChartElement>(AcKind.Default)))
			{
				copy.SetOwner((ChartElement)resolver.Resolve(owner));
			}
		}
		copy.attributes = attributes.GetOwner();
		copy.SetRuleSet(GetRuleSet().Clone());
		// Entries are rebuilt one at a time from the sorted copy through AddOrReplace, rather than
		// cloned as a whole list.
		foreach (AngleValue item in GetEntries().SortedCopy())
		{
			copy.GetEntries().AddOrReplace(new AngleValue(item.nen(), item.Z(), item.nem()));
		}
		return copy;
	}

	
	/// <summary>
	/// Resets the borders, clears the entries and releases the current slots. It then starts from
	/// an empty TextStyle and calls OnContextChanged to tie the fresh instance to the current
	/// context.
	/// </summary>
	public override void ClearBinding()
	{
		base.ClearBinding();
		flags.Reset();
		entries.Clear();
		attributes.ReleaseRef();
		attributes = new TextStyle();
		OnContextChanged();
	}

	/// <summary>
	/// Compares in this order: slots, then borders, then sorted entries, then owners, returning
	/// false at the first difference.
	/// </summary>
	public override bool Equals(object obj)
	{
		if (!(obj is ObjectStyle))
		{
			return false;
		}
		if ((object)this == obj)
		{
			return true;
		}
		ObjectStyle other = (ObjectStyle)obj;
		if (!other.attributes.Equals(attributes))
		{
			return false;
		}
		// Iterates the keys of this style's set only, and reads a missing border as Border2.U on
		// both sides.
		foreach (BorderSide side in flags.GetKeys())
		{
			Border2 border = flags.GetStored(side).GetValueOrDefault(Border2.U);
			if (!border.Equals(other.flags.GetStored(side).GetValueOrDefault(Border2.U)))
			{
				return false;
			}
		}
		// Both lists are sorted before comparison, so insertion order does not matter. The lengths
		// must match before pairs are compared by index.
		AngleValue[] array = entries.SortedCopy().ToArray();
		AngleValue[] array2 = other.entries.SortedCopy().ToArray();
		if (array.Length != array2.Length)
		{
			return false;
		}
		for (int i = 0; i < array.Length; i++)
		{
			if (!array[i].Equals(array2[i]))
			{
				return false;
			}
		}
		// The same owner, including two null owners, counts as equal. A null owner against a
		// non-null one is unequal.
		if ((object)GetOwner() == (object)other.GetOwner())
		{
			return true;
		}
		if (GetOwner() != null)
		{
			return GetOwner().Equals(other.GetOwner());
		}
		return false;
	}

	
	/// <summary>
	/// When ohl() returns a value, an unowned TextStyle is passed to Z on the object reached
	/// through GetPrintSettings().u() and the result is retained. An owned one goes through its own
	/// owner's Z, and the previous instance is released after the new one is retained. When ohl()
	/// returns null, the reference is released and attributes becomes attributes.GetOwner().
	/// </summary>
	internal override void OnContextChanged()
	{
		if (ohl() != null)
		{
			if (((ReferenceCounted)attributes).GetOwner() == null)
			{
				attributes = (TextStyle)ohl().GetPrintSettings().u().Z(attributes);
				attributes.Retain();
				return;
			}
			ReferenceCounted previous = attributes;
			attributes = (TextStyle)previous.GetOwner().Z(attributes);
			attributes.Retain();
			previous.ReleaseRef();
			return;
		}
		attributes.ReleaseRef();
		attributes = attributes.GetOwner();
	}

	
	/// <summary>
	/// Takes the side from args[0], so callers must pass a one-element array holding a BorderSide,
	/// as FindPosition does. A node that is not an ObjectStyle yields null and false.
	/// </summary>
	private static bool TryGetBorder(BoundNode node, out Border2? value, object[] args)
	{
		ObjectStyle style = node as ObjectStyle;
		BorderSide side = (BorderSide)args[0];
		if (style == null)
		{
			value = null;
		}
		else
		{
			value = style.GetRuleSet().GetStored(side);
		}
		return value.HasValue;
	}

	
	/// <summary>
	/// Unlike the property getters, returns null rather than a default when no border value is
	/// found for the side.
	/// </summary>
	Border2? IPositionResolver.FindPosition(BorderSide side)
	{
		return Evaluate<Border2?>(StyleCache.SlotCache ?? (StyleCache.SlotCache = new CacheGetter<Border2?>(ObjectStyle.TryGetBorder)), new object[1]
		{
			side
		});
	}

	
	/// <summary>
	/// Releases the held reference if one remains and then clears the field.
	/// </summary>
	~ObjectStyle()
	{
		if (attributes != null)
		{
			attributes.ReleaseRef();
			attributes = null;
		}
	}

	
	/// <summary>
	/// Holds one delegate per resolved property, plus one for borders, each created on first use
	/// and shared by every ObjectStyle. The delegates are static and take the node as an argument,
	/// so they capture no instance.
	/// </summary>
	private static class StyleCache
	{
		
		public static CacheGetter<HorizontalAlign?> DirectionCache;
		
		public static CacheGetter<Color?> AlignmentCache;
		
		public static CacheGetter<bool?> VisibleCache;
		
		public static CacheGetter<bool?> LockedCache;
		
		public static CacheGetter<double?> WeightCache;
		
		public static CacheGetter<double?> ScaleCache;
		
		public static CacheGetter<AlignmentMode?> UnitCache;
		
		public static CacheGetter<bool?> EnabledCache;
		
		public static CacheGetter<bool?> EditableCache;
		
		public static CacheGetter<MarkerShape?> KindCache;
		
		public static CacheGetter<bool?> BoldCache;
		
		public static CacheGetter<double?> SpacingCache;
		
		public static CacheGetter<bool?> WrappedCache;
		
		public static CacheGetter<double?> FontSizeCache;
		
		public static CacheGetter<bool?> AutoFitCache;
		
		public static CacheGetter<double?> WidthCache;
		
		public static CacheGetter<bool?> StretchedCache;
		
		public static CacheGetter<double?> MarginCache;
		
		public static CacheGetter<bool?> ShownCache;
		
		public static CacheGetter<Border2?> SlotCache;
	}
}
