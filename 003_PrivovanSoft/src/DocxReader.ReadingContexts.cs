/*
 * Cursor classes that DocxReader uses to walk the children of one XML element in a Word document
 * part. Each Advance call moves past non-element nodes and reads recognized property elements into
 * format objects through the owner's Read methods. It steps into wrapper elements by pushing them
 * on a stack, then stops at the first element it does not consume, which GetCurrentElement exposes
 * to the caller. When a wrapper's children run out, the wrapper is popped and the walk resumes at
 * its next sibling. Constructors call Advance once, so a new cursor already sits on its first
 * unconsumed element. Small predicate classes hold a value to match list items or note elements
 * against.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Security;
using ShimSkiaSharp;
using SkiaSharp;

internal sealed partial class DocxReader : DocumentLoaderBase
{
    private sealed partial class BlockContext
    {
        /// <summary>
        /// The first call, while Current is still Root, starts at Root's first child. Later calls
        /// start just after the element the caller was last shown.
        /// </summary>
        public void AdvanceToNextElement()
        {
            this.Current = this.Current != this.Root ? this.Current.NextNode : this.Root.FirstNode;
            while (true)
            {
                // Text, comments and other non-element nodes are passed over without effect.
                if (this.Current != null && !(this.Current is System.Xml.Linq.XElement))
                {
                    this.Current = this.Current.NextNode;
                    continue;
                }
                // When the children are exhausted and no wrapper is open, the walk ends with
                // Current null. Otherwise it resumes after the innermost wrapper, which is then
                // popped.
                if (this.Current == null)
                {
                    if (this.Ancestors.Count == 0)
                    {
                        return;
                    }
                    this.Current = this.Ancestors.Peek().NextNode;
                    this.Ancestors.Pop();
                }
                else
                {
                    System.Xml.Linq.XElement element = this.Current as System.Xml.Linq.XElement;
                    // Names are compared by LocalName only, so the namespace of an element does
                    // not affect which branch is taken.
                    if (element.Name.LocalName == StringTable.Z(-1806858619))
                    {
                        // The builder is created on first use and then reused, so several matching
                        // elements all read into the same CellFormatBuilder.
                        if (this.ResultNode == null)
                        {
                            this.ResultNode = new CellFormatBuilder();
                        }
                        this.Owner.ReadCellFormat(element, this.ResultNode);
                        this.Current = this.Current.NextNode;
                    }
                    else if (element.Name.LocalName == StringTable.Z(-1806858502))
                    {
                        if (this.BaseResultNode == null)
                        {
                            this.BaseResultNode = new AltNodeResult(this.Owner.document);
                        }
                        this.Owner.ReadSectionProperties(element, this.BaseResultNode);
                        this.Current = this.Current.NextNode;
                    }
                    else
                    {
                        // Any element not matched here ends the walk and is left as Current for
                        // the caller to handle.
                        if (!(element.Name.LocalName == StringTable.Z(-1806858515)))
                        {
                            return;
                        }
                        System.Xml.Linq.XElement branch = null;
                        // Children are checked in document order, and the first qualifying one
                        // wins. A child of the first kind needs a non-empty attribute that is a
                        // key of WordNamespaces.Q; a child of the second kind always qualifies.
                        // For example, children [first kind with an unknown key, second kind]
                        // select the second, and [first kind with a known key, second kind] select
                        // the first.
                        foreach (System.Xml.Linq.XElement child in element.Elements())
                        {
                            if (child.Name.LocalName == StringTable.Z(-1806858538))
                            {
                                string key = ValueConverter.ReadAttributeByName<string>(child, StringTable.Z(-1806858551));
                                if (string.IsNullOrEmpty(key) || !WordNamespaces.Q.ContainsKey(key))
                                {
                                    continue;
                                }
                                branch = child;
                                break;
                            }
                            if (child.Name.LocalName == StringTable.Z(-1806858694))
                            {
                                branch = child;
                                break;
                            }
                        }
                        // With a branch, the wrapper is pushed so the walk returns to its next
                        // sibling after the branch's children. Without one, the whole wrapper is
                        // skipped.
                        if (branch != null)
                        {
                            this.Ancestors.Push(element);
                            this.Current = branch.FirstNode;
                        }
                        else
                        {
                            this.Current = this.Current.NextNode;
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Walks the content of a table row. Row properties go into one TableRowFormat, extra table
    /// properties go into a TableFormat created only when needed, and the block content control
    /// whose content is being walked is tracked.
    /// </summary>
    private sealed class TableRowContext
    {
        private DocxReader owner;
        private System.Xml.Linq.XElement root;
        private System.Xml.Linq.XNode current;
        private System.Collections.Generic.Stack<System.Xml.Linq.XNode> pending;
        private PrivovanSoft.Document.Tables.TableRowFormat rowFormat;
        private PrivovanSoft.Document.Tables.TableFormat tableFormat;
        private PrivovanSoft.Document.CustomMarkups.BlockContentControl contentControl;
        public TableRowContext(DocxReader owner, System.Xml.Linq.XElement root)
        {
            this.owner = owner;
            this.root = root;
            this.current = root;
            this.rowFormat = new PrivovanSoft.Document.Tables.TableRowFormat();
            this.tableFormat = null;
            this.pending = new System.Collections.Generic.Stack<System.Xml.Linq.XNode>();
            this.SetContentControl(null);
            // Positions the cursor before the constructor returns, so any properties that precede
            // the first unconsumed element are already read.
            Advance();
        }
        public PrivovanSoft.Document.Tables.TableRowFormat GetRowFormat()
        {
            return this.rowFormat;
        }
        public PrivovanSoft.Document.Tables.TableFormat GetTableFormat()
        {
            return this.tableFormat;
        }
        public PrivovanSoft.Document.CustomMarkups.BlockContentControl GetContentControl()
        {
            return this.contentControl;
        }
        private void SetContentControl(PrivovanSoft.Document.CustomMarkups.BlockContentControl value)
        {
            this.contentControl = value;
        }
        public System.Xml.Linq.XElement GetCurrentElement()
        {
            return this.current as System.Xml.Linq.XElement;
        }
        public void Advance()
        {
            this.current = this.current != this.root ? this.current.NextNode : this.root.FirstNode;
            while (true)
            {
                if (this.current != null && !(this.current is System.Xml.Linq.XElement))
                {
                    this.current = this.current.NextNode;
                    continue;
                }
                if (this.current == null)
                {
                    if (this.pending.Count == 0)
                    {
                        return;
                    }
                    // Leaving a content-control wrapper clears the tracked control. Every pushed
                    // node is an XElement, so this cast does not yield null.
                    if ((this.pending.Peek() as System.Xml.Linq.XElement).Name.LocalName == StringTable.Z(-1806858729))
                    {
                        this.SetContentControl(null);
                    }
                    this.current = this.pending.Peek().NextNode;
                    this.pending.Pop();
                }
                else
                {
                    System.Xml.Linq.XElement element = this.current as System.Xml.Linq.XElement;
                    if (element.Name.LocalName == StringTable.Z(-1806858739))
                    {
                        owner.ReadRowFormat(element, this.rowFormat);
                        this.current = this.current.NextNode;
                    }
                    else if (element.Name.LocalName == StringTable.Z(-1806858750))
                    {
                        // Stays null until such an element is met, so callers can tell whether the
                        // row carried table properties.
                        if (this.tableFormat == null)
                        {
                            this.tableFormat = new PrivovanSoft.Document.Tables.TableFormat();
                        }
                        // No floating positioning is read at row level, so a null
                        // FloatingTablePositioning is passed.
                        owner.ReadTableFormat(element, this.tableFormat, (PrivovanSoft.Document.Tables.FloatingTablePositioning)null);
                        this.current = this.current.NextNode;
                    }
                    else if (element.Name.LocalName == StringTable.Z(-1806858729))
                    {
                        // A plain-text control is created for each such element; its type is
                        // replaced only when the properties child is found.
                        PrivovanSoft.Document.CustomMarkups.BlockContentControl control = new PrivovanSoft.Document.CustomMarkups.BlockContentControl(owner.document, PrivovanSoft.Document.CustomMarkups.ContentControlType.PlainText);
                        System.Xml.Linq.XElement properties = XmlHelper.jhz(element, System.Xml.Linq.XName.Get(StringTable.Z(-1806858636), WordNamespaces.gje.NamespaceName));
                        if (properties != null)
                        {
                            control.Z(owner.ParseContentControlType(properties, control.Properties));
                        }
                        System.Xml.Linq.XElement content = XmlHelper.jhz(element, System.Xml.Linq.XName.Get(StringTable.Z(-1806858648), WordNamespaces.gje.NamespaceName));
                        // Only a control with a content child is kept and entered. One without a
                        // content child is dropped and its wrapper skipped.
                        if (content != null)
                        {
                            this.SetContentControl(control);
                            this.pending.Push(element);
                            this.current = content.FirstNode;
                        }
                        else
                        {
                            this.current = this.current.NextNode;
                        }
                    }
                    else
                    {
                        // A bare content element is entered directly without creating a control,
                        // and popping it leaves the tracked control unchanged.
                        if (!(element.Name.LocalName == StringTable.Z(-1806858648)))
                        {
                            return;
                        }
                        this.pending.Push(element);
                        this.current = element.FirstNode;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Walks paragraph content. It collects paragraph and frame properties, plus the character
    /// properties of the current block element, and steps through wrapper and alternate-content
    /// elements the same way as the other cursors.
    /// </summary>
    private sealed class ContentReader
    {
        private DocxReader owner;
        private System.Xml.Linq.XElement root;
        private System.Xml.Linq.XNode current;
        private System.Collections.Generic.Stack<System.Xml.Linq.XNode> pending;
        private PrivovanSoft.Document.CharacterFormat charFormat;
        private PrivovanSoft.Document.CharacterFormat resultCharFormat;
        private PrivovanSoft.Document.ListFormat listFormat;
        private PrivovanSoft.Document.ParagraphFormat paragraphFormat;
        private PrivovanSoft.Document.TextFrameFormat frameFormat;
        /// <summary>
        /// Section state given by the caller and handed to each ReadParagraphProperties call; it is
        /// null when the two-argument constructor is used.
        /// </summary>
        private AltNodeResult sectionState;
        private AltNodeResult styleState;
        private PrivovanSoft.Document.Revision revision;
        private System.Xml.Linq.XElement currentBlock;
        public ContentReader(DocxReader owner, System.Xml.Linq.XElement root, AltNodeResult sectionState)
        {
            this.owner = owner;
            this.root = root;
            this.current = root;
            this.sectionState = sectionState;
            this.charFormat = new PrivovanSoft.Document.CharacterFormat();
            this.paragraphFormat = new PrivovanSoft.Document.ParagraphFormat();
            this.frameFormat = new PrivovanSoft.Document.TextFrameFormat();
            this.pending = new System.Collections.Generic.Stack<System.Xml.Linq.XNode>();
            this.currentBlock = null;
            this.revision = null;
            Advance();
        }
        public ContentReader(DocxReader owner, System.Xml.Linq.XElement root) : this(owner, root, (AltNodeResult)null)
        {
        }
        public PrivovanSoft.Document.CharacterFormat GetCharFormat()
        {
            return this.charFormat;
        }
        public PrivovanSoft.Document.CharacterFormat GetResultCharFormat()
        {
            return this.resultCharFormat;
        }
        public PrivovanSoft.Document.ListFormat GetListFormat()
        {
            return this.listFormat;
        }
        public PrivovanSoft.Document.ParagraphFormat GetParagraphFormat()
        {
            return this.paragraphFormat;
        }
        public PrivovanSoft.Document.TextFrameFormat GetFrameFormat()
        {
            return this.frameFormat;
        }
        public AltNodeResult GetStyleState()
        {
            return this.styleState;
        }
        public PrivovanSoft.Document.Revision GetRevision()
        {
            return this.revision;
        }
        public System.Xml.Linq.XElement GetCurrentBlock()
        {
            return this.currentBlock;
        }
        public System.Xml.Linq.XElement GetCurrentElement()
        {
            return this.current as System.Xml.Linq.XElement;
        }
        public void Advance()
        {
            this.current = this.current != this.root ? this.current.NextNode : this.root.FirstNode;
            while (true)
            {
                if (this.current != null && !(this.current is System.Xml.Linq.XElement))
                {
                    this.current = this.current.NextNode;
                    continue;
                }
                if (this.current == null)
                {
                    if (this.pending.Count == 0)
                    {
                        return;
                    }
                    System.Xml.Linq.XElement parent = this.pending.Peek() as System.Xml.Linq.XElement;
                    if (parent.Name.LocalName == StringTable.Z(-1806869933))
                    {
                        this.currentBlock = null;
                    }
                    this.current = parent.NextNode;
                    this.pending.Pop();
                }
                else
                {
                    System.Xml.Linq.XElement element = this.current as System.Xml.Linq.XElement;
                    if (element.Name.LocalName == StringTable.Z(-1806858709))
                    {
                        PrivovanSoft.Document.CharacterFormat characterFormat;
                        PrivovanSoft.Document.ListFormat list;
                        AltNodeResult style;
                        PrivovanSoft.Document.Revision change;
                        // paragraphFormat and frameFormat are filled in place. The character
                        // format, list format, style and revision come back as out values that
                        // replace whatever an earlier properties element produced.
                        owner.ReadParagraphProperties(element, this.paragraphFormat, out characterFormat, out list, out style, out change, this.frameFormat, this.sectionState);
                        this.resultCharFormat = characterFormat;
                        this.listFormat = list;
                        this.styleState = style;
                        this.revision = change;
                        this.current = this.current.NextNode;
                    }
                    else if (element.Name.LocalName == StringTable.Z(-1806762236) && element.HasElements)
                    {
                        // Only an element of this name that has child elements is entered; an
                        // empty one falls through to the remaining checks.
                        this.pending.Push(element);
                        this.current = element.FirstNode;
                    }
                    else if (element.Name.LocalName == StringTable.Z(-1806869933))
                    {
                        // Entering a block element resets the shared charFormat, so properties of
                        // one block do not carry into the next. The element stays recorded as
                        // currentBlock until it is popped.
                        this.pending.Push(element);
                        this.current = element.FirstNode;
                        this.charFormat.ClearFormatting();
                        this.currentBlock = element;
                    }
                    else if (this.currentBlock != null && element.Name.LocalName == StringTable.Z(-1806858719))
                    {
                        // Character properties are read only inside a block; outside one, this
                        // element stops the walk instead.
                        owner.ReadCharacterFormat(element, this.charFormat);
                        this.current = this.current.NextNode;
                    }
                    else
                    {
                        if (!(element.Name.LocalName == StringTable.Z(-1806858515)))
                        {
                            return;
                        }
                        System.Xml.Linq.XElement branch = null;
                        foreach (System.Xml.Linq.XElement child in element.Elements())
                        {
                            if (child.Name.LocalName == StringTable.Z(-1806858538))
                            {
                                string key = ValueConverter.ReadAttributeByName<string>(child, StringTable.Z(-1806858551));
                                if (string.IsNullOrEmpty(key) || !WordNamespaces.Q.ContainsKey(key))
                                {
                                    continue;
                                }
                                branch = child;
                                break;
                            }
                            if (child.Name.LocalName == StringTable.Z(-1806858694))
                            {
                                branch = child;
                                break;
                            }
                        }
                        if (branch != null)
                        {
                            this.pending.Push(element);
                            this.current = branch.FirstNode;
                        }
                        else
                        {
                            this.current = this.current.NextNode;
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Walks a table's leading content, reading table properties and floating positioning into
    /// objects created up front. It enters content-control content without building any control
    /// object.
    /// </summary>
    private sealed class TableContext
    {
        private DocxReader owner;
        private System.Xml.Linq.XElement root;
        private System.Xml.Linq.XNode current;
        private System.Collections.Generic.Stack<System.Xml.Linq.XNode> pending;
        private PrivovanSoft.Document.Tables.TableFormat tableFormat;
        private PrivovanSoft.Document.Tables.FloatingTablePositioning positioning;
        public TableContext(DocxReader owner, System.Xml.Linq.XElement root)
        {
            this.owner = owner;
            this.root = root;
            this.current = root;
            this.tableFormat = new PrivovanSoft.Document.Tables.TableFormat();
            this.positioning = new PrivovanSoft.Document.Tables.FloatingTablePositioning();
            this.pending = new System.Collections.Generic.Stack<System.Xml.Linq.XNode>();
            Advance();
        }
        public PrivovanSoft.Document.Tables.TableFormat GetTableFormat()
        {
            return this.tableFormat;
        }
        public PrivovanSoft.Document.Tables.FloatingTablePositioning GetPositioning()
        {
            return this.positioning;
        }
        public System.Xml.Linq.XElement GetCurrentElement()
        {
            return this.current as System.Xml.Linq.XElement;
        }
        public void Advance()
        {
            this.current = this.current != this.root ? this.current.NextNode : this.root.FirstNode;
            while (true)
            {
                if (this.current != null && !(this.current is System.Xml.Linq.XElement))
                {
                    this.current = this.current.NextNode;
                    continue;
                }
                if (this.current == null)
                {
                    if (this.pending.Count == 0)
                    {
                        return;
                    }
                    this.current = this.pending.Peek().NextNode;
                    this.pending.Pop();
                }
                else
                {
                    System.Xml.Linq.XElement element = this.current as System.Xml.Linq.XElement;
                    if (element.Name.LocalName == StringTable.Z(-1806858665))
                    {
                        // Both targets exist from construction, so every properties element met is
                        // read into the same TableFormat and FloatingTablePositioning.
                        owner.ReadTableFormat(element, this.tableFormat, this.positioning);
                        this.current = this.current.NextNode;
                    }
                    else if (element.Name.LocalName == StringTable.Z(-1806858729))
                    {
                        System.Xml.Linq.XElement content = XmlHelper.jhz(element, System.Xml.Linq.XName.Get(StringTable.Z(-1806858648), WordNamespaces.gje.NamespaceName));
                        if (content != null)
                        {
                            this.pending.Push(element);
                            this.current = content.FirstNode;
                        }
                        else
                        {
                            this.current = this.current.NextNode;
                        }
                    }
                    else
                    {
                        if (!(element.Name.LocalName == StringTable.Z(-1806858648)))
                        {
                            return;
                        }
                        this.pending.Push(element);
                        this.current = element.FirstNode;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Predicate holder: set expectedValue, then use MatchesValue to test list items. The
    /// comparison is ordinal, and two null strings match.
    /// </summary>
    private sealed class DropDownItemMatcher
    {
        public string expectedValue;
        public DropDownItemMatcher()
        {
        }
        internal bool MatchesValue(PrivovanSoft.Document.CustomMarkups.ContentControlListItem item)
        {
            return string.Equals(item.Value, this.expectedValue);
        }
    }
    /// <summary>
    /// Works like DropDownItemMatcher but compares DisplayName against expectedDisplayName.
    /// </summary>
    private sealed class DisplayNameMatcher
    {
        public string expectedDisplayName;
        public DisplayNameMatcher()
        {
        }
        internal bool MatchesDisplayName(PrivovanSoft.Document.CustomMarkups.ContentControlListItem item)
        {
            return string.Equals(item.DisplayName, this.expectedDisplayName);
        }
    }
    private sealed class NoteReadContext
    {
        public PrivovanSoft.Document.NoteType noteType;
        public System.Func<System.Xml.Linq.XElement, bool> predicate;
        public NoteReadContext()
        {
        }
        /// <summary>
        /// Footnote selects the first element name; every other NoteType selects the second.
        /// </summary>
        internal bool MatchesNoteElement(System.Xml.Linq.XElement element)
        {
            return element.Name.LocalName == (this.noteType == PrivovanSoft.Document.NoteType.Footnote ? StringTable.Z(-1806756645) : StringTable.Z(-1806858383));
        }
    }
}
