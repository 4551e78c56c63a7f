/*
 * Reads and writes properties of a StyledObject2. Getters read from target.Key() and fall back to
 * the matching member of ElementProperties.gzk, or ChangeSet.dxv, when a value is null. Setters go
 * through ApplyStyleAction with a delegate that writes into the ElementProperties it is given. The
 * three alignment flags share one integer 0..7, so each flag setter rebuilds the code from the new
 * flag plus the other two read back through the owner.
 */
using System;

internal sealed class ShapeTextSettings
{
	private readonly StyledObject2 target;
	
	internal ShapeTextSettings(StyledObject2 target)
	{
		this.target = target;
	}
	
	internal StyledObject2 GetTarget()
	{
		return target;
	}

	/// <summary>
	/// Packs three flags into one code: left-top-right 6, left-top 2, left-right 4, left only 0,
	/// top-right 5, top only 1, right only 7, none 3; the three Is...Aligned getters invert exactly
	/// this table.
	/// </summary>
	private static IntegerValue EncodeAlignment(bool left, bool top, bool right)
	{
		return IntegerValue.Create((left) ? ((top) ? ((right) ? 6 : 2) : ((right) ? 4 : 0)) : ((top) ? ((right) ? 5 : 1) : ((right) ? 7 : 3)));
	}

	public bool IsLeftAligned()
	{
        int flags = (this.GetTarget().Key().M ?? ElementProperties.gzk.M).GetEmpty();
        // Code 6 sets all three flags, so it also counts as top- and right-aligned.
        return flags == 0 || flags == 2 || flags == 4 || flags == 6;
	}
	
	public void SetLeftFlag(bool value)
	{
		// Top and right are read through the owner's style accessor when the action runs, so only
		// the left flag changes.
		this.GetTarget().ApplyStyleAction((StyledObject2 owner, ElementProperties props) => props.M = EncodeAlignment(value, owner.GetStyleAccessor().kkq().IsTopAligned(), owner.GetStyleAccessor().kkq().IsRightAligned()), true);
	}
	
	public bool IsTopAligned()
	{
        int flags = (this.GetTarget().Key().M ?? ElementProperties.gzk.M).GetEmpty();
        return flags == 1 || flags == 2 || flags == 5 || flags == 6;
	}
	
	public void SetTopFlag(bool value)
	{
        this.GetTarget().ApplyStyleAction((StyledObject2 owner, ElementProperties props) => props.M = EncodeAlignment(owner.GetStyleAccessor().kkq().IsLeftAligned(), value, owner.GetStyleAccessor().kkq().IsRightAligned()), true);
	}
	
	public bool IsRightAligned()
	{
        int flags = (this.GetTarget().Key().M ?? ElementProperties.gzk.M).GetEmpty();
        return flags == 4 || flags == 5 || flags == 6 || flags == 7;
	}
		
	public void SetRightFlag(bool value)
	{
        this.GetTarget().ApplyStyleAction((StyledObject2 owner, ElementProperties props) => props.M = EncodeAlignment(owner.GetStyleAccessor().kkq().IsLeftAligned(), owner.GetStyleAccessor().kkq().IsTopAligned(), value), true);
	}

	public TextMeasurer GetTextSource()
	{
		double num;
		StyleBase style = ReadTextSource(out num);

		if (style == null)
		{
			return null;
		}

		// The root style is used only when it exists and its QsFgu() differs from the fallback's,
		// ignoring case; otherwise the fallback is used.
		if (style.GetRoot() != null && !string.Equals(style.GetRoot().QsFgu(), style.GetFallback().QsFgu(), StringComparison.OrdinalIgnoreCase))
		{
			return new TextMeasurer(new FontMatch(style.GetRoot()), num);
		}
		return new TextMeasurer(new FontMatch(style.GetFallback()), num);
	}

    public StyleBase ReadTextSource(out double num)
	{
        // The u.dyf list holds the style dictionary at index 0 and the size at index 1; without it
        // the method returns null and sets num to 0.
        if (this.GetTarget().Key().u.dyf == null)
		{
            num = 0;
			return null;
		}

        num = ((NumericValue)ValueHelpers.C(this.GetTarget().Key().u.dyf, 1, new ValueKind[] { ValueKind.Number })).GetEmpty();
        return StyleBase.FromNode((HashDictionary)ValueHelpers.C(this.GetTarget().Key().u.dyf, 0, new ValueKind[] { ValueKind.Dictionary }));
	}
	
	public void SetTextSource(StyleBase style, double size)
	{
		if (style == null)
		{
			// A null style throws, and size must pass NumericValue.ValidateFinite before anything
			// is stored.
			throw new ArgumentNullException(EmbeddedStrings.GetString(-1351747240));
		}
		NumericValue.ValidateFinite(size);
        HashDictionary dictionary = (HashDictionary)NodeKeyExtensions.AssignKeyToNode(style.GetOrCreateResult(), ((LayoutNode3)this.GetTarget()).Key());
		// The two-entry list is built once, in the order ReadTextSource reads it, and that
		// instance is what the style action assigns.
		NodeList2 entries = NodeList2.GetEmpty();
        entries.Add(dictionary.WithReadOnly(true));
        entries.Add(NumericValue.FromDouble(size));
		this.GetTarget().ApplyStyleAction(delegate(StyledObject2 owner, ElementProperties props)
		{
			props.u.dyf = entries;
		}, true);
	}
	
	public double GetSpacing()
	{
        return (this.GetTarget().Key().U ?? ElementProperties.gzk.U).GetEmpty();
	}
	
	public void SetSpacing(double value)
	{
        // The value is created outside the delegate, so each invocation of the action assigns the
        // same NumericValue instance.
        NumericValue spacing = NumericValue.FromDouble(value);
        this.GetTarget().ApplyStyleAction((StyledObject2 owner, ElementProperties props) => props.U = spacing, true);
	}

	public double GetOffset()
	{
        return (this.GetTarget().Key().b ?? ElementProperties.gzk.b).GetEmpty();
	}
	
	public void SetOffset(double value)
	{
        NumericValue offset = NumericValue.FromDouble(value);
        this.GetTarget().ApplyStyleAction((StyledObject2 owner, ElementProperties props) => props.b = offset, true);
	}
	
	public double GetWidth()
	{
        return (this.GetTarget().Key().D ?? ElementProperties.gzk.D).GetEmpty();
	}
	
	public void SetWidth(double value)
	{
        NumericValue width = NumericValue.FromDouble(value);
        this.GetTarget().ApplyStyleAction((StyledObject2 owner, ElementProperties props) => props.D = width, true);
	}
	
	public double GetHeight()
	{
        return (this.GetTarget().Key().t ?? ElementProperties.gzk.t).GetEmpty();
	}
	
	public void SetHeight(double value)
	{
        NumericValue height = NumericValue.FromDouble(value);
        this.GetTarget().ApplyStyleAction((StyledObject2 owner, ElementProperties props) => props.t = height, true);
	}
	
	public double GetMargin()
	{
        return (this.GetTarget().Key().e ?? ElementProperties.gzk.e).GetEmpty();
	}
	
	public void SetMargin(double value)
	{
        NumericValue margin = NumericValue.FromDouble(value);
        this.GetTarget().ApplyStyleAction((StyledObject2 owner, ElementProperties props) => props.e = margin, true);
	}

	public bool IsJustified()
	{
        return (this.GetTarget().Key().u.J ?? ChangeSet.dxv.J).mvf();
	}
	
	public void SetJustified(bool value)
	{
        this.GetTarget().ApplyStyleAction((StyledObject2 owner, ElementProperties props) => props.u.J = BooleanValue.Z(value), true);
	}
}
