using System.Linq;
using System.Text;

internal abstract class ShapeBase2 : ElementBase
{
	private protected DisplayTarget shapeRef;

	private protected CellAlignment pathData;

	private protected ShapeBase2(StyledObject owner)
		: base(owner)
	{
	}

	/// <summary>
	/// Gets the rotation angle.
	/// </summary>
	public int GetAngle()
	{
		// Reads the map without creating it, so a shape with no map reports angle 0.
		CurveContext dictionary = GetPropertyMap(false);
		if (dictionary == null)
		{
			return 0;
		}
		return DictionaryAccess.Z<EmphasisKind>(dictionary, CurveProperties.ER, EmphasisKind.u).Z();
	}

	/// <summary>
	/// Sets the rotation angle, which must be a multiple of 90.
	/// </summary>
	public void SetAngle(int value)
	{
		// Only multiples of 90 pass: 180 and -90 are accepted, while 45 throws.
		if (value % 90 != 0)
		{
			throw ErrorFactory.ivc(new object[] { StringTable.Z(-1806740202) });
		}
		GetPropertyMap(true)[CurveProperties.ER] = EmphasisKind.Z(value);
	}

	private protected CurveContext GetPropertyMap(bool create)
	{
		// The map under key x2 is created and stored on jdx() only when create is true, so getters
		// leave no empty entry behind.
		CurveContext dictionary = (CurveContext)DictionaryAccess.C(jdx(), CurveProperties.x2, true, new DataTag[] { DataTag.Dictionary });
		if (dictionary == null && create)
		{
			dictionary = CurveContext.lia();
			jdx()[CurveProperties.x2] = dictionary;
		}
		return dictionary;
	}

	private protected override CellAlignment? GetStartPoints()
	{
		CurveContext dictionary = GetPropertyMap(false);
		if (dictionary != null)
		{
			ItemKey obj = DictionaryAccess.C(dictionary, CurveProperties.Oh, true, new DataTag[] { DataTag.Array }) as ItemKey;
			if (obj != null)
			{
				// Lists of 1, 3 or 4 numbers become a CellAlignment; any other count, such as 2,
				// gives null, the same as a missing list.
				switch (obj.Count)
				{
					case 1:
						return CellAlignment.Z(ArrayAccess.Z<FillSpec>(obj, 0, FillSpec.hbl).Z());
					case 3:
						return CellAlignment.Z(ArrayAccess.Z<FillSpec>(obj, 0, FillSpec.hbl).Z(), ArrayAccess.Z<FillSpec>(obj, 1, FillSpec.hbl).Z(), ArrayAccess.Z<FillSpec>(obj, 2, FillSpec.hbl).Z());
					case 4:
						return CellAlignment.Z(ArrayAccess.Z<FillSpec>(obj, 0, FillSpec.hbl).Z(), ArrayAccess.Z<FillSpec>(obj, 1, FillSpec.hbl).Z(), ArrayAccess.Z<FillSpec>(obj, 2, FillSpec.hbl).Z(), ArrayAccess.Z<FillSpec>(obj, 3, FillSpec.hbl).Z());
				}
			}
		}
		return null;
	}

	private protected override void SetStartPoints(CellAlignment? value)
	{
		if (value.HasValue && !(value.Value.Z() is SingleValue) && !(value.Value.Z() is TripleValue) && !(value.Value.Z() is QuadValue2))
		{
			throw ErrorFactory.ivj();
		}
		// A null value does not create the map, and with no map the method returns before jed() or
		// any removal.
		CurveContext dictionary = GetPropertyMap(value.HasValue);
		if (dictionary == null)
		{
			return;
		}
		// Each change runs jed() and drops Rh from jdx() before Oh is updated; a null value
		// removes the list, otherwise each number is stored through FillSpec.lfw.
		jed();
		jdx().Remove(CurveProperties.Rh);
		if (!value.HasValue)
		{
			dictionary.Remove(CurveProperties.Oh);
			return;
		}
		dictionary[CurveProperties.Oh] = ItemKey.Z<FillSpec>(value.Value.kln().Select((double p3) => FillSpec.lfw(p3)));
	}

	private protected override CellAlignment? GetEndPoints()
	{
		CurveContext dictionary = GetPropertyMap(false);
		if (dictionary != null)
		{
			ItemKey obj = DictionaryAccess.C(dictionary, CurveProperties.ph, true, new DataTag[] { DataTag.Array }) as ItemKey;
			if (obj != null)
			{
				switch (obj.Count)
				{
					case 1:
						return CellAlignment.Z(ArrayAccess.Z<FillSpec>(obj, 0, FillSpec.hbl).Z());
					case 3:
						return CellAlignment.Z(ArrayAccess.Z<FillSpec>(obj, 0, FillSpec.hbl).Z(), ArrayAccess.Z<FillSpec>(obj, 1, FillSpec.hbl).Z(), ArrayAccess.Z<FillSpec>(obj, 2, FillSpec.hbl).Z());
					case 4:
						return CellAlignment.Z(ArrayAccess.Z<FillSpec>(obj, 0, FillSpec.hbl).Z(), ArrayAccess.Z<FillSpec>(obj, 1, FillSpec.hbl).Z(), ArrayAccess.Z<FillSpec>(obj, 2, FillSpec.hbl).Z(), ArrayAccess.Z<FillSpec>(obj, 3, FillSpec.hbl).Z());
				}
			}
		}
		return null;
	}

	private protected override void SetEndPoints(CellAlignment? value)
	{
		if (value.HasValue && !(value.Value.Z() is SingleValue) && !(value.Value.Z() is TripleValue) && !(value.Value.Z() is QuadValue2))
		{
			throw ErrorFactory.ivj();
		}
		CurveContext dictionary = GetPropertyMap(value.HasValue);
		if (dictionary == null)
		{
			return;
		}
		jed();
		jdx().Remove(CurveProperties.Rh);
		if (!value.HasValue)
		{
			dictionary.Remove(CurveProperties.ph);
			return;
		}
		dictionary[CurveProperties.ph] = ItemKey.Z<FillSpec>(value.Value.kln().Select((double p3) => FillSpec.lfw(p3)));
	}

	private protected TextFormatState CreateOutput()
	{
		DocumentModel document = ((ContextHost)jdx()).LJFgZ();
		// The first mg string found through DictionaryAccess.Z(jdx(), true) is used, with the
		// document's kwh() as the fallback; without either, Default is returned.
		ObjectNode styleNode = DictionaryAccess.Z(jdx(), true).Select((CurveContext p3) => DictionaryAccess.C(p3, CurveProperties.mg, true, new DataTag[] { DataTag.String })).OfType<ObjectNode>().FirstOrDefault();
		if (styleNode == null)
		{
			styleNode = document?.idu().kwh();
		}
		ObjectNode style = styleNode;
		if (style != null)
		{
			TextFormatState state = new TextFormatState();
			// Settings come from the document's kwi(false), or from SettingsRegistry.Instance when
			// there is no document.
			OutputWriter.Z(((ContextHost)jdx()).LJFgZ(), style.ToString(), state, document?.idu().kwi(false) ?? SettingsRegistry.Instance);
			return state;
		}
		return TextFormatState.Default;
	}

	internal DisplayTarget GetShapeRef()
	{
		return shapeRef;
	}

	private protected void AttachShape(DisplayTarget target, CellAlignment alignment)
	{
		jed();
		DocumentModel document = ((ContextHost)jdx()).LJFgZ();
		SettingsRegistry registry = document.idu().kwi(true);
		StringBuilder builder = new StringBuilder();
		// A Zero alignment adds no prefix. One or four values, or three values read through u(out
		// ...), are written with separator strings from StringTable before the key.
		if (!Presets2.Zero.Equals(alignment))
		{
			if (alignment.Z() is SingleValue)
			{
				builder.Append($"{alignment[0]}{StringTable.Z(-1806910522)}");
			}
			else if (alignment.Z() is QuadValue2)
			{
				builder.Append($"{alignment[0]}{StringTable.Z(-1806754316)}{alignment[1]}{StringTable.Z(-1806754316)}{alignment[2]}{StringTable.Z(-1806754316)}{alignment[3]}{StringTable.Z(-1806910660)}");
			}
			else if (alignment.u(out double first, out double second, out double third))
			{
				builder.Append($"{first}{StringTable.Z(-1806754316)}{second}{StringTable.Z(-1806754316)}{third}{StringTable.Z(-1806910670)}");
			}
		}
		pathData = alignment;
		FontFace2 face = ((ContextHost)jdx()).LJFgZ().idj().Z(target.Z().Z(), true, false).lpw();
		// An existing key is reused only when its registry value is the very same face object,
		// compared by reference.
		CurveProperties key = registry.GetSectionSlot().Where((entry) => ReferenceEquals(entry.Value, face)).Select((entry) => entry.Key).FirstOrDefault();
		if (key == null)
		{
			int index = 0;
			string baseName = target.Z().Z().aOFgC().Replace(StringTable.Z(-1806754316), string.Empty);
			do
			{
				// Candidate keys are the base name, then the base name with 1, 2 and so on; if the
				// first two are taken, index 2 is used.
				key = index == 0 ? CurveProperties.Z(baseName) : CurveProperties.Z($"{baseName}{index}");
				index++;
			}
			while (registry.GetSectionSlot().y(key));
			face.kho();
			registry.GetSectionSlot()[key] = face;
		}
		shapeRef = target;
		builder.Append($"{key}{StringTable.Z(-1806754316)}{target.kwq()}{StringTable.Z(-1806910681)}");
		ObjectNode node = ObjectNode.Z(builder.ToString());
		// When the built string equals the mg value found through DictionaryAccess.Z(jdx(), false)
		// or the document's kwh(), the local mg entry is removed instead of stored, so the shape
		// holds no value equal to one it already gets from there.
		if (node.Equals(DictionaryAccess.Z(jdx(), false).Select((CurveContext p3) => DictionaryAccess.C(p3, CurveProperties.mg, true, new DataTag[] { DataTag.String })).OfType<ObjectNode>().FirstOrDefault()) || node.Equals(document.idu().kwh()))
		{
			jdx().Remove(CurveProperties.mg);
			return;
		}
		jdx()[CurveProperties.mg] = node;
	}
}
