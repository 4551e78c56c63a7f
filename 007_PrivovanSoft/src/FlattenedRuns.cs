/*
 * Represents a table-of-entries block of kind Index, TOC, TOA or Bibliography whose children are
 * paragraphs, and can regenerate a table of contents from the document. RebuildEntries parses
 * switches from the title text through ParseTocOptions. It then scans the paragraphs of each
 * section, or the TC fields in them through ParseTcField when a table id is given, and calls
 * AppendEntry for each match with a per-level style from GetOrCreateLevelStyle. Each entry gets a
 * sequentially numbered name, which is also placed as markers around its source paragraph or
 * field, and the entry's hyperlink and page reference use that name. The copy methods carry over
 * kind, title and the preserved flag, and copy children only when deep.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

internal sealed partial class FlattenedRuns : ElementNode2, ContainerNode4
{
    /// <summary>
    /// Fixed at construction; the constructor accepts only Index, TOC, TOA and Bibliography.
    /// </summary>
    private FieldType kind;

    /// <summary>
    /// RebuildEntries parses this text for switches through ParseTocOptions; SetTitle stores null
    /// as an empty string.
    /// </summary>
    private string title;

    /// <summary>
    /// Set through Ancestors(bool) and carried over by both copy methods.
    /// </summary>
    private bool preserved;

    /// <summary>
    /// Result of ParseTcField for one TC field: the entry text, its table id, its level (1 to 9,
    /// default 1) and whether its page number is suppressed.
    /// </summary>
    private struct TcFieldInfo
    {
        public string Identifier;

        public string TableId;

        public int Level;

        public bool IsHidden;
    }

    /// <summary>
    /// Holds the cached predicate RebuildEntries uses to skip paragraphs without visible text;
    /// Filter is built from Instance on first use and then reused.
    /// </summary>
    [Serializable]
    private sealed class TextEntryFilters
    {
        public static readonly FlattenedRuns.TextEntryFilters Instance = new FlattenedRuns.TextEntryFilters();

        public static Func<NodeAxis, bool> Filter;

        /// <summary>
        /// True only for a TextRun5 whose text is not null, empty or whitespace; every other node
        /// kind counts as having no text.
        /// </summary>
        internal bool IsTextEntry(NodeAxis node)
        {
            if (node is TextRun5)
            {
                return !string.IsNullOrWhiteSpace(((TextRun5)node).Context2());
            }
            return false;
        }
    }

    /// <summary>
    /// Switch values parsed from the title. Level ranges are inclusive and default to 1-9. The omit
    /// range defaults to 0-0, which matches no level of 1 or above, so page numbers are kept unless
    /// a switch sets that range. An empty TableId means entries come from paragraph levels rather
    /// than TC fields.
    /// </summary>
    private struct TocOptions
    {
        public int MinLevel;

        public int MaxLevel;

        public string TableId;

        public bool UseHyperlinks;

        public bool UseOutlineLevels;

        public int OmitMinLevel;

        public int OmitMaxLevel;

        public int ListMinLevel;

        public int ListMaxLevel;

        public BcKind LeaderKind;
    }

    /// <summary>
    /// Any kind other than the four listed throws ArgumentException; the child list is created with
    /// Paragraph as its node kind.
    /// </summary>
    public FlattenedRuns(DocumentModel document, FieldType kind) : base(document)
    {
        switch (kind)
        {
            case FieldType.Index:
            case FieldType.TOC:
            case FieldType.TOA:
            case FieldType.Bibliography:
                this.kind = kind;
                this.title = string.Empty;
                ije = new ScopeList(this, new NodeKind[1] { NodeKind.Paragraph });
                break;
            default:
                throw new ArgumentException(EmbeddedStrings.GetString(-1351967297));
        }
    }

    /// <summary>
    /// Adds the items in order to the child list that the chained constructor created.
    /// </summary>
    public FlattenedRuns(DocumentModel document, FieldType kind, string title, params ElementNode2[] items) : this(document, kind)
    {
        this.title = title;
        foreach (ElementNode2 item in items)
        {
            this.Context2().Add(item);
        }
    }

    public FlattenedRuns(DocumentModel document, FieldType kind, string title, IEnumerable<ElementNode2> items) : this(document, kind)
    {
        this.title = title;
        foreach (ElementNode2 item in items)
        {
            this.Context2().Add(item);
        }
    }

    public override NodeKind CreateRange()
    {
        return NodeKind.TableOfEntries;
    }

    public ScopeList Context2()
    {
        return ije;
    }

    public FieldType GetKind()
    {
        return kind;
    }

    public string GetTitle()
    {
        return title;
    }

    public void SetTitle(string value)
    {
        title = value ?? string.Empty;
    }

    public bool GetPreserved()
    {
        return preserved;
    }

    public void Ancestors(bool value)
    {
        preserved = value;
    }

    /// <summary>
    /// Exposes the child list as the only child collection.
    /// </summary>
    IEnumerable<ChildCollection2> ContainerNode4.z8FgZ()
    {
        return new ChildCollection2[1] { ije };
    }

    /// <summary>
    /// Walks the regex matches in order. A switch that takes an argument sets pending (1 for o, 2
    /// for n, 3 for l, 4 for f, 5 for p), and the next non-switch token is consumed as its
    /// argument, after which pending is reset. The h and u switches set flags at once, and
    /// unrecognised switches only clear pending.
    /// </summary>
    private FlattenedRuns.TocOptions ParseTocOptions(string switches)
    {
        FlattenedRuns.TocOptions result = new FlattenedRuns.TocOptions
        {
            MinLevel = 1,
            MaxLevel = 9,
            OmitMinLevel = 0,
            OmitMaxLevel = 0,
            ListMinLevel = 1,
            ListMaxLevel = 9,
            TableId = string.Empty,
            LeaderKind = BcKind.Dot,
            UseHyperlinks = false,
            UseOutlineLevels = false
        };
        Regex regex = new Regex(EmbeddedStrings.GetString(-1351967292), RegexOptions.IgnoreCase | RegexOptions.Compiled);
        int pending = 0;
        MatchCollection matchCollection = regex.Matches(switches);
        foreach (object match in matchCollection)
        {
            string value = ((Match)match).Value;
            // Tokens starting with the embedded prefix string are switches; the first character is
            // dropped and the rest is lowercased, so switches match in either case.
            if (value.StartsWith(EmbeddedStrings.GetString(-1351902771)))
            {
                pending = 0;
                value = value.Substring(1).ToLower();
                switch (value)
                {
                    case "o":
                        pending = 1;
                        break;
                    case "n":
                        pending = 2;
                        break;
                    case "l":
                        pending = 3;
                        break;
                    case "f":
                        pending = 4;
                        break;
                    case "p":
                        pending = 5;
                        break;
                    case "h":
                        result.UseHyperlinks = true;
                        break;
                    case "u":
                        result.UseOutlineLevels = true;
                        break;
                }
            }
            else
            {
                // A token with no preceding argument-taking switch is ignored.
                if (pending == 0)
                {
                    continue;
                }
                // Surrounding quotes are removed, and an empty argument cancels the switch without
                // changing any option.
                value = value.Trim('"');
                if (string.IsNullOrEmpty(value))
                {
                    pending = 0;
                    continue;
                }
                int low = 0;
                int high = 0;
                // The o, n and l switches take a level range "low-high" or a single level: "2-4"
                // gives 2 and 4, and "3" gives 3 and 3. "4-2", "0-3", "1-12" and "2-x" (high
                // parses as 0) are rejected and leave the defaults.
                if (pending < 4)
                {
                    string[] array = value.Split('-');
                    if (!int.TryParse(array[0], out low))
                    {
                        pending = 0;
                        continue;
                    }
                    high = low;
                    if (array.Length > 1)
                    {
                        int.TryParse(array[1], out high);
                    }
                    if (low > high || low < 1 || high > 9)
                    {
                        pending = 0;
                        continue;
                    }
                }
                switch (pending)
                {
                    case 1:
                        result.MinLevel = low;
                        result.MaxLevel = high;
                        break;
                    case 2:
                        result.OmitMinLevel = low;
                        result.OmitMaxLevel = high;
                        break;
                    case 3:
                        result.ListMinLevel = low;
                        result.ListMaxLevel = high;
                        break;
                    case 4:
                        result.TableId = value;
                        break;
                    case 5:
                        // Only the first character chooses the leader: a space gives None, an
                        // underscore gives Underscore, and a hyphen or em dash gives Hyphen. Any
                        // other character keeps the Dot default.
                        switch (value[0])
                        {
                            case ' ':
                                result.LeaderKind = BcKind.None;
                                break;
                            case '_':
                                result.LeaderKind = BcKind.Underscore;
                                break;
                            case '—':
                            case '-':
                                result.LeaderKind = BcKind.Hyphen;
                                break;
                        }
                        break;
                }

                pending = 0;
            }
        }
        return result;
    }

    /// <summary>
    /// Parses a TC field's code from the same regex matches. A switch token clears pending and then
    /// either chooses where the next argument goes (table id or level) or sets IsHidden. A plain
    /// token seen with nothing pending becomes Identifier, quotes trimmed, only if it starts with
    /// the embedded marker string. Pending is not cleared after an argument, so later plain tokens
    /// overwrite the same field until a switch or a blank argument arrives.
    /// </summary>
    private FlattenedRuns.TcFieldInfo ParseTcField(string code)
    {
        FlattenedRuns.TcFieldInfo result = new FlattenedRuns.TcFieldInfo
        {
            Identifier = string.Empty,
            TableId = string.Empty,
            Level = 1,
            IsHidden = false
        };
        Regex regex = new Regex(EmbeddedStrings.GetString(-1351967292), RegexOptions.IgnoreCase | RegexOptions.Compiled);
        MatchCollection matchCollection = regex.Matches(code);
        int pending = 0;
        foreach (object match in matchCollection)
        {
            string value = ((Match)match).Value;
            if (value.StartsWith(EmbeddedStrings.GetString(-1351902771)))
            {
                pending = 0;
                value = value.Substring(1).ToLower();
                if (value == EmbeddedStrings.GetString(-1351920001))
                {
                    pending = 1;
                }
                else if (value == EmbeddedStrings.GetString(-1351910491))
                {
                    pending = 2;
                }
                else if (value == EmbeddedStrings.GetString(-1352019634))
                {
                    result.IsHidden = true;
                }
            }
            else if (pending == 0)
            {
                if (value.StartsWith(EmbeddedStrings.GetString(-1352068081)))
                {
                    result.Identifier = value.Trim('"');
                }
            }
            else
            {
                value = value.Trim('"').Trim();
                if (string.IsNullOrWhiteSpace(value))
                {
                    pending = 0;
                }
                else if (pending == 1)
                {
                    result.TableId = value;
                }
                else if (int.TryParse(value, out var level) && level > 0 && level < 10)
                {
                    result.Level = level;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the paragraph style for a level, cached per rebuild in styles. It first looks up a
    /// document style named by the embedded prefix plus the level. If none exists, it creates one
    /// based on the Normal style, sets obp().y to 5.0 and obp().Z to (level - 1) * 11 (0 for level
    /// 1, 22 for level 3), and registers it. The Add cannot collide because TryGetValue has already
    /// failed.
    /// </summary>
    private ChartElement GetOrCreateLevelStyle(Dictionary<int, ChartElement> styles, int level)
    {
        if (styles.TryGetValue(level, out var value))
        {
            return value;
        }
        string text = EmbeddedStrings.GetString(-1351967722) + level;
        value = ((TreeNode2)this).Context2().GetPageSetup().Z(text) as ChartElement;
        if (value == null)
        {
            value = new ChartElement(text);
            value.Z((ChartElement)((TreeNode2)this).Context2().GetPageSetup().Z(ChartItemKind.Normal));
            value.obp().y(5.0);
            value.obp().Z((double)((level - 1) * 11));
            ((TreeNode2)this).Context2().GetPageSetup().Z(value, true);
        }
        styles.Add(level, value);
        return value;
    }

    /// <summary>
    /// Wraps items in a FlattenedRunsEnumerator owned by this instance and passes keepEmpty through
    /// as its D flag.
    /// </summary>
    private IEnumerable<NodeAxis> WrapItems(IEnumerable<NodeAxis> items, bool keepEmpty)
    {
        return new FlattenedRuns.FlattenedRunsEnumerator(-2)
        {
            owner = this,
            U = items,
            D = keepEmpty
        };
    }

    /// <summary>
    /// Builds one entry paragraph at the end of this block. It applies the level style and adds,
    /// through mcy(), a value made from tabPosition, Right and the leader. With hyperlinks, content
    /// goes inside a HyperlinkField targeting bookmarkName, and every added item gets the
    /// document's Hyperlink style as its provider; otherwise content goes straight into the
    /// paragraph with a null provider. Items from source.Extra() output come first, then the entry
    /// items.
    /// </summary>
    private void AppendEntry(IEnumerable<NodeAxis> items, ControlNode source, string bookmarkName, ChartElement style, bool useHyperlinks, double tabPosition, BcKind leader, bool omitPageNumber)
    {
        ControlNode entry = new ControlNode(((TreeNode2)this).Context2());
        this.Context2().Add(entry);
        entry.PrimaryLink().Z(style);
        entry.PrimaryLink().mcy().Z(new AngleValue(tabPosition, AngleUnit.Right, leader));
        DataLink linkStyle = null;
        LinkCollection target;
        if (useHyperlinks)
        {
            HyperlinkField link = new HyperlinkField(((TreeNode2)this).Context2(), bookmarkName);
            entry.Context2().Add(link);
            link.Ancestors(true);
            target = link.Children();
            linkStyle = (DataLink)((TreeNode2)this).Context2().GetPageSetup().Z(ChartItemKind.Hyperlink);
        }
        else
        {
            target = entry.Context2();
        }
        if (source.Extra() != null)
        {
            foreach (NodeAxis item in this.WrapItems(source.Extra().GetOutput(), true))
            {
                CacheSettings format = item.G8FgZ();
                if (format != null)
                {
                    format.SetProvider(linkStyle);
                }
                target.Add(item);
            }
        }
        foreach (NodeAxis item in this.WrapItems(items, !omitPageNumber))
        {
            CacheSettings format = item.G8FgZ();
            if (format != null)
            {
                format.SetProvider(linkStyle);
            }
            target.Add(item);
        }
        // A Tab break is added before the PageRef field, so the page number follows a tab after
        // the entry text. The field's content is the bookmark name plus an embedded suffix, and
        // its argument run holds embedded text with linkStyle.
        if (!omitPageNumber)
        {
            LineBreak tab = new LineBreak(((TreeNode2)this).Context2(), BreakKind.Tab);
            tab.kit().SetProvider(linkStyle);
            target.Add(tab);
            FieldNode pageRef = new FieldNode(((TreeNode2)this).Context2(), FieldType.PageRef);
            pageRef.GetProperties().SetProvider(linkStyle);
            target.Add(pageRef);
            pageRef.GetContent().Add(new TextRun5(((TreeNode2)this).Context2(), bookmarkName + EmbeddedStrings.GetString(-1351967731)));
            TextRun5 run = new TextRun5(((TreeNode2)this).Context2(), EmbeddedStrings.GetString(-1351913231));
            run.Style().SetProvider(linkStyle);
            pageRef.GetArguments().Add(run);
        }
    }

    /// <summary>
    /// Regenerates the entries in place. It requires a parent and kind TOC, otherwise it throws
    /// InvalidOperationException. Existing children are cleared first, so every call rebuilds from
    /// scratch.
    /// </summary>
    public void RebuildEntries()
    {
        if (this.ParentOwner() == null)
        {
            throw new InvalidOperationException(EmbeddedStrings.GetString(-1351967741));
        }
        if (GetKind() != FieldType.TOC)
        {
            throw new InvalidOperationException(EmbeddedStrings.GetString(-1351967664));
        }
        IEnumerable<CellStyleBuilder> enumerable = ((TreeNode2)this).Context2().EnumerateElementsFiltered(false);
        this.Context2().Clear();
        Dictionary<int, ChartElement> dictionary = new Dictionary<int, ChartElement>();
        // Climbs to the nearest RootGroup ancestor and uses its page setup for the tab position.
        TreeNode2 node = this.ParentOwner();
        while (!(node is RootGroup))
        {
            node = node.ParentOwner();
        }
        PageSetup pageSetup = ((RootGroup)node).FillStyleValue();
        // Page width minus the two margin values U() and b(); for example, width 612 with 72 and
        // 72 gives 468.
        double tabPosition = pageSetup.Width() - pageSetup.Margins().U() - pageSetup.Margins().b();
        // Numbers entry names across all sections and increases only when an entry is emitted, so
        // names run 1, 2, 3 without gaps.
        int entryNumber = 1;
        // A blank title is replaced by an embedded default string before parsing, and the
        // replacement stays on this instance.
        if (string.IsNullOrWhiteSpace(GetTitle()))
        {
            SetTitle(EmbeddedStrings.GetString(-1351967631));
        }
        FlattenedRuns.TocOptions options = this.ParseTocOptions(GetTitle());
        foreach (RootGroup section in ((TreeNode2)this).Context2().Context2())
        {
            foreach (ControlNode paragraph in section.Items().Z(false, new NodeKind[1] { NodeKind.Paragraph }))
            {
                // When a table id is set, only TC fields whose table id matches
                // case-insensitively, whose level lies in the l range and whose identifier is not
                // blank produce entries. Paragraph levels are not consulted in this case.
                if (!string.IsNullOrEmpty(options.TableId))
                {
                    foreach (FieldNode field in paragraph.Select(false, new NodeKind[1] { NodeKind.Field }))
                    {
                        if (field.GetKind() != FieldType.TC)
                        {
                            continue;
                        }
                        FlattenedRuns.TcFieldInfo info = this.ParseTcField(field.ToText());
                        if (!info.TableId.Equals(options.TableId, StringComparison.OrdinalIgnoreCase) || info.Level < options.ListMinLevel || info.Level > options.ListMaxLevel || string.IsNullOrWhiteSpace(info.Identifier))
                        {
                            continue;
                        }
                        string text = EmbeddedStrings.GetString(-1351967591) + entryNumber++;
                        // The page number is dropped for a hidden TC field or for a level inside
                        // the n range.
                        bool flag = info.IsHidden || (info.Level >= options.OmitMinLevel && info.Level <= options.OmitMaxLevel);
                        ChartElement style = GetOrCreateLevelStyle(dictionary, info.Level);
                        AppendEntry(new NodeAxis[1]
                        {
                            new TextRun5(((TreeNode2)this).Context2(), info.Identifier)
                        }, paragraph, text, style, options.UseHyperlinks, tabPosition, options.LeaderKind, flag);
                        // Each rebuild reuses names starting from 1, so any settings entry with
                        // this name is removed before the markers are inserted.
                        ResourceReference existing = ((TreeNode2)this).Context2().GetSettings().Z(text);
                        if (existing != null)
                        {
                            ((TreeNode2)this).Context2().GetSettings().Remove(existing);
                        }
                        // Marks the source under the same name: an ImageReference is inserted
                        // first and a BookmarkNode is appended last in the field's content.
                        field.GetContent().Insert(0, new ImageReference(((TreeNode2)this).Context2(), text));
                        field.GetContent().Add(new BookmarkNode(((TreeNode2)this).Context2(), text));
                    }

                    continue;
                }

                // Paragraphs with no non-blank text run are skipped.
                if (!paragraph.Context2().Any(FlattenedRuns.TextEntryFilters.Filter ?? (FlattenedRuns.TextEntryFilters.Filter = new Func<NodeAxis, bool>(FlattenedRuns.TextEntryFilters.Instance.IsTextEntry))))
                {
                    continue;
                }

                // The level comes from PrimaryLink().mde(), truncated to int, and must fall within
                // the o range.
                int level = (int)paragraph.PrimaryLink().mde();
                if (level >= options.MinLevel && level <= options.MaxLevel)
                {
                    string text2 = EmbeddedStrings.GetString(-1351967591) + entryNumber++;
                    bool flag2 = level >= options.OmitMinLevel && level <= options.OmitMaxLevel;
                    ChartElement style2 = GetOrCreateLevelStyle(dictionary, level);
                    AppendEntry(paragraph.Context2(), paragraph, text2, style2, options.UseHyperlinks, tabPosition, options.LeaderKind, flag2);
                    ResourceReference existing2 = ((TreeNode2)this).Context2().GetSettings().Z(text2);
                    if (existing2 != null)
                    {
                        ((TreeNode2)this).Context2().GetSettings().Remove(existing2);
                    }
                    // The markers are added after AppendEntry has already enumerated the
                    // paragraph's items.
                    paragraph.Context2().Insert(0, new ImageReference(((TreeNode2)this).Context2(), text2));
                    paragraph.Context2().Add(new BookmarkNode(((TreeNode2)this).Context2(), text2));
                }
            }
        }
        GC.KeepAlive(enumerable);
    }

    /// <summary>
    /// A shallow copy keeps kind, title and the preserved flag in the same document; a deep copy
    /// also adds each child's Ancestors(true) result.
    /// </summary>
    protected override TreeNode2 CreateCopy(bool deep)
    {
        FlattenedRuns copy = new FlattenedRuns(((TreeNode2)this).Context2(), GetKind());
        copy.SetTitle(GetTitle());
        copy.Ancestors(GetPreserved());
        if (deep)
        {
            foreach (ElementNode2 item in this.Context2())
            {
                copy.Context2().Add(item.Ancestors(true));
            }
        }
        return copy;
    }

    public FlattenedRuns CloneTyped(bool deep)
    {
        return (FlattenedRuns)CreateCopy(deep);
    }

    /// <summary>
    /// Like CreateCopy, but builds the copy in the resolver's target document and copies each child
    /// through its own CreateFragment with the same resolver.
    /// </summary>
    internal override TreeNode2 CreateFragment(ReferenceResolver resolver, bool deep)
    {
        FlattenedRuns copy = new FlattenedRuns(resolver.GetTarget(), GetKind());
        copy.SetTitle(GetTitle());
        copy.Ancestors(GetPreserved());
        if (deep)
        {
            foreach (ElementNode2 item in this.Context2())
            {
                copy.Context2().Add((ElementNode2)item.CreateFragment(resolver, true));
            }
        }
        return copy;
    }
}
