/*
 * Lays out and draws a single page of a document. Format decides which section continues on this
 * page from the frame the layout left off at, then sets the page number, clamps the margins, and
 * places the header and footer, which push the margins inward. It then repeatedly lays out the
 * footnotes and the body, narrowing the footnote height estimates until the layout settles. Render
 * draws the page in layers: background, header and footer, floating frames behind the text, body,
 * footnotes, floating frames in front, and borders. Pages must be formatted in order, because each
 * page reads its Previous page's number, footnotes and notes list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Drawing = PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.Document.Pagination
{
    /// <summary>
    /// A page frame whose children are section frames. Most members return null until Format has
    /// run.
    /// </summary>
    internal sealed class Page : FramesContainer
    {
        /// <summary>
        /// Max unit for footnote height balancing.
        /// Value is chosen to avoid considering 3pt of line spacing between footnotes of the same page.
        /// </summary>
        private const double BALANCING_LIMIT = 2;
        /// <summary>
        /// Minimum distance between left and right margins.
        /// </summary>
        private const double MIN_HMARGIN_INTERVAL = 36;
        /// <summary>
        /// Minimum distance between the top and bottom margins. It also keeps the header and footer
        /// positions at least this far from the opposite margin.
        /// </summary>
        private const double MIN_VMARGIN_INTERVAL = 7.2;

        /// <summary>
        /// Set by Format. Its parity chooses mirrored margins and even headers and footers, and the
        /// next page continues counting from it.
        /// </summary>
        private int _pageNumber;
        private DocumentCore _document;
        private PageSetup _pageSetup;
        /// <summary>
        /// Starts from the page setup after clamping, then only grows as the header and footer are
        /// placed. TextBounds and the footnotes area are derived from it.
        /// </summary>
        private Padding _margins;
        private HeaderFooterFrame _header, _footer;
        /// <summary>
        /// Rebuilt on each Format and linked after the previous page's footnotes. The next page
        /// reads its Notes list to carry unfinished notes over.
        /// </summary>
        private Footnotes _footnotes;

        public int PageNumber
        {
            get { return _pageNumber; }
        }

        public override Element ParentElement
        {
            get { return _document; }
        }

        /// <summary>
        /// True while content remains after this page: an unfinished section frame, a later
        /// section, or pending endnotes or footnotes of the last section.
        /// </summary>
        public override bool HasFollowFragment
        {
            get
            {
                // A document with no sections has nothing to lay out, so no page follows.
                if (_document.Sections.Count == 0)
                    return false;

                var last = FindLastLower() as SectionFrame;

                // A page without a section frame, such as the blank page added for an odd or even
                // section start, still expects a following page.
                if (last == null)
                    return true;

                if (!last.HasFollowFragment && last.ParentElement.NextSibling == null)
                {
                    if (last.Endnotes != null && last.Endnotes.HasFollowFragment)
                        return true;

                    return _footnotes.HasFollowFragment;
                }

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

        /// <summary>
        /// The area inside the margins. For example, a width of 612 with left and right margins of
        /// 72 gives a text width of 468.
        /// </summary>
        public Drawing.Rectangle TextBounds
        {
            get
            {
                return new Drawing.Rectangle(
                    Margins.Left, Margins.Top,
                    Bounds.Width - Margins.Left - Margins.Right,
                    Bounds.Height - Margins.Top - Margins.Bottom);
            }
        }

        /// <summary>
        /// Builds the page in stages. Each stage depends on the margins and bounds set by the stage
        /// before it, so their order matters.
        /// </summary>
        public override FormatResult Format(FormatState state)
        {
            Section section = null;
            bool isFirstPageForSection = false, isEmptyPageForSectionBreak = false;
            // This is the frame the layout continues from. When it is null, this is the document's
            // first page and it starts with the first section.
            var lastFrame = FindLastLower();
            if (lastFrame != null)
            {
                // Stay in the same section while its last frame, the previous page's footnotes or
                // its endnotes still have content.
                if (lastFrame.HasFollowFragment ||
                    (Previous as Page).Footnotes.HasFollowFragment ||
                    ((lastFrame as SectionFrame).Endnotes != null && (lastFrame as SectionFrame).Endnotes.HasFollowFragment))
                {
                    section = lastFrame.ParentElement as Section;
                }
                else
                {
                    // Otherwise the next section starts. If its odd or even start rule does not
                    // match the page number, this page stays blank. For example, after page 4 a
                    // section that must start on an even page leaves page 5 blank. The blank page
                    // takes its setup from the first section of the page holding the last frame.
                    section = lastFrame.ParentElement.NextSibling as Section;

                    var pageNumber = (Previous as Page).PageNumber + 1;
                    if ((section.PageSetup.SectionStart == SectionStart.EvenPage && pageNumber % 2 != 0) ||
                        (section.PageSetup.SectionStart == SectionStart.OddPage && pageNumber % 2 == 0))
                    {
                        isEmptyPageForSectionBreak = true;
                        section = (lastFrame.Parent as Page).FirstChild.ParentElement as Section;
                    }
                    else
                        isFirstPageForSection = true;
                }
            }
            else
            {
                section = state.Document.Sections.GetFirstElement() as Section;
                isFirstPageForSection = true;
            }

            // Page size, margins, header and footer distances, colour and borders below are all
            // read from this setup.
            _pageSetup = section.PageSetup;

            Int32 pageStartingNumber;
            // On the document's first page, the starting number defaults to 1 and is raised by one
            // to match the start rule. For example, 1 with an even-page start becomes 2. A later
            // section's first page uses its own starting number if set, or else continues from the
            // previous page.
            if (isFirstPageForSection)
            {
                if (Previous == null)
                {
                    pageStartingNumber = _pageSetup.PageStartingNumber ?? 1;
                    if ((_pageSetup.SectionStart == SectionStart.EvenPage && pageStartingNumber % 2 != 0) ||
                        (_pageSetup.SectionStart == SectionStart.OddPage && pageStartingNumber % 2 == 0))
                    {
                        ++pageStartingNumber;
                    }

                    _pageNumber = pageStartingNumber;
                }
                else
                {
                    _pageNumber = _pageSetup.PageStartingNumber ?? (Previous as Page).PageNumber + 1;
                }
            }

            else
            {
                _pageNumber = Previous != null ? (Previous as Page).PageNumber + 1 : 1;
            }

            // Bounds are page-relative, so the page's frames and TextBounds are measured from its
            // top-left corner.
            Bounds = new Drawing.Rectangle(0, 0, _pageSetup.PageWidth, _pageSetup.PageHeight);

            // The gutter is added to the left margin before any clamping or mirroring.
            var left = _pageSetup.PageMargins.Left + _pageSetup.PageMargins.Gutter;
            var right = _pageSetup.PageMargins.Right;
            var top = _pageSetup.PageMargins.Top;
            var bottom = _pageSetup.PageMargins.Bottom;

            // When the margins leave less than the minimum width, the smaller margin is kept and
            // the larger one shrinks to leave exactly the minimum. For example, width 100, left
            // 50, right 30 gives right 30 and left 34.
            if (_pageSetup.PageWidth - left - right < MIN_HMARGIN_INTERVAL)
            {
                // Squeeze margins to min possible distance between left and right edges.
                if (left < right)
                {
                    left = Math.Min(left, _pageSetup.PageWidth - MIN_HMARGIN_INTERVAL);
                    right = _pageSetup.PageWidth - Math.Min(left + MIN_HMARGIN_INTERVAL, _pageSetup.PageWidth);
                }
                else
                {
                    right = _pageSetup.PageWidth - Math.Max(_pageSetup.PageWidth - right, MIN_HMARGIN_INTERVAL);
                    left = Math.Max(0, _pageSetup.PageWidth - right - MIN_HMARGIN_INTERVAL);
                }
            }

            // This is the same squeeze as above, applied vertically with the smaller vertical
            // minimum.
            if (_pageSetup.PageHeight - top - bottom < MIN_VMARGIN_INTERVAL)
            {
                // Squeeze margins to min possible distance between top and bottom edges.
                if (top < bottom)
                {
                    top = Math.Min(top, _pageSetup.PageHeight - MIN_VMARGIN_INTERVAL);
                    bottom = _pageSetup.PageHeight - Math.Min(top + MIN_VMARGIN_INTERVAL, _pageSetup.PageHeight);
                }
                else
                {
                    bottom = _pageSetup.PageHeight - Math.Max(_pageSetup.PageHeight - bottom, MIN_VMARGIN_INTERVAL);
                    top = Math.Max(0, _pageSetup.PageHeight - bottom - MIN_VMARGIN_INTERVAL);
                }
            }

            // With mirror margins, even pages swap left and right, so the gutter ends up on the
            // right side.
            if (_document.Settings.MirrorMargins && _pageNumber % 2 == 0)
            {
                _margins = new Padding(right, top, left, bottom);
            }
            else
            {
                _margins = new Padding(left, top, right, bottom);
            }

            // The footnotes area starts at the bottom of the text area with zero height and grows
            // when the notes are formatted.
            _footnotes = new Footnotes(this);
            _footnotes.Bounds = new Drawing.Rectangle(
                TextBounds.Left, TextBounds.Bottom, TextBounds.Width, 0);
            if (Previous != null)
                (Previous as Page).Footnotes.InsertAfterSelf(_footnotes);
            // The note lookup below casts LastChild to NotesColumn, which relies on this single
            // column.
            _footnotes.AddChild(new NotesColumn(_footnotes));

            // A blank section-break page keeps its number, margins and empty footnotes area, but
            // gets no header, footer or body.
            if (isEmptyPageForSectionBreak)
                return FormatResult.DoneAndContinue;

            // The first-page variant of a title page takes priority over the even-page variant.
            // Without either, the default header and footer are used.
            var headerType = HeaderFooterType.HeaderDefault;
            var footerType = HeaderFooterType.FooterDefault;

            if (isFirstPageForSection && _pageSetup.TitlePage)
            {
                headerType = HeaderFooterType.HeaderFirst;
                footerType = HeaderFooterType.FooterFirst;
            }
            else if (state.Document.Settings.HasFacingPages && PageNumber % 2 == 0)
            {
                headerType = HeaderFooterType.HeaderEven;
                footerType = HeaderFooterType.FooterEven;
            }

            // The header and footer each get their own cloned state, so their text wrapping stays
            // separate from the body's until it is merged below.
            FormatState hfState = null, ffState = null;
            if (section.HeadersFooters[headerType] != null)
            {
                _header = new HeaderFooterFrame(this, section.HeadersFooters[headerType]);
                hfState = state.Clone();
                hfState.Section = section;
                hfState.AllowTextWrapping = true;
                hfState.TextWrapping = new TextWrapping(this, false);
                // The header starts at the header distance and has zero height. It is kept at or
                // below the page top, and at least the minimum interval above the bottom margin.
                _header.Bounds = new Drawing.Rectangle(Margins.Left,
                    Math.Max(0, Math.Min(_pageSetup.PageMargins.Header, _pageSetup.PageHeight - Margins.Bottom - MIN_VMARGIN_INTERVAL)),
                    _pageSetup.PageWidth - Margins.Left - Margins.Right, 0);
            }

            if (section.HeadersFooters[footerType] != null)
            {
                _footer = new HeaderFooterFrame(this, section.HeadersFooters[footerType]);
                ffState = state.Clone();
                ffState.Section = section;
                ffState.AllowTextWrapping = true;
                ffState.TextWrapping = new TextWrapping(this, false);
                // The footer's top starts at the page height minus the footer distance. It is kept
                // at least the minimum interval below the top margin, and never below the page
                // bottom.
                _footer.Bounds = new Drawing.Rectangle(
                    Margins.Left, Math.Min(_pageSetup.PageHeight, Math.Max(Margins.Top + MIN_VMARGIN_INTERVAL, _pageSetup.PageHeight - _pageSetup.PageMargins.Footer)),
                    _pageSetup.PageWidth - Margins.Left - Margins.Right, 0);
            }

            // The header is formatted again until the top margin stops growing. The margin only
            // grows through Max and is capped at the page height minus the bottom margin minus the
            // interval, so the loop ends.
            if (_header != null)
            {
                double newTopMargin;
                do
                {
                    newTopMargin = Margins.Top;
                    hfState.TextWrapping.Clear();
                    _header.Format(hfState);
                    _margins = new Padding(
                        Margins.Left,
                        Math.Max(newTopMargin, Math.Min(_header.Bounds.Bottom, _pageSetup.PageHeight - Margins.Bottom - MIN_VMARGIN_INTERVAL)),
                        Margins.Right, Margins.Bottom);
                }
                while (newTopMargin < Margins.Top);
            }

            // The footer's bottom stays at the footer distance from the page bottom. It is moved
            // up and formatted again until its measured top fits at or below its current position,
            // or hits the minimum below the top margin. For example, with page height 792, footer
            // distance 36 and a footer 30 high, the top moves from 756 to 726. The next pass
            // measures 726 again and stops without another format.
            if (_footer != null)
            {
                double top2 = _footer.Bounds.Top;
                bool reformatFooter;
                while (true)
                {
                    ffState.TextWrapping.Clear();
                    _footer.Format(ffState);
                    var footerTop = _pageSetup.PageHeight - _pageSetup.PageMargins.Footer - _footer.Bounds.Height;

                    if (footerTop <= Margins.Top + MIN_VMARGIN_INTERVAL)
                    {
                        top2 = Margins.Top + MIN_VMARGIN_INTERVAL;
                        reformatFooter = true;
                        break;
                    }

                    if (footerTop >= top2)
                    {
                        reformatFooter = footerTop != top2;
                        break;
                    }
                    top2 = footerTop;
                    _footer.Bounds = new Drawing.Rectangle(_footer.Bounds.Left, top2, _footer.Bounds.Width, _footer.Bounds.Height);
                }

                if (reformatFooter)
                {
                    _footer.Bounds = new Drawing.Rectangle(_footer.Bounds.Left, top2, _footer.Bounds.Width, _footer.Bounds.Height);
                    _footer.Format(ffState);
                }

                // The bottom margin grows to cover the footer when the footer reaches above it.
                // For example, 792 minus 726 is 66, which is less than a 72 margin, so the margin
                // stays 72.
                _margins = new Padding(Margins.Left, Margins.Top, Margins.Right, Math.Max(Margins.Bottom, _pageSetup.PageHeight - top2));
            }

            // The body gets its own state. Its wrapping includes the header's and footer's
            // wrapping objects, so body text avoids their floating frames.
            var state2 = state.Clone();

            state2.TextWrapping = new TextWrapping(this);
            state2.Footnotes = new List<FootnoteItem>();
            if (hfState != null)
                state2.TextWrapping.AddFrom(hfState.TextWrapping);
            if (ffState != null)
                state2.TextWrapping.AddFrom(ffState.TextWrapping);

            // Format footnotes.

            bool pageContainsSecondNote = false;
            // Carries notes over from the previous page. If the last note text found is
            // unfinished, it is continued here; if it is finished, the next note starts. For
            // example, with notes [a, b, c] and b unfinished, b and c are carried; with b
            // finished, only c is carried.
            if (Previous != null)
            {
                List<NoteEntry> prevNotes;
                var index = 0;
                var last = (_footnotes.LastChild as NotesColumn).FindLastLower() as NoteText;
                if (last != null)
                {
                    prevNotes = last.NoteEntry.ParentPage.Footnotes.Notes;
                    index = prevNotes.FindIndex((n) => (n.Note == last.NoteEntry.Note));
                    if (!last.HasFollowFragment)
                        ++index;
                }
                else
                    prevNotes = (Previous as Page).Footnotes.Notes;

                for (var i = index; i < prevNotes.Count; i++)
                {
                    pageContainsSecondNote = true;

                    state2.Footnotes.Add(new FootnoteItem { NoteEntry = prevNotes[i] });
                }
            }

            // Initial height computing.
            while (true)
            {
                // Despite its name, the query selects every footnote that is not rejected. Those
                // footnotes are reset each pass, so only rejected ones stay out.
                var rejectedFootnotes = state2.Footnotes.Where(fi => fi.State != AnchorState.Rejected);
                foreach (var fi in rejectedFootnotes)
                {
                    fi.State = AnchorState.None;
                    fi.HoldAnchorOnPage = false;
                }
                // The mode is set for the footnote pass, then inverted for the body pass below,
                // depending on whether notes were carried over.
                state2.AllowSingleParagraphMode = pageContainsSecondNote;

                // The footnotes area keeps formatting while it reports DoneAndContinue.
                while (_footnotes.Format(state2) == FormatResult.DoneAndContinue) { }

                // This discards the previous pass's section frames before the body is laid out
                // again.
                Clear();

                state2.AllowSingleParagraphMode = !pageContainsSecondNote;

                state2.CurrentCollection = section.ParentCollection;
                state2.CurrentElement = section;
                var restart = false;
                while (state2.CurrentElement != null)
                {
                    var sectionToRendering = state2.CurrentElement as Section;
                    // Once the page has a frame, layout stops before a section that does not start
                    // continuously, or before a continuous section whose orientation differs from
                    // the section before it. The first section on a page always gets a frame.
                    if ((HasChildren) && (sectionToRendering.PageSetup.SectionStart != SectionStart.Continuous ||
                                          ((sectionToRendering.PageSetup.SectionStart == SectionStart.Continuous) &&
                                               (sectionToRendering.PreviousSibling != null &&
                                                (sectionToRendering.PreviousSibling is Section) &&
                                                ((sectionToRendering.PreviousSibling as Section).PageSetup.Orientation !=
                                                 sectionToRendering.PageSetup.Orientation))))) break;
                    var frame = state2.CurrentElement.CreateFrame(this, state2);
                    AddChild(frame);

                    var result = frame.Format(state2);

                    // NeedRestart abandons this pass and starts the loop over, including the
                    // footnotes.
                    if (result == FormatResult.NeedRestart)
                    {
                        restart = true;
                        break;
                    }

                    // When a section frame no longer fits, TruncateBeforeSelf is called on it and
                    // the body ends.
                    if (result == FormatResult.OutOfBounds)
                    {
                        frame.TruncateBeforeSelf();
                        break;
                    }


                    // A page-break result or an unfinished section ends the body. Otherwise the
                    // next sibling section continues on this page.
                    if (result == FormatResult.DoneAndNewPage || frame.HasFollowFragment)
                        break;


                    // Single-paragraph mode applies only to the first section placed on the page.
                    state2.AllowSingleParagraphMode = false;
                    state2.CurrentElement = state2.CurrentElement.NextSibling;
                }

                if (restart)
                    continue;

                // Check whether components have changed their dimensions.

                {
                    // Any wrapping item still in the None state after the pass is set to Rejected
                    // and forces another pass.
                    var requireFormat = false;
                    foreach (var item in state2.TextWrapping.Values.Where(item => item.State == AnchorState.None))
                    {
                        requireFormat = true;
                        item.State = AnchorState.Rejected;
                    }

                    if (!requireFormat)
                    {
                        // Only the last footnote that is not rejected is balanced. If there is
                        // none, or it belongs to an earlier page, the layout is final.
                        var index = state2.Footnotes.FindLastIndex((f) => f.State != AnchorState.Rejected);
                        if (index == -1 || state2.Footnotes[index].NoteEntry.ParentPage != this)
                            break;

                        var fi = state2.Footnotes[index];
                        // A None state narrows the estimate downward by halving the range. For
                        // example, with min 0 and estimate 40, the max becomes 40 and the estimate
                        // becomes 20. Once the range is within BALANCING_LIMIT, the last valid
                        // height is used; without one, the note is rejected.
                        if (fi.State == AnchorState.None)
                        {
                            // Try whole footnote.
                            var diff = fi.EstimatedHeight - fi.MinHeight;
                            if (diff > BALANCING_LIMIT)
                            {
                                fi.MaxHeight = fi.EstimatedHeight.Value;
                                fi.EstimatedHeight = (fi.MinHeight + fi.MaxHeight) / 2;
                            }
                            else if (fi.ValidHeight.HasValue)
                            {
                                fi.EstimatedHeight = fi.ValidHeight.Value;
                                fi.MinHeight = fi.MaxHeight = fi.ValidHeight.Value;
                            }
                            else
                            {
                                fi.State = AnchorState.Rejected;
                            }
                        }
                        else
                        {
                            // Otherwise the estimate worked, so it becomes the new minimum and the
                            // valid height, and the search moves up. For example, with min 20,
                            // estimate 20 and max 40, the next estimate is 30. Once the search
                            // converges, the note is rejected unless it holds its anchor or is
                            // already in the area; otherwise the loop ends.
                            if (fi.MaxHeight - fi.EstimatedHeight.GetValueOrDefault(0) > BALANCING_LIMIT)
                            {
                                fi.MinHeight = fi.EstimatedHeight.Value;
                                fi.ValidHeight = fi.MinHeight;
                                fi.EstimatedHeight = (fi.MinHeight + fi.MaxHeight) / 2;
                            }
                            else if (!fi.HoldAnchorOnPage && !_footnotes.GetNotes(false).Any((f) => f.NoteEntry.Note == fi.NoteEntry.Note))
                            {
                                fi.State = AnchorState.Rejected;
                            }
                            else
                                break;
                        }

                        // The layout is retried with the adjusted estimate or the rejection.
                        continue;
                    }
                }
            }

            // Accepted notes anchored on this page are recorded here. The next page reads this
            // list to find notes it must continue.
            foreach (var footnote in state2.Footnotes.Where(
                (f) => f.NoteEntry.ParentPage == this && (f.State == AnchorState.Fixed || f.HoldAnchorOnPage)))
            {
                _footnotes.Notes.Add(footnote.NoteEntry);
            }

            _footnotes.RemoveEmptyNotes();

            // When the section places notes below the text, the first note is moved directly under
            // the last section frame, or to the text top on a page without body frames.
            var firstNote = _footnotes.GetNotes(false).FirstOrDefault();
            // Update footnote's bounds.
            if (firstNote != null)
            {
                var sectionNotePr = firstNote.NoteEntry.ParentSection.FootnoteSettings;

                if (sectionNotePr.NoteLocation == NoteLocation.BelowText)
                {
                    var bounds = firstNote.Bounds;
                    firstNote.Bounds = new Drawing.Rectangle(bounds.Left,
                        HasChildren ? LastChild.Bounds.Bottom : TextBounds.Top, bounds.Width, bounds.Height);
                }
            }

            return FormatResult.DoneAndContinue;
        }

        /// <summary>
        /// Draws the header's or footer's floating frames, either those behind the text or all the
        /// others, in ascending ZOrder so that higher ZOrder draws on top.
        /// </summary>
        private void RenderHeaderOrFooterFloatings(
            IRenderer renderer, RenderState state, Drawing.Matrix tm, HeaderFooterFrame hf, bool behindText)
        {
            IEnumerable<FrameBase> floatings;
            if (behindText)
            {
                floatings = from f in hf.Descendants(false)
                            where f is FloatingFrame && (f as FloatingFrame).Layout.WrappingStyle == Drawing.WrappingStyle.BehindText
                            select f;
            }
            else
            {
                floatings = from f in hf.Descendants(false)
                            where f is FloatingFrame && (f as FloatingFrame).Layout.WrappingStyle != Drawing.WrappingStyle.BehindText
                            select f;
            }

            foreach (var frame in floatings.OrderBy((frame) => (frame as FloatingFrame).Layout.ZOrder))
            {
                (frame as FloatingFrame).Render(renderer, state, tm);
            }
        }

        /// <summary>
        /// Does the same for each section frame on the page. The state is cloned so that setting
        /// Section does not leak to the caller. Every child is cast to SectionFrame.
        /// </summary>
        private void RenderPageFloatings(
            IRenderer renderer, RenderState state, Drawing.Matrix tm, bool behindText)
        {
            state = state.Clone();

            foreach (SectionFrame sectionFrame in this.ChildFrames)
            {
                state.Section = (sectionFrame.ParentElement as Section);

                IEnumerable<FrameBase> floatings;
                if (behindText)
                {
                    floatings = from f in sectionFrame.Descendants(false)
                                where f is FloatingFrame && (f as FloatingFrame).Layout.WrappingStyle == Drawing.WrappingStyle.BehindText
                                select f;
                }
                else
                {
                    floatings = from f in sectionFrame.Descendants(false)
                                where f is FloatingFrame && (f as FloatingFrame).Layout.WrappingStyle != Drawing.WrappingStyle.BehindText
                                select f;
                }

                foreach (var frame in floatings.OrderBy((frame) => (frame as FloatingFrame).Layout.ZOrder))
                {
                    (frame as FloatingFrame).Render(renderer, state, tm);
                }
            }
        }

        /// <summary>
        /// The drawing order sets the stacking: behind-text floats of the header and footer go
        /// under their content, and page floats behind the text go under the body and footnotes.
        /// The other floats and the borders draw last.
        /// </summary>
        public override void Render(IRenderer renderer, RenderState state, Drawing.Matrix tm)
        {
            // Render background.
            if (!_pageSetup.PageColor.IsEmpty)
            {
                var points = new[] { new Drawing.Point(0, 0), new Drawing.Point(Bounds.Width, 0),
                    new Drawing.Point(Bounds.Width, Bounds.Height), new Drawing.Point(0, Bounds.Height) };
                renderer.DrawPolygon(points, null, _pageSetup.PageColor, tm);
            }

            if (_header != null)
            {
                var state2 = state.Clone();
                // Header and footer content is drawn with the section that owns them, taken from
                // the parent of their HeaderFooter element.
                state2.Section = (_header.ParentElement as HeaderFooter).Parent as Section;

                RenderHeaderOrFooterFloatings(renderer, state2, tm, _header, true);
                _header.Render(renderer, state2, tm);
                RenderHeaderOrFooterFloatings(renderer, state2, tm, _header, false);
            }
            if (_footer != null)
            {
                var state2 = state.Clone();
                state2.Section = (_footer.ParentElement as HeaderFooter).Parent as Section;

                RenderHeaderOrFooterFloatings(renderer, state2, tm, _footer, true);
                _footer.Render(renderer, state2, tm);
                RenderHeaderOrFooterFloatings(renderer, state2, tm, _footer, false);
            }

            RenderPageFloatings(renderer, state, tm, true);
            base.Render(renderer, state, tm);
            _footnotes.Render(renderer, state, tm);
            RenderPageFloatings(renderer, state, tm, false);

            // Render borders.

            var left = _pageSetup.Borders[SingleBorderType.Left];
            var top = _pageSetup.Borders[SingleBorderType.Top];
            var right = _pageSetup.Borders[SingleBorderType.Right];
            var bottom = _pageSetup.Borders[SingleBorderType.Bottom];

            // Each border line is drawn at its spacing plus half its width from the page edge, so
            // the whole stroke lies inside that distance. For example, spacing 24 and width 4
            // place the line at 26.
            var left2 = left.Spacing + left.RenderedWidth / 2;
            var right2 = Bounds.Width - right.Spacing - right.RenderedWidth / 2;
            var top2 = top.Spacing + top.RenderedWidth / 2;
            var bottom2 = Bounds.Height - bottom.Spacing - bottom.RenderedWidth / 2;

            ParagraphFrame.RenderBorder(renderer, tm, new[] {
                    new Drawing.Point(left2, top2), new Drawing.Point(left2, bottom2) }, left);
            ParagraphFrame.RenderBorder(renderer, tm, new[] {
                    new Drawing.Point(left2, top2), new Drawing.Point(right2, top2) }, top);
            ParagraphFrame.RenderBorder(renderer, tm, new[] {
                    new Drawing.Point(right2, top2), new Drawing.Point(right2, bottom2) }, right);
            ParagraphFrame.RenderBorder(renderer, tm, new[] {
                    new Drawing.Point(left2, bottom2), new Drawing.Point(right2, bottom2) }, bottom);
        }

        /// <summary>
        /// Pages end alike when both are empty, or when both last frames belong to the same element
        /// and end alike. A page with content never matches an empty one. The cast requires the
        /// other frame to be a Page.
        /// </summary>
        public override bool EqualEnds(FrameBase other)
        {
            Page p = (Page)other;

            if (!HasChildren || !p.HasChildren)
                return HasChildren == p.HasChildren;

            if (LastChild.ParentElement != p.LastChild.ParentElement)
                return false;

            return LastChild.EqualEnds(p.LastChild);
        }

        /// <summary>
        /// An empty page binds nothing. Otherwise the last section frame is also bound to the next
        /// page's first child.
        /// </summary>
        public override void BindWithNext(FrameBase frame)
        {
            if (!HasChildren) return;

            base.BindWithNext(frame);
            this.LastChild.BindWithNext((frame as Page).FirstChild);
        }

        /// <summary>
        /// The page setup, margins, header, footer and footnotes stay unset until Format runs.
        /// </summary>
        public Page(DocumentCore document)
            : base(null)
        {
            _document = document;
            _header = _footer = null;
            _pageSetup = null;
        }

        /// <summary>
        /// One ElementFrame for each element of the given types (every type when none is given)
        /// that has frames on this page, in the order its first frame appears. The bounds join the
        /// element's frames on this page, relative to the page; the content is the element's whole
        /// content range, also for an element that goes on to other pages.
        /// </summary>
        internal IEnumerable<ElementFrame> GetElementFramesInternal(params ElementType[] types)
        {
            // This is the zero-based index of the page, counted by walking back through the
            // previous pages.
            int pageIndex = 0;
            for (FrameBase page = Previous; page != null; page = page.Previous)
                pageIndex++;

            var order = new List<Element>();
            var bounds = new Dictionary<Element, Drawing.Rectangle>();
            foreach (FrameBase frame in Descendants(false))
            {
                Element element = frame.ParentElement;
                // Frames with no element, or whose element is the document itself, are skipped, as
                // are elements whose type is not requested.
                if (element == null || element == _document || (types.Length > 0 && !types.Contains(element.ElementType)))
                    continue;

                Drawing.Rectangle r = frame.GetRelativeBounds(p => p is Page);
                Drawing.Rectangle joined;
                // A repeated element widens its rectangle to the union of both. For example,
                // (5,10,20,20) joined with (10,40,30,10) gives (5,10,35,40).
                if (bounds.TryGetValue(element, out joined))
                {
                    double left = Math.Min(joined.Left, r.Left), top = Math.Min(joined.Top, r.Top);
                    r = new Drawing.Rectangle(left, top, Math.Max(joined.Right, r.Right) - left, Math.Max(joined.Bottom, r.Bottom) - top);
                }
                else
                {
                    order.Add(element);
                }
                bounds[element] = r;
            }

            // The results are produced lazily, so the page is read when the caller enumerates
            // them, not when this method is called.
            foreach (Element element in order)
                yield return new ElementFrame(pageIndex, element, element.Content, bounds[element]);
        }
    }
}
