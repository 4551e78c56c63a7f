/*
 * Recomputes fields that depend on pages after layout. Callers fill the four dictionaries through
 * the getters: page layouts by name, fields to compute, fields to refresh, and hyperlinks to
 * number. UpdateFields then sets each hyperlink's Index to the 1-based position of its page. It
 * writes page counts, page references and section page counts into the computed fields, and
 * finally calls Refresh on every field in the state dictionary. Dictionary values are read only
 * for section-page fields, where they hold the section RootGroup.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

internal sealed class DocumentFieldUpdater
{
    /// <summary>
    /// Splits a field's text into argument tokens. The pattern is case-insensitive and is compiled
    /// once and shared by all instances.
    /// </summary>
    private static readonly Regex argumentPattern = new Regex(EmbeddedStrings.GetString(-1351951599), RegexOptions.IgnoreCase | RegexOptions.Compiled);

    private readonly Dictionary<string, BlockLayout> pagesByName = new Dictionary<string, BlockLayout>();

    private readonly Dictionary<FieldNode, object> fieldResults = new Dictionary<FieldNode, object>();

    private readonly Dictionary<FieldNode, object> fieldStates = new Dictionary<FieldNode, object>();

    private readonly Dictionary<HyperlinkField, object> bookmarkStates = new Dictionary<HyperlinkField, object>();

    public Dictionary<string, BlockLayout> GetPagesByName()
    {
        return pagesByName;
    }

    public Dictionary<FieldNode, object> GetFieldResults()
    {
        return fieldResults;
    }

    public Dictionary<FieldNode, object> GetFieldStates()
    {
        return fieldStates;
    }

    public Dictionary<HyperlinkField, object> GetBookmarkStates()
    {
        return bookmarkStates;
    }

    private void UpdatePageReference(FieldNode field)
    {
        // Two embedded tokens are skipped. One embedded marker token followed by another token
        // consumes that token as the numbering format, and the first such format wins. The first
        // remaining token, stripped of quotes and an embedded substring, becomes the bookmark
        // name.
        string text = field.ToText();
        BlockLayout value;
        BorderStyle2? format = default(BorderStyle2?);
        string bookmarkName = string.Empty;
        if (!string.IsNullOrWhiteSpace(text))
        {
            MatchCollection matchCollection = argumentPattern.Matches(text);
            for (int i = 0; i < matchCollection.Count; i++)
            {
                if (!string.Equals(matchCollection[i].Value.ToLower(), EmbeddedStrings.GetString(-1351951521)) && !string.Equals(matchCollection[i].Value.ToLower(), EmbeddedStrings.GetString(-1351951532)))
                {
                    if (string.Equals(matchCollection[i].Value, EmbeddedStrings.GetString(-1351951991)) && i < matchCollection.Count - 1)
                    {
                        i++;
                        if (!format.HasValue)
                        {
                            format = FormFieldRenderer.ParseNumberingFormat(matchCollection[i].Value.Trim('"').Replace(EmbeddedStrings.GetString(-1352011435), string.Empty));
                        }
                    }
                    else if (string.IsNullOrWhiteSpace(bookmarkName))
                    {
                        bookmarkName = matchCollection[i].Value.Trim('"').Replace(EmbeddedStrings.GetString(-1352011435), string.Empty);
                    }
                }
            }
        }

        // When the name is missing or unknown, existing text is kept if any argument has text.
        // Otherwise the arguments are replaced by one run of fixed embedded text styled like the
        // field.
        if (string.IsNullOrWhiteSpace(bookmarkName) || !GetPagesByName().TryGetValue(bookmarkName, out value))
        {
            if (!field.GetArguments().Any((NodeAxis argument) => argument.HasText()))
            {
                field.GetArguments().Clear();
                TextRun5 run = new TextRun5(field.Context2(), EmbeddedStrings.GetString(-1351913231));
                run.Style(field.GetProperties().Clone());
                TextRun5 placeholder = run;
                field.GetArguments().Add(placeholder);
            }

            return;
        }

        // A page quality of 11 falls back to format 0, and a format parsed from the field text
        // overrides the page's own. The number written comes from value.GetBounds().
        BorderStyle2 defaultFormat = ((value.GetMetrics().Quality() != (BorderStyle2)11) ? value.GetMetrics().Quality() : ((BorderStyle2)0));
        field.GetArguments().Clear();
        TextRun5 pageRun = new TextRun5(field.Context2(), FormFieldRenderer.FormatNumber(value.GetBounds(), format ?? defaultFormat));
        pageRun.Style(field.GetProperties().Clone());
        TextRun5 result = pageRun;
        field.GetArguments().Add(result);
    }

    public void UpdateFields(IEnumerable<BlockLayout> pages)
    {
        foreach (KeyValuePair<HyperlinkField, object> item in GetBookmarkStates())
        {
            HyperlinkField key = item.Key;
            BlockLayout value;
            if (GetPagesByName().TryGetValue(key.Address(), out value))
            {
                // Index is one plus the number of pages before the matching page, so the third
                // page gives 3. A name not found in pagesByName leaves Index unchanged, and a page
                // missing from the sequence gives the page count plus one.
                key.Index = pages.TakeWhile((BlockLayout page) => page != value).Count() + 1;
            }
        }

        // The page count is computed once, but pages is enumerated again for each hyperlink and
        // each section field.
        int num = pages.Count();
        foreach (KeyValuePair<FieldNode, object> item2 in GetFieldResults())
        {
            FieldNode key2 = item2.Key;
            switch (key2.GetKind())
            {
            case FieldType.NumPages:
                FormFieldRenderer.AppendNumberField(key2, num, (BorderStyle2)0);
                break;
            case FieldType.PageRef:
                UpdatePageReference(key2);
                break;
            case FieldType.SectionPages:
            {
                RootGroup section = (RootGroup)item2.Value;
                int num2 = 0;
                // Counts the run of consecutive pages that starts at the first page holding a node
                // of this section and follows GetNextSiblingInOwner while each next page still
                // holds one. For example, a section on pages 2 to 4 of 6 gives 3; a section on no
                // page gives 0.
                BlockLayout current = pages.FirstOrDefault((BlockLayout page) => page.Children().Any((LinkedNode node) => node.GetDefaultValue() == section));
                if (current != null)
                {
                    num2++;
                    for (current = ((!(current.GetNextSiblingInOwner() is BlockLayout next)) ? null : next); current != null; current = ((!(current.GetNextSiblingInOwner() is BlockLayout following)) ? null : following))
                    {
                        if (current.Children().FirstOrDefault((LinkedNode node) => node.GetDefaultValue() == section) == null)
                        {
                            break;
                        }

                        num2++;
                    }
                }

                FormFieldRenderer.AppendNumberField(key2, num2, (BorderStyle2)0);
                break;
            }
            }
        }

        foreach (KeyValuePair<FieldNode, object> item3 in GetFieldStates())
        {
            item3.Key.Refresh();
        }
    }
}
