/*
 * Reads and writes style settings on a single host StyledObject2. Each getter uses the host's own
 * value from Key(). When that value is null, it falls back to the shared defaults in
 * ChangeSet.dxv, or to ElementProperties.gzk for the region. Each setter sends its change through
 * ApplyStyleAction with true, passing a delegate that sets one field on the ElementProperties it
 * receives. Most setters first check the argument range and build the stored value once, outside
 * the delegate.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

internal sealed class SessionOptions
{
	private readonly StyledObject2 host;

	internal SessionOptions(StyledObject2 rootElement) 
	{
		this.host = rootElement;
	}

	internal StyledObject2 GetHost()
	{
		return host;
	}

	public bool IsReadOnlySession()
	{
		// Read-only is true either from the host's own k flag or, for a ChartLayout host only,
		// from a flag reached through its style accessor.
		return this.GetHost().Key().k.mvf() || (GetHost() is ChartLayout && this.GetHost().GetStyleAccessor().kkq().u());
	}
	public void SetInteractive(bool value)
	{
		host.ApplyStyleAction(delegate(StyledObject2 arg, ElementProperties c)
		{
			// Besides setting c.k, a PathLengthTable argument also gets the value through its
			// style accessor.
			c.k = BooleanValue.Z(value);
			if (arg is PathLengthTable)
				arg.GetStyleAccessor().kkq().u(value);
		}, true);
	}

	public ColorValue GetRegion()
	{
		return host.Key().C.GetValueOrDefault(ElementProperties.gzk.C.Value);
	}
	public void SetRegion(ColorValue value)
	{
		// Casting the host to LayoutNode3 throws InvalidCastException for any other host type.
		var region = NodeKeyExtensions.AssignKeyToPair(value, ((LayoutNode3)host).Key());

		host.ApplyStyleAction(delegate(StyledObject2 arg, ElementProperties t)
		{
			t.C = region;
		}, true);
	}

	public double GetOpacity()
	{
		return (host.Key().u.G ?? ChangeSet.dxv.G).GetEmpty();
	}
	public void SetOpacity(double value)
	{
		// Both ends are allowed: 0 and 1 pass, while 1.01 or −0.1 throws.
		if (value < 0 || value > 1)
			throw ExceptionFactory.OutOfRangeIndexed(new object[] { EmbeddedStrings.GetString(-1352025634), value, 0, 1 });

		var opacity = NumericValue.FromDouble(value);

		host.ApplyStyleAction(delegate(StyledObject2 arg, ElementProperties t)
		{
			t.u.G = opacity;
		}, true);
	}

	public double GetMinWidth()
	{
		return (host.Key().u.dxy ?? ChangeSet.dxv.dxy).GetEmpty();
	}
	public void SetMinWidth(double value)
	{
		// Zero is allowed; any negative width throws.
		if (value < 0)
			throw ExceptionFactory.OutOfRangeCapacity(new object[] { EmbeddedStrings.GetString(-1352025634), value, 0 });

		var minWidth = NumericValue.FromDouble(value);

		host.ApplyStyleAction(delegate(StyledObject2 arg, ElementProperties t)
		{
			t.u.dxy = minWidth;
		}, true);
	}

	public LineCap GetAnchor()
	{
		return (LineCap)(host.Key().u.dxz ?? ChangeSet.dxv.dxz).GetEmpty();
	}
	public void SetAnchor(LineCap value)
	{
		// The check uses the underlying int, so only 0, 1 and 2 pass; a cast value such as 3
		// throws.
		if ((int)value < 0 || (int)value > 2)
			throw ExceptionFactory.OutOfRangeIndexed(new object[] { EmbeddedStrings.GetString(-1352025634), value, EmbeddedStrings.GetString(-1351745944), EmbeddedStrings.GetString(-1351745889) });

		IntegerValue anchor = IntegerValue.Create((int)value);

		host.ApplyStyleAction(delegate(StyledObject2 arg, ElementProperties t)
		{
			t.u.dxz = anchor;
		}, true);
	}

	public LineJoin GetViewMode()
	{
		return (LineJoin)(host.Key().u.dya ?? ChangeSet.dxv.dya).GetEmpty();
	}
	public void SetViewMode(LineJoin value)
	{
		// As with the anchor, only underlying values 0 to 2 are accepted.
		if ((int)value < 0 || (int)value > 2)
			throw ExceptionFactory.OutOfRangeIndexed(new object[] { EmbeddedStrings.GetString(-1352025634), value, EmbeddedStrings.GetString(-1351745904), EmbeddedStrings.GetString(-1351745916) });

		IntegerValue viewMode = IntegerValue.Create((int)value);

		host.ApplyStyleAction(delegate(StyledObject2 arg, ElementProperties t)
		{
			t.u.dya = viewMode;
		}, true);
	}

	public double GetZoom()
	{
		return (host.Key().u.dyb ?? ChangeSet.dxv.dyb).GetEmpty();
	}
	public void SetZoom(double value)
	{
		// Zoom must be at least 1: 1 passes and 0.5 throws.
		if (value < 1)
			throw ExceptionFactory.OutOfRangeCapacity(new object[] { EmbeddedStrings.GetString(-1352025634), value, 1 });

		var zoom = NumericValue.FromDouble(value);

		host.ApplyStyleAction(delegate(StyledObject2 arg, ElementProperties t)
		{
			t.u.dyb = zoom;
		}, true);
	}

	public WeightedSet GetPath()
	{
		// A new WeightedSet is built from the stored list, or from the default, on every call.
		return WeightedSet.FromSource(host.Key().u.dyc ?? ChangeSet.dxv.dyc);
	}
	public void SetPath(WeightedSet value)
	{
		// The stored list holds the values as a nested list, followed by the total. For example,
		// values 2 and 3 with a total of 10 become [[2, 3], 10].
		var path = NodeList2.GetEmpty();
		path.ApplyValue(((LayoutNode3)host).Key());
		path.Add(NodeList2.FromItems<NumericValue>(value.GetValues().Select(item => NumericValue.FromDouble(item))));
		path.Add(NumericValue.FromDouble(value.GetTotal()));

		host.ApplyStyleAction(delegate(StyledObject2 arg, ElementProperties t)
		{
			t.u.dyc = path;
		}, true);
	}

	public bool IsVisible()
	{
		return (host.Key().u.dyr ?? ChangeSet.dxv.dyr).mvf();
	}
	public void SetVisible(bool value)
	{
		host.ApplyStyleAction(delegate(StyledObject2 arg, ElementProperties t)
		{
			t.u.dyr = BooleanValue.Z(value);
		}, true);
	}
}
