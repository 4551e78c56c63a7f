/*
 * Walks a ContentReader one element at a time and turns the run-level and container-level children
 * of a WordprocessingML element into inline objects of the document model. Each element's local
 * name picks a branch. The branch either builds an inline, recurses with a fresh ContentReader
 * into the element's own content, or only updates reader state such as open fields, bookmarks and
 * move ranges. A shared second step then adds the built inline to the current collection. If
 * nothing was built and the element was not deliberately skipped, that step can instead keep a
 * copy as a PreservedInline. Begin/separate/end fields use a local stack, while entry tables,
 * bookmarks, comments and move groups live in instance fields shared across recursive calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Xml.Linq;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Drawing;

internal sealed partial class DocxReader : DocumentLoaderBase
{
    /// <summary>
    /// Reads every element the reader yields and appends the results to inlines, or to a collection
    /// nested inside it while a field is open. The revision argument is passed into nested reads
    /// and attached to each added inline. Insertion, deletion and move wrappers call this method
    /// again with a new Revision for their children. Recursive calls for hyperlinks, simple fields
    /// and wrapper elements share this reader's instance state but each gets its own field stack.
    /// </summary>
    private void ReadInlines(ContentReader reader, InlineCollection inlines, Revision revision)
    {
        // New inlines always go to the top of this stack. A field begin pushes the field's
        // InstructionInlines, a separate marker swaps them for ResultInlines, and an end marker
        // pops. So for begin, "PAGE", separate, "3", end, the text "PAGE" lands in the
        // instructions and "3" in the results, while the Field itself sits in the outer
        // collection.
        Stack<InlineCollection> stackCollection = new Stack<InlineCollection>();
        stackCollection.Push(inlines);
        // Holds a note that may still take a custom mark from the very next element. It is set
        // only on the note-reference path that skips the reset at the end of the loop, so it
        // survives exactly one iteration. A following text or hex-symbol element then writes into
        // its CustomMark instead of producing its own inline.
        Note parent = null;
        // Every branch calls reader.Advance once, either just before a continue or at the end of
        // the loop body. A new continue without that call would read the same element forever.
        while (reader.GetCurrentElement() != null)
        {
            // Re-read on each pass because field markers change the stack top between iterations.
            InlineCollection inlineCollection = stackCollection.Peek();
            XElement xelement = reader.GetCurrentElement();
            // Set when an element was consumed or deliberately dropped without producing an
            // inline, so step 2 does not keep it as preserved content.
            bool flag = false;
            Inline inline = null;
            // Only the local name is compared, so the element's namespace plays no part in
            // choosing the branch.
            string Str = xelement.Name.LocalName;

            //STEP 1: Content
            if (reader.GetCurrentBlock() != null)
            {
                // With a current block, elements are treated as run content. Text elements become
                // Runs, except right after a note reference that asked for a custom mark.
                if (Str == "t")
                {
                    inline = this.ReadTextRun(xelement);
                    // The text goes to the pending note's CustomMark, and flag stops the element
                    // from also being kept as preserved content.
                    if (parent != null)
                    {
                        parent.CustomMark = (inline as Run).Text;
                        inline = null;
                        flag = true;
                    }
                    else
                    {
                        (inline as Run).CharacterFormat = reader.GetCharFormat().Clone();
                    }
                }
                else if (Str == "p" || Str == StringTable.Z(-1806849316))
                {
                    // Both this name and "p" yield a LineBreak SpecialCharacter, carrying its own
                    // Clone() of the reader's current character format like every inline built in
                    // this step.
                    inline = new SpecialCharacter(this.document, SpecialCharacterType.LineBreak);
                    (inline as SpecialCharacter).CharacterFormat = reader.GetCharFormat().Clone();
                }
                else if (Str == StringTable.Z(-1806849205) || Str == StringTable.Z(-1806849380) ||
                         Str == StringTable.Z(-1806849361))
                {
                    // These three names are read through ReadTextRun like "t", but they never feed
                    // a note's CustomMark.
                    inline = this.ReadTextRun(xelement);
                    (inline as Run).CharacterFormat = reader.GetCharFormat().Clone();
                }
                else if (Str == StringTable.Z(-1806849347))
                {
                    // A missing field-char type attribute is read as Begin.
                    switch (ValueConverter.ReadAttribute<FieldCharType?>(xelement, WordNamespaces.gje, StringTable.Z(-1806848549)) ?? FieldCharType.Begin)
                    {
                        case FieldCharType.Begin:
                        {
                            // The field starts as FieldType.Unknown. ApplyFieldInstruction runs
                            // only later, at the separate or end marker, and the FieldType checks
                            // there come after that call.
                            Field field = new Field(this.document, FieldType.Unknown);
                            field.CharacterFormat = reader.GetCharFormat().Clone();
                            field.IsDirty = ValueConverter.ReadAttribute<bool>(xelement, WordNamespaces.gje, StringTable.Z(-1806848567));
                            field.IsLocked = ValueConverter.ReadAttribute<bool>(xelement, WordNamespaces.gje, StringTable.Z(-1806848707));
                            // When the marker has this child element, the child is read by
                            // ReadFormField and the result is handed to field.Z.
                            var xelement2 = XmlHelper.jhz(xelement, XName.Get(StringTable.Z(-1806848721), WordNamespaces.gje.NamespaceName));
                            if (xelement2 != null)
                            {
                                field.Z(this.ReadFormField(field, xelement2));
                            }
                            // Pushed after the field was stored in inline. Step 2 then adds the
                            // Field to the collection that was on top when this iteration began,
                            // and everything up to the separate marker goes into its instructions.
                            stackCollection.Push(field.InstructionInlines);
                            inline = field;
                            break;
                        }
                        case FieldCharType.Separate:
                        {
                            // Acts only when the top collection's Z() is a Field whose own Z() is
                            // true. Otherwise the marker is dropped with flag set and the stack
                            // stays unchanged.
                            InlineCollection inlineCollection2 = stackCollection.Peek();
                            if (inlineCollection2.Z() is Field && (inlineCollection2.Z() as Field).Z())
                            {
                                Field field2 = inlineCollection2.Z() as Field;
                                // The instruction collection is popped, and ApplyFieldInstruction
                                // runs with the instructions collected so far.
                                stackCollection.Pop();
                                //Publish the field.
                                this.ApplyFieldInstruction(field2);
                                // For index, TOC, TOA and bibliography fields, a TableOfEntries
                                // takes the field's place. It gets the field's instruction text,
                                // is added to r.Peek(), and its Entries is pushed on r; the field
                                // is then emptied and removed from its ParentCollection. Nothing
                                // is pushed on stackCollection, so the result content that follows
                                // falls into the collection that held the field.
                                if (field2.FieldType == FieldType.Index || field2.FieldType == FieldType.TOC ||
                                    field2.FieldType == FieldType.TOA ||
                                    field2.FieldType == FieldType.Bibliography)
                                {
                                    var tableOfEntries = new TableOfEntries(this.document, field2.FieldType);

                                    //Add the table of entries to the enclosing collection.
                                    tableOfEntries.InstructionText = field2.GetInstructionText();
                                    this.r.Peek().Add(tableOfEntries);
                                    // The matching r.Pop happens at the end marker, either in the
                                    // field branch or in the else-if branch below it.
                                    this.r.Push(tableOfEntries.Entries);
                                    field2.InstructionInlines.Clear();
                                    field2.ResultInlines.Clear();
                                    field2.ParentCollection.Remove(field2);
                                }
                                else
                                {
                                    // Other fields collect everything up to the end marker in
                                    // ResultInlines.
                                    stackCollection.Push(field2.ResultInlines);
                                }
                            }
                            flag = true;
                            break;
                        }
                        case FieldCharType.End:
                        {
                            // At End, the top collection decides what to do. If its Z() is a Field
                            // whose own Z() is true, the instruction is applied again and the
                            // collection is popped. For the four entry-table field types, an open
                            // TableOfEntries on r is popped as well.
                            InlineCollection inlineCollection3 = stackCollection.Peek();
                            if (inlineCollection3.Z() is Field)
                            {
                                Field field3 = inlineCollection3.Z() as Field;
                                if (field3.Z())
                                {
                                    //Publish the field.
                                    this.ApplyFieldInstruction(field3);
                                    stackCollection.Pop();
                                    if ((field3.FieldType == FieldType.Index || field3.FieldType == FieldType.TOC ||
                                         field3.FieldType == FieldType.TOA ||
                                         field3.FieldType == FieldType.Bibliography) &&
                                        this.r.Peek().Z() is TableOfEntries)
                                    {
                                        this.r.Pop();
                                    }
                                }
                            }
                            else if (this.r.Peek().Z() is TableOfEntries)
                            {
                                this.r.Pop();
                            }
                            // Separate and end markers never produce an inline or a preserved
                            // copy.
                            flag = true;
                            break;
                        }
                    }
                }
                else if (Str == StringTable.Z(-1806854577))
                {
                    // A tab element becomes a Tab SpecialCharacter with the current character
                    // format.
                    inline = new SpecialCharacter(this.document, SpecialCharacterType.Tab);
                    (inline as SpecialCharacter).CharacterFormat = reader.GetCharFormat().Clone();
                }
                //Absolute Position Tab.
                else if (Str == StringTable.Z(-1806849294))
                {
                    // Missing attributes fall back to Left alignment, the Margin anchor and no
                    // leader.
                    AbsolutePositionTabAlignment alignment =
                        ValueConverter.ReadAttribute<AbsolutePositionTabAlignment?>(xelement, WordNamespaces.gje, StringTable.Z(-1806848734)) ??
                        AbsolutePositionTabAlignment.Left;
                    AbsolutePositionTabAnchor relativeTo =
                        ValueConverter.ReadAttribute<AbsolutePositionTabAnchor?>(xelement, WordNamespaces.gje, StringTable.Z(-1806848750)) ??
                        AbsolutePositionTabAnchor.Margin;
                    TabCharacterLeader tabCharacterLeader =
                        ValueConverter.ReadAttribute<TabCharacterLeader?>(xelement, WordNamespaces.gje, StringTable.Z(-1806856277)) ??
                        TabCharacterLeader.None;
                    inline = new AbsolutePositionTabCharacter(this.document, alignment, relativeTo, tabCharacterLeader);
                    (inline as AbsolutePositionTabCharacter).CharacterFormat = reader.GetCharFormat().Clone();
                }
                else if (Str == StringTable.Z(-1806730651))
                {
                    // A missing type attribute means LineBreak.
                    SpecialCharacterType specialCharacterType =
                        ValueConverter.ReadAttribute<SpecialCharacterType?>(xelement, WordNamespaces.gje, StringTable.Z(-1806740098)) ??
                        SpecialCharacterType.LineBreak;
                    inline = new SpecialCharacter(this.document, specialCharacterType);
                    (inline as SpecialCharacter).CharacterFormat = reader.GetCharFormat().Clone();
                }
                else if (Str == StringTable.Z(-1806849284))
                {
                    // Reads a font name and a hexadecimal character code. With the code "0041" the
                    // parse gives 65, and the run holds 'A' with its FontName set to the read
                    // font. An empty or unparsable code leaves inline null and flag false, so the
                    // element is preserved when that option is on.
                    string unicodeBox = ValueConverter.ReadAttribute<string>(xelement, WordNamespaces.gje, StringTable.Z(-1806746079));
                    string text = ValueConverter.ReadAttribute<string>(xelement, WordNamespaces.gje, StringTable.Z(-1806848767));
                    int num;
                    if (!string.IsNullOrEmpty(text) &&
                        int.TryParse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out num))
                    {
                        if (parent != null)
                        {
                            // As with text, a pending note takes the character as its CustomMark,
                            // and no run is made.
                            parent.CustomMark = new string((char)num, 1);
                            inline = null;
                            flag = true;
                        }
                        else
                        {
                            Run run = new Run(this.document, (char)num);
                            run.CharacterFormat = reader.GetCharFormat().Clone();
                            if (!string.IsNullOrEmpty(unicodeBox))
                            {
                                run.CharacterFormat.FontName = unicodeBox;
                            }
                            inline = run;
                        }
                    }
                }
                else if (Str == StringTable.Z(-1806849487))
                {
                    // This element becomes a one-character Run holding '-' with the current
                    // character format.
                    inline = new Run(this.document, '-');
                    (inline as Run).CharacterFormat = reader.GetCharFormat().Clone();
                }
                else if (Str == StringTable.Z(-1806849191))
                {
                    // Only a ShapeBase result gets the character format. Whatever
                    // ReadAnchoredShape returns is still handed to step 2.
                    inline = this.ReadAnchoredShape(xelement);
                    if (inline is ShapeBase)
                    {
                        (inline as ShapeBase).CharacterFormat = reader.GetCharFormat().Clone();
                    }
                }
                else if (Str == StringTable.Z(-1806849305))
                {
                    // Only the first shape EnumerateShapes yields is kept; if it yields none,
                    // inline stays null.
                    inline = this.EnumerateShapes(xelement, null).FirstOrDefault();
                    if (inline is ShapeBase)
                    {
                        (inline as ShapeBase).CharacterFormat = reader.GetCharFormat().Clone();
                    }
                }
                else if (Str == StringTable.Z(-1806731130))
                {
                    // Same handling as the other shape branches, using ParseInlineShape.
                    inline = this.ParseInlineShape(xelement);
                    if (inline is ShapeBase)
                    {
                        (inline as ShapeBase).CharacterFormat = reader.GetCharFormat().Clone();
                    }
                }
                else if (Str == StringTable.Z(-1806849527))
                {
                    // Loads the element as a separate DocumentCore. The inlines of every paragraph
                    // in every section are passed to document.Import, and its results go into the
                    // current collection. Child types are filtered by the element types that the
                    // inlines argument supports.
                    parent = null;
                    DocumentCore tempDocument = this.LoadEmbeddedDocument(xelement);
                    // A chunk that did not load adds nothing.
                    if (tempDocument == null)
                    {
                        reader.Advance();
                        continue;
                    }
                    var elementTypes = inlines.SupportedElementTypes.ToArray();
                    foreach (Section s in tempDocument.Sections)
                    {
                        var blocks = s.Blocks.Z(false, ElementType.Paragraph);
                        foreach (Paragraph p in blocks)
                        {
                            var paragraphInlines = p.GetChildElements(false, elementTypes);
                            foreach (Inline i2 in paragraphInlines)
                            {
                                // Import is called with true, and the value it returns, not i2
                                // itself, is added.
                                var mi = this.document.Import(i2, true);
                                inlineCollection.Add(mi);
                            }
                        }
                    }
                    reader.Advance();
                    continue;
                }
                else if (Str == StringTable.Z(-1806858729))
                {
                    // Content controls are read by ParseInlineContentControl with the revision in
                    // effect.
                    inline = this.ParseInlineContentControl(xelement, revision);
                }
                else if (Str == StringTable.Z(-1806849429))
                {
                    // Looks the id up in footnotes, and a note that already has a Parent is cloned
                    // so each reference owns its note. When the boolean attribute is true, the
                    // note is added at once (if the collection's Z accepts its type). It also
                    // becomes the pending note, and the loop continues so the reset at the end
                    // does not clear it. An unknown or empty id is dropped with flag set.
                    parent = null;
                    string id = ValueConverter.ReadAttribute<string>(xelement, WordNamespaces.gje, StringTable.Z(-1806739637));
                    bool value = ValueConverter.ReadAttribute<bool>(xelement, WordNamespaces.gje, StringTable.Z(-1806848650));
                    Note note;
                    if (!string.IsNullOrEmpty(id) && this.footnotes.TryGetValue(id, out note))
                    {
                        if (note.Parent != null)
                        {
                            //Make unique note for the doc.
                            note = (note.Clone(true) as Note);
                        }
                        note.CharacterFormat = reader.GetCharFormat().Clone();
                        inline = note;
                        if (value)
                        {
                            if (inlineCollection.Z(note.ElementType))
                            {
                                inlineCollection.Add(note);
                                parent = note;
                            }
                            reader.Advance();
                            continue;
                        }
                    }
                    else
                    {
                        flag = true;
                    }
                }
                else if (Str == StringTable.Z(-1806849453))
                {
                    // Same as the footnote branch, with the id looked up in endnotes.
                    parent = null;
                    string id = ValueConverter.ReadAttribute<string>(xelement, WordNamespaces.gje, StringTable.Z(-1806739637));
                    bool value = ValueConverter.ReadAttribute<bool>(xelement, WordNamespaces.gje, StringTable.Z(-1806848650));
                    Note note;
                    if (!string.IsNullOrEmpty(id) && this.endnotes.TryGetValue(id, out note))
                    {
                        if (note.Parent != null)
                        {
                            //Make unique note for the doc.
                            note = (note.Clone(true) as Note);
                        }
                        note.CharacterFormat = reader.GetCharFormat().Clone();
                        inline = note;
                        if (value)
                        {
                            if (inlineCollection.Z(note.ElementType))
                            {
                                inlineCollection.Add(note);
                                parent = note;
                            }
                            reader.Advance();
                            continue;
                        }
                    }
                    else
                    {
                        flag = true;
                    }
                }
                else if (Str == StringTable.Z(-1806849342) || Str == StringTable.Z(-1806848603))
                {
                    // Both names become a NoteMark SpecialCharacter.
                    inline = new SpecialCharacter(this.document, SpecialCharacterType.NoteMark);
                    (inline as SpecialCharacter).CharacterFormat = reader.GetCharFormat().Clone();
                }
                //Note Separator
                else if (Str == StringTable.Z(-1806849396))
                {
                    // This name becomes a NoteSeparator SpecialCharacter with the current
                    // character format.
                    inline = new SpecialCharacter(this.document, SpecialCharacterType.NoteSeparator);
                    (inline as SpecialCharacter).CharacterFormat = reader.GetCharFormat().Clone();
                }
                //Note Continuation Separator.
                else if (Str == StringTable.Z(-1806848621))
                {
                    // This name becomes a NoteContinuationSeparator SpecialCharacter with the
                    // current character format.
                    inline = new SpecialCharacter(this.document, SpecialCharacterType.NoteContinuationSeparator);
                    (inline as SpecialCharacter).CharacterFormat = reader.GetCharFormat().Clone();
                }
                else if (Str == StringTable.Z(-1806849507) || Str == StringTable.Z(-1806849414) ||
                         Str == StringTable.Z(-1806848580) || Str == StringTable.Z(-1806848521))
                {
                    // These names are consumed silently; flag keeps them from being preserved.
                    flag = true;
                }
            }
            else
            {
                // Without a current block, the element is a container child. The branches below
                // read shapes, bookmarks, comments, simple fields, hyperlinks, revision wrappers,
                // paragraphs and tables.
                if (Str == StringTable.Z(-1806849191))
                {
                    inline = this.ReadAnchoredShape(xelement);
                    if (inline is ShapeBase)
                    {
                        (inline as ShapeBase).CharacterFormat = reader.GetCharFormat().Clone();
                    }
                }
                else if (Str == StringTable.Z(-1806848674))
                {
                    // A start is taken only with a non-empty id and name and when no bookmark of
                    // that name exists yet. A duplicate name is dropped with flag set, and no
                    // bookmarkMap entry is made for its id.
                    string id = ValueConverter.ReadAttribute<string>(xelement, WordNamespaces.gje, StringTable.Z(-1806739637));
                    string name = ValueConverter.ReadAttribute<string>(xelement, WordNamespaces.gje, StringTable.Z(-1806740058));
                    if (!string.IsNullOrEmpty(id) && !string.IsNullOrEmpty(name) && this.document.Bookmarks[name] == null)
                    {
                        // Before the new bookmark starts, the one named in currentListId is closed
                        // with a BookmarkEnd if it has a Start, has no End, and the collection
                        // accepts BookmarkEnd. For start "A" then start "B" with no end in
                        // between, a BookmarkEnd for "A" is added just before BookmarkStart "B",
                        // which step 2 adds afterwards.
                        if (!string.IsNullOrEmpty(this.currentListId))
                        {
                            Bookmark previousBookmark = this.document.Bookmarks[this.currentListId];
                            if (previousBookmark != null && previousBookmark.Start != null && previousBookmark.End == null &&
                                inlineCollection.Z(ElementType.BookmarkEnd))
                            {
                                inlineCollection.Add(new BookmarkEnd(this.document, this.currentListId));
                            }
                        }
                        inline = new BookmarkStart(this.document, name);
                        // The end marker carries only the id, so bookmarkMap maps it back to the
                        // name. currentListId keeps the last started name.
                        this.bookmarkMap[id] = name;
                        this.currentListId = name;
                    }
                    else
                    {
                        flag = true;
                    }
                }
                else if (Str == StringTable.Z(-1806848694))
                {
                    string id = ValueConverter.ReadAttribute<string>(xelement, WordNamespaces.gje, StringTable.Z(-1806739637));
                    // An end needs an id mapped by an earlier start and a bookmark of that name
                    // with no End yet; any other end is dropped.
                    if (!string.IsNullOrEmpty(id) && this.bookmarkMap.ContainsKey(id))
                    {
                        Bookmark bookmark = this.document.Bookmarks[this.bookmarkMap[id]];
                        if (bookmark != null && bookmark.End == null)
                        {
                            inline = new BookmarkEnd(this.document, bookmark.Name);
                        }
                        else
                        {
                            flag = true;
                        }
                    }
                    else
                    {
                        flag = true;
                    }
                }
                else if (Str == StringTable.Z(-1806848840))
                {
                    string id2 = ValueConverter.ReadAttribute<string>(xelement, WordNamespaces.gje, StringTable.Z(-1806739637));
                    Comment comment;
                    // A null id is looked up as an empty string. A start is made only for a known
                    // comment with neither Start nor End, so a repeated start is dropped.
                    if (this.comments.TryGetValue(id2 ?? string.Empty, out comment) && comment.Start == null &&
                        comment.End == null)
                    {
                        inline = new CommentStart(this.document, comment);
                    }
                    else
                    {
                        flag = true;
                    }
                }
                else if (Str == StringTable.Z(-1806848864))
                {
                    string id3 = ValueConverter.ReadAttribute<string>(xelement, WordNamespaces.gje, StringTable.Z(-1806739637));
                    Comment comment2;
                    // An end only needs the comment to exist and have no End yet.
                    if (this.comments.TryGetValue(id3 ?? string.Empty, out comment2) && comment2.End == null)
                    {
                        inline = new CommentEnd(this.document, comment2);
                    }
                    else
                    {
                        flag = true;
                    }
                }
                else if (Str == StringTable.Z(-1806848886))
                {
                    // The instruction attribute becomes a single Run, trimmed of spaces, in
                    // InstructionInlines. ApplyFieldInstruction runs before the children are read
                    // into ResultInlines by a nested ReadInlines with the same revision. An empty
                    // instruction drops the element.
                    string instruction = ValueConverter.ReadAttribute<string>(xelement, WordNamespaces.gje, StringTable.Z(-1806848921));
                    if (!string.IsNullOrEmpty(instruction))
                    {
                        Field field5 = new Field(this.document, FieldType.Unknown);
                        field5.Z(false);
                        field5.IsDirty = ValueConverter.ReadAttribute<bool>(xelement, WordNamespaces.gje, StringTable.Z(-1806848567));
                        field5.IsLocked = ValueConverter.ReadAttribute<bool>(xelement, WordNamespaces.gje, StringTable.Z(-1806848707));
                        field5.InstructionInlines.Add(
                            new Run(this.document, instruction.Trim(' ')));
                        //Publish the field.
                        this.ApplyFieldInstruction(field5);
                        ContentReader m = new ContentReader(this, xelement);
                        this.ReadInlines(m, field5.ResultInlines, revision);

                        inline = field5;
                    }
                    else
                    {
                        flag = true;
                    }
                }
                else if (Str == StringTable.Z(-1806857398))
                {
                    // ScreenTip and TargetFrame are copied straight from attributes.
                    Hyperlink hyperlink = new Hyperlink(this.document, string.Empty)
                    {
                        ScreenTip = ValueConverter.ReadAttribute<string>(xelement, WordNamespaces.gje, StringTable.Z(-1806848933)),
                        TargetFrame = ValueConverter.ReadAttribute<string>(xelement, WordNamespaces.gje,
                            StringTable.Z(-1806848947))
                    };

                    // The relationship id is read in the gjg namespace, unlike the other
                    // attributes here. When documentPart has that relationship, the address is the
                    // target URI's OriginalString unless that string is blank.
                    string id4 = ValueConverter.ReadAttribute<string>(xelement, WordNamespaces.gjg, StringTable.Z(-1806739637));
                    if (!string.IsNullOrEmpty(id4) &&
                        this.documentPart.RelationshipExists(id4))
                    {
                        PackageRelationship relationship =
                            this.documentPart.GetRelationship(id4);
                        if (!string.IsNullOrWhiteSpace(relationship.TargetUri.OriginalString))
                        {
                            hyperlink.Address = relationship.TargetUri.OriginalString;
                        }

                        // Only ids of relationships that exist are recorded, and only when
                        // unsupported features are kept.
                        if (this.loadOptions.PreserveUnsupportedFeatures)
                        {
                            //Save self id to rewrite.
                            this.preservedRelationshipIds.Add(id4);
                        }

                        //Assume that link is not a bookmark.
                        hyperlink.IsBookmarkLink = false;
                    }
                    else
                    {
                        // Without a usable relationship id, the address comes from this attribute
                        // instead.
                        string text2 = ValueConverter.ReadAttribute<string>(xelement, WordNamespaces.gje, StringTable.Z(-1806845250));
                        if (!string.IsNullOrWhiteSpace(text2))
                        {
                            hyperlink.Address = text2;
                        }

                        //Assume that address attribute contains a target to a bookmark.
                        hyperlink.IsBookmarkLink = true;
                    }

                    // The child elements become the hyperlink's DisplayInlines through a nested
                    // read with its own ContentReader.
                    ContentReader m2 = new ContentReader(this, xelement);
                    this.ReadInlines(m2, hyperlink.DisplayInlines, revision);
                    inline = hyperlink;
                }
                else if (Str == StringTable.Z(-1806848774))
                {
                    // The element's children are read straight into the current collection, so the
                    // wrapper itself leaves no inline.
                    parent = null;
                    ContentReader mStr2 = new ContentReader(this, xelement);
                    this.ReadInlines(mStr2, inlineCollection, revision);
                    reader.Advance();
                    continue;
                }
                else if (Str == StringTable.Z(-1806858729))
                {
                    inline = this.ParseInlineContentControl(xelement, revision);
                }
                else if (Str == StringTable.Z(-1806731028))
                {
                    // Children go into the current collection under a new Revision built from
                    // RevisionType.Insertion, the date attribute and the author (empty when
                    // absent). A RevisionGroup is made from that author and type. The outer
                    // revision argument is not used for them. If the date does not parse, TryParse
                    // leaves timestamp as DateTime.MinValue.
                    parent = null;
                    ContentReader mStr3 = new ContentReader(this, xelement);
                    DateTime timestamp;
                    DateTime.TryParse(ValueConverter.ReadAttribute<string>(xelement, WordNamespaces.gje, StringTable.Z(-1806698276)),
                        CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal,
                        out timestamp);
                    Revision revision2 = new Revision();
                    revision2.Z(RevisionType.Insertion);
                    revision2.Z(timestamp);
                    revision2.Z(ValueConverter.ReadAttribute<string>(xelement, WordNamespaces.gje, StringTable.Z(-1806697748)) ?? string.Empty);
                    RevisionGroup insertionGroup = new RevisionGroup();
                    insertionGroup.Z(revision2.Author);
                    insertionGroup.Z(revision2.RevisionType);
                    revision2.Z(insertionGroup);
                    this.ReadInlines(mStr3, inlineCollection, revision2);
                    reader.Advance();
                    continue;
                }
                else if (Str == StringTable.Z(-1806731038))
                {
                    // Same as the insertion wrapper, with RevisionType.Deletion.
                    parent = null;
                    ContentReader mStr4 = new ContentReader(this, xelement);
                    DateTime timestamp2;
                    DateTime.TryParse(ValueConverter.ReadAttribute<string>(xelement, WordNamespaces.gje, StringTable.Z(-1806698276)),
                        CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal,
                        out timestamp2);
                    Revision revision3 = new Revision();
                    revision3.Z(RevisionType.Deletion);
                    revision3.Z(timestamp2);
                    revision3.Z(ValueConverter.ReadAttribute<string>(xelement, WordNamespaces.gje, StringTable.Z(-1806697748)) ?? string.Empty);
                    RevisionGroup deletionGroup = new RevisionGroup();
                    deletionGroup.Z(revision3.Author);
                    deletionGroup.Z(revision3.RevisionType);
                    revision3.Z(deletionGroup);
                    this.ReadInlines(mStr4, inlineCollection, revision3);
                    reader.Advance();
                    continue;
                }
                else if (Str == StringTable.Z(-1806848799))
                {
                    // Move ranges may not nest: a start while activeRevisionGroup is set throws
                    // IOException. The id is kept in activeRevisionId for the end marker. The name
                    // attribute pairs this range with its move-to partner through revisionGroups.
                    if (this.activeRevisionGroup != null)
                    {
                        throw new IOException();
                    }

                    this.activeRevisionId = ValueConverter.ReadAttribute<int>(xelement, WordNamespaces.gje, StringTable.Z(-1806739637));
                    RevisionGroup movedFromGroup = new RevisionGroup();
                    movedFromGroup.Z(RevisionType.MovedFrom);
                    movedFromGroup.Z(ValueConverter.ReadAttribute<string>(xelement, WordNamespaces.gje, StringTable.Z(-1806697748)) ?? string.Empty);
                    this.activeRevisionGroup = movedFromGroup;
                    string matchedID = ValueConverter.ReadAttribute<string>(xelement, WordNamespaces.gje, StringTable.Z(-1806740058));
                    RevisionGroup revisionGroup;
                    // If the partner range was seen first, it must be of the other type, and each
                    // group's U is set to the other. Otherwise this group waits in revisionGroups
                    // under the name. For move-from "m1" followed later by move-to "m1", the
                    // move-to start finds this group and links to it.
                    if (this.revisionGroups.TryGetValue(matchedID, out revisionGroup))
                    {
                        if (revisionGroup.RevisionType == RevisionType.MovedFrom)
                        {
                            throw new IOException();
                        }

                        revisionGroup.U = this.activeRevisionGroup;
                        this.activeRevisionGroup.U = revisionGroup;
                    }
                    else
                    {
                        this.revisionGroups[matchedID] = this.activeRevisionGroup;
                    }

                    reader.Advance();
                    continue;
                }
                else if (Str == StringTable.Z(-1806848824))
                {
                    // The end must match the open range by id and type. For a start with id 3, an
                    // end with id 4 or a move-to end throws IOException. On success both values
                    // are reset, with -1 as the id when no range is open.
                    if (this.activeRevisionGroup == null ||
                        ValueConverter.ReadAttribute<int>(xelement, WordNamespaces.gje, StringTable.Z(-1806739637)) != this.activeRevisionId ||
                        this.activeRevisionGroup.RevisionType != RevisionType.MovedFrom)
                    {
                        throw new IOException();
                    }

                    this.activeRevisionGroup = null;
                    this.activeRevisionId = -1;
                    reader.Advance();
                    continue;
                }
                else if (Str == StringTable.Z(-1806848975))
                {
                    // Mirrors the move-from start. A group already stored under the same name must
                    // not itself be MovedTo.
                    if (this.activeRevisionGroup != null)
                    {
                        throw new IOException();
                    }

                    this.activeRevisionId = ValueConverter.ReadAttribute<int>(xelement, WordNamespaces.gje, StringTable.Z(-1806739637));
                    RevisionGroup movedToGroup = new RevisionGroup();
                    movedToGroup.Z(RevisionType.MovedTo);
                    movedToGroup.Z(ValueConverter.ReadAttribute<string>(xelement, WordNamespaces.gje, StringTable.Z(-1806697748)) ?? string.Empty);
                    this.activeRevisionGroup = movedToGroup;
                    string matchedID2 = ValueConverter.ReadAttribute<string>(xelement, WordNamespaces.gje, StringTable.Z(-1806740058));
                    RevisionGroup revisionGroup2;
                    if (this.revisionGroups.TryGetValue(matchedID2, out revisionGroup2))
                    {
                        if (revisionGroup2.RevisionType == RevisionType.MovedTo)
                        {
                            throw new IOException();
                        }

                        revisionGroup2.U = this.activeRevisionGroup;
                        this.activeRevisionGroup.U = revisionGroup2;
                    }
                    else
                    {
                        this.revisionGroups[matchedID2] = this.activeRevisionGroup;
                    }

                    reader.Advance();
                    continue;
                }
                else if (Str == StringTable.Z(-1806848998))
                {
                    // Mirrors the move-from end, requiring the open range to be MovedTo.
                    if (this.activeRevisionGroup == null ||
                        ValueConverter.ReadAttribute<int>(xelement, WordNamespaces.gje, StringTable.Z(-1806739637)) != this.activeRevisionId ||
                        this.activeRevisionGroup.RevisionType != RevisionType.MovedTo)
                    {
                        throw new IOException();
                    }

                    this.activeRevisionGroup = null;
                    this.activeRevisionId = -1;
                    reader.Advance();
                    continue;
                }
                else if (Str == StringTable.Z(-1806847408))
                {
                    // Content of this wrapper is accepted only inside an open move-from range,
                    // otherwise IOException. Its Revision takes the active group itself rather
                    // than a new one, so all content in the range shares the group linked to its
                    // partner.
                    if (this.activeRevisionGroup == null || this.activeRevisionGroup.RevisionType != RevisionType.MovedFrom)
                    {
                        throw new IOException();
                    }

                    parent = null;
                    ContentReader mStr5 = new ContentReader(this, xelement);
                    DateTime timestamp3;
                    DateTime.TryParse(ValueConverter.ReadAttribute<string>(xelement, WordNamespaces.gje, StringTable.Z(-1806698276)),
                        CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal,
                        out timestamp3);
                    Revision revision4 = new Revision();
                    revision4.Z(RevisionType.MovedFrom);
                    revision4.Z(timestamp3);
                    revision4.Z(ValueConverter.ReadAttribute<string>(xelement, WordNamespaces.gje, StringTable.Z(-1806697748)) ?? string.Empty);
                    revision4.Z(this.activeRevisionGroup);
                    this.ReadInlines(mStr5, inlineCollection, revision4);
                    reader.Advance();
                    continue;
                }
                else if (Str == StringTable.Z(-1806856157))
                {
                    // Same as the moved-from wrapper, requiring an open move-to range.
                    if (this.activeRevisionGroup == null || this.activeRevisionGroup.RevisionType != RevisionType.MovedTo)
                    {
                        throw new IOException();
                    }

                    parent = null;
                    ContentReader mStr6 = new ContentReader(this, xelement);
                    DateTime timestamp4;
                    DateTime.TryParse(ValueConverter.ReadAttribute<string>(xelement, WordNamespaces.gje, StringTable.Z(-1806698276)),
                        CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal,
                        out timestamp4);
                    Revision revision5 = new Revision();
                    revision5.Z(RevisionType.MovedTo);
                    revision5.Z(timestamp4);
                    revision5.Z(ValueConverter.ReadAttribute<string>(xelement, WordNamespaces.gje, StringTable.Z(-1806697748)) ?? string.Empty);
                    revision5.Z(this.activeRevisionGroup);
                    this.ReadInlines(mStr6, inlineCollection, revision5);
                    reader.Advance();
                    continue;
                }
                else if (Str == StringTable.Z(-1806731161))
                {
                    // ReadParagraph reads the element with the reader's style state; this method
                    // adds nothing to its inline collection for it.
                    parent = null;
                    this.ReadParagraph(xelement, reader.GetStyleState());
                    reader.Advance();
                    continue;
                }
                else if (Str == StringTable.Z(-1806848789))
                {
                    // A table is read only when r.Peek().Z(ElementType.Table) is true. Otherwise
                    // inline stays null and flag false, so step 2 keeps the table as preserved
                    // content when that option is on.
                    if (this.r.Peek().Z(ElementType.Table))
                    {
                        this.ReadTable(xelement);
                        reader.Advance();
                        continue;
                    }
                }
                else if (Str == StringTable.Z(-1806849507) || Str == StringTable.Z(-1806849414) ||
                         Str == StringTable.Z(-1806848580) || Str == StringTable.Z(-1806849019) ||
                         Str == StringTable.Z(-1806848521) || Str == StringTable.Z(-1806848904))
                {
                    // These names are consumed silently at container level.
                    flag = true;
                }
            }
            //END STEP 1: Content

            //STEP 2: Handle the loaded inline
            if (inline != null)
            {
                // A built inline is added only if the collection's Z accepts its ElementType. A
                // rejected inline is dropped and, because of the else, is not preserved either.
                // revision?.Z() passes null when there is no revision.
                if (inlineCollection.Z(inline.ElementType))
                {
                    //Set loaded revision.
                    inline.Z(revision?.Z());
                    inlineCollection.Add(inline);
                }
            }
            else if (!flag && this.loadOptions.PreserveUnsupportedFeatures)
            {
                // Inside a block, the element is wrapped together with a copy of the block's child
                // found through XmlHelper.jhz.
                if (reader.GetCurrentBlock() != null)
                {
                    //Wrap the element together with the original properties of its block.
                    XElement pPrEl = WordNamespaces.Z(StringTable.Z(-1806869933));
                    XElement pPrOriginalEl = XmlHelper.jhz(reader.GetCurrentBlock(), XName.Get(StringTable.Z(-1806858719), WordNamespaces.gje.NamespaceName));
                    if (pPrOriginalEl != null)
                    {
                        pPrEl.Add(new XElement(pPrOriginalEl));
                    }
                    // The XElement copy constructor makes deep copies, so ApplyStyleNames works on
                    // the copies and the source tree stays unchanged.
                    pPrEl.Add(new XElement(xelement));
                    this.ApplyStyleNames(pPrEl);
                    RelationshipXmlContent nk = new RelationshipXmlContent(this.documentPart, pPrEl);
                    PreservedInline preservedInline = new PreservedInline(this.document, nk);
                    preservedInline.Z(revision?.Z());
                    inlineCollection.Add(preservedInline);
                }
                else
                {
                    // Outside a block, only a copy of the element itself is wrapped.
                    XElement xelement2 = new XElement(xelement);
                    this.ApplyStyleNames(xelement2);
                    RelationshipXmlContent nk2 = new RelationshipXmlContent(this.documentPart, xelement2);
                    PreservedInline preservedInline2 = new PreservedInline(this.document, nk2);
                    preservedInline2.Z(revision?.Z());
                    inlineCollection.Add(preservedInline2);
                }

                // Set once any element has been kept as a PreservedInline.
                this.isInitialized = true;
            }
            // Clears the pending note on every path that reaches the end of the loop; only the
            // note-reference branches skip this through continue.
            parent = null;
            //END STEP 2: Handle the loaded inline

            reader.Advance();
        }
        // Fields whose end marker never came are still on the stack here. The Field objects
        // themselves were already added to their collections when their begin markers were read.
        stackCollection.Clear();
    }
}
