/*
 * Reads typed entries for the data scope this reader resolves to. Create picks the reader from a
 * numeric entry of the context: this class for 1, or for 4 to 7 when context.Z() is not null,
 * gradient sources for 2 and 3, and any other value throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal class PropertyReader : Dq
{
	/// <summary>
	/// Private protected: only Create and derived classes in this assembly construct readers.
	/// </summary>
	private protected PropertyReader(CurveContext context)
		: base(context)
	{
	}

	internal FontProperty ReadName()
	{
		CurvePoint val = DictionaryAccess.C(NodeResolver.Z(this), CurveProperties.w9, DataTag.Array, DataTag.Name);
		if (val is CurveProperties properties)
		{
			return FontProperty.Z(properties);
		}
		// A value that is neither CurveProperties nor ItemKey makes this cast throw
		// InvalidCastException; null passes through as null.
		return FontProperty.Z((ItemKey)(object)val);
	}

	internal CellAlignment? ReadNumbers()
	{
		ItemKey val = (ItemKey)(object)DictionaryAccess.C(NodeResolver.Z(this), CurveProperties.Zh, true, DataTag.Array);
		if (val == null)
		{
			return null;
		}
		// Each array element must be a FillSpec, and ReadName repeats its own lookup for the first
		// argument.
		return new CellAlignment(ReadName(), System.Linq.Enumerable.Select((IEnumerable<CurvePoint>)val, (Func<CurvePoint, double>)((CurvePoint point) => ((FillSpec)(object)point).Z())).ToArray());
	}

	internal BoundsRect ReadDescriptor()
	{
		ItemKey itemKey = (ItemKey)(object)DictionaryAccess.C(NodeResolver.Z(this), CurveProperties.eh, true, DataTag.Array);
		if (itemKey == null)
		{
			return null;
		}
		return BoundsRect.Z(itemKey);
	}

	internal bool ReadFlag()
	{
		return DictionaryAccess.Z<EffectList>(NodeResolver.Z(this), CurveProperties.KA, EffectList.Z()).kvz();
	}

	public static PropertyReader Create(CurveContext context)
	{
		if (context == null)
		{
			throw new ArgumentNullException(StringTable.Z(-1806918024));
		}
		EmphasisKind val = (EmphasisKind)(object)DictionaryAccess.C(context, CurveProperties.RS, DataTag.Number);
		switch (val.Z())
		{
		case 1:
			return NodeResolver.Z<PropertyReader>((IDataScope)context, () => new PropertyReader(context));
		case 2:
			return LinearGradientSource.Z(context);
		case 3:
			return ConicalGradientSource.Z(context);
		case 4:
		case 5:
		case 6:
		case 7:
			if (context.Z() != null)
			{
				return NodeResolver.Z<PropertyReader>((IDataScope)context, () => new PropertyReader(context));
			}
			break;
		}
		throw RJ.y(context, CurveProperties.RS, val, DataTag.Number);
	}
}
