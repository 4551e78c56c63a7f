/*
 * Reads the parts of a DOCX package (settings, theme, styles, footnotes and endnotes, comments,
 * extended comments and the main body) into the document model and into fields the reader shares
 * across these methods. The theme colors that ReadTheme stores through ReadThemeColors are looked
 * up again by the color-mapping branch of ReadSettings, so the theme must be read first. Each
 * block-producing reader clears blockStack, pushes the collection that should receive content, and
 * hands a BlockContext to ReadBlocks. ReadComments returns the paragraph-id map that
 * ReadCommentsExtended needs. ReadMainDocumentPart can rewrite the main part's stream at the end.
 */
using PrivovanSoft.Document.Drawing;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Packaging;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace PrivovanSoft.Document
{
    internal sealed partial class DocxReader : DocumentLoaderBase
    {
        /// <summary>
        /// Walks the root's child elements once and dispatches on each local name. Each branch
        /// writes either to document.Settings, to the protection objects, or to reader fields. A
        /// document without a root changes nothing.
        /// </summary>
        private void ReadSettings(XDocument settingsXml)
        {
            if (settingsXml.Root == null) return;

            foreach (var element in settingsXml.Root.Elements())
            {
                string localName = element.Name.LocalName;
                if (localName == StringTable.Z(-1806848288))
                {
                    // Builds a new ten-entry map in which each slot's attribute names the theme
                    // color it takes. A missing attribute maps the slot to itself. For example, if
                    // the Background1 attribute names Text1, then mapping[Background1] becomes
                    // themeColors[Text1].
                    var mapping = new Dictionary<ThemeColorKey, Color>();
                    // GetValueOrDefault on the next line supplies the slot's own key whenever this
                    // read yields no value. Every indexer lookup below reads the table built from
                    // the theme, and a key missing from a Dictionary throws.
                    var mapped = ValueConverter.ReadAttribute<ThemeColorKey?>(element, WordNamespaces.gje, StringTable.Z(-1806858225));
                    ThemeColorKey background1 = mapped.GetValueOrDefault(ThemeColorKey.Background1);
                    mapping[ThemeColorKey.Background1] = themeColors[background1];
                    mapped = ValueConverter.ReadAttribute<ThemeColorKey?>(element, WordNamespaces.gje, StringTable.Z(-1806858239));
                    ThemeColorKey text1 = mapped.GetValueOrDefault(ThemeColorKey.Text1);
                    mapping[ThemeColorKey.Text1] = themeColors[text1];
                    mapped = ValueConverter.ReadAttribute<ThemeColorKey?>(element, WordNamespaces.gje, StringTable.Z(-1806858125));
                    ThemeColorKey background2 = mapped.GetValueOrDefault(ThemeColorKey.Background2);
                    mapping[ThemeColorKey.Background2] = themeColors[background2];
                    mapped = ValueConverter.ReadAttribute<ThemeColorKey?>(element, WordNamespaces.gje, StringTable.Z(-1806858139));
                    ThemeColorKey text2 = mapped.GetValueOrDefault(ThemeColorKey.Text2);
                    mapping[ThemeColorKey.Text2] = themeColors[text2];
                    mapped = ValueConverter.ReadAttribute<ThemeColorKey?>(element, WordNamespaces.gje, StringTable.Z(-1806858153));
                    ThemeColorKey accent1 = mapped.GetValueOrDefault(ThemeColorKey.Accent1);
                    mapping[ThemeColorKey.Accent1] = themeColors[accent1];
                    mapped = ValueConverter.ReadAttribute<ThemeColorKey?>(element, WordNamespaces.gje, StringTable.Z(-1806858167));
                    ThemeColorKey accent2 = mapped.GetValueOrDefault(ThemeColorKey.Accent2);
                    mapping[ThemeColorKey.Accent2] = themeColors[accent2];
                    mapped = ValueConverter.ReadAttribute<ThemeColorKey?>(element, WordNamespaces.gje, StringTable.Z(-1806857277));
                    ThemeColorKey accent3 = mapped.GetValueOrDefault(ThemeColorKey.Accent3);
                    mapping[ThemeColorKey.Accent3] = themeColors[accent3];
                    mapped = ValueConverter.ReadAttribute<ThemeColorKey?>(element, WordNamespaces.gje, StringTable.Z(-1806857415));
                    ThemeColorKey accent4 = mapped.GetValueOrDefault(ThemeColorKey.Accent4);
                    mapping[ThemeColorKey.Accent4] = themeColors[accent4];
                    mapped = ValueConverter.ReadAttribute<ThemeColorKey?>(element, WordNamespaces.gje, StringTable.Z(-1806857359));
                    ThemeColorKey accent5 = mapped.GetValueOrDefault(ThemeColorKey.Accent5);
                    mapping[ThemeColorKey.Accent5] = themeColors[accent5];
                    mapped = ValueConverter.ReadAttribute<ThemeColorKey?>(element, WordNamespaces.gje, StringTable.Z(-1806857398));
                    ThemeColorKey accent6 = mapped.GetValueOrDefault(ThemeColorKey.Accent6);
                    mapping[ThemeColorKey.Accent6] = themeColors[accent6];
                    mapped = ValueConverter.ReadAttribute<ThemeColorKey?>(element, WordNamespaces.gje, StringTable.Z(-1806851593));
                    ThemeColorKey hyperlink = mapped.GetValueOrDefault(ThemeColorKey.Hyperlink);
                    mapping[ThemeColorKey.Hyperlink] = themeColors[hyperlink];
                    mapped = ValueConverter.ReadAttribute<ThemeColorKey?>(element, WordNamespaces.gje, StringTable.Z(-1806851602));
                    ThemeColorKey followedHyperlink = mapped.GetValueOrDefault(ThemeColorKey.FollowedHyperlink);
                    mapping[ThemeColorKey.FollowedHyperlink] = themeColors[followedHyperlink];
                    // The swap happens only after all ten lookups, so each one reads the old
                    // table. If Background1 maps to Text1 and Text1 maps to Background1, the two
                    // colors trade places instead of both ending up as one color. Theme keys
                    // outside these ten are not carried into the new map.
                    themeColors = mapping;
                }
                else if (localName == StringTable.Z(-1806848311))
                {
                    // Three attributes each set a different culture field. A name that CultureInfo
                    // rejects is swallowed by the empty catch, and that field keeps its previous
                    // value.
                    string val = ValueConverter.ReadValueAttribute<string>(element, WordNamespaces.gje);
                    if (!string.IsNullOrEmpty(val))
                    {
                        try { culture3 = new CultureInfo(val); } catch { }
                    }

                    val = ValueConverter.ReadAttribute<string>(element, WordNamespaces.gje, StringTable.Z(-1806847935));
                    if (!string.IsNullOrEmpty(val))
                    {
                        try { culture2 = new CultureInfo(val); } catch { }
                    }

                    val = ValueConverter.ReadAttribute<string>(element, WordNamespaces.gje, StringTable.Z(-1806856907));
                    // Nothing follows this read in the branch, so continue only skips the final
                    // culture assignment.
                    if (string.IsNullOrEmpty(val)) continue;

                    try { culture = new CultureInfo(val); }
                    catch { }
                }
                else if (localName == StringTable.Z(-1806753444))
                {
                    // The trailing '%' is trimmed, so a value written as "150%" parses the same as
                    // "150".
                    string val1 = ValueConverter.ReadAttribute<string>(element, WordNamespaces.gje, StringTable.Z(-1806851611));
                    if (!string.IsNullOrEmpty(val1))
                    {
                        val1 = val1.TrimEnd(new char[] { '%' });
                        int valPercentage = 100;
                        Int32.TryParse(val1, out valPercentage);
                        document.Settings.ZoomPercentage = valPercentage;
                    }
                    // The zoom type is read on its own, whether or not a percentage was present,
                    // and is None when absent.
                    document.Settings.ZoomType = ValueConverter.ReadValueAttribute<ZoomType?>(element, WordNamespaces.gje).GetValueOrDefault(ZoomType.None);
                }
                else if (localName == StringTable.Z(-1806848479))
                {
                    // Only the element's presence sets this flag; no attribute of it is read.
                    document.Settings.TrackRevisions = true;
                }
                else if (localName == StringTable.Z(-1806848500))
                {
                    // The value is stored in twips and converted to points at 20 twips per point.
                    // For example, 720 becomes a 36-point default tab stop.
                    document.Settings.DefaultTabStop = LengthUnitConverter.Convert(ValueConverter.ReadValueAttribute<int>(element, WordNamespaces.gje), LengthUnit.Twip, LengthUnit.Point);
                }
                else if (localName == StringTable.Z(-1806848393))
                {
                    // CharacterSpacingControl falls back to DoNotCompress when the value attribute
                    // is missing or unparsable.
                    document.Settings.CharacterSpacingControl = ValueConverter.ReadValueAttribute<CharacterSpacingControl?>(element, WordNamespaces.gje).GetValueOrDefault(CharacterSpacingControl.DoNotCompress);
                }
                else if (localName == StringTable.Z(-1806848423))
                {
                    // As with revision tracking, the presence of the element alone turns this on.
                    document.Settings.HasFacingPages = true;
                }
                else if (localName == StringTable.Z(-1806848459))
                {
                    // This is another presence-only flag.
                    document.Settings.MirrorMargins = true;
                }
                else if (localName == StringTable.Z(-1806848447))
                {
                    // Each recognised child of this compatibility container toggles one setting.
                    // Unrecognised children are ignored.
                    foreach (var child in element.Elements())
                    {
                        string childName = child.Name.LocalName;
                        if (childName == StringTable.Z(-1806851625))
                        {
                            // The element's presence turns this option off. Its absence leaves
                            // whatever value Settings already holds.
                            document.Settings.UseIndentAsNumberingTabStop = false;
                        }
                        else if (childName == StringTable.Z(-1806851792))
                        {
                            document.Settings.UseHtmlParagraphAutoSpacing = false;
                        }
                        else if (childName == StringTable.Z(-1806851831))
                        {
                            // Unlike the two children above, this child's presence switches its
                            // option on.
                            document.Settings.SplitPageBreakAndParagraphMark = true;
                        }
                        else if (childName == StringTable.Z(-1806851733))
                        {
                            // Among the setting children, only the one whose name attribute equals
                            // a specific string supplies CompatibilityMode, read as an integer
                            // from its value attribute.
                            if (ValueConverter.ReadAttribute<string>(child, WordNamespaces.gje, StringTable.Z(-1806740058)) == StringTable.Z(-1806851753))
                                document.Settings.CompatibilityMode = ValueConverter.ReadValueAttribute<int>(child, WordNamespaces.gje);
                        }
                    }
                }
                else if (localName == StringTable.Z(-1806851660))
                {
                    // Reads editing restrictions and password-hash parameters. The hash fields use
                    // the same attribute names as the write-protection branch below, but they are
                    // written into the object from dku.
                    var protection = document.EditProtection;
                    PasswordHashInfo info = protection.dku;
                    protection.EnforceEditingRestriction = ValueConverter.ReadAttribute<bool>(element, WordNamespaces.gje, StringTable.Z(-1806851905));
                    // The restriction type falls back to None when the attribute is absent or not
                    // one of the enum's values.
                    protection.EditingRestriction = ValueConverter.ReadAttribute<EditingRestrictionType?>(element, WordNamespaces.gje, StringTable.Z(-1806851923)).GetValueOrDefault(EditingRestrictionType.None);
                    protection.LimitFormatting = ValueConverter.ReadAttribute<bool>(element, WordNamespaces.gje, StringTable.Z(-1806851934));
                    info.hashAlgorithm = ValueConverter.ReadAttribute<string>(element, WordNamespaces.gje, StringTable.Z(-1806851951));
                    info.keyDerivation = ValueConverter.ReadAttribute<string>(element, WordNamespaces.gje, StringTable.Z(-1806851847));
                    info.cipher = ValueConverter.ReadAttribute<string>(element, WordNamespaces.gje, StringTable.Z(-1806851873));
                    info.version = ValueConverter.ReadAttribute<int>(element, WordNamespaces.gje, StringTable.Z(-1806851898));
                    info.iterations = ValueConverter.ReadAttribute<int>(element, WordNamespaces.gje, StringTable.Z(-1806852050));
                    info.hash = ValueConverter.ReadAttribute<string>(element, WordNamespaces.gje, StringTable.Z(-1806852071));
                    info.salt = ValueConverter.ReadAttribute<string>(element, WordNamespaces.gje, StringTable.Z(-1806852082));
                }
                else if (localName == StringTable.Z(-1806851685))
                {
                    // Reads the read-only recommendation, then the same seven hash attributes as
                    // the edit-protection branch, into the object held in dlg.
                    document.WriteProtection.ReadOnlyRecommended = ValueConverter.ReadAttribute<bool>(element, WordNamespaces.gje, StringTable.Z(-1806852093));
                    PasswordHashInfo protection1 = document.WriteProtection.dlg;
                    protection1.hashAlgorithm = ValueConverter.ReadAttribute<string>(element, WordNamespaces.gje, StringTable.Z(-1806851951));
                    protection1.keyDerivation = ValueConverter.ReadAttribute<string>(element, WordNamespaces.gje, StringTable.Z(-1806851847));
                    protection1.cipher = ValueConverter.ReadAttribute<string>(element, WordNamespaces.gje, StringTable.Z(-1806851873));
                    protection1.version = ValueConverter.ReadAttribute<int>(element, WordNamespaces.gje, StringTable.Z(-1806851898));
                    protection1.iterations = ValueConverter.ReadAttribute<int>(element, WordNamespaces.gje, StringTable.Z(-1806852050));
                    protection1.hash = ValueConverter.ReadAttribute<string>(element, WordNamespaces.gje, StringTable.Z(-1806852071));
                    protection1.salt = ValueConverter.ReadAttribute<string>(element, WordNamespaces.gje, StringTable.Z(-1806852082));
                }
                else if (localName == StringTable.Z(-1806846812))
                {
                    // Footnote and endnote properties share ReadNoteSettings and differ only in
                    // the target settings object.
                    ReadNoteSettings(element, document.Settings.Footnote);
                }
                else if (localName == StringTable.Z(-1806846704))
                {
                    ReadNoteSettings(element, document.Settings.Endnote);
                }
                else if (localName == StringTable.Z(-1806846790))
                {
                    var footnotePr1 = document.Settings.Footnote;
                    int? numColFt = ValueConverter.ReadValueAttribute<int?>(element, WordNamespaces.gje);
                    // A missing column count becomes 0.
                    footnotePr1.ColumnCount = numColFt.GetValueOrDefault(0);
                }
                else if (localName == StringTable.Z(-1806846829))
                {
                    var endnotePr1 = document.Settings.Endnote;
                    int? numCol = ValueConverter.ReadValueAttribute<int?>(element, WordNamespaces.gje);
                    endnotePr1.ColumnCount = numCol.GetValueOrDefault(0);
                }
                else if (localName == StringTable.Z(-1806851707))
                {
                    // Only children with the variable element name are visited. The key comes from
                    // the name attribute and the value from the value attribute.
                    foreach (var docVar in element.Elements(WordNamespaces.gje.GetName(StringTable.Z(-1806851983))))
                    {
                        string key = ValueConverter.ReadAttribute<string>(docVar, WordNamespaces.gje, StringTable.Z(-1806740058));
                        // Variables with a blank name are dropped. A repeated name overwrites the
                        // earlier value, because the indexer assigns rather than adds.
                        if (!string.IsNullOrWhiteSpace(key))
                        {
                            document.Settings.Variables[key] = ValueConverter.ReadValueAttribute<string>(docVar, WordNamespaces.gje);
                        }
                    }
                }
            }
        }

        // Fills themeColors: each child element name is the key, its first child holds the color.
        private void ReadThemeColors(XElement colorScheme)
        {
            foreach (var child in colorScheme.Elements())
            {
                // An element name that does not parse becomes the enum's zero value via
                // GetValueOrDefault. That value is skipped on the next line, so a name that parses
                // to zero is skipped the same way.
                var key = ValueConverter.Parse<ThemeColorKey?>(child.Name.LocalName).GetValueOrDefault();
                if (key != default(ThemeColorKey))
                {
                    // FirstOrDefault yields null when the entry has no children, and that null is
                    // passed on to ParseColor.
                    var font = child.Elements().FirstOrDefault();

                    // If a key appears twice, the later entry wins.
                    themeColors[key] = ParseColor(font, WordNamespaces.g, false);
                }
            }
        }

        /// <summary>
        /// Reads one font-scheme block. Three child names are recognised, and isMajor selects which
        /// of two fields receives each name. The remaining children are read but ignored.
        /// </summary>
        private void ReadFontScheme(XElement fontScheme, bool isMajor)
        {
            foreach (var element in fontScheme.Elements())
            {
                // The attribute is read before the name is matched, so the same result feeds
                // whichever branch matches.
                var result = ValueConverter.ReadAttributeByName<string>(element, StringTable.Z(-1806851996));
                string localName = element.Name.LocalName;
                if (localName == StringTable.Z(-1806852011))
                {
                    // The major block fills defaultAsciiFont, and the minor block fills
                    // defaultAsciiThemeFont.
                    if (isMajor) defaultAsciiFont = result; else defaultAsciiThemeFont = result;
                }
                else if (localName == StringTable.Z(-1806852023))
                {
                    // Here the major block fills cachedText and the minor block fills
                    // defaultComplexThemeFont.
                    if (isMajor) cachedText = result; else defaultComplexThemeFont = result;
                }
                else if (localName == StringTable.Z(-1806755591))
                {
                    // Here the major block fills defaultEastAsiaFont and the minor block fills
                    // sourceName.
                    if (isMajor) defaultEastAsiaFont = result; else sourceName = result;
                }
            }
        }

        /// <summary>
        /// Reads the theme's color scheme, format-scheme style lists and font scheme. It exits
        /// early if there is no root or no theme-elements container.
        /// </summary>
        private void ReadTheme(XDocument themeXml)
        {
            if (themeXml.Root == null) return;

            var themeExt = themeXml.Root.Element(XName.Get(StringTable.Z(-1806852032), WordNamespaces.k.NamespaceName));
            if (themeExt == null) return;
            foreach (var element in themeExt.Elements())
            {
                string localName = element.Name.LocalName;
                if (localName == StringTable.Z(-1806851156))
                {
                    ReadThemeColors(element);
                }
                else if (localName == StringTable.Z(-1806851172))
                {
                    // Each fill style is parsed into a new Brush and appended to fillBrushes in
                    // document order.
                    var fillStyles = element.Element(XName.Get(StringTable.Z(-1806851077), WordNamespaces.k.NamespaceName));
                    if (fillStyles != null)
                    {
                        foreach (var fillStyle in fillStyles.Elements())
                        {
                            var color = ParseFill(fillStyle, new Drawing.Brush());
                            fillBrushes.Add(color);
                        }
                    }

                    var lineStyles = element.Element(XName.Get(StringTable.Z(-1806851096), WordNamespaces.k.NamespaceName));
                    if (lineStyles != null)
                    {
                        // Unlike the two fill lists, which take every child, only children with
                        // the line element name become pens.
                        foreach (var lineStyle in lineStyles.Elements(XName.Get(StringTable.Z(-1806845140), WordNamespaces.k.NamespaceName)))
                        {
                            var penColor = new Drawing.Pen();
                            // ParseOutline fills the pen passed to it, so the pen is created
                            // before the call and added after it.
                            ParseOutline(lineStyle, penColor);
                            pens.Add(penColor);
                        }
                    }

                    var bgFillStyles = element.Element(XName.Get(StringTable.Z(-1806851113), WordNamespaces.k.NamespaceName));
                    // A missing background-fill list ends this branch; continue moves on to the
                    // next theme element.
                    if (bgFillStyles == null) continue;
                    foreach (var fillStyle in bgFillStyles.Elements())
                    {
                        var color = ParseFill(fillStyle, new Drawing.Brush());
                        brushes.Add(color);
                    }
                }
                else if (localName == StringTable.Z(-1806851188))
                {
                    // The first font block is read as major and the second as minor. Each is
                    // optional and read independently.
                    var clrMap1 = element.Element(XName.Get(StringTable.Z(-1806851134), WordNamespaces.k.NamespaceName));
                    if (clrMap1 != null)
                    {
                        ReadFontScheme(clrMap1, true);
                    }

                    var clrMap2 = element.Element(XName.Get(StringTable.Z(-1806851278), WordNamespaces.k.NamespaceName));
                    if (clrMap2 != null)
                    {
                        ReadFontScheme(clrMap2, false);
                    }
                }
            }
        }

        // Populates document.DefaultCharacterFormat and document.DefaultParagraphFormat.
        private void ReadDocumentDefaults(XElement defaults)
        {
            foreach (var element in defaults.Elements())
            {
                string localName = element.Name.LocalName;
                if (localName != StringTable.Z(-1806851294))
                {
                    if (localName != StringTable.Z(-1806851311))
                        continue;
                    // The default paragraph format is replaced with a new one before the inner
                    // properties element is looked for. If that element is missing, the default
                    // stays empty rather than null.
                    document.DefaultParagraphFormat = new ParagraphFormat();
                    var paragraphPropertiesDefault = element.Element(XName.Get(StringTable.Z(-1806858709), WordNamespaces.gje.NamespaceName));
                    if (paragraphPropertiesDefault == null)
                        continue;
                    ReadParagraphFormat(paragraphPropertiesDefault, document.DefaultParagraphFormat);
                }
                else
                {
                    // The run defaults get the same treatment: a fresh CharacterFormat is set even
                    // when no inner properties element follows.
                    document.DefaultCharacterFormat = new CharacterFormat();
                    var runPropertiesDefault = element.Element(XName.Get(StringTable.Z(-1806858719), WordNamespaces.gje.NamespaceName));
                    if (runPropertiesDefault == null)
                        continue;
                    ReadCharacterFormat(runPropertiesDefault, document.DefaultCharacterFormat);
                }
            }
        }

        // Populates styles; base style links are resolved after all styles are read.
        private void ReadStyles(XDocument stylesXml)
        {
            // Each entry holds a style and the base id it names. The entries wait here until every
            // style is in styles.
            var pairs = new List<object[]>();

            // The null-forgiving operator assumes a root exists. A styles part without one throws
            // here.
            foreach (var element in stylesXml.Root!.Elements())
            {
                string localName = element.Name.LocalName;
                if (localName == StringTable.Z(-1806851328))
                {
                    ReadDocumentDefaults(element);
                }
                else if (localName == StringTable.Z(-1806739983))
                {
                    var styleId = ValueConverter.ReadAttribute<string>(element, WordNamespaces.gje, StringTable.Z(-1806851237));
                    // Styles with no id are skipped. For duplicate ids, the first one read wins.
                    if (string.IsNullOrEmpty(styleId) || styles.ContainsKey(styleId)) continue;
                    // Despite its name, baseStyleId holds the style's type attribute parsed as
                    // StyleType, not a base id.
                    var baseStyleId = ValueConverter.ReadAttribute<StyleType?>(element, WordNamespaces.gje, StringTable.Z(-1806740098));
                    Style style;
                    // A style whose type is missing or unparsable is ignored entirely.
                    if (!baseStyleId.HasValue) continue;

                    bool isDefault = ValueConverter.ReadAttribute<bool?>(element, WordNamespaces.gje, StringTable.Z(-1806758410)).GetValueOrDefault(false);
                    style = null;
                    string baseStyleId1 = null;
                    // Only character, paragraph and table styles are built. Any other type hits
                    // continue and is never added.
                    switch (baseStyleId.Value)
                    {
                        case StyleType.Character:
                            style = ReadCharacterStyle(element, out baseStyleId1);
                            break;
                        case StyleType.Paragraph:
                            style = CreateParagraphStyle(element, out baseStyleId1);
                            break;
                        case StyleType.Table:
                            style = ReadTableStyle(element, out baseStyleId1);
                            break;
                        default:
                            continue;
                    }

                    styles.Add(styleId, style);

                    // Defer link resolution until all styles are parsed (handles forward refs)
                    if (!string.IsNullOrEmpty(baseStyleId1))
                    {
                        pairs.Add(new object[] { style, baseStyleId1 });
                    }

                    if (isDefault)
                    {
                        // The default flag is applied only after the style is stored. It is set
                        // only when the attribute reads true.
                        style.IsDefault = true;
                    }
                }
            }

            // Resolve all link references now that every style is in styles
            foreach (var pair in pairs)
            {
                var style = (Style)pair[0];
                var baseId = (string)pair[1];
                // A base link is made only when the id exists and both styles have the same type.
                // A paragraph style naming a character style as its base is left without one.
                if (styles.TryGetValue(baseId, out var baseStyle)
                    && style.StyleType == baseStyle.StyleType)
                {
                    style.BaseStyle = baseStyle;
                }
            }
        }

        // Reads footnotes or endnotes keyed by note id; separator and continuation separator
        // elements fill the corresponding settings of the document instead.
        private void ReadNotes(XDocument notesXml, Dictionary<string, Note> notes, NoteType noteType)
        {
            // The context carries noteType into MatchesNoteElement. The predicate is cached on
            // this fresh context, so the cache lasts only for this call.
            var elementName = new NoteReadContext() { noteType = noteType };
            foreach (var element in notesXml.Root!.Elements().Where(elementName.predicate ?? (elementName.predicate = new Func<XElement, bool>(elementName.MatchesNoteElement))))
            {
                var id = ValueConverter.ReadAttribute<string>(element, WordNamespaces.gje, StringTable.Z(-1806739637));
                // Notes without an id are skipped before any content is read.
                if (string.IsNullOrWhiteSpace(id)) continue;

                var separatorType = ValueConverter.ReadAttribute<string>(element, WordNamespaces.gje, StringTable.Z(-1806740098));
                // A separator note does not go into notes. Its content replaces the footnote or
                // endnote separator kept in document.Settings.
                if (separatorType == StringTable.Z(-1806849396))
                {
                    blockStack.Clear();
                    if (noteType == NoteType.Endnote)
                        blockStack.Push(document.Settings.EndnoteSeparator);
                    else
                        blockStack.Push(document.Settings.FootnoteSeparator);
                    // Clearing the target first means reading again replaces the separator instead
                    // of appending to it.
                    blockStack.Peek().Clear();

                    var context = new BlockContext(this, element);
                    ReadBlocks(context);
                }
                else if (separatorType == StringTable.Z(-1806848621))
                {
                    // The continuation separator follows the same steps, with the continuation
                    // blocks as the target.
                    blockStack.Clear();
                    if (noteType == NoteType.Endnote)
                        blockStack.Push(document.Settings.EndnoteContinuationSeparator);
                    else
                        blockStack.Push(document.Settings.FootnoteContinuationSeparator);
                    blockStack.Peek().Clear();

                    var context = new BlockContext(this, element);
                    ReadBlocks(context);
                }
                else
                {
                    //Create
                    var note = new Note(document, noteType, Array.Empty<Block>());
                    // Each ordinary note starts empty and is stored by id before its blocks are
                    // read. A repeated id replaces the earlier note in the dictionary.
                    notes[id] = note;
                    blockStack.Clear();
                    // The new note's block collection becomes the only entry on the stack, so
                    // ReadBlocks writes the note content into it.
                    blockStack.Push(note.Blocks);

                    var context = new BlockContext(this, element);
                    ReadBlocks(context);
                }
            }
        }

        // Reads the comments part and returns the comments keyed by the paragraph id
        // found in each comment's content.
        private Dictionary<string, Comment> ReadComments(XDocument commentsXml)
        {
            // The returned map is keyed by paragraph id, while the comments field is keyed by
            // comment id. Both are filled in the same pass.
            Dictionary<string, Comment> dictionary = new Dictionary<string, Comment>();
            foreach (var element in commentsXml.Root!.Elements().Where(PredicateCache.ElementFilterSix ?? (PredicateCache.ElementFilterSix = new Func<XElement, bool>(PredicateCache.Instance.ElementNameMatchFive))))
            {
                var key = ValueConverter.ReadAttribute<string>(element, WordNamespaces.gje, StringTable.Z(-1806739637));
                // Duplicates are checked against the comments field, so a comment id already read,
                // even in an earlier call, is skipped.
                if (string.IsNullOrEmpty(key) || comments.ContainsKey(key)) continue;
                //Create
                var comment = new Comment(document) { Author = ValueConverter.ReadAttribute<string>(element, WordNamespaces.gje, StringTable.Z(-1806697748)), Initials = ValueConverter.ReadAttribute<string>(element, WordNamespaces.gje, StringTable.Z(-1806851251)) };
                var attr = ValueConverter.ReadAttribute<string>(element, WordNamespaces.gje, StringTable.Z(-1806698276));
                // The date is parsed with the invariant culture and adjusted to UTC. If the text
                // does not parse, Date is left unset.
                if (DateTime.TryParse(attr, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out var result))
                    comment.Date = result;

                blockStack.Clear();
                // The comment's own block collection is the sole target, so its paragraphs are
                // read into the comment.
                blockStack.Push(comment.Blocks);

                var context = new BlockContext(this, element);
                ReadBlocks(context);

                // The paragraph id of the comment's last content paragraph is the key that the
                // extended comments part uses to refer to this comment.
                var element2 = element.Elements(XName.Get(StringTable.Z(-1806731161), WordNamespaces.gje.NamespaceName)).LastOrDefault();
                if (element2 != null)
                {
                    // The paragraph id comes from an attribute in the x namespace. A comment whose
                    // last paragraph lacks it is still stored, but it is left out of the returned
                    // map.
                    var key2 = ValueConverter.ReadAttribute<string>(element2, WordNamespaces.x, StringTable.Z(-1806851394));
                    if (!string.IsNullOrEmpty(key2))
                    {
                        dictionary[key2] = comment;
                    }
                }

                // The comment is registered by its id and added to document.Comments whether or
                // not it received a paragraph id.
                comments[key] = comment;
                document.Comments.Add(comment);
            }
            return dictionary;
        }

        // Links each comment to its reply target and reads its resolved state.
        private void ReadCommentsExtended(XDocument commentsExtendedXml, Dictionary<string, Comment> commentsByParagraph)
        {
            foreach (var element in commentsExtendedXml.Root!.Elements().Where(PredicateCache.ElementFilterSeven ?? (PredicateCache.ElementFilterSeven = new Func<XElement, bool>(PredicateCache.Instance.ElementNameMatchSix))))
            {
                // Entries are matched to comments through the paragraph-id map from ReadComments.
                // Entries with no match are ignored.
                var key = ValueConverter.ReadAttribute<string>(element, WordNamespaces.E, StringTable.Z(-1806851394));
                if (commentsByParagraph.TryGetValue(key, out Comment value))
                {
                    // A reply link is set only when the parent paragraph id is present and also
                    // maps to a known comment.
                    var key2 = ValueConverter.ReadAttribute<string>(element, WordNamespaces.E, StringTable.Z(-1806851407));
                    if (!string.IsNullOrEmpty(key2))
                    {
                        if (commentsByParagraph.TryGetValue(key2, out Comment value2))
                            value.ReplyTo = value2;
                    }
                    // The resolved state is read for every matched comment, whether or not it has
                    // a parent.
                    value.Resolved = ValueConverter.ReadAttribute<bool>(element, WordNamespaces.E, StringTable.Z(-1806851426));
                }
            }
        }

        // Reads the body of the main part into sections, applies the page background and,
        // when unsupported features are preserved, rewrites the part without its content.
        private void ReadMainDocumentPart()
        {
            // The stream stays open for the whole method because the part may be written back
            // through it at the end.
            using var vellabex = mainPart.GetStream();
            var xml = XDocument.Load(vellabex);

            var element = xml.Root!.Element(XName.Get(StringTable.Z(-1806742872), WordNamespaces.gje.NamespaceName));
            // With no body element, the method returns before any section is created.
            if (element == null) return;

            // mainPart is made current before any block is read.
            SetCurrentPart(mainPart);

            blockStack.Clear();
            // AddSection creates the first section, and its block collection receives the body
            // content. Later sections come from ReadBlocks itself.
            blockStack.Push(AddSection().Blocks);
            var context = new BlockContext(this, element);
            ReadBlocks(context);

            // When the context yields a base result node, the last section takes a cloned page
            // setup from it, along with the values passed through u and Z.
            if (context.GetBaseResultNode() != null)
            {
                var lastSection = document.Sections.Last();
                var pageSetup = context.GetBaseResultNode().Z().Clone();
                lastSection.PageSetup = pageSetup;
                lastSection.u(context.GetBaseResultNode().jzw().jhf());
                lastSection.Z(context.GetBaseResultNode().u().jhf());

                // Every header or footer from the node is deep-cloned into the last section.
                foreach (var hdrFtr in context.GetBaseResultNode().jzv())
                {
                    var hdrFtr1 = hdrFtr.Clone(true);
                    lastSection.HeadersFooters.Add(hdrFtr1);
                }

                // The previous sibling is cast to Section. Only header and footer types the last
                // section still lacks are cloned from it, so the last section's own entries take
                // precedence.
                if (lastSection.PreviousSibling != null)
                {
                    //cover missing headers/footers inherited from the previous section (if any)
                    foreach (var hdrFtr in ((Section)lastSection.PreviousSibling).HeadersFooters)
                    {
                        if (lastSection.HeadersFooters[hdrFtr.HeaderFooterType] == null)
                        {
                            var hdrFtr1 = hdrFtr.Clone(true);
                            lastSection.HeadersFooters.Add(hdrFtr1);
                        }
                    }
                }
            }

            // The page background is applied only to the first section, and only when at least one
            // section exists.
            var bgBlock = xml.Root.Element(XName.Get(StringTable.Z(-1806746318), WordNamespaces.gje.NamespaceName));
            if (bgBlock != null && document.Sections.Count > 0)
            {
                var firstSection = document.Sections.First();
                var bgElement = bgBlock.Element(XName.Get(StringTable.Z(-1806746318), WordNamespaces.I.NamespaceName));
                if (bgElement != null)
                {
                    var fillElement = bgElement.Element(XName.Get(StringTable.Z(-1806761977), WordNamespaces.I.NamespaceName));
                    if (fillElement != null) ApplyFill(fillElement, firstSection.PageSetup.PageColor);
                }
                else
                { //legacy background support
                    // Without the nested element, a color is read from the background element
                    // itself. An empty color leaves PageColor unchanged.
                    var legacyColor = ReadShadedColor(bgBlock);
                    if (!legacyColor.IsEmpty) firstSection.PageSetup.PageColor.SetSolid(legacyColor);
                }
            }

            // Everything below rewrites the main part, and it runs only when unsupported features
            // are to be preserved.
            if (loadOptions.PreserveUnsupportedFeatures == false) return;

            // Only preserved relationship ids that pass HasContentRelationship are deleted from
            // the main part.
            foreach (var id in preservedRelationshipIds.Where(HasContentRelationship))
            {
                mainPart.DeleteRelationship(id);
            }

            // The root keeps its element and attributes but loses all children.
            xml.Root.RemoveNodes();
            // The stream is truncated first so that no bytes from the longer original remain after
            // the shorter document is saved.
            vellabex.SetLength(0);

            // The saved XML is written at the stream's current position, which follows the
            // truncation, and Flush pushes it to the part before the stream is disposed.
            xml.Save(vellabex);
            vellabex.Flush();
        }
    }
}
