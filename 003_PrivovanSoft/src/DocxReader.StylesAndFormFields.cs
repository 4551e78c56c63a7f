/*
 * Builds the reader's style, section and form-field objects from the XML elements of a
 * word-processing package. Each style reader starts a new style with a numbered placeholder name
 * and walks the element's children through a switch on local name. It hands formatting blocks to
 * the shared Read* helpers, then passes the style to document.Styles. The form-field readers
 * gather common settings into locals and attach them to whichever type-specific data object the
 * children create. Other helpers resolve related package parts, load embedded documents, trim text
 * runs, and turn the leading run text of a field instruction into its field type.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Tables;

internal sealed partial class DocxReader : DocumentLoaderBase
{
    #region Methods -> Styles

    /// <summary>
    /// Load style information.
    /// </summary>
    private ParagraphStyle CreateParagraphStyle(XElement element, out string parentStyleName)
    {
        // The placeholder name is a fixed prefix followed by the current style count, so with 7
        // styles already present it ends in "7"; a name child later in the loop replaces it.
        var r = new ParagraphStyle(StringTable.Z(-1806846110) + document.Styles.Count.ToString());

        // Stays null when no parent child is present, so callers must handle a missing parent
        // name.
        parentStyleName = null;

        // Children are handled in document order, so a later child of the same kind overwrites
        // what an earlier one set; unknown children are ignored.
        foreach (var e in element.Elements())
        {
            switch (e.Name.LocalName)
            {
                case var name when name == StringTable.Z(-1806740058):
                    // Name of style is inside of a NAME property.
                    r.Name = ValueConverter.ReadValueAttribute<string>(e, WordNamespaces.gje);
                    break;

                case var name when name == StringTable.Z(-1806846122):
                    // Name of parent style.
                    parentStyleName = ValueConverter.ReadValueAttribute<string>(e, WordNamespaces.gje);
                    break;

                case var name when name == StringTable.Z(-1806858719):
                    // Character formatting
                    this.ReadCharacterFormat(e, r.CharacterFormat);
                    break;

                case var name when name == StringTable.Z(-1806858709):
                    // Paragraph formatting
                    CharacterFormat cf;
                    Revision rev;
                    ListFormat lf;
                    AltNodeResult alt;
                    // Only the list format is kept from this call; the character format, alternate
                    // node and revision outputs are discarded, and the two trailing arguments are
                    // passed as null.
                    this.ReadParagraphProperties(e, r.ParagraphFormat, out cf, out lf, out alt, out rev, null, null);
                    // A null list format leaves the style's existing ListFormat untouched rather
                    // than clearing it.
                    if (lf != null)
                    {
                        r.ListFormat = lf;
                    }
                    break;
            }
        }

        // Runs only after the loop, so the style is passed on with its final name and all formats
        // already read.
        document.Styles.Z(r, true);

        return r;
    }

    /// <summary>
    /// Load style information.
    /// </summary>
    private ParagraphStyle ReadNamedParagraphStyle(XElement element, out string parentStyleName)
    {
        // Follows the same steps as CreateParagraphStyle: placeholder name from the style count,
        // name and parent taken from children, character and paragraph formats read into the
        // style.
        var r = new ParagraphStyle(StringTable.Z(-1806846110) + document.Styles.Count.ToString());

        parentStyleName = null;

        foreach (var e in element.Elements())
        {
            switch (e.Name.LocalName)
            {
                case var name when name == StringTable.Z(-1806740058):
                    // Name of style is inside of a NAME property.
                    r.Name = ValueConverter.ReadValueAttribute<string>(e, WordNamespaces.gje);
                    break;

                case var name when name == StringTable.Z(-1806846122):
                    // Name of parent style.
                    parentStyleName = ValueConverter.ReadValueAttribute<string>(e, WordNamespaces.gje);
                    break;

                case var name when name == StringTable.Z(-1806858719):
                    // Character formatting
                    this.ReadCharacterFormat(e, r.CharacterFormat);
                    break;

                case var name when name == StringTable.Z(-1806858709):
                    // Paragraph formatting
                    CharacterFormat cf;
                    Revision rev;
                    ListFormat lf;
                    AltNodeResult alt;
                    // As above, only a non-null list format from the paragraph properties is
                    // copied onto the style.
                    this.ReadParagraphProperties(e, r.ParagraphFormat, out cf, out lf, out alt, out rev, null, null);
                    if (lf != null)
                    {
                        r.ListFormat = lf;
                    }
                    break;
            }
        }

        document.Styles.Z(r, true);

        return r;
    }

    /// <summary>
    /// Load style information.
    /// </summary>
    private TableStyle ReadTableStyle(XElement element, out string parentStyleName)
    {
        // Table styles get the same numbered placeholder name as paragraph styles, so both kinds
        // share one counter: the size of document.Styles.
        var r = new TableStyle(StringTable.Z(-1806846110) + document.Styles.Count.ToString());

        parentStyleName = null;

        foreach (var e in element.Elements())
        {
            switch (e.Name.LocalName)
            {
                case var name when name == StringTable.Z(-1806740058):
                    // Name of style is inside of a NAME property.
                    r.Name = ValueConverter.ReadValueAttribute<string>(e, WordNamespaces.gje);
                    break;

                case var name when name == StringTable.Z(-1806846122):
                    // Name of parent style.
                    parentStyleName = ValueConverter.ReadValueAttribute<string>(e, WordNamespaces.gje);
                    break;

                case var name when name == StringTable.Z(-1806858665):
                    // Table formatting
                    this.ReadTableFormat(e, r.TableFormat, null);
                    break;

                case var name when name == StringTable.Z(-1806858619):
                    // Cell formatting
                    CellFormatBuilder cellFormat = new CellFormatBuilder();
                    this.ReadCellFormat(e, cellFormat);
                    r.CellFormat = cellFormat.Z();
                    break;

                case var name when name == StringTable.Z(-1806858739):
                    // Row formatting
                    this.ReadRowFormat(e, r.RowFormat);
                    break;

                case var name when name == StringTable.Z(-1806858719):
                    // Character formatting
                    this.ReadCharacterFormat(e, r.CharacterFormat);
                    break;

                case var name when name == StringTable.Z(-1806858709):
                    // Paragraph formatting
                    this.ReadParagraphFormat(e, r.ParagraphFormat);
                    break;

                case var name when name == StringTable.Z(-1806846136):
                    // Conditional formatting
                    TableStyleFormatType itemType = ValueConverter.ReadAttribute<TableStyleFormatType>(e, WordNamespaces.gje, StringTable.Z(-1806740098));
                    // Only the first conditional block of each type is kept; a later block with
                    // the same type is skipped entirely, including its contents.
                    if (!r.ConditionalFormats.Contains(itemType))
                    {
                        var f = new TableStyleFormat(itemType);
                        // The format is added to the collection before its contents are read, so
                        // it is filled in place.
                        r.ConditionalFormats.Z(f);

                        this.ReadTableStyleFormat(e, f);
                    }
                    break;
            }
        }

        // Called after every child is read, so the conditional formats are complete when the style
        // is passed on.
        document.Styles.Z(r, true);

        return r;
    }

    #endregion

    #region Methods -> Object helpers

    /// <summary>
    /// Add a self-sufficient section into a document.
    /// </summary>
    private Section AddSection()
    {
        // The new section is appended after any existing sections and starts empty.
        Section r = new Section(document);
        document.Sections.Add(r);

        return r;
    }

    #endregion

    #region Methods -> Additional helpers

    /// <summary>
    /// Get a related part from a root document.
    /// </summary>
    /// <param name="partUri">An identifier of relationship.</param>
    /// <returns>An instance of related package part.</returns>
    private PackagePart ResolvePart(Uri partUri)
    {
        // The relative target is resolved against the main part's URI, not the package root.
        Uri u = PackUriHelper.ResolvePartUri(mainPart.Uri, partUri);
        // Checking first makes a missing part come back as null instead of letting GetPart throw.
        if (!package.PartExists(u))
        {
            return null;
        }
        else
        {
            return package.GetPart(u);
        }
    }
    #endregion

    #region Methods -> Field parsing
    private void ReadCheckBoxData(FormCheckBoxData data, XElement element)
    {
        // Each recognised child sets one property; a later child of the same kind overrides an
        // earlier one.
        foreach (var e in element.Elements())
        {
            switch (e.Name.LocalName)
            {
                case var name when name == StringTable.Z(-1806743420):
                    // Font size.
                    data.Size = (double)(ValueConverter.ReadValueAttribute<int>(e, WordNamespaces.gje) / 2.0);
                    break;

                case var name when name == StringTable.Z(-1806846281):
                    // Empty size value means 'check box is automatically sized to text size'.
                    data.Size = null;
                    break;

                case var name when name == StringTable.Z(-1806758410):
                    data.DefaultValue = ValueConverter.ReadValueAttribute<bool>(e, WordNamespaces.gje);
                    break;

                case var name when name == StringTable.Z(-1806753000):
                    // Take values from here only.
                    data.Value = ValueConverter.ReadValueAttribute<bool>(e, WordNamespaces.gje);
                    break;
            }
        }
    }

    private void ReadDropDownData(FormDropDownData data, XElement element)
    {
        foreach (var e in element.Elements())
        {
            switch (e.Name.LocalName)
            {
                case var name when name == StringTable.Z(-1806846296):
                    // The number of selected item in combo box.
                    data.SelectedItemIndex = ValueConverter.ReadValueAttribute<int>(e, WordNamespaces.gje);
                    break;

                case var name when name == StringTable.Z(-1806758410):
                    // The number of default item in combo box.
                    data.DefaultItemIndex = ValueConverter.ReadValueAttribute<int>(e, WordNamespaces.gje);
                    break;

                case var name when name == StringTable.Z(-1806846309):
                    string item = ValueConverter.ReadValueAttribute<string>(e, WordNamespaces.gje);
                    // Null or empty entries are skipped, so the item list can be shorter than the
                    // number of item children.
                    if (!string.IsNullOrEmpty(item))
                    {
                        data.Items.Add(item);
                    }
                    break;
            }
        }
    }

    private void ReadTextData(FormTextData data, XElement element)
    {
        foreach (var e in element.Elements())
        {
            switch (e.Name.LocalName)
            {
                case var name when name == StringTable.Z(-1806740098):
                    // The type of text formfield.
                    data.TextType = ValueConverter.ReadValueAttribute<FormTextType>(e, WordNamespaces.gje);
                    break;

                case var name when name == StringTable.Z(-1806758410):
                    // Text inside of formfield.
                    data.DefaultValue = ValueConverter.ReadValueAttribute<string>(e, WordNamespaces.gje);
                    break;

                case var name when name == StringTable.Z(-1806846325):
                    // The max user input length.
                    data.MaximumLength = ValueConverter.ReadValueAttribute<int?>(e, WordNamespaces.gje) ?? int.MaxValue;
                    break;

                case var name when name == StringTable.Z(-1806756692):
                    // Format of user's input text.
                    data.ValueFormat = ValueConverter.ReadValueAttribute<string>(e, WordNamespaces.gje);
                    break;
            }
        }
    }

    private FormFieldData ReadFormField(Field field, XElement element)
    {
        // Stays null unless a type-specific child appears; in that case all common settings
        // collected below are dropped.
        FormFieldData r = null;

        // Take data of form formfield.
        string bookmarkName = null;
        // Common settings are held in locals because the data object may be created by a later
        // child; this makes their order relative to the type child irrelevant.
        bool isEnabled = false;
        bool isCalculateOnExit = false;
        string entryMacro = null;
        string exitMacro = null;
        string helpMessage = null;
        bool isHelpMessageAuto = false;
        string statusMessage = null;
        bool isStatusMessageAuto = false;

        foreach (var e in element.Elements())
        {
            switch (e.Name.LocalName)
            {
                case var name when name == StringTable.Z(-1806740058):
                    // Name of formfield.
                    bookmarkName = ValueConverter.ReadValueAttribute<string>(e, WordNamespaces.gje);
                    break;

                case var name when name == StringTable.Z(-1806761414):
                    isEnabled = ValueConverter.ReadValueAttribute<bool>(e, WordNamespaces.gje);
                    break;

                case var name when name == StringTable.Z(-1806846213):
                    isCalculateOnExit = ValueConverter.ReadValueAttribute<bool>(e, WordNamespaces.gje);
                    break;

                case var name when name == StringTable.Z(-1806846230):
                    entryMacro = ValueConverter.ReadValueAttribute<string>(e, WordNamespaces.gje);
                    break;

                case var name when name == StringTable.Z(-1806846264):
                    exitMacro = ValueConverter.ReadValueAttribute<string>(e, WordNamespaces.gje);
                    break;

                case var name when name == StringTable.Z(-1806846424):
                    // Text of help for formfield.
                    helpMessage = ValueConverter.ReadValueAttribute<string>(e, WordNamespaces.gje);
                    // The auto flag is set only when the type attribute matches the expected
                    // string; otherwise it stays false and the text is kept as read.
                    if (ValueConverter.ReadAttribute<string>(e, WordNamespaces.gje, StringTable.Z(-1806740098)) is string helpTextType &&
                        !string.IsNullOrEmpty(helpTextType) && helpTextType == StringTable.Z(-1806846339))
                    {
                        isHelpMessageAuto = true;
                    }
                    break;

                case var name when name == StringTable.Z(-1806846247):
                    // Text of status for formfield.
                    statusMessage = ValueConverter.ReadValueAttribute<string>(e, WordNamespaces.gje);
                    if (ValueConverter.ReadAttribute<string>(e, WordNamespaces.gje, StringTable.Z(-1806740098)) is string statusTextType &&
                        !string.IsNullOrEmpty(statusTextType) && statusTextType == StringTable.Z(-1806846339))
                    {
                        isStatusMessageAuto = true;
                    }
                    break;

                // If several type-specific children appear, the last one wins and replaces the
                // data object created earlier.
                case var name when name == StringTable.Z(-1806846439):
                    r = new FormCheckBoxData(field);
                    ReadCheckBoxData((FormCheckBoxData)r, e);
                    break;

                case var name when name == StringTable.Z(-1806846454):
                    r = new FormDropDownData(field);
                    ReadDropDownData((FormDropDownData)r, e);
                    break;

                case var name when name == StringTable.Z(-1806846408):
                    r = new FormTextData(field);
                    ReadTextData((FormTextData)r, e);
                    break;
            }
        }

        // Common settings are copied only now, after the loop, so they reach the final data object
        // whatever the child order.
        if (r != null)
        {
            r.Name = bookmarkName;
            r.Enabled = isEnabled;
            r.CalculateOnExit = isCalculateOnExit;
            r.EntryMacro = entryMacro;
            r.ExitMacro = exitMacro;
            r.HelpText = helpMessage;
            r.IsHelpTextAutoEntry = isHelpMessageAuto;
            r.StatusText = statusMessage;
            r.IsStatusTextAutoEntry = isStatusMessageAuto;
        }
        return r;
    }

    private DocumentCore LoadEmbeddedDocument(XElement element)
    {
        // Without a relationship id there is nothing to resolve, so null is returned.
        string relId = ValueConverter.ReadAttribute<string>(element, WordNamespaces.gjg, StringTable.Z(-1806739637));
        if (string.IsNullOrEmpty(relId))
        {
            return null;
        }

        DocumentCore r = null;
        // An unknown relationship id yields null and is not recorded for preservation.
        if (documentPart != null && documentPart.RelationshipExists(relId))
        {
            PackageRelationship pr = documentPart.GetRelationship(relId);
            // A null load-options result skips loading, but the id can still be preserved below.
            PrivovanSoft.Document.LoadOptions lo = PrivovanSoft.Document.LoadOptions.Z(pr.TargetUri.OriginalString, null);
            if (lo != null)
            {
                if (pr.TargetMode == TargetMode.Internal)
                {
                    PackagePart part = this.ResolvePart(pr.TargetUri);
                    if (part != null)
                    {
                        // The part stream is disposed after loading; any load exception is
                        // swallowed and leaves the result null.
                        using (Stream ms = part.GetStream())
                        {
                            try
                            {
                                r = DocumentCore.Load(ms, lo);
                            }
                            catch
                            {
                            }
                        }
                    }
                }
                else if (pr.TargetUri.IsAbsoluteUri && pr.TargetUri.IsFile)
                {
                    try
                    {
                        // Only a file inside the folder of the document being read is opened.
                        string path = Path.GetFullPath(pr.TargetUri.LocalPath);
                        // The full path must start with the document folder plus a separator,
                        // compared ordinally and case-sensitively; a file in a sibling folder
                        // whose name only begins with the same text fails this test. A null folder
                        // blocks every external load.
                        if (documentFolder != null && path.StartsWith(documentFolder + Path.DirectorySeparatorChar, StringComparison.Ordinal))
                            r = DocumentCore.Load(path, lo);
                    }
                    catch
                    {
                    }
                }
            }

            // The id is recorded whenever the relationship exists, whether or not loading
            // succeeded.
            if (loadOptions.PreserveUnsupportedFeatures)
            {
                preservedRelationshipIds.Add(relId);
            }
        }

        return r;
    }
    private Run ReadTextRun(XElement element)
    {
        // For more details, see for 'w:t' available at:
        // https://learn.microsoft.com/en-us/dotnet/api/documentformat.openxml.wordprocessing.text
        // https://learn.microsoft.com/en-us/dotnet/api/documentformat.openxml.wordprocessing.simplefield
        //
        // Possible values for 'xml:space' attribute as xsd:string enum or empty value:
        // https://www.w3.org/TR/xml11/#sec-white-space
        string text = element.Value;
        // Missing or empty space mode means surrounding spaces are not significant.
        string spaceMode = ValueConverter.ReadAttribute<string>(element, WordNamespaces.A, StringTable.Z(-1806755987));
        // Text equal to the compared string is never trimmed, whatever the space mode.
        if (text != StringTable.Z(-1806754316) && string.IsNullOrEmpty(spaceMode))
        {
            // Only space characters are trimmed; tabs and other whitespace stay, so "  a\t "
            // becomes "a\t".
            text = text.Trim(' ');
        }

        Run r = new Run(document);
        // No need to check string for newline character because of appended parsing.
        r.Z(text.ToCharArray(), true, true);

        return r;
    }
    private void ApplyFieldInstruction(Field field)
    {
        // Fields that already have a type, or have no instruction inlines, are left untouched.
        if (field.FieldType != default(FieldType) || field.InstructionInlines.Count == 0)
        {
            return;
        }

        StringBuilder instructions = new StringBuilder();
        int i;
        CharacterFormat chf = null;
        // Scans for the first Run; all runs in that contiguous block are consumed, and inlines
        // after the first non-run are not read.
        for (i = 0; i < field.InstructionInlines.Count; i++)
        {
            if (field.InstructionInlines[i] is Run)
            {
                // The loop does not advance i because RemoveAt shifts the next inline into
                // position i; afterwards i marks where the consumed block began, or equals Count
                // if no run was found.
                while (i < field.InstructionInlines.Count && field.InstructionInlines[i] is Run run)
                {
                    instructions.Append(run.Z().ToString());
                    // The format of the last consumed run is kept and reused for the leftover
                    // text.
                    chf = run.CharacterFormat;

                    field.InstructionInlines.RemoveAt(i);
                }
                break;
            }
        }

        string ins = instructions.ToString();
        try
        {
            ins = ins.Trim(' ');
            // The name ends at the first space; with no space the whole trimmed text is the name,
            // so "abc def" gives "abc" and "abc" gives "abc".
            int ws = ins.IndexOf(' ');
            if (ws == -1)
            {
                ws = ins.Length;
            }
            string fieldName = ins.Substring(0, ws);

            // Enum.Parse ignores case and also accepts numeric text; an unknown name, or an empty
            // string when there were no runs, throws and is swallowed.
            field.Z(fieldName == StringTable.Z(-1806755253) ? FieldType.Formula : (FieldType)Enum.Parse(typeof(FieldType), fieldName, true));

            // Reached only when parsing succeeded, so after a failure the whole trimmed
            // instruction is kept; for "abc def" a success leaves " def".
            ins = ins.Remove(0, fieldName.Length);
        }
        catch
        {
        }

        // Leftover text goes back as a single run in place of the consumed runs; with no runs it
        // is appended at the end of the inlines.
        if (ins.Length > 0)
        {
            Run r = new Run(document, ins);
            if (chf != null)
            {
                r.CharacterFormat = chf.Clone();
            }

            // Inserting at i puts the rebuilt run where the first consumed run was, keeping its
            // place among the other inlines.
            field.InstructionInlines.Insert(i, r);
        }
    }
    private Field ReadCheckBoxField(XElement element)
    {
        // Null means no matching child was seen, in which case the new field's value is left as
        // created.
        bool? up = null;
        foreach (XElement c in element.Elements())
        {
            switch (c.Name.LocalName)
            {
                case var name when name == StringTable.Z(-1806753000):
                    // A matching child with a null attribute value counts as false rather than
                    // leaving the value unset.
                    up = ValueConverter.ReadValueAttribute<bool?>(c, WordNamespaces.x) ?? false;
                    break;
            }
        }

        var r = new Field(document, FieldType.FormCheckBox);
        if (up.HasValue)
        {
            (r.FormData as FormCheckBoxData).Value = up.Value;
        }

        return r;
    }

    private Field ReadDropDownField(XElement element)
    {
        var r = new Field(document, FieldType.FormDropDown);

        FormDropDownData dropDown = (FormDropDownData)r.FormData;

        // A missing attribute gives null, leaving no selected item.
        dropDown.SelectedItemIndex = ValueConverter.ReadAttribute<int?>(element, WordNamespaces.gje, StringTable.Z(-1806846354));

        // Only children accepted by the cached predicate become items; other children are ignored.
        foreach (XElement c in element.Elements().Where(PredicateCache.Instance.ElementNameMatchFour))
        {
            string item = ValueConverter.ReadAttribute<string>(c, WordNamespaces.gje, StringTable.Z(-1806846370));
            if (string.IsNullOrEmpty(item))
            {
                // The second attribute is used only when the first is null or empty.
                item = ValueConverter.ReadAttribute<string>(c, WordNamespaces.gje, StringTable.Z(-1806740202));
            }
            // Unlike ReadDropDownData, empty entries are kept as empty strings, so the item count
            // equals the number of matching children.
            dropDown.Items.Add(item == null ? string.Empty : item);
        }

        return r;
    }
    /// <summary>
    /// Creates a text form field without reading the element, so any default text or limits in it
    /// are lost; each call returns a new field.
    /// </summary>
    private Field CreateTextFormField(XElement element)
    {
        // For now, ignore contents of field (full name, as example).
        return new Field(document, FieldType.FormText);
    }
    /// <summary>
    /// Same result as CreateTextFormField: a new text form field, with the element's contents
    /// ignored.
    /// </summary>
    private Field CreateTextFormFieldFallback(XElement element)
    {
        // For now, ignore contents of field (birthday, as example).
        return new Field(document, FieldType.FormText);
    }
    #endregion
}
