/*
 * Bundles five style parts (fill, line, text, shadow and effect) with a SeriesKind and acts as the
 * context each part is attached to. Every setter rejects null and moves the context link from the
 * old part to the new one, so no part is ever null. ClearBinding and OnContextChanged pass on to
 * all parts, and Clone and Bind build new bundles part by part. TryResolve routes a lookup to the
 * part that matches the node's type.
 */
using System;

internal sealed class StyleBundle : BoundNode, Context
{
	private CacheSettings fill;
	private ObjectStyle line;
	private ElementStyle text;
	private ConfigurationState shadow;
	private PropertyBag2 effect;
	private SeriesKind owner;

	/// <summary>
	/// Fresh parts are created here so that Equals, ClearBinding and the other members can use all
	/// five without null checks.
	/// </summary>
	public StyleBundle(SeriesKind owner)
	{
		this.owner = owner;
		this.FillStyle(new CacheSettings());
		this.LineStyle(new ObjectStyle());
		this.TextStyle(new ElementStyle());
		this.ShadowStyle(new ConfigurationState());
		this.EffectStyle(new PropertyBag2());
	}
	/// <summary>
	/// Returns the fill part.
	/// </summary>
	public CacheSettings GetContext()
	{
		return fill;
	}
	public void FillStyle(CacheSettings style)
	{
		if (style == null)
		{
			throw new ArgumentNullException();
		}
		// Setting the part already held returns early instead of detaching and re-attaching it.
		if ((object)style == (object)fill)
		{
			return;
		}
		// The old part is detached first so that it no longer refers to this bundle once it is
		// replaced.
		if (fill != null)
		{
			((BoundNode)fill).SetContext(null);
		}
		((BoundNode)style).SetContext(this);
		fill = style;
	}
	public ObjectStyle LineStyle()
	{
		return line;
	}
	public void LineStyle(ObjectStyle style)
	{
		if (style == null)
		{
			throw new ArgumentNullException();
		}
		if ((object)style == (object)line)
		{
			return;
		}
		if (line != null)
		{
			((BoundNode)line).SetContext(null);
		}
		((BoundNode)style).SetContext(this);
		line = style;
	}
	public ElementStyle TextStyle()
	{
		return this.text;
	}
	public void TextStyle(ElementStyle style)
	{
		if (style == null)
		{
			throw new ArgumentNullException();
		}
		if ((object)style == (object)this.text)
		{
			return;
		}
		if (this.text != null)
		{
			((BoundNode)this.text).SetContext(null);
		}
		((BoundNode)style).SetContext(this);
		this.text = style;
	}
	public ConfigurationState ShadowStyle()
	{
		return this.shadow;
	}
	public void ShadowStyle(ConfigurationState style)
	{
		if (style == null)
		{
			throw new ArgumentNullException();
		}
		if ((object)style == (object)this.shadow)
		{
			return;
		}
		if (this.shadow != null)
		{
			((BoundNode)this.shadow).SetContext(null);
		}
		((BoundNode)style).SetContext(this);
		this.shadow = style;
	}
	public PropertyBag2 EffectStyle()
	{
		return this.effect;
	}
	public void EffectStyle(PropertyBag2 style)
	{
		if (style == null)
		{
			throw new ArgumentNullException();
		}
		if ((object)style == (object)this.effect)
		{
			return;
		}
		if (this.effect != null)
		{
			((BoundNode)this.effect).SetContext(null);
		}
		((BoundNode)style).SetContext(this);
		this.effect = style;
	}
	public SeriesKind Owner()
	{
		return this.owner;
	}
	public void Owner(SeriesKind owner)
	{
		this.owner = owner;
	}
	public override void ClearBinding()
	{
		((BoundNode)this.GetContext()).ClearBinding();
		((BoundNode)LineStyle()).ClearBinding();
		((BoundNode)TextStyle()).ClearBinding();
		((BoundNode)ShadowStyle()).ClearBinding();
		((BoundNode)EffectStyle()).ClearBinding();
	}
	/// <summary>
	/// The type check comes before the reference check, so a null obj returns false. Owner and
	/// every part must then match by their own Equals.
	/// </summary>
	public override bool Equals(object obj)
	{
		if (!(obj is StyleBundle))
		{
			return false;
		}
		if ((object)this == obj)
		{
			return true;
		}
		StyleBundle other = (StyleBundle)obj;
		if (this.owner != other.owner || !fill.Equals((object)other.fill) || !line.Equals((object)other.line) || !this.text.Equals((object)other.text) || !this.shadow.Equals((object)other.shadow) || !this.effect.Equals((object)other.effect))
		{
			return false;
		}
		return true;
	}
	/// <summary>
	/// The owner is shared, and each part is copied through its own Clone or Duplicate; the setters
	/// attach the copies to the new bundle.
	/// </summary>
	internal StyleBundle Clone()
	{
		StyleBundle copy = new StyleBundle(this.Owner());
		copy.FillStyle(this.GetContext().Clone());
		copy.LineStyle(LineStyle().Clone());
		copy.TextStyle(TextStyle().Duplicate());
		copy.ShadowStyle(ShadowStyle().Clone());
		copy.EffectStyle(EffectStyle().Duplicate());
		return copy;
	}
	/// <summary>
	/// Each part's Bind result is cast back to its part type, so a Bind that returns another type
	/// throws InvalidCastException.
	/// </summary>
	internal override BoundNode Bind(ReferenceResolver resolver)
	{
		StyleBundle copy = new StyleBundle(owner);
		copy.FillStyle((CacheSettings)this.GetContext().Bind(resolver));
		copy.LineStyle((ObjectStyle)LineStyle().Bind(resolver));
		copy.TextStyle((ElementStyle)TextStyle().Bind(resolver));
		copy.ShadowStyle((ConfigurationState)ShadowStyle().Bind(resolver));
		copy.EffectStyle((PropertyBag2)EffectStyle().Bind(resolver));
		return copy;
	}
	internal override void OnContextChanged()
	{
		fill.OnContextChanged();
		line.OnContextChanged();
		this.text.OnContextChanged();
		this.shadow.OnContextChanged();
		this.effect.OnContextChanged();
	}

	DocumentModel Context.GetDocument()
	{
		return OwnerDocument();
	}
	/// <summary>
	/// Lookups through the Context interface return default values; routing to a part happens only
	/// in TryResolve.
	/// </summary>
	T Context.Resolve<T>(BoundNode node, CacheGetter<T> getter, object[] args)
	{
		return default(T);
	}
	bool? Context.Resolve(BoundNode node, CacheGetter<bool?> getter, object[] args)
	{
		return default(bool?);
	}
	internal bool TryResolve<T>(BoundNode node, CacheGetter<T> getter, out T value, object[] args)
	{
		value = default(T);
		BoundNode target;
		// Any node that is none of the first four types, null included, is routed to the effect
		// part. An ElementStyle node, for example, is looked up in TextStyle().
		if (node is CacheSettings)
		{
			target = this.GetContext();
		}
		else if (node is ObjectStyle)
		{
			target = LineStyle();
		}
		else if (node is ElementStyle)
		{
			target = TextStyle();
		}
		else if (node is ConfigurationState)
		{
			target = ShadowStyle();
		}
		else
		{
			target = EffectStyle();
		}
		// value keeps whatever the getter wrote, even when the getter returns false.
		if (getter(target, out value, args))
		{
			return true;
		}
		return false;
	}
}
