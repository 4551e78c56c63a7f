/*
 * Serializes parts of the document model into XML parts of an OPC package. Each writer creates a
 * part and a relationship, parses an embedded template to get the root element, appends elements
 * built from the model and saves the tree into the part stream. The sections, content, settings
 * and empty writers attach their parts to documentPart, while the three property writers attach
 * theirs to the package itself. WriteContentPart and WriteSectionsPart share RenderedItems: the
 * content writer queues each list-kind item there, and the sections writer matches those entries
 * against its own filtered item list. Matches can therefore exist only if the content writer has
 * run first. Free text taken from the model passes through StripInvalidChars before it becomes
 * element content.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Xml.Linq;
using PrivovanSoft.Document;

internal sealed partial class PackageWriter : IStreamSerializer
{
    /// <summary>
    /// Builds one numbered element for each item that passes the IsZeroCode filter. It then builds
    /// one element for each RenderedItems entry whose owner matches one of those items, and links
    /// the two by the item's index in the filtered list.
    /// </summary>
    private void WriteSectionsPart()
    {
        // CreatePart gets this relative URI resolved against documentPart's URI, but the
        // relationship stores the unresolved form, so its target stays relative to the document
        // part.
        Uri uri = new Uri(EmbeddedStrings.GetString(-1351926175), UriKind.Relative);
        PackagePart endnotesPart = this.package.CreatePart(PackUriHelper.ResolvePartUri(this.documentPart.Uri, uri), EmbeddedStrings.GetString(-1351926131), CompressionOption.Normal);
        this.documentPart.CreateRelationship(uri, TargetMode.Internal, EmbeddedStrings.GetString(-1351914998));

        // The template's FirstNode is cast with as, so the root used below is the template's first
        // node only if that node is an element.
        XDocument endnotesDoc = XDocument.Parse(EmbeddedStrings.GetString(-1351926024));
        XElement endnotes = endnotesDoc.FirstNode as XElement;
        // currentPart points at this part from here on; nothing in this method resets it
        // afterwards.
        currentPart = endnotesPart;

        // The filter delegate is built once and cached in a static field through ??, so later
        // calls reuse it. ToList fixes the filtered order, because FindIndex below needs a list
        // whose positions match the numbers written in the first loop.
        var footnotesAllovated = this.DocumentModel.GetPageSetup().Where(ItemFilters.IsZeroCode ?? (ItemFilters.IsZeroCode = ItemFilters.Instance.Z)).ToList();
        // Number written on each item. It starts at 0 and rises by one per item, so each number
        // equals the item's position in footnotesAllovated.
        var footnotesAllovatedCount = 0;

        // foreach casts every filtered element to GradedSet, so an element of another type throws
        // InvalidCastException here.
        foreach (GradedSet item in footnotesAllovated)
        {
            // Each item gets a new element that carries its number and a fixed child value taken
            // from the embedded strings.
            XElement footnote = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351923777));
            XmlAttributeConverter.WriteAttribute<int>(footnote, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351923916), footnotesAllovatedCount);
            XmlAttributeConverter.AppendChildValue<string>(footnote, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351927615), EmbeddedStrings.GetString(-1351927574));

            // The child built from klb() is written only when klb() returns a non-empty string;
            // klb() is called again for the value itself.
            if (!string.IsNullOrEmpty(item.klb()))
            {
                XmlAttributeConverter.AppendChildValue<string>(footnote, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025810), item.klb());
            }

            // Exactly nine slots are read, indexes 0 through 8. The list from GetItems() must
            // therefore hold at least nine entries, or the indexer throws.
            for (int j = 0; j < 9; j++)
            {
                // This loop passes true to BuildSeriesElement; the matching loop below passes
                // false for the owner's own series.
                XElement level = this.BuildSeriesElement(item.GetItems()[j], true);
                // HasElements counts only child elements, so a slot whose built element has no
                // children is dropped, and the index attribute is set only on kept slots. For
                // example, if only slots 0 and 3 have content, the item gets two children, tagged
                // 0 and 3.
                if (level.HasElements)
                {
                    XmlAttributeConverter.WriteAttribute<int>(level, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351919071), j);
                    footnote.Add(level);
                }
            }

            // The counter advances only after the item has been numbered, so the first item is 0,
            // the second 1, and so on.
            ++footnotesAllovatedCount;
            endnotes.Add(footnote);
        }

        // In the shown code, RenderedItems is filled only by the list case of WriteContentPart,
        // one IndexedSlot per list-kind item. Its position i is used for the one-based attribute
        // below.
        for (int i = 0; i < this.RenderedItems.Count; i++)
        {
            // Each entry gets a new matcher, because IsOwner compares candidates against the Owner
            // stored on it.
            ItemMatcher matcher = new ItemMatcher();
            matcher.Owner = this.RenderedItems[i];

            // FindIndex returns the position of the first filtered item that IsOwner accepts, or
            // -1 when none does. A found position is the same number the first loop wrote on that
            // item.
            int key = footnotesAllovated.FindIndex(matcher.IsOwner);
            // An entry whose owner matches no filtered item produces no output.
            if (key != -1)
            {
                XElement xs = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351916048));
                endnotes.Add(xs);
                // The attribute is one-based. For example, with three filtered items, if
                // RenderedItems[4] matches the second item, this element gets 5 as its attribute
                // and 1 as its child value.
                XmlAttributeConverter.WriteAttribute<int>(xs, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351919059), i + 1);
                XmlAttributeConverter.AppendChildValue<int>(xs, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351923916), key);

                // At most one such child is created per entry. It is created when LastLine has a
                // value, or further down when the series element has content, and it is reused if
                // it already exists.
                XElement xsitem = null;
                OptionalSettings v = matcher.Owner.khe().Z();
                // The LastLine value becomes a child value of the container, which is tagged with
                // the owner's khd() result.
                if (v.LastLine.HasValue)
                {
                    xsitem = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351923936));
                    xs.Add(xsitem);
                    XmlAttributeConverter.WriteAttribute<int>(xsitem, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351919071), matcher.Owner.khd());
                    XmlAttributeConverter.AppendChildValue<int>(xsitem, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351923900), v.LastLine.Value);
                }

                // Built from the same khe() source as v, but with false. The result is tagged with
                // the same khd() value as its container.
                XElement levelElement = this.BuildSeriesElement(matcher.Owner.khe(), false);
                if (levelElement.HasElements)
                {
                    // The container is created here only if the LastLine branch did not create it,
                    // so an entry never gets two of them and the container always carries the
                    // khd() attribute.
                    if (xsitem == null)
                    {
                        xsitem = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351923936));
                        xs.Add(xsitem);
                        XmlAttributeConverter.WriteAttribute<int>(xsitem, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351919071), matcher.Owner.khd());
                    }
                    XmlAttributeConverter.WriteAttribute<int>(levelElement, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351919071), matcher.Owner.khd());
                    xsitem.Add(levelElement);
                }
            }
        }

        // FileMode.Create replaces whatever the part stream held. The tree is saved only after
        // every element has been appended, so the whole document goes out in one Save.
        using (Stream endnotesStream = endnotesPart.GetStream(FileMode.Create, FileAccess.ReadWrite))
        {
            endnotesDoc.Save(endnotesStream, SaveOptions.None);
            endnotesStream.Flush();
        }
    }

    /// <summary>
    /// Appends a defaults element with two groups: run defaults from the model's character format
    /// and paragraph defaults from its paragraph format. Both builders get null for every optional
    /// argument. Each group element is added even when its built properties are empty.
    /// </summary>
    private void WriteRootSettings(XElement root)
    {
        XElement defaults = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351922809));
        root.Add(defaults);
        XElement runDefaults = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351922839));
        defaults.Add(runDefaults);
        XElement runProperties = this.BuildStyleElement(this.DocumentModel.GetCharacterFormat(), null);
        runDefaults.Add(runProperties);
        XElement paragraphDefaults = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351922794));
        defaults.Add(paragraphDefaults);
        XElement paragraphProperties = this.BuildNodeElement(this.DocumentModel.GetParagraphFormat(), null, null, null);
        paragraphDefaults.Add(paragraphProperties);
    }

    /// <summary>
    /// Writes one element for each item in GetPageSetup(), unfiltered, after the root defaults.
    /// Every item gets the same common attributes and children. The switch on L8FgZ() then adds
    /// content for its kind, and list-kind items are queued into RenderedItems instead of getting
    /// extra XML.
    /// </summary>
    private void WriteContentPart()
    {
        // Same pattern as the sections writer: the URI is resolved against documentPart for the
        // part, but stored relative in the relationship.
        Uri uri = new Uri(EmbeddedStrings.GetString(-1351927019), UriKind.Relative);
        PackagePart footnotesPart = this.package.CreatePart(PackUriHelper.ResolvePartUri(this.documentPart.Uri, uri), EmbeddedStrings.GetString(-1351927038), CompressionOption.Normal);
        this.documentPart.CreateRelationship(uri, TargetMode.Internal, EmbeddedStrings.GetString(-1351914656));

        XDocument footnotesDoc = XDocument.Parse(EmbeddedStrings.GetString(-1351926926));
        XElement footnotes = footnotesDoc.FirstNode as XElement;
        currentPart = footnotesPart;

        // Defaults are written before the loop so they come first among the root's children.
        this.WriteRootSettings(footnotes);
        // foreach casts each element to Binding, so every item from GetPageSetup() must be a
        // Binding.
        foreach (Binding item in this.DocumentModel.GetPageSetup())
        {
            XElement endnote = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1352025733));
            // The kind is written through the nullable overload; L8FgZ() is called again for the
            // switch further down.
            XmlAttributeConverter.WriteAttribute<AcKind?>(endnote, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025658), item.L8FgZ());
            // klb() is written twice, once as an attribute and once as a child value. Unlike the
            // sections writer, there is no empty check before either write.
            XmlAttributeConverter.WriteAttribute<string>(endnote, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351922784), item.klb());
            XmlAttributeConverter.AppendChildValue<string>(endnote, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025810), item.klb());

            // The flag attribute is written only when klc() is true, so false leaves it absent
            // rather than written as false.
            if (item.klc())
            {
                XmlAttributeConverter.WriteAttribute<bool>(endnote, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352015490), true);
            }

            // This empty child is added to every item, whatever its kind.
            endnote.Add(XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351927130)));

            // When kla() is not null, the klb() of its result becomes a child value.
            if (item.kla() != null)
            {
                XmlAttributeConverter.AppendChildValue<string>(endnote, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351924217), item.kla().klb());
            }

            // Kinds not listed in the switch keep only the common content.
            switch (item.L8FgZ())
            {
                case AcKind.Character:
                    {
                        // The item is cast with as, which yields null for any other type, so this
                        // call relies on the Character kind coming only from DataLink items.
                        XElement element = this.BuildStyleElement((item as DataLink).GetRecord(), null);
                        if (element.HasElements)
                        {
                            endnote.Add(element);
                        }

                        break;
                    }
                case AcKind.Paragraph:
                    {
                        ChartElement tc = item as ChartElement;
                        // Paragraph-kind items are cast to ChartElement. The first and third
                        // builder arguments come from obp() and obq(), and obo() supplies the
                        // run-level format below. Each result is added only when it has children.
                        XElement bookmarkStart = this.BuildNodeElement(tc.obp(), null, tc.obq(), null);
                        if (bookmarkStart.HasElements)
                        {
                            endnote.Add(bookmarkStart);
                        }

                        XElement runProperties = this.BuildStyleElement((item as ChartElement).obo(), null);
                        if (runProperties.HasElements)
                        {
                            endnote.Add(runProperties);
                        }

                        break;
                    }
                case AcKind.List:
                    {
                        // No extra XML is written here. The item is wrapped in a new IndexedSlot
                        // through Z and appended to RenderedItems, where WriteSectionsPart later
                        // looks for its match. Nothing in this method clears the list first.
                        List<IndexedSlot> list = this.RenderedItems;
                        IndexedSlot iz = new IndexedSlot();
                        iz.Z(item as GradedSet);
                        list.Add(iz);
                        break;
                    }
                case AcKind.Table:
                    {
                        // A table-kind item gets five optional property groups, each kept only if
                        // non-empty, followed by one element per child row.
                        CompositeElement hj = item as CompositeElement;
                        XElement element2 = this.BuildSheetElement(hj.GetFootnote(), true);
                        if (element2.HasElements)
                        {
                            endnote.Add(element2);
                        }

                        XElement fillElement = this.BuildFillElement(hj.GetSidebar());
                        if (fillElement.HasElements)
                        {
                            endnote.Add(fillElement);
                        }

                        // WriteLineFormat fills an element it is given instead of returning one,
                        // so the element is created first and tested for children afterwards.
                        XElement lineElement = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351919925));
                        this.WriteLineFormat(lineElement, hj.GetBody());
                        if (lineElement.HasElements)
                        {
                            endnote.Add(lineElement);
                        }

                        XElement element3 = this.BuildNodeElement(hj.GetFooter(), null, null, null);
                        if (element3.HasElements)
                        {
                            endnote.Add(element3);
                        }

                        XElement styleElement = this.BuildStyleElement(hj.GetHeader(), null);
                        if (styleElement.HasElements)
                        {
                            endnote.Add(styleElement);
                        }

                        // Each row carries its Owner() kind as an attribute, then the same five
                        // groups as the table, in the same order.
                        foreach (StyleBundle row in hj.GetChildren())
                        {
                            XElement tableRow = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351924167));
                            XmlAttributeConverter.WriteAttribute<SeriesKind>(tableRow, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025658), row.Owner());
                            XElement rowSheet = this.BuildSheetElement(row.EffectStyle(), true);
                            if (rowSheet.HasElements)
                            {
                                tableRow.Add(rowSheet);
                            }

                            XElement rowFill = this.BuildFillElement(row.ShadowStyle());
                            if (rowFill.HasElements)
                            {
                                tableRow.Add(rowFill);
                            }

                            XElement rowLine = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351919925));
                            this.WriteLineFormat(rowLine, row.TextStyle());
                            if (rowLine.HasElements)
                            {
                                tableRow.Add(rowLine);
                            }

                            XElement rowNode = this.BuildNodeElement(row.LineStyle(), null, null, null);
                            if (rowNode.HasElements)
                            {
                                tableRow.Add(rowNode);
                            }

                            XElement rowStyle = this.BuildStyleElement(row.GetContext(), null);
                            if (rowStyle.HasElements)
                            {
                                tableRow.Add(rowStyle);
                            }

                            // HasElements ignores attributes, so a row whose five groups are all
                            // empty is dropped even though it carries the kind attribute.
                            if (tableRow.HasElements)
                            {
                                endnote.Add(tableRow);
                            }
                        }

                        break;
                    }
            }

            // The item element is appended to the root only after all its children are built.
            footnotes.Add(endnote);
        }

        using (Stream footnotesStream = footnotesPart.GetStream(FileMode.Create, FileAccess.ReadWrite))
        {
            footnotesDoc.Save(footnotesStream, SaveOptions.None);
            footnotesStream.Flush();
        }
    }

    /// <summary>
    /// Builds a settings part from the model's numbering, resource cache, font table and style
    /// sheet objects. Children are appended in a fixed order, and each block is guarded by its own
    /// condition. flag is computed once and gates two additions: an element near the top and an
    /// extra compatibility setting further down.
    /// </summary>
    private void WriteSettingsPart()
    {
        Uri uri = new Uri(EmbeddedStrings.GetString(-1351927080), UriKind.Relative);
        PackagePart packagePart = this.package.CreatePart(PackUriHelper.ResolvePartUri(this.documentPart.Uri, uri), EmbeddedStrings.GetString(-1351927097), CompressionOption.Normal);
        this.documentPart.CreateRelationship(uri, TargetMode.Internal, EmbeddedStrings.GetString(-1351915082));

        XDocument stylesDoc = XDocument.Parse(EmbeddedStrings.GetString(-1351932619));
        XElement styles = stylesDoc.FirstNode as XElement;

        XElement xElementLatentStyles = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1352020508), XmlNamespaces.DefaultNamespace);
        // This attribute is written on every call, even when Z() returns 0.
        XmlAttributeConverter.WriteAttribute<int>(xElementLatentStyles, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351923414), this.DocumentModel.GetNumbering().Z());
        // The value is written only when kpt() differs from the enum's default value, so a zero
        // value leaves it out.
        if (this.DocumentModel.GetNumbering().kpt() != default(DqKind))
        {
            XmlAttributeConverter.WriteDefaultAttribute<DqKind?>(xElementLatentStyles, XmlNamespaces.DefaultNamespace, this.DocumentModel.GetNumbering().kpt());
        }
        styles.Add(xElementLatentStyles);

        // True when the resource cache's Z() is positive. Reusing this one value keeps the early
        // element and the later compatibility setting in step.
        bool flag = this.DocumentModel.GetResourceCache().Z() > 0;
        if (flag)
        {
            styles.Add(XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351932726), XmlNamespaces.DefaultNamespace));
        }

        if (this.DocumentModel.GetNumbering().b())
        {
            styles.Add(XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351922074), XmlNamespaces.DefaultNamespace));
        }

        XElement tabStop = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351922029), XmlNamespaces.DefaultNamespace);
        // kpu() is converted from points to twips, and the (int) cast drops any fraction, so a
        // converted 710.4 is written as 710.
        XmlAttributeConverter.WriteDefaultAttribute<int>(tabStop, XmlNamespaces.DefaultNamespace, (int)UnitConverter2.ConvertUnits(this.DocumentModel.GetNumbering().kpu(), UnitKind.Point, UnitKind.Twip));
        styles.Add(tabStop);

        XElement kindElement = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351921988), XmlNamespaces.DefaultNamespace);
        // Unlike kpt(), kpw() is written with no default check.
        XmlAttributeConverter.WriteDefaultAttribute<F8Kind?>(kindElement, XmlNamespaces.DefaultNamespace, this.DocumentModel.GetNumbering().kpw());
        styles.Add(kindElement);

        // Both block groups and their reference elements are written only when Containers or
        // ContainerQueue has at least one entry.
        if (this.Containers.Count > 0 || this.ContainerQueue.Count > 0)
        {
            // kqc() is written first and kpx() second. Each is followed by its reference element
            // only when its oqa() is non-zero.
            this.WriteBlocks(styles, this.DocumentModel.GetNumbering().kqc(), true);
            if (this.DocumentModel.GetNumbering().kqc().oqa() != 0)
            {
                // The reference element is added to the root before its value is set. It is held
                // by reference, so the later attribute still appears in the saved output.
                XElement firstReference = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351924693), XmlNamespaces.TertiaryNamespace);
                styles.Add(firstReference);
                XmlAttributeConverter.WriteDefaultAttribute<int>(firstReference, XmlNamespaces.DefaultNamespace, this.DocumentModel.GetNumbering().kqc().oqa());
            }

            this.WriteBlocks(styles, this.DocumentModel.GetNumbering().kpx(), true);
            if (this.DocumentModel.GetNumbering().kpx().oqa() != 0)
            {
                XElement secondReference = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351924670), XmlNamespaces.TertiaryNamespace);
                styles.Add(secondReference);
                XmlAttributeConverter.WriteDefaultAttribute<int>(secondReference, XmlNamespaces.DefaultNamespace, this.DocumentModel.GetNumbering().kpx().oqa());
            }
        }

        // These two empty markers are added only when kpv() and U() return true.
        if (this.DocumentModel.GetNumbering().kpv())
        {
            styles.Add(XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351921954)));
        }

        if (this.DocumentModel.GetNumbering().U())
        {
            styles.Add(XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351922054)));
        }

        // The first two markers below are added when u() and C() are false, the opposite sense
        // from the y() check after them.
        XElement compatibility = XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351921978));
        if (!this.DocumentModel.GetNumbering().u())
        {
            compatibility.Add(XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351923364)));
        }

        if (!this.DocumentModel.GetNumbering().C())
        {
            compatibility.Add(XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351923337)));
        }

        if (this.DocumentModel.GetNumbering().y())
        {
            compatibility.Add(XmlNamespaces.ElementInDefault(EmbeddedStrings.GetString(-1351923314)));
        }

        // This setting is added on every call. It has two fixed strings and kqa() as its numeric
        // value.
        XElement compatSetting = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351923280), XmlNamespaces.DefaultNamespace);
        XmlAttributeConverter.WriteAttribute<string>(compatSetting, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025810), EmbeddedStrings.GetString(-1351923236));
        XmlAttributeConverter.WriteAttribute<string>(compatSetting, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351928524), EmbeddedStrings.GetString(-1351932685));
        XmlAttributeConverter.WriteAttribute<int>(compatSetting, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351910977), this.DocumentModel.GetNumbering().kqa());
        compatibility.Add(compatSetting);

        // Uses the same element name and second string as the setting above, but writes 1 in place
        // of kqa(). It appears only when flag is set.
        if (flag)
        {
            XElement extraSetting = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351923280), XmlNamespaces.DefaultNamespace);
            XmlAttributeConverter.WriteAttribute<string>(extraSetting, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025810), EmbeddedStrings.GetString(-1351932158));
            XmlAttributeConverter.WriteAttribute<string>(extraSetting, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351928524), EmbeddedStrings.GetString(-1351932685));
            XmlAttributeConverter.WriteAttribute<int>(extraSetting, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351910977), 1);
            compatibility.Add(extraSetting);
        }

        if (compatibility.HasElements)
        {
            styles.Add(compatibility);
        }

        // The protection element appears when any one of four conditions holds: C(), a non-default
        // Z(), u() or oou(). Inside it, C() is written as a bool even when false, while u() is
        // written only when true.
        if (this.DocumentModel.GetFontTable().C() || this.DocumentModel.GetFontTable().Z() != default(IwKind) || this.DocumentModel.GetFontTable().u() || this.DocumentModel.GetFontTable().oou())
        {
            XElement protection = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351921925), XmlNamespaces.DefaultNamespace);
            styles.Add(protection);

            if (this.DocumentModel.GetFontTable().Z() != default(IwKind))
            {
                XmlAttributeConverter.WriteAttribute<IwKind?>(protection, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351923214), this.DocumentModel.GetFontTable().Z());
            }

            XmlAttributeConverter.WriteAttribute<bool>(protection, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351923260), this.DocumentModel.GetFontTable().C());
            if (this.DocumentModel.GetFontTable().u())
            {
                XmlAttributeConverter.WriteAttribute<bool>(protection, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351923223), true);
            }

            if (this.DocumentModel.GetFontTable().oou())
            {
                // Each field of iyd is written as a separate attribute, exactly as stored on the
                // object.
                PasswordHash passwordHash = this.DocumentModel.GetFontTable().iyd;
                XmlAttributeConverter.WriteAttribute<string>(protection, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351923690), passwordHash.scheme);
                XmlAttributeConverter.WriteAttribute<string>(protection, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351923650), passwordHash.prefix);
                XmlAttributeConverter.WriteAttribute<string>(protection, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351923676), passwordHash.marker);
                XmlAttributeConverter.WriteAttribute<int>(protection, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351923635), passwordHash.version);
                XmlAttributeConverter.WriteAttribute<int>(protection, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351923595), passwordHash.iterationCount);
                XmlAttributeConverter.WriteAttribute<string>(protection, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351923554), passwordHash.hash);
                XmlAttributeConverter.WriteAttribute<string>(protection, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351923563), passwordHash.salt);
            }
        }

        // Same pattern as the font table block: u() is the only flag, and the hash fields come
        // from hdc when Z() is true.
        if (this.DocumentModel.GetStyleSheet().u() || this.DocumentModel.GetStyleSheet().Z())
        {
            XElement styleProtection = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351921952), XmlNamespaces.DefaultNamespace);
            styles.Add(styleProtection);

            if (this.DocumentModel.GetStyleSheet().u())
            {
                XmlAttributeConverter.WriteAttribute<bool>(styleProtection, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351923576), true);
            }

            if (this.DocumentModel.GetStyleSheet().Z())
            {
                PasswordHash passwordHash = this.DocumentModel.GetStyleSheet().hdc;
                XmlAttributeConverter.WriteAttribute<string>(styleProtection, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351923690), passwordHash.scheme);
                XmlAttributeConverter.WriteAttribute<string>(styleProtection, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351923650), passwordHash.prefix);
                XmlAttributeConverter.WriteAttribute<string>(styleProtection, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351923676), passwordHash.marker);
                XmlAttributeConverter.WriteAttribute<int>(styleProtection, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351923635), passwordHash.version);
                XmlAttributeConverter.WriteAttribute<int>(styleProtection, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351923595), passwordHash.iterationCount);
                XmlAttributeConverter.WriteAttribute<string>(styleProtection, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351923554), passwordHash.hash);
                XmlAttributeConverter.WriteAttribute<string>(styleProtection, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1351923563), passwordHash.salt);
            }
        }

        // The variables block appears only when kpz() has at least one pair. Each pair becomes a
        // child carrying the key as an attribute and the value as its default attribute, in the
        // order kpz() yields them. Neither key nor value passes through StripInvalidChars.
        if (this.DocumentModel.GetNumbering().kpz().Count > 0)
        {
            XElement variables = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351923446), XmlNamespaces.DefaultNamespace);
            styles.Add(variables);

            foreach (KeyValuePair<string, string> keyValuePair in this.DocumentModel.GetNumbering().kpz())
            {
                XElement variable = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351923530), XmlNamespaces.DefaultNamespace);
                XmlAttributeConverter.WriteAttribute<string>(variable, XmlNamespaces.DefaultNamespace, EmbeddedStrings.GetString(-1352025810), keyValuePair.Key);
                XmlAttributeConverter.WriteDefaultAttribute<string>(variable, XmlNamespaces.DefaultNamespace, keyValuePair.Value);
                variables.Add(variable);
            }
        }

        using (Stream packagePartStream = packagePart.GetStream(FileMode.Create, FileAccess.ReadWrite))
        {
            stylesDoc.Save(packagePartStream, SaveOptions.None);
            packagePartStream.Flush();
        }
    }

    /// <summary>
    /// Creates a part related to documentPart and saves the embedded template unchanged. No model
    /// data is added, and currentPart is not touched.
    /// </summary>
    private void WriteEmptyPart()
    {
        Uri uri = new Uri(EmbeddedStrings.GetString(-1351932121), UriKind.Relative);
        PackagePart coreDocPart = this.package.CreatePart(PackUriHelper.ResolvePartUri(this.documentPart.Uri, uri), EmbeddedStrings.GetString(-1351932079), CompressionOption.Normal);
        this.documentPart.CreateRelationship(uri, TargetMode.Internal, EmbeddedStrings.GetString(-1351915328));

        XDocument xml = XDocument.Parse(EmbeddedStrings.GetString(-1351931974));
        using (Stream stream2 = coreDocPart.GetStream(FileMode.Create, FileAccess.ReadWrite))
        {
            xml.Save(stream2, SaveOptions.None);
            stream2.Flush();
        }
    }

    private static string StripInvalidChars(string text)
    {
        return new string(text.Where(ItemFilters.IsPrintableChar ?? (ItemFilters.IsPrintableChar = ItemFilters.Instance.Z)).ToArray());
    }

    /// <summary>
    /// Writes the built-in summary properties into a package-level part. Each string property is
    /// written only when non-empty, after StripInvalidChars. The two dates are written only when
    /// they parse, and an unparseable date is skipped instead of being written raw.
    /// </summary>
    private void WriteCorePropertiesPart()
    {
        // This URI is used as given, not resolved against documentPart, and the relationship is
        // created on the package, so the part hangs off the package root.
        Uri uri = new Uri(EmbeddedStrings.GetString(-1351933600), UriKind.Relative);
        PackagePart packagePart = this.package.CreatePart(uri, EmbeddedStrings.GetString(-1351933559), CompressionOption.Normal);
        this.package.CreateRelationship(packagePart.Uri, TargetMode.Internal, EmbeddedStrings.GetString(-1351928769));

        XDocument metaDoc = XDocument.Parse(EmbeddedStrings.GetString(-1351933498));
        XElement prop = metaDoc.FirstNode as XElement;
        // Every lookup below indexes this map by BuiltInDocumentProperty; a missing or empty entry
        // just omits its element.
        BuiltInPropertyMap properties = this.DocumentModel.GetDocumentProperties().Z();

        if (!string.IsNullOrEmpty(properties[BuiltInDocumentProperty.Title]))
        {
            XElement titleElement = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1352025646), XmlNamespaces.PackageNamespace);
            titleElement.Value = StripInvalidChars(properties[BuiltInDocumentProperty.Title]);
            prop.Add(titleElement);
        }

        if (!string.IsNullOrEmpty(properties[BuiltInDocumentProperty.Subject]))
        {
            XElement subjectElement = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351909568), XmlNamespaces.PackageNamespace);
            subjectElement.Value = StripInvalidChars(properties[BuiltInDocumentProperty.Subject]);
            prop.Add(subjectElement);
        }

        if (!string.IsNullOrEmpty(properties[BuiltInDocumentProperty.Author]))
        {
            XElement xElementCreator = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351909518), XmlNamespaces.PackageNamespace);
            xElementCreator.Value = StripInvalidChars(properties[BuiltInDocumentProperty.Author]);
            prop.Add(xElementCreator);
        }

        if (!string.IsNullOrEmpty(properties[BuiltInDocumentProperty.Keywords]))
        {
            // Keywords uses ExchangeNamespace, as do LastSavedBy, Category and Status, while
            // Title, Subject, Author and Comments use PackageNamespace. Swapping them changes the
            // element's qualified name.
            XElement keywordsElement = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351909446), XmlNamespaces.ExchangeNamespace);
            keywordsElement.Value = StripInvalidChars(properties[BuiltInDocumentProperty.Keywords]);
            prop.Add(keywordsElement);
        }

        if (!string.IsNullOrEmpty(properties[BuiltInDocumentProperty.Comments]))
        {
            XElement commentsElement = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351909425), XmlNamespaces.PackageNamespace);
            commentsElement.Value = StripInvalidChars(properties[BuiltInDocumentProperty.Comments]);
            prop.Add(commentsElement);
        }

        if (!string.IsNullOrEmpty(properties[BuiltInDocumentProperty.LastSavedBy]))
        {
            XElement lastSavedByElement = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351909379), XmlNamespaces.ExchangeNamespace);
            lastSavedByElement.Value = StripInvalidChars(properties[BuiltInDocumentProperty.LastSavedBy]);
            prop.Add(lastSavedByElement);
        }

        DateTime dateTime;
        // The string is parsed with a new DateTimeFormatInfo, which is culture-independent, so the
        // machine's culture does not affect the read. AdjustToUniversal converts to UTC only when
        // the string carries a time zone designator; otherwise the value is kept as parsed.
        if (!string.IsNullOrEmpty(properties[BuiltInDocumentProperty.DateContentCreated]) && DateTime.TryParse(properties[BuiltInDocumentProperty.DateContentCreated], new DateTimeFormatInfo(), DateTimeStyles.AdjustToUniversal, out dateTime))
        {
            // Formatting uses an embedded format string with InvariantInfo, so the output text
            // does not depend on the current culture. Dates skip StripInvalidChars because
            // ToString produces their text.
            string value = dateTime.ToString(EmbeddedStrings.GetString(-1351933133), DateTimeFormatInfo.InvariantInfo);
            XElement createdElement = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351909532), XmlNamespaces.GraphNamespace);
            // Both date elements get the same fixed attribute in KeyNamespace.
            XmlAttributeConverter.WriteAttribute<string>(createdElement, XmlNamespaces.KeyNamespace, EmbeddedStrings.GetString(-1352025658), EmbeddedStrings.GetString(-1351933102));
            createdElement.Value = value;
            prop.Add(createdElement);
        }

        DateTime dateTime2;
        if (!string.IsNullOrEmpty(properties[BuiltInDocumentProperty.DateLastSaved]) && DateTime.TryParse(properties[BuiltInDocumentProperty.DateLastSaved], new DateTimeFormatInfo(), DateTimeStyles.AdjustToUniversal, out dateTime2))
        {
            string value2 = dateTime2.ToString(EmbeddedStrings.GetString(-1351933133), DateTimeFormatInfo.InvariantInfo);
            XElement modifiedElement = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351909459), XmlNamespaces.GraphNamespace);
            XmlAttributeConverter.WriteAttribute<string>(modifiedElement, XmlNamespaces.KeyNamespace, EmbeddedStrings.GetString(-1352025658), EmbeddedStrings.GetString(-1351933102));
            modifiedElement.Value = value2;
            prop.Add(modifiedElement);
        }

        if (!string.IsNullOrEmpty(properties[BuiltInDocumentProperty.Category]))
        {
            XElement categoryElement = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351909412), XmlNamespaces.ExchangeNamespace);
            categoryElement.Value = StripInvalidChars(properties[BuiltInDocumentProperty.Category]);
            prop.Add(categoryElement);
        }

        if (!string.IsNullOrEmpty(properties[BuiltInDocumentProperty.Status]))
        {
            XElement statusElement = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351909402), XmlNamespaces.ExchangeNamespace);
            statusElement.Value = StripInvalidChars(properties[BuiltInDocumentProperty.Status]);
            prop.Add(statusElement);
        }

        using (Stream stream = packagePart.GetStream(FileMode.Create, FileAccess.ReadWrite))
        {
            metaDoc.Save(stream, SaveOptions.None);
            stream.Flush();
        }
    }

    /// <summary>
    /// Writes a package-level part whose first child is always present and is built from assembly
    /// info. Optional elements for the other built-in properties follow. These elements use a
    /// namespace taken from an embedded string rather than from XmlNamespaces, and count-like
    /// values such as Pages or Words are written as the stored strings after StripInvalidChars.
    /// </summary>
    private void WriteExtendedPropertiesPart()
    {
        Uri uri = new Uri(EmbeddedStrings.GetString(-1351933057), UriKind.Relative);
        PackagePart packagePart = this.package.CreatePart(uri, EmbeddedStrings.GetString(-1351933081), CompressionOption.Normal);
        this.package.CreateRelationship(packagePart.Uri, TargetMode.Internal, EmbeddedStrings.GetString(-1351928733));

        XDocument meta = XDocument.Parse(EmbeddedStrings.GetString(-1351932965));
        XElement prop = meta.FirstNode as XElement;
        BuiltInPropertyMap properties = this.DocumentModel.GetDocumentProperties().Z();
        XNamespace xnamespace = EmbeddedStrings.GetString(-1351909616);

        XElement element = new XElement(xnamespace + EmbeddedStrings.GetString(-1351933266));
        string value;
        string value2;
        string value3;
        // The first two out values are joined by an embedded separator to form the always-present
        // element's text.
        LicenseValidator.GetAssemblyInfo(out value, out value2, out value3);
        element.Value = value + EmbeddedStrings.GetString(-1352011435) + value2;
        prop.Add(element);

        if (!string.IsNullOrEmpty(properties[BuiltInDocumentProperty.Manager]))
        {
            XElement element2 = new XElement(xnamespace + EmbeddedStrings.GetString(-1351921908));
            element2.Value = StripInvalidChars(properties[BuiltInDocumentProperty.Manager]);
            prop.Add(element2);
        }

        if (!string.IsNullOrEmpty(properties[BuiltInDocumentProperty.Company]))
        {
            XElement element3 = new XElement(xnamespace + EmbeddedStrings.GetString(-1351921858));
            element3.Value = StripInvalidChars(properties[BuiltInDocumentProperty.Company]);
            prop.Add(element3);
        }

        if (!string.IsNullOrEmpty(properties[BuiltInDocumentProperty.HyperlinkBase]))
        {
            XElement element4 = new XElement(xnamespace + EmbeddedStrings.GetString(-1351921872));
            element4.Value = StripInvalidChars(properties[BuiltInDocumentProperty.HyperlinkBase]);
            prop.Add(element4);
        }

        if (!string.IsNullOrEmpty(properties[BuiltInDocumentProperty.Pages]))
        {
            XElement element5 = new XElement(xnamespace + EmbeddedStrings.GetString(-1351921828));
            element5.Value = StripInvalidChars(properties[BuiltInDocumentProperty.Pages]);
            prop.Add(element5);
        }

        if (!string.IsNullOrEmpty(properties[BuiltInDocumentProperty.Words]))
        {
            XElement element6 = new XElement(xnamespace + EmbeddedStrings.GetString(-1351921840));
            element6.Value = StripInvalidChars(properties[BuiltInDocumentProperty.Words]);
            prop.Add(element6);
        }

        if (!string.IsNullOrEmpty(properties[BuiltInDocumentProperty.Characters]))
        {
            XElement element7 = new XElement(xnamespace + EmbeddedStrings.GetString(-1351921800));
            element7.Value = StripInvalidChars(properties[BuiltInDocumentProperty.Characters]);
            prop.Add(element7);
        }

        if (!string.IsNullOrEmpty(properties[BuiltInDocumentProperty.CharactersWithSpaces]))
        {
            XElement element8 = new XElement(xnamespace + EmbeddedStrings.GetString(-1351921770));
            element8.Value = StripInvalidChars(properties[BuiltInDocumentProperty.CharactersWithSpaces]);
            prop.Add(element8);
        }

        if (!string.IsNullOrEmpty(properties[BuiltInDocumentProperty.Lines]))
        {
            XElement element9 = new XElement(xnamespace + EmbeddedStrings.GetString(-1351921852));
            element9.Value = StripInvalidChars(properties[BuiltInDocumentProperty.Lines]);
            prop.Add(element9);
        }

        if (!string.IsNullOrEmpty(properties[BuiltInDocumentProperty.Paragraphs]))
        {
            XElement element10 = new XElement(xnamespace + EmbeddedStrings.GetString(-1351921815));
            element10.Value = StripInvalidChars(properties[BuiltInDocumentProperty.Paragraphs]);
            prop.Add(element10);
        }

        using (Stream stream = packagePart.GetStream(FileMode.Create, FileAccess.ReadWrite))
        {
            meta.Save(stream, SaveOptions.None);
            stream.Flush();
        }
    }

    /// <summary>
    /// Writes each custom property from joi() as a child of the root, and picks the value element
    /// by the value's runtime type. int, double, string, DateTime and bool are handled. Any other
    /// value, including null, reaches continue before any element is built or any id is used.
    /// </summary>
    private void WriteCustomPropertiesPart()
    {
        Uri uri = new Uri(EmbeddedStrings.GetString(-1351933220), UriKind.Relative);
        PackagePart coreDocPart = this.package.CreatePart(uri, EmbeddedStrings.GetString(-1351933245), CompressionOption.Normal);
        this.package.CreateRelationship(coreDocPart.Uri, TargetMode.Internal, EmbeddedStrings.GetString(-1351928014));

        XDocument coreDoc = XDocument.Parse(EmbeddedStrings.GetString(-1351930567));
        XElement properties = coreDoc.FirstNode as XElement;
        XNamespace propertyNamespace = EmbeddedStrings.GetString(-1351921731);

        // num starts at 1 and is incremented before it is written, so the first property gets id
        // 2. Skipped values use no number; for values int, null and string, the written ids are 2
        // and 3.
        int num = 1;
        foreach (KeyValuePair<string, object> keyValuePair in this.DocumentModel.GetDocumentProperties().joi())
        {
            XElement valueElement;
            if (keyValuePair.Value is int)
            {
                valueElement = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351922146), XmlNamespaces.TemplateNamespace);
                // The int case uses the parameterless ToString, which formats with the current
                // culture, while the double case uses this.numberFormat.
                valueElement.Value = ((int)keyValuePair.Value).ToString();
            }
            else if (keyValuePair.Value is double)
            {
                valueElement = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351922153), XmlNamespaces.TemplateNamespace);
                valueElement.Value = ((double)keyValuePair.Value).ToString(this.numberFormat);
            }
            else if (keyValuePair.Value is string)
            {
                valueElement = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351922126), XmlNamespaces.TemplateNamespace);
                valueElement.Value = StripInvalidChars((string)keyValuePair.Value);
            }
            else if (keyValuePair.Value is DateTime)
            {
                valueElement = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351922164), XmlNamespaces.TemplateNamespace);
                DateTime dateTime = (DateTime)keyValuePair.Value;
                // Unlike the core properties, the value is formatted as held, with no UTC
                // conversion, using the same embedded format string.
                valueElement.Value = dateTime.ToString(EmbeddedStrings.GetString(-1351933133), DateTimeFormatInfo.InvariantInfo);
            }
            else
            {
                if (!(keyValuePair.Value is bool))
                {
                    continue;
                }

                // A bool becomes one of two fixed strings, chosen by the value.
                valueElement = XmlNamespaces.ElementInNamespace(EmbeddedStrings.GetString(-1351922126), XmlNamespaces.TemplateNamespace);
                bool flag = (bool)keyValuePair.Value;
                valueElement.Value = (flag ? EmbeddedStrings.GetString(-1352035337) : EmbeddedStrings.GetString(-1352035389));
            }

            // The wrapper is appended to the root before its attributes are set. Because the
            // element is held by reference, the attributes written next still reach the saved
            // document.
            XElement item = new XElement(propertyNamespace + EmbeddedStrings.GetString(-1351921681));
            item.Add(valueElement);
            properties.Add(item);

            XmlAttributeConverter.WriteAttributeNoNs<string>(item, EmbeddedStrings.GetString(-1351930866), EmbeddedStrings.GetString(-1351930878));
            XmlAttributeConverter.WriteAttributeNoNs<int>(item, EmbeddedStrings.GetString(-1351930793),
                num = num + 1);
            // The key is written unchanged; only string values pass through StripInvalidChars.
            XmlAttributeConverter.WriteAttributeNoNs<string>(item, EmbeddedStrings.GetString(-1352025810), keyValuePair.Key);
        }

        using (Stream stream = coreDocPart.GetStream(FileMode.Create, FileAccess.ReadWrite))
        {
            coreDoc.Save(stream, SaveOptions.None);
            stream.Flush();
        }
    }
}
