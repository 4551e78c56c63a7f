/*
 * Wraps a text field's dictionary as a ResultBinder, reading and writing its bit flags through
 * HasFlags and SetFlags. MaxLen is kept in whichever dictionary of the parent chain already holds
 * it, and the V value may be a string or a stream. Several setters call Container.Attach after
 * changing state. GetKind rebuilds the normal appearance from the current value, either split into
 * equal cells when NumberValue is positive or drawn as one inset label. Clone builds a fresh
 * dictionary through CreateNew and then copies state, including an inherited MaxLen.
 */
using System;
using System.IO;
using System.Linq;

internal sealed class TextField3 : ResultBinder
{
	public override FieldKind FieldType
	{
		get
		{
			return FieldKind.Text;
		}
	}

	private TextField3(HashDictionary dictionary)
		: base(dictionary)
	{
	}

	public bool GetNodeSet()
	{
		return HasFlags(33554432);
	}

	public void SetFlagTwo(bool value)
	{
		SetFlags(value, 33554432);
	}

	/// <summary>
	/// Inverted: returns true while bit 4194304 is clear, and SetFlagFour stores the negation of
	/// its argument.
	/// </summary>
	public bool GetValue()
	{
		return !HasFlags(4194304);
	}

	public void SetFlagFour(bool value)
	{
		SetFlags(!value, 4194304);
	}

	/// <summary>
	/// Returns MaxLen only while bit 16777216 is set; SetMaxLength clears that bit, so a length
	/// written there reads back here as null.
	/// </summary>
	public Nullable<int> NumberValue()
	{
		if (HasFlags(16777216) && DictionaryChain.GetResolvedValue(FieldDictionary, Symbol.MaxLen, true, ValueKind.Number) is IntegerValue maxLength)
		{
			return maxLength.GetEmpty();
		}
		return null;
	}

	/// <summary>
	/// Null clears the bit and removes MaxLen from the nearest dictionary in the chain that holds
	/// it. A value is refused while HasFlagOne, GetAlternateValue or IsRichText is true; otherwise
	/// it goes to the nearest holder, else GetFirstEntry, else FieldDictionary.
	/// </summary>
	public void SetCombLength(Nullable<int> length)
	{
		if (!length.HasValue)
		{
			SetFlags(false, 16777216);
			DictionaryChain.WalkParents(FieldDictionary, true).FirstOrDefault((HashDictionary dictionary) => dictionary.ContainsKey(Symbol.MaxLen))?.Remove(Symbol.MaxLen);
		}
		else
		{
			if (HasFlagOne() || GetAlternateValue() || IsRichText())
			{
				throw new InvalidOperationException(EmbeddedStrings.GetString(-1351755662));
			}
			SetFlags(true, 16777216);
			(DictionaryChain.WalkParents(FieldDictionary, true).FirstOrDefault((HashDictionary dictionary) => dictionary.ContainsKey(Symbol.MaxLen)) ?? GetFirstEntry() ?? FieldDictionary)[Symbol.MaxLen] = IntegerValue.Create(length.Value);
		}
		Container.Attach();
	}

	public Nullable<int> ChildNumber()
	{
		// Ignores the bit and returns the first MaxLen found walking from FieldDictionary up
		// through its parents, or null when none resolves.
		if (!(DictionaryChain.WalkParents(FieldDictionary, true).Select((HashDictionary dictionary) => (IntegerValue)DictionaryChain.GetResolvedValue(dictionary, Symbol.MaxLen, true, ValueKind.Number)).OfType<NumericValue>().FirstOrDefault() is IntegerValue maxLength))
		{
			return null;
		}
		return maxLength.GetEmpty();
	}

	public void SetMaxLength(Nullable<int> length)
	{
		// Always clears bit 16777216, even when a length is being set.
		SetFlags(false, 16777216);
		HashDictionary target = DictionaryChain.WalkParents(FieldDictionary, true).FirstOrDefault((HashDictionary dictionary) => dictionary.ContainsKey(Symbol.MaxLen));
		if (!length.HasValue)
		{
			target?.Remove(Symbol.MaxLen);
		}
		else
		{
			if (target == null)
			{
				target = GetFirstEntry() ?? FieldDictionary;
			}
			target[Symbol.MaxLen] = IntegerValue.Create(length.Value);
		}
		Container.Attach();
	}

	public bool HasFlagOne()
	{
		return HasFlags(4096);
	}

	public void SetFlagOne(bool value)
	{
		// Only a real change sets the bit and calls Container.Attach.
		if (value != HasFlagOne())
		{
			SetFlags(value, 4096);
			Container.Attach();
		}
	}

	public bool GetAlternateValue()
	{
		return HasFlags(8192);
	}

	public void IsPassword(bool value)
	{
		if (value != GetAlternateValue())
		{
			SetFlags(value, 8192);
			Container.Attach();
		}
	}

	public bool IsRequired()
	{
		return HasFlags(2);
	}

	public void IsRequired(bool value)
	{
		SetFlags(value, 2);
	}

	/// <summary>
	/// Inverted: the field counts as scrollable while bit 8388608 is clear.
	/// </summary>
	public bool IsScrollable()
	{
		return !HasFlags(8388608);
	}

	public void IsScrollable(bool value)
	{
		SetFlags(!value, 8388608);
	}

	public bool IsRichText()
	{
		return HasFlags(1048576);
	}

	public void IsRichText(bool value)
	{
		SetFlags(value, 1048576);
	}

	public string TextValue()
	{
		return (string)ReadAlternateValue();
	}

	public void ValidateName(string value)
	{
		WriteAlternateValue(value);
	}

	internal override void EnsureDefaults()
	{
		// When FieldDictionary lacks MaxLen, copies the first non-null value resolved from an
		// ancestor, with the field itself excluded. Nothing is copied if that first value is not
		// an IntegerValue.
		if (!FieldDictionary.ContainsKey(Symbol.MaxLen) && DictionaryChain.WalkParents(FieldDictionary, false).Select((HashDictionary dictionary) => DictionaryChain.GetResolvedValue(dictionary, Symbol.MaxLen, true, ValueKind.Number)).FirstOrDefault((VisitableNode value) => value != null) is IntegerValue maxLength)
		{
			FieldDictionary[Symbol.MaxLen] = maxLength;
		}
		base.EnsureDefaults();
	}

	private protected override void TransferMetadata(HashDictionary parent)
	{
		base.TransferMetadata(parent);
		// Moves MaxLen up to parent unless parent or one of its ancestors already has one; the
		// field's own entry is removed either way.
		if (DictionaryChain.GetResolvedValue(FieldDictionary, Symbol.MaxLen, true, ValueKind.Number) is IntegerValue maxLength)
		{
			if (!DictionaryChain.WalkParents(parent, true).Any((HashDictionary dictionary) => dictionary.ContainsKey(Symbol.MaxLen)))
			{
				parent[Symbol.MaxLen] = maxLength;
			}
			FieldDictionary.Remove(Symbol.MaxLen);
		}
	}

	private protected override void CopyFrom(ClonedObject source)
	{
		base.CopyFrom(source);
		// Takes the first integer MaxLen from the source or its ancestors, so an inherited length
		// becomes a direct entry on the copy.
		IntegerValue maxLength = DictionaryChain.WalkParents(ElementExtensions2.AsYhElement((DeferredBase)source), true).Select((HashDictionary dictionary) => DictionaryChain.GetResolvedValue(dictionary, Symbol.MaxLen, true, ValueKind.Number)).OfType<IntegerValue>().FirstOrDefault();
		if (maxLength != null)
		{
			ElementExtensions2.AsYhElement(this)[Symbol.MaxLen] = maxLength;
		}
	}

	internal override ClonedObject Clone(Document4 document)
	{
		// The copy starts from CreateNew with a fresh random T, is bound to document, and then
		// receives state through CopyFrom.
		Container.Detach();
		TextField3 copy = CreateNew();
		((ClonableNode)ElementExtensions2.AsYhElement(copy)).GetEmpty().ApplyValue(document);
		copy.CopyFrom(this);
		return copy;
	}

	internal override void GetKind()
	{
		ShapeFeature appearance = new ShapeFeature(((ClonableNode)((DeferredBase)this).GetOrCreateResult()).ValidateWritable(), new Size2D2(GetRectangle().Width(), GetRectangle().Height()));
		Document3 canvas = appearance.GetStyle();
		canvas.MarkDirty();
		Rectangle bounds = Rectangle.Create(appearance.GetRoot());
		ShapeDrawingExtensions.DrawOutline((ChartLayout)canvas, bounds, base.GetNodeSet().BackgroundColor());
		ShapeDrawingExtensions.DrawBorder((ChartLayout)canvas, bounds, base.GetNodeSet().BorderStyle(), base.GetNodeSet().BorderDash(), base.GetNodeSet().BorderColor(), base.GetNodeSet().BorderWidth(), false, base.GetNodeSet().BackgroundColor());
		// Background and border are drawn even for empty text; only the content below depends on
		// the value.
		if (!string.IsNullOrEmpty(TextValue()))
		{
			if (NumberValue().GetValueOrDefault() > 0)
			{
				int cellCount = NumberValue().GetValueOrDefault();
				// Example: a width of 100 and 4 cells give a cellWidth of 25, with dividers at
				// Left+25, +50 and +75. That is three lines for four cells, drawn only when the
				// style is OffSet with a positive width and a color.
				double cellWidth = bounds.Width() / (double)cellCount;
				double borderWidth = base.GetNodeSet().BorderWidth();
				if (base.GetNodeSet().BorderStyle() == AlignmentKind2.OffSet && borderWidth > 0.0 && base.GetNodeSet().BorderColor().HasValue)
				{
					double dividerX = bounds.Left() + cellWidth;
					for (int i = 1; i < cellCount; i++)
					{
						PathBuilder4 divider = ((ChartLayout)canvas).Key().AddPath(null);
						divider.MoveTo(dividerX, bounds.Bottom()).LineTo(dividerX, bounds.Top());
						divider.GetStyleAccessor().Stroke().SetColor(base.GetNodeSet().BorderColor().Value);
						divider.GetStyleAccessor().Stroke().SetWidth(borderWidth);
						divider.GetStyleAccessor().Stroke().SetEnabled(true);
						dividerX += cellWidth;
					}
				}
				((ChartLayout)canvas).Key().BeginMarkedContent(new Name2(EmbeddedStrings.GetString(-1351749312)), null);
				PathBuilder4 clip = ((ChartLayout)canvas).Key().SaveState(null).Key().AddPath(null);
				clip.AddRectangle(bounds.Left(), bounds.Bottom(), bounds.Width(), bounds.Height());
				clip.GetStyleAccessor().Clip().SetEnabled(true);
				using (FormattedText text = new FormattedText())
				{
					text.SetEngine(TextEngine.Default);
					text.SetStyle(base.GetNodeSet().Font());
					text.SetConverter(base.GetNodeSet().TextColor());
					text.SetTracking(base.GetNodeSet().FontSize());
					char[] characters = TextValue().ToCharArray();
					// Characters past the cell count are not drawn, so 6 characters in 4 cells
					// show only the first 4. Each character is centred horizontally and vertically
					// in its cell using its measured width and advance.
					int count = Math.Min(characters.Length, cellCount);
					double cellX = bounds.Left();
					for (int j = 0; j < count; j++)
					{
						text.Clear2().AppendText(characters[j].ToString());
						canvas.DrawAt(text, new PageSize(cellX + (cellWidth - text.GetMaxWidth()) / 2.0, bounds.Bottom() + (bounds.Height() - text.GetTotalAdvance()) / 2.0));
						cellX += cellWidth;
					}
				}
				((ChartLayout)canvas).Key().EndMarkedContent(null);
			}
			else
			{
				// Without cells, the text is laid out once inside the border rectangle shrunk by
				// inset on each side; zero or negative room skips drawing.
				Rectangle border = base.GetNodeSet().InsetRectangle(bounds, out double inset);
				Rectangle textBounds = Rectangle.Create(border.Left() + inset, border.Bottom() + inset, Math.Max(0.0, border.Width() - inset * 2.0), Math.Max(0.0, border.Height() - inset * 2.0));
				if (textBounds.Width() > 0.0 && textBounds.Height() > 0.0)
				{
					ShapeDrawingExtensions.DrawLabel((ChartLayout)canvas, textBounds, TextValue(), base.GetNodeSet().Font(), base.GetNodeSet().TextColor(), base.GetNodeSet().TextAlignment(), base.GetNodeSet().FontSize(), HasFlagOne());
				}
			}
		}
		// Existing normal appearance entries are cleared before the new appearance is set.
		canvas.Commit(false);
		((AnnotationBase)base.GetNodeSet()).SetAppearanceEntries(AppearanceKind.Normal, null);
		((AnnotationBase)base.GetNodeSet()).SetNormalAppearance(appearance);
	}

	private protected override object ReadAlternateValue()
	{
		// A string V converts directly, a stream V is read whole and decoded, and any other type
		// yields null.
		object value = base.ReadAlternateValue();
		if (value is StringValue text)
		{
			return text.ToString();
		}
		if (!(value is PdfStreamObject stream))
		{
			return null;
		}
		using Stream data = stream.OpenStream(StreamMode.Read, StreamAccess.Default);
		byte[] buffer = new byte[data.Length];
		data.Read(buffer, 0, buffer.Length);
		return StringValue.DecodeText(buffer);
	}

	private protected override void WriteAlternateValue(object value)
	{
		string text = (string)value;
		// Finds the nearest dictionary in the chain whose V resolves to a string or a stream, so
		// the write updates the place where the value actually lives.
		var entry = DictionaryChain.WalkParents(FieldDictionary, true).Select((HashDictionary dictionary) => new
		{
			Dictionary = dictionary,
			Value = DictionaryChain.GetResolvedValue(dictionary, Symbol.V, true, ValueKind.String, ValueKind.Stream)
		}).FirstOrDefault(candidate => candidate.Value != null);
		HashDictionary target;
		if (entry != null)
		{
			if (text != null)
			{
				if (entry.Value is StringValue)
				{
					entry.Dictionary[Symbol.V] = StringValue.Create(text);
				}
				// A stream value is rewritten in place with text encoded by the default codec,
				// rather than being replaced by a string.
				if (entry.Value is PdfStreamObject stream)
				{
					using Stream data = stream.OpenStream(StreamMode.Write, StreamAccess.Default);
					byte[] bytes = EncodingExtensions.GetBytes(CMapType.DefaultCodec(), text);
					data.Write(bytes, 0, bytes.Length);
				}
			}
			else
			{
				entry.Dictionary.Remove(Symbol.V);
			}
			target = entry.Dictionary;
		}
		else if (text != null)
		{
			// With no existing V, null text returns without any change; otherwise a new string
			// goes to GetFirstEntry or FieldDictionary.
			target = GetFirstEntry() ?? FieldDictionary;
			StringValue textValue = StringValue.Create(text);
			target[Symbol.V] = textValue;
		}
		else
		{
			return;
		}
		// Writing on the field itself releases its own annotation; writing on another dictionary
		// releases the root of each of that dictionary's children.
		if (ReferenceEquals(target, FieldDictionary))
		{
			((AnnotationBase)base.GetNodeSet()).Release();
			return;
		}
		foreach (KeyNode child in ElementCollection3.EnumerateChildren(target))
		{
			child.GetRoot().Release();
		}
	}

	internal static TextField3 Create(HashDictionary dictionary)
	{
		return ElementExtensions2.GetOrCreate(dictionary, () => new TextField3(dictionary));
	}

	internal static TextField3 CreateNew()
	{
		HashDictionary dictionary = HashDictionary.CreateDefault();
		dictionary.GetFrameOrDefault();
		dictionary[Symbol.FT] = Symbol.Tx;
		dictionary[Symbol.Subtype] = Symbol.Widget;
		// A random GUID gives each new field a distinct T.
		dictionary[Symbol.T] = StringValue.Create(Guid.NewGuid().ToString());
		dictionary[Symbol.MK] = HashDictionary.CreateDefault();
		return Create(dictionary);
	}
}
