/*
 * Flattens inline content into a plain sequence of cloned inlines. Fields and hyperlinks are
 * replaced, recursively, by their result or display inlines. Runs, bookmark markers and pictures
 * are cloned, and any other element type is dropped. Each produced inline gets the source's
 * character formatting with several emphasis-related properties cleared. Results are produced
 * lazily as the caller enumerates.
 */
using System.Collections.Generic;

namespace PrivovanSoft.Document
{
    public sealed class TableOfEntries : Block, IContentElement
    {
        private IEnumerable<Inline> FlattenInlines(IEnumerable<Inline> inlines, bool preserveTabs)
        {
            foreach (Inline inline in inlines)
            {
                Inline result;
                switch (inline.ElementType)
                {
                    case ElementType.Field:
                        // Containers add no inline of their own and skip the formatting step
                        // below, so nested items keep their own formatting rather than taking the
                        // field's or the hyperlink's.
                        foreach (Inline nested in FlattenInlines(((Field)inline).ResultInlines, preserveTabs))
                        {
                            yield return nested;
                        }
                        continue;
                    case ElementType.Hyperlink:
                        foreach (Inline nested in FlattenInlines(((Hyperlink)inline).DisplayInlines, preserveTabs))
                        {
                            yield return nested;
                        }
                        continue;
                    // Tab characters are cloned only when preserveTabs is true. Every other
                    // special character becomes a single space run.
                    case ElementType.SpecialCharacter:
                        if (preserveTabs && ((SpecialCharacter)inline).CharacterType == SpecialCharacterType.Tab)
                        {
                            result = inline.Clone(true);
                        }
                        else
                        {
                            result = new Run(Document, ' ');
                        }
                        break;
                    case ElementType.Run:
                    case ElementType.BookmarkStart:
                    case ElementType.BookmarkEnd:
                    case ElementType.Picture:
                        result = inline.Clone(true);
                        break;
                    default:
                        continue;
                }

                // When the source has character formatting, the target's formatting is cleared and
                // replaced by a copy of the source style with kerning, italic, underline,
                // underline color, back color and highlight removed. Without source formatting,
                // the clone or the new space run keeps what it already had.
                CharacterFormat characterFormat = inline.el4b3vfhd59s2v9f4cpdcb4tdd9h4em5FgZ();
                if (characterFormat != null)
                {
                    CharacterFormat targetFormat = result.el4b3vfhd59s2v9f4cpdcb4tdd9h4em5FgZ();
                    targetFormat.ClearFormatting();
                    TextStyle style = characterFormat.Z().Clone();
                    style.Kerning = null;
                    style.Italic = null;
                    style.UnderlineColor = null;
                    style.Underline = null;
                    style.BackColor = null;
                    style.HighlightColor = null;
                    targetFormat.Z(style);
                }
                yield return result;
            }
        }
    }
}
