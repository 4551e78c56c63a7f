/*
 * Models a signature field's visible stamp: it keeps text, font, source and layout settings and,
 * in Apply, renders them into a layered appearance form for the field. Most setters call Attach
 * before changing a field, and several text getters fall back to the signature field's contents
 * when no value was set. Apply fills unset values from a signer, then either draws a plain border
 * appearance for a field without contents or stacks border, margin, background, foreground and
 * overlay layers under a root form, drawing text and source into the background through DrawText
 * and DrawSource. The layer getters later read those layers back through the root's resources with
 * GetLinkedResource.
 */
using System;
using System.Linq;

internal sealed class DateSlot : RotatableElement {
    /// <summary>
    /// Border layer supplied through SetNormalAppearance; while null, Apply draws a fresh border
    /// and Clip reads the border back from the current appearance.
    /// </summary>
    private ShapeFeature clip;
    private string title;
    /// <summary>
    /// Explicit time to print; while null, Timestamp reads it from the signature field's contents
    /// instead.
    /// </summary>
    private DateTimeOffset? timestamp;
    /// <summary>
    /// Read by DrawText only when FormatProvider is null: null prints the timestamp's default text,
    /// an empty string drops the timestamp line, anything else is passed to DateTimeOffset.ToString
    /// as a format.
    /// </summary>
    private string timestampFormat;
    private IFormatProvider? formatProvider;
    private string releaseText;
    private string caption;
    private string label;
    /// <summary>
    /// Face attributes kept apart from the current font so that changing one of them, or the
    /// family, can look up a face matching all three.
    /// </summary>
    private FontStretch fontStretch;
    private FontSlant fontSlant;
    private FontWeight fontWeight;
    /// <summary>
    /// Content drawn by DrawSource; anything there that isn't a ShapeFeature is cast to
    /// ImageResource.
    /// </summary>
    private DataNode source;
    /// <summary>
    /// Fractions of the leftover space placed before the source in DrawSource, per axis in 0..1;
    /// 0.5 centres it.
    /// </summary>
    private PageSize offset;
    /// <summary>
    /// Chooses when DrawSource scales the source: Always, ShrinkToFit only when it is larger than
    /// its box, GrowToFit only when smaller.
    /// </summary>
    private PatternKind borderStyle;
    /// <summary>
    /// When scaling, true keeps the source's aspect ratio with one factor; false stretches each
    /// axis to fill the box.
    /// </summary>
    private bool autoFit;
    /// <summary>
    /// When true, DrawText appends a line with the assembly version, led by Title.
    /// </summary>
    private bool clipContent;
    /// <summary>
    /// When true, DrawText puts each line's label text in front of its value.
    /// </summary>
    private bool wrapText;
    /// <summary>
    /// Passed to FormattedText.SetTracking in DrawText.
    /// </summary>
    private double fontSize;
    private string? timestampPrefix;
    private string? descriptionLabel;
    private string? timestampSuffix;
    private string? contentSuffix;
    private PageSize scaleRange;
    /// <summary>
    /// Passed to FormattedText.SetLeading in DrawText; DrawText shifts the text origin for center
    /// or right alignment only while this is zero.
    /// </summary>
    private double rotation;
    private string? prefixText;
    private string? suffixText;
    /// <summary>
    /// When true, DrawText shrinks text that overflows its box even if Scale is nonzero.
    /// </summary>
    private bool keepAspect;
    private ShapeFeature? foregroundClip;
    private Matrix2D borderSpec;
    private ShapeFeature? backgroundClip;
    private ShapeFeature? marginClip;
    private Matrix2D shadow;
    /// <summary>
    /// Fraction of the inner width or height given to text in the split PageMode layouts when a
    /// Source is set; the rest goes to the source.
    /// </summary>
    private double opacity;
    /// <summary>
    /// Fractions of the leftover space placed before the text block in DrawText, per axis in 0..1.
    /// </summary>
    private PageSize anchor;
    /// <summary>
    /// Layout of text and source inside the background layer, chosen by the switch in Apply.
    /// </summary>
    private MarkerKind pageMode;
    private ShapeFeature? overlayClip;
    private Matrix2D frame;
    /// <summary>
    /// Resource names under which Apply stores the layer forms; the layer getters use the same
    /// names to read them back.
    /// </summary>
    private static readonly Symbol RootKey;
    private static readonly Symbol ClipKey;
    private static readonly Symbol MarginKey;
    private static readonly Symbol BackgroundKey;
    private static readonly Symbol ForegroundKey;
    private static readonly Symbol OverlayKey;
    /// <summary>
    /// Seeds the text measurer, then the defaults: text only, text taking half of a split, text
    /// anchored at the far y edge, source always scaled with aspect kept and centred, identity
    /// matrices.
    /// </summary>
    internal DateSlot(ClonedObject owner) : base(owner) {
        ElementProperties properties = GetLabelText();
        // The first element of dyf must be a dictionary giving the font and the second a number
        // giving the size; without dyf the text uses Courier at 10.
        if (properties.u.dyf != null) {
            FontMatch font = new FontMatch(StyleBase.FromNode((HashDictionary)ValueHelpers.C(properties.u.dyf, 0, new ValueKind[1] {
                ValueKind.Dictionary
            })).GetFallback());
            double size = ((NumericValue)ValueHelpers.C(properties.u.dyf, 1, new ValueKind[1] {
                ValueKind.Number
            })).GetEmpty();
            currentSource = new TextMeasurer(font, size);
        } else {
            currentSource = new TextMeasurer(FontMatch.Courier, 10d);
        }
        // Copy the font's face attributes so later face changes start from the font actually in
        // use.
        fontSlant = currentSource.Font().GetStyle();
        fontWeight = currentSource.Font().GetWeight();
        fontStretch = currentSource.Font().GetStretch();
        // Text color comes from the element properties when present, otherwise from a preset.
        dgi = properties.y.GetValueOrDefault(PresetVectors.Z);
        pageMode = MarkerKind.TextOnly;
        opacity = 0.5;
        anchor = new PageSize(0d, 1d);
        borderStyle = PatternKind.Always;
        autoFit = true;
        offset = new PageSize(0.5, 0.5);
        shadow = Matrix2D.Identity();
        borderSpec = Matrix2D.Identity();
        frame = Matrix2D.Identity();
        contentSuffix = EmbeddedStrings.GetString(-1351755792);
        label = EmbeddedStrings.GetString(-1351756265);
        suffixText = EmbeddedStrings.GetString(-1351756278);
        descriptionLabel = EmbeddedStrings.GetString(-1351756227);
        releaseText = EmbeddedStrings.GetString(-1351756246);
        // Title is the assembly name followed by an embedded suffix; it leads the version line in
        // DrawText.
        title = typeof(Document4).Assembly.GetName().Name + EmbeddedStrings.GetString(-1351756193);
        wrapText = true;
        fontSize = 11.56;
        rotation = 0d;
        scaleRange = new PageSize(1.66, 0d);
    }
    /// <summary>
    /// Keys are built once per type and shared by every instance.
    /// </summary>
    static DateSlot() {
        RootKey = Symbol.FromText(EmbeddedStrings.GetString(-1351756212));
        ClipKey = Symbol.FromText(EmbeddedStrings.GetString(-1351756222));
        MarginKey = Symbol.FromText(EmbeddedStrings.GetString(-1351756165));
        BackgroundKey = Symbol.FromText(EmbeddedStrings.GetString(-1351756176));
        ForegroundKey = Symbol.FromText(EmbeddedStrings.GetString(-1351756183));
        OverlayKey = Symbol.FromText(EmbeddedStrings.GetString(-1351756130));
    }
    public ColorValue? GetStore() {
        return GetColorBase();
    }
    public void Style(ColorValue? value) {
        SetColorBase(value);
    }
    /// <summary>
    /// An explicit border wins; otherwise it is found two levels down in the normal appearance,
    /// first the layers form under RootKey, then the form under ClipKey, which is the nesting Apply
    /// writes; null if either step finds nothing.
    /// </summary>
    public ShapeFeature? Clip() {
        if (clip != null) {
            return clip;
        }
        ShapeFeature? root = GetLinkedResource(GetNormalAppearance(), RootKey);
        if (root == null) {
            return null;
        }
        return GetLinkedResource(root, ClipKey);
    }
    /// <summary>
    /// Accepts a replacement border layer only if its bounding box starts at 0,0, so it lines up
    /// with the other layers; null returns to a drawn border. Apply reads the stored form.
    /// </summary>
    public void SetNormalAppearance(ShapeFeature? value) {
        if (value != null) {
            BoundingBox bounds = value.GetRoot();
            if (bounds.MinX() != 0d || bounds.MinY() != 0d) {
                throw new ArgumentException(EmbeddedStrings.GetString(-1351756137), EmbeddedStrings.GetString(-1351756096));
            }
        }
        Attach();
        clip = value;
    }
    public ColorValue? Detach() {
        return GetColor();
    }
    public void SetBorderColor(ColorValue? value) {
        SetColor(value);
    }
    /// <summary>
    /// Returns the border dash pattern, which Apply passes to the border drawing together with
    /// Border, Detach and BorderWidth.
    /// </summary>
    public WeightedSet Padding() {
        return GetBorderDash();
    }
    public void SetBorderDash(WeightedSet value) {
        ((AnnotationBase)this).SetBorderDash(value);
    }
    public AlignmentKind2 Border() {
        return GetBorderStyleKind();
    }
    public void SetBorderStyleKind(AlignmentKind2 value) {
        ((AnnotationBase)this).SetBorderStyleKind(value);
    }
    public double BorderWidth() {
        return GetBorderWidth();
    }
    public void SetBorderWidth(double value) {
        ((AnnotationBase)this).SetBorderWidth(value);
    }
    public string Title() {
        return title;
    }
    public void SetTitle(string? value) {
        Attach();
        title = value;
    }
    /// <summary>
    /// An explicit value wins; otherwise the value comes from the signature field's contents, and
    /// is null while the field holds none.
    /// </summary>
    public DateTimeOffset? Timestamp() {
        DateTimeOffset? value = timestamp;
        if (!value.HasValue) {
            return ((SignatureField)((AnnotationBase)this).GetStore()).GetContents()?.oim();
        }
        return value;
    }
    public void SetTimestamp(DateTimeOffset? value) {
        Attach();
        timestamp = value;
    }
    public string TimestampFormat() {
        return timestampFormat;
    }
    public void SetTimestampFormat(string? value) {
        Attach();
        timestampFormat = value;
    }
    public IFormatProvider? FormatProvider() {
        return formatProvider;
    }
    public void SetFormatProvider(IFormatProvider? value) {
        Attach();
        formatProvider = value;
    }
    public string Release() {
        return releaseText;
    }
    public void SetRelease(string value) {
        Attach();
        releaseText = value;
    }
    public string Caption() {
        return caption;
    }
    public void SetCaption(string value) {
        Attach();
        caption = value;
    }
    public string Label() {
        return label;
    }
    public void SetLabel(string value) {
        Attach();
        label = value;
    }
    public TextMeasurer Content() {
        return currentSource;
    }
    /// <summary>
    /// Swaps the whole text measurer while keeping the current text color; null is rejected before
    /// anything changes.
    /// </summary>
    public void SetContent(TextMeasurer value) {
        if (value == null) {
            throw new ArgumentNullException(EmbeddedStrings.GetString(-1351756041));
        }
        SetSource(value, Kind());
    }
    /// <summary>
    /// The text color, handed to SetSource with the measurer and to FormattedText.SetConverter in
    /// DrawText.
    /// </summary>
    public ColorValue Kind() {
        return dgi;
    }
    public void SetKind(ColorValue value) {
        SetSource(Content(), value);
    }
    public FontMatch Text() {
        return currentSource.Font();
    }
    /// <summary>
    /// Keeps the current size by building a new measurer around the given font at Scale.
    /// </summary>
    public void SetText(FontMatch value) {
        if (value == null) {
            throw new ArgumentNullException(EmbeddedStrings.GetString(-1351756054));
        }
        SetSource(new TextMeasurer(value, Scale()), Kind());
    }
    public FontMatch2 Positioning() {
        return currentSource.Font().GetFamily();
    }
    /// <summary>
    /// Looks for a face in the family with the current slant, weight and stretch, then for a normal
    /// face; if the family has neither, the font is left unchanged.
    /// </summary>
    public void SetPositioning(FontMatch2 value) {
        if (value == null) {
            throw new ArgumentNullException(EmbeddedStrings.GetString(-1351756063));
        }
        if (value.TryMatch(HorizontalAlign(), Alignment(), VerticalAlign(), out FontMatch match) || value.TryMatch(FontSlant.Normal, FontWeight.Normal, FontStretch.Normal, out match)) {
            SetText(match);
        }
    }
    public double Scale() {
        return currentSource.FontSize();
    }
    /// <summary>
    /// Zero is allowed and makes DrawText fit the text to its box from a 12-point base; negative or
    /// non-finite sizes throw.
    /// </summary>
    public void SetScale(double value) {
        NumericValue.ValidateFinite(value);
        if (value < 0d) {
            throw ExceptionFactory.OutOfRangeCapacity(EmbeddedStrings.GetString(-1352025634), value, 0);
        }
        SetSource(new TextMeasurer(Text(), value), Kind());
    }
    public FontStretch VerticalAlign() {
        return fontStretch;
    }
    /// <summary>
    /// When the family has a face with the new stretch and the current slant and weight, the
    /// measurer is replaced directly at the same size; the stored value changes either way, so
    /// later lookups use it. SetHorizontalAlign and SetAlignment do the same for slant and weight.
    /// </summary>
    public void SetVerticalAlign(FontStretch value) {
        if (Text().GetFamily().TryMatch(HorizontalAlign(), Alignment(), value, out FontMatch match)) {
            currentSource = new TextMeasurer(match, Scale());
        }
        fontStretch = value;
    }
    public FontSlant HorizontalAlign() {
        return fontSlant;
    }
    public void SetHorizontalAlign(FontSlant value) {
        if (Text().GetFamily().TryMatch(value, Alignment(), VerticalAlign(), out FontMatch match)) {
            currentSource = new TextMeasurer(match, Scale());
        }
        fontSlant = value;
    }
    public FontWeight Alignment() {
        return fontWeight;
    }
    public void SetAlignment(FontWeight value) {
        if (Text().GetFamily().TryMatch(HorizontalAlign(), value, VerticalAlign(), out FontMatch match)) {
            currentSource = new TextMeasurer(match, Scale());
        }
        fontWeight = value;
    }
    public DataNode? Source() {
        return source;
    }
    public void SetSource(DataNode? value) {
        Attach();
        source = value;
    }
    public PageSize Offset() {
        return offset;
    }
    /// <summary>
    /// Each component must lie in 0..1 before anything changes; for example (1, 0) pushes the
    /// source against the far x edge and the near y edge of its box.
    /// </summary>
    public void SetOffset(PageSize value) {
        if (value.GetWidth() < 0d || value.GetWidth() > 1d) {
            throw ExceptionFactory.OutOfRangeIndexed(EmbeddedStrings.GetString(-1351954062), value.GetWidth(), 0, 1);
        }
        if (value.GetHeight() < 0d || value.GetHeight() > 1d) {
            throw ExceptionFactory.OutOfRangeIndexed(EmbeddedStrings.GetString(-1351912679), value.GetHeight(), 0, 1);
        }
        Attach();
        offset = value;
    }
    public PatternKind BorderStyle() {
        return borderStyle;
    }
    public void SetBorderStyle(PatternKind value) {
        Attach();
        borderStyle = value;
    }
    public bool AutoFit() {
        return autoFit;
    }
    /// <summary>
    /// Sets the AutoFit flag read by DrawSource.
    /// </summary>
    public void GetOrCreateSubDictionary(bool value) {
        Attach();
        autoFit = value;
    }
    public bool ClipContent() {
        return clipContent;
    }
    public void SetClipContent(bool value) {
        Attach();
        clipContent = value;
    }
    public bool WrapText() {
        return wrapText;
    }
    public void SetWrapText(bool value) {
        Attach();
        wrapText = value;
    }
    public double FontSize() {
        return fontSize;
    }
    /// <summary>
    /// Negative values throw; zero is accepted.
    /// </summary>
    public void SetFontSize(double value) {
        if (value < 0d) {
            throw ExceptionFactory.OutOfRangeCapacity(EmbeddedStrings.GetString(-1352025634), value, 0);
        }
        Attach();
        fontSize = value;
    }
    /// <summary>
    /// Same fallback as Timestamp: an explicit value wins, else the field's contents supply it, and
    /// null contents give null.
    /// </summary>
    public string? TimestampPrefix() {
        string? text = timestampPrefix;
        if (text == null) {
            ScriptArray? contents = ((SignatureField)((AnnotationBase)this).GetStore()).GetContents();
            if (contents == null) {
                return null;
            }
            text = contents.u();
        }
        return text;
    }
    public void SetTimestampPrefix(string? value) {
        Attach();
        timestampPrefix = value;
    }
    public string DescriptionLabel() {
        return descriptionLabel;
    }
    public void SetDescriptionLabel(string value) {
        Attach();
        descriptionLabel = value;
    }
    /// <summary>
    /// Falls back to the field's contents in the same way as TimestampPrefix.
    /// </summary>
    public string? TimestampSuffix() {
        string? text = timestampSuffix;
        if (text == null) {
            ScriptArray? contents = ((SignatureField)((AnnotationBase)this).GetStore()).GetContents();
            if (contents == null) {
                return null;
            }
            text = contents.C();
        }
        return text;
    }
    public void SetTimestampSuffix(string? value) {
        Attach();
        timestampSuffix = value;
    }
    public string? ContentSuffix() {
        return contentSuffix;
    }
    public void SetContentSuffix(string? value) {
        Attach();
        contentSuffix = value;
    }
    public PageSize ScaleRange() {
        return scaleRange;
    }
    public void SetScaleRange(PageSize value) {
        Attach();
        scaleRange = value;
    }
    public double Rotation() {
        return rotation;
    }
    /// <summary>
    /// Negative values throw; zero keeps the alignment shift in DrawText active.
    /// </summary>
    public void SetRotation(double value) {
        if (value < 0d) {
            throw ExceptionFactory.OutOfRangeCapacity(EmbeddedStrings.GetString(-1352025634), value, 0);
        }
        Attach();
        rotation = value;
    }
    public string? PrefixText() {
        string? text = prefixText;
        if (text == null) {
            ScriptArray? contents = ((SignatureField)((AnnotationBase)this).GetStore()).GetContents();
            if (contents == null) {
                return null;
            }
            text = contents.y();
        }
        return text;
    }
    public void SetPrefixText(string? value) {
        Attach();
        prefixText = value;
    }
    public string SuffixText() {
        return suffixText;
    }
    public void SetSuffixText(string value) {
        Attach();
        suffixText = value;
    }
    public bool KeepAspect() {
        return keepAspect;
    }
    public void SetKeepAspect(bool value) {
        Attach();
        keepAspect = value;
    }
    public ShapeFeature? ForegroundClip() {
        if (foregroundClip != null) {
            return foregroundClip;
        }
        ShapeFeature? root = GetLinkedResource(GetNormalAppearance(), RootKey);
        if (root == null) {
            return null;
        }
        return GetLinkedResource(root, ForegroundKey);
    }
    public void SetForegroundClip(ShapeFeature? value) {
        Attach();
        foregroundClip = value;
    }
    public Matrix2D BorderSpec() {
        return borderSpec;
    }
    public void SetBorderSpec(Matrix2D value) {
        Attach();
        borderSpec = value;
    }
    public ShapeFeature? BackgroundClip() {
        if (backgroundClip != null) {
            return backgroundClip;
        }
        ShapeFeature? root = GetLinkedResource(GetNormalAppearance(), RootKey);
        if (root == null) {
            return null;
        }
        return GetLinkedResource(root, BackgroundKey);
    }
    public void SetBackgroundClip(ShapeFeature? value) {
        if (value != null) {
            BoundingBox bounds = value.GetRoot();
            if (bounds.MinX() != 0d || bounds.MinY() != 0d) {
                throw new ArgumentException(EmbeddedStrings.GetString(-1351756137), EmbeddedStrings.GetString(-1351757548));
            }
            // A background layer must also match the size of the field's rectangle exactly, since
            // Apply uses it in place of the drawn background.
            BoundingBox fieldBounds = ((AnnotationBase)this).GetStore().meq();
            if (bounds.Width() != fieldBounds.Width() || bounds.Height() != fieldBounds.Height()) {
                throw new ArgumentException(EmbeddedStrings.GetString(-1351757557), EmbeddedStrings.GetString(-1351757447));
            }
        }
        Attach();
        backgroundClip = value;
    }
    public ShapeFeature? MarginClip() {
        if (marginClip != null) {
            return marginClip;
        }
        ShapeFeature? root = GetLinkedResource(GetNormalAppearance(), RootKey);
        if (root == null) {
            return null;
        }
        return GetLinkedResource(root, MarginKey);
    }
    public void SetMarginClip(ShapeFeature? value) {
        Attach();
        marginClip = value;
    }
    public Matrix2D Shadow() {
        return shadow;
    }
    public void SetShadow(Matrix2D value) {
        Attach();
        shadow = value;
    }
    /// <summary>
    /// Walks the dictionary and its parents and takes the first numeric OR entry; only integers 1
    /// and 2 map to Center and Right, so a missing entry, 0, any other integer or a real number all
    /// give Left.
    /// </summary>
    public Alignment6 Blend() {
        if (DictionaryChain.WalkParents(GetDictionary(), true).Select(delegate (HashDictionary dictionary) {
                return DictionaryChain.GetResolvedValue(dictionary, Symbol.OR, true, ValueKind.Number);
            })
            .OfType<NumericValue>()
            .FirstOrDefault() is IntegerValue value)
        {
            switch (value.GetEmpty()) {
                case 1:
                    return Alignment6.Center;
                case 2:
                    return Alignment6.Right;
            }
        }
        return Alignment6.Left;
    }
    /// <summary>
    /// Justify can't be stored and throws before anything changes.
    /// </summary>
    public void SetBlend(Alignment6 value) {
        if (value == Alignment6.Justify) {
            throw ExceptionFactory.NotSupportedFormatted(EmbeddedStrings.GetString(-1351757460), EmbeddedStrings.GetString(-1351757410));
        }
        Attach();
        int code = value switch {
            Alignment6.Center => 1,
            Alignment6.Right => 2,
            _ => 0,
        };
        // Looks up the value that would be inherited; an own entry equal to it is removed so the
        // field keeps inheriting. Example: parent holds 2; SetBlend(Right) removes the entry,
        // SetBlend(Center) writes 1.
        if (DictionaryChain.WalkParents(GetDictionary(), false).Select(delegate (HashDictionary dictionary) {
                return (IntegerValue)DictionaryChain.GetResolvedValue(dictionary, Symbol.OR, true, ValueKind.Number);
            })
            .OfType<NumericValue>()
            .FirstOrDefault() is IntegerValue inherited)
        {
            if (code == inherited.GetEmpty()) {
                GetDictionary().Remove(Symbol.OR);
            } else {
                GetDictionary()[Symbol.OR] = IntegerValue.Create(code);
            }
        } else if (code != 0) {
            // With nothing inherited Left is the default, so only Center or Right are written and
            // Left clears the entry.
            GetDictionary()[Symbol.OR] = IntegerValue.Create(code);
        } else {
            GetDictionary().Remove(Symbol.OR);
        }
    }
    public double Opacity() {
        return opacity;
    }
    /// <summary>
    /// Must lie in 0..1; e.g. 0.3 in TextLeftOfImage gives the text 30% of the inner width and the
    /// source 70%.
    /// </summary>
    public void SetOpacity(double value) {
        if (value < 0d || value > 1d) {
            throw ExceptionFactory.OutOfRangeIndexed(EmbeddedStrings.GetString(-1352025634), value, 0, 1);
        }
        Attach();
        opacity = value;
    }
    public PageSize Anchor() {
        return anchor;
    }
    /// <summary>
    /// Each component must lie in 0..1; the default (0, 1) places the text against the near x edge
    /// and the far y edge.
    /// </summary>
    public void SetAnchor(PageSize value) {
        if (value.GetWidth() < 0d || value.GetWidth() > 1d) {
            throw ExceptionFactory.OutOfRangeIndexed(EmbeddedStrings.GetString(-1351954062), value.GetWidth(), 0, 1);
        }
        if (value.GetHeight() < 0d || value.GetHeight() > 1d) {
            throw ExceptionFactory.OutOfRangeIndexed(EmbeddedStrings.GetString(-1351912679), value.GetHeight(), 0, 1);
        }
        Attach();
        anchor = value;
    }
    public MarkerKind PageMode() {
        return pageMode;
    }
    public void SetPageMode(MarkerKind value) {
        Attach();
        pageMode = value;
    }
    public ShapeFeature? OverlayClip() {
        if (overlayClip != null) {
            return overlayClip;
        }
        ShapeFeature? root = GetLinkedResource(GetNormalAppearance(), RootKey);
        if (root == null) {
            return null;
        }
        return GetLinkedResource(root, OverlayKey);
    }
    public void SetOverlayClip(ShapeFeature? value) {
        Attach();
        overlayClip = value;
    }
    public Matrix2D Frame() {
        return frame;
    }
    public void SetFrame(Matrix2D value) {
        Attach();
        frame = value;
    }
    /// <summary>
    /// Returns the form stored under key in the appearance's resources, but only if the appearance
    /// content also draws that same object; otherwise null, as with a missing style or a non-form
    /// entry.
    /// </summary>
    private static ShapeFeature? GetLinkedResource(ShapeFeature appearance, Symbol key) {
        Document3? style = appearance.GetStyle();
        if (style == null || !style.Options().jom()
            .b(key, out DataNode item) || item is not ShapeFeature resource)
        {
            return null;
        }
        // The content check compares by reference, so an equal but separate object does not count.
        if (!((ChartLayout)style).Key().kvt()
            .OfType<LinkedShape>()
            .Any((LinkedShape link) => (object)link.Key() == (object)item))
        {
            return null;
        }
        return resource;
    }
    /// <summary>
    /// Builds the text block line by line: the TimestampSuffix value, PrefixText, TimestampPrefix,
    /// the timestamp and, when ClipContent is set, the version, each skipped when empty and each
    /// after the first starting on a new line. With WrapText each value is led by its label
    /// (ContentSuffix, SuffixText, DescriptionLabel, Release, Title).
    /// </summary>
    private void DrawText(Document3 style, Rectangle bounds) {
        using FormattedText text = new FormattedText();
        text.SetLeading(Rotation());
        text.SetTracking(FontSize());
        text.SetAlignment(Blend());
        text.SetFamily(Text());
        // A zero Scale still needs a real size to measure, so 12 is used and the block is scaled
        // to fit further down.
        text.SetSize((Scale() == 0d) ? 12.0 : Scale());
        text.SetConverter(Kind());
        if (!string.IsNullOrEmpty(TimestampSuffix())) {
            if (WrapText() && !string.IsNullOrEmpty(ContentSuffix())) {
                text.AppendText(ContentSuffix());
            }
            text.AppendText(TimestampSuffix());
        }
        if (!string.IsNullOrEmpty(PrefixText())) {
            if (text.GetGlyphCount() > 0) {
                text.AppendLineBreak();
            }
            if (WrapText() && !string.IsNullOrEmpty(SuffixText())) {
                text.AppendText(SuffixText());
            }
            text.AppendText(PrefixText());
        }
        if (!string.IsNullOrEmpty(TimestampPrefix())) {
            if (text.GetGlyphCount() > 0) {
                text.AppendLineBreak();
            }
            if (WrapText() && !string.IsNullOrEmpty(DescriptionLabel())) {
                text.AppendText(DescriptionLabel());
            }
            text.AppendText(TimestampPrefix());
        }
        if (Timestamp().HasValue) {
            // A format provider overrides TimestampFormat entirely.
            if (FormatProvider() != null) {
                if (text.GetGlyphCount() > 0) {
                    text.AppendLineBreak();
                }
                if (WrapText() && !string.IsNullOrEmpty(Release())) {
                    text.AppendText(Release());
                }
                text.AppendText(Timestamp().Value.ToString(FormatProvider()));
            } else if (TimestampFormat() != string.Empty) {
                if (text.GetGlyphCount() > 0) {
                    text.AppendLineBreak();
                }
                if (WrapText() && !string.IsNullOrEmpty(Release())) {
                    text.AppendText(Release());
                }
                if (TimestampFormat() == null) {
                    text.AppendText(Timestamp().Value.ToString());
                } else {
                    text.AppendText(Timestamp().Value.ToString(TimestampFormat()));
                }
            }
        }
        if (ClipContent()) {
            if (text.GetGlyphCount() > 0) {
                text.AppendLineBreak();
            }
            if (WrapText() && !string.IsNullOrEmpty(Title())) {
                text.AppendText(Title());
            }
            text.AppendText(typeof(Document4).Assembly.GetName().Version.ToString());
        }
        // Nothing is drawn when every line was empty or the block measures zero in either
        // direction, which also keeps the divisions below away from zero.
        if (text.GetGlyphCount() == 0) {
            return;
        }
        Size2D2 size = new Size2D2(text.GetMaxWidth(), text.GetTotalAdvance());
        if (size.Width() == 0d || size.Height() == 0d) {
            return;
        }
        // Opens a nested group and adds the box's rectangle as a path before any text goes into
        // it.
        ChartLayout layout = ((ChartLayout)style).Key().kvw(null);
        PathBuilder4 clipPath = layout.Key().kvx(null);
        clipPath.Z(bounds.kuj(), bounds.kuk(), bounds.U(), bounds.b());
        clipPath.GetStyleAccessor().kkp().Z(true);
        // Fits the block with one factor when Scale is zero, which may enlarge it, or when
        // KeepAspect is set and the block overflows. Example: box 100x40, block 200x20 gives
        // min(0.5, 2) = 0.5, so 100x10; with anchor (0, 1) y = top + (40 - 10) * 1 = top + 30.
        if (Scale() == 0d || (KeepAspect() && (size.Width() > bounds.U() || size.Height() > bounds.b()))) {
            ChartLayout scaled = layout.Key().kvw(null);
            double factor = Math.Min(bounds.U() / size.Width(), bounds.b() / size.Height());
            size = new Size2D2(size.Width() * factor, size.Height() * factor);
            double x = bounds.kuj() + (bounds.U() - size.Width()) * Anchor().GetWidth();
            double y = bounds.kuk() + (bounds.b() - size.Height()) * Anchor().GetHeight();
            // With no leading set, Right and Center move the origin by the full or half block
            // width; Left leaves it.
            if (Rotation() == 0d) {
                switch (Blend()) {
                    case Alignment6.Right:
                        x += size.Width();
                        break;
                    case Alignment6.Center:
                        x += size.Width() / 2.0;
                        break;
                }
            }
            // The factor and position go into the group's matrix, so the text itself is drawn at
            // the origin.
            scaled.Z(new Matrix2D(factor, 0d, 0d, factor, x, y));
            scaled.DrawAt(text, default(PageSize));
        } else {
            double x = bounds.kuj() + (bounds.U() - size.Width()) * Anchor().GetWidth();
            double y = bounds.kuk() + (bounds.b() - size.Height()) * Anchor().GetHeight();
            if (Rotation() == 0d) {
                switch (Blend()) {
                    case Alignment6.Right:
                        x += size.Width();
                        break;
                    case Alignment6.Center:
                        x += size.Width() / 2.0;
                        break;
                }
            }
            // Unscaled text is drawn directly at the computed position.
            layout.DrawAt(text, new PageSize(x, y));
        }
    }
    /// <summary>
    /// Places the source in bounds, scaling it per BorderStyle and AutoFit, and draws it into a
    /// nested group that gets the box rectangle as a path.
    /// </summary>
    private void DrawSource(Document3 style, Rectangle bounds) {
        double scaleX;
        double scaleY;
        double x;
        double y;
        ShapeFeature? shape = Source() as ShapeFeature;
        // Non-shape sources are cast to ImageResource, so Source must be one of these two; a zero
        // width or height leaves nothing drawn.
        Size2D2 size = shape != null ? shape.GetSize() : ((ImageResource)Source()).Z();
        if (size.Width() == 0d || size.Height() == 0d) {
            return;
        }
        // Scale when BorderStyle is Always, when ShrinkToFit meets a source larger than the box on
        // either axis, or when GrowToFit meets one smaller on either axis.
        if (BorderStyle() == PatternKind.Always || (BorderStyle() == PatternKind.ShrinkToFit && (size.Width() > bounds.U() || size.Height() > bounds.b())) || (BorderStyle() == PatternKind.GrowToFit && (size.Width() < bounds.U() || size.Height() < bounds.b()))) {
            if (AutoFit()) {
                // Uniform fit: box 100x50, source 200x50 gives min(0.5, 1) = 0.5, drawn 100x25,
                // and with offset (0.5, 0.5) y = top + (50 - 25) * 0.5 = top + 12.5.
                scaleY = (scaleX = Math.Min(bounds.U() / size.Width(), bounds.b() / size.Height()));
                x = bounds.kuj() + Math.Max(0d, (bounds.U() - size.Width() * scaleX) * Offset().GetWidth());
                y = bounds.kuk() + Math.Max(0d, (bounds.b() - size.Height() * scaleY) * Offset().GetHeight());
            } else {
                x = bounds.kuj();
                y = bounds.kuk();
                // Stretch: each axis gets its own factor so the source fills the box exactly.
                scaleX = bounds.U() / size.Width();
                scaleY = bounds.b() / size.Height();
            }
        } else {
            // Natural size; the Math.Max clamp keeps a source bigger than the box at the box's
            // near corner rather than shifting it past the near edges.
            scaleX = (scaleY = 1.0);
            x = bounds.kuj() + Math.Max(0d, (bounds.U() - size.Width()) * Offset().GetWidth());
            y = bounds.kuk() + Math.Max(0d, (bounds.b() - size.Height()) * Offset().GetHeight());
        }
        ChartLayout layout = ((ChartLayout)style).Key().kvw(null);
        PathBuilder4 clipPath = layout.Key().kvx(null);
        clipPath.GetStyleAccessor().kkp().Z(true);
        clipPath.Z(bounds.kuj(), bounds.kuk(), bounds.U(), bounds.b());
        // Images take a matrix holding their final width and height, while forms take the scale
        // factors alone.
        if (Source() is ImageResource image) {
            ((StyledObject2)layout.Key().Z(image, null))
                .SetFormat(new Matrix2D(scaleX * size.Width(), 0d, 0d, scaleY * size.Height(), x, y));
        } else {
            ((StyledObject2)layout.Key().Z((ShapeFeature)Source(), null))
                .SetFormat(new Matrix2D(scaleX, 0d, 0d, scaleY, x, y));
        }
    }
    /// <summary>
    /// Fills stamp values the caller left unset from signer, then rebuilds the normal appearance; a
    /// null signer only redraws with the current values.
    /// </summary>
    public void Apply(CadesSigner signer) {
        if (signer != null) {
            if (!Timestamp().HasValue) {
                SetTimestamp(signer.SigningTime());
            }
            if (TimestampPrefix() == null) {
                SetTimestampPrefix(signer.Description());
            }
            if (TimestampSuffix() == null) {
                SetTimestampSuffix(signer.Purpose());
            }
            if (PrefixText() == null) {
                SetPrefixText(signer.CommitmentType());
            }
            // An empty signer label suppresses the caption; a null label falls back to a value
            // taken from the signer's certificate.
            if (Caption() == null && signer.Label() != string.Empty) {
                SetCaption(signer.Label() ?? signer.Certificate().Z().Z());
            }
        }
        SignatureField field = (SignatureField)((AnnotationBase)this).GetStore();
        // While the field has no contents, the appearance is only the field background and border,
        // and no layered form is built.
        if (field.GetContents() == null) {
            ShapeFeature appearance = new ShapeFeature(((ClonableNode)GetDictionary()).ValidateWritable(),
                new Size2D2(field.meq().Width(), field.meq().Height()));
            Document3 appearanceStyle = appearance.GetStyle();
            appearanceStyle.MarkDirty();
            Rectangle appearanceBounds = Rectangle.Z(appearance.GetRoot());
            ShapeDrawingExtensions.DrawOutline(appearanceStyle, appearanceBounds, GetStore());
            ShapeDrawingExtensions.Z(appearanceStyle, appearanceBounds, Border(), Padding(), Detach(), BorderWidth(), false, GetStore());
            appearanceStyle.Commit(false);
            // Appearance entries are reset before the new normal appearance is set.
            base.SetAppearanceEntries(AppearanceKind.Normal, null);
            base.SetNormalAppearance(appearance);
            return;
        }
        ShapeFeature border;
        Rectangle inner;
        if (clip == null) {
            border = new ShapeFeature(((ClonableNode)GetDictionary()).ValidateWritable(),
                new Size2D2(field.meq().Width(), field.meq().Height()));
            Document3 borderStyle = border.GetStyle();
            borderStyle.MarkDirty();
            Rectangle borderBounds = Rectangle.Z(border.GetRoot());
            ShapeDrawingExtensions.DrawOutline(borderStyle, borderBounds, GetStore());
            ShapeDrawingExtensions.Z(borderStyle, borderBounds, Border(), Padding(), Detach(), BorderWidth(), false, GetStore());
            borderStyle.Commit(false);
            // The drawable area is the inset rectangle shrunk by insetWidth on each side and
            // clamped at zero: a 100x40 inset with insetWidth 2 becomes 96x36 moved in by 2.
            Rectangle inset = InsetRectangle(borderBounds, out double insetWidth);
            inner = Rectangle.Z(inset.kuj() + insetWidth, inset.kuk() + insetWidth,
                Math.Max(0.0, inset.U() - insetWidth * 2.0),
                Math.Max(0.0, inset.b() - insetWidth * 2.0));
        } else {
            border = clip;
            // A supplied border leaves the whole field rectangle for content.
            inner = Rectangle.Z(0.0, 0.0, field.meq().Width(), field.meq().Height());
        }
        // With no source, text takes everything and sourceShare is 0, so in the split modes the
        // source rectangle has zero size and its draw is skipped.
        double textShare = (Source() == null) ? 1 : Opacity();
        double sourceShare = 1.0 - textShare;
        ShapeFeature background;
        if (backgroundClip == null) {
            background = new ShapeFeature(((ClonableNode)GetDictionary()).ValidateWritable(), new Size2D2(field.meq().Width(), field.meq().Height()));
            Document3 backgroundStyle = background.GetStyle();
            backgroundStyle.MarkDirty();
            // An area inset down to nothing draws no content, but the background layer is still
            // committed and used.
            if (inner.U() > 0 && inner.b() > 0) {
                switch (PageMode()) {
                    case MarkerKind.TextOnly:
                        DrawText(backgroundStyle, inner);
                        break;
                    case MarkerKind.ImageOnly:
                        if (Source() != null) {
                            DrawSource(backgroundStyle, inner);
                        }
                        break;
                    case MarkerKind.TextOverImage:
                        if (Source() != null) {
                            DrawSource(backgroundStyle, inner);
                        }
                        DrawText(backgroundStyle, inner);
                        break;
                    // Text takes the near-x part, textShare of the width, and the source the
                    // remainder beside it; TextRightOfImage swaps the order.
                    case MarkerKind.TextLeftOfImage: {
                            Rectangle textBounds = Rectangle.Z(inner.kuj(), inner.kuk(), inner.U() * textShare, inner.b());
                            if (textBounds.U() > 0.0) {
                                DrawText(backgroundStyle, textBounds);
                            }

                            Rectangle sourceBounds = Rectangle.Z(inner.kuj() + inner.U() * textShare, inner.kuk(), inner.U() * sourceShare, inner.b());
                            if (sourceBounds.U() > 0.0) {
                                DrawSource(backgroundStyle, sourceBounds);
                            }

                            break;
                        }
                    case MarkerKind.TextRightOfImage: {
                            Rectangle sourceBounds = Rectangle.Z(inner.kuj(), inner.kuk(), inner.U() * sourceShare, inner.b());
                            if (sourceBounds.U() > 0.0) {
                                DrawSource(backgroundStyle, sourceBounds);
                            }

                            Rectangle textBounds = Rectangle.Z(inner.kuj() + inner.U() * sourceShare, inner.kuk(), inner.U() * textShare, inner.b());
                            if (textBounds.U() > 0.0) {
                                DrawText(backgroundStyle, textBounds);
                            }

                            break;
                        }
                    // The source takes the near-y strip and the text the strip after it;
                    // TextBelowImage puts the text first.
                    case MarkerKind.TextAboveImage: {
                            Rectangle sourceBounds = Rectangle.Z(inner.kuj(), inner.kuk(), inner.U(), inner.b() * sourceShare);
                            if (sourceBounds.b() > 0.0) {
                                DrawSource(backgroundStyle, sourceBounds);
                            }

                            Rectangle textBounds = Rectangle.Z(inner.kuj(), inner.kuk() + inner.b() * sourceShare, inner.U(), inner.b() * textShare);
                            if (textBounds.b() > 0.0) {
                                DrawText(backgroundStyle, textBounds);
                            }

                            break;
                        }
                    case MarkerKind.TextBelowImage: {
                            Rectangle textBounds = Rectangle.Z(inner.kuj(), inner.kuk(), inner.U(), inner.b() * textShare);
                            if (textBounds.b() > 0.0) {
                                DrawText(backgroundStyle, textBounds);
                            }

                            Rectangle sourceBounds = Rectangle.Z(inner.kuj(), inner.kuk() + inner.b() * textShare, inner.U(), inner.b() * sourceShare);
                            if (sourceBounds.b() > 0.0) {
                                DrawSource(backgroundStyle, sourceBounds);
                            }

                            break;
                        }
                }
            }

            backgroundStyle.Commit(false);
        } else {
            // A supplied background replaces the drawn text and source entirely.
            background = backgroundClip;
        }

        // The layers form registers each layer under its key in its resources and draws them in
        // the order border, margin, background, foreground, overlay, so later layers paint over
        // earlier ones; GetLinkedResource needs both the entry and the drawing to find a layer.
        ShapeFeature layers = new ShapeFeature(((ClonableNode)GetDictionary()).ValidateWritable(), new Size2D2(field.meq().Width(), field.meq().Height()));
        Document3 layersStyle = layers.GetStyle();
        layersStyle.Options().jom()[ClipKey] = border;
        // MarginClip falls back to the current appearance, so a margin, foreground or overlay
        // layer from an earlier Apply is carried into the new appearance.
        if (MarginClip() != null) {
            layersStyle.Options().jom()[MarginKey] = MarginClip();
        }

        layersStyle.Options().jom()[BackgroundKey] = background;
        if (ForegroundClip() != null) {
            layersStyle.Options().jom()[ForegroundKey] = ForegroundClip();
        }

        if (OverlayClip() != null) {
            layersStyle.Options().jom()[OverlayKey] = OverlayClip();
        }

        layersStyle.MarkDirty();
        ((ChartLayout)layersStyle).Key().kvw(null).Key()
            .Z(border, null);
        if (MarginClip() != null) {
            ((ChartLayout)layersStyle).Key().kvw(null).Key()
                .Z(MarginClip(), null);
        }

        ((ChartLayout)layersStyle).Key().kvw(null).Key()
            .Z(background, null);
        if (ForegroundClip() != null) {
            ((ChartLayout)layersStyle).Key().kvw(null).Key()
                .Z(ForegroundClip(), null);
        }

        if (OverlayClip() != null) {
            ((ChartLayout)layersStyle).Key().kvw(null).Key()
                .Z(OverlayClip(), null);
        }

        layersStyle.Commit(false);
        // The root form holds the layers form under RootKey and draws it, giving the two-level
        // nesting the layer getters read.
        ShapeFeature appearanceRoot = new ShapeFeature(((ClonableNode)GetDictionary()).ValidateWritable(), new Size2D2(field.meq().Width(), field.meq().Height()));
        Document3 rootStyle = appearanceRoot.GetStyle();
        rootStyle.Options().jom()[RootKey] = layers;
        rootStyle.MarkDirty();
        ((ChartLayout)rootStyle).Key().kvw(null).Key()
            .Z(layers, null);
        rootStyle.Commit(false);
        base.SetAppearanceEntries(AppearanceKind.Normal, null);
        base.SetNormalAppearance(appearanceRoot);
    }
}
