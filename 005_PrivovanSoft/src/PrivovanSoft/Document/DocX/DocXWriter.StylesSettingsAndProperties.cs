/*
 * Builds the package parts that sit around the main WordprocessingML body: styles, settings, web
 * settings, extended/core/custom document properties, and one part per header and footer. Each
 * writer follows the same pattern. It creates a part (usually relating it to the main document
 * part or to the package), parses an XML template from Resources, and appends elements derived
 * from the document model to the template's root. It then saves the result into the part's stream.
 * The styles, header and footer writers set the shared currentPart field before calling the block
 * and format helpers, and the header and footer writers also reset nextHeaderFooterId for each
 * part.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace PrivovanSoft.Document.DocX
{
    using PrivovanSoft.Document.Fields;
    using PrivovanSoft.Document.Tables;

    internal partial class DocXWriter : IDocumentWriter
    {
        private void WriteStyles()
        {
            // The relationship from the main document part stores this URI as given, while the
            // part itself is created at the URI resolved against the main part's URI.
            Uri u = new Uri("/word/styles.xml", UriKind.Relative);
            PackagePart part = package.CreatePart(PackUriHelper.ResolvePartUri(mainDocumentPart.Uri, u), @"application/vnd.openxmlformats-officedocument.wordprocessingml.styles+xml");
            mainDocumentPart.CreateRelationship(u, TargetMode.Internal, @"http://schemas.openxmlformats.org/officeDocument/2006/relationships/styles");

            // The template supplies the fixed skeleton. Its first node is taken as the root
            // element, so everything added below lands after the template's existing children.
            XDocument stylesDoc = XDocument.Parse(Resources.StylesXml);
            XElement stylesRoot = stylesDoc.FirstNode as XElement;

            // currentPart is assigned before any helper runs, as the header and footer writers do
            // for their own parts, so that shared writer state points at the styles part while its
            // content is built.
            this.currentPart = part;
            this.writeDocDefaultsAndLatentStyle(stylesRoot);

            XElement styleElem;
            // Each model style becomes one w:style element, appended to the root in the order of
            // document.Styles after the defaults and latent styles.
            foreach (var style in this.document.Styles)
            {
                styleElem = xmlns.xe_w("style");
                DocXProperty.SetAttr<StyleType?>(styleElem, xmlns.w, "type", style.StyleType);
                // The style's Name serves as both styleId and displayed name, so basedOn below can
                // refer to a base style by that same Name.
                DocXProperty.SetAttr<string>(styleElem, xmlns.w, "styleId", style.Name);
                DocXProperty.AddValProperty<string>(styleElem, xmlns.w, "name", style.Name);
                // w:default is written only for default styles; other styles get no default
                // attribute at all rather than a false one.
                if (style.IsDefault)
                {
                    DocXProperty.SetAttr<Boolean>(styleElem, xmlns.w, "default", true);
                }

                // qFormat is added to every style without any condition.
                styleElem.Add(xmlns.xe_w("qFormat"));

                if (style.BaseStyle != null)
                    DocXProperty.AddValProperty<string>(styleElem, xmlns.w, "basedOn", style.BaseStyle.Name);

                // Property blocks are appended in a fixed order per type, and each is kept only if
                // the helper produced child elements, so a style with no formatting stays a bare
                // header. A StyleType other than these three cases gets no property elements.
                switch (style.StyleType)
                {
                    case StyleType.Character:
                        {
                            XElement charProps = this.writeCharFormatProperties((style as CharacterStyle).CharacterFormat, null);
                            if (charProps.HasElements)
                                styleElem.Add(charProps);

                            break;
                        }
                    case StyleType.Paragraph:
                        {
                            ParagraphStyle paraStyle = style as ParagraphStyle;
                            // Paragraph styles pass their ListFormat into the paragraph
                            // properties, whereas table styles below pass null in that slot.
                            XElement paraProps = this.writeParagraphFormatProperties(paraStyle.ParagraphFormat, null, paraStyle.ListFormat, null);
                            if (paraProps.HasElements)
                                styleElem.Add(paraProps);

                            XElement charProps = this.writeCharFormatProperties((style as ParagraphStyle).CharacterFormat, null);
                            if (charProps.HasElements)
                                styleElem.Add(charProps);

                            break;
                        }
                    case StyleType.Table:
                        {
                            TableStyle tblStyle = style as TableStyle;

                            // The second argument is true both here and for every conditional
                            // format below.
                            XElement tblProps = this.writeTableFormatProperties(tblStyle.TableFormat, true);
                            if (tblProps.HasElements)
                                styleElem.Add(tblProps);

                            XElement rowProps = this.writeRowFormatProperties(tblStyle.RowFormat);
                            if (rowProps.HasElements)
                                styleElem.Add(rowProps);

                            // Unlike the other helpers, the cell writer fills an element supplied
                            // by the caller, so the tcPr container is created here and kept only
                            // if it was filled.
                            XElement cellElemOfStyle = xmlns.xe_w("tcPr");
                            this.writeCellFormatProperties(cellElemOfStyle, tblStyle.CellFormat);
                            if (cellElemOfStyle.HasElements)
                                styleElem.Add(cellElemOfStyle);

                            XElement paraProps = this.writeParagraphFormatProperties(tblStyle.ParagraphFormat, null, null, null);
                            if (paraProps.HasElements)
                                styleElem.Add(paraProps);

                            XElement charProps = this.writeCharFormatProperties(tblStyle.CharacterFormat, null);
                            if (charProps.HasElements)
                                styleElem.Add(charProps);

                            // Each conditional format becomes a w:tblStylePr keyed by its
                            // FormatType. It carries the same five property groups in the same
                            // order as the base table style. A format whose groups are all empty
                            // adds nothing.
                            foreach (TableStyleFormat format in tblStyle.ConditionalFormats)
                            {
                                XElement tblStyleProp = xmlns.xe_w("tblStylePr");
                                DocXProperty.SetAttr<TableStyleFormatType>(tblStyleProp, xmlns.w, "type", format.FormatType);

                                // Table Properties for conditional formats
                                XElement tblProps2 = this.writeTableFormatProperties(format.TableFormat, true);
                                if (tblProps2.HasElements)
                                    tblStyleProp.Add(tblProps2);

                                // Row Properties for conditional formats
                                XElement rowProps2 = this.writeRowFormatProperties(format.RowFormat);
                                if (rowProps2.HasElements)
                                    tblStyleProp.Add(rowProps2);

                                // Cell Properties for conditional formats
                                XElement cellElemOfStyle2 = xmlns.xe_w("tcPr");
                                this.writeCellFormatProperties(cellElemOfStyle2, format.CellFormat);
                                if (cellElemOfStyle2.HasElements)
                                    tblStyleProp.Add(cellElemOfStyle2);

                                // Paragraphs
                                XElement paraProps2 = this.writeParagraphFormatProperties(format.ParagraphFormat, null, null, null);
                                if (paraProps2.HasElements)
                                    tblStyleProp.Add(paraProps2);

                                // Texts
                                XElement charProps3 = this.writeCharFormatProperties(format.CharacterFormat, null);
                                if (charProps3.HasElements)
                                    tblStyleProp.Add(charProps3);

                                if (tblStyleProp.HasElements)
                                    styleElem.Add(tblStyleProp);
                            }
                            break;
                        }
                }

                // The style element is attached only after all its children are built.
                stylesRoot.Add(styleElem);
            }

            // FileMode.Create writes the part's stream from the start. The stream is disposed at
            // the end of the using block after flushing.
            using (Stream stream = part.GetStream(FileMode.Create, FileAccess.ReadWrite))
            {
                stylesDoc.Save(stream, SaveOptions.None);
                stream.Flush();
            }
        }

        private void WriteSettings()
        {
            Uri u = new Uri("/word/settings.xml", UriKind.Relative);
            PackagePart part = package.CreatePart(PackUriHelper.ResolvePartUri(mainDocumentPart.Uri, u), @"application/vnd.openxmlformats-officedocument.wordprocessingml.settings+xml");
            mainDocumentPart.CreateRelationship(u, TargetMode.Internal, @"http://schemas.openxmlformats.org/officeDocument/2006/relationships/settings");

            // Every element below is appended after the template's own children, so the output
            // order follows the order of the statements in this method.
            XDocument settingsDoc = XDocument.Parse(Resources.SettingsXml);
            XElement root = (settingsDoc.FirstNode as XElement);

            var zoom = xmlns.xe("zoom", xmlns.w);
            DocXProperty.SetAttr<int>(zoom, xmlns.w, "percent", document.Settings.ZoomPercentage);
            // The val attribute is written only when ZoomType compares unequal to 0; the percent
            // attribute is always written.
            if (document.Settings.ZoomType != 0)
                DocXProperty.SetValAttr<ZoomType?>(zoom, xmlns.w, document.Settings.ZoomType);
            root.Add(zoom);

            // The font check is computed once because it drives two outputs: embedTrueTypeFonts
            // here and the adjustLineHeightInTable compatibility setting further down.
            bool hasFonts = document.EmbeddedFonts.GetFonts().Count() > 0;
            if (hasFonts)
                root.Add(xmlns.xe("embedTrueTypeFonts", xmlns.w));
            if (document.Settings.TrackRevisions)
                root.Add(xmlns.xe("trackRevisions", xmlns.w));

            var tabStop = xmlns.xe("defaultTabStop", xmlns.w);
            // DefaultTabStop is held in points and written in twips (20 per point), truncated by
            // the int cast. For example, 36 pt becomes 720, and 35.52 pt becomes 710.4, written as
            // 710.
            DocXProperty.SetValAttr(tabStop, xmlns.w, (int)LengthUnitConverter.Convert(document.Settings.DefaultTabStop, LengthUnit.Point, LengthUnit.Twip));
            root.Add(tabStop);
            var unit = xmlns.xe("characterSpacingControl", xmlns.w);
            DocXProperty.SetValAttr<CharacterSpacingControl?>(unit, xmlns.w, document.Settings.CharacterSpacingControl);
            root.Add(unit);

            // Note properties are emitted only when at least one footnote or endnote was
            // collected, so a document without notes keeps the template's defaults.
            if (notesList.Count > 0 || endnotesList.Count > 0)
            {
                // XML schema contains both footnotePr and endnotePr in a single "settings" section.
                this.writeNoteProperties(root, document.Settings.Footnote, true);
                // A ColumnCount of 0 omits the column element. Otherwise the element is in the w15
                // namespace while its val attribute stays in the w namespace.
                if (document.Settings.Footnote.ColumnCount != 0)
                {
                    var columns = xmlns.xe("footnoteColumns", xmlns.w15);
                    root.Add(columns);
                    DocXProperty.SetValAttr(columns, xmlns.w, document.Settings.Footnote.ColumnCount);
                }
                this.writeNoteProperties(root, document.Settings.Endnote, true);
                if (document.Settings.Endnote.ColumnCount != 0)
                {
                    var columns = xmlns.xe("endnoteColumns", xmlns.w15);
                    root.Add(columns);
                    DocXProperty.SetValAttr(columns, xmlns.w, document.Settings.Endnote.ColumnCount);
                }
            }

            if (document.Settings.HasFacingPages)
                root.Add(xmlns.xe_w("evenAndOddHeaders"));
            if (document.Settings.MirrorMargins)
                root.Add(xmlns.xe_w("mirrorMargins"));

            var compats = xmlns.xe_w("compat");
            // The model flags are phrased positively but the schema elements are negative, so each
            // element is added when its flag is false.
            if (!document.Settings.UseIndentAsNumberingTabStop)
                compats.Add(xmlns.xe_w("doNotUseIndentAsNumberingTabStop"));
            if (!document.Settings.UseHtmlParagraphAutoSpacing)
                compats.Add(xmlns.xe_w("doNotUseHTMLParagraphAutoSpacing"));
            if (document.Settings.SplitPageBreakAndParagraphMark)
                compats.Add(xmlns.xe_w("splitPgBreakAndParaMark"));

            // The compatibilityMode setting is always appended with the document's
            // CompatibilityMode value, so compat always ends up with at least this child.
            var compat = xmlns.xe("compatSetting", xmlns.w);
            DocXProperty.SetAttr(compat, xmlns.w, "name", "compatibilityMode");
            DocXProperty.SetAttr(compat, xmlns.w, "uri", "http://schemas.microsoft.com/office/word");
            DocXProperty.SetAttr(compat, xmlns.w, "val", document.Settings.CompatibilityMode);
            compats.Add(compat);

            if (hasFonts)
            {
                var cf = xmlns.xe("compatSetting", xmlns.w);
                DocXProperty.SetAttr(cf, xmlns.w, "name", "adjustLineHeightInTable");
                DocXProperty.SetAttr(cf, xmlns.w, "uri", "http://schemas.microsoft.com/office/word");
                DocXProperty.SetAttr(cf, xmlns.w, "val", 1);
                compats.Add(cf);
            }

            if (compats.HasElements)
                root.Add(compats);

            // documentProtection is created when any one of the four edit-protection conditions
            // holds. Within it, enforcement is always written, edit only for a real restriction,
            // and formatting only when true.
            if ((document.EditProtection.EnforceEditingRestriction || document.EditProtection.EditingRestriction != EditingRestrictionType.NoRestriction
                 || document.EditProtection.LimitFormatting || document.EditProtection.HasPassword))
            {
                var enforceEditing = xmlns.xe("documentProtection", xmlns.w);
                root.Add(enforceEditing);
                if (document.EditProtection.EditingRestriction != EditingRestrictionType.NoRestriction)
                    DocXProperty.SetAttr<EditingRestrictionType?>(enforceEditing, xmlns.w, "edit", document.EditProtection.EditingRestriction);
                DocXProperty.SetAttr<Boolean>(enforceEditing, xmlns.w, "enforcement", document.EditProtection.EnforceEditingRestriction);

                if (document.EditProtection.LimitFormatting)
                    DocXProperty.SetAttr<Boolean>(enforceEditing, xmlns.w, "formatting", document.EditProtection.LimitFormatting);
                // When a password is set, the stored protection values are copied attribute by
                // attribute. The writer does no hashing here, so Hash and Salt must already be
                // computed on the model.
                if (document.EditProtection.HasPassword)
                {
                    DocumentProtection prot = document.EditProtection.Protection;

                    DocXProperty.SetAttr(enforceEditing, xmlns.w, "cryptProviderType", prot.CryptProviderType);
                    DocXProperty.SetAttr(enforceEditing, xmlns.w, "cryptAlgorithmClass", prot.CryptAlgorithmClass);
                    DocXProperty.SetAttr(enforceEditing, xmlns.w, "cryptAlgorithmType", prot.CryptAlgorithmType);
                    DocXProperty.SetAttr(enforceEditing, xmlns.w, "cryptAlgorithmSid", prot.CryptAlgorithmSid);
                    DocXProperty.SetAttr(enforceEditing, xmlns.w, "cryptSpinCount", prot.CryptSpinCount);
                    DocXProperty.SetAttr(enforceEditing, xmlns.w, "hash", prot.Hash);
                    DocXProperty.SetAttr(enforceEditing, xmlns.w, "salt", prot.Salt);
                }
            }
            // writeProtection is written when read-only is recommended or a password exists.
            // recommended appears only when true, and the crypt attributes come from
            // WriteProtection.Protection, not from EditProtection.
            if (document.WriteProtection.ReadOnlyRecommended || document.WriteProtection.HasPassword)
            {
                var passwordToModify = xmlns.xe("writeProtection", xmlns.w);
                root.Add(passwordToModify);
                if (document.WriteProtection.ReadOnlyRecommended)
                    DocXProperty.SetAttr<Boolean>(passwordToModify, xmlns.w, "recommended", true);
                if (document.WriteProtection.HasPassword)
                {
                    DocumentProtection prot = document.WriteProtection.Protection;
                    DocXProperty.SetAttr(passwordToModify, xmlns.w, "cryptProviderType", prot.CryptProviderType);
                    DocXProperty.SetAttr(passwordToModify, xmlns.w, "cryptAlgorithmClass", prot.CryptAlgorithmClass);
                    DocXProperty.SetAttr(passwordToModify, xmlns.w, "cryptAlgorithmType", prot.CryptAlgorithmType);
                    DocXProperty.SetAttr(passwordToModify, xmlns.w, "cryptAlgorithmSid", prot.CryptAlgorithmSid);
                    DocXProperty.SetAttr(passwordToModify, xmlns.w, "cryptSpinCount", prot.CryptSpinCount);
                    DocXProperty.SetAttr(passwordToModify, xmlns.w, "hash", prot.Hash);
                    DocXProperty.SetAttr(passwordToModify, xmlns.w, "salt", prot.Salt);
                }
            }

            // docVars is emitted only for a non-empty variable set. Each key/value pair becomes a
            // docVar with name and val attributes, in the collection's enumeration order.
            if (document.Settings.Variables.Count > 0)
            {
                XElement docVars = xmlns.xe("docVars", xmlns.w);
                root.Add(docVars);

                foreach (var pair in document.Settings.Variables)
                {
                    XElement docVar = xmlns.xe("docVar", xmlns.w);
                    DocXProperty.SetAttr<string>(docVar, xmlns.w, "name", pair.Key);
                    DocXProperty.SetValAttr(docVar, xmlns.w, pair.Value);
                    docVars.Add(docVar);
                }
            }

            using (Stream stream = part.GetStream(FileMode.Create, FileAccess.ReadWrite))
            {
                settingsDoc.Save(stream, SaveOptions.None);
                stream.Flush();
            }
        }

        private void WriteWebSettings()
        {
            Uri u = new Uri("/word/webSettings.xml", UriKind.Relative);
            PackagePart part = package.CreatePart(PackUriHelper.ResolvePartUri(mainDocumentPart.Uri, u), @"application/vnd.openxmlformats-officedocument.wordprocessingml.webSettings+xml");
            mainDocumentPart.CreateRelationship(u, TargetMode.Internal, @"http://schemas.openxmlformats.org/officeDocument/2006/relationships/webSettings");

            // The web settings template is stored unchanged; no document data is added to it.
            XDocument webSettingsDoc = XDocument.Parse(Resources.WebSettingsXml);

            using (Stream stream = part.GetStream(FileMode.Create, FileAccess.ReadWrite))
            {
                webSettingsDoc.Save(stream, SaveOptions.None);
                stream.Flush();
            }
        }

        private void WriteAppProperties()
        {
            // Unlike the word parts, the property parts are created at absolute package URIs and
            // related from the package itself rather than from the main document part.
            PackagePart part = package.CreatePart(new Uri("/docProps/app.xml", UriKind.Relative), @"application/vnd.openxmlformats-officedocument.extended-properties+xml");
            package.CreateRelationship(part.Uri, TargetMode.Internal, @"http://schemas.openxmlformats.org/officeDocument/2006/relationships/extended-properties");

            XDocument appPropertiesDoc = XDocument.Parse(Resources.AppPropertiesXml);

            XElement root = (appPropertiesDoc.FirstNode as XElement);
            XNamespace ns = @"http://schemas.openxmlformats.org/officeDocument/2006/extended-properties";

            //1. Write the current version of the library.
            XElement application = new XElement(ns + "Application");
            string assemblyName, assemblyVersion, legalText;
            LicensingV23.GetAssemblyNameAndVersion(out assemblyName, out assemblyVersion, out legalText);
            application.Value = assemblyName + " " + assemblyVersion;
            root.Add(application);

            BuiltInDocumentPropertiesDictionary props = this.document.Properties.BuiltIn;

            // Each built-in property is written only when its string is non-empty, and the value
            // is copied as text without conversion, so Pages, Words and similar counts go out
            // exactly as stored.
            if (!string.IsNullOrEmpty(props[BuiltInDocumentProperty.Manager]))
            {
                var manager = new XElement(ns + "Manager");
                manager.Value = props[BuiltInDocumentProperty.Manager];
                root.Add(manager);
            }
            if (!string.IsNullOrEmpty(props[BuiltInDocumentProperty.Company]))
            {
                var company = new XElement(ns + "Company");
                company.Value = props[BuiltInDocumentProperty.Company];
                root.Add(company);
            }
            if (!string.IsNullOrEmpty(props[BuiltInDocumentProperty.HyperlinkBase]))
            {
                var hyperlinkbase = new XElement(ns + "HyperlinkBase");
                hyperlinkbase.Value = props[BuiltInDocumentProperty.HyperlinkBase];
                root.Add(hyperlinkbase);
            }
            if (!string.IsNullOrEmpty(props[BuiltInDocumentProperty.Pages]))
            {
                var pages = new XElement(ns + "Pages");
                pages.Value = props[BuiltInDocumentProperty.Pages];
                root.Add(pages);
            }
            if (!string.IsNullOrEmpty(props[BuiltInDocumentProperty.Words]))
            {
                var words = new XElement(ns + "Words");
                words.Value = props[BuiltInDocumentProperty.Words];
                root.Add(words);
            }
            if (!string.IsNullOrEmpty(props[BuiltInDocumentProperty.Characters]))
            {
                var characters = new XElement(ns + "Characters");
                characters.Value = props[BuiltInDocumentProperty.Characters];
                root.Add(characters);
            }
            if (!string.IsNullOrEmpty(props[BuiltInDocumentProperty.CharactersWithSpaces]))
            {
                var charactersWithSpaces = new XElement(ns + "CharactersWithSpaces");
                charactersWithSpaces.Value = props[BuiltInDocumentProperty.CharactersWithSpaces];
                root.Add(charactersWithSpaces);
            }
            if (!string.IsNullOrEmpty(props[BuiltInDocumentProperty.Lines]))
            {
                var lines = new XElement(ns + "Lines");
                lines.Value = props[BuiltInDocumentProperty.Lines];
                root.Add(lines);
            }
            if (!string.IsNullOrEmpty(props[BuiltInDocumentProperty.Paragraphs]))
            {
                var paragraphs = new XElement(ns + "Paragraphs");
                paragraphs.Value = props[BuiltInDocumentProperty.Paragraphs];
                root.Add(paragraphs);
            }

            using (Stream stream = part.GetStream(FileMode.Create, FileAccess.ReadWrite))
            {
                appPropertiesDoc.Save(stream, SaveOptions.None);
                stream.Flush();
            }
        }

        private void WriteCorestuff()
        {
            PackagePart part = package.CreatePart(new Uri("/docProps/core.xml", UriKind.Relative), @"application/vnd.openxmlformats-package.core-properties+xml");
            package.CreateRelationship(part.Uri, TargetMode.Internal, @"http://schemas.openxmlformats.org/package/2006/relationships/metadata/core-properties");

            XDocument corePropertiesDoc = XDocument.Parse(Resources.CorePropertiesXml);

            XElement root = (corePropertiesDoc.FirstNode as XElement);

            BuiltInDocumentPropertiesDictionary props = this.document.Properties.BuiltIn;

            // Model property names map onto different core elements: Author goes to dc:creator,
            // Comments to dc:description, LastSavedBy to cp:lastModifiedBy and Status to
            // cp:contentStatus.
            if (!string.IsNullOrEmpty(props[BuiltInDocumentProperty.Title]))
            {
                var title = xmlns.xe("title", xmlns.dc);
                title.Value = props[BuiltInDocumentProperty.Title];
                root.Add(title);
            }
            if (!string.IsNullOrEmpty(props[BuiltInDocumentProperty.Subject]))
            {
                var subject = xmlns.xe("subject", xmlns.dc);
                subject.Value = props[BuiltInDocumentProperty.Subject];
                root.Add(subject);
            }
            if (!string.IsNullOrEmpty(props[BuiltInDocumentProperty.Author]))
            {
                var creator = xmlns.xe("creator", xmlns.dc);
                creator.Value = props[BuiltInDocumentProperty.Author];
                root.Add(creator);
            }
            if (!string.IsNullOrEmpty(props[BuiltInDocumentProperty.Keywords]))
            {
                var keywords = xmlns.xe("keywords", xmlns.cp);
                keywords.Value = props[BuiltInDocumentProperty.Keywords];
                root.Add(keywords);
            }
            if (!string.IsNullOrEmpty(props[BuiltInDocumentProperty.Comments]))
            {
                var description = xmlns.xe("description", xmlns.dc);
                description.Value = props[BuiltInDocumentProperty.Comments];
                root.Add(description);
            }
            if (!string.IsNullOrEmpty(props[BuiltInDocumentProperty.LastSavedBy]))
            {
                var lastModifiedBy = xmlns.xe("lastModifiedBy", xmlns.cp);
                lastModifiedBy.Value = props[BuiltInDocumentProperty.LastSavedBy];
                root.Add(lastModifiedBy);
            }

            DateTime created;
            // The stored text is parsed with a fresh DateTimeFormatInfo and shifted to UTC, then
            // written in a fixed W3CDTF pattern with a literal Z. A string that fails to parse
            // leaves the element out without any error.
            if (!string.IsNullOrEmpty(props[BuiltInDocumentProperty.DateContentCreated])
                && DateTime.TryParse(props[BuiltInDocumentProperty.DateContentCreated], new DateTimeFormatInfo(), DateTimeStyles.AdjustToUniversal, out created))
            {
                string value = created.ToString("yyyy-MM-ddTHH:mm:ssZ", DateTimeFormatInfo.InvariantInfo);
                var createdNode = xmlns.xe("created", xmlns.dcterms);
                // xsi:type marks the value as W3CDTF, and the xsi namespace has to be resolvable
                // in the output for this attribute.
                DocXProperty.SetAttr(createdNode, xmlns.xsi, "type", "dcterms:W3CDTF");
                createdNode.Value = value;
                root.Add(createdNode);
            }
            DateTime modified;
            if (!string.IsNullOrEmpty(props[BuiltInDocumentProperty.DateLastSaved])
                && DateTime.TryParse(props[BuiltInDocumentProperty.DateLastSaved], new DateTimeFormatInfo(), DateTimeStyles.AdjustToUniversal, out modified))
            {
                string value = modified.ToString("yyyy-MM-ddTHH:mm:ssZ", DateTimeFormatInfo.InvariantInfo);
                var modifiedNode = xmlns.xe("modified", xmlns.dcterms);
                DocXProperty.SetAttr(modifiedNode, xmlns.xsi, "type", "dcterms:W3CDTF");
                modifiedNode.Value = value;
                root.Add(modifiedNode);
            }
            if (!string.IsNullOrEmpty(props[BuiltInDocumentProperty.Category]))
            {
                var category = xmlns.xe("category", xmlns.cp);
                category.Value = props[BuiltInDocumentProperty.Category];
                root.Add(category);
            }
            if (!string.IsNullOrEmpty(props[BuiltInDocumentProperty.Status]))
            {
                var status = xmlns.xe("contentStatus", xmlns.cp);
                status.Value = props[BuiltInDocumentProperty.Status];
                root.Add(status);
            }
            using (Stream stream = part.GetStream(FileMode.Create, FileAccess.ReadWrite))
            {
                corePropertiesDoc.Save(stream, SaveOptions.None);
                stream.Flush();
            }
        }

        private void WriteCustomProperties()
        {
            PackagePart part = package.CreatePart(new Uri("/docProps/custom.xml", UriKind.Relative), @"application/vnd.openxmlformats-officedocument.custom-properties+xml");
            package.CreateRelationship(part.Uri, TargetMode.Internal, @"http://schemas.openxmlformats.org/officeDocument/2006/relationships/custom-properties");

            XDocument customPropertiesDoc = XDocument.Parse(Resources.CustomPropertiesXml);

            XElement root = (customPropertiesDoc.FirstNode as XElement);
            XNamespace ns = @"http://schemas.openxmlformats.org/officeDocument/2006/docPropsVTypes";

            // pid values come from counter, which is incremented before each use. The first
            // written property therefore gets pid 2, the next 3, and so on. Skipped values do not
            // consume a number.
            int counter = 1;
            foreach (var item in this.document.Properties.Custom)
            {
                XElement property, value;

                // The runtime type picks the variant element: int as i4, double as r8 (formatted
                // with nfi), string as lpwstr, DateTime as filetime, and bool as lpwstr text
                // "true"/"false". Any other type is skipped entirely.
                if (item.Value is int)
                {
                    value = xmlns.xe("i4", xmlns.vt);
                    value.Value = ((int)item.Value).ToString();
                }
                else if (item.Value is double)
                {
                    value = xmlns.xe("r8", xmlns.vt);
                    value.Value = ((double)item.Value).ToString(nfi);
                }
                else if (item.Value is string)
                {
                    value = xmlns.xe("lpwstr", xmlns.vt);
                    value.Value = (string)item.Value;
                }
                else if (item.Value is DateTime)
                {
                    value = xmlns.xe("filetime", xmlns.vt);
                    var date = (DateTime)item.Value;
                    // The DateTime is formatted as it is held, with Z appended to the pattern; no
                    // conversion to UTC happens on this path.
                    value.Value = date.ToString("yyyy-MM-ddTHH:mm:ssZ", DateTimeFormatInfo.InvariantInfo);
                }
                else if (item.Value is bool)
                {
                    value = xmlns.xe("lpwstr", xmlns.vt);
                    var val = (bool)item.Value;
                    value.Value = val ? "true" : "false";
                }
                else
                {
                    continue;
                }

                property = new XElement(ns + "property");
                property.Add(value);

                root.Add(property);
                // All properties share the same fmtid. The three attributes are set without a
                // namespace and after the property is already attached to the root.
                DocXProperty.SetAttr(property, @"fmtid", @"{D5CDD505-2E9C-101B-9397-08002B2CF9AE}");
                DocXProperty.SetAttr(property, @"pid", counter = counter + 1);
                DocXProperty.SetAttr(property, "name", item.Key);
            }

            using (Stream stream = part.GetStream(FileMode.Create, FileAccess.ReadWrite))
            {
                customPropertiesDoc.Save(stream, SaveOptions.None);
                stream.Flush();
            }
        }

        private void WriteHeaders()
        {
            // Headers are numbered from 1 by their position in the headers list; for example,
            // index 2 becomes /word/header3.xml. Only the part is created here; no relationship is
            // made in this method.
            for (int i = 0; i < headers.Count; i++)
            {
                Uri uri = new Uri(@"/word/header" + (i + 1) + @".xml", UriKind.Relative);
                PackagePart part = package.CreatePart(PackUriHelper.ResolvePartUri(mainDocumentPart.Uri, uri), @"application/vnd.openxmlformats-officedocument.wordprocessingml.header+xml");

                XDocument headerDoc = XDocument.Parse(Resources.HeaderXml);

                XElement headerElem = (headerDoc.FirstNode as XElement);
                // xml:space="preserve" on the root asks consumers to keep whitespace inside the
                // header content.
                DocXProperty.SetAttr<string>(headerElem, xmlns.xml, "space", "preserve");

                // Reset lazy identifier for headers/footers.
                nextHeaderFooterId = 0;
                currentPart = part;

                HeaderFooter header = headers[i];
                // The blocks go straight under the header root, and writeBlocks runs while
                // currentPart points at this header's part.
                this.writeBlocks(headerElem, header.Blocks, true);

                using (Stream stream = part.GetStream(FileMode.Create, FileAccess.ReadWrite))
                {
                    headerDoc.Save(stream, SaveOptions.None);
                    stream.Flush();
                }
            }
        }

        private void WriteFooters()
        {
            // Mirrors WriteHeaders step for step: footers are numbered from 1 by list position
            // into /word/footerN.xml, with the same whitespace attribute, counter reset and
            // currentPart assignment.
            for (int i = 0; i < footers.Count; i++)
            {
                Uri uri = new Uri(@"/word/footer" + (i + 1) + @".xml", UriKind.Relative);
                PackagePart part = package.CreatePart(PackUriHelper.ResolvePartUri(mainDocumentPart.Uri, uri), @"application/vnd.openxmlformats-officedocument.wordprocessingml.footer+xml");

                XDocument footerDoc = XDocument.Parse(Resources.FooterXml);

                XElement footerElem = footerDoc.FirstNode as XElement;
                DocXProperty.SetAttr<string>(footerElem, xmlns.xml, "space", "preserve");

                // Reset lazy identifier for headers/footers.
                nextHeaderFooterId = 0;
                currentPart = part;

                HeaderFooter footer = footers[i];
                // The footer's blocks are written only after currentPart and nextHeaderFooterId
                // have been reset for this footer's part.
                this.writeBlocks(footerElem, footer.Blocks, true);

                using (Stream stream = part.GetStream(FileMode.Create, FileAccess.ReadWrite))
                {
                    footerDoc.Save(stream, SaveOptions.None);
                    stream.Flush();
                }
            }
        }
    }
}
