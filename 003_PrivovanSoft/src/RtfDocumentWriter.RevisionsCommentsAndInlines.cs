/*
 * Writes the revision marks, move ranges, comments and inline content of a document as RTF-style
 * brace groups and control words. Text comes from a string table, and three fields are shared:
 * openMoveGroup holds the move range that is currently open, revisionGroupNames holds the label
 * given to each move group, and commentIndices holds the number given to each comment.
 * WriteInlines drives everything. Before it writes any inline, it calls WriteRevisionGroup so that
 * move labels open and close at inline boundaries. It then writes the inline in its own group
 * through WriteCharacterFormat and WriteRevision, recursing for fields, hyperlinks and content
 * controls and calling WriteComment at comment markers. ApplyColumnWidths is separate and rewrites
 * the preferred widths of table cells.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using PrivovanSoft.Document;
using PrivovanSoft.Document.Tables;
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.Document.CustomMarkups;

/// <summary>
/// Represents a document writer for RTF files.
/// </summary>
internal sealed partial class RtfDocumentWriter : RtfWriterBase
{
    #region Revision

    /// <summary>
    /// Writes the tracked-change control words for one revision into the current group. It writes
    /// nothing for a null revision or for a revision type with no case. Each written case adds the
    /// author's stylesheet index and a packed date as control-word values.
    /// </summary>
    void WriteRevision(Revision revision)
    {
        if(revision == null)
            return;
        // The date is packed into one integer: minute in bits 0–5, hour in bits 6–10, day in bits
        // 11–15, month in bits 16–19 and years since 1900 in bits 20–28. For example, hour 14 and
        // minute 30 give 14 << 6 | 30 = 926 in the low 11 bits. The masks truncate any value that
        // is too wide instead of letting it spill into the next field.
        System.DateTime date = revision.DateTime;
        Int32 packedDate = date.Minute & 0x3f | (date.Hour & 0x1f) << 6 | (date.Day & 0x1f) << 11 | (date.Month & 0xf) << 16 | (date.Year - 1900 & 0x1ff) << 20;
        switch(revision.RevisionType)
        {
            default:
                return;

            // Insertion writes a flag word followed by an author/date pair, and MovedTo repeats
            // this same opening sequence.
            case RevisionType.Insertion:
                this.AppendControlWord(StringTable.Z(-1806944591));
                this.AppendControlWordValue(StringTable.Z(-1806944639), GetStylesheetIndex(revision.Author));
                this.AppendControlWordValue(StringTable.Z(-1806944555), packedDate);
                return;

            // Deletion uses the same flag word as MovedFrom and the same author/date pair that
            // MovedFrom writes last.
            case RevisionType.Deletion:
                this.AppendControlWord(StringTable.Z(-1806944605));
                this.AppendControlWordValue(StringTable.Z(-1806944538), GetStylesheetIndex(revision.Author));
                this.AppendControlWordValue(StringTable.Z(-1806944710), packedDate);
                return;

            // A move-from is written as a deletion-style flag, then a second author/date pair that
            // MovedTo also uses, then another word and the deletion author/date pair. This keeps
            // the author and date on both the move-specific marks and the deletion marks.
            case RevisionType.MovedFrom:
                this.AppendControlWord(StringTable.Z(-1806944605));
                this.AppendControlWordValue(StringTable.Z(-1806944525), GetStylesheetIndex(revision.Author));
                this.AppendControlWordValue(StringTable.Z(-1806944569), packedDate);
                this.AppendControlWord(StringTable.Z(-1806944619));
                this.AppendControlWordValue(StringTable.Z(-1806944538), GetStylesheetIndex(revision.Author));
                this.AppendControlWordValue(StringTable.Z(-1806944710), packedDate);
                return;

            // A move-to writes the insertion sequence, then the move author/date pair it shares
            // with MovedFrom, and ends with its own control word.
            case RevisionType.MovedTo:
                this.AppendControlWord(StringTable.Z(-1806944591));
                this.AppendControlWordValue(StringTable.Z(-1806944639), GetStylesheetIndex(revision.Author));
                this.AppendControlWordValue(StringTable.Z(-1806944555), packedDate);
                this.AppendControlWordValue(StringTable.Z(-1806944525), GetStylesheetIndex(revision.Author));
                this.AppendControlWordValue(StringTable.Z(-1806944569), packedDate);
                this.AppendControlWord(StringTable.Z(-1806944629));
                return;
        }
    }

    /// <summary>
    /// Writes the closing label group for the move range in openMoveGroup. Both callers check that
    /// openMoveGroup is non-null before calling, and this method relies on that because it reads
    /// openMoveGroup.RevisionType.
    /// </summary>
    private void WriteMoveLabel(String name)
    {
        this.AppendChar('{');
        this.AppendControlWord(StringTable.Z(-1806760799));
        // The closing word depends on the direction of the open range, mirroring the choice made
        // when the range was opened.
        if (openMoveGroup.RevisionType == RevisionType.MovedTo)
            this.AppendControlWord(StringTable.Z(-1806937853));
        else
            this.AppendControlWord(StringTable.Z(-1806937829));
        this.AppendText(name);
        this.AppendChar('}');
    }

    /// <summary>
    /// Keeps at most one move range open while inlines are written. If the revision is a move, the
    /// method opens a labelled range for its group. Any other revision, including null or a
    /// revision without a group, closes the range that is open.
    /// </summary>
    private void WriteRevisionGroup(Revision revision)
    {
        if(revision != null && revision.Group != null)
        {
            if(revision.RevisionType == RevisionType.MovedFrom || revision.RevisionType == RevisionType.MovedTo)
            {
                // Consecutive inlines in the same move group share a single open range, so nothing
                // is written for them.
                if(openMoveGroup != null && openMoveGroup == revision.Group)
                    return;
                // A different move group starts here, so the previous range is closed first.
                if(openMoveGroup != null)
                {
                    string openName;
                    if(revisionGroupNames.TryGetValue(openMoveGroup, out openName))
                        this.WriteMoveLabel(openName);
                    openMoveGroup = null;
                }
                // A group that already has a name was opened once before, so it is not opened a
                // second time. Only its first run of inlines is labelled.
                if(revisionGroupNames.ContainsKey(revision.Group))
                    return;
                openMoveGroup = revision.Group;
                string name;
                // If the group's U is already a named group, its name is reused. Otherwise the
                // name is a fixed prefix plus the number of names stored so far, so the first new
                // group gets suffix 0 and the next gets 1.
                if(openMoveGroup.U == null || !revisionGroupNames.TryGetValue(openMoveGroup.U, out name))
                    name = StringTable.Z(-1806758575) + revisionGroupNames.Count.ToString();
                // The name is stored before the label is written, and this lets the ContainsKey
                // check above recognise the group later.
                revisionGroupNames[openMoveGroup] = name;
                this.AppendChar('{');
                this.AppendControlWord(StringTable.Z(-1806760799));
                // The opening word depends on the group's own revision type, with MovedTo taking
                // one word and every other type taking the alternative.
                if(openMoveGroup.RevisionType == RevisionType.MovedTo)
                    this.AppendControlWord(StringTable.Z(-1806937841));
                else
                    this.AppendControlWord(StringTable.Z(-1806937817));
                this.AppendText(name);
                this.AppendText(StringTable.Z(-1806754316));
                Int32 authorIndex = GetStylesheetIndex(revision.Author);
                System.DateTime date = revision.DateTime;
                Int32 packedDate = date.Minute & 0x3f | (date.Hour & 0x1f) << 6 | (date.Day & 0x1f) << 11 | (date.Month & 0xf) << 16 | (date.Year - 1900 & 0x1ff) << 20;
                // The label text ends with the first four characters of the encoded author index
                // followed by the encoded packed date. The packed date uses the same bit layout as
                // in WriteRevision.
                this.AppendText(IdEncoder.Z(authorIndex).Substring(0, 4) + IdEncoder.Z(packedDate));
                this.AppendChar('}');
                return;
            }
        }
        // This is reached for non-move revisions and for a null revision or group, and it closes
        // any open move range.
        if(openMoveGroup != null)
        {
            string groupName;
            if(revisionGroupNames.TryGetValue(openMoveGroup, out groupName))
                this.WriteMoveLabel(groupName);
            openMoveGroup = null;
        }
    }

    #endregion // Revision

    #region Comments

    /// <summary>
    /// Writes the annotation groups and body for one comment. It is called from WriteInlines at the
    /// comment's end marker, or at its start marker when the comment has no End.
    /// </summary>
    private void WriteComment(Comment comment)
    {
        // The initials and author groups are written only when the text is non-empty, so a comment
        // without them produces no empty groups.
        if(!String.IsNullOrEmpty(comment.Initials))
        {
            this.AppendChar('{');
            this.AppendControlWord(StringTable.Z(-1806760799));
            this.AppendControlWord(StringTable.Z(-1806937783));
            this.AppendText(comment.Initials);
            this.AppendChar('}');
        }
        if(!String.IsNullOrEmpty(comment.Author))
        {
            this.AppendChar('{');
            this.AppendControlWord(StringTable.Z(-1806760799));
            this.AppendControlWord(StringTable.Z(-1806937767));
            this.AppendText(comment.Author);
            this.AppendChar('}');
        }
        // The group opened here stays open across the index, date, reply and body parts and is
        // closed only by the last line of the method.
        this.AppendControlWord(StringTable.Z(-1806938321));
        this.AppendChar('{');
        this.AppendControlWord(StringTable.Z(-1806760799));
        this.AppendControlWord(StringTable.Z(-1806937923));
        Int32 commentIndex;
        // The index is written only if a comment marker has already assigned one in
        // commentIndices. WriteInlines always assigns an index before it calls this method.
        if(commentIndices.TryGetValue(comment, out commentIndex))
        {
            this.AppendChar('{');
            this.AppendControlWord(StringTable.Z(-1806760799));
            this.AppendControlWord(StringTable.Z(-1806937940));
            this.AppendText(commentIndex.ToString());
            this.AppendChar('}');
        }
        // The date is packed as in WriteRevision, but here it is written as decimal text inside a
        // group instead of as a control-word value.
        System.DateTime date = comment.Date;
        Int32 packedDate = date.Minute & 0x3f | (date.Hour & 0x1f) << 6 | (date.Day & 0x1f) << 11 | (date.Month & 0xf) << 16 | (date.Year - 1900 & 0x1ff) << 20;
        this.AppendChar('{');
        this.AppendControlWord(StringTable.Z(-1806760799));
        this.AppendControlWord(StringTable.Z(-1806937953));
        this.AppendText(packedDate.ToString());
        this.AppendChar('}');
        // Only the presence of ReplyTo is recorded, using fixed text. The comment being replied to
        // is not identified here.
        if(comment.ReplyTo != null)
        {
            this.AppendChar('{');
            this.AppendControlWord(StringTable.Z(-1806760799));
            this.AppendControlWord(StringTable.Z(-1806937967));
            this.AppendText(StringTable.Z(-1806775823));
            this.AppendChar('}');
        }
        // The comment body blocks are written here, inside the group opened earlier, and the
        // closing brace that follows ends that group.
        this.Z(comment.Blocks, 0, default(Int32?), 0, null, false, false);
        this.AppendChar('}');
    }

    #endregion // Comments

    #region InlineCollection
    /// <summary>
    /// Writes the inlines from startIndex to the end of the collection, each as a self-contained
    /// brace group. Element types with no case below are skipped without output. Fields, hyperlinks
    /// and content controls recurse into this method for their child inlines.
    /// </summary>
    private void WriteInlines(InlineCollection inlines, Int32 startIndex)
    {
        Inline inline;
        Note note;
        Field field;
        Hyperlink hyperlink;
        Inline insertedMark;
        Int32 index;
        AbsolutePositionTabCharacter absoluteTab;
        Comment startComment;
        StringBuilder instruction;
        Int32 instructionRunCount;
        SpecialCharacter specialCharacter;
        Comment endComment;
        Paragraph markParagraph;
        var count = inlines.Count;
        // A collection whose only inline is a paragraph mark produces no output at all.
        if(count == 1 && inlines[0] is SpecialCharacter && (inlines[0] as SpecialCharacter).CharacterType == SpecialCharacterType.ParagraphMark)
            return;
        for(index = startIndex; index < count; index++)
        {
            inline = inlines[index];
            // The move-range state is updated before each inline, so any open range is closed
            // before an inline that is not a move.
            this.WriteRevisionGroup(inline.Z());
            Run run;
            Paragraph firstParagraph;
            ElementType elementType = inline.ElementType;
            switch(elementType)
            {
                // A run is written as its own group: the formatting comes first, then the revision
                // marks, then the text, so the formatting applies only to this run.
                case ElementType.Run:
                    this.AppendChar('{');
                    run = (Run) inline;
                    this.WriteCharacterFormat(run.CharacterFormat, false);
                    this.WriteRevision(inline.Z());
                    this.AppendText(run.Z().ToString());
                    this.AppendChar('}');
                    continue;

                case ElementType.SpecialCharacter:
                    specialCharacter = (SpecialCharacter) inline;
                    this.AppendChar('{');
                    this.WriteCharacterFormat(specialCharacter.CharacterFormat, false);
                    this.WriteRevision(inline.Z());
                    // Each special character type maps to a single control word. A type without a
                    // case, such as ParagraphMark, leaves only the formatting group.
                    switch(specialCharacter.CharacterType)
                    {
                        case SpecialCharacterType.Tab:
                            this.AppendControlWord(StringTable.Z(-1806854577));
                            break;

                        case SpecialCharacterType.LineBreak:
                            this.AppendControlWord(StringTable.Z(-1806756194));
                            break;

                        case SpecialCharacterType.ColumnBreak:
                            this.AppendControlWord(StringTable.Z(-1806756853));
                            break;

                        case SpecialCharacterType.PageBreak:
                            this.AppendControlWord(StringTable.Z(-1806756830));
                            break;

                        case SpecialCharacterType.NoteMark:
                            this.AppendControlWord(StringTable.Z(-1806937209));
                            break;

                        case SpecialCharacterType.NoteSeparator:
                            this.AppendControlWord(StringTable.Z(-1806937093));
                            break;

                        case SpecialCharacterType.NoteContinuationSeparator:
                            this.AppendControlWord(StringTable.Z(-1806937108));
                            break;

                        // An absolute tab writes an optional leader word and then one alignment
                        // word. A leader with no case, such as none, adds no word.
                        case SpecialCharacterType.AbsoluteTab:
                            absoluteTab = (AbsolutePositionTabCharacter) specialCharacter;
                            switch(absoluteTab.Leader)
                            {
                                case TabCharacterLeader.Dot:
                                    this.AppendControlWord(StringTable.Z(-1806947646));
                                    break;

                                case TabCharacterLeader.Hyphen:
                                    this.AppendControlWord(StringTable.Z(-1806947789));
                                    break;

                                case TabCharacterLeader.Underscore:
                                    this.AppendControlWord(StringTable.Z(-1806947806));
                                    break;
                            }
                            // The margin-relative and the other anchor each have their own set of
                            // three alignment words. Any alignment other than Center or Right
                            // falls to the default word of its set.
                            if(absoluteTab.RelativeTo == AbsolutePositionTabAnchor.Margin)
                            {
                                switch(absoluteTab.Alignment)
                                {
                                    case AbsolutePositionTabAlignment.Center:
                                        this.AppendControlWord(StringTable.Z(-1806947728));
                                        break;

                                    case AbsolutePositionTabAlignment.Right:
                                        this.AppendControlWord(StringTable.Z(-1806947744));
                                        break;

                                    default:
                                        this.AppendControlWord(StringTable.Z(-1806947840));
                                        break;
                                }
                            }
                            else
                            {
                                switch(absoluteTab.Alignment)
                                {
                                    case AbsolutePositionTabAlignment.Center:
                                        this.AppendControlWord(StringTable.Z(-1806947776));
                                        break;

                                    case AbsolutePositionTabAlignment.Right:
                                        this.AppendControlWord(StringTable.Z(-1806946896));
                                        break;

                                    default:
                                        this.AppendControlWord(StringTable.Z(-1806947760));
                                        break;
                                }
                            }
                            break;
                    }
                    this.AppendChar('}');
                    continue;

                // Bookmark start and end are each written as a destination group holding only the
                // bookmark name, with no character formatting.
                case ElementType.BookmarkStart:
                    this.AppendChar('{');
                    this.AppendControlWord(StringTable.Z(-1806760799));
                    this.AppendControlWord(StringTable.Z(-1806934434));
                    this.WriteRevision(inline.Z());
                    this.AppendText(((BookmarkStart) inline).Name);
                    this.AppendChar('}');
                    continue;

                case ElementType.BookmarkEnd:
                    this.AppendChar('{');
                    this.AppendControlWord(StringTable.Z(-1806760799));
                    this.AppendControlWord(StringTable.Z(-1806934450));
                    this.WriteRevision(inline.Z());
                    this.AppendText(((BookmarkEnd) inline).Name);
                    this.AppendChar('}');
                    continue;

                // Comments are numbered in the order their first marker is met. For example,
                // comment A followed by comment B gives A index 0 and B index 1.
                case ElementType.CommentStart:
                    startComment = ((CommentStart) inline).Comment;
                    // A comment that already has an index is skipped entirely. This happens on a
                    // repeated start marker, or when its end marker came first and both assigned
                    // the index and wrote the body.
                    if(commentIndices.ContainsKey(startComment))
                        continue;
                    Int32 commentIndex = commentIndices.Count;
                    commentIndices[startComment] = commentIndex;
                    this.AppendChar('{');
                    this.AppendControlWord(StringTable.Z(-1806760799));
                    this.AppendControlWord(StringTable.Z(-1806937737));
                    this.WriteRevision(inline.Z());
                    this.AppendText(commentIndex.ToString());
                    this.AppendChar('}');
                    // When the comment has an End, its body is written at the end marker instead
                    // of here, so it is written only once.
                    if(startComment.End != null)
                        continue;
                    this.WriteComment(startComment);
                    continue;

                case ElementType.CommentEnd:
                    endComment = ((CommentEnd) inline).Comment;
                    // An end marker met before its start still gets the next index, which makes
                    // the later start marker be skipped.
                    if(!commentIndices.TryGetValue(endComment, out int endIndex))
                    {
                        endIndex = commentIndices.Count;
                        commentIndices[endComment] = endIndex;
                    }
                    this.AppendChar('{');
                    this.AppendControlWord(StringTable.Z(-1806760799));
                    this.AppendControlWord(StringTable.Z(-1806937753));
                    this.WriteRevision(inline.Z());
                    this.AppendText(endIndex.ToString());
                    this.AppendChar('}');
                    this.WriteComment(endComment);
                    continue;

                // A field becomes an outer group containing an instruction group and a result
                // group. IsDirty and IsLocked each add a flag word before the revision marks.
                case ElementType.Field:
                    field = (Field) inline;
                    this.AppendChar('{');
                    this.AppendControlWord(StringTable.Z(-1806944270));
                    if(field.IsDirty)
                        this.AppendControlWord(StringTable.Z(-1806937400));
                    if(field.IsLocked)
                        this.AppendControlWord(StringTable.Z(-1806937543));
                    this.WriteRevision(inline.Z());
                    this.AppendChar('{');
                    this.AppendControlWord(StringTable.Z(-1806760799));
                    this.AppendControlWord(StringTable.Z(-1806944282));
                    this.AppendChar('{');
                    this.WriteCharacterFormat(field.CharacterFormat, false);
                    instruction = new StringBuilder();
                    // The instruction text starts with the upper-cased FieldType name and a space,
                    // except when the type is None.
                    if(field.FieldType != FieldType.None)
                    {
                        instruction.Append(Enum.GetName(typeof(FieldType), field.FieldType).ToUpperInvariant());
                        instruction.Append(' ');
                    }
                    instructionRunCount = 0;
                    if(field.InstructionInlines.Count > 0)
                    {
                        // Only the leading Run inlines are merged into the plain instruction text.
                        // For example, with [Run "a", Run "b", Shape, Run "c"] the text is "ab",
                        // the run count is 2, and the Shape and "c" are written further down.
                        foreach( var instructionInline in field.InstructionInlines)
                        {
                            if(!(instructionInline is Run))
                                break;
                            Run instructionRun = (Run) instructionInline;
                            instruction.Append(instructionRun.Text);
                            instructionRunCount++;
                        }
                    }
                    this.AppendText(instruction.ToString());
                    this.AppendChar('}');
                    // Form data is written inside the instruction group, after the plain text and
                    // before any remaining instruction inlines.
                    if(field.FormData != null)
                        this.WriteField(field);
                    // The inlines left after the first non-Run are written from that index by
                    // recursion, still inside the instruction group.
                    if(instructionRunCount < field.InstructionInlines.Count)
                        this.WriteInlines(field.InstructionInlines, instructionRunCount);
                    this.AppendChar('}');
                    this.AppendChar('{');
                    this.AppendControlWord(StringTable.Z(-1806760799));
                    this.AppendControlWord(StringTable.Z(-1806944433));
                    // An empty result still gets the field's character formatting, so the result
                    // group is never left bare.
                    if(field.ResultInlines.Count > 0)
                        this.WriteInlines(field.ResultInlines, 0);
                    else
                        this.WriteCharacterFormat(field.CharacterFormat, false);
                    this.AppendChar('}');
                    this.AppendChar('}');
                    continue;

                // A content control adds no group or mark of its own. Its inlines are written in
                // its place, and each one goes through the move-range update.
                case ElementType.InlineContentControl:
                    this.WriteInlines(((InlineContentControl) inline).Inlines, 0);
                    continue;

                // A hyperlink is written with the same field and instruction words as a field, and
                // its instruction text is built from fixed pieces of the string table.
                case ElementType.Hyperlink:
                    hyperlink = (Hyperlink) inline;
                    this.AppendChar('{');
                    this.AppendControlWord(StringTable.Z(-1806944270));
                    this.WriteRevision(inline.Z());
                    this.AppendChar('{');
                    this.AppendControlWord(StringTable.Z(-1806760799));
                    this.AppendControlWord(StringTable.Z(-1806944282));
                    this.AppendText(StringTable.Z(-1806938333));
                    if(hyperlink.IsBookmarkLink)
                        this.AppendText(StringTable.Z(-1806938350));
                    // The address is wrapped in the same string-table text on both sides, and that
                    // text also closes the screen tip and the target frame.
                    this.AppendText(StringTable.Z(-1806698171) + hyperlink.Address + StringTable.Z(-1806698171));
                    // The screen tip and target frame are added only when they contain
                    // non-whitespace text.
                    if(!String.IsNullOrWhiteSpace(hyperlink.ScreenTip))
                        this.AppendText(StringTable.Z(-1806938360) + hyperlink.ScreenTip + StringTable.Z(-1806698171));
                    if(!String.IsNullOrWhiteSpace(hyperlink.TargetFrame))
                        this.AppendText(StringTable.Z(-1806938244) + hyperlink.TargetFrame + StringTable.Z(-1806698171));
                    this.AppendChar('}');
                    this.AppendChar('{');
                    this.AppendControlWord(StringTable.Z(-1806760799));
                    this.AppendControlWord(StringTable.Z(-1806944433));
                    this.WriteInlines(hyperlink.DisplayInlines, 0);
                    this.AppendChar('}');
                    this.AppendChar('}');
                    continue;

                // Shapes, shape groups and pictures share one path, and only the element body
                // written by WriteShapeElement differs between them.
                case ElementType.Shape:
                case ElementType.ShapeGroup:
                case ElementType.Picture:
                    this.AppendChar('{');
                    this.WriteCharacterFormat(((ShapeBase) inline).CharacterFormat, false);
                    this.WriteRevision(inline.Z());
                    this.WriteShapeElement((ShapeBase) inline);
                    this.AppendChar('}');
                    continue;

                // A note writes its reference mark in the text, followed by a destination group
                // holding its body. An endnote adds one extra word to that group.
                case ElementType.Note:

                    note = (Note) inline;
                    this.AppendChar('{');
                    this.WriteCharacterFormat(note.CharacterFormat, false);
                    this.WriteRevision(inline.Z());
                    
                    // With no custom mark, the reference uses the same word as a NoteMark special
                    // character. Otherwise only the first character of the custom mark is written
                    // here, as Unicode.
                    if(String.IsNullOrEmpty(note.CustomMark))
                    {
                        this.AppendControlWord(StringTable.Z(-1806937209));
                    }
                    else
                    {
                        this.AppendUnicodeChars(new char[] { note.CustomMark[0] });
                    }
                    this.AppendChar('{');
                    this.AppendControlWord(StringTable.Z(-1806756645));
                    if(note.NoteType == NoteType.Endnote)
                        this.AppendControlWord(StringTable.Z(-1806937557));
                    insertedMark = null;
                    {
                        // Before the body is written, it is made to start with the note's mark. If
                        // the mark is missing, a temporary inline with a copy of the note's
                        // formatting is inserted at the start of the first paragraph.
                        if(String.IsNullOrEmpty(note.CustomMark))
                        {
                            // For an automatic mark, a NoteMark is inserted only when the note
                            // contains none. Nothing is inserted when the note has no paragraph.
                            if (!note.GetChildElements(true, new ElementType[] { ElementType.SpecialCharacter }).Any(x => (x as SpecialCharacter).CharacterType == SpecialCharacterType.NoteMark))
                            {
                                firstParagraph = note.GetChildElements(true, new ElementType[] { ElementType.Paragraph }).FirstOrDefault() as Paragraph;
                                if (firstParagraph != null)
                                {
                                    SpecialCharacter noteMark = new SpecialCharacter(document, SpecialCharacterType.NoteMark);
                                    noteMark.CharacterFormat = note.CharacterFormat.Clone();
                                    firstParagraph.Inlines.Insert(0, noteMark);
                                    insertedMark = noteMark;
                                }
                            }
                        }
                        else
                        {
                            markParagraph = note.GetChildElements(true, new ElementType[] { ElementType.Paragraph }).FirstOrDefault() as Paragraph;
                            // For a custom mark, a run is inserted only when the first paragraph's
                            // text does not already start with the mark.
                            if (markParagraph != null && !markParagraph.Content.ToString().StartsWith(note.CustomMark))
                            {
                                Run markRun = new Run(document, note.CustomMark);
                                markRun.CharacterFormat = note.CharacterFormat.Clone();
                                markParagraph.Inlines.Insert(0, markRun);
                                insertedMark = markRun;
                            }
                        }
                        this.Z(note.Blocks, 0, default(Int32?), 0, null, false, false);
                        // The temporary mark is removed right after the body is written, so the
                        // document model has the same inlines as before the call.
                        if(insertedMark != null)
                            insertedMark.ParentCollection.Remove(insertedMark);
                        this.AppendChar('}');
                        // The rest of a longer custom mark follows the note group as plain text.
                        // For example, with mark "ab", "a" is written before the group and "b"
                        // after it.
                        if (!String.IsNullOrEmpty(note.CustomMark) && note.CustomMark.Length > 1)
                        {
                            this.AppendText(note.CustomMark.Substring(1));
                        }
                        this.AppendChar('}');
                    }
                    continue;
            }
        }
    }

    #endregion // InlineCollection

    #region table column widths correcter

    /// <summary>
    /// Sets the preferred width, in points, of each cell that spans one column, taking the width
    /// from the grid column the cell starts in. Cells that span several columns keep the width they
    /// already have.
    /// </summary>
    private void ApplyColumnWidths(Table table, double[] columnWidths)
    {
        foreach(TableRow row in table.Rows)
        {
            // The grid column index restarts at 0 for each row and advances by the span of each
            // cell.
            Int32 columnIndex = 0;
            foreach(TableCell cell in row.Cells)
            {
                if(cell.ColumnSpan == 1)
                {
                    // Cells past the end of columnWidths are left unchanged. For example, with
                    // spans 1, 2, 1 and widths [50, 60, 70, 80], the first cell gets 50, the
                    // middle cell is skipped and the last cell gets 80.
                    if(columnIndex < columnWidths.Length)
                        cell.CellFormat.PreferredWidth = new TableWidth(columnWidths[columnIndex], TableWidthUnit.Point);
                }
                columnIndex += cell.ColumnSpan;
            }
        }
    }

    #endregion // table column widths correcter
}
