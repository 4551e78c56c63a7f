/*
 * Keeps drawing settings: a ShapeBuilder carrying a SkiaSharp colour, plus blend, filter, shader,
 * thickness and six pattern and level fields. The constructor sets a fixed default for each field,
 * and Clone builds a fresh instance and copies every field across.
 */
using SkiaSharp;

internal sealed class PaintStyle : ParentNode {
    private ShapeBuilder paint;

    private Size3 blend;

    private Variant filter;

    private aa shader;

    private double thickness;

    private Mode pattern;

    private Level join;

    private Level start;

    private Mode tip;

    private Level end;

    private Level extent;

    internal PaintStyle(SKColor color) {
        // The builder is created with this instance before its colour is set.
        paint = new ShapeBuilder(this);
        this.Paint().WithColor(color);
        Blend((Size3)0);
        Filter((Variant)0);
        Shader((aa)1);
        // Thickness defaults to 0.5 and the enum fields start at the cast values 0 or 1. The
        // parameterless constructor uses black.
        Thickness(0.5);
        Pattern((Mode)0);
        Join((Level)1);
        Start((Level)1);
        Tip((Mode)0);
        End((Level)1);
        Extent((Level)1);
    }

    internal PaintStyle()
        : this(SKColors.Black) {
    }

    public ShapeBuilder Paint() {
        return paint;
    }

    /// <summary>
    /// Reachable only through the ParentNode interface, which lets that contract replace the
    /// builder.
    /// </summary>
    void ParentNode.RaFgZ(ShapeBuilder value) {
        paint = value;
    }

    public Size3 Blend() {
        return blend;
    }

    public void Blend(Size3 value) {
        blend = value;
    }

    public Variant Filter() {
        return filter;
    }

    public void Filter(Variant value) {
        filter = value;
    }

    public aa Shader() {
        return shader;
    }

    public void Shader(aa value) {
        shader = value;
    }

    public double Thickness() {
        return thickness;
    }

    public void Thickness(double value) {
        thickness = value;
    }

    public Mode Pattern() {
        return pattern;
    }

    public void Pattern(Mode value) {
        pattern = value;
    }

    public Level Join() {
        return join;
    }

    public void Join(Level value) {
        join = value;
    }

    public Level Start() {
        return start;
    }

    public void Start(Level value) {
        start = value;
    }

    public Mode Tip() {
        return tip;
    }

    public void Tip(Mode value) {
        tip = value;
    }

    public Level End() {
        return end;
    }

    public void End(Level value) {
        end = value;
    }

    public Level Extent() {
        return extent;
    }

    public void Extent(Level value) {
        extent = value;
    }

    internal PaintStyle Clone() {
        PaintStyle copy = new PaintStyle();
        // The copy first gets a black builder from its constructor. That builder is then replaced
        // by the result of Create(copy) on this style's builder, and the remaining fields are
        // plain value copies.
        copy.paint = this.Paint().Create(copy);
        copy.Blend(Blend());
        copy.Filter(Filter());
        copy.Shader(Shader());
        copy.Thickness(Thickness());
        copy.Pattern(Pattern());
        copy.Join(Join());
        copy.Start(Start());
        copy.Tip(Tip());
        copy.End(End());
        copy.Extent(Extent());
        return copy;
    }
}
