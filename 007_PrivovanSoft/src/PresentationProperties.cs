/*
 * Exposes an element's presentation settings. Color, border and font properties forward to base
 * methods. Center, visibility, pattern kind, the default-pattern flag, marker, and per-kind
 * appearance streams and texts live in a base dictionary store or in a nested dictionary under
 * Symbol.Ax. Readers request the store with false and fall back to fixed defaults when the store
 * or an entry is missing. Writers request it with whether they have a value to store, call Attach
 * before changing it, and several of them remove Ax once it is empty.
 */
using System;
using System.Collections.Generic;
internal sealed class PresentationProperties : RotatableElement {
	internal PresentationProperties(ClonedObject source) : base(source) {
		ElementProperties properties = base.GetLabelText();
		// When the label properties hold a dyf array, item 0 is read as a dictionary giving the
		// font and item 1 as a number giving the size. Otherwise CourierBold at 12.0 is used.
		if (properties.u.dyf != null) {
			FontMatch font = new FontMatch(StyleBase.FromNode((HashDictionary)ValueHelpers.C(properties.u.dyf, 0, new ValueKind[] {
				ValueKind.Dictionary
			})).GetFallback());
			double size = ((NumericValue)ValueHelpers.C(properties.u.dyf, 1, new ValueKind[] {
				ValueKind.Number
			})).GetEmpty();
			this.currentSource = new TextMeasurer(font, size);
		} else {
			this.currentSource = new TextMeasurer(FontMatch.CourierBold, 12.0);
		}
		this.defaultStyle = (properties.y ?? PresetVectors.Z);
	}
	public ColorValue? GetStore() {
		return this.GetColorBase();
	}
	public void FillStyle(ColorValue? value) {
		this.SetColorBase(value);
	}
	public ColorValue? Detach() {
		return this.GetColor();
	}
	public void LineStyle(ColorValue? value) {
		this.SetColor(value);
	}
	public WeightedSet TextFormat() {
		return this.GetBorderDash();
	}
	public void SetBorderDash(WeightedSet value) {
		base.SetBorderDash(value);
	}
	public AlignmentKind2 Alignment() {
		return this.GetBorderStyleKind();
	}
	public void SetBorderStyleKind(AlignmentKind2 value) {
		base.SetBorderStyleKind(value);
	}
	public double Opacity() {
		return this.GetBorderWidth();
	}
	public void SetBorderWidth(double value) {
		base.SetBorderWidth(value);
	}
	public ColorValue DefaultStyle() {
		return this.defaultStyle;
	}
	public void DefaultStyle(ColorValue value) {
		// The new style goes to SetSource together with the current measurer.
		this.SetSource(this.currentSource, value);
	}
	public FontMatch Origin() {
		return this.currentSource.Font();
	}
	public void Origin(FontMatch value) {
		if (value == null) {
			throw new ArgumentNullException(EmbeddedStrings.GetString(-1351750922));
		}
		// Font and size share one TextMeasurer, so changing either one builds a new measurer from
		// the other's current value. That measurer goes to SetSource with the current default
		// style.
		this.SetSource(new TextMeasurer(value, this.Size()), this.DefaultStyle());
	}
	public double Size() {
		return this.currentSource.FontSize();
	}
	public void Size(double value) {
		NumericValue.ValidateFinite(value);
		// Once ValidateFinite has run, a negative size throws and zero is accepted.
		if (value < 0.0) {
			throw ExceptionFactory.OutOfRangeCapacity(new object[] {
				EmbeddedStrings.GetString(-1352025634),
				value,
				0
			});
		}
		this.SetSource(new TextMeasurer(this.Origin(), value), this.DefaultStyle());
	}
	public ShapeFeature Caption() {
		return this.GetAppearanceEntries((AppearanceKind)0);
	}
	public void SetNormalAppearance(ShapeFeature value) {
		this.SetCaption((AppearanceKind)0, value);
	}
	/// <summary>
	/// Reads two numbers from the x array inside Ax, with a missing item counting as zero. For
	/// example, [0.25] gives (0.25, 0). A missing store, Ax or array gives (0.5, 0.5).
	/// </summary>
	public PageSize Center() {
		HashDictionary store = base.GetOrCreateSubDictionary(false);
		if (store != null) {
			HashDictionary presentation = DictionaryChain.GetResolvedValue(store, Symbol.Ax, true, new ValueKind[] {
				ValueKind.Dictionary
			}) as HashDictionary;
			if (presentation != null) {
				NodeList2 center = DictionaryChain.GetResolvedValue(presentation, Symbol.x, true, new ValueKind[] {
					ValueKind.Array
				}) as NodeList2;
				if (center != null) {
					return new PageSize(ValueHelpers.Z<NumericValue>(center, 0, NumericValue.Zero).GetEmpty(), ValueHelpers.Z<NumericValue>(center, 1, NumericValue.Zero).GetEmpty());
				}
			}
		}
		return new PageSize(0.5, 0.5);
	}
	public void Center(PageSize value) {
		// Both coordinates must lie in the closed range 0 to 1, so 0 and 1 pass and 1.5 throws
		// before anything is changed.
		if (value.GetWidth() < 0.0 || value.GetWidth() > 1.0) {
			throw ExceptionFactory.OutOfRangeIndexed(new object[] {
				EmbeddedStrings.GetString(-1351954062),
				value.GetWidth(),
				0,
				1
			});
		}
		if (value.GetHeight() < 0.0 || value.GetHeight() > 1.0) {
			throw ExceptionFactory.OutOfRangeIndexed(new object[] {
				EmbeddedStrings.GetString(-1351912679),
				value.GetHeight(),
				0,
				1
			});
		}
		this.Attach();
		// A missing Ax is created and stored so the x array has a place to go, and any existing
		// array is replaced by a new two-number array.
		HashDictionary store = base.GetOrCreateSubDictionary(true);
		HashDictionary presentation = DictionaryChain.GetResolvedValue(store, Symbol.Ax, true, new ValueKind[] {
			ValueKind.Dictionary
		}) as HashDictionary;
		if (presentation == null) {
			presentation = HashDictionary.CreateDefault();
			store[Symbol.Ax] = presentation;
		}
		presentation[Symbol.x] = NodeList2.FromArray<NumericValue>(new NumericValue[] {
			NumericValue.FromDouble(value.GetWidth()),
			NumericValue.FromDouble(value.GetHeight())
		});
	}
	/// <summary>
	/// Visibility is the TT boolean inside Ax. A missing store or Ax gives false, and a missing TT
	/// falls back to BooleanValue.Z().
	/// </summary>
	public bool Visible() {
		HashDictionary store = base.GetOrCreateSubDictionary(false);
		if (store != null) {
			HashDictionary presentation = DictionaryChain.GetResolvedValue(store, Symbol.Ax, true, new ValueKind[] {
				ValueKind.Dictionary
			}) as HashDictionary;
			if (presentation != null) {
				return DictionaryChain.GetValueOrDefault<BooleanValue>(presentation, Symbol.TT, BooleanValue.Z()).mvf();
			}
		}
		return false;
	}
	/// <summary>
	/// This overload sets visibility. The base store is requested with the value itself, and the
	/// method returns early when none comes back. True writes TT, creating Ax if needed. False
	/// removes TT, and Ax as well if it is then empty, and does nothing when Ax is absent.
	/// </summary>
	public void GetOrCreateSubDictionary(bool value) {
		HashDictionary store = base.GetOrCreateSubDictionary(value);
		if (store == null) {
			return;
		}
		this.Attach();
		HashDictionary presentation = DictionaryChain.GetResolvedValue(store, Symbol.Ax, true, new ValueKind[] {
			ValueKind.Dictionary
		}) as HashDictionary;
		if (presentation == null) {
			if (!value) {
				return;
			}
			presentation = HashDictionary.CreateDefault();
			store[Symbol.Ax] = presentation;
		} else if (!value) {
			presentation.Remove(Symbol.TT);
			if (presentation.Count == 0) {
				store.Remove(Symbol.Ax);
			}
			return;
		}
		presentation[Symbol.TT] = BooleanValue.Z(value);
	}
	/// <summary>
	/// The Mw name in Ax maps oA to 1, GS to 2 and G2 to 3. Any other name, or a missing entry,
	/// gives 0.
	/// </summary>
	public PatternKind Kind() {
		HashDictionary store = base.GetOrCreateSubDictionary(false);
		if (store != null) {
			HashDictionary presentation = DictionaryChain.GetResolvedValue(store, Symbol.Ax, true, new ValueKind[] {
				ValueKind.Dictionary
			}) as HashDictionary;
			if (presentation != null) {
				Symbol kind = DictionaryChain.GetResolvedValue(presentation, Symbol.Mw, true, new ValueKind[] {
					ValueKind.Name
				}) as Symbol;
				if (kind != null) {
					if (Symbol.oA.Equals(kind)) {
						return (PatternKind)1;
					}
					if (Symbol.GS.Equals(kind)) {
						return (PatternKind)2;
					}
					if (Symbol.G2.Equals(kind)) {
						return (PatternKind)3;
					}
				}
			}
		}
		return (PatternKind)0;
	}
	/// <summary>
	/// Kind 0 removes Mw, and Ax as well once empty. Kinds 1 to 3 write the matching symbol,
	/// creating Ax if needed. Any other value writes no Mw, but when Ax is missing it is still
	/// created and stored empty.
	/// </summary>
	public void Kind(PatternKind value) {
		HashDictionary store = base.GetOrCreateSubDictionary(value != (PatternKind)0);
		if (store == null) {
			return;
		}
		this.Attach();
		HashDictionary presentation = DictionaryChain.GetResolvedValue(store, Symbol.Ax, true, new ValueKind[] {
			ValueKind.Dictionary
		}) as HashDictionary;
		if (presentation == null) {
			if (value == (PatternKind)0) {
				return;
			}
			presentation = HashDictionary.CreateDefault();
			store[Symbol.Ax] = presentation;
		} else if (value == (PatternKind)0) {
			presentation.Remove(Symbol.Mw);
			if (presentation.Count == 0) {
				store.Remove(Symbol.Ax);
			}
			return;
		}
		switch (value) {
		case (PatternKind)1:
			presentation[Symbol.Mw] = Symbol.oA;
			return;
		case (PatternKind)2:
			presentation[Symbol.Mw] = Symbol.GS;
			return;
		case (PatternKind)3:
			presentation[Symbol.Mw] = Symbol.G2;
			return;
		default:
			return;
		}
	}
	/// <summary>
	/// Gives true unless Ax holds a GS entry that differs from fL. A missing store or Ax also gives
	/// true.
	/// </summary>
	public bool HasDefaultPattern() {
		HashDictionary store = base.GetOrCreateSubDictionary(false);
		if (store != null) {
			HashDictionary presentation = DictionaryChain.GetResolvedValue(store, Symbol.Ax, true, new ValueKind[] {
				ValueKind.Dictionary
			}) as HashDictionary;
			if (presentation != null) {
				return Symbol.fL.Equals(DictionaryChain.GetValueOrDefault<Symbol>(presentation, Symbol.GS, Symbol.fL));
			}
		}
		return true;
	}
	/// <summary>
	/// True removes GS, and Ax as well if it is then empty. False stores the x symbol under GS,
	/// creating the store and Ax as needed.
	/// </summary>
	public void HasDefaultPattern(bool value) {
		HashDictionary store = base.GetOrCreateSubDictionary(!value);
		if (store == null) {
			return;
		}
		this.Attach();
		HashDictionary presentation = DictionaryChain.GetResolvedValue(store, Symbol.Ax, true, new ValueKind[] {
			ValueKind.Dictionary
		}) as HashDictionary;
		if (presentation == null) {
			if (value) {
				return;
			}
			presentation = HashDictionary.CreateDefault();
			store[Symbol.Ax] = presentation;
		} else if (value) {
			presentation.Remove(Symbol.GS);
			if (presentation.Count == 0) {
				store.Remove(Symbol.Ax);
			}
			return;
		}
		presentation[Symbol.GS] = Symbol.x;
	}
	public string Text() {
		return this.GetText((AppearanceKind)0);
	}
	public void Text(string value) {
		this.SetText((AppearanceKind)0, value);
	}
	/// <summary>
	/// The marker is read from Fw directly in the store, not from Ax. Integers 1 to 6 map to the
	/// same MarkerKind, and 0, 7 or a missing entry give 0.
	/// </summary>
	public MarkerKind Marker() {
		HashDictionary store = base.GetOrCreateSubDictionary(false);
		if (store != null) {
			IntegerValue marker = DictionaryChain.GetResolvedValue(store, Symbol.Fw, true, new ValueKind[] {
				ValueKind.Number
			}) as IntegerValue;
			if (marker != null) {
				switch (marker.GetEmpty()) {
				case 1:
					return (MarkerKind)1;
				case 2:
					return (MarkerKind)2;
				case 3:
					return (MarkerKind)3;
				case 4:
					return (MarkerKind)4;
				case 5:
					return (MarkerKind)5;
				case 6:
					return (MarkerKind)6;
				}
			}
		}
		return (MarkerKind)0;
	}
	/// <summary>
	/// Kind 0 removes Fw and kinds 1 to 6 store the same integer. Values outside that range write
	/// nothing, though the store is still requested and Attach still runs.
	/// </summary>
	public void Marker(MarkerKind value) {
		HashDictionary store = base.GetOrCreateSubDictionary(value != (MarkerKind)0);
		if (store == null) {
			return;
		}
		this.Attach();
		if (value == (MarkerKind)0) {
			store.Remove(Symbol.Fw);
			return;
		}
		switch (value) {
		case (MarkerKind)1:
			store[Symbol.Fw] = IntegerValue.Create(1);
			return;
		case (MarkerKind)2:
			store[Symbol.Fw] = IntegerValue.Create(2);
			return;
		case (MarkerKind)3:
			store[Symbol.Fw] = IntegerValue.Create(3);
			return;
		case (MarkerKind)4:
			store[Symbol.Fw] = IntegerValue.Create(4);
			return;
		case (MarkerKind)5:
			store[Symbol.Fw] = IntegerValue.Create(5);
			return;
		case (MarkerKind)6:
			store[Symbol.Fw] = IntegerValue.Create(6);
			return;
		default:
			return;
		}
	}
	/// <summary>
	/// The kind picks the key: 1 gives lR, 2 gives Ox, and any other kind, including the 0 used by
	/// Caption, gives Mx. Only a stream found under that key is wrapped, otherwise the result is
	/// null.
	/// </summary>
	public ShapeFeature GetAppearanceEntries(AppearanceKind kind) {
		HashDictionary store = base.GetOrCreateSubDictionary(false);
		if (store == null) {
			return null;
		}
		Symbol key;
		if (kind != (AppearanceKind)1) {
			if (kind != (AppearanceKind)2) {
				key = Symbol.Mx;
			} else {
				key = Symbol.Ox;
			}
		} else {
			key = Symbol.lR;
		}
		PdfStreamObject stream = DictionaryChain.GetResolvedValue(store, key, true, new ValueKind[] {
			ValueKind.Stream
		}) as PdfStreamObject;
		if (stream == null) {
			return null;
		}
		return ShapeFeature.Create(stream);
	}
	/// <summary>
	/// Text keys follow the same choice: 1 gives AR, 2 gives c, and any other kind gives fh. A
	/// missing store or string entry gives null.
	/// </summary>
	public string GetText(AppearanceKind kind) {
		HashDictionary store = base.GetOrCreateSubDictionary(false);
		if (store == null) {
			return null;
		}
		Symbol key;
		if (kind != (AppearanceKind)1) {
			if (kind != (AppearanceKind)2) {
				key = Symbol.fh;
			} else {
				key = Symbol.c;
			}
		} else {
			key = Symbol.AR;
		}
		StringValue text = DictionaryChain.GetResolvedValue(store, key, true, new ValueKind[] {
			ValueKind.String
		}) as StringValue;
		if (text == null) {
			return null;
		}
		return text.ToString();
	}
	/// <summary>
	/// With a null value the method returns early when no store exists and otherwise removes the
	/// key. Any other value is stored read-only under the key chosen as in GetAppearanceEntries.
	/// </summary>
	public void SetCaption(AppearanceKind kind, ShapeFeature value) {
		HashDictionary store = base.GetOrCreateSubDictionary(value != null);
		if (store == null) {
			return;
		}
		this.Attach();
		Symbol key;
		if (kind != (AppearanceKind)1) {
			if (kind != (AppearanceKind)2) {
				key = Symbol.Mx;
			} else {
				key = Symbol.Ox;
			}
		} else {
			key = Symbol.lR;
		}
		if (value == null) {
			store.Remove(key);
			return;
		}
		store[key] = ElementExtensions2.AsYhElement(value).WithReadOnly(true);
	}
	/// <summary>
	/// Null or empty text removes the key, and any other text is stored as a StringValue under the
	/// key chosen as in GetText.
	/// </summary>
	public void SetText(AppearanceKind kind, string value) {
		HashDictionary store = base.GetOrCreateSubDictionary(!string.IsNullOrEmpty(value));
		if (store == null) {
			return;
		}
		this.Attach();
		Symbol key;
		if (kind != (AppearanceKind)1) {
			if (kind != (AppearanceKind)2) {
				key = Symbol.fh;
			} else {
				key = Symbol.c;
			}
		} else {
			key = Symbol.AR;
		}
		if (string.IsNullOrEmpty(value)) {
			store.Remove(key);
			return;
		}
		store[key] = StringValue.Z(value);
	}
}
