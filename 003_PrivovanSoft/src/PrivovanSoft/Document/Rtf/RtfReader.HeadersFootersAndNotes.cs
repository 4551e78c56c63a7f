/*
 * Turns RTF header, footer, note and separator groups into document objects. Each collector
 * derives from BlockCollector, which gathers the group's blocks; when the group is released,
 * AfterRelease takes them through GetBlocks and files them either into the current GroupState's
 * HeadersFooters collection or into the document Settings. The header and footer collectors first
 * remove any entry of the same HeaderFooterType, so a later group replaces an earlier one rather
 * than adding a second. The note collector keeps its blocks and returns them through GetNote,
 * together with a note type chosen by keyword and the character format read at release.
 */
using System;
using System.Collections.Generic;

namespace PrivovanSoft.Document.Rtf
{
    internal partial class RtfReader : IDocumentReader
    {
        #region Nested classes

        /// <summary>
        /// EOS is the first member and so has the value 0, which a Token variable holds when it is
        /// never assigned.
        /// </summary>
        private enum Token
        {
            EOS,
            Keyword,
            GroupBegin,
            GroupEnd,
            Star,
            Char
        }

        private partial class dest_headerr : BlockCollector
        {
            #region Constructors

            /// <summary>
            /// Only hands the reader to the BlockCollector base, where the other collectors reach
            /// it as Reader.
            /// </summary>
            public dest_headerr(RtfReader reader)
                : base(reader)
            {
            }

            #endregion
        }

        private class dest_headerf : BlockCollector
        {
            #region Ovverriden

            /// <summary>
            /// Replaces the HeaderFirst entry of the current group state. A null lookup is taken as
            /// no existing entry; otherwise the old entry is removed before the new one is added,
            /// so repeated groups leave one HeaderFirst entry instead of piling them up.
            /// </summary>
            public override void AfterRelease()
            {
                GroupState gs = Reader.GS;
                HeaderFooter hf = gs.HeadersFooters[HeaderFooterType.HeaderFirst];
                if (hf != null)
                {
                    gs.HeadersFooters.Remove(hf);
                }

                // The new entry is bound to the reader's document and receives the blocks in the
                // order GetBlocks yields them.
                hf = new HeaderFooter(Reader._document, HeaderFooterType.HeaderFirst);
                gs.HeadersFooters.Add(hf);
                foreach (Block b in GetBlocks())
                {
                    hf.Blocks.Add(b);
                }
            }

            #endregion

            #region Constructors

            public dest_headerf(RtfReader reader)
                : base(reader)
            {
            }

            #endregion
        }

        private class dest_footer : BlockCollector
        {
            #region Ovverriden

            /// <summary>
            /// Clears both FooterDefault and FooterEven but recreates only FooterDefault, so this
            /// group also drops an even-page footer set earlier. Example: a dest_footerl group that
            /// created FooterEven, followed by this group, leaves a single FooterDefault entry
            /// holding this group's blocks.
            /// </summary>
            public override void AfterRelease()
            {
                GroupState gs = Reader.GS;

                HeaderFooter hf = gs.HeadersFooters[HeaderFooterType.FooterDefault];
                if (hf != null)
                {
                    gs.HeadersFooters.Remove(hf);
                }

                hf = gs.HeadersFooters[HeaderFooterType.FooterEven];
                if (hf != null)
                {
                    gs.HeadersFooters.Remove(hf);
                }

                hf = new HeaderFooter(Reader._document, HeaderFooterType.FooterDefault);
                gs.HeadersFooters.Add(hf);
                foreach (Block b in GetBlocks())
                {
                    hf.Blocks.Add(b);
                }
            }

            #endregion

            #region Constructors

            public dest_footer(RtfReader reader)
                : base(reader)
            {
            }

            #endregion
        }

        private class dest_footerl : BlockCollector
        {
            #region Ovverriden

            /// <summary>
            /// Touches only FooterEven; any FooterDefault entry already present stays in place.
            /// </summary>
            public override void AfterRelease()
            {
                GroupState gs = Reader.GS;

                HeaderFooter hf = gs.HeadersFooters[HeaderFooterType.FooterEven];
                if (hf != null)
                {
                    gs.HeadersFooters.Remove(hf);
                }

                hf = new HeaderFooter(Reader._document, HeaderFooterType.FooterEven);
                gs.HeadersFooters.Add(hf);
                foreach (Block b in GetBlocks())
                {
                    hf.Blocks.Add(b);
                }
            }

            #endregion

            #region Constructors

            public dest_footerl(RtfReader reader)
                : base(reader)
            {
            }

            #endregion
        }

        private class dest_footerr : BlockCollector
        {
            #region Ovverriden

            /// <summary>
            /// Does the same FooterDefault replacement as dest_footer but leaves FooterEven alone,
            /// so group order decides the result. dest_footerl then dest_footerr keeps both
            /// entries, whereas dest_footerl then dest_footer keeps only FooterDefault.
            /// </summary>
            public override void AfterRelease()
            {
                GroupState gs = Reader.GS;
                HeaderFooter hf = gs.HeadersFooters[HeaderFooterType.FooterDefault];
                if (hf != null)
                {
                    gs.HeadersFooters.Remove(hf);
                }

                hf = new HeaderFooter(Reader._document, HeaderFooterType.FooterDefault);
                gs.HeadersFooters.Add(hf);
                foreach (Block b in GetBlocks())
                {
                    hf.Blocks.Add(b);
                }
            }

            #endregion

            #region Constructors

            public dest_footerr(RtfReader reader)
                : base(reader)
            {
            }

            #endregion
        }

        private class dest_footerf : BlockCollector
        {
            #region Ovverriden

            /// <summary>
            /// Replaces only the FooterFirst entry; the default and even footers are untouched.
            /// </summary>
            public override void AfterRelease()
            {
                GroupState gs = Reader.GS;

                HeaderFooter hf = gs.HeadersFooters[HeaderFooterType.FooterFirst];
                if (hf != null)
                {
                    gs.HeadersFooters.Remove(hf);
                }

                hf = new HeaderFooter(Reader._document, HeaderFooterType.FooterFirst);
                gs.HeadersFooters.Add(hf);
                foreach (Block b in GetBlocks())
                {
                    hf.Blocks.Add(b);
                }
            }

            #endregion

            #region Constructors

            public dest_footerf(RtfReader reader)
                : base(reader)
            {
            }

            #endregion
        }

        private class dest_footnote : BlockCollector
        {
            #region Private fields

            /// <summary>
            /// Set to Footnote by the constructor and switched to Endnote only when the ftnalt
            /// keyword arrives within the group.
            /// </summary>
            private NoteType _noteType;
            /// <summary>
            /// Starts as an empty CharacterFormat, so GetNote has a non-null format even before
            /// AfterRelease. AfterRelease overwrites it.
            /// </summary>
            private CharacterFormat _format;

            #endregion

            #region Public methods

            /// <summary>
            /// Each call builds a new Note from the current blocks, type and format. The captured
            /// format is included only if AfterRelease has already run.
            /// </summary>
            public Note GetNote()
            {
                Note note = new Note(Reader._document, _noteType, GetBlocks())
                {
                    CharacterFormat = _format
                };
                return note;
            }

            #endregion

            #region Overriden

            /// <summary>
            /// Handles ftnalt itself and reports true. Every other keyword goes to BlockCollector,
            /// and its answer is returned unchanged.
            /// </summary>
            public override bool HandleKeyword(string keyword, int? parameter)
            {
                switch (keyword)
                {
                    case "ftnalt":
                        _noteType = NoteType.Endnote;
                        break;
                    default:
                        return base.HandleKeyword(keyword, parameter);
                }

                return true;
            }

            public override void AfterRelease()
            {
                // The format is read before the base release runs, so it reflects the reader's
                // group state as it stands on entry to this method.
                _format = Reader.GS.GetCharacterFormat(true);
                base.AfterRelease();
            }

            #endregion

            #region Constructors

            public dest_footnote(RtfReader reader)
                : base(reader)
            {
                this._noteType = NoteType.Footnote;
                _format = new CharacterFormat();
            }

            #endregion
        }

        private class dest_ftnsep : BlockCollector
        {
            #region Overriden

            /// <summary>
            /// Runs the base release first, then empties FootnoteSeparator and refills it with this
            /// group's blocks, so a second separator group replaces the first rather than appending
            /// to it.
            /// </summary>
            public override void AfterRelease()
            {
                base.AfterRelease();
                Reader._document.Settings.FootnoteSeparator.Clear();

                foreach (Block block in GetBlocks())
                {
                    Reader._document.Settings.FootnoteSeparator.Add(block);
                }
            }

            #endregion

            #region Constructors

            public dest_ftnsep(RtfReader reader)
                : base(reader)
            {
            }

            #endregion
        }

        private class dest_ftnsepc : BlockCollector
        {
            #region Overriden

            /// <summary>
            /// Follows the same replace-not-append pattern as dest_ftnsep, targeting
            /// FootnoteContinuationSeparator.
            /// </summary>
            public override void AfterRelease()
            {
                base.AfterRelease();
                Reader._document.Settings.FootnoteContinuationSeparator.Clear();
                
                foreach (Block block in GetBlocks())
                {
                    Reader._document.Settings.FootnoteContinuationSeparator.Add(block);
                }
            }

            #endregion

            #region Constructors

            public dest_ftnsepc(RtfReader reader)
                : base(reader)
            {
            }

            #endregion
        }

        private class dest_aftnsep : BlockCollector
        {
            #region Overriden

            /// <summary>
            /// Writes to the document-wide Settings rather than the current GroupState, unlike the
            /// header and footer collectors. EndnoteSeparator ends up holding only this group's
            /// blocks.
            /// </summary>
            public override void AfterRelease()
            {
                base.AfterRelease();
                Reader._document.Settings.EndnoteSeparator.Clear();
               
                foreach (Block block in GetBlocks())
                {
                    Reader._document.Settings.EndnoteSeparator.Add(block);
                }
            }

            #endregion

            #region Constructors

            public dest_aftnsep(RtfReader reader)
                : base(reader)
            {
            }

            #endregion
        }

        private class dest_aftnsepc : BlockCollector
        {
            #region Overriden

            /// <summary>
            /// Replaces EndnoteContinuationSeparator with this group's blocks. An empty group
            /// leaves the list empty, because Clear runs whether or not any blocks were collected.
            /// </summary>
            public override void AfterRelease()
            {
                base.AfterRelease();
                Reader._document.Settings.EndnoteContinuationSeparator.Clear();
                
                foreach (Block block in GetBlocks())
                {
                    Reader._document.Settings.EndnoteContinuationSeparator.Add(block);
                }
            }

            #endregion

            #region Constructors

            public dest_aftnsepc(RtfReader reader)
                : base(reader)
            {
            }

            #endregion
        }
        
        #endregion
    }
}
