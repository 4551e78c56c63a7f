/*
 * Wraps a choice field dictionary as a list box. Its selection is exposed through the two
 * collection views built in the constructor, and the first visible row is kept in the TopIndex
 * entry. GetKind draws the normal appearance: a filled, bordered box, then clipped text rows laid
 * out downward from the top index, with selected rows highlighted. CreateDefault builds a new
 * widget dictionary with a unique name, and Create returns the wrapper attached to a dictionary or
 * makes one.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class ItemGroup : ChoiceProperty
{
	public override FieldKind EnsureDefaults()
	{
		return FieldKind.ListBox;
	}

	private ItemGroup(HashDictionary dictionary)
		: base(dictionary)
	{
		// Both views hold this instance and read its live state, so one pair per wrapper is
		// enough.
		indexList = new IndexCollection(this);
		items = new ItemCollection(this);
	}

	public bool GetNodeSet()
	{
		return ((KeyNode)this).HasFlags(2097152);
	}

	public void SetFlagTwo(bool value)
	{
		((KeyNode)this).SetFlags(value, 2097152);
	}

	public ICollection<int> GetSelectedIndices()
	{
		return indexList;
	}

	public ICollection<FirstSecondPair> GetItems2()
	{
		return items;
	}

	public int GetSelectedIndex2()
	{
		// A missing or non-integer TopIndex gives 0, the first row.
		IntegerValue topIndex = DictionaryChain.GetResolvedValue(fieldDictionary, Symbol.TopIndex, true, new ValueKind[1] { ValueKind.Number }) as IntegerValue;
		if (topIndex != null)
		{
			return topIndex.GetEmpty();
		}
		return 0;
	}

	public void HasFlags(int index)
	{
		// The index must name an existing item before it is stored as TopIndex.
		if (index < 0 || index >= GetItems().Count)
		{
			throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351755893));
		}
		fieldDictionary[Symbol.TopIndex] = IntegerValue.Create(index);
	}

	public object GetValue3()
	{
		return ReadAlternateValue();
	}

	public void SetValue2(object value)
	{
		WriteAlternateValue(value);
	}

	internal override ClonedObject CloneWith(Document4 document)
	{
		container.EnsureLoaded();
		// The clone starts from a fresh default dictionary, is bound to the target document, and
		// then takes this field's content.
		ItemGroup clone = CreateDefault();
		((ClonableNode)ElementExtensions2.AsYhElement((DeferredBase)clone)).GetEmpty().ApplyValue(document);
		clone.CopyFrom((ClonedObject)this);
		return clone;
	}

	internal override void GetKind()
	{
		ShapeFeature feature = new ShapeFeature(((ClonableNode)((DeferredBase)this).GetOrCreateResult()).ValidateWritable(), new Size2D2(GetRectangle().Width(), GetRectangle().Height()));
		Document3 appearance = feature.GetStyle();
		appearance.MarkDirty();
		Rectangle bounds = Rectangle.Create(feature.GetRoot());
		ShapeDrawingExtensions.DrawOutline((ChartLayout)(object)appearance, bounds, ((ResultBinder)this).GetNodeSet().GetBackgroundColor());
		double borderWidth = ((ResultBinder)this).GetNodeSet().GetBorderWidth();
		ShapeDrawingExtensions.DrawBorder((ChartLayout)(object)appearance, bounds, ((ResultBinder)this).GetNodeSet().GetBorderStyle(), ((ResultBinder)this).GetNodeSet().GetBorderDash(), ((ResultBinder)this).GetNodeSet().GetBorderColor(), borderWidth, false, ((ResultBinder)this).GetNodeSet().GetBackgroundColor());
		// With no items, only the background and border are drawn.
		if (GetItems().Count > 0)
		{
			double indent;
			Rectangle inner = ((ResultBinder)this).GetNodeSet().InsetRectangle(bounds, out indent);
			// Text is skipped when the inset leaves no area.
			if (inner.Width() > 0.0 && inner.Height() > 0.0)
			{
				ChartLayout group = ((ChartLayout)(object)appearance).Key().AddGroup((LayoutNode3)null);
				// This clip path keeps row text inside the inset rectangle.
				PathBuilder4 clipPath = group.Key().AddPath((LayoutNode3)null);
				clipPath.GetStyleAccessor().GetClipSettings().SetEnabled(true);
				clipPath.AddRectangle(inner.Left(), inner.Bottom(), inner.Width(), inner.Height());
				// The selection and items are taken once, so the loop does not re-enumerate the
				// views.
				int[] selected = System.Linq.Enumerable.ToArray<int>((IEnumerable<int>)GetSelectedIndices());
				FirstSecondPair[] entries = System.Linq.Enumerable.ToArray<FirstSecondPair>((IEnumerable<FirstSecondPair>)GetItems());
				TextFormatter formatter = new TextFormatter();
				try
				{
					formatter.SetEngine(TextEngine.Default);
					formatter.SetStyle(((ResultBinder)this).GetNodeSet().GetFont());
					formatter.SetConverter(((ResultBinder)this).GetNodeSet().GetTextColor());
					double y = inner.Top();
					ColorValue highlight = ColorValue.FromRgb(0.600006, 0.756866, 0.854904);
					// Drawing starts at the stored top index; with top index 2 and 5 entries, rows
					// 2, 3 and 4 are drawn while space remains.
					for (int i = GetSelectedIndex2(); i < entries.Length; i++)
					{
						// The check runs before a row is drawn, so a row that crosses the bottom
						// is still drawn and then clipped; with top 100, bottom 80 and 12-unit
						// rows, rows end at 88 and 76, then the loop stops.
						if (y <= inner.Bottom())
						{
							break;
						}
						formatter.AppendText(entries[i].GetFirst());
						TextLine2 line = formatter.ApplyFormatAt(0, 0.0);
						// After this subtraction, y is the bottom edge of the current row, which
						// is where its highlight and text are placed.
						y -= line.Height();
						if (((IEnumerable<int>)selected).Contains<int>(i))
						{
							ShapeDrawingExtensions.DrawOutline(group, Rectangle.Create(inner.Left(), y, inner.Width(), line.Height()), highlight);
						}
						group.DrawLineAt(line, new PageSize(inner.Left() + indent, y));
						// Clearing the formatter makes the next row hold only its own text.
						formatter.Clear2();
					}
				}
				finally
				{
					((IDisposable)formatter)?.Dispose();
				}
			}
		}
		// The content is committed first, and then the other normal appearance entries are
		// replaced by this one.
		appearance.Commit(false);
		((AnnotationBase)((ResultBinder)this).GetNodeSet()).SetAppearanceEntries(AppearanceKind.Normal, (ICollection<KeyValuePair<NameToken, ShapeFeature>>)null);
		((AnnotationBase)((ResultBinder)this).GetNodeSet()).SetNormalAppearance(feature);
	}

	internal static ItemGroup Create(HashDictionary dictionary)
	{
		return ElementExtensions2.GetOrCreate<ItemGroup>((TreeNodeBase)dictionary, (Func<ItemGroup>)(() => new ItemGroup(dictionary)));
	}

	internal static ItemGroup CreateDefault()
	{
		HashDictionary dictionary = HashDictionary.CreateDefault();
		dictionary.GetFrameOrDefault();
		dictionary[Symbol.FieldType] = Symbol.Choice;
		dictionary[Symbol.Subtype] = Symbol.Widget;
		// A random GUID gives each default field a distinct name.
		dictionary[Symbol.FieldName] = StringValue.FromText(Guid.NewGuid().ToString());
		dictionary[Symbol.AppearanceCharacteristics] = HashDictionary.CreateDefault();
		return Create(dictionary);
	}
}
