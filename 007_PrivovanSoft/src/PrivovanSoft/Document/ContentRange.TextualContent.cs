/*
 * Flattens a content range into a lazy sequence of two-item arrays, each holding a text fragment
 * and the position it came from. Partial runs at either end are cut by offset, special characters
 * become line feeds, tabs or note reference text, and paragraph marks are emitted when the walk
 * climbs out of a paragraph's inlines. Shapes met along the way are queued and their text is
 * emitted after the paragraph that holds them. Notes and section headers and footers are collected
 * during the walk and emitted only after the main text, each through a recursive call with the
 * same flags.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace PrivovanSoft.Document
{
    internal sealed partial class ContentRange
    {
        /// <summary>
        /// Returns nothing when either end element is missing. Each yielded array is { string text,
        /// position }, and consumers must read index 0 as the text.
        /// </summary>
        internal IEnumerable<object[]> GetTextualContent(string paragraphMark, bool ignoreHeadersFooters, bool ignoreDrawings, bool ignoreNotes, bool ignoreSpecialCharacters)
        {
            Element first = GetFirstElement();
            Element last = GetLastElement();

            if (first == null || last == null)
            {
                yield break;
            }

            // ExactRange walks from first to last. lvl keeps the value returned by its last Next
            // or NextOver call, and the loop reads a negative value as the number of levels
            // climbed.
            ContentRangeIterator ExactRange = new ContentRangeIterator(first, last, false);
            List<HeaderFooterCollection> hfc = new List<HeaderFooterCollection>();
            List<Note> notes = new List<Note>();
            List<Drawing.Shape> Drawings = new List<Drawing.Shape>();

            int lvl = 0;
            Element element = null;

#pragma warning disable SA1011 // Closing square brackets should be spaced correctly
            // A start inside the first run means only part of its text belongs to the range. For
            // example, with text "abcdefg", Start.Offset 2 and End.Offset 5 in that same run, the
            // slice is "cde". With the end elsewhere, the slice is "cdefg".
            if (Start.Type == ContentPositionType.Inside)
            {
                Run firstRun = (Run)first;

                if (first == last && End.Type == ContentPositionType.Inside)
                {
                    yield return new object[] { firstRun.Text[Start.Offset..End.Offset], Start };
                }
                else
                {
                    yield return new object[] { firstRun.Text[Start.Offset..], Start };
                }

                // The first run has already been emitted here, so the iterator is advanced past it
                // before the loop. This keeps its full text from being emitted a second time.
                element = first;
                lvl = ExactRange.Next();
            }

            while (true)
            {
                // A paragraph mark is emitted only when the walk climbs out of an inline. The loop
                // climbs Parent once per negative level until it reaches a Paragraph or runs out
                // of levels or parents.
                if (lvl < 0 && element is Inline)
                {
                    for (; lvl < 0 && element != null && element is not Paragraph; lvl++)
                    {
                        element = element.Parent;
                    }

                    if (element is Paragraph markParagraph)
                    {
                        yield return new object[] { paragraphMark, markParagraph.Inlines.Content.End };

                        // Shapes queued inside this paragraph are emitted right after its mark and
                        // then cleared, so each shape's text is emitted only once.
                        if (!ignoreDrawings)
                        {
                            foreach (var drawing in Drawings)
                            {
                                foreach (var tf in drawing.Text.Blocks)
                                {
                                    foreach (var text in tf.Content.GetTextualContent(paragraphMark, ignoreHeadersFooters, ignoreDrawings, ignoreNotes, ignoreSpecialCharacters))
                                    {
                                        yield return text;
                                    }
                                }
                            }

                            Drawings.Clear();
                        }
                    }
                }

                element = ExactRange.Current;

                if (element == null)
                {
                    break;
                }

                // When the range ends inside the last run, only its leading End.Offset characters
                // are taken. For example, "hello" with End.Offset 3 gives "hel". NextOver then
                // moves on without entering the run.
                if (element == last && End.Type == ContentPositionType.Inside)
                {
                    yield return new object[] { ((Run)last).Text[0..End.Offset], last.Content.Start };
                    lvl = ExactRange.NextOver();
                    continue;
                }

                // With ignoreSpecialCharacters, the reference becomes an empty string but its
                // position is still emitted. NextOver skips the note's body, which is emitted only
                // at the end.
                if (element is Note note)
                {
                    yield return new object[] { ignoreSpecialCharacters ? string.Empty : note.ReferenceInlines.Content.ToString(), element.Content.Start };
                    notes.Add(note);
                    lvl = ExactRange.NextOver();
                    continue;
                }

                // Shape contents are skipped here and queued. They are emitted after the enclosing
                // paragraph's mark, or at the end of the method.
                if (element is Drawing.Shape dr)
                {
                    Drawings.Add(dr);
                    lvl = ExactRange.NextOver();
                    continue;
                }

                if (element is Run)
                {
                    yield return new object[] { ((Run)element).Text, element.Content.Start };
                }
                else if (element is SpecialCharacter specialChar)
                {
                    switch (specialChar.CharacterType)
                    {
                        case SpecialCharacterType.LineBreak:
                        case SpecialCharacterType.PageBreak:
                        case SpecialCharacterType.ColumnBreak:
                            yield return new object[] { ControlChar.LineFeedStr, element.Content.Start };
                            break;

                        case SpecialCharacterType.Tab:
                        case SpecialCharacterType.AbsoluteTab:
                            yield return new object[] { ControlChar.TabulationStr, element.Content.Start };
                            break;

                        // The reference text comes from the nearest Note ancestor. When there is
                        // none, nothing is emitted for this mark.
                        case SpecialCharacterType.NoteMark:
                            if (element.Ancestors(false).FirstOrDefault(a => a is Note) is Note mark)
                            {
                                yield return new object[] { ignoreSpecialCharacters ? string.Empty : mark.ReferenceInlines.Content.ToString(), element.Content.Start };
                            }
                            break;
                    }
                }
                else if (element is Paragraph para)
                {
                    // An empty paragraph has no inline to climb out of, so the climb at the top of
                    // the loop would never emit its mark. The mark is emitted here instead.
                    if (para.Inlines.Count == 0)
                    {
                        yield return new object[] { paragraphMark, para.Inlines.Content.End };
                    }
                }
                else if (element is Section sec)
                {
                    hfc.Add(sec.HeadersFooters);
                }

                lvl = ExactRange.Next();
            }
#pragma warning restore SA1011 // Closing square brackets should be spaced correctly

            // Shapes still queued when the walk ends, for example ones that came after the last
            // paragraph mark, are emitted here.
            if (!ignoreDrawings)
            {
                foreach (var drawing in Drawings)
                {
                    foreach (var tf in drawing.Text.Blocks)
                    {
                        foreach (var text in tf.Content.GetTextualContent(paragraphMark, ignoreHeadersFooters, ignoreDrawings, ignoreNotes, ignoreSpecialCharacters))
                        {
                            yield return text;
                        }
                    }
                }

                Drawings.Clear();
            }

            if (!ignoreNotes)
            {
                foreach (var note in notes)
                {
                    foreach (var block in note.Blocks)
                    {
                        foreach (var text in block.Content.GetTextualContent(paragraphMark, ignoreHeadersFooters, ignoreDrawings, ignoreNotes, ignoreSpecialCharacters))
                        {
                            yield return text;
                        }
                    }
                }

                notes.Clear();
            }

            // Headers and footers are emitted once for each section met in the range, in walk
            // order.
            if (!ignoreHeadersFooters)
            {
                foreach (var coll in hfc)
                {
                    foreach (var hf in coll)
                    {
                        foreach (var block in hf.Blocks)
                        {
                            foreach (var text in block.Content.GetTextualContent(paragraphMark, ignoreHeadersFooters, ignoreDrawings, ignoreNotes, ignoreSpecialCharacters))
                            {
                                yield return text;
                            }
                        }
                    }
                }

                hfc.Clear();
            }
        }
    }
}
