/// <summary>
/// Provides XML namespaces for package parts. The static constructor fills them once from embedded
/// strings, along with a lookup of five of them by prefix and helpers that each build an empty
/// XElement in one namespace. FloatTransform adapts object-typed region calls to abstract
/// float-array methods that subclasses implement.
/// </summary>
internal static class XmlNamespaces2 {
    public static System.Xml.Linq.XNamespace MainNamespace;
    public static System.Xml.Linq.XNamespace RelationshipsNamespace;
    public static System.Xml.Linq.XNamespace ContentTypesNamespace;
    public static System.Xml.Linq.XNamespace DrawingNamespace;
    public static System.Xml.Linq.XNamespace ChartNamespace;
    public static System.Xml.Linq.XNamespace MarkupNamespace;
    public static System.Xml.Linq.XNamespace OfficeNamespace;
    public static System.Xml.Linq.XNamespace VmlNamespace;
    public static System.Xml.Linq.XNamespace WordNamespace;
    public static System.Xml.Linq.XNamespace PackageNamespace;
    public static System.Xml.Linq.XNamespace CoreNamespace;
    public static System.Xml.Linq.XNamespace PropertiesNamespace;
    public static System.Xml.Linq.XNamespace ExtendedNamespace;
    public static System.Xml.Linq.XNamespace CustomNamespace;
    public static System.Xml.Linq.XNamespace DocumentNamespace;
    public static System.Xml.Linq.XNamespace SharedNamespace;
    public static System.Xml.Linq.XNamespace SpreadsheetNamespace;
    public static System.Xml.Linq.XNamespace PresentationNamespace;
    public static System.Xml.Linq.XNamespace ThemeNamespace;
    public static System.Xml.Linq.XNamespace VariantNamespace;
    public static System.Xml.Linq.XNamespace DublinNamespace;
    public static System.Xml.Linq.XNamespace XmlNamespace;
    public static System.Xml.Linq.XNamespace PictureNamespace;
    public static System.Xml.Linq.XNamespace SlideNamespace;
    public static System.Xml.Linq.XNamespace StyleNamespace;
    public static System.Xml.Linq.XNamespace TableNamespace;
    public static System.Xml.Linq.XNamespace CompatNamespace;
    public static System.Xml.Linq.XNamespace EmptyNamespace;
    /// <summary>
    /// Five entries. Dictionary.Add throws on a repeated prefix, which would make the type
    /// initializer fail and every later use of the class throw TypeInitializationException.
    /// </summary>
    public static System.Collections.Generic.Dictionary<string, System.Xml.Linq.XNamespace> NamespacesByPrefix;

    /// <summary>
    /// The implicit string-to-XNamespace conversion goes through XNamespace.Get, so equal strings
    /// give the same instance. TableNamespace is read from the same string id as MarkupNamespace
    /// and so compares equal to it.
    /// </summary>
    static XmlNamespaces2() {
        MainNamespace = EmbeddedStrings.GetString(-1351944676);
        RelationshipsNamespace = EmbeddedStrings.GetString(-1351944613);
        ContentTypesNamespace = EmbeddedStrings.GetString(-1351944554);
        DrawingNamespace = EmbeddedStrings.GetString(-1351944500);
        ChartNamespace = EmbeddedStrings.GetString(-1351921731);
        MarkupNamespace = EmbeddedStrings.GetString(-1351945971);
        OfficeNamespace = EmbeddedStrings.GetString(-1351945920);
        VmlNamespace = EmbeddedStrings.GetString(-1351945803);
        WordNamespace = EmbeddedStrings.GetString(-1351945747);
        PackageNamespace = EmbeddedStrings.GetString(-1351946203);
        CoreNamespace = EmbeddedStrings.GetString(-1351946140);
        PropertiesNamespace = EmbeddedStrings.GetString(-1351946072);
        ExtendedNamespace = EmbeddedStrings.GetString(-1351946003);
        CustomNamespace = EmbeddedStrings.GetString(-1351945409);
        DocumentNamespace = EmbeddedStrings.GetString(-1351945381);
        SharedNamespace = EmbeddedStrings.GetString(-1351945361);
        SpreadsheetNamespace = EmbeddedStrings.GetString(-1351945294);
        PresentationNamespace = EmbeddedStrings.GetString(-1351945223);
        ThemeNamespace = EmbeddedStrings.GetString(-1351945672);
        VariantNamespace = EmbeddedStrings.GetString(-1351914998);
        DublinNamespace = EmbeddedStrings.GetString(-1352029361);
        XmlNamespace = EmbeddedStrings.GetString(-1351910178);
        PictureNamespace = EmbeddedStrings.GetString(-1351945610);
        SlideNamespace = EmbeddedStrings.GetString(-1351945583);
        StyleNamespace = EmbeddedStrings.GetString(-1351945551);
        TableNamespace = EmbeddedStrings.GetString(-1351945971);
        CompatNamespace = EmbeddedStrings.GetString(-1351945535);
        EmptyNamespace = string.Empty;
        // The prefix table holds only five of the namespaces; the rest are reachable only through
        // their fields.
        NamespacesByPrefix = new System.Collections.Generic.Dictionary<string, System.Xml.Linq.XNamespace>();
        NamespacesByPrefix.Add(EmbeddedStrings.GetString(-1351912079), MainNamespace);
        NamespacesByPrefix.Add(EmbeddedStrings.GetString(-1351942853), OfficeNamespace);
        NamespacesByPrefix.Add(EmbeddedStrings.GetString(-1351925852), VmlNamespace);
        NamespacesByPrefix.Add(EmbeddedStrings.GetString(-1351925798), WordNamespace);
        NamespacesByPrefix.Add(EmbeddedStrings.GetString(-1352034654), CoreNamespace);
    }

    /// <summary>
    /// Each helper returns a new element with no content. The local name must be a valid XML name,
    /// or XName.Get throws.
    /// </summary>
    public static System.Xml.Linq.XElement MainElement(string localName) {
        return new System.Xml.Linq.XElement(System.Xml.Linq.XName.Get(localName, MainNamespace.NamespaceName));
    }

    public static System.Xml.Linq.XElement SharedElement(string localName) {
        return new System.Xml.Linq.XElement(System.Xml.Linq.XName.Get(localName, SharedNamespace.NamespaceName));
    }

    public static System.Xml.Linq.XElement SpreadsheetElement(string localName) {
        return new System.Xml.Linq.XElement(System.Xml.Linq.XName.Get(localName, SpreadsheetNamespace.NamespaceName));
    }

    public static System.Xml.Linq.XElement PresentationElement(string localName) {
        return new System.Xml.Linq.XElement(System.Xml.Linq.XName.Get(localName, PresentationNamespace.NamespaceName));
    }

    /// <summary>
    /// General form of the helpers above for any namespace. ns must not be null, since its
    /// NamespaceName is read.
    /// </summary>
    public static System.Xml.Linq.XElement NamespacedElement(string localName, System.Xml.Linq.XNamespace ns) {
        return new System.Xml.Linq.XElement(System.Xml.Linq.XName.Get(localName, ns.NamespaceName));
    }

    /// <summary>
    /// Builds the name with no namespace.
    /// </summary>
    public static System.Xml.Linq.XElement PlainElement(string localName) {
        return new System.Xml.Linq.XElement(System.Xml.Linq.XName.Get(localName));
    }
}

/// <summary>
/// Connects the object-typed region members of ConvolutionBase to typed float arrays. Each call
/// casts the three buffers and forwards every offset, step and count unchanged.
/// </summary>
internal abstract class FloatTransform : ConvolutionBase {
    /// <summary>
    /// Takes two input arrays and one output array, each with its own start offset and step, and
    /// one element count shared by all three.
    /// </summary>
    public abstract void TransformFloats(float[] first, int firstOffset, int firstStep, int count, float[] second, int secondOffset, int secondStep, float[] output, int outputOffset, int outputStep);
    public abstract void InverseTransformFloats(float[] first, int firstOffset, int firstStep, int count, float[] second, int secondOffset, int secondStep, float[] output, int outputOffset, int outputStep);

    protected FloatTransform() {
    }

    /// <summary>
    /// Returns the constant 4 for every subclass that does not override it again.
    /// </summary>
    public override int Limit() {
        return 4;
    }

    /// <summary>
    /// The casts throw InvalidCastException when any buffer is not a float[]. A null buffer passes
    /// the cast and reaches TransformFloats as null.
    /// </summary>
    public override void CopyRegion(object first, int firstOffset, int firstStep, int count, object second, int secondOffset, int secondStep, object output, int outputOffset, int outputStep) {
        TransformFloats((float[]) (first), firstOffset, firstStep, count, (float[]) (second), secondOffset, secondStep, (float[]) (output), outputOffset, outputStep);
    }

    /// <summary>
    /// Same as CopyRegion, but forwards to InverseTransformFloats.
    /// </summary>
    public override void CopyRegionAlternate(object first, int firstOffset, int firstStep, int count, object second, int secondOffset, int secondStep, object output, int outputOffset, int outputStep) {
        InverseTransformFloats((float[]) (first), firstOffset, firstStep, count, (float[]) (second), secondOffset, secondStep, (float[]) (output), outputOffset, outputStep);
    }
}
