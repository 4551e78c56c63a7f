/// <summary>
/// Gives a styled owner four format objects (fill, line, text, effect), all built on the same owner
/// and returned by the matching Sync getters. Each Apply overload reads the given format's
/// ElementProperties and copies chosen fields into the host through ApplyStyleAction with true.
/// Fill and line colors and dashes are first re-keyed to the host through NodeKeyExtensions,
/// outside the lambda, so the host must be a LayoutNode3. When the style is a PathLengthTable,
/// fill, line and text also set a left, top or right effect flag.
/// </summary>
internal sealed class PathAppearance {
    private readonly StyledObject2 host;
    private readonly PlotAreaFormat fill;
    private readonly SessionOptions line;
    private readonly vf text;
    private readonly ShapeTextSettings effect;

    internal PathAppearance(StyledObject2 owner) {
        this.fill = new PlotAreaFormat(owner);
        this.line = new SessionOptions(owner);
        this.text = new vf(owner);
        this.effect = new ShapeTextSettings(owner);
        this.host = owner;
    }

    internal StyledObject2 Host() {
        return this.host;
    }

    public PlotAreaFormat FillSync() {
        return this.fill;
    }

    public void Apply(PlotAreaFormat format) {
        ElementProperties source = format.Target().Key();
        ColorValue? fillColor = source.y.HasValue
            ? NodeKeyExtensions.AssignKeyToPair(source.y.Value, ((LayoutNode3) this.Host()).Key())
            : (ColorValue?) null;

        this.Host().ApplyStyleAction((style, props) => {
            props.u.K = source.u.K;
            props.y = fillColor;
            props.m = source.m;

            if( style is PathLengthTable ) {
                style.GetStyleAccessor().EffectSync().SetLeftFlag(source.m.mvf());
            }

            props.O = source.O;
        }, true);
    }

    public SessionOptions LineSync() {
        return this.line;
    }

    public void Apply(SessionOptions options) {
        ElementProperties source = options.GetHost().Key();
        NodeList2 dashes = source.u.dyc == null
            ? null
            : (NodeList2) NodeKeyExtensions.AssignKeyToNode(source.u.dyc, ((LayoutNode3) this.Host()).Key());
        ColorValue? lineColor = source.C.HasValue
            ? NodeKeyExtensions.AssignKeyToPair(source.C.Value, ((LayoutNode3) this.Host()).Key())
            : (ColorValue?) null;

        this.Host().ApplyStyleAction((style, props) => {
            props.u.dxy = source.u.dxy;
            props.u.dxz = source.u.dxz;
            props.u.dya = source.u.dya;
            props.u.dyb = source.u.dyb;
            props.u.dyc = dashes;
            props.u.dyr = source.u.dyr;
            props.u.G = source.u.G;
            props.C = lineColor;
            props.k = source.k;

            if( style is PathLengthTable ) {
                style.GetStyleAccessor().EffectSync().SetTopFlag(source.k.mvf());
            }
        }, true);
    }

    public vf TextSync() {
        return this.text;
    }

    public void Apply(vf format) {
        ElementProperties source = format.Z().Key();

        this.Host().ApplyStyleAction((style, props) => {
            props.p = source.p;

            if( style is PathLengthTable ) {
                style.GetStyleAccessor().EffectSync().SetRightFlag(source.p.mvf());
            }

            props.O = source.O;
        }, true);
    }

    public ShapeTextSettings EffectSync() {
        return this.effect;
    }

    public void Apply(ShapeTextSettings settings) {
        ElementProperties source = settings.GetTarget().Key();

        this.Host().ApplyStyleAction((_, props) => {
            props.u.J = source.u.J;
            props.U = source.U;
            props.b = source.b;
            props.D = source.D;
            props.t = source.t;
            props.M = source.M;
            props.e = source.e;
        }, true);
    }
}
