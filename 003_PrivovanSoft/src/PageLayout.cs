/*
 * Lays out and draws one page of a document. GetPlacement picks the section that continues or
 * starts on the page and gives the page its number. It then sets margins, places the header and
 * footer containers and lays out the footnote area and section blocks, adjusting carried-over
 * float positions until they settle. The fields it fills (pgw, pgs, pad, hfw, hfwe, bw) are what
 * the accessors, NeedsContinuation and Render read, so Render must run after GetPlacement. Pages
 * form a chain through Previous(): page numbers, section choice and carried floats all come from
 * the previous page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Drawing;

internal sealed class PageLayout : ElementGroup
{
    /// <summary>
    /// Page number set in GetPlacement and returned by Bounds(); the next page usually takes this
    /// value plus 1.
    /// </summary>
    int pgw;
    DocumentCore dc;
    /// <summary>
    /// Page setup of the section chosen for this page; Render reads its color and borders.
    /// </summary>
    PageSetup pgs;
    /// <summary>
    /// Content margins: mirrored on even pages, then the top grows for the header and the bottom
    /// grows for the footer.
    /// </summary>
    Padding pad;
    HeaderFooterContainer hfw;//Блок колонтитулов.
    /// <summary>
    /// Footer container, returned by the hiding PreviousInGroup(); null when the section has no
    /// footer of the chosen type.
    /// </summary>
    HeaderFooterContainer hfwe;
    /// <summary>
    /// Footnote layout of this page, returned by GetBody(); a new one is built on each GetPlacement
    /// call.
    /// </summary>
    FootnoteLayout bw;

    /// <summary>
    /// Only the document is stored here; header, footer and page setup start null and the rest stay
    /// unset until GetPlacement runs.
    /// </summary>
    public PageLayout(DocumentCore dc) : base(null)
    {
        this.dc = dc;
        this.hfw = null;
        this.hfwe = null;
        this.pgs = null;
    }
    #region Override
    /// <summary>
    /// Hides the base Bounds and returns the page number, not a rectangle; code that needs the page
    /// rectangle casts to LayoutNode first.
    /// </summary>
    public new int Bounds()
    {
        return this.pgw;
    }

    /// <summary>
    /// The document core serves as this node's padding element.
    /// </summary>
    public override Element GetPadding()
    {
        return this.dc;
    }

    /// <summary>
    /// Returns false with no sections and true when there is no previous SectionBlock. Otherwise it
    /// returns true unless the last block is finished, its section has no next sibling and the
    /// block's Bounds() node is null or finished. In that case only pending footnote content in bw
    /// can ask for another page.
    /// </summary>
    public override bool NeedsContinuation()
    {
        //Если нет ни одной секции, то страница не нужна.
        if (this.dc.Sections.Count == 0)
            return false;

        SectionBlock sw = this.UnlinkPrevious() as SectionBlock;

        if (sw == null)
            return true;

        if (!((LayoutNode)sw).NeedsContinuation() &&
            ((LayoutNode)sw).GetPadding().NextSibling == null)
        {
            if (sw.Bounds() == null || !((LayoutNode)sw.Bounds()).NeedsContinuation())
                return ((LayoutNode)this.bw).NeedsContinuation();
        }
        return true;
    }

    public PageSetup GetPageSetup()
    {
        return this.pgs;
    }

    public override Padding GetDefaultPadding()
    {
        return this.pad;
    }

    public HeaderFooterContainer GetHeader()
    {
        return this.hfw;
    }

    /// <summary>
    /// Hides the base PreviousInGroup and returns the footer container; CanAttach, LinkNext and the
    /// footnote placement call base.PreviousInGroup() to reach the inherited member.
    /// </summary>
    public new HeaderFooterContainer PreviousInGroup()
    {
        return this.hfwe;
    }

    public FootnoteLayout GetBody()
    {
        return this.bw;
    }

    /// <summary>
    /// Поверхность для контента в активной области страницы.
    /// </summary>
    /// <returns></returns>
    public Rectangle GetContentRectangle()
    {
        // Page rectangle shrunk by pad. For example, a width of 612 with left 90 and right 72
        // gives a content width of 450. It reads the page bounds that GetPlacement sets, so it is
        // only meaningful after that call.
        return new Rectangle(
            this.GetDefaultPadding().Left,
            this.GetDefaultPadding().Top,
            ((LayoutNode)this).Bounds().Width - this.GetDefaultPadding().Left - this.GetDefaultPadding().Right,
            ((LayoutNode)this).Bounds().Height - this.GetDefaultPadding().Top - this.GetDefaultPadding().Bottom);
    }

    //Находим и форматируем секцию страницу.
    public override LayoutResult GetPlacement(PaginationContext pc)
    {
        // Decided below: the section that continues from the previous page, the next section, or
        // for a blank page the section already shown.
        Section sectionAtPage = null;//на эту страницу выводим содержимое секции.
        LayoutNode prevSectionW = this.UnlinkPrevious();

        //Определяем какую секцию выводить на эту страницу.
        //Для первой страницы берем первую секцию.
        //Для следующих - ту, что продолжается,
        //или следующую за секцией на пред-ей странице.
        bool newSection = false;
        bool blankPage = false;

        if (prevSectionW != null)
        {
            // The same section stays when the previous section block, the previous page's footnote
            // body or the block's Bounds() node still needs continuation.
            if (prevSectionW.NeedsContinuation()
                || ((LayoutNode)(this.Previous() as PageLayout).GetBody()).NeedsContinuation()
                || ((LayoutNode)(prevSectionW as SectionBlock).Bounds()).NeedsContinuation())
            {
                sectionAtPage = (Section)prevSectionW.GetPadding();
            }
            else
            {
                //Следующая секция.
                sectionAtPage = (Section)prevSectionW.GetPadding().NextSibling;
                // Number this page would get. For example, the previous page is 4 and this one
                // would be 5, so a section that starts on an even page forces a blank page first.
                int nextNumber = (this.Previous() as PageLayout).Bounds() + 1;

                if (((sectionAtPage.PageSetup.SectionStart == SectionStart.EvenPage) && ((nextNumber % 2) != 0))
                   || ((sectionAtPage.PageSetup.SectionStart == SectionStart.OddPage) && ((nextNumber % 2) == 0)))
                {
                    //Пустая страница для выравнивания на четную/нечетную.
                    blankPage = true;
                    // For the blank page the section comes from the previous page's group.
                    // newSection stays false, so the page numbers as previous + 1 and returns
                    // early without content.
                    sectionAtPage = (Section)((ElementGroup)(prevSectionW.Group() as PageLayout)).Bounds().GetPadding();
                }
                else
                    newSection = true;
            }
        }
        else
        {
            // First page of the document: take the first section and treat it as new.
            sectionAtPage = pc.Document.Sections.GetFirstSection() as Section;
            newSection = true;
        }
        //Стр. параметры секции.
        this.pgs = sectionAtPage.PageSetup;

        if (newSection)
        {
            if (this.Previous() == null)//Если это первая страница документа.
            {
                //Ставим номер страницы в секции.
                this.pgw = pgs.PageStartingNumber ?? 1;

                if (((this.pgs.SectionStart == SectionStart.EvenPage) && ((this.pgw % 2) != 0))
                   || ((this.pgs.SectionStart == SectionStart.OddPage) && ((this.pgw % 2) == 0)))
                    this.pgw++;

            }
            else//Это 2-я и прочие страницы документа.
            {
                //Ставим номер страницы в секции.
                this.pgw = pgs.PageStartingNumber ?? ((this.Previous() as PageLayout).Bounds() + 1);
            }
        }
        else
            this.pgw = this.Previous() != null ? (this.Previous() as PageLayout).Bounds() + 1 : 1;

        //Расположение на странице.
        ((LayoutNode)this).Bounds(new Rectangle(0, 0, pgs.PageWidth, pgs.PageHeight));

        //Отступ на странице для содержимого.
        double leftPadding = pgs.PageMargins.Left + pgs.PageMargins.Gutter,
            rightPadding = pgs.PageMargins.Right,
            topPadding = pgs.PageMargins.Top,
            bottomPadding = pgs.PageMargins.Bottom;

        // Keeps at least 36 units of content width by shrinking the larger margin side. For
        // example, width 100, left 50, right 40 takes the else branch: right stays 40 and left
        // becomes max(0, 100 − 40 − 36) = 24, leaving exactly 36.
        if (pgs.PageWidth - leftPadding - rightPadding < 36)
        {
            if (leftPadding < rightPadding)
            {
                leftPadding = Math.Min(leftPadding, pgs.PageWidth - 36);
                rightPadding = pgs.PageWidth - Math.Min(leftPadding + 36, pgs.PageWidth);
            }
            else
            {
                rightPadding = pgs.PageWidth - Math.Max(pgs.PageWidth - rightPadding, 36);
                leftPadding = Math.Max(0, pgs.PageWidth - rightPadding - 36);
            }
        }

        // Same rule for height with a minimum of 7.2. For example, height 50, top 10, bottom 38:
        // top stays 10 and bottom becomes 50 − min(17.2, 50) = 32.8.
        if (pgs.PageHeight - topPadding - bottomPadding < 7.2)
        {
            if (topPadding < bottomPadding)
            {
                topPadding = Math.Min(topPadding, pgs.PageHeight - 7.2);
                bottomPadding = pgs.PageHeight - Math.Min(topPadding + 7.2, pgs.PageHeight);
            }
            else
            {
                bottomPadding = pgs.PageHeight - Math.Max(pgs.PageHeight - bottomPadding, 7.2);
                topPadding = Math.Max(0, pgs.PageHeight - bottomPadding - 7.2);
            }
        }

        //Если включены зеркальные поля
        //и номер страницы четный - меняем лево и право местами.
        if (dc.Settings.MirrorMargins && (pgw % 2) == 0)
        {
            // Mirrored margins on even page numbers swap left and right, so the gutter added to
            // the left moves to the right side.
            this.pad = new Padding(rightPadding, topPadding, leftPadding, bottomPadding);
        }
        else
        {
            this.pad = new Padding(leftPadding, topPadding, rightPadding, bottomPadding);
        }

        // The new footnote layout starts with zero height at the bottom edge of the content
        // rectangle, so the content rectangle must already reflect the final pad.
        this.bw = new FootnoteLayout(this);

        ((LayoutNode)this.bw).Bounds(new Rectangle(
            GetContentRectangle().Left,
            GetContentRectangle().Bottom,
            GetContentRectangle().Width, 0));

        // Links this page's footnote layout after the previous page's, so footnote continuation
        // can follow the page chain.
        if (this.Previous() != null)
            ((LayoutNode)(this.Previous() as PageLayout).GetBody()).InsertAfter(this.bw);

        this.bw.AppendChild(new ColumnSeparatorElement(this.bw));

        // A blank parity page gets page setup, margins and an empty footnote area, but no header,
        // footer or content.
        if (blankPage)
            return LayoutResult.Complete;

        //Определяем колонтитул для текущей страницы.
        HeaderFooterType headerType = HeaderFooterType.HeaderDefault,
                    footerType = HeaderFooterType.FooterDefault;
        // A title page uses the First header/footer on the section's first page; otherwise facing
        // pages on even numbers use the Even ones, and everything else uses Default.
        if (newSection && pgs.TitlePage)
        {
            headerType = HeaderFooterType.HeaderFirst;
            footerType = HeaderFooterType.FooterFirst;
        }
        else if (pc.Document.Settings.HasFacingPages && this.Bounds() % 2 == 0)
        {
            headerType = HeaderFooterType.HeaderEven;
            footerType = HeaderFooterType.FooterEven;
        }

        // Separate cloned contexts for header and footer; they stay null when that part is absent
        // and are later merged into the content context.
        PaginationContext hfcfs = null, hfcfs1 = null;

        //Верхний колонтитул.
        //*************************************************
        if (sectionAtPage.HeadersFooters[headerType] != null)
        {
            // Header layout context disallows overflow and has its own wrapping renderer. Its top
            // is the Header margin clamped between 0 and PageHeight − pad.Bottom − 7.2.
            this.hfw = new HeaderFooterContainer(this, sectionAtPage.HeadersFooters[headerType]);

            hfcfs = pc.Clone();
            hfcfs.CurrentSection = sectionAtPage;
            hfcfs.AllowOverflow = false;
            hfcfs.Renderer = new WrapLayout(this, false);

            //Задаем прямоугольную поверхность.
            ((LayoutNode)this.hfw).Bounds(new Rectangle(
                pad.Left,
                Math.Max(0, Math.Min(pgs.PageMargins.Header, pgs.PageHeight - pad.Bottom - 7.2)),
                pgs.PageWidth - pad.Left - pad.Right,
                0));
        }
        //*************************************************
        //Нижний колонтитул.
        //*************************************************
        if (sectionAtPage.HeadersFooters[footerType] != null)
        {
            // Footer top starts at PageHeight − Footer margin, kept at least pad.Top + 7.2 and at
            // most PageHeight; height 792 with footer margin 36 gives 756.
            this.hfwe = new HeaderFooterContainer(this, sectionAtPage.HeadersFooters[footerType]);

            hfcfs1 = pc.Clone();
            hfcfs1.CurrentSection = sectionAtPage;
            hfcfs1.AllowOverflow = false;
            hfcfs1.Renderer = new WrapLayout(this, false);

            //Задаем прямоугольную поверхность.
            ((LayoutNode)this.hfwe).Bounds(new Rectangle(
                pad.Left,
                Math.Min(pgs.PageHeight, Math.Max(pad.Top + 7.2,
                pgs.PageHeight - pgs.PageMargins.Footer)),
                pgs.PageWidth - pad.Left - pad.Right,
                0));
        }
        //*************************************************

        //Скорегируем верхний отступ с учетом верхнего колонтитула.

        double h = 0;

        // Lays out the header, then raises the top margin to the header's bottom, capped at
        // PageHeight − pad.Bottom − 7.2 and never below the previous top. It repeats because a new
        // top can change the header layout, and stops once an iteration leaves the top unchanged.
        while (this.hfw != null)
        {
            //Предыдущее значение
            h = pad.Top;
            // Clears collected renderer entries so each pass starts fresh rather than adding to
            // the previous pass.
            hfcfs.Renderer.Clear();
            this.hfw.GetPlacement(hfcfs);

            this.pad = new Padding(
                this.pad.Left,
                Math.Max(
                    h,
                    Math.Min(
                        ((LayoutNode)this.hfw).Bounds().Bottom,
                        pgs.PageHeight - pad.Bottom - 7.2)),
                this.pad.Right,
                this.pad.Bottom);

            if (!(h < this.GetDefaultPadding().Top))
                break;
        }

        //***********************************************
        if (this.hfwe != null)
        {
            // h tracks the footer's top, starting from the position set when the footer was
            // created.
            h = ((LayoutNode)this.hfwe).Bounds().Top;
            bool relayout;

            while (true)
            {
                //Сбрасываем ссылки на закладки и сноски.
                hfcfs1.Renderer.Clear();
                // paddingTop is where the footer must start to fit its laid-out height above the
                // footer margin.
                this.hfwe.GetPlacement(hfcfs1);

                //Вычисляем top отступ с учетом колонтитулов.
                double paddingTop = pgs.PageHeight - pgs.PageMargins.Footer - ((LayoutNode)this.hfwe).Bounds().Height;

                // The footer would reach within 7.2 of the content top, so it is pinned at that
                // limit and laid out once more there.
                if ((paddingTop <= pad.Top + 7.2))//Колонтитул совпал с контетом.
                {
                    h = pad.Top + 7.2;//Предельное значение.
                    relayout = true;
                    break;
                }
                else if (paddingTop < h)
                {
                    // The footer grew upward. For example, height 792, margin 36 and footer height
                    // 50 give 706 < 756, so it moves to 706 and is laid out again.
                    h = paddingTop;
                    ((LayoutNode)this.hfwe).Bounds(new Rectangle(
                        ((LayoutNode)this.hfwe).Bounds().Left,
                        h,
                        ((LayoutNode)this.hfwe).Bounds().Width,
                        ((LayoutNode)this.hfwe).Bounds().Height));
                }
                else
                {
                    // The footer fits at h. A second layout happens only when it would have room
                    // to start lower than h, and it is then placed at h.
                    relayout = paddingTop != h;
                    break;
                }
            }

            if (relayout)//Повторить компоновку нижнего колонтитула.
            {
                ((LayoutNode)this.hfwe).Bounds(new Rectangle(
                    ((LayoutNode)this.hfwe).Bounds().Left,
                    h,
                    ((LayoutNode)this.hfwe).Bounds().Width,
                    ((LayoutNode)this.hfwe).Bounds().Height));
                this.hfwe.GetPlacement(hfcfs1);
            }
            // The bottom margin grows to cover the footer, for example 792 − 706 = 86, and never
            // shrinks.
            this.pad = new Padding(
                this.pad.Left,
                this.pad.Top,
                this.pad.Right,
                Math.Max(this.pad.Bottom, pgs.PageHeight - h));

        }
        //************************************************

        PaginationContext htm = pc.Clone();
        // Content context with its own renderer plus the entries gathered by the header and footer
        // renderers, and an empty float list.
        htm.Renderer = new WrapLayout(this, false);
        htm.Lines = new List<FloatItem>();
        if (hfcfs != null)
            htm.Renderer.AddAll(hfcfs.Renderer);
        if (hfcfs1 != null)
            htm.Renderer.AddAll(hfcfs1.Renderer);

        bool areAnyFloats = false;

        // Carries floats from earlier pages. With a FootnoteBlock anchor, it starts at that note's
        // index in the anchor page's list, skipping the note if it is finished; otherwise it takes
        // every reference of the previous page's body list.
        if (this.Previous() != null)
        {
            List<FloatReference> aboveFloatsSource;
            int breakingPointNumber = 0;

            FootnoteBlock anchor = (this.bw.PreviousInGroup() as ColumnSeparatorElement).UnlinkPrevious() as FootnoteBlock;
            if (anchor != null)
            {
                aboveFloatsSource = anchor.GetReference().Page.GetBody().Bounds();
                breakingPointNumber = aboveFloatsSource.FindIndex(v => v.Note == anchor.GetReference().Note);

                if (!((LayoutNode)anchor).NeedsContinuation())
                    breakingPointNumber++;
            }
            else
            {
                aboveFloatsSource = (this.Previous() as PageLayout).GetBody().Bounds();
            }

            // Each remaining reference becomes a fresh FloatItem for this page, and areAnyFloats
            // marks that the first section must account for them.
            for (int i = breakingPointNumber; i < aboveFloatsSource.Count; i++)
            {
                areAnyFloats = true;
                //Плавающие объекты, перенесенные с предыдущей страницы.
                htm.Lines.Add(new FloatItem { Reference = aboveFloatsSource[i] });
            }
        }

        // Each pass resets every float item still in play to Pending and unpinned, fills the
        // footnote area until it stops reporting Complete, then lays out the sections.
        while (true)
        {
            foreach (var d in htm.Lines.Where(v => v.State != FloatState.Removed))
            {
                d.State = FloatState.Pending;
                d.Pinned = false;
            }
            htm.HasFloats = areAnyFloats;
            while (this.bw.GetPlacement(htm) == LayoutResult.Complete) ;

            this.LayoutFirst();
            htm.HasFloats = areAnyFloats;
            htm.Sections = sectionAtPage.ParentCollection;

            bool restart = false;
            // Adds one SectionBlock per section starting at sectionAtPage. Once the page has
            // content, it stops before a section that starts on a new page, or a continuous one
            // whose orientation differs from the previous section.
            for (Section section = sectionAtPage; section != null; section = (Section)section.NextSibling)
            {
                if (this.HasChildren() &&
                    (section.PageSetup.SectionStart != SectionStart.Continuous
                    || section.PageSetup.SectionStart == SectionStart.Continuous
                        && section.PreviousSibling != null
                        && section.PreviousSibling is Section
                        && (section.PreviousSibling as Section).PageSetup.Orientation != section.PageSetup.Orientation))
                    break;

                LayoutNode sectionBlock = new SectionBlock(this, section);
                this.AppendChild(sectionBlock);
                LayoutResult result = sectionBlock.GetPlacement(htm);
                // Restart discards this pass and runs the whole loop again.
                if (result == LayoutResult.Restart)
                {
                    restart = true;
                    break;
                }
                if (result == LayoutResult.Rollback)
                {
                    sectionBlock.GetPadding();
                    break;
                }
                // Stops adding sections on overflow or when the block continues on the next page.
                // HasFloats is cleared so only the first section handles carried floats.
                if (result == LayoutResult.Overflow || sectionBlock.NeedsContinuation())
                    break;
                htm.HasFloats = false;
            }
            if (restart)
                continue;

            // Renderer entries that were never placed are dropped and the pass is retried without
            // them.
            bool anyUnlocked = false;
            foreach (var floatLock in htm.Renderer.Values.Where(v => v.State == FloatState.Pending))
            {
                anyUnlocked = true;
                floatLock.State = FloatState.Removed;
            }
            if (anyUnlocked)
                continue;

            // Tunes the last float item still in play, by bisection on Offset between Low and
            // High, when it belongs to this page. With no such item, or one from another page, the
            // layout is accepted.
            int last = htm.Lines.FindLastIndex(v => v.State != FloatState.Removed);
            if (last == -1 || htm.Lines[last].Reference.Page != this)
                break;

            FloatItem target = htm.Lines[last];
            if (target.State == FloatState.Pending)
            {
                // The item did not fit at Offset, which becomes the new upper bound. For example,
                // Low 100 and Offset 300 give High 300 and Offset 200. A span of 2 or less, or a
                // null span, falls back to the last fitting offset or drops the item.
                double? span = target.Offset - target.Low;
                if (span > 2)
                {
                    target.High = target.Offset.Value;
                    target.Offset = (target.Low + target.High) / 2;
                }
                else if (target.LastFit.HasValue)
                {
                    target.Offset = target.LastFit.Value;
                    target.Low = target.High = target.LastFit.Value;
                }
                else
                {
                    target.State = FloatState.Removed;
                }
            }
            else if (target.High - target.Offset.GetValueOrDefault(0) > 2)
            {
                // The item fit, so Offset becomes the lower bound and the last fit, and the next
                // pass tries halfway toward High.
                target.Low = target.Offset.Value;
                target.LastFit = target.Low;
                target.Offset = (target.Low + target.High) / 2;
            }
            else
            {
                // The range is narrow: the item is kept if pinned or if its note already has a
                // footnote block, otherwise it is dropped and the loop repeats.
                if (target.Pinned || this.bw.EnumerateNext(false).Any(v => v.GetReference().Note == target.Reference.Note))
                    break;
                target.State = FloatState.Removed;
            }
        }

        // Records in the footnote body list only the references of this page that ended up Placed
        // or pinned; the next page carries the rest over.
        foreach (var d in htm.Lines.Where(v => v.Reference.Page == this && (v.State == FloatState.Placed || v.Pinned)))
        {
            this.bw.Bounds().Add(d.Reference);
        }
        this.bw.FinishLayout();

        // Footnotes set to appear below text move up to the bottom of the node from the base
        // PreviousInGroup, or to the content top when the page has no children.
        FootnoteBlock firstNote = this.bw.EnumerateNext(false).FirstOrDefault();
        if (firstNote != null && firstNote.GetReference().Section.FootnoteSettings.NoteLocation == NoteLocation.BelowText)
        {
            Rectangle noteBounds = ((LayoutNode)firstNote).Bounds();
            double noteTop;
            if (!this.HasChildren())
                noteTop = GetContentRectangle().Top;
            else
                noteTop = base.PreviousInGroup().Bounds().Bottom;

            ((LayoutNode)firstNote).Bounds(new Rectangle(noteBounds.Left, noteTop, noteBounds.Width, noteBounds.Height));
        }
        return LayoutResult.Complete;
    }
    #endregion

    #region Virtual
    /// <summary>
    /// Draws the container's floating shapes that are either behind text or not, in ascending
    /// ZOrder so higher values paint over lower ones.
    /// </summary>
    void Styling(Canvas canvas, RenderOptions options, Matrix matrix, HeaderFooterContainer container, bool behindText)
    {
        IEnumerable<LayoutNode> floats;
        if (behindText)
            floats = container.EnumerateChildren2(false).Where(v => v is FloatingShapeElement
                && (v as FloatingShapeElement).GetFloatingLayout().WrappingStyle == WrappingStyle.BehindText);
        else
            floats = container.EnumerateChildren2(false).Where(v => v is FloatingShapeElement
                && !((v as FloatingShapeElement).GetFloatingLayout().WrappingStyle == WrappingStyle.BehindText));

        foreach (var node in floats.OrderBy(v => (v as FloatingShapeElement).GetFloatingLayout().ZOrder))
        {
            ((FloatingShapeElement)node).Render(canvas, options, matrix);
        }
    }

    /// <summary>
    /// Same filter for each section block. Options are cloned once so setting Section per block
    /// does not change the caller's object.
    /// </summary>
    void Styling(Canvas canvas, RenderOptions options, Matrix matrix, bool behindText)
    {
        options = options.Clone();
        foreach (SectionBlock block in this.Descendants())
        {
            options.Section = ((LayoutNode)block).GetPadding() as Section;

            IEnumerable<LayoutNode> floats;
            if (behindText)
                floats = block.EnumerateChildren2(false).Where(v => v is FloatingShapeElement
                    && (v as FloatingShapeElement).GetFloatingLayout().WrappingStyle == WrappingStyle.BehindText);
            else
                floats = block.EnumerateChildren2(false).Where(v => v is FloatingShapeElement
                    && !((v as FloatingShapeElement).GetFloatingLayout().WrappingStyle == WrappingStyle.BehindText));

            foreach (var node in floats.OrderBy(v => (v as FloatingShapeElement).GetFloatingLayout().ZOrder))
            {
                ((FloatingShapeElement)node).Render(canvas, options, matrix);
            }
        }
    }

    /// <summary>
    /// Paint order: page fill, then header and footer each with behind-text floats, text and front
    /// floats. After that come body behind-text floats, base content, footnotes, front floats and
    /// finally page borders.
    /// </summary>
    public override void Render(Canvas canvas, RenderOptions options, Matrix matrix)
    {
        //Заливка страницы
        if (this.pgs.PageColor.IsEmpty == false)
        {
            // The four page corners form the polygon filled with the page color.
            Point[] borderpoints = new Point[4];

            Point one = new Point(0, 0);
            borderpoints[0] = one;

            Point two = new Point(((LayoutNode)this).Bounds().Width, 0);
            borderpoints[1] = two;

            Point three = new Point(((LayoutNode)this).Bounds().Width, ((LayoutNode)this).Bounds().Height);
            borderpoints[2] = three;

            Point four = new Point(0, ((LayoutNode)this).Bounds().Height);
            borderpoints[3] = four;

            canvas.FillPolygon(borderpoints, null, this.pgs.PageColor, matrix);
        }

        //Колонтитулы для этой страницы.
        if (this.hfw != null)
        {
            RenderOptions headerOptions = options.Clone();

            // Header drawing uses the section that owns the header's HeaderFooter, not the section
            // of the page content.
            headerOptions.Section = (((LayoutNode)this.hfw).GetPadding() as HeaderFooter).Parent;

            this.Styling(canvas, headerOptions, matrix, this.hfw, true);
            this.hfw.Render(canvas, headerOptions, matrix);
            this.Styling(canvas, headerOptions, matrix, this.hfw, false);
        }

        if (this.hfwe != null)
        {
            RenderOptions footerOptions = options.Clone();

            footerOptions.Section = (((LayoutNode)this.hfwe).GetPadding() as HeaderFooter).Parent;

            this.Styling(canvas, footerOptions, matrix, this.hfwe, true);
            this.hfwe.Render(canvas, footerOptions, matrix);
            this.Styling(canvas, footerOptions, matrix, this.hfwe, false);
        }

        this.Styling(canvas, options, matrix, true);

        base.Render(canvas, options, matrix);

        this.bw.Render(canvas, options, matrix);

        // Border lines are inset by spacing plus half the total width so the stroke stays on the
        // page; spacing 24 and width 4 give 26.
        this.Styling(canvas, options, matrix, false);

        //Границы страницы.
        SingleBorder l = pgs.Borders[SingleBorderType.Left],
            t = pgs.Borders[SingleBorderType.Top],
            r = pgs.Borders[SingleBorderType.Right],
            b = pgs.Borders[SingleBorderType.Bottom];

        //Точки линии холста с учетом отступа от края страницы и половины толщины линии.
        double lx = l.Spacing + l.GetTotalWidth() / 2,
            rx = ((LayoutNode)this).Bounds().Width - r.Spacing - r.GetTotalWidth() / 2,
            ty = t.Spacing + t.GetTotalWidth() / 2,
            by = ((LayoutNode)this).Bounds().Height - b.Spacing - b.GetTotalWidth() / 2;

        //Левый
        ParagraphLayout.DrawBorder(canvas, matrix, new Point[]{
            new Point(lx, ty),
            new Point(lx, by)
        }, l);

        //Верхний
        ParagraphLayout.DrawBorder(canvas, matrix, new Point[]{
            new Point(lx, ty),
            new Point(rx, ty)
        }, t);

        //Правый
        ParagraphLayout.DrawBorder(canvas, matrix, new Point[]{
            new Point(rx, ty),
            new Point(rx, by)
        }, r);

        //Нижний
        ParagraphLayout.DrawBorder(canvas, matrix, new Point[]{
            new Point(lx, by),
            new Point(rx, by)
        }, b);
    }

    /// <summary>
    /// Allows attaching another PageLayout only when both base PreviousInGroup nodes share the same
    /// padding element and the inherited node agrees.
    /// </summary>
    public override bool CanAttach(LayoutNode c)
    {
        PageLayout d = (PageLayout)c;
        if (base.PreviousInGroup().GetPadding() != ((ElementGroup)d).PreviousInGroup().GetPadding())
            return false;
        return base.PreviousInGroup().CanAttach(((ElementGroup)d).PreviousInGroup());
    }

    /// <summary>
    /// A page with no children links nothing. Otherwise the base link is made and the base
    /// PreviousInGroup node is linked to the other page's ElementGroup Bounds() node.
    /// </summary>
    public override void LinkNext(LayoutNode c)
    {
        //Для продления страниц.
        if (!this.HasChildren())
            return;

        base.LinkNext(c);

        base.PreviousInGroup().LinkNext(((ElementGroup)(c as PageLayout)).Bounds());
    }
    #endregion
}
