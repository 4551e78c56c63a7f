/*
 * Describes text formatting as public fields. These are an Element5 Properties object, two
 * optional CellAlignment values, four effect lists, several FillSpec values, an emphasis kind and
 * an affine matrix. Default is a shared instance with every field set to a baseline, including an
 * Opacity built from 1.0. Clone gives a new instance whose Properties come from Properties.Z(),
 * with the other fields assigned as they are. Effects takes part in neither Equals nor
 * GetHashCode, so states that differ only there compare equal.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Instances are compared field by field through Equals, and GetHashCode is built from the same
/// fields, so equal states hash alike in sets or dictionaries.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal sealed class TextFormatState : IEquatable<TextFormatState>
{
    /// <summary>
    /// Fresh effect lists, matrix and Properties keep those fields non-null on a new instance. The
    /// remaining fields stay at their type defaults, which is null for FontSize and FontWeight.
    /// </summary>
    public TextFormatState()
    {
        this.Shadows = EffectList.Z();
        this.Outlines = EffectList.Z();
        this.Reflections = EffectList.Z();
        this.Glows = EffectList.Z();
        this.Effects = AffineMatrix.Z();
        this.Properties = new Element5();
    }

    public Element5 Properties;

    /// <summary>
    /// Only the reference is readonly; the fields are public, so writing to a field of Default
    /// changes the shared baseline for every user.
    /// </summary>
    public static readonly TextFormatState Default = new TextFormatState() { Properties = Element5.ete, FontSize = Presets2.Zero, FontWeight = Presets2.Zero, Shadows = EffectList.Z(), Outlines = EffectList.Z(), Reflections = EffectList.Z(), Glows = EffectList.Z(), ForegroundFill = FillSpec.hbl, BackgroundFill = FillSpec.hbl, Opacity = FillSpec.lfw(1.0), OutlineFill = FillSpec.hbl, Emphasis = EmphasisKind.u, StrikeFill = FillSpec.hbl, Effects = AffineMatrix.Z() };

    public TextFormatState Clone()
    {
        // Properties is the only field passed through a method (Properties.Z()); every other field
        // is assigned as is.
        return new TextFormatState()
        {
            Properties = this.Properties.Z(),
            FontSize = this.FontSize,
            FontWeight = this.FontWeight,
            Shadows = this.Shadows,
            Outlines = this.Outlines,
            Reflections = this.Reflections,
            Glows = this.Glows,
            ForegroundFill = this.ForegroundFill,
            BackgroundFill = this.BackgroundFill,
            Opacity = this.Opacity,
            OutlineFill = this.OutlineFill,
            Emphasis = this.Emphasis,
            StrikeFill = this.StrikeFill,
            Effects = this.Effects
        };
    }

    public CellAlignment? FontSize;

    public CellAlignment? FontWeight;

    public bool Equals(TextFormatState other)
    {
        // Called directly with null, this dereferences other and throws. The object overload
        // filters null first. The other fields go through the static object.Equals, so two nulls
        // count as equal.
        return
        this.Properties.Equals(other.Properties) &&
        Equals(this.FontSize, other.FontSize) &&
        Equals(this.FontWeight, other.FontWeight) &&
        Equals(this.Shadows, other.Shadows) &&
        Equals(this.Outlines, other.Outlines) &&
        Equals(this.Reflections, other.Reflections) &&
        Equals(this.Glows, other.Glows) &&
        Equals(this.ForegroundFill, other.ForegroundFill) &&
        Equals(this.BackgroundFill, other.BackgroundFill) &&
        Equals(this.Opacity, other.Opacity) &&
        Equals(this.OutlineFill, other.OutlineFill) &&
        Equals(this.Emphasis, other.Emphasis) &&
        Equals(this.StrikeFill, other.StrikeFill);
    }

    public override bool Equals(object other)
    {
        TextFormatState state = other as TextFormatState;
        return state != null && Equals(state);
    }

    public FillSpec ForegroundFill;

    public FillSpec BackgroundFill;

    public FillSpec Opacity;

    public FillSpec OutlineFill;

    public EmphasisKind Emphasis;

    public FillSpec StrikeFill;

    public EffectList Shadows;

    public EffectList Outlines;

    public EffectList Reflections;

    public EffectList Glows;

    public AffineMatrix Effects;

    public override int GetHashCode()
    {
        // Hashes the same thirteen fields Equals compares, so equal states hash alike. Each field
        // goes through H, so a null field contributes 0.
        return HashCombiner.Combine(
            H(this.Properties),
            H(this.FontSize),
            H(this.FontWeight),
            H(this.Shadows),
            H(this.Outlines),
            H(this.Reflections),
            H(this.Glows),
            H(this.ForegroundFill),
            H(this.BackgroundFill),
            H(this.Opacity),
            H(this.OutlineFill),
            H(this.Emphasis),
            H(this.StrikeFill));
    }

    /// <summary>
    /// Returns 0 for null, including a nullable field with no value, which arrives here as null.
    /// </summary>
    private static int H(object o)
    {
        return o == null ? 0 : o.GetHashCode();
    }
}
