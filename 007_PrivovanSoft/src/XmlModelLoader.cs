/*
 * Turns XML into the drawing model and keeps all of its state in static fields. Load fills three
 * shared style lists from a style-list document: line styles, fill styles and background fills.
 * ReadSlide then reads one shape element. It first resolves that element's style references
 * against those lists by index, then reads its explicit shape properties and text body into a
 * RenderState. Colors pass through ReadColor, which reads several base color kinds and then
 * applies lightness and alpha modifiers. Load has to run before ReadSlide for the references to
 * resolve, and ReadSlide stores the package and relationship map that image fills are looked up
 * through.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

/// <summary>
/// Reads style lists, shape properties, text bodies and colors from XML into the drawing model.
/// </summary>
internal sealed class XmlModelLoader
{
    /// <summary>
    /// The constructor does nothing; every member is static, so all state lives in the static
    /// fields and is shared between calls.
    /// </summary>
    public XmlModelLoader()
    {
    }

    //Line style definitions.
    private static List<PaintStyle> numbering12 = new List<PaintStyle>();

    //Background fill definitions.
    private static List<ShapeBuilder> listOverrides12 = new List<ShapeBuilder>();

    //Fill style definitions.
    private static List<ShapeBuilder> styles12 = new List<ShapeBuilder>();

    //Dictionary that matches a color key with its color.
    internal static Dictionary<BlockKind, SkiaSharp.SKColor> PresetColors = new Dictionary<BlockKind, SkiaSharp.SKColor>();

    //Supplemental objects that are used for getting information from other sources.
    private static PackageLoader docX12;
    /// <summary>
    /// ReadSlide sets relations12 and docX12 on every call, and only ReadImage reads them, to turn
    /// an image relationship id into a picture stream.
    /// </summary>
    private static RelationshipMap relations12;

    //Number of units in one point.
    private static double word_units12 = 12700d;

    /// <summary>
    /// Read the fill, line and background style lists.
    /// </summary>
    /// <param name="reader">XML reader with the style lists</param>
    public static void Load(XmlTextReader reader)
    {
        // The three lists are cleared first, so each call replaces the previous styles instead of
        // appending to them. This keeps the one-based indices used by ReadStyleReferences matching
        // positions in the most recent document.
        numbering12.Clear();
        listOverrides12.Clear();
        styles12.Clear();

        //Read a full XmlDocument, create an XElement out of it.
        //It will be much easier to work with it.
        XElement xnumbering = XElement.Parse(reader.ReadOuterXml());

        //Read fill styles
        XElement anums = XmlNameExtensions.FirstNamedElement(xnumbering, XName.Get(EmbeddedStrings.GetString(-1351922944), XmlNamespaces2.CoreNamespace.NamespaceName));

        PaintStyle book;

        // Each list element is optional. When one is missing its list stays empty, and any later
        // style reference into that list fails the range check in ReadStyleReferences and is
        // ignored.
        if (anums != null)
        {
            // Every child is added, even one ReadFill does not recognise, which comes back as the
            // unchanged new ShapeBuilder. A child's position therefore always equals its list
            // index, so a fill reference with index 3 reaches the third child.
            foreach (XElement anum in anums.Elements())
            {
                ShapeBuilder abstractBullet = (ReadFill(anum, new ShapeBuilder()));
                styles12.Add(abstractBullet);
            }
        }

        //Read line styles
        XElement nums = XmlNameExtensions.FirstNamedElement(xnumbering, XName.Get(EmbeddedStrings.GetString(-1351922897), XmlNamespaces2.CoreNamespace.NamespaceName));

        if (nums != null)
        {
            // Unlike the two fill lists, only children with the one line element name are read
            // here. Other children are skipped and take no slot in numbering12, which changes how
            // reference indices count.
            foreach (XElement num in XmlNameExtensions.ElementsNamed(nums, XName.Get(EmbeddedStrings.GetString(-1351920675), XmlNamespaces2.CoreNamespace.NamespaceName)))
            {
                // A new PaintStyle is made for each entry because ReadLine writes into the object
                // it is given.
                book = new PaintStyle();
                ReadLine(num, book);
                numbering12.Add(book);
            }
        }

        //Read background fills
        XElement numpicbullets = XmlNameExtensions.FirstNamedElement(xnumbering, XName.Get(EmbeddedStrings.GetString(-1351922852), XmlNamespaces2.CoreNamespace.NamespaceName));

        if (numpicbullets != null)
        {
            // ReadStyleReferences reaches this list with an offset of 1001, so the first child
            // here is selected by the reference value 1001.
            foreach (XElement pic in numpicbullets.Elements())
            {
                ShapeBuilder pb = (ReadFill(pic, new ShapeBuilder()));
                listOverrides12.Add(pb);
            }
        }
    }

    /// <summary>
    /// Read a shape element and convert it into our own format.
    /// </summary>
    /// <param name="root">shape element</param>
    /// <param name="package">package with the images</param>
    /// <param name="relations">relations object</param>
    /// <returns>Described shape</returns>
    public static RenderState ReadSlide(XElement root, PackageLoader package, RelationshipMap relations)
    {
        // These two assignments come before any child is read because ReadImage, reached through
        // ReadTextBlock and ReadFill, resolves image ids through them. They stay set after this
        // call returns.
        relations12 = relations;
        docX12 = package;
        RenderState dr = new RenderState();

        //Take care of styles
        XElement styles = XmlNameExtensions.FirstNamedElement(root, XName.Get(EmbeddedStrings.GetString(-1352025733), XmlNamespaces2.WordNamespace.NamespaceName));
        // Style references are applied before the loop, wherever their element sits among the
        // children. The paint and frame taken from the shared lists are therefore in place first,
        // and the explicit properties that ReadTextBlock reads then modify them.
        if (styles != null)
        {
            ReadStyleReferences(styles, dr);
        }

        // Only two child names are handled and every other child is skipped. If a name repeats,
        // each occurrence is read again into the same RenderState.
        foreach (XElement element in root.Elements())
        {
            string localName = element.Name.LocalName;
            if (localName == EmbeddedStrings.GetString(-1351920643))
            {
                ReadTextBlock(element, dr);
                continue;
            }

            // For the text body child, ReadChildShapes receives the object returned by
            // GetTransform. ReadStyleReferences already passed its background color to that same
            // object, and ReadChildShapes reads Color() from it as the default paragraph color.
            if (localName != EmbeddedStrings.GetString(-1351983700))
            {
                continue;
            }

            //Take text body
            ReadChildShapes(element, dr.GetTransform());
        }

        // The state returned here holds whatever the style references set, as changed by the
        // explicit properties and text body that followed.
        return dr;
    }

    /// <summary>
    /// Read shape properties: transform, geometry, line and fill.
    /// </summary>
    /// <param name="propertiesElement">properties element</param>
    /// <param name="state">shape object</param>
    /// <returns>Child offset</returns>
    public static PointD ReadTextBlock(XElement propertiesElement, RenderState state)
    {
        string name;
        // The offset stays (0,0) unless a transform child is found. If there are several transform
        // children, the offset of the last one is returned.
        PointD result = new PointD(0.0, 0.0);
        foreach (XElement xelement in propertiesElement.Elements())
        {
            name = xelement.Name.LocalName;
            if (name == EmbeddedStrings.GetString(-1351920764))
            {
                result = ReadTransform(xelement, state);
                continue;
            }
            // A child with this second name skips all the nested checks and reaches the shape-type
            // code after them. Every other name is tested against the remaining keys in turn.
            if (!(name == EmbeddedStrings.GetString(-1351920709)))
            {
                if (name == EmbeddedStrings.GetString(-1351920726))
                {
                    // The FormulaReader is built around the handler's current geometry. Overrides
                    // from the named child are loaded into the handler before ReadDocument reads
                    // the rest of this element.
                    FormulaReader paraSettings = new FormulaReader(state.GetHandler().GetGeometry());
                    XElement xelement2 = XmlNameExtensions.FirstNamedElement(xelement, XName.Get(EmbeddedStrings.GetString(-1351920695), XmlNamespaces2.CoreNamespace.NamespaceName));

                    if (xelement2 != null)
                    {
                        FormulaReader.LoadVariableOverrides(xelement2, state.GetHandler(), true);
                    }

                    paraSettings.ReadDocument(xelement);
                    continue;
                }
                if (name == EmbeddedStrings.GetString(-1351920675))
                {
                    ReadLine(xelement, state.GetPaint());
                    continue;
                }
                // This child resets both the frame and the paint's fill through CreateChild, the
                // same call ReadFill makes for this element name.
                if (name == EmbeddedStrings.GetString(-1351921458))
                {
                    state.GetFrame().CreateChild();
                    state.GetPaint().GetFill().CreateChild();
                    continue;
                }
                // Any child name not matched above is treated as a fill for the frame; for names
                // it does not know, ReadFill returns the frame as it was.
                ReadFill(xelement, state.GetFrame());
                continue;
            }
            // A missing or unreadable shape attribute falls back to Rectangle. The template is
            // applied before the overrides, so values given in the element replace the template's
            // values.
            HandlerFlags xaligment = (AttributeValueConverters.ReadNamedAttribute<HandlerFlags?>(xelement, EmbeddedStrings.GetString(-1351920686)).GetValueOrDefault(HandlerFlags.Rectangle));
            state.GetHandler().SetShape(xaligment);
            TemplateCache.TryApplyTemplateTo(xaligment, state.GetHandler());
            XElement xelement3 = XmlNameExtensions.FirstNamedElement(xelement, XName.Get(EmbeddedStrings.GetString(-1351920695), XmlNamespaces2.CoreNamespace.NamespaceName));
            if (xelement3 == null)
            {
                continue;
            }
            FormulaReader.LoadVariableOverrides(xelement3, state.GetHandler(), true);
        }
        return result;
    }

    /// <summary>
    /// Read text body properties.
    /// </summary>
    /// <param name="element">body properties element.</param>
    /// <param name="options">body properties object</param>
    public static void ReadBodyProperties(XElement element, RenderOptions2 options)
    {
        // Each enum attribute falls back to its type's default value when it is absent.
        options.Style(AttributeValueConverters.ReadNamedAttribute<Choice?>(element, EmbeddedStrings.GetString(-1351921105)).GetValueOrDefault());
        options.Border(AttributeValueConverters.ReadNamedAttribute<Flag?>(element, EmbeddedStrings.GetString(-1351921120)).GetValueOrDefault());
        options.Background(AttributeValueConverters.ReadNamedAttribute<TriState?>(element, EmbeddedStrings.GetString(-1351921073)).GetValueOrDefault());

        string text = AttributeValueConverters.ReadNamedAttribute<string>(element, EmbeddedStrings.GetString(-1351921030));
        // Three values select Vertical and one other value selects Vertical270. Anything else,
        // including a missing attribute, gives Horizontal.
        if (!(text == EmbeddedStrings.GetString(-1351921030)) && !(text == EmbeddedStrings.GetString(-1351921039)) && !(text == EmbeddedStrings.GetString(-1351921054)))
        {
            if (text == EmbeddedStrings.GetString(-1351921010))
            {
                options.Effects(TextDirection.Vertical270);
            }
            else
            {
                options.Effects(TextDirection.Horizontal);
            }
        }
        else
        {
            options.Effects(TextDirection.Vertical);
        }

        string text2 = AttributeValueConverters.ReadNamedAttribute<string>(element, EmbeddedStrings.GetString(-1352008138));
        // A missing or empty attribute is treated like the two listed values and makes Visible
        // true; any other value makes it false.
        if (string.IsNullOrEmpty(text2) || text2 == EmbeddedStrings.GetString(-1352009287) || text2 == EmbeddedStrings.GetString(-1352015251))
        {
            options.Visible(true);
        }
        else
        {
            options.Visible(false);
        }

        // Absent insets default to 45720 for top and bottom and 22860 for right and left, in the
        // attribute's own units, before UnitConverter converts them. Thickness receives them in
        // top, right, bottom, left order.
        double top = UnitConverter.ToPoints((double)(AttributeValueConverters.ReadNamedAttribute<int?>(element, EmbeddedStrings.GetString(-1351921024)).GetValueOrDefault(45720)), PointUnit.toPointsFromEmu);
        double right = UnitConverter.ToPoints((double)(AttributeValueConverters.ReadNamedAttribute<int?>(element, EmbeddedStrings.GetString(-1351920969)).GetValueOrDefault(22860)), PointUnit.toPointsFromEmu);
        double bottom = UnitConverter.ToPoints((double)(AttributeValueConverters.ReadNamedAttribute<int?>(element, EmbeddedStrings.GetString(-1351920982)).GetValueOrDefault(45720)), PointUnit.toPointsFromEmu);
        double left = UnitConverter.ToPoints((double)(AttributeValueConverters.ReadNamedAttribute<int?>(element, EmbeddedStrings.GetString(-1351920991)).GetValueOrDefault(22860)), PointUnit.toPointsFromEmu);

        options.Padding(new Thickness(top, right, bottom, left));

        // Two child names each set Brush. If both appear, the later one in document order wins,
        // and if neither appears Brush is never called.
        foreach (XElement xelement in element.Elements())
        {
            string localName = xelement.Name.LocalName;
            if (localName != EmbeddedStrings.GetString(-1351920940))
            {
                if (localName == EmbeddedStrings.GetString(-1351920956))
                {
                    options.Brush(AutoFitKind.Shape);
                }
            }
            else
            {
                options.Brush(AutoFitKind.Normal);
            }
        }

        // The boolean attribute is negated before Antialias receives it.
        options.Antialias(!(AttributeValueConverters.ReadNamedAttribute<bool>(element, EmbeddedStrings.GetString(-1351920910))));
    }

    /// <summary>
    /// Read text body: body properties and paragraphs.
    /// </summary>
    /// <param name="container">text body element.</param>
    /// <param name="options">text body object</param>
    public static void ReadChildShapes(XElement container, RenderOptions2 options)
    {
        // Paragraphs are appended to Elements in document order. The body properties child may
        // appear anywhere among them and is applied when it is reached.
        foreach (XElement element in container.Elements())
        {
            string localName = element.Name.LocalName;
            if (localName == EmbeddedStrings.GetString(-1351920656))
            {
                ReadBodyProperties(element, options);
                continue;
            }
            if (localName != EmbeddedStrings.GetString(-1352035087))
            {
                continue;
            }
            // Each paragraph gets the text body's current Color() as its default, so the color set
            // on options before this call is the one paragraphs inherit.
            Configuration footerC = new Configuration();
            ReadLineFormat(element, footerC, options.Color());
            options.Elements().Add(footerC);
        }
    }

    /// <summary>
    /// Read a paragraph.
    /// </summary>
    /// <param name="paragraphElement">Paragraph part of xml.</param>
    /// <param name="configuration">Our own paragraph object</param>
    /// <param name="color">Default text color</param>
    public static void ReadLineFormat(XElement paragraphElement, Configuration configuration, SkiaSharp.SKColor color)
    {
        // The default color is stored on the paragraph options before any child is read. Runs get
        // the same color through the color argument rather than from these options.
        configuration.GetOptions().SetColor(color);//default color
        string text;
        foreach (XElement element in paragraphElement.Elements())
        {
            string localName = element.Name.LocalName;
            if (localName == EmbeddedStrings.GetString(-1351921359))
            {
                // Attributes may come in any order, and a name that matches neither key is
                // ignored.
                foreach (XAttribute attr in element.Attributes())
                {
                    text = attr.Name.LocalName;
                    if (!(text == EmbeddedStrings.GetString(-1351983711)))
                    {
                        if (text == EmbeddedStrings.GetString(-1351914225))
                        {
                            int num2;
                            // The indent is converted by dividing by word_units12, so 342900 gives
                            // 27.0. A value that does not parse as an int leaves the indent unset.
                            if (int.TryParse(attr.Value, out num2))
                            {
                                configuration.GetOptions().SetIndent((double)(num2 / word_units12));
                            }
                        }
                        continue;
                    }
                    string text2 = attr.Value;
                    // Three values map to Center, Left and Right; any other value leaves Alignment
                    // as it was.
                    if (!(text2 == EmbeddedStrings.GetString(-1351917227)))
                    {
                        if (text2 == EmbeddedStrings.GetString(-1351910491))
                        {
                            configuration.GetOptions().Alignment = (HorizontalAlignment.Left);
                            continue;
                        }
                        if (text2 == EmbeddedStrings.GetString(-1351896803))
                        {
                            configuration.GetOptions().Alignment = (HorizontalAlignment.Right);
                            continue;
                        }
                        continue;
                    }
                    configuration.GetOptions().Alignment = (HorizontalAlignment.Center);
                }

                // Two child kinds set the bullet text from different attributes, and one sets the
                // bullet font. When several are present, the last one read wins.
                foreach (XElement element2 in element.Elements())
                {
                    text = element2.Name.LocalName;
                    if (!(text == EmbeddedStrings.GetString(-1351983660)))
                    {
                        if (text == EmbeddedStrings.GetString(-1351983671))
                        {
                            foreach (XAttribute attribute in element2.Attributes())
                            {
                                if (attribute.Name.LocalName == EmbeddedStrings.GetString(-1352025658))
                                {
                                    configuration.GetOptions().SetBulletText(attribute.Value);
                                }
                            }
                            continue;
                        }
                        if (text == EmbeddedStrings.GetString(-1351983623))
                        {
                            foreach (XAttribute attribute2 in element2.Attributes())
                            {
                                if (attribute2.Name.LocalName == EmbeddedStrings.GetString(-1351922298))
                                {
                                    configuration.GetOptions().SetBulletText(attribute2.Value);
                                }
                            }
                        }
                        continue;
                    }
                    foreach (XAttribute attribute3 in element2.Attributes())
                    {
                        if (attribute3.Name.LocalName == EmbeddedStrings.GetString(-1351923541))
                        {
                            configuration.GetOptions().SetBulletFont(attribute3.Value);
                        }
                    }
                }
                continue;
            }
            // Children other than the properties element and runs are skipped.
            if (localName != EmbeddedStrings.GetString(-1351896803))
            {
                continue;
            }
            // Each run is read with the paragraph's default color and appended in document order.
            configuration.GetSettings().Add(ReadTextRun(element, color));
        }
    }

    /// <summary>
    /// Parse a text run.
    /// </summary>
    /// <param name="runElement">Run XElement</param>
    /// <param name="color">Default text color</param>
    /// <returns>Run text with its properties</returns>
    public static NamedContainer ReadTextRun(XElement runElement, SkiaSharp.SKColor color)
    {
        string text = string.Empty;
        RenderOptions properties = new RenderOptions();

        // Defaults are set first so that a missing or unparsable attribute keeps them: all flags
        // off, the given color, the label from the string table, 10 for Opacity and no underline.
        properties.Italic(false);
        properties.Alignment(false);
        properties.Visible(false);
        properties.Absolute(false);
        properties.Relative(false);
        properties.Alignment(color);
        properties.Label(EmbeddedStrings.GetString(-1352018205));
        properties.Opacity(10d);
        properties.Alignment(UnderlineStyle.None);

        foreach (XElement element in runElement.Elements())
        {
            string localName = element.Name.LocalName;
            if (localName == EmbeddedStrings.GetString(-1351921369))
            {
                foreach (XAttribute attr in element.Attributes())
                {
                    string localName2 = attr.Name.LocalName;
                    if (localName2 == EmbeddedStrings.GetString(-1351913589))
                    {
                        int num;
                        if (!(int.TryParse(attr.Value, out num)))
                        {
                            continue;
                        }
                        // The attribute is divided by 100, so 1800 gives 18. A value that is not
                        // an int keeps the default of 10.
                        properties.Opacity((double)(num / 100d));
                        continue;
                    }
                    if (localName2 == EmbeddedStrings.GetString(-1352034401))
                    {
                        int num2;
                        if (!(int.TryParse(attr.Value, out num2)))
                        {
                            continue;
                        }
                        // Only the integer 1 turns this flag on and any other integer turns it
                        // off. A value that fails int.TryParse is skipped and keeps the default
                        // false; the same rule holds for the next flag.
                        properties.Alignment(num2 == 1);
                        continue;
                    }
                    if (localName2 == EmbeddedStrings.GetString(-1352019585))
                    {
                        int num3;
                        if (!(int.TryParse(attr.Value, out num3)))
                        {
                            continue;
                        }
                        properties.Italic(num3 == 1);
                        continue;
                    }
                    if (localName2 == EmbeddedStrings.GetString(-1352034419))
                    {
                        string valAttr = attr.Value;
                        // Only the two listed values set Visible; any other value leaves the
                        // default false.
                        if (!(valAttr == EmbeddedStrings.GetString(-1351983638)) && !(valAttr == EmbeddedStrings.GetString(-1351984102)))
                        {
                            continue;
                        }
                        properties.Visible(true);
                        continue;
                    }
                    if (localName2 == EmbeddedStrings.GetString(-1352014271))
                    {
                        int num4;
                        if (!(int.TryParse(attr.Value, out num4)))
                        {
                            continue;
                        }
                        // Positive values set Absolute, negative ones set Relative, and zero sets
                        // neither. For example, 30000 sets Absolute and -25000 sets Relative.
                        if (num4 > 0)
                        {
                            properties.Absolute(true);
                            continue;
                        }
                        if (num4 < 0)
                        {
                            properties.Relative(true);
                        }
                        continue;
                    }
                    if (localName2 != EmbeddedStrings.GetString(-1352034394))
                    {
                        continue;
                    }
                    string underline = attr.Value;
                    // The value tested first maps to Single and one other value to Double; every
                    // other value, including the one meaning no underline, gives None.
                    if (!(underline == EmbeddedStrings.GetString(-1351984118)))
                    {
                        if (underline == EmbeddedStrings.GetString(-1351984128))
                        {
                            properties.Alignment(UnderlineStyle.Double);
                            continue;
                        }
                        properties.Alignment(UnderlineStyle.None);
                        continue;
                    }
                    properties.Alignment(UnderlineStyle.Single);
                }

                // Among the property children, one name supplies Label, another supplies Hint, and
                // every other child is tried as a fill.
                foreach (XElement xelement in element.Elements())
                {
                    string localName3 = xelement.Name.LocalName;
                    if (localName3 == EmbeddedStrings.GetString(-1351923494))
                    {
                        foreach (XAttribute attribute in xelement.Attributes())
                        {
                            if (attribute.Name.LocalName == EmbeddedStrings.GetString(-1351923541))
                            {
                                properties.Label(attribute.Value);
                            }
                        }
                        continue;
                    }
                    if (localName3 != EmbeddedStrings.GetString(-1352010664))
                    {
                        // Only a fill that comes back as a ColorStyle and is not top level
                        // supplies the run color; any other result leaves the color as set before.
                        ShapeBuilder font = (ReadFill(xelement, new ShapeBuilder()));
                        if (font is ColorStyle && !font.IsTopLevel())
                        {
                            ColorStyle f = font as ColorStyle;
                            properties.Alignment(f.CreateChild());
                        }

                        continue;
                    }
                    foreach (XAttribute attribute2 in xelement.Attributes())
                    {
                        if (attribute2.Name.LocalName == EmbeddedStrings.GetString(-1351923541))
                        {
                            properties.Hint(attribute2.Value);
                        }
                    }
                }
                continue;
            }
            // The text child's Value replaces text, so if several appear the last one is returned.
            // With none, the run text is empty.
            if (localName != EmbeddedStrings.GetString(-1352133684))
            {
                continue;
            }
            text = element.Value;
        }
        return new(text, properties);
    }

    /// <summary>
    /// Apply the line, fill and font style references.
    /// </summary>
    /// <param name="styleElement">Style element</param>
    /// <param name="state">Shape object</param>
    public static void ReadStyleReferences(XElement styleElement, RenderState state)
    {
        int pos;
        ShapeBuilder styleAng;
        foreach (XElement styleAtt in styleElement.Elements())
        {
            // styleAng is reset for each child so that the color step below applies only to a
            // style this same child has just set.
            styleAng = null;
            string localName = styleAtt.Name.LocalName;
            if (localName == EmbeddedStrings.GetString(-1351920924))
            {
                pos = (AttributeValueConverters.ReadNamedAttribute<int>(styleAtt, EmbeddedStrings.GetString(-1351918326)));
                // Line style indices are one-based; zero or an index outside the list leaves the
                // current paint and page index untouched.
                if (pos > 0 && pos <= numbering12.Count)
                {
                    state.SetPaint((numbering12[pos - 1].Clone()));
                    // The fill of the newly set paint becomes the target for the reference's own
                    // color below.
                    styleAng = state.GetPaint().GetFill();
                    // SetPageIndex receives the one-based index, not the list position.
                    state.SetPageIndex(pos);
                }
            }
            else if (localName == EmbeddedStrings.GetString(-1351918312))
            {
                pos = (AttributeValueConverters.ReadNamedAttribute<int>(styleAtt, EmbeddedStrings.GetString(-1351918326)));
                // Values above 1000 select the background list: 1001 maps to position 0 and 1003
                // to position 2, and a result outside the list is ignored. Values from 1 to 1000
                // select the fill list instead.
                if (pos > 1000)
                {
                    pos -= 1001;
                    if (pos >= 0 && pos < listOverrides12.Count)
                    {
                        // Create builds the frame from the shared list entry using the current
                        // state.
                        state.SetFrame(listOverrides12[pos].Create(state));
                        styleAng = state.GetFrame();
                        // SetLevel receives the zero-based background position here but the
                        // one-based index in the fill branch below.
                        state.SetLevel(pos);
                    }
                }
                else if (pos > 0 && pos <= styles12.Count)
                {
                    // The fill list is one-based here, like the line list above, which is why
                    // this uses pos - 1.
                    state.SetFrame(styles12[pos - 1].Create(state));
                    styleAng = state.GetFrame();
                    state.SetLevel(pos);
                }
            }
            else if (localName == EmbeddedStrings.GetString(-1351984074))
            {
                // This reference only sets a color on the transform object. styleAng stays null,
                // so the color step below does not run for it.
                SkiaSharp.SKColor pageBg = ReadColor((styleAtt.Elements().FirstOrDefault()), XmlNamespaces2.EmptyNamespace, false);
                state.GetTransform().Color(pageBg);
            }

            // The color inside the reference element, its first child, is applied through
            // WithColor only when the new fill is a ColorStyle. A reference with no child makes
            // ReadColor return SKColor.Empty.
            if (styleAng != null)
            {
                SkiaSharp.SKColor color = ReadColor((styleAtt.Elements().FirstOrDefault()), XmlNamespaces2.EmptyNamespace, false);
                if (styleAng is ColorStyle)
                {
                    ColorStyle el;
                    el = styleAng as ColorStyle;
                    el.WithColor(color);
                }
            }
        }
    }

    /// <summary>
    /// Read a fill element into a fill object.
    /// </summary>
    /// <param name="fillElement">Fill element</param>
    /// <param name="fill">Fill object</param>
    /// <returns>Resulting fill</returns>
    private static ShapeBuilder ReadFill(XElement fillElement, ShapeBuilder fill)
    {
        // A fill ends in one of three ways: a color is applied, CreateChild is called for an empty
        // color, a failed image or one of four listed names, or the fill is returned unchanged for
        // any other name.
        string localName = fillElement.Name.LocalName;
        if (localName == EmbeddedStrings.GetString(-1351921489))
        {
            // A color element with no child falls back to CreateChild instead of passing null on
            // to ReadColor.
            XElement xelement = (fillElement.Elements().FirstOrDefault());
            if (xelement == null)
            {
                return fill.CreateChild();
            }
            return fill.WithColor((ReadColor(xelement, XmlNamespaces2.EmptyNamespace, false)));
        }
        else
        {
            if (localName == EmbeddedStrings.GetString(-1351921441))
            {
                // ReadImage returns null both when no picture could be loaded and when the
                // picture's format is Unknown, and both cases end in CreateChild.
                ImageSource border = ReadImage(fillElement);
                if (border == null)
                {
                    return fill.CreateChild();
                }
                return fill.WithSource(border);
            }
            else if (localName == EmbeddedStrings.GetString(-1351921458) || localName == EmbeddedStrings.GetString(-1351921469) || localName == EmbeddedStrings.GetString(-1351921422) || localName == EmbeddedStrings.GetString(-1351921435))
            {
                return fill.CreateChild();
            }
        }
        // Unrecognised names return the passed fill untouched, which lets callers send any child
        // through this method.
        return fill;
    }

    /// <summary>
    /// Read an image fill.
    /// </summary>
    /// <returns>Image or null</returns>
    private static ImageSource ReadImage(XElement fillElement)
    {
        ImageSource poAnkBd;
        string localName;
        ImageFillMode borderPosition;
        poAnkBd = null;
        // Stretch is the default. If both mode children appear, the later one wins.
        borderPosition = ImageFillMode.Stretch;
        foreach (XElement xelement in fillElement.Elements())
        {
            localName = xelement.Name.LocalName;
            if (localName == EmbeddedStrings.GetString(-1351921555))
            {
                string relationID;
                // Two attribute names in the same namespace are tried in turn; if neither is
                // present, the child is skipped.
                relationID = (AttributeValueConverters.ReadLocalNamedAttribute<string>(xelement, XmlNamespaces2.ContentTypesNamespace, EmbeddedStrings.GetString(-1352015595)));
                if (string.IsNullOrEmpty(relationID))
                {
                    relationID = (AttributeValueConverters.ReadLocalNamedAttribute<string>(xelement, XmlNamespaces2.ContentTypesNamespace, EmbeddedStrings.GetString(-1352020127)));
                    if (string.IsNullOrEmpty(relationID))
                    {
                        continue;
                    }
                }
                string imgPath1;
                // The path is the string-table prefix plus only the file name of the relationship
                // target, so any folder in the target is dropped.
                imgPath1 = (EmbeddedStrings.GetString(-1351984088) + Path.GetFileName(relations12[relationID].Target));
                MemoryStream pictureStream1;
                pictureStream1 = (docX12.GetImageStream(imgPath1));
                // A missing stream skips this child. A later child with the same name can still
                // supply an image, and the last one loaded is kept.
                if (pictureStream1 == null)
                {
                    continue;
                }
                poAnkBd = ImageSource.FromStream(pictureStream1);
                continue;
            }
            else if (localName == EmbeddedStrings.GetString(-1352093950))
            {
                borderPosition = ImageFillMode.Tile;
                continue;
            }
            else if (localName == EmbeddedStrings.GetString(-1352009214))
            {
                borderPosition = ImageFillMode.Stretch;
                continue;
            }
        }
        if (poAnkBd != null)
        {
            // An Unknown format yields null, so the caller treats it like a missing image. The
            // fill mode is set only on an image that is returned.
            if (poAnkBd.GetFormat() == ImageFormat3.Unknown)
            {
                return null;
            }
            poAnkBd.SetFillMode(borderPosition);
        }
        return poAnkBd;
    }

    /// <summary>
    /// Parse line properties.
    /// </summary>
    /// <param name="lineElement">Line XElement</param>
    /// <param name="line">Line properties object</param>
    private static void ReadLine(XElement lineElement, PaintStyle line)
    {
        string localName;
        // Width and cap change only when their attributes are present, so a PaintStyle that
        // already holds values keeps them otherwise.
        int? nullable = (AttributeValueConverters.ReadNamedAttribute<int?>(lineElement, EmbeddedStrings.GetString(-1351912079)));
        if (nullable.HasValue)
        {
            line.SetWidth(UnitConverter.ToPoints((double)nullable.Value, PointUnit.toPointsFromEmu));
        }
        Variant? nullable2 = (AttributeValueConverters.ReadNamedAttribute<Variant?>(lineElement, EmbeddedStrings.GetString(-1351920873)));
        if (nullable2.HasValue)
        {
            line.SetCap(nullable2.GetValueOrDefault());
        }

        foreach (XElement xelement in lineElement.Elements())
        {
            localName = xelement.Name.LocalName;
            string name = localName;
            if (name != null)
            {
                // Names are sorted by length and first letter before the full comparison. A match
                // ends with continue, while a miss breaks out of the switch and falls through to
                // ReadFill below.
                switch (name.Length)
                {
                    case 8:
                        switch (name[0])
                        {
                            case 'c':
                                if (localName == EmbeddedStrings.GetString(-1351920836))
                                {
                                    line.SetDash(Size3.Solid);
                                    continue;
                                }
                                break;
                            case 'p':
                                if (localName == EmbeddedStrings.GetString(-1351920883))
                                {
                                    // A missing or unreadable dash value falls back to Solid.
                                    line.SetDash((AttributeValueConverters.ReadDefaultAttribute<Size3?>(xelement)).GetValueOrDefault(Size3.Solid));
                                    continue;
                                }
                                break;
                        }
                        break;
                    case 5:
                        switch (name[0])
                        {
                            case 'b':
                                if (localName == EmbeddedStrings.GetString(-1352009412))
                                {
                                    line.SetJoin(LineJoin.Bevel);
                                    continue;
                                }
                                break;
                            case 'm':
                                if (localName == EmbeddedStrings.GetString(-1352009464))
                                {
                                    line.SetJoin(LineJoin.Miter);
                                    continue;
                                }
                                break;
                            case 'r':
                                if (localName == EmbeddedStrings.GetString(-1352008756))
                                {
                                    line.SetJoin(LineJoin.Round);
                                    continue;
                                }
                                break;
                        }
                        break;
                    case 7:
                        switch (name[0])
                        {
                            case 'h':
                                if (localName == EmbeddedStrings.GetString(-1351920849))
                                {
                                    // The head and tail ends read the same three attribute names.
                                    // An absent width or length defaults to Medium and an absent
                                    // type to the enum's default.
                                    line.SetHeadType(AttributeValueConverters.ReadNamedAttribute<Mode?>(xelement, EmbeddedStrings.GetString(-1352025658)).GetValueOrDefault());
                                    line.SetHeadWidth(AttributeValueConverters.ReadNamedAttribute<Level?>(xelement, EmbeddedStrings.GetString(-1351912079)).GetValueOrDefault(Level.Medium));
                                    line.SetHeadLength(AttributeValueConverters.ReadNamedAttribute<Level?>(xelement, EmbeddedStrings.GetString(-1351920813)).GetValueOrDefault(Level.Medium));
                                    continue;
                                }
                                break;
                            case 't':
                                if (localName == EmbeddedStrings.GetString(-1351920863))
                                {
                                    line.SetTailType(AttributeValueConverters.ReadNamedAttribute<Mode?>(xelement, EmbeddedStrings.GetString(-1352025658)).GetValueOrDefault());
                                    line.SetTailWidth(AttributeValueConverters.ReadNamedAttribute<Level?>(xelement, EmbeddedStrings.GetString(-1351912079)).GetValueOrDefault(Level.Medium));
                                    line.SetTailLength(AttributeValueConverters.ReadNamedAttribute<Level?>(xelement, EmbeddedStrings.GetString(-1351920813)).GetValueOrDefault(Level.Medium));
                                    continue;
                                }
                                break;
                        }
                        break;
                }
            }

            // Every child not matched above is read as the line's fill, including one whose name
            // only shared a length and first letter with a handled name.
            ReadFill(xelement, line.GetFill());
        }
    }

    /// <summary>
    /// Takes an rgb, hsl, system or scheme color and its modifiers and keeps it into SKColor.
    /// </summary>
    /// <param name="colorElement">Color XElement</param>
    /// <param name="ns">Attribute namespace</param>
    /// <param name="invertAlpha">Use the inverted alpha value</param>
    /// <returns>Color</returns>
    private static SkiaSharp.SKColor ReadColor(XElement colorElement, XNamespace ns, bool invertAlpha)
    {
        // A null element, such as a style reference with no color child, gives SKColor.Empty and
        // skips the modifiers.
        if (colorElement == null)
        {
            return SkiaSharp.SKColor.Empty;
        }
        SkiaSharp.SKColor black;
        string localName;

        black = SkiaSharp.SKColor.Empty;

        localName = colorElement.Name.LocalName;
        if (!(localName == EmbeddedStrings.GetString(-1351917681)))
        {
            if (localName == EmbeddedStrings.GetString(-1351917634))
            {
                black = (AttributeValueConverters.ReadNamespacedAttribute<SkiaSharp.SKColor?>(colorElement, ns)).GetValueOrDefault(SkiaSharp.SKColor.Empty);
            }
            else if (localName == EmbeddedStrings.GetString(-1351917648))
            {
                double hue;
                // Hue is divided by 360, and saturation and lightness by 100, so the values 180,
                // 50 and 50 pass 0.5, 0.5 and 0.5 to FromHsl.
                hue = (AttributeValueConverters.ReadLocalNamedAttribute<double>(colorElement, ns, EmbeddedStrings.GetString(-1352011817)) / 360.0);

                double saturation;
                Identifier? percent = (AttributeValueConverters.ReadLocalNamedAttribute<Identifier?>(colorElement, ns, EmbeddedStrings.GetString(-1351917570)));
                saturation = ((double)percent.GetValueOrDefault() / 100d);

                double lightness;
                percent = (AttributeValueConverters.ReadLocalNamedAttribute<Identifier?>(colorElement, ns, EmbeddedStrings.GetString(-1351917580)));
                lightness = ((double)percent.GetValueOrDefault() / 100d);

                black = (HslConverter.FromHsl(hue, saturation, lightness));
            }
            else if (localName == EmbeddedStrings.GetString(-1351917659))
            {
                // A missing value attribute falls back to SKColor.Empty, which also skips the
                // modifiers.
                black = (AttributeValueConverters.ReadLocalNamedAttribute<SkiaSharp.SKColor?>(colorElement, ns, EmbeddedStrings.GetString(-1351917590))).GetValueOrDefault(SkiaSharp.SKColor.Empty);
            }
            else
            {
                // Any element name not listed gives Empty at once, without applying modifiers.
                if (!(localName == EmbeddedStrings.GetString(-1351917610)))
                {
                    return SkiaSharp.SKColor.Empty;
                }
                BlockKind wrg = (AttributeValueConverters.ReadNamespacedAttribute<BlockKind?>(colorElement, ns)).GetValueOrDefault();
                // When the key is not in PresetColors, TryGetValue sets black to default(SKColor).
                PresetColors.TryGetValue(wrg, out black);
            }
        }
        else
        {
            // Each channel is read as a percentage and scaled to 0 to 255 with truncation: 50
            // gives 255 * 50 / 100 = 127.5, stored as 127. A missing attribute gives 0.
            int num = 255;
            Identifier? percent = (AttributeValueConverters.ReadLocalNamedAttribute<Identifier?>(colorElement, ns, EmbeddedStrings.GetString(-1351896803)));
            byte r;
            r = (byte)(num * (int)percent.GetValueOrDefault() / 100d);

            int num2 = 255;
            percent = (AttributeValueConverters.ReadLocalNamedAttribute<Identifier?>(colorElement, ns, EmbeddedStrings.GetString(-1351917626)));
            byte g;
            g = (byte)(num2 * (int)percent.GetValueOrDefault() / 100d);

            int num3 = 255;
            percent = (AttributeValueConverters.ReadLocalNamedAttribute<Identifier?>(colorElement, ns, EmbeddedStrings.GetString(-1352034401)));
            byte b;
            b = (byte)(num3 * (int)percent.GetValueOrDefault() / 100d);

            black = (new(r, g, b));
        }

        // Modifiers are applied in document order, each to the result of the one before, and only
        // when a base color was found.
        if (black != SkiaSharp.SKColor.Empty)
        {

            foreach (XElement xelement in colorElement.Elements())
            {
                localName = xelement.Name.LocalName;
                if (!(localName == EmbeddedStrings.GetString(-1351918052)))
                {
                    if (localName == EmbeddedStrings.GetString(-1351918061))
                    {
                        Identifier? percent = (AttributeValueConverters.ReadNamespacedAttribute<Identifier?>(xelement, ns));
                        double alpha = (double)percent.GetValueOrDefault() / 100d;
                        // With invertAlpha set, an attribute of 25 becomes 0.25 and then 0.75,
                        // which gives byte 191 (255 * 0.75 = 191.25, truncated).
                        if (invertAlpha)
                        {
                            alpha = 1 - alpha;
                        }
                        black = (new(black.Red, black.Green, black.Blue, (byte)(255.0 * alpha)));
                    }
                    else if (localName == EmbeddedStrings.GetString(-1351918073) || localName == EmbeddedStrings.GetString(-1351918021))
                    {
                        Identifier? percent = (AttributeValueConverters.ReadNamespacedAttribute<Identifier?>(xelement, ns));
                        // These two names scale lightness by the percentage, so lightness 0.5 with
                        // 75 becomes 0.375.
                        double num7 = (double)percent.GetValueOrDefault() / 100d;
                        double hue;
                        double saturation, lightness, num9;

                        HslConverter.ToHsl(black, out hue, out saturation, out lightness);
                        num9 = lightness;
                        num9 *= num7;
                        black = (HslConverter.FromHsl(hue, saturation, num9));
                    }
                    else if (localName == EmbeddedStrings.GetString(-1351918036))
                    {
                        Identifier? percent = (AttributeValueConverters.ReadNamespacedAttribute<Identifier?>(xelement, ns));
                        double num8 = (double)percent.GetValueOrDefault() / 100d;
                        double hue;
                        double saturation, lightness, num10;

                        HslConverter.ToHsl(black, out hue, out saturation, out lightness);

                        num10 = lightness;
                        // This name adds the percentage to lightness and caps the result at 1.0:
                        // lightness 0.8 plus 30 gives 1.1, which is clamped to 1.0.
                        num10 += num8;
                        if (num10 > 1.0)
                        {
                            num10 = 1.0;
                        }
                        black = (HslConverter.FromHsl(hue, saturation, num10));
                    }
                }
                else
                {
                    Identifier? percent = (AttributeValueConverters.ReadNamespacedAttribute<Identifier?>(xelement, ns));
                    double num4 = (double)percent.GetValueOrDefault() / 100d;
                    double hue;
                    double saturation, lightness, num6;

                    HslConverter.ToHsl(black, out hue, out saturation, out lightness);

                    num6 = lightness;

                    // Lightness is blended toward 1.0: 0.2 with 60 gives 0.2 * 0.6 + 0.4 = 0.52,
                    // and 100 leaves lightness unchanged.
                    num6 = num6 * num4 + (1.0 - num4);
                    black = HslConverter.FromHsl(hue, saturation, num6);
                }
            }
        }
        return black;
    }

    /// <summary>
    /// Read a transform: rotation, flips, offset and extents.
    /// </summary>
    /// <param name="transformElement">Transform element</param>
    /// <param name="state">Shape object</param>
    /// <returns>Child offset</returns>
    private static PointD ReadTransform(XElement transformElement, RenderState state)
    {
        string localName;

        // Rotation is divided by 60000, so 5400000 becomes 90.0.
        state.SetRotation(AttributeValueConverters.ReadNamedAttribute<int>(transformElement, EmbeddedStrings.GetString(-1351920823)) / 60000.0);
        // The two flip attributes combine as bit values 1 and 2, so both true gives 3 before the
        // cast to TextStyle3.
        int num = (AttributeValueConverters.ReadNamedAttribute<bool>(transformElement, EmbeddedStrings.GetString(-1351920769)) ? 1 : 0) + (AttributeValueConverters.ReadNamedAttribute<bool>(transformElement, EmbeddedStrings.GetString(-1351920781)) ? 2 : 0);
        state.SetTextStyle((TextStyle3)num);
        PointD mg = new PointD(0d, 0d);


        foreach (XElement xelement in transformElement.Elements())
        {
            localName = xelement.Name.LocalName;
            // Two children call SetClipArea through different overloads, one taking a PointD and
            // the other a DoublePoint, each built from the child's two integer attributes after
            // conversion.
            if (localName == EmbeddedStrings.GetString(-1352009839))
            {
                double x;
                double y;

                x = UnitConverter.ToPoints(AttributeValueConverters.ReadNamedAttribute<int>(xelement, EmbeddedStrings.GetString(-1352088955)), PointUnit.toPointsFromEmu);
                y = UnitConverter.ToPoints(AttributeValueConverters.ReadNamedAttribute<int>(xelement, EmbeddedStrings.GetString(-1351912703)), PointUnit.toPointsFromEmu);

                state.SetClipArea(new System.Nullable<PointD>(new PointD(x, y)));
                continue;
            }
            if (localName == EmbeddedStrings.GetString(-1351921529))
            {
                double num3;
                double y;

                num3 = UnitConverter.ToPoints(AttributeValueConverters.ReadNamedAttribute<int>(xelement, EmbeddedStrings.GetString(-1351920753)), PointUnit.toPointsFromEmu);
                y = UnitConverter.ToPoints(AttributeValueConverters.ReadNamedAttribute<int>(xelement, EmbeddedStrings.GetString(-1352010289)), PointUnit.toPointsFromEmu);

                state.SetClipArea(new System.Nullable<DoublePoint>(new DoublePoint(num3, y)));
                continue;
            }
            if (localName == EmbeddedStrings.GetString(-1351920793))
            {
                double x;
                double y;

                x = UnitConverter.ToPoints(AttributeValueConverters.ReadNamedAttribute<int>(xelement, EmbeddedStrings.GetString(-1352088955)), PointUnit.toPointsFromEmu);
                y = UnitConverter.ToPoints(AttributeValueConverters.ReadNamedAttribute<int>(xelement, EmbeddedStrings.GetString(-1351912703)), PointUnit.toPointsFromEmu);

                // Only this child sets the returned offset; without it the caller receives (0,0).
                mg = (new(x, y));
                continue;
            }
            if (!(localName == EmbeddedStrings.GetString(-1351920741)))
            {
                continue;
            }
            double num5;
            double height;

            num5 = (UnitConverter.ToPoints(AttributeValueConverters.ReadNamedAttribute<int>(xelement, EmbeddedStrings.GetString(-1351920753)), PointUnit.toPointsFromEmu));
            height = (UnitConverter.ToPoints(AttributeValueConverters.ReadNamedAttribute<int>(xelement, EmbeddedStrings.GetString(-1352010289)), PointUnit.toPointsFromEmu));

            // This last child sets the origin from the same two attribute names that the
            // DoublePoint clip-area child reads.
            state.SetOrigin(new DoublePoint(num5, height));
        }
        // The result is the offset read from the child above, which ReadTextBlock passes back to
        // its own caller.
        return mg;
    }
}
