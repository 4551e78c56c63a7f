/*
 * Exposes the document's viewer preferences as typed getter and setter pairs. The preferences are
 * a dictionary stored under ViewerPreferences in the root dictionary. Each getter resolves that
 * dictionary through GetOrCreateResult and returns a default when the dictionary or its key is
 * missing, so reads never create anything. Setters given a non-default value first make sure the
 * dictionary exists with GetNativeHandle, then write through ElementExtensions2.AsYhElement.
 * Setters given the default value only remove the key from an existing dictionary. ClearMarker
 * drops the whole dictionary.
 */
using System;

internal sealed class OptionSet : DeferredBase {
	private readonly Document4 document;

	internal OptionSet(Document4 value) {
		document = value;
	}

	/// <summary>
	/// Resolves the ViewerPreferences entry of the root dictionary, asking for a dictionary kind.
	/// Every caller treats a null result as having no preferences.
	/// </summary>
	internal override TreeNodeBase GetOrCreateResult() {
		return (HashDictionary)DictionaryChain.GetResolvedValue(document.GetRootDictionary(), Symbol.ViewerPreferences, true, new ValueKind[] { ValueKind.Dictionary });
	}

	/// <summary>
	/// Creates a default dictionary and stores it under ViewerPreferences in the root through
	/// WithReadOnly(true), replacing any earlier entry. The setters call this only after
	/// GetOrCreateResult returned null.
	/// </summary>
	internal override TreeNodeBase GetNativeHandle() {
		HashDictionary add = HashDictionary.CreateDefault();
		document.GetRootDictionary()[Symbol.ViewerPreferences] = add.WithReadOnly(true);
		return add;
	}

	public bool Hidden() {
		HashDictionary add = GetOrCreateResult() as HashDictionary;
		// Returns false when there is no dictionary. Otherwise it returns the HideToolbar flag,
		// falling back to BooleanValue.GetDefault() when the key is absent.
		return add != null && DictionaryChain.GetValueOrDefault<BooleanValue>(add, Symbol.HideToolbar, BooleanValue.GetDefault()).IsTrue();
	}

	public void Hidden(bool value) {
		// Clearing only removes the key and never creates the dictionary, so a document without
		// preferences stays without them.
		if (!value) {
			HashDictionary add = GetOrCreateResult() as HashDictionary;
			if (add != null) {
				add.Remove(Symbol.HideToolbar);
			}

			return;
		}

		// The dictionary must exist before the write below, because that write goes through this
		// object rather than through a local reference.
		if (GetOrCreateResult() == null) {
			GetNativeHandle();
		}

		ElementExtensions2.AsYhElement(this)[Symbol.HideToolbar] = BooleanValue.Create(value);
	}

	public bool Locked() {
		HashDictionary add = GetOrCreateResult() as HashDictionary;
		// Returns true only when Direction holds the R2L name. Any other name, or a missing key or
		// dictionary, reads as false.
		return add != null && Symbol.R2L.Equals(DictionaryChain.GetValueOrDefault<Symbol>(add, Symbol.Direction, Symbol.Empty));
	}

	public void Locked(bool value) {
		if (!value) {
			HashDictionary add = GetOrCreateResult() as HashDictionary;
			if (add != null) {
				add.Remove(Symbol.Direction);
			}

			return;
		}

		if (GetOrCreateResult() == null) {
			GetNativeHandle();
		}

		// Setting true always stores R2L; this is the only direction the setter writes.
		ElementExtensions2.AsYhElement(this)[Symbol.Direction] = Symbol.R2L;
	}

	public bool Printable() {
		HashDictionary add = GetOrCreateResult() as HashDictionary;
		// Reads HideMenubar with the same fallbacks as Hidden: no dictionary or no key gives
		// false.
		return add != null && DictionaryChain.GetValueOrDefault<BooleanValue>(add, Symbol.HideMenubar, BooleanValue.GetDefault()).IsTrue();
	}

	public void Printable(bool value) {
		if (!value) {
			HashDictionary add = GetOrCreateResult() as HashDictionary;
			if (add != null) {
				add.Remove(Symbol.HideMenubar);
			}

			return;
		}

		if (GetOrCreateResult() == null) {
			GetNativeHandle();
		}

		ElementExtensions2.AsYhElement(this)[Symbol.HideMenubar] = BooleanValue.Create(value);
	}

	public bool Selectable() {
		HashDictionary add = GetOrCreateResult() as HashDictionary;
		// Reads HideWindowUI with the same fallbacks as Hidden.
		return add != null && DictionaryChain.GetValueOrDefault<BooleanValue>(add, Symbol.HideWindowUI, BooleanValue.GetDefault()).IsTrue();
	}

	public void Selectable(bool value) {
		if (!value) {
			HashDictionary add = GetOrCreateResult() as HashDictionary;
			if (add != null) {
				add.Remove(Symbol.HideWindowUI);
			}

			return;
		}

		if (GetOrCreateResult() == null) {
			GetNativeHandle();
		}

		ElementExtensions2.AsYhElement(this)[Symbol.HideWindowUI] = BooleanValue.Create(value);
	}

	public bool Editable() {
		HashDictionary add = GetOrCreateResult() as HashDictionary;
		// Reads FitWindow with the same fallbacks as Hidden.
		return add != null && DictionaryChain.GetValueOrDefault<BooleanValue>(add, Symbol.FitWindow, BooleanValue.GetDefault()).IsTrue();
	}

	public void Editable(bool value) {
		if (!value) {
			HashDictionary add = GetOrCreateResult() as HashDictionary;
			if (add != null) {
				add.Remove(Symbol.FitWindow);
			}

			return;
		}

		if (GetOrCreateResult() == null) {
			GetNativeHandle();
		}

		ElementExtensions2.AsYhElement(this)[Symbol.FitWindow] = BooleanValue.Create(value);
	}

	public bool Expanded() {
		HashDictionary add = GetOrCreateResult() as HashDictionary;
		// Reads CenterWindow with the same fallbacks as Hidden.
		return add != null && DictionaryChain.GetValueOrDefault<BooleanValue>(add, Symbol.CenterWindow, BooleanValue.GetDefault()).IsTrue();
	}

	public void Expanded(bool value) {
		if (!value) {
			HashDictionary add = GetOrCreateResult() as HashDictionary;
			if (add != null) {
				add.Remove(Symbol.CenterWindow);
			}

			return;
		}

		if (GetOrCreateResult() == null) {
			GetNativeHandle();
		}

		ElementExtensions2.AsYhElement(this)[Symbol.CenterWindow] = BooleanValue.Create(value);
	}

	public bool Checked() {
		HashDictionary add = GetOrCreateResult() as HashDictionary;
		// Reads DisplayDocTitle with the same fallbacks as Hidden.
		return add != null && DictionaryChain.GetValueOrDefault<BooleanValue>(add, Symbol.DisplayDocTitle, BooleanValue.GetDefault()).IsTrue();
	}

	public void Checked(bool value) {
		if (!value) {
			HashDictionary add = GetOrCreateResult() as HashDictionary;
			if (add != null) {
				add.Remove(Symbol.DisplayDocTitle);
			}

			return;
		}

		if (GetOrCreateResult() == null) {
			GetNativeHandle();
		}

		ElementExtensions2.AsYhElement(this)[Symbol.DisplayDocTitle] = BooleanValue.Create(value);
	}

	public PageMode Mode() {
		HashDictionary add = GetOrCreateResult() as HashDictionary;
		if (add != null) {
			// Reads NonFullScreenPageMode as a name. A missing key, a value that is not a name, or
			// an unknown name all fall through to UseNone. For example, a stored FullScreen name
			// returns PageMode.FullScreen.
			Symbol and = DictionaryChain.GetResolvedValue(add, Symbol.NonFullScreenPageMode, true, new ValueKind[] { ValueKind.Name }) as Symbol;
			if (and != null) {
				if (Symbol.UseOutlines.Equals(and)) {
					return PageMode.UseOutlines;
				}

				if (Symbol.UseThumbs.Equals(and)) {
					return PageMode.UseThumbs;
				}

				if (Symbol.UseOC.Equals(and)) {
					return PageMode.UseOC;
				}

				if (Symbol.FullScreen.Equals(and)) {
					return PageMode.FullScreen;
				}
			}
		}

		return PageMode.UseNone;
	}

	public void Mode(PageMode value) {
		// Each of the four named modes makes sure the dictionary exists and writes its name.
		// UseNone, and any other value, takes the default branch, which removes the key instead of
		// creating anything.
		switch (value) {
			case PageMode.UseOutlines:
				if (GetOrCreateResult() == null) {
					GetNativeHandle();
				}

				ElementExtensions2.AsYhElement(this)[Symbol.NonFullScreenPageMode] = Symbol.UseOutlines;
				return;
			case PageMode.UseThumbs:
				if (GetOrCreateResult() == null) {
					GetNativeHandle();
				}

				ElementExtensions2.AsYhElement(this)[Symbol.NonFullScreenPageMode] = Symbol.UseThumbs;
				return;
			case PageMode.UseOC:
				if (GetOrCreateResult() == null) {
					GetNativeHandle();
				}

				ElementExtensions2.AsYhElement(this)[Symbol.NonFullScreenPageMode] = Symbol.UseOC;
				return;
			case PageMode.FullScreen:
				if (GetOrCreateResult() == null) {
					GetNativeHandle();
				}

				ElementExtensions2.AsYhElement(this)[Symbol.NonFullScreenPageMode] = Symbol.FullScreen;
				return;
			default:
				HashDictionary add = GetOrCreateResult() as HashDictionary;
				if (add != null) {
					add.Remove(Symbol.NonFullScreenPageMode);
				}

				return;
		}
	}

	public PageBoundary HeadStyle() {
		HashDictionary add = GetOrCreateResult() as HashDictionary;
		if (add != null) {
			// Reads ViewArea. CropBox is the default, returned when the dictionary or key is
			// missing or the name is not one of the four listed.
			Symbol and = DictionaryChain.GetResolvedValue(add, Symbol.ViewArea, true, new ValueKind[] { ValueKind.Name }) as Symbol;
			if (and != null) {
				if (Symbol.ArtBox.Equals(and)) {
					return PageBoundary.ArtBox;
				}

				if (Symbol.BleedBox.Equals(and)) {
					return PageBoundary.BleedBox;
				}

				if (Symbol.MediaBox.Equals(and)) {
					return PageBoundary.MediaBox;
				}

				if (Symbol.TrimBox.Equals(and)) {
					return PageBoundary.TrimBox;
				}
			}
		}

		return PageBoundary.CropBox;
	}

	public void HeadStyle(PageBoundary value) {
		// CropBox is stored as absence: setting it removes ViewArea, so reading it back gives
		// CropBox again.
		if (value == PageBoundary.CropBox) {
			HashDictionary add = GetOrCreateResult() as HashDictionary;
			if (add != null) {
				add.Remove(Symbol.ViewArea);
			}

			return;
		}

		// The dictionary is made sure of once here for all four boundaries the switch writes.
		if (GetOrCreateResult() == null) {
			GetNativeHandle();
		}

		switch (value) {
			case PageBoundary.ArtBox:
				ElementExtensions2.AsYhElement(this)[Symbol.ViewArea] = Symbol.ArtBox;
				return;
			case PageBoundary.BleedBox:
				ElementExtensions2.AsYhElement(this)[Symbol.ViewArea] = Symbol.BleedBox;
				return;
			case PageBoundary.MediaBox:
				ElementExtensions2.AsYhElement(this)[Symbol.ViewArea] = Symbol.MediaBox;
				return;
			case PageBoundary.TrimBox:
				ElementExtensions2.AsYhElement(this)[Symbol.ViewArea] = Symbol.TrimBox;
				return;
			default:
				return;
		}
	}

	public PageBoundary TailStyle() {
		HashDictionary add = GetOrCreateResult() as HashDictionary;
		if (add != null) {
			// Uses the same name-to-boundary mapping as HeadStyle, but for the ViewClip key.
			Symbol and = DictionaryChain.GetResolvedValue(add, Symbol.ViewClip, true, new ValueKind[] { ValueKind.Name }) as Symbol;
			if (and != null) {
				if (Symbol.ArtBox.Equals(and)) {
					return PageBoundary.ArtBox;
				}

				if (Symbol.BleedBox.Equals(and)) {
					return PageBoundary.BleedBox;
				}

				if (Symbol.MediaBox.Equals(and)) {
					return PageBoundary.MediaBox;
				}

				if (Symbol.TrimBox.Equals(and)) {
					return PageBoundary.TrimBox;
				}
			}
		}

		return PageBoundary.CropBox;
	}

	public void TailStyle(PageBoundary value) {
		// Setting CropBox removes ViewClip rather than storing a name.
		if (value == PageBoundary.CropBox) {
			HashDictionary add = GetOrCreateResult() as HashDictionary;
			if (add != null) {
				add.Remove(Symbol.ViewClip);
			}

			return;
		}

		if (GetOrCreateResult() == null) {
			GetNativeHandle();
		}

		switch (value) {
			case PageBoundary.ArtBox:
				ElementExtensions2.AsYhElement(this)[Symbol.ViewClip] = Symbol.ArtBox;
				return;
			case PageBoundary.BleedBox:
				ElementExtensions2.AsYhElement(this)[Symbol.ViewClip] = Symbol.BleedBox;
				return;
			case PageBoundary.MediaBox:
				ElementExtensions2.AsYhElement(this)[Symbol.ViewClip] = Symbol.MediaBox;
				return;
			case PageBoundary.TrimBox:
				ElementExtensions2.AsYhElement(this)[Symbol.ViewClip] = Symbol.TrimBox;
				return;
			default:
				return;
		}
	}

	public bool Wrapped() {
		HashDictionary add = GetOrCreateResult() as HashDictionary;
		// The default is inverted here. The result is true when there is no dictionary or when
		// PrintScaling holds anything but None; it is false only when PrintScaling holds None.
		return add == null || !Symbol.None.Equals(DictionaryChain.GetValueOrDefault<Symbol>(add, Symbol.PrintScaling, Symbol.Empty));
	}

	public void Wrapped(bool value) {
		// So true is the default and clears PrintScaling, while false makes sure the dictionary
		// exists and writes None.
		if (value) {
			HashDictionary add = GetOrCreateResult() as HashDictionary;
			if (add != null) {
				add.Remove(Symbol.PrintScaling);
			}

			return;
		}

		if (GetOrCreateResult() == null) {
			GetNativeHandle();
		}

		ElementExtensions2.AsYhElement(this)[Symbol.PrintScaling] = Symbol.None;
	}

	public PageBoundary StartStyle() {
		HashDictionary add = GetOrCreateResult() as HashDictionary;
		if (add != null) {
			// Uses the same mapping for the PrintArea key, with CropBox returned for an absent or
			// unknown value.
			Symbol and = DictionaryChain.GetResolvedValue(add, Symbol.PrintArea, true, new ValueKind[] { ValueKind.Name }) as Symbol;
			if (and != null) {
				if (Symbol.ArtBox.Equals(and)) {
					return PageBoundary.ArtBox;
				}

				if (Symbol.BleedBox.Equals(and)) {
					return PageBoundary.BleedBox;
				}

				if (Symbol.MediaBox.Equals(and)) {
					return PageBoundary.MediaBox;
				}

				if (Symbol.TrimBox.Equals(and)) {
					return PageBoundary.TrimBox;
				}
			}
		}

		return PageBoundary.CropBox;
	}

	public void StartStyle(PageBoundary value) {
		// Setting CropBox removes PrintArea so that reads fall back to it.
		if (value == PageBoundary.CropBox) {
			HashDictionary add = GetOrCreateResult() as HashDictionary;
			if (add != null) {
				add.Remove(Symbol.PrintArea);
			}

			return;
		}

		if (GetOrCreateResult() == null) {
			GetNativeHandle();
		}

		switch (value) {
			case PageBoundary.ArtBox:
				ElementExtensions2.AsYhElement(this)[Symbol.PrintArea] = Symbol.ArtBox;
				return;
			case PageBoundary.BleedBox:
				ElementExtensions2.AsYhElement(this)[Symbol.PrintArea] = Symbol.BleedBox;
				return;
			case PageBoundary.MediaBox:
				ElementExtensions2.AsYhElement(this)[Symbol.PrintArea] = Symbol.MediaBox;
				return;
			case PageBoundary.TrimBox:
				ElementExtensions2.AsYhElement(this)[Symbol.PrintArea] = Symbol.TrimBox;
				return;
			default:
				return;
		}
	}

	public PageBoundary EndStyle() {
		HashDictionary add = GetOrCreateResult() as HashDictionary;
		if (add != null) {
			// Uses the same mapping for the PrintClip key, with CropBox returned for an absent or
			// unknown value.
			Symbol and = DictionaryChain.GetResolvedValue(add, Symbol.PrintClip, true, new ValueKind[] { ValueKind.Name }) as Symbol;
			if (and != null) {
				if (Symbol.ArtBox.Equals(and)) {
					return PageBoundary.ArtBox;
				}

				if (Symbol.BleedBox.Equals(and)) {
					return PageBoundary.BleedBox;
				}

				if (Symbol.MediaBox.Equals(and)) {
					return PageBoundary.MediaBox;
				}

				if (Symbol.TrimBox.Equals(and)) {
					return PageBoundary.TrimBox;
				}
			}
		}

		return PageBoundary.CropBox;
	}

	public void EndStyle(PageBoundary value) {
		// Setting CropBox removes PrintClip so that reads fall back to it.
		if (value == PageBoundary.CropBox) {
			HashDictionary add = GetOrCreateResult() as HashDictionary;
			if (add != null) {
				add.Remove(Symbol.PrintClip);
			}

			return;
		}

		if (GetOrCreateResult() == null) {
			GetNativeHandle();
		}

		switch (value) {
			case PageBoundary.ArtBox:
				ElementExtensions2.AsYhElement(this)[Symbol.PrintClip] = Symbol.ArtBox;
				return;
			case PageBoundary.BleedBox:
				ElementExtensions2.AsYhElement(this)[Symbol.PrintClip] = Symbol.BleedBox;
				return;
			case PageBoundary.MediaBox:
				ElementExtensions2.AsYhElement(this)[Symbol.PrintClip] = Symbol.MediaBox;
				return;
			case PageBoundary.TrimBox:
				ElementExtensions2.AsYhElement(this)[Symbol.PrintClip] = Symbol.TrimBox;
				return;
			default:
				return;
		}
	}

	/// <summary>
	/// Removes the whole preferences entry from the root. Afterwards every getter returns its
	/// default until a setter creates the dictionary again.
	/// </summary>
	public void ClearMarker() {
		document.GetRootDictionary().Remove(Symbol.ViewerPreferences);
	}
}
