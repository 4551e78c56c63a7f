/// <summary>
/// Reads and writes five optional three-component color values kept on the element of the wrapped
/// markup style. Each pair of same-named methods first looks up the dictionary stored under
/// Symbol.s9, then a numeric array under its own key (Zh, oh, Z9, fy or hS). Getters return null
/// when either level is missing and fill short arrays from NumericValue.Zero. Setters remove the
/// key on null. Otherwise they check the value through u, create and attach the s9 dictionary if
/// needed, and store a three-number array. GetOrCreateResult yields no node.
/// </summary>
internal sealed class ElementBinding : DeferredBase {
    /// <summary>
    /// The style whose element holds the s9 dictionary. It is set once by the constructor and
    /// passed to ElementExtensions2.AsYhElement again on every call.
    /// </summary>
    private readonly PdfMarkupStyle markupStyle;

    internal ElementBinding(PdfMarkupStyle style) {
        this.markupStyle = style;
    }

    /// <summary>
    /// Always returns null, so this binding supplies no TreeNodeBase of its own.
    /// </summary>
    internal sealed override TreeNodeBase GetOrCreateResult() {
        return default(TreeNodeBase);
    }

    /// <summary>
    /// Resolves s9 with the Dictionary kind and Zh with the Array kind. The as-casts turn a missing
    /// or differently typed value into null, and that gives a null result. Elements 0 to 2 are read
    /// by ValueHelpers.Z with NumericValue.Zero as the fallback, and each is passed through
    /// GetEmpty before the ColorValue is built with TypedValue.Scalar(). For example, a two-element
    /// array gets its third component from NumericValue.Zero.
    /// </summary>
    public System.Nullable<ColorValue> Minimum() {
        HashDictionary settings = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this.markupStyle), Symbol.s9, true, new ValueKind[]{ValueKind.Dictionary}) as HashDictionary;
        if (settings != default(HashDictionary)) {
            NodeList2 values = DictionaryChain.GetResolvedValue(settings, Symbol.Zh, true, new ValueKind[]{ValueKind.Array}) as NodeList2;
            if (values != default(NodeList2)) {
                return new System.Nullable<ColorValue>(new ColorValue(TypedValue.Scalar(), ValueHelpers.Z<NumericValue>(values, 0, NumericValue.Zero).GetEmpty(), ValueHelpers.Z<NumericValue>(values, 1, NumericValue.Zero).GetEmpty(), ValueHelpers.Z<NumericValue>(values, 2, NumericValue.Zero).GetEmpty()));
            }
        }

        return default(System.Nullable<ColorValue>);
    }

    /// <summary>
    /// Clearing with null only removes Zh from an existing s9 dictionary and never creates one; a
    /// dictionary emptied this way stays attached. Unlike the getter's as-cast, the direct cast
    /// throws InvalidCastException if resolution returns a non-null object that is not a
    /// HashDictionary.
    /// </summary>
    public void Minimum(System.Nullable<ColorValue> value) {
        HashDictionary settings = (HashDictionary) (DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this.markupStyle), Symbol.s9, true, new ValueKind[]{ValueKind.Dictionary}));
        if (!value.HasValue) {
            if (settings != default(HashDictionary)) {
                settings.Remove(Symbol.Zh);
            }

            return;
        }

        double first, second, third;
        // The three components come from u. If u reports false, ArgumentEmpty is thrown before
        // anything is created or written, so a rejected value leaves the element unchanged.
        if (!value.Value.u(out first, out second, out third)) {
            throw ExceptionFactory.ArgumentEmpty();
        }

        // The s9 dictionary is created only when absent, and it is stored on the element through
        // WithReadOnly(true) before the key is written.
        if (settings == default(HashDictionary)) {
            settings = HashDictionary.CreateDefault();
            ElementExtensions2.AsYhElement(this.markupStyle)[Symbol.s9] = settings.WithReadOnly(true);
        }

        // A new three-element numeric array replaces any earlier Zh array, and the getter reads
        // the components back in the same order.
        settings[Symbol.Zh] = NodeList2.FromArray<NumericValue>(new NumericValue[]{NumericValue.FromDouble(first), NumericValue.FromDouble(second), NumericValue.FromDouble(third)});
    }

    /// <summary>
    /// Same lookup as Minimum() but under Symbol.oh; returns null when the s9 dictionary or the oh
    /// array is absent.
    /// </summary>
    public System.Nullable<ColorValue> Maximum() {
        HashDictionary settings = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this.markupStyle), Symbol.s9, true, new ValueKind[]{ValueKind.Dictionary}) as HashDictionary;
        if (settings != default(HashDictionary)) {
            NodeList2 values = DictionaryChain.GetResolvedValue(settings, Symbol.oh, true, new ValueKind[]{ValueKind.Array}) as NodeList2;
            if (values != default(NodeList2)) {
                return new System.Nullable<ColorValue>(new ColorValue(TypedValue.Scalar(), ValueHelpers.Z<NumericValue>(values, 0, NumericValue.Zero).GetEmpty(), ValueHelpers.Z<NumericValue>(values, 1, NumericValue.Zero).GetEmpty(), ValueHelpers.Z<NumericValue>(values, 2, NumericValue.Zero).GetEmpty()));
            }
        }

        return default(System.Nullable<ColorValue>);
    }

    /// <summary>
    /// Mirrors Minimum(value) for Symbol.oh. Null removes the key; otherwise u must succeed, s9 is
    /// created if absent, and a three-number array replaces the entry.
    /// </summary>
    public void Maximum(System.Nullable<ColorValue> value) {
        HashDictionary settings = (HashDictionary) (DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this.markupStyle), Symbol.s9, true, new ValueKind[]{ValueKind.Dictionary}));
        if (!value.HasValue) {
            if (settings != default(HashDictionary)) {
                settings.Remove(Symbol.oh);
            }

            return;
        }

        double first, second, third;
        if (!value.Value.u(out first, out second, out third)) {
            throw ExceptionFactory.ArgumentEmpty();
        }

        if (settings == default(HashDictionary)) {
            settings = HashDictionary.CreateDefault();
            ElementExtensions2.AsYhElement(this.markupStyle)[Symbol.s9] = settings.WithReadOnly(true);
        }

        settings[Symbol.oh] = NodeList2.FromArray<NumericValue>(new NumericValue[]{NumericValue.FromDouble(first), NumericValue.FromDouble(second), NumericValue.FromDouble(third)});
    }

    /// <summary>
    /// Reads the Z9 array with the same padding and null rules as the other getters.
    /// </summary>
    public System.Nullable<ColorValue> Default() {
        HashDictionary settings = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this.markupStyle), Symbol.s9, true, new ValueKind[]{ValueKind.Dictionary}) as HashDictionary;
        if (settings != default(HashDictionary)) {
            NodeList2 values = DictionaryChain.GetResolvedValue(settings, Symbol.Z9, true, new ValueKind[]{ValueKind.Array}) as NodeList2;
            if (values != default(NodeList2)) {
                return new System.Nullable<ColorValue>(new ColorValue(TypedValue.Scalar(), ValueHelpers.Z<NumericValue>(values, 0, NumericValue.Zero).GetEmpty(), ValueHelpers.Z<NumericValue>(values, 1, NumericValue.Zero).GetEmpty(), ValueHelpers.Z<NumericValue>(values, 2, NumericValue.Zero).GetEmpty()));
            }
        }

        return default(System.Nullable<ColorValue>);
    }

    /// <summary>
    /// Writes or removes Z9. As in the other setters, the check through u happens before the s9
    /// dictionary is created.
    /// </summary>
    public void Default(System.Nullable<ColorValue> value) {
        HashDictionary settings = (HashDictionary) (DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this.markupStyle), Symbol.s9, true, new ValueKind[]{ValueKind.Dictionary}));
        if (!value.HasValue) {
            if (settings != default(HashDictionary)) {
                settings.Remove(Symbol.Z9);
            }

            return;
        }

        double first, second, third;
        if (!value.Value.u(out first, out second, out third)) {
            throw ExceptionFactory.ArgumentEmpty();
        }

        if (settings == default(HashDictionary)) {
            settings = HashDictionary.CreateDefault();
            ElementExtensions2.AsYhElement(this.markupStyle)[Symbol.s9] = settings.WithReadOnly(true);
        }

        settings[Symbol.Z9] = NodeList2.FromArray<NumericValue>(new NumericValue[]{NumericValue.FromDouble(first), NumericValue.FromDouble(second), NumericValue.FromDouble(third)});
    }

    /// <summary>
    /// Reads the fy array. A present array with fewer than three entries still yields a value,
    /// padded from NumericValue.Zero.
    /// </summary>
    public System.Nullable<ColorValue> Current() {
        HashDictionary settings = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this.markupStyle), Symbol.s9, true, new ValueKind[]{ValueKind.Dictionary}) as HashDictionary;
        if (settings != default(HashDictionary)) {
            NodeList2 values = DictionaryChain.GetResolvedValue(settings, Symbol.fy, true, new ValueKind[]{ValueKind.Array}) as NodeList2;
            if (values != default(NodeList2)) {
                return new System.Nullable<ColorValue>(new ColorValue(TypedValue.Scalar(), ValueHelpers.Z<NumericValue>(values, 0, NumericValue.Zero).GetEmpty(), ValueHelpers.Z<NumericValue>(values, 1, NumericValue.Zero).GetEmpty(), ValueHelpers.Z<NumericValue>(values, 2, NumericValue.Zero).GetEmpty()));
            }
        }

        return default(System.Nullable<ColorValue>);
    }

    /// <summary>
    /// Writes or removes fy. Each call resolves s9 afresh, so a dictionary created by another
    /// setter is reused rather than replaced.
    /// </summary>
    public void Current(System.Nullable<ColorValue> value) {
        HashDictionary settings = (HashDictionary) (DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this.markupStyle), Symbol.s9, true, new ValueKind[]{ValueKind.Dictionary}));
        if (!value.HasValue) {
            if (settings != default(HashDictionary)) {
                settings.Remove(Symbol.fy);
            }

            return;
        }

        double first, second, third;
        if (!value.Value.u(out first, out second, out third)) {
            throw ExceptionFactory.ArgumentEmpty();
        }

        if (settings == default(HashDictionary)) {
            settings = HashDictionary.CreateDefault();
            ElementExtensions2.AsYhElement(this.markupStyle)[Symbol.s9] = settings.WithReadOnly(true);
        }

        settings[Symbol.fy] = NodeList2.FromArray<NumericValue>(new NumericValue[]{NumericValue.FromDouble(first), NumericValue.FromDouble(second), NumericValue.FromDouble(third)});
    }

    /// <summary>
    /// Reads the hS array; only the first three entries are used, and any further entries are
    /// ignored.
    /// </summary>
    public System.Nullable<ColorValue> Limit() {
        HashDictionary settings = DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this.markupStyle), Symbol.s9, true, new ValueKind[]{ValueKind.Dictionary}) as HashDictionary;
        if (settings != default(HashDictionary)) {
            NodeList2 values = DictionaryChain.GetResolvedValue(settings, Symbol.hS, true, new ValueKind[]{ValueKind.Array}) as NodeList2;
            if (values != default(NodeList2)) {
                return new System.Nullable<ColorValue>(new ColorValue(TypedValue.Scalar(), ValueHelpers.Z<NumericValue>(values, 0, NumericValue.Zero).GetEmpty(), ValueHelpers.Z<NumericValue>(values, 1, NumericValue.Zero).GetEmpty(), ValueHelpers.Z<NumericValue>(values, 2, NumericValue.Zero).GetEmpty()));
            }
        }

        return default(System.Nullable<ColorValue>);
    }

    /// <summary>
    /// Writes or removes hS, the last of the five keys sharing the s9 dictionary. Removing it
    /// leaves the other four entries intact.
    /// </summary>
    public void Limit(System.Nullable<ColorValue> value) {
        HashDictionary settings = (HashDictionary) (DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this.markupStyle), Symbol.s9, true, new ValueKind[]{ValueKind.Dictionary}));
        if (!value.HasValue) {
            if (settings != default(HashDictionary)) {
                settings.Remove(Symbol.hS);
            }

            return;
        }

        double first, second, third;
        if (!value.Value.u(out first, out second, out third)) {
            throw ExceptionFactory.ArgumentEmpty();
        }

        if (settings == default(HashDictionary)) {
            settings = HashDictionary.CreateDefault();
            ElementExtensions2.AsYhElement(this.markupStyle)[Symbol.s9] = settings.WithReadOnly(true);
        }

        settings[Symbol.hS] = NodeList2.FromArray<NumericValue>(new NumericValue[]{NumericValue.FromDouble(first), NumericValue.FromDouble(second), NumericValue.FromDouble(third)});
    }
}
