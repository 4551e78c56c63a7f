/// <summary>
/// Holds a named option with an optional argument and writes it in parentheses (OptionToken), and
/// matches URIs against one parsed from a pattern (NameMatchRule2). ShapeConverter turns a picture
/// element into a drawable shape. It scales the bounds, then copies line, fill, geometry, rotation,
/// text-body and per-run paragraph settings from picture.M. Custom geometry goes to ApplyPath,
/// which hands each path's segments to AppendSegments. ToColor turns a ColorStyle into a Color and
/// anything else into Color.c.
/// </summary>
internal sealed class OptionToken : AccessRequest, IWritable {
    private readonly bool hasPrimaryPrefix;
    private readonly bool hasSecondaryPrefix;
    private readonly string name;
    private readonly string argument;

    /// <summary>
    /// Both prefix flags are computed once from name. A null name throws NullReferenceException at
    /// StartsWith, while a null argument is allowed and means no argument.
    /// </summary>
    internal OptionToken(string name, string argument) {
        this.name = name;
        this.argument = argument;
        this.hasPrimaryPrefix = name.StartsWith(EmbeddedStrings.GetString(-1352013661));
        this.hasSecondaryPrefix = name.StartsWith(EmbeddedStrings.GetString(-1352013610));
    }

    public string GetName() {
        return this.name;
    }

    public bool HasPrimaryPrefix() {
        return this.hasPrimaryPrefix;
    }

    public bool HasSecondaryPrefix() {
        return this.hasSecondaryPrefix;
    }

    public string GetArgument() {
        return this.argument;
    }

    public bool HasArgument() {
        return this.argument != default(string);
    }

    /// <summary>
    /// Writes '(' and the name, then the separator and argument only when the argument is not null,
    /// then ')'. A name "x" with no argument gives "(x)"; an empty argument still writes the
    /// separator.
    /// </summary>
    public void WriteTo(System.IO.TextWriter writer, WriteContext context) {
        writer.Write('(');
        writer.Write(this.name);
        if (this.argument != default(string)) {
            writer.Write(EmbeddedStrings.GetString(-1352013325));
            writer.Write(this.argument);
        }

        writer.Write(')');
    }
}

internal sealed class NameMatchRule2 : NameRuleBase {
    private readonly ParsedUri uri;

    /// <summary>
    /// The pattern goes to the base with CharSets.Z, and the result of vxFgu() is parsed into a
    /// ParsedUri once so that every Matches call reuses it.
    /// </summary>
    public NameMatchRule2(string pattern) : base(CharSets.Z, pattern) {
        this.uri = ParsedUri.Parse(vxFgu());
    }

    public override bool Matches(ParsedUri other) {
        return !this.uri.IsValid() && this.uri.Equals(other);
    }
}

internal sealed class ShapeConverter : ConverterBase {
    internal ShapeConverter() {
    }

    /// <summary>
    /// column and row come only from PageFactory2.Z. Each of bounds.Z, C, U and b is multiplied by
    /// scale before the cell is created, so 10 at scale 1.5 becomes 15.
    /// </summary>
    public SceneNode2 ConvertElement(SegmentLayout element, DocumentModel document, Options options, double scale, PageSetup2 pageSetup, out int column, out int row) {
        PictureNode picture = (element as PictureNode);
        DrawableShape shape;
        ControlNode paragraph;
        Thickness insets;
        System.IO.Stream imageStream;
        int fitKind;
        Bounds bounds = PageFactory2.Z(picture, options, out column, out row);
        shape = new DrawableShape(document, ElementFactory3.CreateCell(new Matrix(bounds.Z() * scale, (UnitKind)0, (AlignmentKind)2), new AxisSpec(bounds.C() * scale, (UnitKind)0, (Fill)2), new SizeD(bounds.U() * scale, bounds.b() * scale)));
        (shape.GetOwner() as RenderSettings).Handler((ClipMode)5);
        // Line settings are all copied from picture.M.lpi(), and the first one is scaled like the
        // bounds. A color is set only when lpi().Z() is a ColorStyle.
        shape.Paint().Z(picture.M.lpi().oby() * scale);
        shape.Paint().Z((DashStyle)picture.M.lpi().obv());
        if (picture.M.lpi().Z() is ColorStyle) {
            shape.Paint().Z().Z(ToColor(picture.M.lpi().Z()));
        }
        else if (picture.M.lpi().Z().IsTopLevel()) {
            shape.Paint().Z().Z();
        }

        shape.Paint().Z((KkKind)picture.M.lpi().obw());
        shape.Paint().Z((GlowEffect)picture.M.lpi().obx());
        shape.Paint().Z((Alignment4)picture.M.lpi().obz());
        shape.Paint().u((JkKind)picture.M.lpi().u());
        shape.Paint().Z((JkKind)picture.M.lpi().oca());
        shape.Paint().u((Alignment4)picture.M.lpi().occ());
        shape.Paint().y((JkKind)picture.M.lpi().y());
        shape.Paint().C((JkKind)picture.M.lpi().C());
        // An UnknownStateWrapper supplies bytes that are wrapped in a MemoryStream and passed with
        // ImageFormat.Png. A ColorStyle goes through ToColor, and any other kind leaves the fill
        // untouched.
        if (picture.M.lpp() is UnknownStateWrapper) {
            imageStream = new System.IO.MemoryStream((picture.M.lpp() as UnknownStateWrapper).CreateChild().jst().ToArray());
            shape.GetTransform().Z(imageStream, ImageFormat.Png);
        }
        else if (picture.M.lpp() is ColorStyle) {
            shape.GetTransform().Z(ToColor(picture.M.lpp()));
        }

        // A keyed form maps its source value to AutoFitKind; otherwise ApplyPath builds paths. Any
        // exception, such as a null ShapeCollection2 or a missing bounds value, falls back to
        // AutoFitKind 0, and paths already added before the failure stay in place.
        try {
            if (picture.M.Z().IsKeyedForm()) {
                fitKind = (int)(picture.M.Z() as ValueHolder).GetSource();
                shape.Context2().GetOrCreateOk((AutoFitKind)fitKind);
            }
            else {
                ApplyPath(shape.Context2().GetOrCreateEk(), picture.M.Z() as ShapeCollection2);
            }
        }
        catch {
            shape.Context2().GetOrCreateOk((AutoFitKind)0);
        }

        ((SceneNode2)shape).SetRotation(picture.M.lpj());
        ItemLayout layout = shape.Effects();
        // Each side comes from a separate call to lpo().mjl(), and the sides are passed as left,
        // right, top and bottom.
        insets = picture.M.lpo().mjl();
        System.Nullable<double> left = new System.Nullable<double>(insets.Left());
        insets = picture.M.lpo().mjl();
        System.Nullable<double> right = new System.Nullable<double>(insets.Right());
        insets = picture.M.lpo().mjl();
        System.Nullable<double> top = new System.Nullable<double>(insets.Top());
        insets = picture.M.lpo().mjl();
        layout.SetPadding(new Margins(left, right, top, new System.Nullable<double>(insets.Bottom())));
        shape.Effects().SetAlignment((Alignment7)picture.M.lpo().Z());
        shape.Effects().SetAutoLayout(picture.M.lpo().mjo());
        shape.Effects().SetEnabled(picture.M.lpo().u());
        shape.Effects().SetDirection((FontWeight2)picture.M.lpo().mjp());
        shape.Effects().SetStyle((EwKind)picture.M.lpo().mjn());
        shape.Effects().SetBorder((AnchorMode)picture.M.lpo().mjm());
        if (picture.M.lpo().mjr().Count > 0) {
            foreach (Configuration run in picture.M.lpo().mjr()) {
                paragraph = new ControlNode(document);
                CellFormatter.AppendRunStyles(run.GetSettings(), paragraph, scale, (StyleHandle)null);
                // General, Center, Fill, Justify, CenterAcross and Distributed map to 1, Right to
                // 2 and Left to 0. Any other value leaves the paragraph's alignment as it was
                // created.
                switch (run.GetOptions().boz) {
                    case HorizontalAlignment.General:
                    case HorizontalAlignment.Center:
                    case HorizontalAlignment.Fill:
                    case HorizontalAlignment.Justify:
                    case HorizontalAlignment.CenterAcross:
                    case HorizontalAlignment.Distributed:
                        paragraph.PrimaryLink().Z((HorizontalAlign)1);
                        break;
                    case HorizontalAlignment.Right:
                        paragraph.PrimaryLink().Z((HorizontalAlign)2);
                        break;
                    case HorizontalAlignment.Left:
                        paragraph.PrimaryLink().Z((HorizontalAlign)0);
                        break;
                }

                shape.Effects().GetContext().Add(paragraph);
            }
        }

        return shape;
    }

    /// <summary>
    /// Bounds come from paths.GetSource().Value, which throws InvalidOperationException when empty;
    /// ConvertElement catches it. Variables are copied by key, so a repeated key keeps its last
    /// value. Each path becomes one item sized from its settings, with its closed flag and mode set
    /// before its segments are added.
    /// </summary>
    private void ApplyPath(ElementGroup group, ShapeCollection2 paths) {
        group.SetBounds(new System.Nullable<Bounds>(new Bounds(paths.GetSource().Value.Z(), paths.GetSource().Value.C(), paths.GetSource().Value.U(), paths.GetSource().Value.b())));
        IElementSink sink;
        foreach (System.Collections.Generic.KeyValuePair<string, double> variable in paths.GetValues()) {
            group.GetVariables()[variable.Key] = variable.Value;
        }

        foreach (PathBuilder3 path in paths) {
            sink = group.AddItem(new SizeD(path.Settings().X(), path.Settings().Y()));
            sink.Z(path.IsClosed());
            sink.Z((ControlPointMode)path.Mode());
            AppendSegments(sink, path);
        }
    }

    /// <summary>
    /// The tag from Clone() selects the sink call: 0 takes no arguments, 1 and 2 take one point, 3
    /// takes four coordinates, 4 two points and 5 three points. Other tags are skipped. A segment
    /// whose type does not match its tag makes the as-cast null and throws NullReferenceException.
    /// </summary>
    private void AppendSegments(IElementSink sink, PathBuilder3 path) {
        foreach (CloneableBase segment in path) {
            ColorSpaceTag kind = segment.Clone();
            switch (kind) {
                case (ColorSpaceTag)0:
                    sink.u();
                    break;
                case (ColorSpaceTag)1:
                    WrappedSource moveTo = segment as WrappedSource;
                    sink.Z(new Point2D(moveTo.GetSource().GetX(), moveTo.GetSource().GetY()));
                    break;
                case (ColorSpaceTag)2:
                    ElementWrapper lineTo = segment as ElementWrapper;
                    sink.u(new Point2D(lineTo.Inner().GetX(), lineTo.Inner().GetY()));
                    break;
                case (ColorSpaceTag)3:
                    LineSegmentInfo line = segment as LineSegmentInfo;
                    sink.Z(line.GetStartX(), line.GetStartY(), line.GetEndX(), line.GetEndY());
                    break;
                case (ColorSpaceTag)4:
                    PairNode pair = segment as PairNode;
                    Point2D firstOfPair = new Point2D(pair.GetFirst().GetX(), pair.GetFirst().GetY());
                    Point2D secondOfPair = new Point2D(pair.GetSecond().GetX(), pair.GetSecond().GetY());
                    sink.Z(firstOfPair, secondOfPair);
                    break;
                case (ColorSpaceTag)5:
                    TripleOperand triple = segment as TripleOperand;
                    Point2D first = new Point2D(triple.GetFirst().GetX(), triple.GetFirst().GetY());
                    Point2D second = new Point2D(triple.GetSecond().GetX(), triple.GetSecond().GetY());
                    Point2D third = new Point2D(triple.GetThird().GetX(), triple.GetThird().GetY());
                    sink.Z(first, second, third);
                    break;
            }
        }
    }

    /// <summary>
    /// Channels are read as alpha, red, green and blue from CreateChild(). A source that is not a
    /// ColorStyle, including null, returns Color.c.
    /// </summary>
    private Color ToColor(ShapeBuilder source) {
        ColorStyle colorStyle = (source as ColorStyle);
        if (colorStyle != default(ColorStyle)) {
            return new Color(colorStyle.CreateChild().Alpha, colorStyle.CreateChild().Red, colorStyle.CreateChild().Green, colorStyle.CreateChild().Blue);
        }

        return Color.c;
    }
}
