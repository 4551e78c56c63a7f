/*
 * Lays out and draws one page of a document. Format picks the section this page continues or
 * starts, derives its number, size and margins, then formats header and footer and widens the
 * margins to make room for them. It then repeatedly formats carried-over footnotes and section
 * frames into the text area, narrowing footnote heights until a pass settles. Format reads the
 * previous page's last section frame and its footnotes, so pages must be formatted in chain order.
 * Render paints in layers: background, header, footer, body, footnotes, floating objects and page
 * borders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.Document.Pagination
{
    /// <summary>
    /// A page's children are section frames: RenderFloatingObjects casts every child to
    /// SectionFrame.
    /// </summary>
    internal sealed class Page : FramesContainer
    {
        /// <summary>
        /// Fixed in Format and never changed afterwards; it drives odd/even margin mirroring and
        /// the choice of header and footer.
        /// </summary>
        private int _number;

        private DocumentCore _document;

        /// <summary>
        /// Null until Format runs, so Render and the margin getters need a formatted page.
        /// </summary>
        private PageSetup _pageSetup;

        /// <summary>
        /// Effective margins after the minimum-size clamping, mirroring and growth to fit the
        /// header and footer; they differ from the margins in the page setup.
        /// </summary>
        private Padding _margins;

        private HeaderFooterFrame _header;

        private HeaderFooterFrame _footer;

        /// <summary>
        /// Recreated by each Format call and chained after the previous page's footnotes, so notes
        /// can continue across pages.
        /// </summary>
        private Footnotes _footnotes;

        public int PageNumber
        {
            get { return _number; }
        }

        public override Element ParentElement
        {
            get { return _document; }
        }

        public override bool HasFollowFragment
        {
            get
            {
                // A document with no sections has nothing left to place.
                if (_document.Sections.Count == 0)
                    return false;
                // A null here, whether there is no last frame or it is not a SectionFrame, counts
                // as more content to come.
                var section = FindLastLower() as SectionFrame;
                if (section == null)
                    return true;
                else if (!section.HasFollowFragment && section.ParentElement.NextSibling == null && (section.Endnotes == null || !section.Endnotes.HasFollowFragment) && !_footnotes.HasFollowFragment)
                    return false;
                else
                    return true;
            }
        }

        public PageSetup PageSetup
        {
            get { return _pageSetup; }
        }

        public override Padding Margins
        {
            get { return _margins; }
        }

        public HeaderFooterFrame Header
        {
            get { return _header; }
        }

        public HeaderFooterFrame Footer
        {
            get { return _footer; }
        }

        public Footnotes Footnotes
        {
            get { return _footnotes; }
        }

        public Rectangle TextBounds
        {
            // For example, a 612 by 792 page with 72 on every side gives (72, 72, 468, 648) in
            // page coordinates.
            get { return new Rectangle(Margins.Left, Margins.Top, Bounds.Width - Margins.Left - Margins.Right, Bounds.Height - Margins.Top - Margins.Bottom); }
        }

        /// <summary>
        /// The frame parent is null; ParentElement reports the document instead. Setup, margins and
        /// footnotes are only filled in by Format.
        /// </summary>
        public Page(DocumentCore document) : base(null)
        {
            _document = document;

            _header = _footer = null;
            _pageSetup = null;
        }

        public override FormatResult Format(FormatState state)
        {
            // Look for the section in preceding pages
            var lastFrame = FindLastLower();
            var newLineOfSenctions = false;
            var newSection = false;
            Section curSection = null;
            if (lastFrame != null)
            {
                // The section carries on if its last frame, the previous page's footnotes or the
                // section's endnotes have more to place; otherwise the next section starts here.
                if (lastFrame.HasFollowFragment || ((Page)Previous).Footnotes.HasFollowFragment || (((SectionFrame)lastFrame).Endnotes != null && ((SectionFrame)lastFrame).Endnotes.HasFollowFragment))
                    curSection = (Section)lastFrame.ParentElement;
                else
                {
                    curSection = (Section)lastFrame.ParentElement.NextSibling;
                    var pageNumber = ((Page)Previous).PageNumber + 1;

                    // When breaking on even or odd pages, its not guaranteed that the next
                    // page will be OK, so place a new page to the new section and restart.
                    if ((curSection.PageSetup.SectionStart == SectionStart.EvenPage && pageNumber % 2 != 0) || (curSection.PageSetup.SectionStart == SectionStart.OddPage && pageNumber % 2 == 0))
                    {
                        newLineOfSenctions = true;
                        // The blank page takes the setup of the section owning the first frame of
                        // the page that holds lastFrame.
                        curSection = (Section)((Page)lastFrame.Parent).FirstChild.ParentElement;
                    }
                    else
                        newSection = true;
                }
            }
            else
            {
                curSection = (Section)state.Document.Sections.GetFirstElement();
                newSection = true;
            }

            _pageSetup = curSection.PageSetup;

            // Set the page number
            if (newSection)
            {
                if (Previous == null)
                {
                    // The first page starts at the setup's starting number, or 1, and is bumped
                    // once to match the parity rule: an EvenPage section with no number becomes
                    // page 2.
                    var startingNumber = _pageSetup.PageStartingNumber ?? 1;
                    if ((_pageSetup.SectionStart == SectionStart.EvenPage && startingNumber % 2 != 0) || (_pageSetup.SectionStart == SectionStart.OddPage && startingNumber % 2 == 0))
                        startingNumber++;
                    _number = startingNumber;
                }
                else
                    _number = _pageSetup.PageStartingNumber ?? ((Page)Previous).PageNumber + 1;
            }
            else
                _number = Previous != null ? ((Page)Previous).PageNumber + 1 : 1;

            Bounds = new Rectangle(0, 0, _pageSetup.PageWidth, _pageSetup.PageHeight);

            // OpenXML 2.7.9 1c: if a margin is set smaller than the minimum required by the
            // printer, then it is automatically set back out to the minimum.
            var left = _pageSetup.PageMargins.Left + _pageSetup.PageMargins.Gutter;
            var right = _pageSetup.PageMargins.Right;
            var top = _pageSetup.PageMargins.Top;
            var bottom = _pageSetup.PageMargins.Bottom;

            // The text area must stay at least 36 wide. The smaller margin is kept and the larger
            // one gives way: width 100, left 40, right 50 becomes left 40, right 24; left 50,
            // right 40 becomes left 24, right 40.
            if (_pageSetup.PageWidth - left - right < 36)
            {
                if (left < right)
                {
                    left = Math.Min(left, _pageSetup.PageWidth - 36);
                    right = _pageSetup.PageWidth - Math.Min(left + 36, _pageSetup.PageWidth);
                }
                else
                {
                    right = _pageSetup.PageWidth - Math.Max(_pageSetup.PageWidth - right, 36);
                    left = Math.Max(0, _pageSetup.PageWidth - right - 36);
                }
            }

            // The same rule vertically with a minimum text height of 7.2: the smaller of top and
            // bottom is kept and the other shrinks.
            if (_pageSetup.PageHeight - top - bottom < 7.2)
            {
                if (top < bottom)
                {
                    top = Math.Min(top, _pageSetup.PageHeight - 7.2);
                    bottom = _pageSetup.PageHeight - Math.Min(top + 7.2, _pageSetup.PageHeight);
                }
                else
                {
                    bottom = _pageSetup.PageHeight - Math.Max(_pageSetup.PageHeight - bottom, 7.2);
                    top = Math.Max(0, _pageSetup.PageHeight - bottom - 7.2);
                }
            }

            // With mirror margins, even pages swap left and right, so the gutter added to the left
            // margin moves to the right.
            if (_document.Settings.MirrorMargins && _number % 2 == 0)
                _margins = new Padding(right, top, left, bottom);
            else
                _margins = new Padding(left, top, right, bottom);

            _footnotes = new Footnotes(this);
            // The footnote area starts with zero height at the bottom of the text area and spans
            // its width.
            _footnotes.Bounds = new Rectangle(TextBounds.Left, TextBounds.Bottom, TextBounds.Width, 0);
            if (Previous != null)
                ((Page)Previous).Footnotes.InsertAfterSelf(_footnotes);
            // Exactly one column is added here; the carry-over code below reads it back through
            // LastChild.
            _footnotes.AddChild(new NotesColumn(_footnotes));

            // A blank parity page gets no header, footer or content.
            if (newLineOfSenctions)
                return FormatResult.DoneAndContinue;

            // Select correct header and footer types.
            HeaderFooterType headerType = HeaderFooterType.HeaderDefault, footerType = HeaderFooterType.FooterDefault;
            // The first-page variant applies only to a page that starts a section with a title
            // page; even variants need facing pages and an even number. Otherwise the defaults are
            // used.
            if (newSection && _pageSetup.TitlePage)
            {
                headerType = HeaderFooterType.HeaderFirst;
                footerType = HeaderFooterType.FooterFirst;
            }
            else if (state.Document.Settings.HasFacingPages && PageNumber % 2 == 0)
            {
                headerType = HeaderFooterType.HeaderEven;
                footerType = HeaderFooterType.FooterEven;
            }

            // Format header & footer
            FormatState headerState = null, footerState = null;
            if (curSection.HeadersFooters[headerType] != null)
            {
                _header = new HeaderFooterFrame(this, curSection.HeadersFooters[headerType]);

                headerState = state.Clone();
                headerState.Section = curSection;
                headerState.AllowTextWrapping = true;
                headerState.TextWrapping = new TextWrapping(this, false);

                // With MS Word behavior, the header is formatted first, so it may
                // expand the page margins - and the footer layout changes too.
                _header.Bounds = new Rectangle(_margins.Left, Math.Max(0, Math.Min(_pageSetup.PageMargins.Header, _pageSetup.PageHeight - _margins.Bottom - 7.2)), _pageSetup.PageWidth - _margins.Left - _margins.Right, 0);
            }

            if (curSection.HeadersFooters[footerType] != null)
            {
                _footer = new HeaderFooterFrame(this, curSection.HeadersFooters[footerType]);

                footerState = state.Clone();
                footerState.Section = curSection;
                footerState.AllowTextWrapping = true;
                footerState.TextWrapping = new TextWrapping(this, false);

                // The provisional top is page height minus footer distance, no higher than top
                // margin + 7.2 and no lower than the page edge. The loop below moves it up to fit
                // the footer's real height.
                _footer.Bounds = new Rectangle(_margins.Left, Math.Min(_pageSetup.PageHeight, Math.Max(_margins.Top + 7.2, _pageSetup.PageHeight - _pageSetup.PageMargins.Footer)), _pageSetup.PageWidth - _margins.Left - _margins.Right, 0);
            }

            // This hack is really necessary. Header/footer content may hold essential
            // information about margins that can after being wrapped around the text may
            // change the text layout. Therefore, we need to round-trip a bit.
            while (_header != null)
            {
                var oldTop = _margins.Top;
                // Clearing stops wrap areas from the previous pass piling up.
                headerState.TextWrapping.Clear();
                _header.Format(headerState);

                _margins = new Padding(_margins.Left, Math.Max(oldTop, Math.Min(_header.Bounds.Bottom, _pageSetup.PageHeight - _margins.Bottom - 7.2)), _margins.Right, _margins.Bottom);

                if (_margins.Top <= oldTop)
                    break;
            }

            if (_footer != null)
            {
                double newHeight;
                var newTop = _footer.Bounds.Top;
                var clampedToTop = false;
                while (true)
                {
                    footerState.TextWrapping.Clear();
                    _footer.Format(footerState);

                    // This candidate top puts the footer's bottom at the footer distance from the
                    // page edge. Example: height 792, distance 36, footer height 50 gives 706.
                    newHeight = _pageSetup.PageHeight - _pageSetup.PageMargins.Footer - _footer.Bounds.Height;
                    // A footer too tall to fit below the top margin plus 7.2 is pinned there and
                    // may overflow the page.
                    if (newHeight <= _margins.Top + 7.2)
                    {
                        newTop = _margins.Top + 7.2;
                        clampedToTop = true;
                        break;
                    }
                    else if (newHeight < newTop)
                    {
                        newTop = newHeight;
                        _footer.Bounds = new Rectangle(_footer.Bounds.Left, newTop, _footer.Bounds.Width, _footer.Bounds.Height);
                    }
                    else
                        break;
                }

                // A final format is needed only when the footer ended somewhere other than its
                // last formatted position.
                if (clampedToTop || newHeight != newTop)
                {
                    _footer.Bounds = new Rectangle(_footer.Bounds.Left, newTop, _footer.Bounds.Width, _footer.Bounds.Height);
                    _footer.Format(footerState);
                }

                // The bottom margin grows to reach the footer top but never shrinks: a 72 margin
                // with the footer at 706 on a 792 page becomes 86.
                _margins = new Padding(_margins.Left, _margins.Top, _margins.Right, Math.Max(_margins.Bottom, _pageSetup.PageHeight - newTop));
            }

            var pageState = state.Clone();
            // The body wraps around the header's and footer's floating objects as well as its own.
            pageState.TextWrapping = new TextWrapping(this);
            pageState.Footnotes = new List<FootnoteItem>();
            if (headerState != null)
                pageState.TextWrapping.AddFrom(headerState.TextWrapping);
            if (footerState != null)
                pageState.TextWrapping.AddFrom(footerState.TextWrapping);

            var singleParagraphMode = false;
            if (Previous != null)
            {
                NoteText lastNote = null;
                int startIndex = 0;
                List<NoteEntry> notes;
                // The new column is still empty here, and FindLastLower on it gives the last
                // NoteText it can reach. A note that still continues is resumed; otherwise
                // placement starts with the next note. With no NoteText, every note of the
                // previous page is pending.
                var lastNotesColumn = (NotesColumn)_footnotes.LastChild;
                lastNote = lastNotesColumn.FindLastLower() as NoteText;
                if (lastNote != null)
                {
                    notes = lastNote.NoteEntry.ParentPage.Footnotes.Notes;
                    startIndex = notes.FindIndex(n => n == lastNote.NoteEntry);
                    if (!lastNote.HasFollowFragment)
                        startIndex++;
                }
                else
                    notes = ((Page)Previous).Footnotes.Notes;

                for (var i = startIndex; i < notes.Count; i++)
                {
                    // Any pending note from earlier pages switches the carried footnotes into
                    // single-paragraph mode and the body out of it.
                    singleParagraphMode = true;
                    pageState.Footnotes.Add(new FootnoteItem { NoteEntry = notes[i] });
                }
            }

            while (true)
            {
                // Placement decisions from the last pass are reset so each pass re-evaluates them;
                // Rejected items stay rejected.
                foreach (var item in pageState.Footnotes.Where(i => i.State == AnchorState.Fixed || i.HoldAnchorOnPage))
                {
                    item.State = AnchorState.None;
                    item.HoldAnchorOnPage = false;
                }
                pageState.AllowSingleParagraphMode = singleParagraphMode;
                // Carried-over footnotes are laid out before the body so the body gets whatever
                // space is left.
                while (_footnotes.Format(pageState) == FormatResult.DoneAndContinue)
                {
                }

                // Section frames from the previous pass are discarded before the body is laid out
                // again.
                Clear();
                pageState.AllowSingleParagraphMode = !singleParagraphMode;

                pageState.CurrentCollection = curSection.ParentCollection;
                pageState.CurrentElement = curSection;
                var needRestart = false;
                while (pageState.CurrentElement != null)
                {
                    var nextSection = (Section)pageState.CurrentElement;
                    // Once the page has content, a following section joins it only if it is
                    // Continuous and keeps the preceding section's orientation.
                    if (HasChildren && (nextSection.PageSetup.SectionStart != SectionStart.Continuous || (nextSection.PageSetup.SectionStart == SectionStart.Continuous && nextSection.PreviousSibling != null && nextSection.PreviousSibling is Section && ((Section)nextSection.PreviousSibling).PageSetup.Orientation != nextSection.PageSetup.Orientation)))
                        break;

                    var frame = pageState.CurrentElement.CreateFrame(this, pageState);
                    AddChild(frame);

                    var result = frame.Format(pageState);
                    // NeedRestart restarts the whole pass, footnotes included.
                    if (result == FormatResult.NeedRestart)
                    {
                        needRestart = true;
                        break;
                    }
                    else if (result == FormatResult.OutOfBounds)
                    {
                        // An out-of-bounds frame ends the page at that point.
                        frame.TruncateBeforeSelf();
                        break;
                    }
                    else if (result == FormatResult.DoneAndNewPage || frame.HasFollowFragment)
                        break;

                    // Single-paragraph mode applies only to the first element placed.
                    pageState.AllowSingleParagraphMode = false;
                    pageState.CurrentElement = pageState.CurrentElement.NextSibling;
                }

                if (needRestart)
                    continue;

                var textWrappingConflict = false;
                // Any wrap anchor not yet rejected forces another pass with it marked Rejected;
                // the loop can end only on a pass that adds no new ones.
                foreach (var item in pageState.TextWrapping.Values.Where(i => i.State != AnchorState.Rejected))
                {
                    textWrappingConflict = true;
                    item.State = AnchorState.Rejected;
                }

                if (!textWrappingConflict)
                {
                    var lastFootnoteIndex = pageState.Footnotes.FindLastIndex(i => i.State != AnchorState.Rejected);
                    // Height fitting applies only to the last live footnote, and only if it
                    // belongs to this page.
                    if (lastFootnoteIndex == -1 || pageState.Footnotes[lastFootnoteIndex].NoteEntry.ParentPage != this)
                        break;

                    var footnote = pageState.Footnotes[lastFootnoteIndex];

                    // This is a bisection on the footnote's height. An unplaced note halves its
                    // range downward (min 0, est 100 becomes max 100, est 50). A placed one
                    // records the height as valid and tries higher (min 50, est 75). It stops once
                    // the range is within 2.
                    if (footnote.State == AnchorState.None)
                    {
                        // A null estimate skips to the ValidHeight check.
                        if (footnote.EstimatedHeight - footnote.MinHeight > 2)
                        {
                            footnote.MaxHeight = footnote.EstimatedHeight.Value;
                            footnote.EstimatedHeight = (footnote.MinHeight + footnote.MaxHeight) / 2;
                        }
                        else if (footnote.ValidHeight != null)
                        {
                            footnote.EstimatedHeight = footnote.ValidHeight.Value;
                            footnote.MinHeight = footnote.MaxHeight = footnote.ValidHeight.Value;
                        }
                        else
                            footnote.State = AnchorState.Rejected;
                    }
                    else if (footnote.MaxHeight - footnote.EstimatedHeight.GetValueOrDefault() > 2)
                    {
                        footnote.MinHeight = footnote.EstimatedHeight.Value;
                        footnote.ValidHeight = footnote.MinHeight;
                        footnote.EstimatedHeight = (footnote.MinHeight + footnote.MaxHeight) / 2;
                    }
                    else
                    {
                        // A settled footnote that is held or already shown on the page ends
                        // fitting; otherwise it is rejected and the page is laid out again without
                        // it.
                        if (footnote.HoldAnchorOnPage || _footnotes.GetNotes(false).Any(n => n.NoteEntry == footnote.NoteEntry))
                            break;

                        footnote.State = AnchorState.Rejected;
                    }
                }
            }

            // Only notes anchored on this page that ended fixed or held are recorded, so the next
            // page can carry them on.
            foreach (var item in pageState.Footnotes.Where(i => i.NoteEntry.ParentPage == this && (i.State == AnchorState.Fixed || i.HoldAnchorOnPage)))
                _footnotes.Notes.Add(item.NoteEntry);

            _footnotes.RemoveEmptyNotes();

            var firstFootnote = _footnotes.GetNotes(false).FirstOrDefault();
            // For below-text notes, the footnote area is moved up to just under the last body
            // frame, or to the text top on a page with no body.
            if (firstFootnote != null && firstFootnote.NoteEntry.ParentSection.FootnoteSettings.NoteLocation == NoteLocation.BelowText)
            {
                var rect = firstFootnote.Bounds;
                firstFootnote.Bounds = new Rectangle(rect.Left, !HasChildren ? TextBounds.Top : LastChild.Bounds.Bottom, rect.Width, rect.Height);
            }
            return FormatResult.DoneAndContinue;
        }

        private void RenderFloatingObjects(IRenderer renderer, RenderState state, Matrix matrix, HeaderFooterFrame parent, bool behindParent)
        {
            IEnumerable<FrameBase> frames;
            // Floating frames are split by whether they draw behind their parent, so callers can
            // paint them before or after it.
            if (behindParent)
                frames = parent.Descendants(false).Where(f => f is FloatingFrame && ((FloatingFrame)f).PositioningState.BehindParent);
            else
                frames = parent.Descendants(false).Where(f => f is FloatingFrame && !((FloatingFrame)f).PositioningState.BehindParent);

            // SortOrder sets the stacking order within each layer.
            foreach (var frame in frames.OrderBy(f => ((FloatingFrame)f).PositioningState.SortOrder))
                ((FloatingFrame)frame).Render(renderer, state, matrix);
        }

        private void RenderFloatingObjects(IRenderer renderer, RenderState state, Matrix matrix, bool behindParent)
        {
            // The clone is shared across sections, and each iteration rewrites Section, so the
            // caller's state is not changed.
            state = state.Clone();
            foreach (var section in ChildFrames.Cast<SectionFrame>())
            {
                state.Section = (Section)section.ParentElement;

                IEnumerable<FrameBase> frames;
                if (behindParent)
                    frames = section.Descendants(false).Where(f => f is FloatingFrame && ((FloatingFrame)f).PositioningState.BehindParent);
                else
                    frames = section.Descendants(false).Where(f => f is FloatingFrame && !((FloatingFrame)f).PositioningState.BehindParent);

                foreach (var frame in frames.OrderBy(f => ((FloatingFrame)f).PositioningState.SortOrder))
                    ((FloatingFrame)frame).Render(renderer, state, matrix);
            }
        }

        public override void Render(IRenderer renderer, RenderState state, Matrix matrix)
        {
            // Render background
            if (!_pageSetup.PageColor.IsEmpty)
                renderer.DrawPolygon(new Point[] { new Point(0, 0), new Point(Bounds.Width, 0), new Point(Bounds.Width, Bounds.Height), new Point(0, Bounds.Height) }, null, _pageSetup.PageColor, matrix);

            if (_header != null)
            {
                var headerState = state.Clone();
                // The header's section is the parent of its element, so its content renders with
                // that section's settings.
                headerState.Section = (Section)_header.ParentElement.Parent;
                RenderFloatingObjects(renderer, headerState, matrix, _header, true);
                _header.Render(renderer, headerState, matrix);
                RenderFloatingObjects(renderer, headerState, matrix, _header, false);
            }

            if (_footer != null)
            {
                var footerState = state.Clone();
                footerState.Section = (Section)_footer.ParentElement.Parent;
                RenderFloatingObjects(renderer, footerState, matrix, _footer, true);
                _footer.Render(renderer, footerState, matrix);
                RenderFloatingObjects(renderer, footerState, matrix, _footer, false);
            }

            // Body layering: behind-text floats, section frames, footnotes, then front floats.
            RenderFloatingObjects(renderer, state, matrix, true);
            base.Render(renderer, state, matrix);
            _footnotes.Render(renderer, state, matrix);
            RenderFloatingObjects(renderer, state, matrix, false);


            var left = _pageSetup.Borders[SingleBorderType.Left];
            var top = _pageSetup.Borders[SingleBorderType.Top];
            var right = _pageSetup.Borders[SingleBorderType.Right];
            var bottom = _pageSetup.Borders[SingleBorderType.Bottom];
            // Each border line sits its spacing plus half its width in from the page edge, so the
            // whole stroke lies inside the page.
            var l = left.Spacing + left.RenderedWidth / 2;
            var t = top.Spacing + top.RenderedWidth / 2;
            var r = Bounds.Width - right.Spacing - right.RenderedWidth / 2;
            var b = Bounds.Height - bottom.Spacing - bottom.RenderedWidth / 2;
            // Borders are drawn last, on top of all page content.
            ParagraphFrame.RenderBorder(renderer, matrix, new Point[] { new Point(l, t), new Point(l, b) }, left);
            ParagraphFrame.RenderBorder(renderer, matrix, new Point[] { new Point(l, t), new Point(r, t) }, top);
            ParagraphFrame.RenderBorder(renderer, matrix, new Point[] { new Point(r, t), new Point(r, b) }, right);
            ParagraphFrame.RenderBorder(renderer, matrix, new Point[] { new Point(l, b), new Point(r, b) }, bottom);
        }

        /// <summary>
        /// Compares the page ends by their last frames. An empty page equals only another empty page.
        /// </summary>
        public override bool EqualEnds(FrameBase node)
        {
            // The node must be a Page; any other type throws on the cast.
            var page = (Page)node;
            if (!HasChildren || !page.HasChildren)
                return HasChildren == page.HasChildren;
            // Different owning elements already mean the ends differ, so the frames are not
            // compared further.
            if (LastChild.ParentElement != page.LastChild.ParentElement)
                return false;
            return LastChild.EqualEnds(page.LastChild);
        }

        public override void BindWithNext(FrameBase node)
        {
            // An empty page has no last frame to bind.
            if (!HasChildren)
                return;

            base.BindWithNext(node);
            // Besides the page-level link, the last frame is bound to the next page's first frame
            // so the split content stays linked.
            LastChild.BindWithNext(((Page)node).FirstChild);
        }
    }
}
