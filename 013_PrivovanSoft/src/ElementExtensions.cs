/*
 * Extension methods that read and write a value on an element through the key-to-accessor map
 * Ib.ccl, whose entries pair a getter with a setter.
 */
using System;

internal static class ElementExtensions
{
	public static pu GetRoot(this OX element)
	{
		return element.Z();
	}

	public static bool TryUpdateValue(this eb element, Key key, pu value)
	{
		if (element == null)
		{
			throw new ArgumentNullException(StringTable.Z(401956753));
		}
		if (key == null)
		{
			throw new ArgumentNullException(StringTable.Z(401956764));
		}
		if (value == null)
		{
			throw new ArgumentNullException(StringTable.Z(401956779));
		}
		ValueTuple<Func<Ib, pu>, Action<Ib, pu>> accessors;
		if (Ib.ccl.TryGetValue(key, out accessors))
		{
			// The value is passed through Xu.Z together with an item from the element before the
			// setter applies it inside the UbFgZ callback; the lambda captures this reassigned
			// value.
			value = Xu.Z(value, ((yb)element.Z()).Z());
			element.Z().UbFgZ(new Action<Ub, GraphicsState>((target, state) => accessors.Item2(state.Core, value)), true);
			return true;
		}
		// An unknown key leaves the element untouched.
		return false;
	}

	public static bool TryGetValue(this eb element, Key key, out pu value)
	{
		if (element == null)
		{
			throw new ArgumentNullException(StringTable.Z(401956790));
		}
		if (key == null)
		{
			throw new ArgumentNullException(StringTable.Z(401956797));
		}
		ValueTuple<Func<Ib, pu>, Action<Ib, pu>> accessors;
		if (Ib.ccl.TryGetValue(key, out accessors))
		{
			value = accessors.Item1(element.Z().Z().Core);
			if (value == null)
			{
				// A null read falls back to the same getter on Ib.ccj. The result can still be
				// null, and true is returned for any known key.
				value = accessors.Item1(Ib.ccj);
			}
			return true;
		}
		value = null;
		return false;
	}
}
