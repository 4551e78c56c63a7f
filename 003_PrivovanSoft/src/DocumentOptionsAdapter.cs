/*
 * Exposes one element's option state as typed getters and setters. Each setter changes the state
 * through InvokeWithOptions with a lambda. Each getter falls back to TextFormatState.Default or
 * Element5.Default when the option is unset. Three booleans are packed into a single emphasis code
 * from 0 to 7. The display target is stored as a two-item list that holds a face and a size.
 */
using System;

internal sealed class DocumentOptionsAdapter
{
    private readonly OptionedElement _element;

    internal DocumentOptionsAdapter(OptionedElement element)
    {
        _element = element;
    }

    internal OptionedElement Document()
    {
        return _element;
    }

    /// <summary>
    /// Maps the three flags to a code that the Is* getters decode by set membership: primary gives
    /// 0, 2, 4 or 6, mixed gives 1, 2, 5 or 6, and emphasized gives 4 to 7. Example: primary false,
    /// mixed true, emphasized false gives 1, so only IsMixedState reports true. All three false
    /// gives 3, which no getter matches.
    /// </summary>
    private static EmphasisKind ComputeEmphasis(bool primary, bool mixed, bool emphasized)
    {
        int code;
        if (primary)
        {
            code = mixed ? (emphasized ? 6 : 2) : (emphasized ? 4 : 0);
        }
        else
        {
            code = mixed ? (emphasized ? 5 : 1) : (emphasized ? 7 : 3);
        }
        return EmphasisKind.FromCode(code);
    }

    public bool IsPrimaryToggled()
    {
        // An unset emphasis falls back to the default state's code.
        int code = (Document().GetOptions().Emphasis ?? TextFormatState.Default.Emphasis).Code();
        return code == 0 || code == 2 || code == 4 || code == 6;
    }

    public void SetPrimaryToggled(bool value)
    {
        Document().InvokeWithOptions((element, state) =>
        {
            // The other two flags are read back through the element's adapter, so this call
            // changes only one flag and keeps the rest of the code.
            state.Emphasis = ComputeEmphasis(value, element.Bridge().Adapter().IsMixedState(), element.Bridge().Adapter().IsEmphasized());
        }, true);
    }

    public bool IsMixedState()
    {
        int code = (Document().GetOptions().Emphasis ?? TextFormatState.Default.Emphasis).Code();
        return code == 1 || code == 2 || code == 5 || code == 6;
    }

    public void SetMixedState(bool value)
    {
        Document().InvokeWithOptions((element, state) =>
        {
            state.Emphasis = ComputeEmphasis(element.Bridge().Adapter().IsPrimaryToggled(), value, element.Bridge().Adapter().IsEmphasized());
        }, true);
    }

    public bool IsEmphasized()
    {
        int code = (Document().GetOptions().Emphasis ?? TextFormatState.Default.Emphasis).Code();
        return code == 4 || code == 5 || code == 6 || code == 7;
    }

    public void SetEmphasized(bool value)
    {
        Document().InvokeWithOptions((element, state) =>
        {
            state.Emphasis = ComputeEmphasis(element.Bridge().Adapter().IsPrimaryToggled(), element.Bridge().Adapter().IsMixedState(), value);
        }, true);
    }

    public DisplayTarget GetDisplayTarget()
    {
        double size;
        FontFace2 face = ReadTarget(out size);
        // With no stored target the result is null.
        if (face == null)
        {
            return null;
        }
        // The alternate face is preferred only when it exists and its name differs from the
        // primary's, ignoring case.
        if (face.GetAlternate() != null && !string.Equals(face.GetAlternate().GetName(), face.GetPrimary().GetName(), StringComparison.OrdinalIgnoreCase))
        {
            return new DisplayTarget(new TargetAddress(face.GetAlternate()), size);
        }
        return new DisplayTarget(new TargetAddress(face.GetPrimary()), size);
    }

    public FontFace2 ReadTarget(out double size)
    {
        // With no target stored, size is 0 and the face is null.
        if (Document().GetOptions().Properties.Target == null)
        {
            size = 0d;
            return null;
        }
        // The list layout is fixed: index 1 holds the size as a number and index 0 holds the face
        // as a dictionary, which matches what WriteTarget builds.
        size = ((FillSpec)ArrayAccess.GetItem(Document().GetOptions().Properties.Target, 1, new DataTag[] { DataTag.Number })).ToDouble();
        return FontFace2.Create((CurveContext)ArrayAccess.GetItem(Document().GetOptions().Properties.Target, 0, new DataTag[] { DataTag.Dictionary }));
    }

    public void WriteTarget(FontFace2 face, double size)
    {
        if (face == null)
        {
            throw new ArgumentNullException(StringTable.Get(-1806919689));
        }
        // The size is validated before anything is built or stored, so an invalid size leaves the
        // options unchanged.
        FillSpec.Validate(size);
        CurveContext curve = (CurveContext)CurveFactory.Create((ContextHost)((LazyNode)face).GetLazyValue(), ((ContentOwner)Document()).GetContext());
        // Items go in the order ReadTarget expects: the curve item first, then the size.
        var target = ItemKey.CreateList();
        target.Add(curve.CreateItem(true));
        target.Add(FillSpec.FromDouble(size));
        Document().InvokeWithOptions((element, state) =>
        {
            state.Properties.Target = target;
        }, true);
    }

    public double GetLineSpacing()
    {
        // Each numeric getter reads its own FillSpec slot, here ForegroundFill, and uses the
        // default state's value when it is unset.
        return (Document().GetOptions().ForegroundFill ?? TextFormatState.Default.ForegroundFill).ToDouble();
    }

    public void SetLineSpacing(double value)
    {
        // The value is converted before the options are invoked, so the lambda only assigns it.
        FillSpec spacing = FillSpec.FromDouble(value);
        Document().InvokeWithOptions((element, state) =>
        {
            state.ForegroundFill = spacing;
        }, true);
    }

    public double GetLeftIndent()
    {
        return (Document().GetOptions().BackgroundFill ?? TextFormatState.Default.BackgroundFill).ToDouble();
    }

    public void SetLeftIndent(double value)
    {
        FillSpec indent = FillSpec.FromDouble(value);
        Document().InvokeWithOptions((element, state) =>
        {
            state.BackgroundFill = indent;
        }, true);
    }

    public double GetRightIndent()
    {
        return (Document().GetOptions().Opacity ?? TextFormatState.Default.Opacity).ToDouble();
    }

    public void SetRightIndent(double value)
    {
        FillSpec indent = FillSpec.FromDouble(value);
        Document().InvokeWithOptions((element, state) =>
        {
            state.Opacity = indent;
        }, true);
    }

    public double GetFirstLineIndent()
    {
        return (Document().GetOptions().OutlineFill ?? TextFormatState.Default.OutlineFill).ToDouble();
    }

    public void SetFirstLineIndent(double value)
    {
        FillSpec indent = FillSpec.FromDouble(value);
        Document().InvokeWithOptions((element, state) =>
        {
            state.OutlineFill = indent;
        }, true);
    }

    public double GetSpaceAfter()
    {
        return (Document().GetOptions().StrikeFill ?? TextFormatState.Default.StrikeFill).ToDouble();
    }

    public void SetSpaceAfter(double value)
    {
        FillSpec space = FillSpec.FromDouble(value);
        Document().InvokeWithOptions((element, state) =>
        {
            state.StrikeFill = space;
        }, true);
    }

    public bool IsHidden()
    {
        // An unset Hidden falls back to Element5.Default.
        return (Document().GetOptions().Properties.Hidden ?? Element5.Default.Hidden).ToBool();
    }

    public void SetHidden(bool value)
    {
        Document().InvokeWithOptions((element, state) =>
        {
            state.Properties.Hidden = EffectList.FromBool(value);
        }, true);
    }
}
