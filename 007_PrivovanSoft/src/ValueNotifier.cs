/*
 * Exposes its string through a getter and setter pair named eCFgZ: reading returns ToString(), and
 * writing passes the text to SetFromString.
 */
using System.Collections;
using System.Collections.Generic;

internal sealed class ValueNotifier : ChangeNotifier2, IValueNotifier, ChangeSource, IEnumerable<string>, IEnumerable
{
	internal ValueNotifier(string value)
		: base(value)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string eCFgZ()
	{
		return ToString();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void eCFgZ(string value)
	{
		SetFromString(value);
	}
}
