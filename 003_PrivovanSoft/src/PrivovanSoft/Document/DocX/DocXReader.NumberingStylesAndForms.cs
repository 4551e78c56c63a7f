/*
 * Turns WordprocessingML numbering, style, form-field and content-control XML into the document
 * model held by _document. Numbering runs over abstractNum and num elements in document order.
 * Each abstract definition becomes a ListStyle in _abstractNumbering, and each num instance looks
 * its abstract definition up by id to build a ListFormat in _numbering, so an instance only
 * resolves if its abstract definition came earlier. Level parsing links paragraph styles from
 * _styles, so styles must be read before numbering for those links to form. Form data, structured
 * document tags and field instructions end up as Field inlines whose result inlines receive the
 * parsed content, while external content is loaded through relationships of _currentPart.
 */
namespace PrivovanSoft.Document.DocX
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.IO.Packaging;
    using System.Linq;
    using System.Text;
    using System.Xml.Linq;
    using Drawing;
    using Tables;

    internal partial class DocXReader : IDocumentReader
    {
        #region [Support Methods]

        #region [Numbering]

        /// <summary>
        /// Fills level from the children of a w:lvl element. Unknown children are ignored, and a
        /// repeated child overwrites the value taken from an earlier one. ps returns the style
        /// named by pStyle only when that id is already in _styles and the style is a paragraph
        /// style; otherwise it is null, so callers can decide whether to attach the list to a
        /// style.
        /// </summary>
        private void ParseNumberingLevelFormat(XElement element, ListLevelFormat level, out ParagraphStyle ps)
        {
            // Null is the result unless a matching pStyle child is met later in the loop, and the
            // out parameter must be set on every path.
            ps = null;

            foreach (XElement el in element.Elements())
            {
                switch (el.Name.LocalName)
                {
                    case "start":
                        level.StartAt = DocXProperty.GetValAttr<int>(el, xmlns.w);
                        break;
                    case "numFmt":
                        level.NumberStyle = DocXProperty.GetValAttr<NumberStyle>(el, xmlns.w);
                        break;
                    // An empty lvlText leaves NumberFormat untouched unless the element also
                    // carries a true w:null attribute, in which case the literal "%0" is stored,
                    // so an explicitly empty format differs from a missing one.
                    case "lvlText":
                        string text = DocXProperty.GetValAttr<string>(el, xmlns.w);
                        if (!string.IsNullOrEmpty(text))
                        {
                            level.NumberFormat = text;
                        }
                        else if (DocXProperty.GetAttr<bool>(el, xmlns.w, "null"))
                        {
                            level.NumberFormat = "%0";
                        }
                        break;
                    case "lvlRestart":
                        level.RestartAfterLevel = DocXProperty.GetValAttr<int>(el, xmlns.w);
                        break;
                    case "isLgl":
                        level.IsLegal = DocXProperty.GetValAttr<bool>(el, xmlns.w);
                        break;
                    case "suff":
                        level.TrailingCharacter = DocXProperty.GetValAttr<ListTrailingCharacter>(el, xmlns.w);
                        break;
                    case "lvlJc":
                        level.Alignment = DocXProperty.GetValAttr<HorizontalAlignment>(el, xmlns.w);
                        break;
                    // pPr and rPr fill the level's existing format objects in place rather than
                    // replacing them.
                    case "pPr":
                        XParagraphFormat(el, level.ParagraphFormat);
                        break;
                    case "rPr":
                        XCharacterFormat(el, level.CharacterFormat);
                        break;
                    case "pStyle":
                        string styleId = DocXProperty.GetValAttr<string>(el, xmlns.w);
                        // The ContainsKey check keeps an unknown style id from throwing a
                        // KeyNotFoundException; a missing or non-paragraph style just leaves ps
                        // null.
                        if (!string.IsNullOrEmpty(styleId) && _styles.ContainsKey(styleId))
                        {
                            Style linkedStyle = _styles[styleId];
                            if (linkedStyle.StyleType == StyleType.Paragraph)
                            {
                                ps = (ParagraphStyle)linkedStyle;
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Builds a concrete list from a w:num element: the ListStyle named by abstractNumId
        /// becomes the Style of a new ListFormat stored under numId. A missing numId, a missing
        /// abstractNumId child, or an abstract id not yet in _abstractNumbering each returns
        /// without registering anything.
        /// </summary>
        private void ParseNumberingInstance(XElement element)
        {
            string numId = DocXProperty.GetAttr<string>(element, xmlns.w, "numId");
            if (string.IsNullOrEmpty(numId))
            {
                return;
            }

            XElement abstractNumIdElement = element.Element(XName.Get("abstractNumId", xmlns.w.NamespaceName));
            if (abstractNumIdElement == null)
            {
                return;
            }


            // Ids are compared as strings, so "1" and "01" count as different abstract
            // definitions.
            string abstractNumId = DocXProperty.GetValAttr<string>(abstractNumIdElement, xmlns.w);
            if (string.IsNullOrEmpty(abstractNumId) || !_abstractNumbering.ContainsKey(abstractNumId))
            {
                return;
            }
            
            ListFormat listFormat = new ListFormat();
            listFormat.Style = _abstractNumbering[abstractNumId];
            // The entry is registered before overrides are applied, and a repeated numId replaces
            // the earlier entry through the indexer rather than throwing.
            _numbering[numId] = listFormat;

            // Each lvlOverride edits the level object held by this ListFormat. A full lvl child
            // goes through the same level parser as abstract definitions, and startOverride is
            // applied after it, so startOverride wins over a start inside the override's lvl.
            IEnumerable<XElement> lo = element.Elements(XName.Get("lvlOverride", xmlns.w.NamespaceName));
            foreach (XElement item in lo)
            {
                int ilvl = DocXProperty.GetAttr<int>(item, xmlns.w, "ilvl");
                // Levels are indexed 0 to 8, and any ilvl outside that range is skipped rather
                // than indexed.
                if (ilvl < 0 || ilvl > 8)
                {
                    continue;
                }

                ListLevelFormat level = listFormat.ListLevelFormats[ilvl];
                XElement lvl = item.Element(XName.Get("lvl", xmlns.w.NamespaceName));
                if (lvl != null)
                {
                    // A pStyle inside an override is parsed, but the returned style is not used
                    // here.
                    ParagraphStyle ps;
                    ParseNumberingLevelFormat(lvl, level, out ps);
                }

                XElement startOverride = item.Element(XName.Get("startOverride", xmlns.w.NamespaceName));
                if (startOverride != null)
                {
                    level.StartAt = DocXProperty.GetValAttr<int>(startOverride, xmlns.w);
                }
            }
        }

        /// <summary>
        /// Creates a ListStyle for a w:abstractNum and stores it in _abstractNumbering before its
        /// levels are read, so a repeated abstractNumId replaces the earlier style. The name comes
        /// from w:name or, if that is absent, is built from the id; for example, id "3" gives
        /// "ListStyle3".
        /// </summary>
        private void ParseAbstractNumbering(XElement element)
        {
            string abstractNumId = DocXProperty.GetAttr<string>(element, xmlns.w, "abstractNumId");
            if (string.IsNullOrEmpty(abstractNumId))
            {
                return;
            }

            string name;
            XElement nameElement = element.Element(XName.Get("name", xmlns.w.NamespaceName));
            if (nameElement != null)
            {
                name = DocXProperty.GetValAttr<string>(nameElement, xmlns.w);
            }
            else
            {
                name = "ListStyle" + abstractNumId;
            }
            
            ListStyle listStyle = new ListStyle(name);
            // Resolving points at _document while the style is not in the document's style
            // collection, and it is cleared only at the moment the style is added below.
            listStyle.Resolving = _document;
            _abstractNumbering[abstractNumId] = listStyle;

            IEnumerable<XElement> lvl = element.Elements(XName.Get("lvl", xmlns.w.NamespaceName));
            foreach (XElement item in lvl)
            {
                // Levels outside 0..8 are ignored, the same as in ParseNumberingInstance.
                int ilvl = DocXProperty.GetAttr<int>(item, xmlns.w, "ilvl");
                if (ilvl < 0 || ilvl > 8)
                {
                    continue;
                }

                ParagraphStyle ps;
                ParseNumberingLevelFormat(item, listStyle.ListLevelFormats[ilvl], out ps);
                // When a level links a paragraph style, the list style is added to the document
                // styles. The Contains check makes this happen once, even when several levels link
                // styles.
                if (ps != null)
                {
                    if (!_document.Styles.Contains(listStyle))
                    {
                        listStyle.Resolving = null;
                        _document.Styles.AddInternal(listStyle, true);
                    }
                    
                    // Each linked paragraph style gets its own ListFormat pointing to this list
                    // style at level ilvl; for example, a level with ilvl 2 makes its linked style
                    // number itself at level 2. A later level linking the same style replaces the
                    // earlier ListFormat.
                    ListFormat listFormat = new ListFormat();
                    listFormat.Style = listStyle;
                    listFormat.ListLevelNumber = ilvl;
                    ps.ListFormat = listFormat;
                }
            }
        }

        /// <summary>
        /// Walks the root's children once, in document order, and ignores any element other than
        /// abstractNum and num.
        /// </summary>
        private void ParseNumbering(XDocument xDoc)
        {
            foreach (XElement el in xDoc.Root.Elements())
            {
                switch (el.Name.LocalName)
                {
                    case "abstractNum":
                        ParseAbstractNumbering(el);
                        break;
                    case "num":
                        ParseNumberingInstance(el);
                        break;
                }
            }
        }

        #endregion

        #region [Styles]

        /// <summary>
        /// Creates a character style with a placeholder name taken from the current style count,
        /// then overrides that name from w:name; with 12 styles already present, for example, it
        /// starts as "Style12". basedOn is only returned, not resolved, so the caller must link
        /// parents once the referenced styles exist. The style is added to the document before
        /// returning.
        /// </summary>
        private CharacterStyle XCharacterStyle(XElement node, out string baseOn)
        {
            CharacterStyle cs = new CharacterStyle("Style" + _document.Styles.Count);
            baseOn = null;

            foreach (XElement el in node.Elements())
            {
                switch (el.Name.LocalName)
                {
                    case "name":
                        cs.Name = DocXProperty.GetValAttr<string>(el, xmlns.w);
                        break;
                    case "basedOn":
                        baseOn = DocXProperty.GetValAttr<string>(el, xmlns.w);
                        break;
                    case "rPr":
                        XCharacterFormat(el, cs.CharacterFormat);
                        break;
                }
            }

            _document.Styles.AddInternal(cs, true);
            return cs;
        }

        /// <summary>
        /// Follows the same pattern as XCharacterStyle and also reads paragraph properties. pPr is
        /// parsed with the overload that reports a list format. ListFormat is left as created
        /// unless pPr yields one, and the character format and section properties reported by that
        /// overload are discarded.
        /// </summary>
        private ParagraphStyle XParagraphStyle(XElement node, out string baseOn)
        {
            ParagraphStyle ps = new ParagraphStyle("Style" + _document.Styles.Count);
            baseOn = null;

            foreach (XElement el in node.Elements())
            {
                switch (el.Name.LocalName)
                {
                    case "name":
                        ps.Name = DocXProperty.GetValAttr<string>(el, xmlns.w);
                        break;
                    case "basedOn":
                        baseOn = DocXProperty.GetValAttr<string>(el, xmlns.w);
                        break;
                    case "rPr":
                        XCharacterFormat(el, ps.CharacterFormat);
                        break;
                    case "pPr":
                        CharacterFormat f;
                        ListFormat l;
                        SectionProperties s;
                        XParagraphFormat(el, ps.ParagraphFormat, out f, out l, out s, null, null);
                        if (l != null)
                        {
                            ps.ListFormat = l;
                        }

                        break;
                }
            }

            _document.Styles.AddInternal(ps, true);
            return ps;
        }

        /// <summary>
        /// Builds a table style from w:style children. Table, row, cell, run and paragraph
        /// properties fill the style's own format objects, and each tblStylePr becomes a
        /// conditional format keyed by its type.
        /// </summary>
        private TableStyle XTableStyle(XElement node, out string baseOn)
        {
            TableStyle ts = new TableStyle("Style" + _document.Styles.Count);
            baseOn = null;

            foreach (XElement el in node.Elements())
            {
                switch (el.Name.LocalName)
                {
                    case "name":
                        ts.Name = DocXProperty.GetValAttr<string>(el, xmlns.w);
                        break;
                    case "basedOn":
                        baseOn = DocXProperty.GetValAttr<string>(el, xmlns.w);
                        break;
                    case "tblPr":
                        XTableFormat(el, ts.TableFormat, null);
                        break;
                    case "tcPr":
                        // Cell properties are parsed into a temporary holder, and only its
                        // CellFormat is kept, replacing the style's cell format object.
                        TableCellProperties cs = new TableCellProperties();
                        XTableCellProperties(el, cs);
                        ts.CellFormat = cs.CellFormat;
                        break;
                    case "trPr":
                        XTableRowFormat(el, ts.RowFormat);
                        break;
                    case "rPr":
                        XCharacterFormat(el, ts.CharacterFormat);
                        break;
                    case "pPr":
                        XParagraphFormat(el, ts.ParagraphFormat);
                        break;
                    case "tblStylePr":
                        TableStyleFormatType type = DocXProperty.GetAttr<TableStyleFormatType>(el, xmlns.w, "type");
                        // Only the first tblStylePr of each type is used, and later ones with the
                        // same type are skipped. The format is added before it is filled, so it is
                        // already in the collection while XTableStyleFormat populates it.
                        if (!ts.ConditionalFormats.Contains(type))
                        {
                            TableStyleFormat tsf = new TableStyleFormat(type);
                            ts.ConditionalFormats.AddOrReplace(tsf);
                            XTableStyleFormat(el, tsf);
                        }
                        break;
                }
            }

            _document.Styles.AddInternal(ts, true);
            return ts;
        }

        #endregion

        #region [Page Layout]

        /// <summary>
        /// Creates a section bound to _document and appends it, so sections end up in the order
        /// this method is called.
        /// </summary>
        private Section NewSection()
        {
            Section newSection = new Section(_document);
            _document.Sections.Add(newSection);
            return newSection;
        }

        #endregion

        #region [External]

        /// <summary>
        /// Resolves uri against the main document part's uri, not against _currentPart, and then
        /// opens that part; PackagePart lookup throws when the package has no such part.
        /// </summary>
        private PackagePart GetPackagePart(Uri uri)
        {
            Uri uri1 = PackUriHelper.ResolvePartUri(_mainPart.Uri, uri);
            return _package.GetPart(uri1);
        }

        #endregion

        #region [Forms]

        /// <summary>
        /// Reads checkbox form properties. size is halved, so a val of 24 gives 12.0. sizeAuto sets
        /// Size to null, and whichever of size or sizeAuto comes last wins.
        /// </summary>
        private void ParseFormCheckBoxData(FormCheckBoxData checkboxData, XElement node)
        {
            foreach (XElement el in node.Elements())
            {
                switch (el.Name.LocalName)
                {
                    case "size":
                        checkboxData.Size = DocXProperty.GetValAttr<int>(el, xmlns.w) / 2.0;
                        break;
                    case "sizeAuto":
                        checkboxData.Size = null;
                        break;
                    case "default":
                        checkboxData.DefaultValue = DocXProperty.GetValAttr<bool>(el, xmlns.w);
                        break;
                    case "checked":
                        checkboxData.Value = DocXProperty.GetValAttr<bool>(el, xmlns.w);
                        break;
                }
            }
        }

        /// <summary>
        /// Reads drop-down form properties. Entries with an empty or missing value are skipped, so
        /// Items can hold fewer entries than there are listEntry elements.
        /// </summary>
        private void ParseFormDropDownData(FormDropDownData dropdownData, XElement node)
        {
            foreach (XElement el in node.Elements())
            {
                switch (el.Name.LocalName)
                {
                    case "result":
                        dropdownData.SelectedItemIndex = DocXProperty.GetValAttr<int>(el, xmlns.w);
                        break;
                    case "default":
                        dropdownData.DefaultItemIndex = DocXProperty.GetValAttr<int>(el, xmlns.w);
                        break;
                    case "listEntry":
                        string item = DocXProperty.GetValAttr<string>(el, xmlns.w);
                        if (!string.IsNullOrEmpty(item))
                        {
                            dropdownData.Items.Add(item);
                        }
                        break;
                }
            }
        }

        private void ParseFormTextData(FormTextData textData, XElement node)
        {
            foreach (XElement el in node.Elements())
            {
                switch (el.Name.LocalName)
                {
                    case "type":
                        textData.TextType = DocXProperty.GetValAttr<FormTextType>(el, xmlns.w);
                        break;
                    case "default":
                        textData.DefaultValue = DocXProperty.GetValAttr<string>(el, xmlns.w);
                        break;
                    case "maxLength":
                        // When GetValAttr yields null, MaximumLength becomes int.MaxValue; a val
                        // of 10 stays 10.
                        textData.MaximumLength = DocXProperty.GetValAttr<int?>(el, xmlns.w) ?? int.MaxValue;
                        break;
                    case "format":
                        textData.ValueFormat = DocXProperty.GetValAttr<string>(el, xmlns.w);
                        break;
                }
            }
        }
        
        /// <summary>
        /// Reads w:ffData. Common settings are gathered into locals, and the checkBox, ddList or
        /// textInput child decides which FormFieldData subclass is created for field. The common
        /// settings are copied only after the loop, so their position relative to the type child
        /// does not matter. Without a type child the method returns null and the common settings
        /// are dropped; with several, the last one wins.
        /// </summary>
        private FormFieldData ParseFieldData(Field field, XElement node)
        {
            // common properties
            string name = null;
            bool enabled = false;
            bool calcOnExit = false;
            string entryMacro = null;
            string exitMacro = null;
            string helpText = null;
            bool helpTextIsAutoEntry = false;
            string statusText = null;
            bool statusTextIsAutoEntry = false;

            // form properties
            FormFieldData formData = null;

            foreach (XElement el in node.Elements())
            {
                switch (el.Name.LocalName)
                {
                    case "name":
                        name = DocXProperty.GetValAttr<string>(el, xmlns.w);
                        break;
                    case "enabled":
                        enabled = DocXProperty.GetValAttr<bool>(el, xmlns.w);
                        break;
                    case "calcOnExit":
                        calcOnExit = DocXProperty.GetValAttr<bool>(el, xmlns.w);
                        break;
                    case "entryMacro":
                        entryMacro = DocXProperty.GetValAttr<string>(el, xmlns.w);
                        break;
                    case "exitMacro":
                        exitMacro = DocXProperty.GetValAttr<string>(el, xmlns.w);
                        break;
                    case "helpText":
                        helpText = DocXProperty.GetValAttr<string>(el, xmlns.w);
                        // A type of "autoText" marks the help text as an auto entry, and any other
                        // or missing type leaves the flag false; statusText below follows the same
                        // rule.
                        string helpTextType = DocXProperty.GetAttr<string>(el, xmlns.w, "type");
                        if (!string.IsNullOrEmpty(helpTextType) && helpTextType == "autoText")
                        {
                            helpTextIsAutoEntry = true;
                        }
                        break;
                    case "statusText":
                        statusText = DocXProperty.GetValAttr<string>(el, xmlns.w);
                        string statusTextType = DocXProperty.GetAttr<string>(el, xmlns.w, "type");
                        if (!string.IsNullOrEmpty(statusTextType) && statusTextType == "autoText")
                        {
                            statusTextIsAutoEntry = true;
                        }
                        break;
                    case "checkBox":
                        formData = new FormCheckBoxData(field);
                        ParseFormCheckBoxData(formData as FormCheckBoxData, el);
                        break;
                    case "ddList":
                        formData = new FormDropDownData(field);
                        ParseFormDropDownData(formData as FormDropDownData, el);
                        break;
                    case "textInput":
                        formData = new FormTextData(field);
                        ParseFormTextData(formData as FormTextData, el);
                        break;
                }
            }

            if (formData != null)
            {
                // set common properties
                formData.Name = name;
                formData.Enabled = enabled;
                formData.CalculateOnExit = calcOnExit;
                formData.EntryMacro = entryMacro;
                formData.ExitMacro = exitMacro;
                formData.HelpText = helpText;
                formData.IsHelpTextAutoEntry = helpTextIsAutoEntry;
                formData.StatusText = statusText;
                formData.IsStatusTextAutoEntry = statusTextIsAutoEntry;
            }

            return formData;
        }
        
        #endregion

        /// <summary>
        /// Loads a document referenced by node's r:id relationship on _currentPart. Load options
        /// are chosen from the target's extension, and without options nothing is loaded. Internal
        /// targets are read from the package part, and absolute file targets are read from disk. A
        /// failure inside Load is swallowed and gives null.
        /// </summary>
        private DocumentCore ParseExternalContent(XElement node)
        {
            string rId = DocXProperty.GetAttr<string>(node, xmlns.r, "id");
            if (string.IsNullOrEmpty(rId))
            {
                return null;
            }

            DocumentCore result = null;
            if (_currentPart != null && _currentPart.RelationshipExists(rId))
            {
                PackageRelationship relation = _currentPart.GetRelationship(rId);
                PrivovanSoft.Document.LoadOptions loadOptions = PrivovanSoft.Document.LoadOptions.GetOptionsByExtension(relation.TargetUri.OriginalString, null);
                if (loadOptions != null)
                {
                    if (relation.TargetMode == TargetMode.Internal)
                    {
                        // Opening the part happens outside the try, so an error in finding or
                        // opening it propagates instead of being swallowed.
                        using (Stream stream = GetPackagePart(relation.TargetUri).GetStream())
                        {
                            try
                            {
                                result = DocumentCore.Load(stream, loadOptions);
                            }
                            catch
                            {
                                // ignored
                            }
                        }
                    }
                    else if (relation.TargetUri.IsAbsoluteUri && relation.TargetUri.IsFile)
                    {
                        try
                        {
                            // Only a file inside the folder of the document being read is opened.
                            string path = Path.GetFullPath(relation.TargetUri.LocalPath);
                            // The full path must start with _folder followed by a separator,
                            // compared ordinally. With _folder /data/docs, for example,
                            // /data/docs/a.docx loads, while /data/docsold/a.docx and /data/a.docx
                            // do not. A null _folder loads nothing.
                            if (_folder != null && path.StartsWith(_folder + Path.DirectorySeparatorChar, StringComparison.Ordinal))
                                result = DocumentCore.Load(path, loadOptions);
                        }
                        catch
                        {
                            // ignored
                        }
                    }
                }

                // With PreserveUnsupportedFeatures on, the relationship id is recorded whenever
                // the relationship exists, even when nothing was loaded.
                if (_options.PreserveUnsupportedFeatures)
                {
                    _removedRelationships.Add(rId);
                }
            }

            return result;
        }

        /// <summary>
        /// Creates a run from a w:t element's text. When the xml:space attribute is missing or
        /// empty, leading and trailing spaces are trimmed, so "  ab " becomes "ab"; any non-empty
        /// xml:space value keeps them. Only space characters are trimmed, not tabs or newlines.
        /// </summary>
        private Run ParseText(XElement node)
        {
            string value = node.Value;

            if (string.IsNullOrEmpty(DocXProperty.GetAttr<string>(node, xmlns.xml, "space")))
            {
                value = value.Trim(' ');
            }

            Run r = new Run(_document);
            r.AddText(value.ToCharArray(), true, true);
            return r;
        }

        /// <summary>
        /// Infers FieldType from the instruction text while it is still Unknown. The first
        /// contiguous block of Run inlines is concatenated and removed. Its first space-delimited
        /// word is parsed case-insensitively as a FieldType, and the rest of the text goes back as
        /// one run where the block began, carrying a clone of the last removed run's format.
        /// </summary>
        private void EnsureFieldType(Field field)
        {
            // MS Word processor doesn't save a field type, so we must determine it manually
            if (field.FieldType != FieldType.Unknown || field.InstructionInlines.Count == 0)
            {
                return;
            }

            StringBuilder instruction = new StringBuilder();
            CharacterFormat deletedRunFormat = null;
            int i;
            // i keeps its value after the loop. It is the index where the run block started, or
            // InstructionInlines.Count when there is no Run, in which case any leftover text is
            // appended at the end.
            for (i = 0; i < field.InstructionInlines.Count; i++)
            {
                if (!(field.InstructionInlines[i] is Run))
                {
                    continue;
                }

                // RemoveAt shifts later items down, so i stays put while the next run moves into
                // position i.
                while (i < field.InstructionInlines.Count && field.InstructionInlines[i] is Run)
                {
                    Run r = (Run)field.InstructionInlines[i];
                    instruction.Append(r.Chars.ToString());
                    deletedRunFormat = r.CharacterFormat;
                    field.InstructionInlines.RemoveAt(i);
                }

                break;
            }

            string code = instruction.ToString();
            // For example, a single run " FORMTEXT " gives "FORMTEXT", pos 8, type FormText and an
            // empty remainder, so no run is reinserted. "FORMTEXT abc" leaves " abc", keeping its
            // leading space. If the first word is not a FieldType name, Enum.Parse throws, the
            // type stays Unknown, and the whole trimmed text is reinserted.
            try
            {
                code = code.Trim(' ');
                int pos = code.IndexOf(' ');
                if (pos == -1)
                {
                    pos = code.Length;
                }

                string fieldTypeName = code.Substring(0, pos);
                field.FieldType = (FieldType)Enum.Parse(typeof(FieldType), fieldTypeName, true);
                code = code.Remove(0, fieldTypeName.Length);
            }
            catch
            {
                // ignored
            }
            
            if (code.Length > 0)
            {
                Run tmhRun = new Run(_document, code);
                if (deletedRunFormat != null)
                {
                    tmhRun.CharacterFormat = deletedRunFormat.Clone();
                }

                field.InstructionInlines.Insert(i, tmhRun);
            }
        }
        
        /// <summary>
        /// Builds a checkbox field from a w14 checkbox element. A checked element sets the value,
        /// and a null result from its value is treated as false; without a checked element the
        /// field keeps its default value.
        /// </summary>
        private Field ParseCheckboxField(XElement checkbox)
        {
            bool? value = null;

            foreach (XElement el in checkbox.Elements())
            {
                switch (el.Name.LocalName)
                {
                    case "checked":
                        // The value is read in the w14 namespace, not in w like the other form
                        // readers.
                        value = DocXProperty.GetValAttr<bool?>(el, xmlns.w14) ?? false;
                        break;
                }
            }
            
            // create field
            Field field = new Field(_document, FieldType.FormCheckBox);

            // set properties
            if (value.HasValue)
            {
                ((FormCheckBoxData)field.FormData).Value = value.Value;
            }

            return field;
        }

        /// <summary>
        /// Builds a drop-down field from comboBox or dropDownList properties. lastValue becomes the
        /// selected index as returned, and if that is null, ParseInlineSdtElement later derives the
        /// index from the content. Each listItem adds exactly one entry, using displayText, then
        /// value, then an empty string, so item positions match the listItem order.
        /// </summary>
        private Field ParseDropDownField(XElement comboBox)
        {
            // create field
            Field field = new Field(_document, FieldType.FormDropDown);
            FormDropDownData dropdownData = (FormDropDownData)field.FormData;

            // set properties
            dropdownData.SelectedItemIndex = DocXProperty.GetAttr<int?>(comboBox, xmlns.w, "lastValue");
            IEnumerable<XElement> items = comboBox.Elements().Where(e => e.Name.LocalName == "listItem");
            foreach (XElement item in items)
            {
                string displayText = DocXProperty.GetAttr<string>(item, xmlns.w, "displayText");
                if (string.IsNullOrEmpty(displayText))
                {
                    displayText = DocXProperty.GetAttr<string>(item, xmlns.w, "value");
                }

                dropdownData.Items.Add(displayText ?? string.Empty);
            }

            return field;
        }

        /// <summary>
        /// Only the field type is set; the element is not read, so the control's own text
        /// properties are not carried over.
        /// </summary>
        private Field ParseTextField(XElement text)
        {
            // create field
            Field field = new Field(_document, FieldType.FormText);
            return field;
        }

        /// <summary>
        /// Date controls become text form fields, and the element's date settings are not read.
        /// </summary>
        private Field ParseDateField(XElement text)
        {
            // create field
            Field field = new Field(_document, FieldType.FormText);
            return field;
        }

        /// <summary>
        /// Turns an inline w:sdt into inlines. Form-like controls become a Field added to inlines,
        /// and the sdtContent is then parsed into that field's result inlines. For locked or
        /// unsupported controls, and for sdt elements without sdtPr, the content is parsed straight
        /// into the given inlines.
        /// </summary>
        private void ParseInlineSdtElement(XElement stdElement, InlineCollection inlines)
        {
            XElement sdtPrElement = stdElement
                .Elements(XName.Get("sdtPr", xmlns.w.NamespaceName))
                .FirstOrDefault();

            Inline sdtContent = null;
            CharacterFormat format = null;

            if (sdtPrElement != null)
            {
                format = new CharacterFormat();
                bool plainContent = false;

                // parse basic properties
                foreach (XElement el in sdtPrElement.Elements())
                {
                    switch (el.Name.LocalName)
                    {
                        case "rPr":
                            XCharacterFormat(el, format);
                            break;
                        case "checkbox":
                            sdtContent = ParseCheckboxField(el);
                            break;
                        case "comboBox":
                        case "dropDownList":
                            sdtContent = ParseDropDownField(el);
                            break;
                        case "text":
                        case "richText":
                            sdtContent = ParseTextField(el);
                            break;
                        case "date":
                            sdtContent = ParseDateField(el);
                            break;
                        case "bibliography":
                        case "citation":
                        case "docPartObj":
                        case "equation":
                        case "group":
                        case "label":
                        case "picture":
                        case "docPartList":
                            sdtContent = null;
                            plainContent = true; // unsupported control
                            break;
                        case "lock":
                            string val = DocXProperty.GetValAttr<string>(el, xmlns.w);
                            switch (val)
                            {
                                case "sdtContentLocked":
                                case "contentLocked":
                                    sdtContent = null;
                                    plainContent = true; // content is parsed as plain inlines
                                    break;
                            }
                            break;
                    }

                    if (plainContent)
                    {
                        break;
                    }
                }

                if (!plainContent)
                {
                    // use a text form field if the control type was not determined
                    if (sdtContent == null)
                    {
                        sdtContent = new Field(_document, FieldType.FormText); // default with no form data
                    }

                    // handle inline content
                    if (!inlines.IsSupportedElementType(sdtContent.ElementType))
                    {
                        sdtContent = null;
                    }
                    else
                    {
                        inlines.Add(sdtContent);
                        if (sdtContent is Field)
                        {
                            ((Field)sdtContent).CharacterFormat = format;
                            inlines = ((Field)sdtContent).ResultInlines;
                        }
                        else
                        {
                            // there was no inline content parsing; return
                            return;
                        }
                    }
                }
            }

            XElement sdtContentElement = stdElement
                .Elements(XName.Get("sdtContent", xmlns.w.NamespaceName))
                .FirstOrDefault();

            if (sdtContentElement == null)
            {
                return;
            }

            InlineLevelIterator iterator = new InlineLevelIterator(this, sdtContentElement);
            ParseInlines(iterator, inlines);

            // determine the current value if not set
            if (sdtContent is Field && ((Field)sdtContent).FieldType == FieldType.FormDropDown)
            {
                Field field = (Field)sdtContent;
                FormDropDownData dropdownData = (FormDropDownData)field.FormData;
                if (!dropdownData.SelectedItemIndex.HasValue)
                {
                    string value = field.ResultInlines.Content.ToString();
                    int index = dropdownData.Items.IndexOf(value);
                    if (index != -1)
                    {
                        dropdownData.SelectedItemIndex = index;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the inline for a w:object. A w:drawing child goes through ParseDMLDrawing;
        /// otherwise the first item from GetShape is returned, or the default value when GetShape
        /// yields nothing.
        /// </summary>
        private Inline ParseObject(XElement node)
        {
            XElement element = node
                .Elements(XName.Get("drawing", xmlns.w.NamespaceName))
                .FirstOrDefault();

            if (element != null)
            {
                return ParseDMLDrawing(element);
            }

            return GetShape(node, null).FirstOrDefault();
        }

        #endregion
    }
}
