/*
 * Turns option objects into LINQ to XML elements inside PackageWriter, and uses
 * System.IO.Packaging to add parts and relationships to the package. BuildSheetElement and
 * BuildWorkbookElement each build and return a complete element. The Write* helpers append
 * children to a parent they are given, so the order of calls sets the order of children in the
 * output. The drawing helpers nest: WriteRuleCondition calls WriteCustomProperties,
 * WriteCellGroups (which calls WriteSize), WriteColor, WriteEmbeddedPart and WriteStyle. Lengths
 * are converted from points to twips or EMU and truncated by int casts, angles are multiplied by
 * 60000, and parts and relationships go through the fields package, currentPart and documentPart.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Xml.Linq;

internal sealed partial class PackageWriter : IStreamSerializer
{
    /// <summary>
    /// Builds one element from the bag's parent, its GetContext() options and its GetContext2()
    /// borders. Each optional value is checked for null and skipped when absent, so the returned
    /// element only holds children for values that are set. isTableStyle switches between two
    /// groups of values: Depth and Width are only written when it is true, and the visibility
    /// toggle and the frame are only written when it is false. Children are appended in the order
    /// of the checks below, so moving a block changes the child order in the output.
    /// </summary>
    private XElement BuildSheetElement(PropertyBag2 bag, bool isTableStyle)
    {
        XElement sheet = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351921251));
        // A bag without a parent gets no child for it. Otherwise the child's value is the parent's
        // klb() result.
        if (bag.GetParent() != null)
        {
            XmlAttributeConverter.AppendChildValue(sheet, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351919268), bag.GetParent().klb());
        }
        var options = bag.GetContext();
        if (options.Alignment != null)
        {
            XmlAttributeConverter.AppendChildValue(sheet, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351917935), options.Alignment.Value);
        }
        if (options.Style != null)
        {
            // A style for which mao() is true writes nothing. Otherwise a child element is created
            // with a fixed value from the string table, and the Color is then written as an
            // attribute on that child.
            if (!options.Style.Value.mao())
            {
                XmlAttributeConverter.WriteAttribute<Color?>(XmlAttributeConverter.AppendChildValue(sheet, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351917946), EmbeddedStrings.GetString(-1352017177)), XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352012591), options.Style.Value);
            }
        }
        if (!isTableStyle)
        {
            if (options.IsVisible != null)
            {
                // Only a false IsVisible produces output, as a child attribute set to
                // RyToggle.Off. A true or null value adds nothing.
                if (!options.IsVisible.Value)
                {
                    XmlAttributeConverter.AppendChildAttribute(sheet, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351917892), EmbeddedStrings.GetString(-1352025658), RyToggle.Off);
                }
            }
        }
        if (isTableStyle)
        {
            if (options.Depth != null)
            {
                XmlAttributeConverter.AppendChildValue(sheet, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351917878), options.Depth.Value);
            }
        }
        if (isTableStyle)
        {
            if (options.Width != null)
            {
                XmlAttributeConverter.AppendChildValue(sheet, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351917840), options.Width.Value);
            }
        }
        if (options.Unit != null)
        {
            var offsets = options.Unit.Value;
            // An offsets value equal to Margins.U is skipped, so only values that differ from it
            // get a child element, and WriteOffsets fills that child before it is attached.
            if (!offsets.Equals(Margins.U))
            {
                var offsetsElement = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351917859));
                WriteOffsets(offsetsElement, options.Unit.Value);
                sheet.Add(offsetsElement);
            }
        }
        if (options.Opacity != null)
        {
            // Opacity and Scale are plain numbers here and are wrapped in an Alignment tagged
            // LengthUnit.Point before being written.
            XmlAttributeConverter.AppendChildElement(sheet, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351919338), new Alignment(options.Opacity.Value, LengthUnit.Point));
        }
        if (options.Scale != null)
        {
            XmlAttributeConverter.AppendChildElement(sheet, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351919357), new Alignment(options.Scale.Value, LengthUnit.Point));
        }
        if (options.Direction != null)
        {
            XmlAttributeConverter.AppendChildElement(sheet, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351919319), options.Direction.Value);
        }
        if (options.Layer != null)
        {
            XmlAttributeConverter.AppendChildElement(sheet, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351919281), options.Layer.Value);
        }
        if (!isTableStyle)
        {
            // The frame is only written when the bag, viewed as a BoundNode, has a SequenceNode
            // context whose Layout() HasOptionalValue. If any of these checks fails, no frame
            // child is added.
            if ((((BoundNode)bag).GetContext() as SequenceNode) != null)
            {
                if ((((BoundNode)bag).GetContext() as SequenceNode).Layout().HasOptionalValue())
                {
                    var frame = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351919308));
                    var layout = (((BoundNode)bag).GetContext() as SequenceNode).Layout();
                    // The four bounds values Z(), C(), u() and y() are converted to twips and
                    // truncated by the int cast. A converted value of 144.9 is therefore written
                    // as 144.
                    XmlAttributeConverter.WriteAttribute(frame, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351919295), (int)UnitConverter2.FromPoints(layout.GetBounds().Z(), UnitKind.Twip));
                    XmlAttributeConverter.WriteAttribute(frame, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351919252), (int)UnitConverter2.FromPoints(layout.GetBounds().C(), UnitKind.Twip));
                    XmlAttributeConverter.WriteAttribute(frame, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351919206), (int)UnitConverter2.FromPoints(layout.GetBounds().u(), UnitKind.Twip));
                    XmlAttributeConverter.WriteAttribute(frame, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351919226), (int)UnitConverter2.FromPoints(layout.GetBounds().y(), UnitKind.Twip));
                    var span = layout.GetOptionalSpan();
                    // The mac() and jsq() results are cast to the enum types SyKind and WyKind
                    // before being written as nullable attributes.
                    XmlAttributeConverter.WriteAttribute<SyKind?>(frame, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351919181), (SyKind)span.mac());
                    var anchor = layout.GetOptionalAnchor();
                    XmlAttributeConverter.WriteAttribute<WyKind?>(frame, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351919200), (WyKind)anchor.jsq());
                    span = layout.GetOptionalSpan();
                    // For the span, a Z() equal to the AxisAlign default means a numeric position:
                    // mad() is converted to twips and written. Any other Z() is written as an
                    // alignment attribute instead. Only one of the two attributes is ever written
                    // for the span.
                    if (span.Z() == default(AxisAlign))
                    {
                        XmlAttributeConverter.WriteAttribute(frame, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351919167), (int)UnitConverter2.FromPoints(span.mad(), UnitKind.Twip));
                    }
                    else
                    {
                        XmlAttributeConverter.WriteAttribute<AxisAlign?>(frame, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351919151), span.Z());
                    }
                    anchor = layout.GetOptionalAnchor();
                    // The anchor follows the same rule: a Z() equal to the AlignKind default
                    // writes jsr() in twips, and any other value writes the AlignKind.
                    if (anchor.Z() == default(AlignKind))
                    {
                        XmlAttributeConverter.WriteAttribute(frame, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351919131), (int)UnitConverter2.FromPoints(anchor.jsr(), UnitKind.Twip));
                    }
                    else
                    {
                        XmlAttributeConverter.WriteAttribute<AlignKind?>(frame, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351919115), anchor.Z());
                    }
                    sheet.Add(frame);
                }
            }
        }
        // The border element is only built when GetContext2().Z() is true. It is attached only if
        // WriteBorderSides gave it at least one child, so an empty border element never reaches
        // the output.
        if (bag.GetContext2().Z())
        {
            var borders = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351917908));
            WriteBorderSides(borders, bag.GetContext2());
            if (borders.HasElements)
            {
                sheet.Add(borders);
            }
        }
        return sheet;
    }

    /// <summary>
    /// Writes one element holding four attributes: tracks.Z(), the track count, khq() in twips and
    /// u(). Per-track children are written only when Z() is false, and each LayoutMetrics becomes
    /// one child whose Descent() and Ascent() are converted to twips. The finished element is
    /// appended to parent last, after all its children are in place.
    /// </summary>
    private void WriteRangeList(XElement parent, TrackCollection tracks)
    {
        XElement element = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1352025270));
        XmlAttributeConverter.WriteAttribute(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351924329), tracks.Z());
        // Count is written even when tracks.Z() is true and no per-track children follow. An empty
        // collection writes a count of 0.
        XmlAttributeConverter.WriteAttribute(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351916048), tracks.Count);
        XmlAttributeConverter.WriteAttribute(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352008713), (int)UnitConverter2.FromPoints(tracks.khq(), UnitKind.Twip));
        XmlAttributeConverter.WriteAttribute(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351924348), tracks.u());
        if (tracks.Z() == false)
        {
            foreach (LayoutMetrics metrics in tracks)
            {
                var column = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1352035181));
                XmlAttributeConverter.WriteAttribute(column, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351912079), (int)UnitConverter2.FromPoints(metrics.Descent(), UnitKind.Twip));
                XmlAttributeConverter.WriteAttribute(column, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352008713), (int)UnitConverter2.FromPoints(metrics.Ascent(), UnitKind.Twip));
                element.Add(column);
            }
        }
        parent.Add(element);
    }

    /// <summary>
    /// Builds the element from PendingRecord. It writes, in order: the Range() and
    /// StrokeTransform() definitions with their levels, the FillStyleValue() settings, the range
    /// list, and one reference for each entry in Groups(). Each group is also added to
    /// FirstPassItems or SecondPassItems, and a relationship from documentPart is created for it.
    /// Values for sizes and margins are converted to twips.
    /// </summary>
    private XElement BuildWorkbookElement()
    {
        XElement section = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351919874));
        WriteSheetDefinition(section, PendingRecord.Range(), false);
        // A nonzero Level() adds an extra element in TertiaryNamespace right after the definition
        // it belongs to. A Level() of 0 adds none.
        if (PendingRecord.Range().Level() != 0)
        {
            var firstLevel = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351924693), XmlNamespaces.TertiaryNamespace);
            section.Add(firstLevel);
            XmlAttributeConverter.WriteDefaultAttribute(firstLevel, XmlNamespaces.DefaultNamespace, PendingRecord.Range().Level());
        }
        WriteSheetDefinition(section, PendingRecord.StrokeTransform(), false);
        if (PendingRecord.StrokeTransform().Level() != 0)
        {
            var secondLevel = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351924670), XmlNamespaces.TertiaryNamespace);
            section.Add(secondLevel);
            XmlAttributeConverter.WriteDefaultAttribute(secondLevel, XmlNamespaces.DefaultNamespace, PendingRecord.StrokeTransform().Level());
        }
        var setup = PendingRecord.FillStyleValue();
        // Scaling and the grid are each written only when they differ from their enum default.
        if (setup.Scaling() != default(DisplayType))
        {
            XmlAttributeConverter.AppendChildValue<DisplayType?>(section, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025658), setup.Scaling());
        }
        if (setup.Unit() != default(KzKind))
        {
            var grid = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351924303));
            XmlAttributeConverter.WriteAttribute(grid, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351924625), setup.RepeatCount());
            XmlAttributeConverter.WriteAttribute(grid, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351924625), setup.RepeatCount());
            XmlAttributeConverter.WriteAttribute(grid, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351917472), setup.Unit());
            XmlAttributeConverter.WriteAttribute(grid, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352012633), setup.CopyCount());
            section.Add(grid);
        }
        // The size and margins elements are written in every case. Their lengths are converted to
        // twips, and Orientation() is written as it is.
        var pageSize = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351924294));
        XmlAttributeConverter.WriteAttribute(pageSize, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351910483), (int)UnitConverter2.FromPoints(setup.Height(), UnitKind.Twip));
        XmlAttributeConverter.WriteAttribute(pageSize, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351924592), setup.Orientation());
        XmlAttributeConverter.WriteAttribute(pageSize, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351912079), (int)UnitConverter2.FromPoints(setup.Width(), UnitKind.Twip));
        section.Add(pageSize);
        var pageMargins = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351924239));
        // The seven margin values come from Margins() in the order Z(), u(), C(), y(), U(), b(),
        // D(). Each one goes under its own attribute name.
        XmlAttributeConverter.WriteAttribute(pageMargins, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352014164), (int)UnitConverter2.FromPoints(setup.Margins().Z(), UnitKind.Twip));
        XmlAttributeConverter.WriteAttribute(pageMargins, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352035996), (int)UnitConverter2.FromPoints(setup.Margins().u(), UnitKind.Twip));
        XmlAttributeConverter.WriteAttribute(pageMargins, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351924603), (int)UnitConverter2.FromPoints(setup.Margins().C(), UnitKind.Twip));
        XmlAttributeConverter.WriteAttribute(pageMargins, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352035943), (int)UnitConverter2.FromPoints(setup.Margins().y(), UnitKind.Twip));
        XmlAttributeConverter.WriteAttribute(pageMargins, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352009606), (int)UnitConverter2.FromPoints(setup.Margins().U(), UnitKind.Twip));
        XmlAttributeConverter.WriteAttribute(pageMargins, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352009615), (int)UnitConverter2.FromPoints(setup.Margins().b(), UnitKind.Twip));
        XmlAttributeConverter.WriteAttribute(pageMargins, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352009813), (int)UnitConverter2.FromPoints(setup.Margins().D(), UnitKind.Twip));
        section.Add(pageMargins);
        // The border element gets a fixed attribute before WriteBorderSides runs. As in
        // BuildSheetElement, it is attached only if at least one side was written.
        if (setup.PrinterSettings().Z())
        {
            var pageBorders = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351924319));
            XmlAttributeConverter.WriteAttribute(pageBorders, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351926614), EmbeddedStrings.GetString(-1352009558));
            WriteBorderSides(pageBorders, setup.PrinterSettings());
            if (pageBorders.HasElements)
            {
                section.Add(pageBorders);
            }
        }
        // The element is written when at least one of its two values is set, and inside it each
        // attribute is written only when its own value is set. With a Quality of Default and a
        // null StartPage, nothing is added.
        if (setup.Quality() != BorderStyle2.Default || setup.StartPage() != null)
        {
            var numbering = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351924271));
            if (setup.StartPage() != null)
            {
                XmlAttributeConverter.WriteAttribute(numbering, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352012633), setup.StartPage().Value);
            }
            if (setup.Quality() != BorderStyle2.Default)
            {
                XmlAttributeConverter.WriteAttribute(numbering, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351924554), setup.Quality());
            }
            section.Add(numbering);
        }
        // Collate() only controls whether an empty marker element is present. The element has no
        // attributes.
        if (setup.Collate())
        {
            var collate = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351924251), XmlNamespaces.DefaultNamespace);
            section.Add(collate);
        }
        WriteRangeList(section, setup.PaperSource());
        foreach (ItemGroup2 item in PendingRecord.Groups())
        {
            // IsSimpleMode() decides which list the item joins and which relationship type and
            // element name it gets. The two lists are numbered separately.
            if (item.IsSimpleMode())
            {
                FirstPassItems.Add(item);
                // The number in the URI is the list Count after the Add, so it equals the item's
                // one-based position. The first simple item gets 1 and the second gets 2.
                Uri target = new Uri(EmbeddedStrings.GetString(-1352035943) + FirstPassItems.Count + EmbeddedStrings.GetString(-1352089571), UriKind.Relative);
                PackageRelationship relationship = documentPart.CreateRelationship(target, TargetMode.Internal, EmbeddedStrings.GetString(-1351914834));
                var reference = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351924713));
                XmlAttributeConverter.WriteAttribute(reference, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025658), (YyKind)item.Mode());
                // The relationship Id links the reference element to the URI created just above.
                // It is written in StyleNamespace, not in the default namespace.
                XmlAttributeConverter.WriteAttribute(reference, XmlNamespaces.StyleNamespace, EmbeddedStrings.GetString(-1352025579), relationship.Id);
                section.Add(reference);
            }
            else
            {
                SecondPassItems.Add(item);
                // The count is taken from SecondPassItems, so the first non-simple item also gets
                // 1. The prefix string is a different one from the simple branch.
                Uri target = new Uri(EmbeddedStrings.GetString(-1352035996) + SecondPassItems.Count + EmbeddedStrings.GetString(-1352089571), UriKind.Relative);
                PackageRelationship relationship = documentPart.CreateRelationship(target, TargetMode.Internal, EmbeddedStrings.GetString(-1351920353));
                var reference = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351924735));
                // The mode is shifted down by 3 before the cast to YyKind. A Mode() of 4 becomes
                // 1, and a Mode() of 3 becomes 0.
                XmlAttributeConverter.WriteAttribute(reference, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025658), (YyKind)((int)item.Mode() - 3));
                XmlAttributeConverter.WriteAttribute(reference, XmlNamespaces.StyleNamespace, EmbeddedStrings.GetString(-1352025579), relationship.Id);
                section.Add(reference);
            }
        }
        return section;
    }

    /// <summary>
    /// Appends one element whose name depends on whether stroke.Kind() is 0. Mode(), Cap() and
    /// Pattern() are then appended as child values, and Repeat() is appended only when it is
    /// nonzero. The element is added to parent before its children, so later additions still land
    /// inside the attached element.
    /// </summary>
    private void WriteSheetDefinition(XElement parent, StrokeStyle2 stroke, bool forTableRowProperties)
    {
        XElement element = XmlNamespaces.ElementInDefault((stroke.Kind() == 0) ? EmbeddedStrings.GetString(-1351924651) : EmbeddedStrings.GetString(-1351924287));
        parent.Add(element);

        XmlAttributeConverter.AppendChildValue<DisplayMode?>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351913547), stroke.Mode());
        XmlAttributeConverter.AppendChildValue<BorderStyle2?>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351924564), stroke.Cap());
        XmlAttributeConverter.AppendChildValue<AzKind?>(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351924528), stroke.Pattern());
        if (stroke.Repeat() != 0)
        {
            XmlAttributeConverter.AppendChildValue(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351924575), stroke.Repeat());
        }
        // When forTableRowProperties is true, two child attributes are added with the values -1
        // and then 0. The child name is chosen by the same Kind() test that chose the element
        // name.
        if (forTableRowProperties)
        {
            if (stroke.Kind() == 0)
            {
                XmlAttributeConverter.AppendChildAttribute(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352009627), EmbeddedStrings.GetString(-1352025579), -1);
                XmlAttributeConverter.AppendChildAttribute(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352009627), EmbeddedStrings.GetString(-1352025579), 0);
            }
            else
            {
                XmlAttributeConverter.AppendChildAttribute(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351920009), EmbeddedStrings.GetString(-1352025579), -1);
                XmlAttributeConverter.AppendChildAttribute(element, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351920009), EmbeddedStrings.GetString(-1352025579), 0);
            }
        }
    }

    /// <summary>
    /// Writes nothing when color.mao() is true. Otherwise it appends an element holding the color
    /// value. When color.Z() is below 255, a child percentage is added, computed as Z()/255*100 and
    /// truncated. For example, 128 gives 50.196, which is written as 50, and 0 gives 0. At 255 or
    /// above, no child is written.
    /// </summary>
    private void WriteColor(XElement parent, Color color)
    {
        if (color.mao())
        {
            return;
        }
        var element = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351917634), XmlNamespaces.DrawNamespace);
        parent.Add(element);
        XmlAttributeConverter.WriteUnqualifiedValue<Color?>(element, color);
        if (color.Z() < 255)
        {
            var alpha = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351918061), XmlNamespaces.DrawNamespace);
            element.Add(alpha);
            var percent = (int)((color.Z() / 255.0) * 100.0);
            XmlAttributeConverter.WriteUnqualifiedValue<DimensionValue?>(alpha, (DimensionValue)percent);
        }
    }

    /// <summary>
    /// Appends the element to parent first, and then either marks it empty or fills it. If the
    /// owner's Accepts() is true, a single child is added and the method returns before any
    /// attributes are written. Otherwise it writes the scale in EMU and FooterStyle(), then a fill
    /// chosen by the owner's type, the dash, an optional join, and optional head and tail children.
    /// </summary>
    private void WriteStyle(XElement parent, DocumentSettings line)
    {
        var element = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351920675), XmlNamespaces.DrawNamespace);
        parent.Add(element);
        if (line.Owner().Accepts())
        {
            var noFill = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351921458), XmlNamespaces.DrawNamespace);
            element.Add(noFill);
            return;
        }

        XmlAttributeConverter.WriteAttributeNoNs<int?>(element, EmbeddedStrings.GetString(-1351912079), (int)UnitConverter2.ConvertUnits(line.Scale(), UnitKind.Point, UnitKind.Emu));
        XmlAttributeConverter.WriteAttributeNoNs<KkKind?>(element, EmbeddedStrings.GetString(-1351920873), line.FooterStyle());
        // The owner's type picks the fill. A NestedStyleState becomes a solid fill, and when the
        // forked color's map() is true, Color.fkt is used in its place. An ImageFill goes through
        // WriteEmbeddedPart. Any other owner type writes no fill child.
        if (line.Owner() is NestedStyleState)
        {
            var solidFill = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351921489), XmlNamespaces.DrawNamespace);
            var color = (line.Owner() as NestedStyleState).Fork();
            WriteColor(solidFill, color.map() ? Color.fkt : color);
            element.Add(solidFill);
        }
        else if (line.Owner() is ImageFill)
        {
            var imageFill = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351921441), XmlNamespaces.DrawNamespace);
            WriteEmbeddedPart(imageFill, (line.Owner() as ImageFill).Fork());
            element.Add(imageFill);
        }
        var dash = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351920883), XmlNamespaces.DrawNamespace);
        XmlAttributeConverter.WriteUnqualifiedValue<DashStyle?>(dash, line.HeaderStyle());
        element.Add(dash);
        // Only the Round and Miter values add a child. Every other ZoomMode value leaves the join
        // out.
        switch (line.ZoomMode())
        {
            case GlowEffect.Round:
                var round = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1352009412), XmlNamespaces.DrawNamespace);
                element.Add(round);
                break;
            case GlowEffect.Miter:
                var miter = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1352008756), XmlNamespaces.DrawNamespace);
                element.Add(miter);
                break;
        }
        // The head and tail children are each written only when their Alignment4 value is not the
        // default. Each one carries the kind plus two JkKind attributes.
        if (line.Alignment() != default(Alignment4))
        {
            var headEnd = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351920849), XmlNamespaces.DrawNamespace);
            element.Add(headEnd);
            XmlAttributeConverter.WriteAttributeNoNs<Alignment4?>(headEnd, EmbeddedStrings.GetString(-1352025658), line.Alignment());
            XmlAttributeConverter.WriteAttributeNoNs<JkKind?>(headEnd, EmbeddedStrings.GetString(-1351912079), line.LeftMargin());
            XmlAttributeConverter.WriteAttributeNoNs<JkKind?>(headEnd, EmbeddedStrings.GetString(-1351920813), line.RightMargin());
        }
        if (line.TopMargin() != default(Alignment4))
        {
            var tailEnd = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351920863), XmlNamespaces.DrawNamespace);
            element.Add(tailEnd);
            XmlAttributeConverter.WriteAttributeNoNs<Alignment4?>(tailEnd, EmbeddedStrings.GetString(-1352025658), line.TopMargin());
            XmlAttributeConverter.WriteAttributeNoNs<JkKind?>(tailEnd, EmbeddedStrings.GetString(-1351912079), line.BottomMargin());
            XmlAttributeConverter.WriteAttributeNoNs<JkKind?>(tailEnd, EmbeddedStrings.GetString(-1351920813), line.Gutter());
        }
    }

    /// <summary>
    /// Appends an image reference to parent, and then a second child that is either tile or
    /// stretch, depending on image.kwe(). A non-empty kwc() is used as an external relationship
    /// target, and no part is created for it. Otherwise the bytes from kwd() are written into a new
    /// package part, and an internal relationship from currentPart points at that part. The two
    /// branches write the relationship Id under different attribute names.
    /// </summary>
    private void WriteEmbeddedPart(XElement parent, Image image)
    {
        var blip = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351921555), XmlNamespaces.DrawNamespace);
        parent.Add(blip);
        Stream stream;
        if (!string.IsNullOrEmpty(image.kwc()))
        {
            // RelativeOrAbsolute lets kwc() be either a full URI or a relative path.
            Uri target = new Uri((image.kwc()), UriKind.RelativeOrAbsolute);
            PackageRelationship relationship = currentPart.CreateRelationship(target, TargetMode.External, EmbeddedStrings.GetString(-1351926565));
            XmlAttributeConverter.WriteAttribute(blip, XmlNamespaces.StyleNamespace, EmbeddedStrings.GetString(-1352020127), relationship.Id);
        }
        else
        {
            // An image.Z() of 0 gives an empty extension. Any other value uses the lower-cased
            // name of that ImageFormat member, which is also appended to the content type string.
            string extension = image.Z() == 0 ? string.Empty : Enum.GetName(typeof(ImageFormat), image.Z()).ToLowerInvariant();
            // Path.GetRandomFileName gives a fresh random name, and its extension is then replaced
            // with the image format. This keeps repeated images from colliding on a part name.
            string fileName = Path.ChangeExtension(Path.GetRandomFileName(), extension);
            Uri partUri = new Uri((EmbeddedStrings.GetString(-1351926005) + fileName), UriKind.RelativeOrAbsolute);
            // FileMode.Create with ReadWrite opens the new part's stream. The stream is disposed
            // in the finally block, so it is closed even if WriteTo or Flush throws.
            stream = package.CreatePart(partUri, EmbeddedStrings.GetString(-1351925962) + extension, CompressionOption.Normal).GetStream(FileMode.Create, FileAccess.ReadWrite);
            try
            {
                image.kwd().WriteTo(stream);
                stream.Flush();
            }
            finally
            {
                if (stream != null)
                {
                    stream.Dispose();
                }
            }
            // The relationship target uses a different prefix string from the part URI above, but
            // the same fileName, so it still names the part just created.
            Uri target = new Uri((EmbeddedStrings.GetString(-1351925973) + fileName), UriKind.RelativeOrAbsolute);
            PackageRelationship relationship = currentPart.CreateRelationship(target, TargetMode.Internal, EmbeddedStrings.GetString(-1351926565));
            XmlAttributeConverter.WriteAttribute(blip, XmlNamespaces.StyleNamespace, EmbeddedStrings.GetString(-1352015595), relationship.Id);
        }
        if (image.kwe() == ImageState.Tile)
        {
            var tile = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1352009214), XmlNamespaces.DrawNamespace);
            parent.Add(tile);
        }
        else
        {
            var stretch = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1352093950), XmlNamespaces.DrawNamespace);
            parent.Add(stretch);
        }
    }

    /// <summary>
    /// Always appends the container element, even when GetVariables() is empty. Each variable
    /// becomes one child that holds its key, plus a fixed prefix joined to the value cast to int.
    /// The cast truncates toward zero, so 12.7 is written as 12 and -3.9 as -3.
    /// </summary>
    public void WriteCustomProperties(XElement parent, ExpressionBase2 expression)
    {
        var guides = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351920695), XmlNamespaces.DrawNamespace);
        parent.Add(guides);
        foreach (KeyValuePair<string, double> variable in expression.GetVariables())
        {
            var guide = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351911153), XmlNamespaces.DrawNamespace);
            guides.Add(guide);
            XmlAttributeConverter.WriteAttributeNoNs(guide, EmbeddedStrings.GetString(-1352025810), variable.Key);
            XmlAttributeConverter.WriteAttributeNoNs(guide, EmbeddedStrings.GetString(-1351911135), EmbeddedStrings.GetString(-1351925924) + ((int)variable.Value).ToString());
        }
    }

    /// <summary>
    /// Appends one element with the point's Z() and u() values, each converted from points to EMU
    /// and truncated to int.
    /// </summary>
    private void WriteSize(XElement parent, Point2D point)
    {
        var element = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1352021029), XmlNamespaces.DrawNamespace);
        parent.Add(element);
        XmlAttributeConverter.WriteAttributeNoNs(element, EmbeddedStrings.GetString(-1352088955), (int)UnitConverter2.ConvertUnits(point.Z(), UnitKind.Point, UnitKind.Emu));
        XmlAttributeConverter.WriteAttributeNoNs(element, EmbeddedStrings.GetString(-1351912703), (int)UnitConverter2.ConvertUnits(point.u(), UnitKind.Point, UnitKind.Emu));
    }

    /// <summary>
    /// Appends a list element, then one child per path carrying path.Z().u() and path.Z().Z() in
    /// EMU, and then one grandchild per segment. rkFgZ() picks the element and the class the
    /// segment is cast to. Each kind must match its class, because an `as` cast that fails yields
    /// null and the following call then throws. Segments of any other kind are skipped.
    /// </summary>
    private void WriteCellGroups(XElement parent, ElementGroup paths)
    {
        var pathList = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351911121), XmlNamespaces.DrawNamespace);
        parent.Add(pathList);
        foreach (IElementSink path in paths)
        {
            var pathElement = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351911164), XmlNamespaces.DrawNamespace);
            XmlAttributeConverter.WriteAttributeNoNs(pathElement, EmbeddedStrings.GetString(-1351912079), (int)UnitConverter2.ConvertUnits(path.Z().u(), UnitKind.Point, UnitKind.Emu));
            XmlAttributeConverter.WriteAttributeNoNs(pathElement, EmbeddedStrings.GetString(-1351910483), (int)UnitConverter2.ConvertUnits(path.Z().Z(), UnitKind.Point, UnitKind.Emu));
            pathList.Add(pathElement);

            foreach (ModelBase segment in path)
            {
                if (segment.rkFgZ() == ScopeKind.MoveTo)
                {
                    var moveTo = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351910566), XmlNamespaces.DrawNamespace);
                    pathElement.Add(moveTo);
                    WriteSize(moveTo, (segment as MoveSegment).Z());
                }
                else if (segment.rkFgZ() == ScopeKind.LineTo)
                {
                    var lineTo = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351910577), XmlNamespaces.DrawNamespace);
                    pathElement.Add(lineTo);
                    WriteSize(lineTo, (segment as ScopeWrapper).Inner());
                }
                else if (segment.rkFgZ() == ScopeKind.CubicBezierTo)
                {
                    // A cubic segment writes three points, First(), Second() and Third(), into the
                    // same element, in that order. The quadratic segment below writes two.
                    var cubicBezier = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351910554), XmlNamespaces.DrawNamespace);
                    pathElement.Add(cubicBezier);
                    WriteSize(cubicBezier, (segment as TripleGroup).First());
                    WriteSize(cubicBezier, (segment as TripleGroup).Second());
                    WriteSize(cubicBezier, (segment as TripleGroup).Third());
                }
                else if (segment.rkFgZ() == ScopeKind.QuadraticBezierTo)
                {
                    var quadraticBezier = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351910538), XmlNamespaces.DrawNamespace);
                    pathElement.Add(quadraticBezier);
                    WriteSize(quadraticBezier, (segment as BinaryPair).Left());
                    WriteSize(quadraticBezier, (segment as BinaryPair).Right());
                }
                else if (segment.rkFgZ() == ScopeKind.ArcTo)
                {
                    var arcTo = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351910590), XmlNamespaces.DrawNamespace);
                    pathElement.Add(arcTo);
                    // The arc is cast directly to Margins2. Bottom() and Left() are converted to
                    // EMU, while Top() and Right() are multiplied by 60000 and truncated. For
                    // example, 90 becomes 5400000.
                    var arc = (Margins2)segment;
                    XmlAttributeConverter.WriteAttributeNoNs(arcTo, EmbeddedStrings.GetString(-1351910505), (int)UnitConverter2.ConvertUnits(arc.Bottom(), UnitKind.Point, UnitKind.Emu));
                    XmlAttributeConverter.WriteAttributeNoNs(arcTo, EmbeddedStrings.GetString(-1351910516), (int)UnitConverter2.ConvertUnits(arc.Left(), UnitKind.Point, UnitKind.Emu));
                    XmlAttributeConverter.WriteAttributeNoNs(arcTo, EmbeddedStrings.GetString(-1351910523), (int)(arc.Top() * 60000));
                    XmlAttributeConverter.WriteAttributeNoNs(arcTo, EmbeddedStrings.GetString(-1351910471), (int)(arc.Right() * 60000));
                }
                else if (segment.rkFgZ() == ScopeKind.Close)
                {
                    // A Close segment adds an empty element with no points.
                    pathElement.Add(XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351910618), XmlNamespaces.DrawNamespace));
                }
            }
        }
    }

    /// <summary>
    /// Appends the transform element. Rotation is written as GetRotation() times 60000, so 30.5
    /// becomes 1830000. Each flip attribute is written only when its bit is set in GetFlip(). The
    /// offset is skipped for a root node, and extents come from GetOwner().Source(). A ShapeGroup
    /// also gets a child offset fixed at 0,0 and child extents taken from its Context2().
    /// </summary>
    private void WriteScheduleEntry(XElement parent, SceneNode2 node)
    {
        var transform = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351920764), XmlNamespaces.DrawNamespace);
        parent.Add(transform);
        XmlAttributeConverter.WriteAttributeNoNs(transform, EmbeddedStrings.GetString(-1351920823), (int)(node.GetRotation() * 60000));

        if ((node.GetFlip() & FlipMode.Horizontal) == FlipMode.Horizontal)
        {
            XmlAttributeConverter.WriteAttributeNoNs<bool?>(transform, EmbeddedStrings.GetString(-1351920769), true);
        }
        if ((node.GetFlip() & FlipMode.Vertical) == FlipMode.Vertical)
        {
            XmlAttributeConverter.WriteAttributeNoNs<bool?>(transform, EmbeddedStrings.GetString(-1351920781), true);
        }

        // For a non-root node the owner must be a ReferencePair, because the direct cast throws
        // otherwise. Its Cache() supplies the offset, written as Z() and then u().
        if (node.IsRoot() is false)
        {
            var offset = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1352009839), XmlNamespaces.DrawNamespace);
            transform.Add(offset);
            var owner = (ReferencePair)node.GetOwner();
            var position = owner.Cache();
            XmlAttributeConverter.WriteAttributeNoNs(offset, EmbeddedStrings.GetString(-1352088955), (int)UnitConverter2.ConvertUnits(position.Z(), UnitKind.Point, UnitKind.Emu));
            XmlAttributeConverter.WriteAttributeNoNs(offset, EmbeddedStrings.GetString(-1351912703), (int)UnitConverter2.ConvertUnits(position.u(), UnitKind.Point, UnitKind.Emu));
        }
        var size = node.GetOwner().Source();
        var extents = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351921529), XmlNamespaces.DrawNamespace);
        transform.Add(extents);
        // The extents write u() first and Z() second, each under its own attribute name. Any swap
        // here changes which value goes under which name.
        XmlAttributeConverter.WriteAttributeNoNs(extents, EmbeddedStrings.GetString(-1351920753), (int)UnitConverter2.ConvertUnits(size.u(), UnitKind.Point, UnitKind.Emu));
        XmlAttributeConverter.WriteAttributeNoNs(extents, EmbeddedStrings.GetString(-1352010289), (int)UnitConverter2.ConvertUnits(size.Z(), UnitKind.Point, UnitKind.Emu));
        if (node is ShapeGroup)
        {
            var group = (node as ShapeGroup);
            var childOffset = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351920793), XmlNamespaces.DrawNamespace);
            transform.Add(childOffset);
            XmlAttributeConverter.WriteAttributeNoNs(childOffset, EmbeddedStrings.GetString(-1352088955), 0);
            XmlAttributeConverter.WriteAttributeNoNs(childOffset, EmbeddedStrings.GetString(-1351912703), 0);
            var childExtents = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351920741), XmlNamespaces.DrawNamespace);
            transform.Add(childExtents);
            var childSize = group.Context2();
            XmlAttributeConverter.WriteAttributeNoNs(childExtents, EmbeddedStrings.GetString(-1351920753), (int)UnitConverter2.ConvertUnits(childSize.u(), UnitKind.Point, UnitKind.Emu));
            XmlAttributeConverter.WriteAttributeNoNs(childExtents, EmbeddedStrings.GetString(-1352010289), (int)UnitConverter2.ConvertUnits(childSize.Z(), UnitKind.Point, UnitKind.Emu));
        }
    }

    /// <summary>
    /// Appends the geometry (for a DrawableShape only), then the fill for every node, then the
    /// outline (for a DrawableShape only), in that order. The geometry is a preset when IsOkNode()
    /// is true, and otherwise a custom path set with its guides, an optional rectangle and the
    /// paths.
    /// </summary>
    private void WriteRuleCondition(XElement parent, SceneNode2 node)
    {
        if (node is DrawableShape)
        {
            var shape = node as DrawableShape;
            if (shape.Context2().IsOkNode())
            {
                var presetGeometry = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351920709), XmlNamespaces.DrawNamespace);
                parent.Add(presetGeometry);
                // The preset branch casts Context2() to FilteredRequestHandler to read its
                // AutoFitKind, then writes the guides into the same element.
                XmlAttributeConverter.WriteAttributeNoNs<AutoFitKind?>(presetGeometry, EmbeddedStrings.GetString(-1351920686), (shape.Context2() as FilteredRequestHandler).GetContext());
                WriteCustomProperties(presetGeometry, shape.Context2());
            }
            else
            {
                var paths = shape.Context2() as ElementGroup;
                var customGeometry = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351920726), XmlNamespaces.DrawNamespace);
                parent.Add(customGeometry);
                WriteCustomProperties(customGeometry, shape.Context2());
                // The rectangle is written only when the paths' GetContext() has a value. Its four
                // values come from Z(), C(), u() and y(), converted to EMU.
                if (paths.GetContext() != null)
                {
                    var rect = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1352018882), XmlNamespaces.DrawNamespace);
                    customGeometry.Add(rect);
                    Bounds bounds = paths.GetContext().Value;
                    XmlAttributeConverter.WriteAttributeNoNs(rect, EmbeddedStrings.GetString(-1351910491), (int)UnitConverter2.ConvertUnits(bounds.Z(), UnitKind.Point, UnitKind.Emu));
                    XmlAttributeConverter.WriteAttributeNoNs(rect, EmbeddedStrings.GetString(-1352133684), (int)UnitConverter2.ConvertUnits(bounds.C(), UnitKind.Point, UnitKind.Emu));
                    XmlAttributeConverter.WriteAttributeNoNs(rect, EmbeddedStrings.GetString(-1351896803), (int)UnitConverter2.ConvertUnits(bounds.u(), UnitKind.Point, UnitKind.Emu));
                    XmlAttributeConverter.WriteAttributeNoNs(rect, EmbeddedStrings.GetString(-1352034401), (int)UnitConverter2.ConvertUnits(bounds.y(), UnitKind.Point, UnitKind.Emu));
                }
                WriteCellGroups(customGeometry, paths);
            }
        }
        // The fill mirrors the one in WriteStyle, but the solid fill falls back to Color.N rather
        // than Color.fkt when map() is true. A transform that matches none of the three checks
        // writes no fill.
        if (node.GetTransform().Accepts())
        {
            parent.Add(XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351921458), XmlNamespaces.DrawNamespace));
        }
        else if (node.GetTransform() is NestedStyleState)
        {
            var solidFill = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351921489), XmlNamespaces.DrawNamespace);
            var color = (node.GetTransform() as NestedStyleState).Fork();
            WriteColor(solidFill, color.map() ? Color.N : color);
            parent.Add(solidFill);
        }
        else if (node.GetTransform() is ImageFill)
        {
            var imageFill = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351921441), XmlNamespaces.DrawNamespace);
            WriteEmbeddedPart(imageFill, (node.GetTransform() as ImageFill).Fork());
            parent.Add(imageFill);
        }
        if (node is DrawableShape)
        {
            var shape = node as DrawableShape;
            // The outline is written only when the paint owner's Accepts() is false. Because of
            // this check, the early return in WriteStyle is never reached from here.
            if (shape.Paint().Owner().Accepts() is false)
            {
                WriteStyle(parent, shape.Paint());
            }
        }
    }

    /// <summary>
    /// Wraps the blocks in a new child element and passes false as the third argument to
    /// WriteBlocks.
    /// </summary>
    private void WriteFormatRun(XElement parent, ScopeList blocks)
    {
        var element = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351921890));
        parent.Add(element);
        WriteBlocks(element, blocks, false);
    }

    /// <summary>
    /// Writes attributes directly on parent rather than on a new element, and then adds at most one
    /// child for the justification. GetDirection() maps Vertical and Vertical270 to their own
    /// values, and every other direction to a third value. The padding values Z(), C(), u() and y()
    /// are converted to EMU.
    /// </summary>
    private void WriteTextFormat(XElement parent, ItemLayout layout)
    {
        XmlAttributeConverter.WriteAttributeNoNs<Alignment7?>(parent, EmbeddedStrings.GetString(-1351921105), layout.GetAlignment());
        XmlAttributeConverter.WriteAttributeNoNs<AnchorMode?>(parent, EmbeddedStrings.GetString(-1351921120), layout.GetBorder());
        XmlAttributeConverter.WriteAttributeNoNs<EwKind?>(parent, EmbeddedStrings.GetString(-1351921073), layout.GetStyle());
        switch (layout.GetDirection())
        {
            case FontWeight2.Vertical:
                XmlAttributeConverter.WriteAttributeNoNs(parent, EmbeddedStrings.GetString(-1351921030), EmbeddedStrings.GetString(-1351921030));
                break;
            case FontWeight2.Vertical270:
                XmlAttributeConverter.WriteAttributeNoNs(parent, EmbeddedStrings.GetString(-1351921030), EmbeddedStrings.GetString(-1351921010));
                break;
            default:
                XmlAttributeConverter.WriteAttributeNoNs(parent, EmbeddedStrings.GetString(-1351921030), EmbeddedStrings.GetString(-1351925933));
                break;
        }

        // The two flags only produce output when they are false. A true value leaves the attribute
        // out.
        if (layout.IsAutoLayout() == false)
        {
            XmlAttributeConverter.WriteAttributeNoNs(parent, EmbeddedStrings.GetString(-1352008138), EmbeddedStrings.GetString(-1352009287));
        }
        if (layout.IsEnabled() == false)
        {
            XmlAttributeConverter.WriteAttributeNoNs(parent, EmbeddedStrings.GetString(-1351920910), true);
        }
        XmlAttributeConverter.WriteAttributeNoNs(parent, EmbeddedStrings.GetString(-1351921024), (int)UnitConverter2.ConvertUnits(layout.GetPadding().Z(), UnitKind.Point, UnitKind.Emu));
        XmlAttributeConverter.WriteAttributeNoNs(parent, EmbeddedStrings.GetString(-1351920969), (int)UnitConverter2.ConvertUnits(layout.GetPadding().C(), UnitKind.Point, UnitKind.Emu));
        XmlAttributeConverter.WriteAttributeNoNs(parent, EmbeddedStrings.GetString(-1351920982), (int)UnitConverter2.ConvertUnits(layout.GetPadding().u(), UnitKind.Point, UnitKind.Emu));
        XmlAttributeConverter.WriteAttributeNoNs(parent, EmbeddedStrings.GetString(-1351920991), (int)UnitConverter2.ConvertUnits(layout.GetPadding().y(), UnitKind.Point, UnitKind.Emu));

        // Only ShrinkText and ResizeShape add a child element. Every other justification adds
        // nothing.
        switch (layout.GetJustification())
        {
            case Justification.ShrinkText:
                parent.Add(XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351925946), XmlNamespaces.DrawNamespace));
                break;
            case Justification.ResizeShape:
                parent.Add(XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351920940), XmlNamespaces.DrawNamespace));
                break;
            default:
                break;
        }
    }
}
