/*
 * Renders PDF axial and radial shadings into bitmaps that are placed as pictures on the page, and
 * turns gaps and hyperlink runs of a PDF text line into document spaces, tabs, empty paragraphs
 * and formatted characters. The shading method paints the gradient into a bitmap sized to the clip
 * bounds, places it in crop-box coordinates for the page rotation, and appends it to pictures with
 * the next z-order taken from ssy. CreateEmptyParagraphs uses up leftover vertical space with
 * fixed-height empty paragraphs. AddTextPositionWithTabs emits tabs, adding custom tab stops to
 * the paragraph where needed, or falls back to AddTextPositionWithoutTabs, which counts spaces
 * from the space width; ParseHyperlink also uses that method for gaps between chunks. Rounding
 * leftovers are passed by reference to NumericUtils.Round from one call to the next.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;
using PrivovanSoft.Common;
using MatrixMSDNDrawing = PrivovanSoft.Document.Drawing.Matrix;
using PrivovanSoft.Document.Fonts;
namespace PrivovanSoft.Document.Pdf.Reader
{
    internal partial class PdfPageConverter : IRenderListener
    {
        /// <summary>
        /// Handles only AxialShading and RadialShading; any other pattern leaves the bitmap null,
        /// so no picture is added. The clip path fixes the bitmap's size and placement, while the
        /// shading's own matrix and parentMatrix map shading coordinates into that bitmap.
        /// </summary>
        private void _interpolatedAxialAndRadialShading(GraphicsState gs, BasePattern shading,
                                                                  SKPath clippingPath, MatrixMSDNDrawing parentMatrix)
        {
            // Stays null when the shading is of another type or a branch returns early, which
            // skips the picture step at the end.
            SKBitmap b = null;
            // Declared outside the branches because the placement code after them needs the clip
            // bounds.
            SKRect shapeBounds = default(SKRect);

            #region Axial Shading

            if (shading is AxialShading)
            {
                AxialShading axial = shading as AxialShading;
                clippingPath.GetBounds(out shapeBounds);
                float width = Math.Abs(shapeBounds.Width);
                float height = Math.Abs(shapeBounds.Height);
                // Bounds are truncated to whole units, so a clip 0.8 wide gives 0 and the method
                // returns without creating a picture.
                int iWidth = (int)width;
                int iHeight = (int)height;
                if (iWidth == 0 || iHeight == 0)
                    return;
                b = new SKBitmap(iWidth, iHeight);
                SKCanvas g = new SKCanvas(b);
                try
                {
                    // Clear with no colour leaves the bitmap transparent, which is why the picture
                    // is later marked as having transparent pixels.
                    g.Clear();
                    MatrixMSDNDrawing m = new MatrixMSDNDrawing();
                    // m starts as a shift that moves the clip's top-left corner to the bitmap
                    // origin.
                    m.Translate(-shapeBounds.Left, -shapeBounds.Top);

                    using (SKPath path = new SKPath())
                    {
                        path.AddPath(clippingPath, SKPathAddMode.Append);
                        // The clip copy is transformed before m gains the shading and parent
                        // matrices, so the path gets only the shift while the axis points get the
                        // whole chain.
                        path.Transform(m.ToSKMatrix());
                        m.Multiply(axial.GetMatrix(), false);
                        m.Multiply(parentMatrix, false);
                        // coords holds the axis as start x, start y, end x, end y.
                        SKPoint startP = new SKPoint((float)axial.coords[0], (float)axial.coords[1]);
                        SKPoint endP = new SKPoint((float)axial.coords[2], (float)axial.coords[3]);
                        SKPoint[] pts = new SKPoint[] { startP, endP };
                        pts = m.ToSKMatrix().MapPoints(pts);
                        startP = pts[0];
                        endP = pts[1];

                        float lineDistance = Math.Max(width, height);
                        //normalizing
                        float distance = (float)Math.Sqrt((endP.X - startP.X) * (endP.X - startP.X) + (endP.Y - startP.Y) * (endP.Y - startP.Y));
                        float factor = lineDistance;
                        // The axis is extended by lineDistance beyond each end along its own
                        // direction, so the whole bitmap lies between the shader's end points; for
                        // example an axis (0,0) to (10,0) in a 100 by 40 bitmap gives shadeStart
                        // (-100,0) and shadeEnd (110,0).
                        SKPoint shadeStart = new SKPoint(startP.X - factor * (endP.X - startP.X) / distance,
                                                               startP.Y - factor * (endP.Y - startP.Y) / distance);
                        SKPoint shadeEnd = new SKPoint(endP.X + factor * (endP.X - startP.X) / distance,
                                                           endP.Y + factor * (endP.Y - startP.Y) / distance);

                        SKPaint brush = new SKPaint();

                        int numItems = 1000;
                        float[] offsets = new float[numItems];
                        SKColor[] colors = new SKColor[numItems];

                        // Both ratios equal the length added on each side measured in axis
                        // lengths, 100 / 10 = 10 in the example above; the 1000 returned blends
                        // supply the stop positions and colours copied below.
                        BaseShading.ColorBlend[] blends = axial.GetInterpolationColors(numItems,
                                                                                          lineDistance / distance,
                                                                                          lineDistance / distance);
                        for (int i = 0; i < numItems; i++)
                        {
                            offsets[i] = blends[i].position;
                            colors[i] = blends[i].color.ToSKColor();
                        }

                        brush.Shader = SKShader.CreateLinearGradient(
                            shadeStart,
                            shadeEnd,
                            colors,
                            offsets,
                            SKShaderTileMode.Clamp
                            );
                        // Flips the canvas vertically so drawing uses a y-up system with its
                        // origin at the bitmap's bottom-left corner.
                        g.Translate(0, shapeBounds.Height);
                        g.Scale(1, -1);
                        SKPath p = new SKPath();
                        if (axial.bBox != SKRect.Empty)
                        {
                            p.AddRect(axial.bBox, SKPathDirection.Clockwise);
                            p.Transform(m.ToSKMatrix());
                        }
                        else
                            p.AddRect(new SKRect(0, 0, iWidth, iHeight), SKPathDirection.Clockwise);
                        SKRegion regionBBox = new SKRegion(p);
                        // Fills the shifted clip with the gradient; pixels outside it stay
                        // transparent.
                        g.DrawPath(path, brush);
                    }
                }
                finally
                {
                    // The canvas is released even if drawing throws; the bitmap b is kept for the
                    // picture.
                    g.Dispose();
                }
            }

            #endregion

            #region Radial Shading

            else if (shading is RadialShading)
            {
                RadialShading radial = shading as RadialShading;
                clippingPath.GetBounds(out shapeBounds);
                float width = Math.Abs(shapeBounds.Width);
                float height = Math.Abs(shapeBounds.Height);
                int iWidth = (int)width;
                int iHeight = (int)height;
                if (iWidth == 0 || iHeight == 0)
                    return;
                b = new SKBitmap(iWidth, iHeight);
                SKCanvas g = new SKCanvas(b);
                try
                {
                    g.Clear();

                    MatrixMSDNDrawing m = new MatrixMSDNDrawing();
                    m.Translate(-shapeBounds.Left, -shapeBounds.Top);

                    using (SKPath path = new SKPath())
                    {
                        path.AddPath(clippingPath, SKPathAddMode.Append);
                        path.Transform(m.ToSKMatrix());
                        m.Multiply(radial.GetMatrix(), false);
                        m.Multiply(parentMatrix, false);
                        // coords[0] and coords[1] are the start circle's centre, mapped as a point
                        // so the translation part of m applies.
                        SKPoint[] pts = new SKPoint[]
                                                 {
                                                     new SKPoint((float)radial.coords[0], (float)radial.coords[1])
                                                 };
                        pts = m.ToSKMatrix().MapPoints(pts);
                        SKPoint centerStart = pts[0];

                        // coords[2] and coords[5] are the two radii; they are mapped as vectors,
                        // so only the scale and rotation of m change their lengths.
                        pts = new SKPoint[]
                                  {
                                      new SKPoint((float)radial.coords[2], 0),
                                      new SKPoint((float)radial.coords[5], 0)
                                  };
                        pts = m.ToSKMatrix().MapVectors(pts);

                        // For a matrix that scales by 2, radii 5 and 20 become 10 and 40.
                        float endRadius1 = (float)Math.Sqrt(pts[0].X * pts[0].X + pts[0].Y * pts[0].Y);
                        float endRadius2 = (float)Math.Sqrt(pts[1].X * pts[1].X + pts[1].Y * pts[1].Y);

                        // With those numbers outerRadius is 40, innerRadius 10 and radialWidth 30.
                        float outerRadius = Math.Max(endRadius1, endRadius2);
                        float innerRadius = Math.Min(endRadius1, endRadius2);
                        float radialWidth = Math.Abs(endRadius2 - endRadius1);

                        SKPaint brush = new SKPaint();

                        int numItems = 1000;
                        float[] offsets = new float[numItems];
                        SKColor[] colors = new SKColor[numItems];

                        Color background;
                        // Passes innerRadius / radialWidth, 10 / 30 in the example, and also
                        // receives a background colour, which may be empty.
                        BaseShading.ColorBlend[] blends = radial.GetInterpolationColors(numItems, innerRadius / radialWidth, out background);
                        for (int i = 0; i < numItems; i++)
                        {
                            offsets[i] = blends[i].position;
                            // Colours are written in reverse order while the offsets keep their
                            // order, so the first blend's colour lands on the last offset.
                            colors[numItems - i - 1] = blends[i].color.ToSKColor();
                        }

                        // The gradient is centred on the mapped start centre and reaches
                        // outerRadius; with Clamp, points beyond it take the last colour.
                        brush.Shader = SKShader.CreateRadialGradient(
                            new SKPoint(centerStart.X, centerStart.Y),
                            outerRadius,
                            colors,
                            offsets,
                            SKShaderTileMode.Clamp);

                        g.Translate(0, shapeBounds.Height);
                        g.Scale(1, -1);

                        SKPath p = new SKPath();
                        if (radial.bBox != SKRect.Empty)
                        {
                            p.AddRect(radial.bBox, SKPathDirection.Clockwise);
                            p.Transform(m.ToSKMatrix());
                        }
                        else
                        {
                            p.AddRect(new SKRect(0, 0, iWidth, iHeight), SKPathDirection.Clockwise);
                        }

                        SKRegion region = new SKRegion(p);

                        // A returned background fills the inner disc of innerRadius around the
                        // centre; otherwise the shading's own background fills the whole clip; the
                        // gradient is painted over either.
                        if (!background.IsEmpty)
                        {
                            using (SKPath ellipseInner = new SKPath())
                            {
                                ellipseInner.AddOval(new SKRect(
                                    centerStart.X - innerRadius, centerStart.Y - innerRadius,
                                    centerStart.X + innerRadius, centerStart.Y + innerRadius),
                                    SKPathDirection.Clockwise);
                                new SKRegion(region).SetPath(ellipseInner);
                                g.DrawPath(ellipseInner, new SKPaint() { Color = background.ToSKColor() });
                            }
                        }
                        else if (!radial.background.IsEmpty)
                        {
                            g.DrawPath(path, new SKPaint() { Color = radial.background.ToSKColor() });
                        }
                        g.DrawPath(path, brush);
                    }
                }
                finally
                {
                    g.Dispose();
                }
            }

            #endregion

            // Places the bitmap in crop-box-relative coordinates; each rect is built with top
            // above bottom, as in a y-up system.
            if (b != null)
            {
                CPicture pic = new CPicture(b);

                // The rotation cases swap or mirror the axes; any rotation other than 90, 180 or
                // 270 falls through to the unrotated case.
                switch (pageRotation)
                {
                    default:
                    case 0:
                        // Clip bounds (100,200)-(300,250) with a crop box at the origin give left
                        // 100, top 250, right 300, bottom 200.
                        pic.Bounds = new SKRect(shapeBounds.Left - cropBox.Left,
                                               shapeBounds.Bottom - cropBox.Top,
                                               shapeBounds.Left - cropBox.Left + shapeBounds.Width,
                                               shapeBounds.Bottom - cropBox.Top - shapeBounds.Height);
                        break;

                    case 90:
                        // At 90 degrees the left edge comes from the clip's top and the top edge
                        // mirrors the clip's left against the crop width, so width and height swap
                        // roles.
                        pic.Bounds = new SKRect(shapeBounds.Top - cropBox.Top,
                            cropBox.Width - (shapeBounds.Left - cropBox.Left),
                            shapeBounds.Top - cropBox.Top + shapeBounds.Height,
                            cropBox.Width - (shapeBounds.Left - cropBox.Left) - shapeBounds.Width);
                        break;
                    case 180:
                        // At 180 degrees both axes are mirrored inside the crop box.
                        pic.Bounds = new SKRect(cropBox.Width - shapeBounds.Left - shapeBounds.Width + cropBox.Left,
                                               cropBox.Height - shapeBounds.Top + cropBox.Top,
                                               cropBox.Width - shapeBounds.Left + cropBox.Left,
                                               cropBox.Height - shapeBounds.Top + cropBox.Top - shapeBounds.Height);
                        break;

                    case 270:
                        // At 270 degrees the left edge mirrors the clip's bottom against the crop
                        // height and the vertical edges follow the clip's left and right.
                        pic.Bounds = new SKRect(cropBox.Height - shapeBounds.Bottom + cropBox.Top,
                                               shapeBounds.Left + shapeBounds.Width - cropBox.Left,
                                               cropBox.Height - shapeBounds.Bottom + cropBox.Top + shapeBounds.Height,
                                               shapeBounds.Left - cropBox.Left);
                        break;
                }

                pic.HasTransparentPixels = true;

                // Post-increment gives this picture the current ssy and the next picture one more.
                pic.ZOrder = (ssy++);

                pictures.AddItem(pic);
            }
        }

        /// <summary>
        /// Spends the vertical space held in bottom on empty paragraphs whose exact line spacing
        /// and font size step down from fromBottom to fromTop, and returns how many paragraphs it
        /// added. bottom is reduced by what was placed; a remainder of 0.05 or more becomes space
        /// after the last paragraph, or, when none was added and putOne is set, one extra small
        /// paragraph.
        /// </summary>
        protected int CreateEmptyParagraphs(BlockCollection content, ref double bottom, int fromBottom, int fromTop, bool putOne)
        {
            // The paragraph mark of the last block, when it is a paragraph, supplies the font for
            // the new empty paragraphs.
            Paragraph lastParagraph = content.LastOrDefault() as Paragraph;
            CharacterFormatData charData;
            if (lastParagraph == null)
            {
                charData = new CharacterFormatData();
                charData.FontNameASCII = DefaultFontFamilies.DefaultFamily.Name;
                charData.FontNameComplexScript = charData.FontNameASCII;
                charData.FontNameEastAsian = charData.FontNameASCII;
                charData.FontNameHighANSI = charData.FontNameASCII;
            }
            else
            {
                charData = lastParagraph.CharacterFormatForParagraphMark.GetDirectData().Clone();
                // Colour, bold, italic and underline are reset so the empty marks keep only font
                // names and other settings.
                charData.FontColor = Color.Empty;
                charData.Italic = false;
                charData.Bold = false;
                charData.UnderlineStyle = UnderlineType.None;
            }

            // One format object is reused for every paragraph, and each paragraph receives its own
            // clone.
            ParagraphFormatData paragraphData = new ParagraphFormatData();
            int emptyParagraphCount = 0;
            Paragraph p = null;
            // Largest sizes are used first: bottom 25 with sizes 12 down to 1 gives two paragraphs
            // of 12 (13, then 1 left) and one of 1, leaving 0 and returning 3.
            for (int i = fromBottom; i >= fromTop; i--)
            {
                while (bottom >= i)
                {
                    p = new Paragraph(_document);
                    content.Add(p);
                    paragraphData.LineSpacingRule = LineSpacingRule.Exactly;
                    paragraphData.LineSpacing = i;
                    paragraphData.SpaceAfter = 0;
                    paragraphData.SpaceBefore = 0;
                    p.ParagraphFormat.SetDirectData(paragraphData.Clone());
                    charData.Size = i;
                    p.CharacterFormatForParagraphMark.SetDirectData(charData.Clone());
                    emptyParagraphCount++;
                    bottom -= i;
                }
            }

            // Remainders under 0.05 are dropped without adding any spacing.
            if (bottom >= 0.05)
            {
                // With no paragraph from the loop, a small paragraph is added only when putOne is
                // set; otherwise the remainder is left in bottom.
                if (p == null)
                {
                    if (putOne)
                    {
                        p = new Paragraph(_document);
                        content.Add(p);
                        // The font size follows NumericUtils.Round49 of the remainder but is never
                        // below 1.
                        charData.Size = Math.Max(1, NumericUtils.Round49(bottom));
                        p.CharacterFormatForParagraphMark.SetDirectData(charData.Clone());
                        paragraphData.LineSpacingRule = LineSpacingRule.Exactly;
                        double rest = 0;
                        // The line spacing takes the rounded remainder, and what the rounding
                        // leaves becomes the new bottom.
                        paragraphData.LineSpacing = NumericUtils.Round(20, bottom, ref rest);
                        bottom = rest;
                        paragraphData.SpaceAfter = 0;
                        paragraphData.SpaceBefore = 0;
                        p.ParagraphFormat.SetDirectData(paragraphData.Clone());
                        emptyParagraphCount++;
                    }
                }
                else
                {
                    // paragraphData still holds the last loop size, so reapplying it to p keeps
                    // that paragraph's line spacing and only adds SpaceAfter.
                    double rest = 0;
                    paragraphData.SpaceAfter = NumericUtils.Round(20, bottom, ref rest);
                    bottom = rest;
                    paragraphData.SpaceBefore = 0;
                    p.ParagraphFormat.SetDirectData(paragraphData.Clone());
                }
            }
            return emptyParagraphCount;
        }

        /// <summary>
        /// Emits blank text positions covering width, counted in defaultWidth, the width of one
        /// space at the current size. With KeepCharScaleAndSpacing the last position carries
        /// character spacing so the total matches width; otherwise only a whole count is emitted,
        /// at least one. bottom here is the rounding leftover handed to NumericUtils.Round.
        /// </summary>
        private void AddTextPositionWithoutTabs(TextStringBuilder chunkBuilder, TrueTypeFont defaultFont, CharacterFormatData charData, float defaultWidth, float width, ref double bottom)
        {
            // Without a font or without space metrics, the installed default family is used in the
            // style matching bold and italic, and the space width is recomputed from it.
            if (defaultFont == null || defaultFont.GetMetrics(' ') == null)
            {
                if (charData.Bold.GetValueOrDefault() && charData.Italic.GetValueOrDefault())
                    defaultFont = DocumentCore.InstalledFonts.DefaultFamily.BoldItalic;
                else if (charData.Bold.GetValueOrDefault())
                    defaultFont = DocumentCore.InstalledFonts.DefaultFamily.Bold;
                else if (charData.Italic.GetValueOrDefault())
                    defaultFont = DocumentCore.InstalledFonts.DefaultFamily.Italic;
                else
                    defaultFont = DocumentCore.InstalledFonts.DefaultFamily.Regular;

                // Works on a copy so the font names set below don't reach the caller's format.
                charData = charData.Clone();

                charData.FontNameASCII = defaultFont.FontFamily;
                charData.FontNameComplexScript = defaultFont.FontFamily;
                charData.FontNameEastAsian = defaultFont.FontFamily;
                charData.FontNameHighANSI = defaultFont.FontFamily;

                // An unset size counts as 1.
                defaultWidth = (float)(defaultFont.GetCharWidth(' ') * (float)charData.Size.GetValueOrDefault(1));
            }
            // Truncates: width 14 with defaultWidth 3 gives 4.
            int count = (int)(width / defaultWidth);
            if (_options.KeepCharScaleAndSpacing)
            {
                // Runs of more than three spaces are emitted at natural width and only the
                // remainder is adjusted: width 14 and defaultWidth 3 give 4 spaces and then one
                // space of spacing -1 for the last 2 units. With width 10, count 3 is too small,
                // so one space gets spacing of about 7.
                if (count > 3)
                {
                    charData.Spacing = 0;
                    chunkBuilder.AddTextPosition(count, charData);
                    width %= defaultWidth;
                }

                if (width > 0)
                {
                    // Spacing is width minus one space, negative when the remainder is narrower
                    // than a space.
                    charData.Spacing = NumericUtils.Round(20, width - defaultWidth, ref bottom);
                    chunkBuilder.AddTextPosition(1, charData);
                }
            }
            else
            {
                if (width > 0)
                {
                    if (count > 0)
                        chunkBuilder.AddTextPosition(count, charData);
                    else
                        chunkBuilder.AddTextPosition(1, charData);
                }
            }
        }

        /// <summary>
        /// Fills the gap from absoluteLeft to width on a line with a tab when it is wide enough,
        /// otherwise with spaces through AddTextPositionWithoutTabs. The tab reuses a custom tab
        /// stop at or after the current position when one lines up, or adds a new left tab stop to
        /// paragraphFormat, and tabStopValue records for each stop the smallest start position that
        /// used it.
        /// </summary>
        private void AddTextPositionWithTabs(TextStringBuilder chunkBuilder, ParagraphFormat paragraphFormat, TrueTypeFont defaultFont, CharacterFormatData charData, CFrame parseState, CParagraph paragraphProp, CTextLine line, Dictionary<TabStop, double> tabStopValue, float defaultWidth, float absoluteLeft, float width,
            bool keepLineLocation, ref double bottom)
        {
            // When the line location isn't kept, absoluteLeft is shifted by the gap between the
            // paragraph's left indent and the line's left edge.
            if (!keepLineLocation)
                absoluteLeft -= paragraphProp.LeftIndent - line.Left;

            float widthText;
            // Loops only to place an optional first tab up to the left indent, then rechecks the
            // rest of the gap.
            for (;;)
            {
                widthText = width - absoluteLeft;
                // Gaps no wider than vmergenotexactdist, or holding three space widths or fewer,
                // get spaces instead of a tab.
                if ((widthText > vmergenotexactdist) && ((int)(widthText / defaultWidth) > 3))
                {
                    // When the text starts before the left indent and the gap reaches it, a tab
                    // moves the position to the indent before the rest is measured.
                    if (keepLineLocation && (absoluteLeft < paragraphProp.LeftIndent) && (width >= paragraphProp.LeftIndent))
                    {
                        chunkBuilder.AddSpecialCharacter(SpecialCharacterType.Tab, charData);
                        absoluteLeft = paragraphProp.LeftIndent;
                    }
                    else
                        break;
                }
                else
                {
                    AddTextPositionWithoutTabs(chunkBuilder, defaultFont, charData, defaultWidth, widthText, ref bottom);
                    return;
                }
            }


            // Both positions are measured from the frame's left edge and rounded by
            // NumericUtils.Round with 20, so they can be compared with tab stop positions.
            double currentPosition = NumericUtils.Round(20, absoluteLeft - parseState.Left);
            double nextPosition = NumericUtils.Round(20, width - parseState.Left);

            // Only the first custom tab at or after currentPosition decides the outcome; every
            // path inside returns.
            foreach (TabStop ts in paragraphFormat.Tabs.GetCustomTabs())
            {
                // tabStopValue needs an entry for every custom tab; a missing one makes the
                // indexer throw.
                if (ts.Position >= currentPosition)
                {
                    //there are some custom tab stop are after curretPosition
                    double currentValue = tabStopValue[ts];

                    // When the gap ends before the point this tab was first used from, a new stop
                    // is added at nextPosition instead.
                    if (nextPosition < currentValue)
                    {
                        //if the tab at nextPosition is before the nearest custom tab then create new custom tab.
                        TabStop newTabStop = new TabStop(nextPosition, TabStopAlignment.Left);
                        // Adding to the tabs here is safe for the loop, since the method returns
                        // right after without enumerating further.
                        paragraphFormat.Tabs.Add(newTabStop);
                        tabStopValue[newTabStop] = currentPosition;
                    }
                    else
                    {
                        // When the gap's end is more than 1 unit away from this stop, a tab would
                        // land in the wrong place, so spaces are used.
                        if (Math.Abs(nextPosition - ts.Position) > 1)
                        {
                            AddTextPositionWithoutTabs(chunkBuilder, defaultFont, charData, defaultWidth, widthText, ref bottom);
                            return;
                        }

                        // Keeps the earliest start position that has used this stop.
                        tabStopValue[ts] = Math.Min(currentValue, currentPosition);
                    }

                    chunkBuilder.AddSpecialCharacter(SpecialCharacterType.Tab, charData);
                    // Clears the rounding leftover, since after a tab the text position comes from
                    // the tab stop rather than from summed widths.
                    bottom = 0;
                    return;
                }
            }


            //there are no more custom tab stops left in the current paragraph.
            TabStop newTabStop2 = new TabStop(nextPosition, TabStopAlignment.Left);
            // No custom tab lies at or after the current position, so a new left stop at the gap's
            // end is added and used.
            paragraphFormat.Tabs.Add(newTabStop2);
            tabStopValue[newTabStop2] = currentPosition;
            chunkBuilder.AddSpecialCharacter(SpecialCharacterType.Tab, charData);
            // As above, the rounding leftover restarts after a tab.
            bottom = 0;
        }

        /// <summary>
        /// Builds one Hyperlink from consecutive chunks sharing the first chunk's URI action,
        /// writing their characters and gaps into its display inlines. On return i points at the
        /// first chunk after the link or at ItemsCount, and font and charData hold the last chunk's
        /// values.
        /// </summary>
        private Hyperlink ParseHyperlink(CTextLine l, ref int i, ref TrueTypeFont font, ref CharacterFormatData charData)
        {
            URIAction u = (l[i] as CChunk).Uri;
            // Anchor actions become bookmark links; others keep the URI.
            Hyperlink result = new Hyperlink(this._document, u.URIOrAnchor) { IsBookmarkLink = u.IsAnchor };
            // The builder writes straight into the hyperlink's DisplayInlines.
            TextStringBuilder chunkBuilder = new TextStringBuilder(_document, result.DisplayInlines, this._options.KeepCharScaleAndSpacing);
            // The rounding leftover starts at zero for each hyperlink and is shared by all its
            // spacing, scaling and space calculations.
            double spaceAccumulator = 0;
            // Chunks belong to the link while their Uri is the same action as the first, compared
            // with ==.
            while (i < l.ItemsCount && (l[i] as CChunk).Uri == u)
            {
                var c = l[i] as CChunk;
                font = c.PdfFont.DocumentFont;
                // A forced-bold chunk switches to the bold face of the same family when one is
                // installed, and otherwise keeps its font.
                if (c.ForceBold)
                {
                    var newFont = DocumentCore.InstalledFonts.FindOrDefault(font.FullFontFamily,
                                                                                       true,
                                                                                        font.IsItalic,
                                                                                       false,
                                                                                       false, null, null);

                    font = newFont == null ? font : newFont;
                }
                charData.FontNameASCII = font.FullFontFamily;
                charData.FontNameComplexScript = font.FullFontFamily;
                charData.FontNameEastAsian = font.FullFontFamily;
                charData.FontNameHighANSI = font.FullFontFamily;

                charData.Size = Math.Max(1, c.FontSize);

                charData.Bold = font.IsBold;
                charData.Italic = font.IsItalic;
                charData.UnderlineStyle = c.Underline;
                charData.Strikethrough = c.Strikeout;
                charData.FontColor = c.ForeColor;
                charData.Outline = c.Outline;
                // Vertical position is the chunk's baseline offset from the line baseline, rounded
                // by NumericUtils.Round with 2.
                charData.Position = NumericUtils.Round(2, c.Baseline - l.baseline);
                charData.Scaling = 100;
                charData.Spacing = 0;

                double defaultWidth = c.PdfFont.GetSpaceWidth(c.FontSize);
                float pdfDefaultWidth = c.PdfFont.GetPdfSpaceWidth(c.FontSize);
                float spaceLocation = 0;
                float nextSpaceLocation = 0;

                // A filled-space chunk starts a run: following filled-space chunks with identical
                // font, size, decoration, colour and baseline that touch or overlap it are merged
                // into one width.
                if (c.IsFilledSpace)
                {
                    i++;
                    float right = c.Right;

                    while (i < l.ItemsCount)
                    {
                        var c2 = l[i] as CChunk;
                        if (c2.Left > right)
                        {
                            // A gap no wider than one space is absorbed into the run; a wider one
                            // is recorded as a separate space to emit after the run.
                            if (c2.Left - right <= defaultWidth)
                            {
                                right = c2.Left;
                                break;
                            }

                            spaceLocation = right;
                            nextSpaceLocation = c2.Left;
                            break;
                        }

                        if (!c2.IsFilledSpace ||
                            c2.PdfFont != c.PdfFont ||
                            c2.FontSize != c.FontSize ||
                            c2.Underline != c.Underline ||
                            c2.Strikeout != c.Strikeout ||
                            c2.ForeColor != c.ForeColor ||
                            c2.Baseline != c.Baseline)
                            break;

                        right = c2.Right;
                        i++;
                    }

                    // The merged run becomes blank positions from the first chunk's left to right.
                    AddTextPositionWithoutTabs(chunkBuilder, font, charData, (float)defaultWidth, right - c.Left, ref spaceAccumulator);
                    // The inner loop already moved i to the first unmerged chunk; stepping back
                    // offsets the i++ at the end of the outer loop.
                    i--;
                }
                else
                {
                    // The next chunk is read even if it belongs to another link, only to measure
                    // the gap after this character.
                    if (i < l.ItemsCount - 1)
                    {
                        var c2 = (CChunk)l[i + 1];

                        double difference = c2.Left - c.Right;

                        // A positive gap becomes a space when it reaches the PDF space width times
                        // spacefactor, or when it falls at a word boundary before text that isn't
                        // a filled space.
                        if (difference > 0 &&
                            ((difference >= pdfDefaultWidth * spacefactor) ||
                             ((c2.FirstInWord || c.LastInWord) && !c2.IsFilledSpace)))
                        {
                            spaceLocation = c.Right;
                            nextSpaceLocation = c2.Left;
                        }
                        else if (_options.KeepCharScaleAndSpacing)
                        {
                            // Smaller or negative gaps are kept as character spacing on this
                            // character.
                            charData.Spacing = NumericUtils.Round(20, difference, ref spaceAccumulator);
                        }
                    }

                    double scaleDifference = 0;
                    // The PDF width is compared with the document font's width: PDF 5.52 against 5
                    // gives 110.4%, so Scaling is 110 and the leftover 0.02 goes into
                    // scaleDifference. Ratios 20 or more away from 100% keep Scaling 100 and pass
                    // the whole difference.
                    if (_options.KeepCharScaleAndSpacing)
                    {
                        double charWidthPDF = c.Width;
                        double charWidthWord = font.GetCharWidth(c.chunk) * c.FontSize;
                        if (charWidthWord != 0)
                        {
                            double scaling = charWidthPDF / charWidthWord * 100;
                            if (Math.Abs(100 - scaling) < 20)
                            {
                                int scale = (int)Math.Round(scaling);
                                charData.Scaling = scale;
                                double scaleRoundDifference = charWidthPDF - (charWidthWord * scale / 100);
                                scaleDifference = NumericUtils.Round(20, scaleRoundDifference, ref spaceAccumulator);
                            }
                            else
                            {
                                double scaleRoundDifference = charWidthPDF - charWidthWord;
                                scaleDifference = NumericUtils.Round(20, scaleRoundDifference, ref spaceAccumulator);
                            }
                        }
                    }

                    // Characters outside the basic plane are written as their two UTF-16 code
                    // units with the same format and width adjustment.
                    if (c.IsSurrogatePair)
                    {
                        var cs = CharUtils.UnicodeToSurrogatePair(c.chunk);
                        chunkBuilder.AddCharacterCode(cs[0], charData, scaleDifference);
                        chunkBuilder.AddCharacterCode(cs[1], charData, scaleDifference);
                    }
                    else
                    {
                        chunkBuilder.AddCharacterCode((char)c.chunk, charData, scaleDifference);
                    }
                }

                // A recorded gap is written as spaces after the character.
                if (spaceLocation != nextSpaceLocation)
                {
                    // Underline, style, outline, spacing and scaling are cleared so they don't
                    // show on the spaces; each is reassigned for the next chunk.
                    charData.UnderlineStyle = UnderlineType.None;
                    charData.Italic = false;
                    charData.Bold = false;
                    charData.Outline = false;
                    charData.Spacing = 0;
                    charData.Scaling = 100;
                    AddTextPositionWithoutTabs(chunkBuilder, font, charData, (float)defaultWidth, nextSpaceLocation - spaceLocation, ref spaceAccumulator);
                }

                i++;
            }
            // Flushes the formatted text collected for the link before it is returned.
            chunkBuilder.CloseFormattedText();
            if (this._options.KeepCharScaleAndSpacing)
                chunkBuilder.AddTextPosition();

            return result;
        }
    }
}
