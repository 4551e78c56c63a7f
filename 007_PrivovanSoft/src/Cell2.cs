/*
 * Holds one cell's formatting as an OptionalSettings instance, plus a border child and a shading
 * child. Each setting has a getter that resolves through Evaluate with a fixed fallback, and a
 * setter that changes the local value. While settings has no owner, setters write into it
 * directly. Once it is owned, a setter clones it, changes the clone, passes it to the owner's Z
 * and swaps in the result with reference counting. Both children take this cell as their context
 * and are detached when replaced, and OnContextChanged re-registers settings and forwards the
 * change to them.
 */
using System;
using System.Text;

internal sealed class Cell2 : BoundNode, Context
{
    private int id;

    /// <summary>
    /// Reference-counted local formatting values. Whenever this field is swapped for an owned
    /// instance, the new one is retained and the old one released.
    /// </summary>
    private OptionalSettings settings;

    private CacheSettings border;

    private ObjectStyle shading;

    internal OptionalSettings GetContext()
    {
        return settings;
    }

    /// <summary>
    /// Replaces the whole settings object, then runs OnContextChanged so the new instance is
    /// registered with the current document, or replaced by a clone when there is none.
    /// </summary>
    internal void SetData(OptionalSettings value)
    {
        settings = value;
        OnContextChanged();
    }

    /// <summary>
    /// The initial border and shading go through their setters so both children get this cell as
    /// their context. The id also serves as the Indent fallback.
    /// </summary>
    internal Cell2(int value)
    {
        id = value;
        settings = new OptionalSettings();
        SetBorder(new CacheSettings());
        SetShading(new ObjectStyle());
    }

    /// <summary>
    /// Copies the effective values as read through the getters, not the raw fields. A field unset
    /// locally lands in the snapshot as whatever Evaluate or the fallback yields; for example, an
    /// unset FirstLine with nothing resolved becomes the cell id.
    /// </summary>
    internal override ReferenceCounted CreateSnapshot()
    {
        OptionalSettings snapshot = new OptionalSettings();
        snapshot.Alignment = Alignment();
        snapshot.WrapText = IsBold();
        snapshot.Label = Caption();
        snapshot.Angle = Scale();
        snapshot.Border = Layout();
        snapshot.FirstLine = Indent();
        snapshot.LastLine = Columns();
        snapshot.Indent = Opacity();
        snapshot.Fill = Kind();
        return snapshot;
    }

    public int GetId()
    {
        return id;
    }

    public CacheSettings Border()
    {
        return border;
    }

    /// <summary>
    /// Null is rejected, and assigning the current instance again does nothing. Otherwise the old
    /// border is detached (its context set to null) before the new one is attached to this cell.
    /// </summary>
    public void SetBorder(CacheSettings value)
    {
        if (value == null)
        {
            throw new ArgumentNullException();
        }
        if (value != border)
        {
            if (border != null)
            {
                border.SetContext(null);
            }
            value.SetContext(this);
            border = value;
        }
    }

    public ObjectStyle Shading()
    {
        return shading;
    }

    /// <summary>
    /// Same rules as SetBorder: null throws, the same instance is a no-op, and the replaced shading
    /// loses its context.
    /// </summary>
    public void SetShading(ObjectStyle value)
    {
        if (value == null)
        {
            throw new ArgumentNullException();
        }
        if (value != shading)
        {
            if (shading != null)
            {
                shading.SetContext(null);
            }
            value.SetContext(this);
            shading = value;
        }
    }


    public HorizontalAlign Alignment()
    {
        // Evaluate is given TryGetAlignment, which reports whether the local setting has a value.
        // When Evaluate yields null, the enum's default is returned.
        return Evaluate(new CacheGetter<HorizontalAlign?>(TryGetAlignment), Array.Empty<object>()) ?? default(HorizontalAlign);
    }

    public void SetAlignment(HorizontalAlign value)
    {
        // Unowned settings belong only to this cell and are changed in place. Owned settings are
        // left untouched: a clone gets the new value and the owner's Z result replaces the field.
        // That result is retained before the previous instance is released, so the counts stay
        // balanced even if Z hands back the previous instance.
        if (settings.GetOwner() == null)
        {
            settings.Alignment = value;
            return;
        }
        OptionalSettings previous = settings;
        settings = previous.Clone();
        settings.Alignment = value;
        settings = (OptionalSettings)previous.GetOwner().Z(settings);
        settings.Retain();
        previous.ReleaseRef();
    }


    public bool IsBold()
    {
        // Reads the WrapText field through TryGetBold. An unresolved value reads as false.
        return Evaluate(new CacheGetter<bool?>(TryGetBold), Array.Empty<object>()) ?? false;
    }

    public void SetBold(bool value)
    {
        if (settings.GetOwner() == null)
        {
            settings.WrapText = value;
            return;
        }
        OptionalSettings previous = settings;
        settings = previous.Clone();
        settings.WrapText = value;
        settings = (OptionalSettings)previous.GetOwner().Z(settings);
        settings.Retain();
        previous.ReleaseRef();
    }


    public string Caption()
    {
        // TryGetCaption treats a whitespace-only label as unset. A null or empty result is
        // returned as an empty string, so callers never receive null.
        string text = Evaluate(new CacheGetter<string>(TryGetCaption), Array.Empty<object>());
        if (string.IsNullOrEmpty(text))
        {
            return string.Empty;
        }
        return text;
    }

    public void SetCaption(string value)
    {
        string text = string.Empty;
        if (value == null)
        {
            text = string.Empty;
        }
        else
        {
            // Any character below a space, such as tab (9) or line feed (10), rejects the whole
            // caption with an exception before settings is touched. A null caption is stored as an
            // empty string.
            char[] array = value.ToCharArray();
            foreach (char c in array)
            {
                if (c < ' ')
                {
                    throw new ArgumentException(EmbeddedStrings.GetString(-1351950999));
                }
            }
            text = value;
        }
        if (settings.GetOwner() == null)
        {
            settings.Label = text;
            return;
        }
        OptionalSettings previous = settings;
        settings = previous.Clone();
        settings.Label = text;
        settings = (OptionalSettings)previous.GetOwner().Z(settings);
        settings.Retain();
        previous.ReleaseRef();
    }


    public double Scale()
    {
        // Reads the Angle field. An unresolved value gives 0.0.
        return Evaluate(new CacheGetter<double?>(TryGetScale), Array.Empty<object>()) ?? 0.0;
    }

    public void SetScale(double value)
    {
        if (settings.GetOwner() == null)
        {
            settings.Angle = value;
            return;
        }
        OptionalSettings previous = settings;
        settings = previous.Clone();
        settings.Angle = value;
        settings = (OptionalSettings)previous.GetOwner().Z(settings);
        settings.Retain();
        previous.ReleaseRef();
    }


    public BorderStyle2 Layout()
    {
        return Evaluate(new CacheGetter<BorderStyle2?>(TryGetLayout), Array.Empty<object>()) ?? default(BorderStyle2);
    }

    public void SetLayout(BorderStyle2 value)
    {
        if (settings.GetOwner() == null)
        {
            settings.Border = value;
            return;
        }
        OptionalSettings previous = settings;
        settings = previous.Clone();
        settings.Border = value;
        settings = (OptionalSettings)previous.GetOwner().Z(settings);
        settings.Retain();
        previous.ReleaseRef();
    }


    public int Indent()
    {
        // Unlike the other getters, the fallback is the cell id rather than a constant. A cell
        // built with id 4 and no resolved FirstLine reports an indent of 4.
        return Evaluate(new CacheGetter<int?>(TryGetIndent), Array.Empty<object>()) ?? id;
    }

    public void SetIndent(int value)
    {
        // Clamps the value to 0..9 before storing it: -3 becomes 0 and 12 becomes 9.
        if (value < 0)
        {
            value = 0;
        }
        if (value > 9)
        {
            value = 9;
        }
        if (settings.GetOwner() == null)
        {
            settings.FirstLine = value;
            return;
        }
        OptionalSettings previous = settings;
        settings = previous.Clone();
        settings.FirstLine = value;
        settings = (OptionalSettings)previous.GetOwner().Z(settings);
        settings.Retain();
        previous.ReleaseRef();
    }


    public int Columns()
    {
        // Reads the LastLine field. An unresolved value falls back to 1 rather than 0.
        return Evaluate(new CacheGetter<int?>(TryGetColumns), Array.Empty<object>()) ?? 1;
    }

    public void SetColumns(int value)
    {
        if (settings.GetOwner() == null)
        {
            settings.LastLine = value;
            return;
        }
        OptionalSettings previous = settings;
        settings = previous.Clone();
        settings.LastLine = value;
        settings = (OptionalSettings)previous.GetOwner().Z(settings);
        settings.Retain();
        previous.ReleaseRef();
    }


    public double Opacity()
    {
        // Reads the Indent field of settings. An unresolved value gives 0.0.
        return Evaluate(new CacheGetter<double?>(TryGetOpacity), Array.Empty<object>()) ?? 0.0;
    }

    public void SetOpacity(double value)
    {
        if (settings.GetOwner() == null)
        {
            settings.Indent = value;
            return;
        }
        OptionalSettings previous = settings;
        settings = previous.Clone();
        settings.Indent = value;
        settings = (OptionalSettings)previous.GetOwner().Z(settings);
        settings.Retain();
        previous.ReleaseRef();
    }


    public ILineStyle Kind()
    {
        // Reads the Fill field. An unresolved value gives default(ILineStyle).
        return Evaluate(new CacheGetter<ILineStyle?>(TryGetKind), Array.Empty<object>()) ?? default(ILineStyle);
    }

    public void SetKind(ILineStyle value)
    {
        if (settings.GetOwner() == null)
        {
            settings.Fill = value;
            return;
        }
        OptionalSettings previous = settings;
        settings = previous.Clone();
        settings.Fill = value;
        settings = (OptionalSettings)previous.GetOwner().Z(settings);
        settings.Retain();
        previous.ReleaseRef();
    }


    public bool IsVisible()
    {
        // Backed by the Locked field of settings. An unresolved value reads as false.
        return Evaluate<bool?>(new CacheGetter<bool?>(TryGetVisible), Array.Empty<object>()) ?? false;
    }

    internal void SetVisible(bool value)
    {
        if (settings.GetOwner() == null)
        {
            settings.Locked = value;
            return;
        }
        OptionalSettings previous = settings;
        settings = previous.Clone();
        settings.Locked = value;
        settings = (OptionalSettings)previous.GetOwner().Z(settings);
        settings.Retain();
        previous.ReleaseRef();
    }

    /// <summary>
    /// Each TryGet helper is a static CacheGetter callback. It casts the node back to Cell2, copies
    /// one field of its settings into value, and returns whether that field is set, which lets
    /// Evaluate tell an unset local value from a set one.
    /// </summary>
    private static bool TryGetAlignment(BoundNode node, out HorizontalAlign? value, object[] args)
    {
        value = ((Cell2)node).settings.Alignment;
        return value.HasValue;
    }

    private static bool TryGetBold(BoundNode node, out bool? value, object[] args)
    {
        value = ((Cell2)node).settings.WrapText;
        return value.HasValue;
    }

    private static bool TryGetCaption(BoundNode node, out string value, object[] args)
    {
        value = ((Cell2)node).settings.Label;
        // Whitespace-only labels count as unset here, unlike the HasValue checks in the other
        // helpers.
        return !string.IsNullOrWhiteSpace(value);
    }

    private static bool TryGetScale(BoundNode node, out double? value, object[] args)
    {
        value = ((Cell2)node).settings.Angle;
        return value.HasValue;
    }

    private static bool TryGetLayout(BoundNode node, out BorderStyle2? value, object[] args)
    {
        value = ((Cell2)node).settings.Border;
        return value.HasValue;
    }

    private static bool TryGetIndent(BoundNode node, out int? value, object[] args)
    {
        value = ((Cell2)node).settings.FirstLine;
        return value.HasValue;
    }

    private static bool TryGetColumns(BoundNode node, out int? value, object[] args)
    {
        value = ((Cell2)node).settings.LastLine;
        return value.HasValue;
    }

    private static bool TryGetOpacity(BoundNode node, out double? value, object[] args)
    {
        value = ((Cell2)node).settings.Indent;
        return value.HasValue;
    }

    private static bool TryGetKind(BoundNode node, out ILineStyle? value, object[] args)
    {
        value = ((Cell2)node).settings.Fill;
        return value.HasValue;
    }

    private static bool TryGetVisible(BoundNode node, out bool? value, object[] args)
    {
        value = ((Cell2)node).settings.Locked;
        return value.HasValue;
    }

    /// <summary>
    /// Clears the base binding and both children first. It then drops this cell's reference to
    /// settings and starts over with an empty OptionalSettings, which OnContextChanged registers
    /// again.
    /// </summary>
    public override void ClearBinding()
    {
        base.ClearBinding();
        Border().ClearBinding();
        Shading().ClearBinding();
        settings.ReleaseRef();
        settings = new OptionalSettings();
        OnContextChanged();
    }

    /// <summary>
    /// Compares the id, the settings, the border and the shading in that order. A non-Cell2
    /// argument is unequal, and the same reference is equal without further checks.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (!(obj is Cell2 other))
        {
            return false;
        }
        if (this == obj)
        {
            return true;
        }
        if (id != other.GetId())
        {
            return false;
        }
        if (!other.settings.Equals(settings))
        {
            return false;
        }
        if (!border.Equals(other.Border()))
        {
            return false;
        }
        if (!shading.Equals(other.Shading()))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// With a document from ohl(), unowned settings go through the Z of
    /// ohl().GetPrintSettings().C() and are retained, and nothing is released for them. Owned
    /// settings go back through their own owner's Z with the same retain-then-release swap the
    /// setters use. Without a document, the reference is released and settings becomes a clone.
    /// Both children are notified afterwards.
    /// </summary>
    internal override void OnContextChanged()
    {
        if (ohl() != null)
        {
            if (settings.GetOwner() == null)
            {
                settings = (OptionalSettings)ohl().GetPrintSettings().C().Z(settings);
                settings.Retain();
            }
            else
            {
                OptionalSettings previous = settings;
                settings = (OptionalSettings)previous.GetOwner().Z(settings);
                settings.Retain();
                previous.ReleaseRef();
            }
        }
        else
        {
            settings.ReleaseRef();
            settings = settings.Clone();
        }
        border.OnContextChanged();
        shading.OnContextChanged();
    }

    DocumentModel Context.X8FgZ()
    {
        return ohl();
    }

    T1 Context.X8FgZ<T1>(BoundNode node, CacheGetter<T1> getter, object[] args)
    {
        // The base prefix is needed because this class declares its own GetContext, which returns
        // settings and would otherwise be called. Both lookups are forwarded unchanged to the
        // node's base context.
        return base.GetContext().X8FgZ(node, getter, args);
    }

    bool? Context.X8FgZ(BoundNode node, CacheGetter<bool?> getter, object[] args)
    {
        return base.GetContext().X8FgZ(node, getter, args);
    }

    /// <summary>
    /// The constructor's fresh settings are replaced by a clone of this cell's settings. The border
    /// and shading clones go through the setters so they take the copy as their context.
    /// </summary>
    internal Cell2 Clone()
    {
        Cell2 copy = new Cell2(GetId());
        copy.settings = settings.Clone();
        copy.SetBorder(Border().Clone());
        copy.SetShading(Shading().Clone());
        return copy;
    }

    /// <summary>
    /// Releases the cell's reference to settings when it still holds one.
    /// </summary>
    ~Cell2()
    {
        if (settings != null)
        {
            settings.ReleaseRef();
            settings = null;
        }
    }
}
