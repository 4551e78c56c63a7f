/*
 * Fills merge fields in a document tree with values from a data source, and repeats marked regions
 * once per record. MergeData and MergeDataNamed wrap any source in an IValueParser through
 * ObjectSource.Create, then hand the document's top-level node list to MergeRegion or
 * MergeNamedRegion. Both recurse through containers; MergeNodes uses ParseField to classify each
 * field and builds replacement text nodes with GetMergeFieldValue, GetVariableValue or GetIfValue.
 * Fields carrying recordPrefix or groupPrefix open and close regions, which MergeRegion clones per
 * record, fetching nested sources through IValueParser.Parse. Options, aliases and the merging
 * handlers are read on every pass, so set them before merging.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
internal sealed partial class FieldMerger
{
    /// <summary>
    /// Document whose node tree is rewritten in place; it is also passed to every created text node
    /// and is the sender of the merging event.
    /// </summary>
    private DocumentModel document;
    /// <summary>
    /// Flag set tested throughout merging; at its default of zero none of the Remove* behaviours
    /// apply.
    /// </summary>
    private MergeOptions options;
    /// <summary>
    /// Maps names written in the template to source keys; lookups fall back to the written name
    /// when no alias exists.
    /// </summary>
    private CaseInsensitiveTextMap aliases;
    /// <summary>
    /// Prefix that, followed by the shared separator string, marks a field that opens a region.
    /// </summary>
    private String recordPrefix;
    /// <summary>
    /// Prefix that, followed by the same separator string, marks a field that closes a region.
    /// </summary>
    private String groupPrefix;
    /// <summary>
    /// Backing delegate for the merging event, changed only through the compare-and-swap loops in
    /// AddMerging and RemoveMerging.
    /// </summary>
    private EventHandler<ItemCancelEventArgs> merging;
    /// <summary>
    /// Tokenizer shared by ParseField and EvaluateIf; it is compiled once per merger and matches
    /// case-insensitively.
    /// </summary>
    private Regex tokenRegex;
    /// <summary>
    /// Starts with no aliases, no handlers and default options; the two prefixes and the token
    /// pattern come from EmbeddedStrings.
    /// </summary>
    internal FieldMerger(DocumentModel document)
    {
        this.document = document;
        this.recordPrefix = EmbeddedStrings.GetString(-1351950617);
        this.groupPrefix = EmbeddedStrings.GetString(-1351952108);
        this.aliases = new CaseInsensitiveTextMap();
        this.tokenRegex = new Regex(EmbeddedStrings.GetString(-1351952121), RegexOptions.Compiled | RegexOptions.IgnoreCase);
        this.merging = null;
    }
    public DocumentModel GetDocument()
    {
        return this.document;
    }
    public MergeOptions Options()
    {
        return this.options;
    }
    public void Options(MergeOptions value)
    {
        this.options = value;
    }
    public CaseInsensitiveTextMap Aliases()
    {
        return this.aliases;
    }
    public String RecordPrefix()
    {
        return this.recordPrefix;
    }
    /// <summary>
    /// The two prefixes must differ case-insensitively and may not contain ':'. ParseField tests
    /// the record prefix before the group prefix, so equal prefixes would make every closing marker
    /// parse as an opening one.
    /// </summary>
    public void RecordPrefix(String value)
    {
        if ((String.IsNullOrWhiteSpace(value) || value.Contains(':') || String.Equals(value, this.GroupPrefix(), StringComparison.OrdinalIgnoreCase)))
        {
            throw new ArgumentException(EmbeddedStrings.GetString(-1351952039));
        }
        this.recordPrefix = value;
    }
    public String GroupPrefix()
    {
        return this.groupPrefix;
    }
    /// <summary>
    /// Same checks as RecordPrefix, against the other prefix, so that region start and end markers
    /// can always be told apart.
    /// </summary>
    public void GroupPrefix(String value)
    {
        if ((String.IsNullOrWhiteSpace(value) || value.Contains(':') || String.Equals(value, this.RecordPrefix(), StringComparison.OrdinalIgnoreCase)))
        {
            throw new ArgumentException(EmbeddedStrings.GetString(-1351952007));
        }
        this.groupPrefix = value;
    }
    /// <summary>
    /// Lock-free add: combine the handler with a snapshot, then publish only if no other thread
    /// replaced the field meanwhile; otherwise retry using the newer value that CompareExchange
    /// returned.
    /// </summary>
    public void AddMerging(EventHandler<ItemCancelEventArgs> handler)
    {
        EventHandler<ItemCancelEventArgs> expected;
        EventHandler<ItemCancelEventArgs> current = this.merging;
        do
        {
            expected = current;
            current = System.Threading.Interlocked.CompareExchange<EventHandler<ItemCancelEventArgs>>(ref this.merging, (EventHandler<ItemCancelEventArgs>)(Delegate.Combine(expected, handler)), expected);
        }
        while ((current != expected));
    }
    /// <summary>
    /// Same retry loop as AddMerging, but with Delegate.Remove; removing a handler that is not
    /// attached leaves the delegate as it was.
    /// </summary>
    public void RemoveMerging(EventHandler<ItemCancelEventArgs> handler)
    {
        EventHandler<ItemCancelEventArgs> expected;
        EventHandler<ItemCancelEventArgs> current = this.merging;
        do
        {
            expected = current;
            current = System.Threading.Interlocked.CompareExchange<EventHandler<ItemCancelEventArgs>>(ref this.merging, (EventHandler<ItemCancelEventArgs>)(Delegate.Remove(expected, handler)), expected);
        }
        while ((current != expected));
    }
    /// <summary>
    /// Classifies a field from its code text. A first switch token yields Format and a second
    /// yields AlternateFormat; either makes the next token the format. A third switch makes the
    /// next token a culture flag. Any other plain token overwrites name, so the last one wins.
    /// Example: tokens [Price, S1, "0.00"] give name Price, format 0.00 and result Format. A
    /// prefixed token returns at once.
    /// </summary>
    private FieldResult ParseField(FieldNode field, out String name, out String format, out bool useFieldCulture)
    {
        name = null;
        format = null;
        useFieldCulture = false;
        String code = field.ToText();
        // Empty field code cannot name anything, so callers leave such a field alone.
        if (String.IsNullOrWhiteSpace(code))
        {
            return FieldResult.None;
        }
        FieldResult result = FieldResult.Field;
        int pendingSwitch = 0;
        foreach (Object item in this.tokenRegex.Matches(code))
        {
            // Quotes are stripped before whitespace, so a quoted format such as " #,##0 " arrives
            // as #,##0.
            String token = ((Match)item).Value.Trim('"').Trim();
            if (String.Equals(token, EmbeddedStrings.GetString(-1351951973)))
            {
                pendingSwitch = 1;
                result = FieldResult.Format;
            }
            else if (String.Equals(token, EmbeddedStrings.GetString(-1351951984)))
            {
                pendingSwitch = 2;
                result = FieldResult.AlternateFormat;
            }
            else if (String.Equals(token, EmbeddedStrings.GetString(-1351951991)))
            {
                pendingSwitch = 3;
            }
            else
            {
                // The switch argument is consumed here, and pendingSwitch is reset at the end of
                // this branch, so a later plain token becomes the name again.
                if (pendingSwitch == 1 || pendingSwitch == 2)
                {
                    format = token;
                }
                else if (pendingSwitch == 3)
                {
                    // Accumulated with |=, so once one culture switch matches, a later culture
                    // switch with another value cannot clear it.
                    useFieldCulture |= String.Equals(token, EmbeddedStrings.GetString(-1351951938), StringComparison.OrdinalIgnoreCase);
                }
                else if (token.StartsWith(String.Concat(this.recordPrefix, EmbeddedStrings.GetString(-1352013753))))
                {
                    // Drops the prefix and the single separator character after it, leaving the
                    // region name; a marker with nothing after the separator counts as no field.
                    token = token.Substring(this.recordPrefix.Length + 1).Trim();
                    if (String.IsNullOrWhiteSpace(token))
                    {
                        return FieldResult.None;
                    }
                    // Region markers are accepted only inside a ControlNode owner; anywhere else
                    // merging aborts with an exception.
                    if (!(field.ParentOwner() is ControlNode))
                    {
                        throw new InvalidOperationException(EmbeddedStrings.GetString(-1351951956));
                    }
                    // Unlike plain fields, region names are resolved through aliases here, so
                    // region matching and GetFieldNames both see the aliased name.
                    if (!this.aliases.TryGetValue(token, out name))
                    {
                        name = token;
                    }
                    // Returning here ignores any tokens after the marker, including switches.
                    return FieldResult.RegionStart;
                }
                else if (token.StartsWith(String.Concat(this.groupPrefix, EmbeddedStrings.GetString(-1352013753))))
                {
                    token = token.Substring(this.groupPrefix.Length + 1).Trim();
                    if (String.IsNullOrWhiteSpace(token))
                    {
                        return FieldResult.None;
                    }
                    if (!(field.ParentOwner() is ControlNode))
                    {
                        throw new InvalidOperationException(EmbeddedStrings.GetString(-1351951956));
                    }
                    if (!this.aliases.TryGetValue(token, out name))
                    {
                        name = token;
                    }
                    return FieldResult.RegionEnd;
                }
                else
                {
                    name = token;
                }
                pendingSwitch = 0;
            }
        }
        // A field that holds only switches and no name is treated like an empty one.
        if (String.IsNullOrWhiteSpace(name))
        {
            return FieldResult.None;
        }
        return result;
    }
    /// <summary>
    /// Turns text into styled nodes. Printable characters accumulate into runs; a tab, '\n' or '\f'
    /// flushes the run and adds a LineBreak of matching kind. Other control characters, such as
    /// '\r', are dropped. Example: "A\tB\r\nC" gives run A, tab, run B, line break, run C. Each
    /// node gets its own clone of format, so later style changes stay local.
    /// </summary>
    private void AppendText(String text, CacheSettings format, IList<NodeAxis> nodes)
    {
        // An empty value still yields one empty run, so callers see a non-empty list and treat the
        // field as merged instead of leaving it unmerged.
        if (String.IsNullOrEmpty(text))
        {
            TextRun5 empty = new TextRun5(this.document, String.Empty);
            empty.Style(format.Clone());
            nodes.Add(empty);
            return;
        }
        char[] chars = text.ToCharArray();
        StringBuilder buffer = new StringBuilder();
        for (int i = 0; i < chars.Length; ++i)
        {
            char ch = chars[i];
            if (ch >= ' ')
            {
                buffer.Append(ch);
            }
            else if (ch == '\t')
            {
                if (buffer.Length > 0)
                {
                    TextRun5 run = new TextRun5(this.document, buffer.ToString());
                    run.Style(format.Clone());
                    nodes.Add(run);
                    buffer.Clear();
                }
                LineBreak tab = new LineBreak(this.document, BreakKind.Tab);
                tab.Style(format.Clone());
                nodes.Add(tab);
            }
            else if (ch == '\n')
            {
                if (buffer.Length > 0)
                {
                    TextRun5 run = new TextRun5(this.document, buffer.ToString());
                    run.Style(format.Clone());
                    nodes.Add(run);
                    buffer.Clear();
                }
                LineBreak lineBreak = new LineBreak(this.document, BreakKind.LineBreak);
                lineBreak.Style(format.Clone());
                nodes.Add(lineBreak);
            }
            else if (ch == '\f')
            {
                if (buffer.Length > 0)
                {
                    TextRun5 run = new TextRun5(this.document, buffer.ToString());
                    run.Style(format.Clone());
                    nodes.Add(run);
                    buffer.Clear();
                }
                LineBreak pageBreak = new LineBreak(this.document, BreakKind.PageBreak);
                pageBreak.Style(format.Clone());
                nodes.Add(pageBreak);
            }
        }
        if (buffer.Length > 0)
        {
            TextRun5 run = new TextRun5(this.document, buffer.ToString());
            run.Style(format.Clone());
            nodes.Add(run);
        }
    }
    /// <summary>
    /// Unstyled variant of the method above; here an empty string yields no nodes at all, so the
    /// caller treats the field as unmerged.
    /// </summary>
    private void AppendText(String text, IList<NodeAxis> nodes)
    {
        char[] chars = text.ToCharArray();
        StringBuilder buffer = new StringBuilder();
        for (int i = 0; i < chars.Length; ++i)
        {
            char ch = chars[i];
            if (ch >= ' ')
            {
                buffer.Append(ch);
            }
            else if (ch == '\t')
            {
                if (buffer.Length > 0)
                {
                    nodes.Add(new TextRun5(this.document, buffer.ToString()));
                    buffer.Clear();
                }
                nodes.Add(new LineBreak(this.document, BreakKind.Tab));
            }
            else if (ch == '\n')
            {
                if (buffer.Length > 0)
                {
                    nodes.Add(new TextRun5(this.document, buffer.ToString()));
                    buffer.Clear();
                }
                nodes.Add(new LineBreak(this.document, BreakKind.LineBreak));
            }
            else if (ch == '\f')
            {
                if (buffer.Length > 0)
                {
                    nodes.Add(new TextRun5(this.document, buffer.ToString()));
                    buffer.Clear();
                }
                nodes.Add(new LineBreak(this.document, BreakKind.PageBreak));
            }
        }
        if (buffer.Length > 0)
        {
            nodes.Add(new TextRun5(this.document, buffer.ToString()));
        }
    }
    /// <summary>
    /// Resolves the alias and asks the source for the value. For a format switch with an
    /// IFormattable value, it formats with the field's culture. Otherwise, or if formatting throws,
    /// it falls back to IConvertible.ToString with that culture. A CLR null is not IConvertible and
    /// yields no nodes, leaving the field unmerged. DBNull is IConvertible and prints as an empty
    /// string, so a database null replaces the field with an empty run.
    /// </summary>
    private IList<NodeAxis> GetMergeFieldValue(IValueParser source, String regionName, FieldNode field, String name, FieldResult kind, String format, int recordIndex)
    {
        List<NodeAxis> nodes = new List<NodeAxis>();
        Object value;
        bool found;
        String key;
        if (!this.aliases.TryGetValue(name, out key))
        {
            key = name;
        }
        found = false;
        if (source.TryGetValue2(key, out value))
        {
            found = true;
            bool done = false;
            // The Suppressed kind marks the value as handled without adding nodes, so it also
            // skips the IConvertible fallback.
            if (kind == FieldResult.AlternateFormat || kind == FieldResult.Format)
            {
                if (!String.IsNullOrWhiteSpace(format) && value is IFormattable)
                {
                    try
                    {
                        CacheSettings properties = field.GetProperties();
                        this.AppendText((value as IFormattable).ToString(format, properties.ResolveCulture()), properties, nodes);
                        done = true;
                    }
                    catch
                    {
                    }
                }
            }
            else if (kind == FieldResult.Suppressed)
            {
                done = true;
            }
            if (!done && value is IConvertible)
            {
                try
                {
                    CacheSettings properties = field.GetProperties();
                    this.AppendText((value as IConvertible).ToString(properties.ResolveCulture()), properties, nodes);
                }
                catch
                {
                }
            }
        }
        // Handlers run after the default nodes are built and receive the live list, so they can
        // edit or replace it. Cancel empties the list only when the source had no value for the
        // name.
        if (this.merging != null)
        {
            ItemCancelEventArgs args = new ItemCancelEventArgs(this.document, field, name, nodes, found, regionName, recordIndex, value);
            this.merging(this.document, args);
            if (args.Cancel && !found)
            {
                nodes.Clear();
            }
        }
        return nodes;
    }
    /// <summary>
    /// Document variables come from the numbering part's variable table. When the flag is true, the
    /// text takes the field's style; otherwise the runs are unstyled.
    /// </summary>
    private IList<NodeAxis> GetVariableValue(String regionName, FieldNode field, String name, bool useFieldFormat, int recordIndex)
    {
        List<NodeAxis> nodes = new List<NodeAxis>();
        bool found = false;
        String value = String.Empty;
        if (this.document.GetNumbering().GetVariables().TryGetValue(name, out value))
        {
            try
            {
                // found is set before AppendText, so an exception while building nodes still
                // counts as found and the event's Cancel will not clear anything.
                found = true;
                if (useFieldFormat)
                {
                    this.AppendText(value, field.GetProperties(), nodes);
                }
                else
                {
                    this.AppendText(value, nodes);
                }
            }
            catch
            {
            }
        }
        if (this.merging != null)
        {
            // Unlike GetMergeFieldValue, the event always receives true for found here, whether or
            // not the variable existed.
            ItemCancelEventArgs args = new ItemCancelEventArgs(this.document, field, name, nodes, true, regionName, recordIndex, value);
            this.merging(this.document, args);
            if (args.Cancel && !found)
            {
                nodes.Clear();
            }
        }
        return nodes;
    }
    /// <summary>
    /// Relies on TypeCode order: SByte through Decimal covers every integral type plus Single,
    /// Double and Decimal. It excludes Boolean, Char, DateTime, String and Object, so an int or
    /// decimal counts as numeric but a numeric string does not.
    /// </summary>
    private bool IsNumeric(Object value)
    {
        if (value == null)
        {
            return false;
        }
        TypeCode code = Type.GetTypeCode(value.GetType());
        if ((code < TypeCode.SByte || code > TypeCode.Decimal))
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Evaluates an IF field into the text it selects. Nested IFs recurse; merge fields and
    /// document variables add their values; any other nested field adds an empty string; text spans
    /// are tokenized into operands and a comparison code. The operands are then read by position:
    /// left, right, true text and optional false text. The operator token is recorded separately
    /// and never becomes an operand.
    /// </summary>
    private String EvaluateIf(IValueParser source, FieldNode field)
    {
        List<Object> operands = new List<Object>();
        int index;
        LinkCollection content = field.GetContent();
        int comparison;
        FieldNode nested;
        Object value;
        IComparable left;
        Object right;
        String trueText;
        String falseText;
        StringBuilder text = new StringBuilder();
        comparison = 0;
        for (index = 0; index < content.Count; ++index)
        {
            if (content[index] is FieldNode)
            {
                nested = (FieldNode)content[index];
                if (nested.GetKind() == FieldType.If)
                {
                    // The nested IF's result is added as a string operand, so a chosen numeric
                    // text compares as text, not as a number.
                    operands.Add(this.EvaluateIf(source, nested));
                    continue;
                }
                if (nested.GetKind() == FieldType.MergeField)
                {
                    String name;
                    String format;
                    bool useFieldCulture;
                    String key;
                    FieldResult kind = this.ParseField(nested, out name, out format, out useFieldCulture);
                    if (!this.aliases.TryGetValue(name, out key))
                    {
                        key = name;
                    }
                    if (source.TryGetValue2(key, out value))
                    {
                        // With a format switch, the value is formatted into a string, using the
                        // field's culture if requested and the invariant culture otherwise. If
                        // formatting fails, it drops through to the raw-value handling below.
                        bool formatted = kind == FieldResult.AlternateFormat || kind == FieldResult.Format;
                        if (formatted && !String.IsNullOrWhiteSpace(format) && value is IFormattable)
                        {
                            try
                            {
                                if (useFieldCulture)
                                {
                                    operands.Add((value as IFormattable).ToString(format, nested.GetProperties().ResolveCulture()));
                                }
                                else
                                {
                                    operands.Add((value as IFormattable).ToString(format, CultureInfo.InvariantCulture));
                                }
                                continue;
                            }
                            catch
                            {
                            }
                        }
                        if (formatted || kind == FieldResult.Field)
                        {
                            // Unformatted numbers stay typed, so a later numeric comparison
                            // converts them to double instead of comparing text.
                            if (this.IsNumeric(value))
                            {
                                operands.Add(value);
                                continue;
                            }
                            if (value is IConvertible)
                            {
                                try
                                {
                                    if (useFieldCulture)
                                    {
                                        operands.Add((value as IConvertible).ToString(nested.GetProperties().ResolveCulture()));
                                    }
                                    else
                                    {
                                        operands.Add((value as IConvertible).ToString());
                                    }
                                    continue;
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                    // A missing or unconvertible value still takes up an operand slot, so the
                    // positions of the right operand and the result texts do not shift.
                    operands.Add(String.Empty);
                    continue;
                }
                if (nested.GetKind() == FieldType.DocVariable)
                {
                    String variableName;
                    String unusedFormat;
                    bool unusedCulture;
                    this.ParseField(nested, out variableName, out unusedFormat, out unusedCulture);
                    String variableValue = null;
                    // A missing variable leaves variableValue null, which is added as an empty
                    // string so the operand positions hold.
                    this.document.GetNumbering().GetVariables().TryGetValue(variableName, out variableValue);
                    operands.Add(variableValue == null ? String.Empty : variableValue);
                    continue;
                }
                operands.Add(String.Empty);
                continue;
            }
            // Consumes a maximal run of text and break nodes into one string. Break nodes add
            // nothing, so text on both sides of a line break joins without a separator.
            int runStart = index;
            while (index < content.Count && (content[index] is TextRun5 || content[index] is LineBreak))
            {
                if (content[index] is TextRun5)
                {
                    TextRun5 run = (TextRun5)content[index];
                    text.Append(run.TextBuffer().ToString());
                }
                index++;
            }
            // Steps back one node so that the for loop's ++ lands on the first node this inner
            // loop did not consume. When nothing was consumed, the unknown node is skipped by that
            // ++.
            if (index > runStart)
            {
                index--;
            }
            double number;
            foreach (Match match in this.tokenRegex.Matches(text.ToString()))
            {
                // Tokens wrapped in the quote string become string operands without their quotes,
                // which lets result texts contain spaces.
                if (match.Value.StartsWith(EmbeddedStrings.GetString(-1352068081)) && match.Value.EndsWith(EmbeddedStrings.GetString(-1352068081)))
                {
                    operands.Add(match.Value.Trim('"'));
                }
                else if (match.Value.Equals(EmbeddedStrings.GetString(-1352010006)))
                {
                    comparison = 1;
                }
                else if (match.Value.Equals(EmbeddedStrings.GetString(-1351913330)))
                {
                    comparison = 2;
                }
                else if (match.Value.Equals(EmbeddedStrings.GetString(-1352011453)))
                {
                    comparison = 3;
                }
                else if (match.Value.Equals(EmbeddedStrings.GetString(-1351913285)))
                {
                    comparison = 4;
                }
                else if (match.Value.Equals(EmbeddedStrings.GetString(-1351913376)))
                {
                    comparison = 5;
                }
                else if (match.Value.Equals(EmbeddedStrings.GetString(-1351913319)))
                {
                    comparison = 6;
                }
                else if (Double.TryParse(match.Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out number))
                {
                    operands.Add(number);
                }
                else
                {
                    operands.Add(match.Value);
                }
            }
            // Clearing here keeps each text span's tokens separate from the next span's.
            text.Clear();
        }
        // Returns an empty string when no comparison was found, fewer than three operands exist,
        // or the left side cannot be compared.
        if ((comparison == 0 || operands.Count < 3 || !(operands[0] is IComparable)))
        {
            return String.Empty;
        }
        left = operands[0] as IComparable;
        right = operands[1];
        // Only string operands can be result texts. A result given as an unquoted number became a
        // double and therefore selects an empty string.
        trueText = operands[2] is String ? operands[2].ToString() : String.Empty;
        falseText = operands.Count > 3 && operands[3] is String ? operands[3].ToString() : String.Empty;
        try
        {
            // Both sides become double so that mixed numeric types compare. Example: operands [7,
            // 5.0, "many", "few"] with code 3 compare 7.0 with 5.0, the result is greater than
            // zero, and "many" is returned. When the types do not match, CompareTo throws; the
            // catch below then returns an empty string.
            if (this.IsNumeric(left) && this.IsNumeric(right))
            {
                left = Convert.ToDouble(left, CultureInfo.InvariantCulture);
                right = Convert.ToDouble(right, CultureInfo.InvariantCulture);
            }
            switch (comparison)
            {
            case 1:
                return left.CompareTo(right) == 0 ? trueText : falseText;
            case 2:
                return left.CompareTo(right) != 0 ? trueText : falseText;
            case 3:
                return left.CompareTo(right) > 0 ? trueText : falseText;
            case 4:
                return left.CompareTo(right) < 0 ? trueText : falseText;
            case 5:
                return left.CompareTo(right) >= 0 ? trueText : falseText;
            case 6:
                return left.CompareTo(right) <= 0 ? trueText : falseText;
            }
        }
        catch
        {
        }
        return String.Empty;
    }
    /// <summary>
    /// AppendText with a style always yields at least one node, so an IF field is always replaced,
    /// by an empty run when the condition selects nothing.
    /// </summary>
    private IList<NodeAxis> GetIfValue(IValueParser source, String regionName, FieldNode field, int recordIndex)
    {
        List<NodeAxis> nodes = new List<NodeAxis>();
        String result = this.EvaluateIf(source, field);
        this.AppendText(result, field.GetProperties(), nodes);
        return nodes;
    }
    /// <summary>
    /// Walks one node list in place, replacing fields and recursing into containers. index moves
    /// forward, stays put after a removal, or skips past inserted nodes. The ref parameters carry
    /// the open-region state across recursive calls, so a region can open in one paragraph and
    /// close in a later sibling. Returned flags tell callers whether fields were found, values
    /// merged, region markers crossed, or the source ran out.
    /// </summary>
    private ProcessFlags MergeNodes(IList nodes, IValueParser source, ref String regionName, ref IValueParser regionSource, ref String openRegion, ref int recordIndex, ref int sequence)
    {
        int index = 0;
        ProcessFlags flags = ProcessFlags.None;
        int startIndex = -1;
        int endIndex = -1;
        while (index < nodes.Count && (flags & ProcessFlags.Stop) != ProcessFlags.Stop)
        {
            TreeNode2 node = (TreeNode2)nodes[index];
            if (node is FieldNode)
            {
                FieldNode field = (FieldNode)node;
                switch (field.GetKind())
                {
                case FieldType.DocVariable:
                case FieldType.MergeField:
                    {
                        String name;
                        String format;
                        bool useFieldCulture;
                        FieldResult kind = this.ParseField(field, out name, out format, out useFieldCulture);
                        // Unparseable fields are kept unchanged and never set FieldsFound.
                        if (kind == FieldResult.None)
                        {
                            index++;
                            continue;
                        }
                        if (openRegion == null)
                        {
                            // A closing marker with no open region cannot be paired, so merging
                            // aborts.
                            if (kind == FieldResult.RegionEnd)
                            {
                                throw new InvalidOperationException(String.Format(EmbeddedStrings.GetString(-1351951900), name));
                            }
                            // Opens a region and asks the current source for a child source under
                            // its name. If one exists, the marker is removed and its position
                            // becomes startIndex. If none exists, the marker stays, but the region
                            // is still tracked so its inner fields are not merged against the
                            // outer record.
                            if (kind == FieldResult.RegionStart)
                            {
                                openRegion = name;
                                regionSource = source.Parse(openRegion);
                                if (regionSource != null)
                                {
                                    nodes.RemoveAt(index);
                                    startIndex = index;
                                }
                                else
                                {
                                    index++;
                                }
                                flags |= ProcessFlags.RegionStart;
                                continue;
                            }
                            // FieldsFound is set before the lookup, so a container can tell apart
                            // having no fields and having fields that all failed to merge. That
                            // difference drives the empty paragraph and row removal below.
                            flags |= ProcessFlags.FieldsFound;
                            IList<NodeAxis> values;
                            if (field.GetKind() == FieldType.MergeField)
                            {
                                values = this.GetMergeFieldValue(source, regionName, field, name, kind, format, recordIndex);
                            }
                            else
                            {
                                values = this.GetVariableValue(regionName, field, name, useFieldCulture, recordIndex);
                            }
                            if (values.Count > 0)
                            {
                                // Text runs take the field node's own style and override the
                                // properties style from AppendText; break nodes keep the
                                // properties style.
                                CacheSettings style = (nodes[index] as NodeAxis).GetStyle();
                                nodes.RemoveAt(index);
                                foreach (NodeAxis value in values)
                                {
                                    TextRun5 run = value as TextRun5;
                                    if (run != null)
                                    {
                                        run.Style(style.Clone());
                                    }
                                    // Incrementing past each inserted node keeps the scan from
                                    // revisiting the replacement text.
                                    nodes.Insert(index++, value);
                                }
                                flags |= ProcessFlags.ValuesMerged;
                                continue;
                            }
                            if ((this.Options() & MergeOptions.RemoveUnmergedFields) == MergeOptions.RemoveUnmergedFields)
                            {
                                nodes.RemoveAt(index);
                                continue;
                            }
                            index++;
                            continue;
                        }
                        // Inside an open region, only the marker with the same name matters. Every
                        // other field waits until MergeRegion merges the cloned body once per
                        // record.
                        if ((kind != FieldResult.RegionEnd && kind != FieldResult.RegionStart) || !String.Equals(openRegion, name, StringComparison.OrdinalIgnoreCase))
                        {
                            index++;
                            continue;
                        }
                        if (kind == FieldResult.RegionStart)
                        {
                            throw new InvalidOperationException(String.Format(EmbeddedStrings.GetString(-1351952383), openRegion));
                        }
                        // After the end marker is removed, endIndex points at the last body node.
                        // Example: a start marker at 2 is removed, giving startIndex 2; the body
                        // is nodes 2 and 3; the end marker, now at 4, is removed, giving endIndex
                        // 3 and a span of two nodes.
                        if (regionSource != null)
                        {
                            nodes.RemoveAt(index);
                            endIndex = index - 1;
                        }
                        else
                        {
                            index++;
                        }
                        flags |= ProcessFlags.RegionEnd;
                        // break, not continue, falls through to the region check after the if-else
                        // chain, which merges the finished span.
                        break;
                    }
                // IF, MERGEREC, MERGESEQ and NEXT fields inside an open region are deferred; they
                // are evaluated in each per-record copy.
                case FieldType.If:
                    {
                        if (openRegion != null)
                        {
                            index++;
                            continue;
                        }
                        flags |= ProcessFlags.FieldsFound;
                        IList<NodeAxis> results = this.GetIfValue(source, regionName, field, recordIndex);
                        if (results.Count > 0)
                        {
                            nodes.RemoveAt(index);
                            foreach (NodeAxis result in results)
                            {
                                nodes.Insert(index++, result);
                            }
                            flags |= ProcessFlags.ValuesMerged;
                            continue;
                        }
                        if ((this.Options() & MergeOptions.RemoveUnmergedFields) == MergeOptions.RemoveUnmergedFields)
                        {
                            nodes.RemoveAt(index);
                            continue;
                        }
                        index++;
                        continue;
                    }
                case FieldType.MergeRec:
                    {
                        if (openRegion != null)
                        {
                            index++;
                            continue;
                        }
                        nodes.RemoveAt(index);
                        // Replaced by the 1-based record number that MergeRegion supplies, styled
                        // from the field's properties.
                        TextRun5 recordRun = new TextRun5(this.document, recordIndex.ToString());
                        recordRun.Style(field.GetProperties().Clone());
                        nodes.Insert(index, recordRun);
                        continue;
                    }
                case FieldType.MergeSeq:
                    {
                        if (openRegion != null)
                        {
                            index++;
                            continue;
                        }
                        nodes.RemoveAt(index);
                        // Replaced by the sequence counter, which MergeRegion advances only for
                        // records that actually merged values.
                        TextRun5 sequenceRun = new TextRun5(this.document, sequence.ToString());
                        sequenceRun.Style(field.GetProperties().Clone());
                        nodes.Insert(index, sequenceRun);
                        continue;
                    }
                case FieldType.Next:
                    {
                        if (openRegion != null)
                        {
                            index++;
                            continue;
                        }
                        // The field is removed and the source advances within the same copy, so
                        // later fields in this copy read the next record. Running out sets Stop,
                        // which ends this walk and MergeRegion's record loop.
                        nodes.RemoveAt(index);
                        if (!source.MoveNext())
                        {
                            flags |= ProcessFlags.Stop;
                        }
                        continue;
                    }
                default:
                    // Any other field kind is kept, and its content is merged with the same region
                    // state, so fields nested inside it are filled.
                    flags |= this.MergeNodes((IList)field.GetContent(), source, ref regionName, ref regionSource, ref openRegion, ref recordIndex, ref sequence);
                    index++;
                    continue;
                }
            }
            else if (node is ContainerNode4)
            {
                // Each group's item list gets fresh region state; a region must close within the
                // group it opened in, or merging aborts. Stop ends the walk at once.
                if (node is RootGroup)
                {
                    RootGroup group = (RootGroup)node;
                    String nestedOpenRegion = null;
                    IValueParser nestedSource = null;
                    foreach (ItemGroup2 item in group.Groups())
                    {
                        flags |= this.MergeNodes((IList)item.Items(), source, ref regionName, ref nestedSource, ref nestedOpenRegion, ref recordIndex, ref sequence);
                        if (nestedOpenRegion != null)
                        {
                            throw new InvalidOperationException(String.Format(EmbeddedStrings.GetString(-1351952319), nestedOpenRegion));
                        }
                        if ((flags & ProcessFlags.Stop) == ProcessFlags.Stop)
                        {
                            return flags;
                        }
                    }
                }
                // Only the first child list is merged here, while CollectFields visits all of
                // them.
                ChildCollection2 children = ((ContainerNode4)node).ChildLists().First();
                ProcessFlags childFlags = this.MergeNodes((IList)children, source, ref regionName, ref regionSource, ref openRegion, ref recordIndex, ref sequence);
                flags |= childFlags;
                if (openRegion == null)
                {
                    // The container had fields but none merged. Depending on Options, an empty
                    // paragraph or table row is then removed, and index stays put for the next
                    // sibling.
                    if ((childFlags & ProcessFlags.FieldsFound) == ProcessFlags.FieldsFound && (childFlags & ProcessFlags.ValuesMerged) != ProcessFlags.ValuesMerged)
                    {
                        NodeKind nodeKind = node.CreateRange();
                        if (nodeKind == NodeKind.Paragraph && (this.Options() & MergeOptions.RemoveEmptyParagraphs) == MergeOptions.RemoveEmptyParagraphs)
                        {
                            nodes.RemoveAt(index);
                            continue;
                        }
                        if (nodeKind == NodeKind.TableRow && (this.Options() & MergeOptions.RemoveEmptyTableRows) == MergeOptions.RemoveEmptyTableRows)
                        {
                            nodes.RemoveAt(index);
                            continue;
                        }
                    }
                    index++;
                    continue;
                }
                // The region is still open after this child. When the region has a source, this
                // container becomes the span's start or end. A ControlNode left empty by the
                // marker removal is removed too, and step 0 keeps the next node from being
                // skipped.
                int step = 1;
                if (regionSource != null)
                {
                    if ((childFlags & ProcessFlags.RegionStart) == ProcessFlags.RegionStart)
                    {
                        startIndex = index;
                        if ((node is ControlNode && children.Count == 0))
                        {
                            nodes.RemoveAt(index);
                            step = 0;
                        }
                    }
                    if ((childFlags & ProcessFlags.RegionEnd) == ProcessFlags.RegionEnd)
                    {
                        endIndex = index;
                        if ((node is ControlNode && children.Count == 0))
                        {
                            nodes.RemoveAt(index);
                            // The removed end container is not part of the span, so the end moves
                            // back to the preceding node.
                            endIndex--;
                            step = 0;
                        }
                    }
                }
                index += step;
            }
            else
            {
                index++;
                continue;
            }
            // Both markers have been seen at this level. A span that begins at its parent's first
            // child and ends at its last stops the scan and is left unmerged. Any other span is
            // merged by MergeRegion from startIndex, which moves index past the inserted copies.
            // Afterwards only FieldsFound and ValuesMerged survive, so the region markers do not
            // leak into a parent.
            if ((flags & ProcessFlags.RegionStart) == ProcessFlags.RegionStart && (flags & ProcessFlags.RegionEnd) == ProcessFlags.RegionEnd)
            {
                if ((regionSource != null && endIndex >= startIndex))
                {
                    GroupNode2 first = nodes[startIndex] as GroupNode2;
                    GroupNode2 last = nodes[endIndex] as GroupNode2;
                    if ((first != null && last != null && first.Context2().Children().IndexOf(first) == 0 && last.Context2().Children().IndexOf(last) == last.Context2().Children().Count - 1))
                    {
                        break;
                    }
                    index = startIndex;
                    flags |= this.MergeRegion(nodes, regionSource, openRegion, ref index, endIndex - startIndex + 1);
                }
                openRegion = null;
                regionSource = null;
                flags &= ProcessFlags.FieldsFound | ProcessFlags.ValuesMerged;
            }
            else if ((flags & ProcessFlags.RegionEnd) == ProcessFlags.RegionEnd)
            {
                break;
            }
        }
        // After a normal end index equals Count, so this loop runs only after an early break. It
        // then removes the remaining nodes that still contain a merge field.
        if (((this.Options() & MergeOptions.RemoveEmptyTableRows) == MergeOptions.RemoveEmptyTableRows) && nodes is CollectionResolver)
        {
            while (index < nodes.Count)
            {
                if (((ContainerNode)nodes[index]).Select(true, new NodeKind[] { NodeKind.Field }).Cast<FieldNode>().Any<FieldNode>(f => f.GetKind() == FieldType.MergeField))
                {
                    nodes.RemoveAt(index);
                }
                else
                {
                    index++;
                }
            }
        }
        return flags;
    }
    /// <summary>
    /// Repeats the span [index, index+count) once per record. With no source or no first record,
    /// the span is removed or skipped as Options say. Otherwise the span is lifted out as a
    /// template; each record gets a deep clone, which is merged and inserted at index. Example: two
    /// paragraphs and three records leave six nodes, with index moved six places on. Only
    /// FieldsFound and ValuesMerged are returned, so Stop never escapes.
    /// </summary>
    private ProcessFlags MergeRegion(IList nodes, IValueParser source, String regionName, ref int index, int count)
    {
        ProcessFlags flags = ProcessFlags.None;
        if ((source == null || !source.MoveNext()))
        {
            if ((this.Options() & MergeOptions.RemoveEmptyRegions) == MergeOptions.RemoveEmptyRegions)
            {
                while ((count-- > 0))
                {
                    nodes.RemoveAt(index);
                }
            }
            else
            {
                index = index + count;
            }
            return flags;
        }
        // Removing each node as it is copied keeps index pointing at the next span node, and
        // leaves the insertion point where the span began.
        List<TreeNode2> template = new List<TreeNode2>(count);
        for (; (count > 0); count--)
        {
            template.Add((TreeNode2)nodes[index]);
            nodes.RemoveAt(index);
        }
        List<TreeNode2> copy;
        ProcessFlags result;
        String openRegion = null;
        int recordIndex;
        int sequence;
        IValueParser nestedSource = null;
        // Record numbers and the sequence restart at 1 for each region merge, and nested regions
        // count their own.
        recordIndex = 1;
        sequence = 1;
        do
        {
            copy = new List<TreeNode2>(template.Count);
            foreach (TreeNode2 node in template)
            {
                copy.Add(node.Clone(true));
            }
            // The region state is shared across records, but it must come back closed each time;
            // an open region inside the body aborts the merge.
            result = this.MergeNodes((IList)copy, source, ref regionName, ref nestedSource, ref openRegion, ref recordIndex, ref sequence);
            if (openRegion != null)
            {
                throw new InvalidOperationException(String.Format(EmbeddedStrings.GetString(-1351952229), openRegion));
            }
            flags |= result;
            recordIndex++;
            // A record counts for MERGESEQ only if its copy had fields and at least one merged.
            if ((result & ProcessFlags.FieldsFound) == ProcessFlags.FieldsFound && (result & ProcessFlags.ValuesMerged) == ProcessFlags.ValuesMerged)
            {
                sequence++;
            }
            else if ((this.Options() & MergeOptions.RemoveEmptyRegions) == MergeOptions.RemoveEmptyRegions)
            {
                // In a do-while, continue jumps to the condition, so the unmerged copy is dropped
                // and the next record is fetched.
                continue;
            }
            foreach (TreeNode2 node in copy)
            {
                nodes.Insert(index++, node);
            }
        }
        while (!(((flags & ProcessFlags.Stop) == ProcessFlags.Stop)) && source.MoveNext());
        return flags & (ProcessFlags.FieldsFound | ProcessFlags.ValuesMerged);
    }
    /// <summary>
    /// Looks for the first region whose start marker equals regionName, case-insensitively, and
    /// merges it with the top-level source itself, not with a child source. It then returns Stop so
    /// that every caller stops scanning. Other regions are tracked only so that their markers pair
    /// up. Only MERGEFIELD nodes are examined, and plain fields are left for MergeRegion.
    /// </summary>
    private ProcessFlags MergeNamedRegion(IList nodes, IValueParser source, ref String regionName, ref String openRegion, ref bool matched)
    {
        int index;
        ProcessFlags flags = ProcessFlags.None;
        int endIndex;
        int startIndex = -1;
        endIndex = -1;
        index = 0;
        while (index < nodes.Count)
        {
            TreeNode2 node = (TreeNode2)nodes[index];
            if (node is FieldNode && ((FieldNode)node).GetKind() == FieldType.MergeField)
            {
                FieldNode field = (FieldNode)node;
                String name;
                String format;
                bool useFieldCulture;
                FieldResult kind = this.ParseField(field, out name, out format, out useFieldCulture);
                if ((kind != FieldResult.RegionStart && kind != FieldResult.RegionEnd))
                {
                    index++;
                    continue;
                }
                if (openRegion == null)
                {
                    if (kind == FieldResult.RegionEnd)
                    {
                        throw new InvalidOperationException(String.Format(EmbeddedStrings.GetString(-1351951900), name));
                    }
                    openRegion = name;
                    if (String.Equals(regionName, openRegion, StringComparison.OrdinalIgnoreCase))
                    {
                        nodes.RemoveAt(index);
                        startIndex = index;
                        matched = true;
                    }
                    else
                    {
                        index++;
                    }
                    flags |= ProcessFlags.RegionStart;
                    continue;
                }
                if (!String.Equals(openRegion, name, StringComparison.OrdinalIgnoreCase))
                {
                    index++;
                    continue;
                }
                if (kind == FieldResult.RegionStart)
                {
                    throw new InvalidOperationException(String.Format(EmbeddedStrings.GetString(-1351952383), openRegion));
                }
                if (matched)
                {
                    nodes.RemoveAt(index);
                    endIndex = index - 1;
                }
                else
                {
                    index++;
                }
                flags |= ProcessFlags.RegionEnd;
            }
            else if (node is ContainerNode4)
            {
                if (node is RootGroup)
                {
                    RootGroup group = (RootGroup)node;
                    String nestedOpenRegion = null;
                    bool nestedMatched = false;
                    foreach (ItemGroup2 item in group.Groups())
                    {
                        flags |= this.MergeNamedRegion((IList)item.Items(), source, ref regionName, ref nestedOpenRegion, ref nestedMatched);
                        if (nestedOpenRegion != null)
                        {
                            throw new InvalidOperationException(String.Format(EmbeddedStrings.GetString(-1351952319), nestedOpenRegion));
                        }
                        if ((flags & ProcessFlags.Stop) == ProcessFlags.Stop)
                        {
                            return flags;
                        }
                    }
                }
                ChildCollection2 children = ((ContainerNode4)node).ChildLists().First();
                ProcessFlags childFlags = this.MergeNamedRegion((IList)children, source, ref regionName, ref openRegion, ref matched);
                // Stop means the named region was merged, so the scan ends at once at every level.
                if (((childFlags & ProcessFlags.Stop) == ProcessFlags.Stop))
                {
                    return childFlags;
                }
                flags |= childFlags;
                if (openRegion == null)
                {
                    index++;
                    continue;
                }
                int step = 1;
                if (matched)
                {
                    if ((childFlags & ProcessFlags.RegionStart) == ProcessFlags.RegionStart)
                    {
                        startIndex = index;
                        if ((node is ControlNode && children.Count == 0))
                        {
                            nodes.RemoveAt(index);
                            step = 0;
                        }
                    }
                    if ((childFlags & ProcessFlags.RegionEnd) == ProcessFlags.RegionEnd)
                    {
                        endIndex = index;
                        if ((node is ControlNode && children.Count == 0))
                        {
                            nodes.RemoveAt(index);
                            endIndex--;
                            step = 0;
                        }
                    }
                }
                index += step;
            }
            else
            {
                index++;
                continue;
            }
            // The same span rules apply as in MergeNodes, but a matched span is merged by
            // MergeRegion, which ignores the returned flags, and then Stop is returned.
            if ((flags & ProcessFlags.RegionStart) == ProcessFlags.RegionStart && (flags & ProcessFlags.RegionEnd) == ProcessFlags.RegionEnd)
            {
                if (matched)
                {
                    if (endIndex >= startIndex)
                    {
                        GroupNode2 first = nodes[startIndex] as GroupNode2;
                        GroupNode2 last = nodes[endIndex] as GroupNode2;
                        if ((first != null && last != null && first.Context2().Children().IndexOf(first) == 0 && last.Context2().Children().IndexOf(last) == last.Context2().Children().Count - 1))
                        {
                            break;
                        }
                        this.MergeRegion(nodes, source, openRegion, ref startIndex, endIndex - startIndex + 1);
                    }
                    openRegion = null;
                    return ProcessFlags.Stop;
                }
                // A closed region with another name is forgotten, and its flags are cleared so
                // scanning for the named one can go on.
                openRegion = null;
                flags = ProcessFlags.None;
            }
            else if ((flags & ProcessFlags.RegionEnd) == ProcessFlags.RegionEnd)
            {
                break;
            }
        }
        return flags;
    }
    /// <summary>
    /// Depth-first collection over every child list of each container. MERGEFIELD nodes are added
    /// without looking inside them. Other fields are searched for nested fields and, when
    /// includeSpecial is set, MERGEREC, MERGESEQ, NEXT and IF fields are added themselves.
    /// </summary>
    private void CollectFields(IList<FieldNode> fields, IList nodes, bool includeSpecial)
    {
        foreach (TreeNode2 node in nodes)
        {
            if (node is FieldNode)
            {
                FieldNode field = (FieldNode)node;
                if (field.GetKind() == FieldType.MergeField)
                {
                    fields.Add(field);
                }
                else
                {
                    if (includeSpecial)
                    {
                        if ((field.GetKind() == FieldType.MergeRec || field.GetKind() == FieldType.MergeSeq || field.GetKind() == FieldType.Next || field.GetKind() == FieldType.If))
                        {
                            fields.Add(field);
                        }
                    }
                    this.CollectFields(fields, (IList)field.GetContent(), includeSpecial);
                }
            }
            else if (node is ContainerNode4)
            {
                foreach (ChildCollection2 children in ((ContainerNode4)node).ChildLists())
                {
                    this.CollectFields(fields, (IList)children, includeSpecial);
                }
            }
        }
    }
    /// <summary>
    /// Picks a region name from the source type; the first matching test wins. An empty result
    /// makes MergeDataNamed merge the whole document instead of a named region.
    /// </summary>
    private String GetSourceName(Object source)
    {
        if (source is IValueParser)
        {
            return (source as IValueParser).GetName();
        }
        if (source is IDataReader)
        {
            // A reader's schema table, when there is one, supplies the name through its TableName.
            DataTable schema = (source as IDataReader).GetSchemaTable();
            if (schema != null)
            {
                return schema.TableName;
            }
            return String.Empty;
        }
        if (source is DataSet)
        {
            return (source as DataSet).DataSetName;
        }
        if (source is DataTable)
        {
            return (source as DataTable).TableName;
        }
        if (source is ITypedList)
        {
            return (source as ITypedList).GetListName(null);
        }
        return String.Empty;
    }
    public void MergeData(Object source)
    {
        this.MergeDataNamed(source, this.GetSourceName(source));
    }
    /// <summary>
    /// A blank name treats the entire top-level list as one region, repeated for each record of the
    /// source. A non-blank name merges only the matching region; for example, a DataTable whose
    /// name equals a region's start name fills just that region, once per row.
    /// </summary>
    public void MergeDataNamed(Object source, String regionName)
    {
        if (source == null)
        {
            throw new ArgumentNullException();
        }
        // Null is rejected first, because Create would otherwise send it down to the plain-object
        // source.
        IValueParser parser = FieldMerger.ObjectSource.Create(source);
        if (String.IsNullOrWhiteSpace(regionName))
        {
            int index = 0;
            // For a single object, the toggling MoveNext gives exactly one pass; for an
            // enumerable, the document body is cloned once per item.
            this.MergeRegion((IList)this.document.Context2(), parser, regionName, ref index, this.document.Context2().Count);
        }
        else
        {
            String openRegion = null;
            bool matched = false;
            this.MergeNamedRegion((IList)this.document.Context2(), parser, ref regionName, ref openRegion, ref matched);
            // A region opened but never closed anywhere in the document aborts after the scan.
            if (openRegion != null)
            {
                throw new InvalidOperationException(String.Format(EmbeddedStrings.GetString(-1351952319), openRegion));
            }
        }
        // The final cleanup runs only when both removal options are set together.
        if ((this.Options() & (MergeOptions.RemoveUnmergedFields | MergeOptions.RemoveEmptyRegions)) == (MergeOptions.RemoveUnmergedFields | MergeOptions.RemoveEmptyRegions))
        {
            this.RemoveMergeFields(true, true);
        }
    }
    /// <summary>
    /// Removes every MERGEFIELD node found anywhere in the document from its parent list and
    /// returns how many were removed.
    /// </summary>
    public int RemoveMergeFields(bool removeRegions, bool removeFields)
    {
        int count = 0;
        // Enumerable.Reverse buffers the whole selection before yielding, so removing nodes inside
        // the loop does not disturb the enumeration, and later nodes go first.
        var fields = ((TreeNode2)this.document).Select(true, new NodeKind[] { NodeKind.Field }).Reverse<TreeNode2>();
        foreach (FieldNode field in fields)
        {
            if (field.GetKind() == FieldType.MergeField)
            {
                ((NodeAxis)field).Context2().Remove(field);
                count++;
            }
        }
        return count;
    }
    /// <summary>
    /// Lists names of MERGEFIELD nodes in document order, duplicates included. Region markers are
    /// reported with their prefix and separator put back before the alias-resolved name, and
    /// unnamed fields are left out.
    /// </summary>
    public IEnumerable<String> GetFieldNames()
    {
        List<String> names;
        FieldResult kind;
        List<FieldNode> fields = new List<FieldNode>();
        this.CollectFields(fields, (IList)this.document.Context2(), false);
        names = new List<String>();
        String name;
        foreach (FieldNode field in fields)
        {
            String format;
            bool useFieldCulture;
            kind = this.ParseField(field, out name, out format, out useFieldCulture);
            switch (kind)
            {
            case FieldResult.RegionStart:
                names.Add(String.Concat(this.recordPrefix, EmbeddedStrings.GetString(-1352013753), name));
                break;
            case FieldResult.RegionEnd:
                names.Add(String.Concat(this.groupPrefix, EmbeddedStrings.GetString(-1352013753), name));
                break;
            case FieldResult.None:
                break;
            default:
                names.Add(name);
                break;
            }
        }
        return names;
    }
    public void RemoveFields()
    {
        this.RemoveFieldsCore(false);
    }
    /// <summary>
    /// Removes collected fields from their parent lists. With includeSpecial false, only MERGEFIELD
    /// nodes are removed and the other kinds are kept.
    /// </summary>
    public void RemoveFieldsCore(bool includeSpecial)
    {
        List<FieldNode> fields = new List<FieldNode>();
        this.CollectFields(fields, (IList)this.document.Context2(), includeSpecial);
        foreach (FieldNode field in fields)
        {
            ((IList)((NodeAxis)field).Context2()).Remove(field);
        }
    }
    /// <summary>
    /// Single-record source over one row view, with nested sources taken from the row's child
    /// relations.
    /// </summary>
    private sealed class DataRowViewSource : IValueParser
    {
        private DataRowView row;
        private bool hasRecord;
        public DataRowViewSource(DataRowView row)
        {
            this.hasRecord = false;
            this.row = row;
        }
        /// <summary>
        /// Toggle cursor: the first call returns true and the second false, so MergeRegion makes
        /// exactly one pass over this record.
        /// </summary>
        bool IValueParser.MoveNext()
        {
            this.hasRecord = !this.hasRecord;
            return this.hasRecord;
        }
        bool IValueParser.TryGetValue2(String name, out Object value)
        {
            try
            {
                // An unknown column makes the indexer throw, which is reported as not found rather
                // than raised.
                value = this.row[name];
                return true;
            }
            catch
            {
                value = null;
                return false;
            }
        }
        IValueParser IValueParser.Parse(String name)
        {
            try
            {
                if (this.row.Row.Table == null)
                {
                    return null;
                }
                // The name must be a child relation; the result iterates that row's child rows. An
                // unknown relation throws and yields null, and the region then merges nothing.
                return new FieldMerger.DataTableSource(this.row.Row.Table.ChildRelations[name].ChildTable, this.row.Row.GetChildRows(name).GetEnumerator());
            }
            catch
            {
                return null;
            }
        }
        String IValueParser.GetName()
        {
            return String.Empty;
        }
    }
    /// <summary>
    /// Single-record source over an ICustomTypeDescriptor, reading its described properties; it has
    /// no nested sources.
    /// </summary>
    private sealed class CustomTypeSource : IValueParser
    {
        private ICustomTypeDescriptor descriptor;
        private PropertyDescriptorCollection properties;
        private bool hasRecord;
        public CustomTypeSource(ICustomTypeDescriptor descriptor)
        {
            this.hasRecord = false;
            this.descriptor = descriptor;
            this.properties = descriptor.GetProperties();
        }
        bool IValueParser.MoveNext()
        {
            this.hasRecord = !this.hasRecord;
            return this.hasRecord;
        }
        bool IValueParser.TryGetValue2(String name, out Object value)
        {
            // Find with true ignores case, so field names need not match the property's
            // capitalisation.
            PropertyDescriptor property = this.properties.Find(name, true);
            if (property == null)
            {
                value = null;
                return false;
            }
            // GetPropertyOwner supplies the object that actually holds the property, which can
            // differ from the descriptor itself.
            value = property.GetValue(this.descriptor.GetPropertyOwner(property));
            return true;
        }
        IValueParser IValueParser.Parse(String name)
        {
            return null;
        }
        String IValueParser.GetName()
        {
            return String.Empty;
        }
    }
    /// <summary>
    /// Single-record source over one IDataRecord; a name that GetOrdinal cannot resolve throws and
    /// is reported as not found.
    /// </summary>
    private sealed class DataRecordSource : IValueParser
    {
        private IDataRecord record;
        private bool hasRecord;
        public DataRecordSource(IDataRecord record)
        {
            this.hasRecord = false;
            this.record = record;
        }
        bool IValueParser.MoveNext()
        {
            this.hasRecord = !this.hasRecord;
            return this.hasRecord;
        }
        bool IValueParser.TryGetValue2(String name, out Object value)
        {
            try
            {
                int ordinal = this.record.GetOrdinal(name);
                value = this.record.GetValue(ordinal);
                return true;
            }
            catch
            {
                value = null;
                return false;
            }
        }
        IValueParser IValueParser.Parse(String name)
        {
            return null;
        }
        String IValueParser.GetName()
        {
            return String.Empty;
        }
    }
    /// <summary>
    /// Single-record source over a plain object, read by reflection; nested regions wrap a
    /// property's value again through Create.
    /// </summary>
    private sealed class ObjectSource : IValueParser
    {
        private Object target;
        private bool hasRecord;
        public ObjectSource(Object target)
        {
            this.hasRecord = false;
            this.target = target;
        }
        bool IValueParser.MoveNext()
        {
            this.hasRecord = !this.hasRecord;
            return this.hasRecord;
        }
        bool IValueParser.TryGetValue2(String name, out Object value)
        {
            try
            {
                // The flags take public and non-public, instance and static properties, ignore
                // case, and with DeclaredOnly only those declared on the runtime type itself, not
                // inherited ones. An ambiguous match throws and is reported as not found.
                PropertyInfo property = this.target.GetType().GetProperty(name, BindingFlags.IgnoreCase | BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetProperty);
                if ((property != null))
                {
                    value = property.GetValue(this.target, null);
                    return true;
                }
            }
            catch
            {
            }
            value = null;
            return false;
        }
        IValueParser IValueParser.Parse(String name)
        {
            try
            {
                PropertyInfo property = this.target.GetType().GetProperty(name, BindingFlags.IgnoreCase | BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetProperty);
                if ((property != null))
                {
                    Object value = property.GetValue(this.target, null);
                    if (value != null)
                    {
                        // Wrapping through Create lets a collection property become a multi-record
                        // source for the nested region.
                        return FieldMerger.ObjectSource.Create(value);
                    }
                }
            }
            catch
            {
            }
            return null;
        }
        /// <summary>
        /// Maps a source object to the first matching adapter, so order matters. Key-value
        /// sequences are tested before the general IEnumerable test, so a Dictionary&lt;String,
        /// Object&gt; becomes one record. IDataReader comes before IDataRecord because it extends
        /// it. Anything else enumerable gives one record per item, and any other object gives one
        /// record.
        /// </summary>
        public static IValueParser Create(Object source)
        {
            if (source is KeyValuePair<String, Object>)
            {
                return new FieldMerger.KeyValuePairSource((KeyValuePair<String, Object>)source);
            }
            if (source is IEnumerable<KeyValuePair<String, Object>>)
            {
                return new FieldMerger.KeyValueListSource((IEnumerable<KeyValuePair<String, Object>>)source);
            }
            IEnumerable<Dictionary<String, Object>> dictionaries = source as IEnumerable<Dictionary<String, Object>>;
            if (dictionaries != null)
            {
                return new FieldMerger.DictionaryListSource(dictionaries);
            }
            if (source is ICustomTypeDescriptor)
            {
                return new FieldMerger.CustomTypeSource((ICustomTypeDescriptor)source);
            }
            if (source is DataRow)
            {
                return new FieldMerger.DataRowSource((DataRow)source);
            }
            if (source is DataRowView)
            {
                return new FieldMerger.DataRowViewSource((DataRowView)source);
            }
            if (source is DataSet)
            {
                return new FieldMerger.DataSetSource((DataSet)source);
            }
            if (source is DataTable)
            {
                DataTable table = (DataTable)source;
                return new FieldMerger.DataTableSource(table, table.Rows.GetEnumerator());
            }
            if (source is DataView)
            {
                return new FieldMerger.DataViewSource((DataView)source);
            }
            if (source is IDataReader)
            {
                return new FieldMerger.DataReaderSource((IDataReader)source);
            }
            if (source is IDataRecord)
            {
                return new FieldMerger.DataRecordSource((IDataRecord)source);
            }
            if (source is IValueParser)
            {
                return (IValueParser)source;
            }
            if (source is IEnumerable)
            {
                return new FieldMerger.EnumerableSource((IEnumerable)source);
            }
            return new FieldMerger.ObjectSource(source);
        }
        String IValueParser.GetName()
        {
            return String.Empty;
        }
    }
    /// <summary>
    /// Multi-record source over a DataTable and a given row enumerator, either all rows or one
    /// parent's child rows; column and relation lookups ignore case.
    /// </summary>
    private sealed class DataTableSource : IValueParser
    {
        private Dictionary<String, DataColumn> columns;
        private Dictionary<String, DataRelation> relations;
        private IEnumerator rows;
        private String name;
        public DataTableSource(DataTable table, IEnumerator rows)
        {
            this.name = table.TableName;
            this.rows = rows;
            this.columns = new Dictionary<String, DataColumn>(StringComparer.InvariantCultureIgnoreCase);
            foreach (DataColumn column in table.Columns)
            {
                this.columns.Add(column.ColumnName, column);
            }
            this.relations = new Dictionary<String, DataRelation>(StringComparer.InvariantCultureIgnoreCase);
            // Each relation is reachable by its own name and also by its child table's name,
            // unless that key is already taken.
            foreach (DataRelation relation in table.ChildRelations)
            {
                this.relations.Add(relation.RelationName, relation);
                if ((!this.relations.ContainsKey(relation.ChildTable.TableName)))
                {
                    this.relations.Add(relation.ChildTable.TableName, relation);
                }
            }
        }
        bool IValueParser.MoveNext()
        {
            return this.rows.MoveNext();
        }
        bool IValueParser.TryGetValue2(String name, out Object value)
        {
            DataColumn column;
            if (this.columns.TryGetValue(name, out column))
            {
                // Reads the enumerator's current row, so lookups are valid only after MoveNext has
                // returned true, which MergeRegion ensures.
                DataRow row = (DataRow)this.rows.Current;
                value = row[column];
                return true;
            }
            value = null;
            return false;
        }
        IValueParser IValueParser.Parse(String name)
        {
            DataRelation relation;
            if (this.relations.TryGetValue(name, out relation))
            {
                DataRow row = (DataRow)this.rows.Current;
                // The child source is built from the current row, so each parent record gets its
                // own nested rows.
                return new FieldMerger.DataTableSource(relation.ChildTable, row.GetChildRows(relation).GetEnumerator());
            }
            return null;
        }
        String IValueParser.GetName()
        {
            return this.name;
        }
    }
    /// <summary>
    /// Like DataTableSource, but it enumerates the view, so the view's sort order and row filter
    /// decide which records are merged and in what order.
    /// </summary>
    private sealed class DataViewSource : IValueParser
    {
        private Dictionary<String, DataColumn> columns;
        private Dictionary<String, DataRelation> relations;
        private IEnumerator rows;
        public DataViewSource(DataView view)
        {
            this.rows = view.GetEnumerator();
            DataTable table = view.Table;
            this.columns = new Dictionary<String, DataColumn>(StringComparer.InvariantCultureIgnoreCase);
            foreach (DataColumn column in table.Columns)
            {
                this.columns.Add(column.ColumnName, column);
            }
            this.relations = new Dictionary<String, DataRelation>(StringComparer.InvariantCultureIgnoreCase);
            foreach (DataRelation relation in table.ChildRelations)
            {
                this.relations.Add(relation.RelationName, relation);
                if ((!this.relations.ContainsKey(relation.ChildTable.TableName)))
                {
                    this.relations.Add(relation.ChildTable.TableName, relation);
                }
            }
        }
        bool IValueParser.MoveNext()
        {
            return this.rows.MoveNext();
        }
        bool IValueParser.TryGetValue2(String name, out Object value)
        {
            DataColumn column;
            if (this.columns.TryGetValue(name, out column))
            {
                DataRowView row = (DataRowView)this.rows.Current;
                value = row.Row[column];
                return true;
            }
            value = null;
            return false;
        }
        IValueParser IValueParser.Parse(String name)
        {
            DataRelation relation;
            if (this.relations.TryGetValue(name, out relation))
            {
                DataRowView row = (DataRowView)this.rows.Current;
                return new FieldMerger.DataTableSource(relation.ChildTable, row.Row.GetChildRows(relation).GetEnumerator());
            }
            return null;
        }
        String IValueParser.GetName()
        {
            return String.Empty;
        }
    }
    /// <summary>
    /// One record per item of a sequence, with each item read by reflection using the same flags as
    /// ObjectSource.
    /// </summary>
    private sealed class EnumerableSource : IValueParser
    {
        private IEnumerator items;
        public EnumerableSource(IEnumerable items)
        {
            this.items = items.GetEnumerator();
        }
        bool IValueParser.MoveNext()
        {
            return this.items.MoveNext();
        }
        bool IValueParser.TryGetValue2(String name, out Object value)
        {
            // GetType is called inside the try, so a null item throws and is reported as having no
            // values.
            Object current = this.items.Current;
            try
            {
                PropertyInfo property = current.GetType().GetProperty(name, BindingFlags.IgnoreCase | BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetProperty);
                if ((property != null))
                {
                    value = property.GetValue(current, null);
                    return true;
                }
            }
            catch
            {
            }
            value = null;
            return false;
        }
        IValueParser IValueParser.Parse(String name)
        {
            Object current = this.items.Current;
            try
            {
                PropertyInfo property = current.GetType().GetProperty(name, BindingFlags.IgnoreCase | BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetProperty);
                if ((property != null))
                {
                    Object value = property.GetValue(current, null);
                    if (value != null)
                    {
                        return FieldMerger.ObjectSource.Create(value);
                    }
                }
            }
            catch
            {
            }
            return null;
        }
        String IValueParser.GetName()
        {
            return String.Empty;
        }
    }
    /// <summary>
    /// Single record over key-value pairs; every lookup rescans the pairs, and the first
    /// case-insensitive key match wins.
    /// </summary>
    private sealed class KeyValueListSource : IValueParser
    {
        private IEnumerable<KeyValuePair<String, Object>> pairs;
        private bool hasRecord;
        public KeyValueListSource(IEnumerable<KeyValuePair<String, Object>> pairs)
        {
            this.hasRecord = false;
            this.pairs = pairs;
        }
        bool IValueParser.MoveNext()
        {
            this.hasRecord = !this.hasRecord;
            return this.hasRecord;
        }
        bool IValueParser.TryGetValue2(String name, out Object value)
        {
            foreach (KeyValuePair<String, Object> pair in this.pairs)
            {
                if (String.Equals(pair.Key, name, StringComparison.OrdinalIgnoreCase))
                {
                    value = pair.Value;
                    return true;
                }
            }
            value = null;
            return false;
        }
        IValueParser IValueParser.Parse(String name)
        {
            foreach (KeyValuePair<String, Object> pair in this.pairs)
            {
                if (String.Equals(pair.Key, name, StringComparison.OrdinalIgnoreCase))
                {
                    // A null value has nothing to iterate, so the nested region gets no source and
                    // is skipped or removed.
                    if (pair.Value == null)
                    {
                        return null;
                    }
                    return FieldMerger.ObjectSource.Create(pair.Value);
                }
            }
            return null;
        }
        String IValueParser.GetName()
        {
            return String.Empty;
        }
    }
    /// <summary>
    /// One record per dictionary; key matching follows each dictionary's own comparer, not a fixed
    /// case rule.
    /// </summary>
    private sealed class DictionaryListSource : IValueParser
    {
        private readonly IEnumerator<Dictionary<String, Object>> items;
        public DictionaryListSource(IEnumerable<Dictionary<String, Object>> items)
        {
            this.items = items.GetEnumerator();
        }
        bool IValueParser.MoveNext()
        {
            return this.items.MoveNext();
        }
        bool IValueParser.TryGetValue2(String name, out Object value)
        {
            if (this.items.Current.TryGetValue(name, out value))
            {
                return true;
            }
            value = null;
            return false;
        }
        IValueParser IValueParser.Parse(String name)
        {
            Object value;
            if (!this.items.Current.TryGetValue(name, out value))
            {
                return null;
            }
            return FieldMerger.ObjectSource.Create(value);
        }
        String IValueParser.GetName()
        {
            return String.Empty;
        }
    }
    /// <summary>
    /// Single record that exposes exactly one key, matched without regard to case.
    /// </summary>
    private sealed class KeyValuePairSource : IValueParser
    {
        private KeyValuePair<String, Object> pair;
        private bool hasRecord;
        public KeyValuePairSource(KeyValuePair<String, Object> pair)
        {
            this.hasRecord = false;
            this.pair = pair;
        }
        bool IValueParser.MoveNext()
        {
            this.hasRecord = !this.hasRecord;
            return this.hasRecord;
        }
        bool IValueParser.TryGetValue2(String name, out Object value)
        {
            if (String.Equals(this.pair.Key, name, StringComparison.OrdinalIgnoreCase))
            {
                value = this.pair.Value;
                return true;
            }
            value = null;
            return false;
        }
        IValueParser IValueParser.Parse(String name)
        {
            return null;
        }
        String IValueParser.GetName()
        {
            return String.Empty;
        }
    }
    /// <summary>
    /// One record per reader row, since MoveNext is Read. Resolved ordinals are cached by name,
    /// case-insensitively; failed lookups are not cached and are retried on each call.
    /// </summary>
    private sealed class DataReaderSource : IValueParser
    {
        private IDataReader reader;
        private Dictionary<String, int> ordinals;
        public DataReaderSource(IDataReader reader)
        {
            this.reader = reader;
            this.ordinals = new Dictionary<String, int>(StringComparer.InvariantCultureIgnoreCase);
        }
        bool IValueParser.MoveNext()
        {
            return this.reader.Read();
        }
        bool IValueParser.TryGetValue2(String name, out Object value)
        {
            int ordinal;
            if (!this.ordinals.TryGetValue(name, out ordinal))
            {
                try
                {
                    ordinal = this.reader.GetOrdinal(name);
                    this.ordinals.Add(name, ordinal);
                }
                catch
                {
                    value = null;
                    return false;
                }
            }
            value = this.reader.GetValue(ordinal);
            return true;
        }
        IValueParser IValueParser.Parse(String name)
        {
            return null;
        }
        String IValueParser.GetName()
        {
            return String.Empty;
        }
    }
    /// <summary>
    /// Single-record source over one DataRow; it behaves like DataRowViewSource, but takes the
    /// table and child rows from the row directly.
    /// </summary>
    private sealed class DataRowSource : IValueParser
    {
        private DataRow row;
        private bool hasRecord;
        public DataRowSource(DataRow row)
        {
            this.hasRecord = false;
            this.row = row;
        }
        bool IValueParser.MoveNext()
        {
            this.hasRecord = !this.hasRecord;
            return this.hasRecord;
        }
        bool IValueParser.TryGetValue2(String name, out Object value)
        {
            try
            {
                value = this.row[name];
                return true;
            }
            catch
            {
                value = null;
                return false;
            }
        }
        IValueParser IValueParser.Parse(String name)
        {
            try
            {
                if (this.row.Table == null)
                {
                    return null;
                }
                return new FieldMerger.DataTableSource(this.row.Table.ChildRelations[name].ChildTable, this.row.GetChildRows(name).GetEnumerator());
            }
            catch
            {
                return null;
            }
        }
        String IValueParser.GetName()
        {
            return String.Empty;
        }
    }
    /// <summary>
    /// Single record with no field values of its own; its regions, named after tables, become table
    /// sources, repeated once per row.
    /// </summary>
    private sealed class DataSetSource : IValueParser
    {
        private DataSet dataSet;
        private bool hasRecord;
        public DataSetSource(DataSet dataSet)
        {
            this.hasRecord = false;
            this.dataSet = dataSet;
        }
        bool IValueParser.MoveNext()
        {
            this.hasRecord = !this.hasRecord;
            return this.hasRecord;
        }
        bool IValueParser.TryGetValue2(String name, out Object value)
        {
            value = null;
            return false;
        }
        IValueParser IValueParser.Parse(String name)
        {
            if (this.dataSet.Tables.Contains(name))
            {
                DataTable table = this.dataSet.Tables[name];
                return new FieldMerger.DataTableSource(table, table.Rows.GetEnumerator());
            }
            return null;
        }
        String IValueParser.GetName()
        {
            return this.dataSet.DataSetName;
        }
    }
}
