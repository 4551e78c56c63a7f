/*
 * Lays out shaped text lines and images as child objects of a group, and copies, styles and writes
 * that group. DrawAt, DrawWithMatrix and DrawLineAt pass lines to ApplyLines and ApplyLine, which
 * hand each line to LayoutSegment. LayoutSegment walks embedding levels recursively and calls
 * LayoutGlyphs for left-to-right spans or LayoutGlyphsReversed for right-to-left ones, and both
 * end in AppendRun, which appends one PathLengthTable per run to the children list. The matrix
 * passed down carries the pen position, and each step advances it by the width it consumed.
 * BuildLayout instead renders the group through SkiaRenderer and builds a TextRun3 from the layers
 * it produces.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Container with primitive graphic objects: pictures, lines, rectangles, pathes, etc.
/// </summary>
internal class ChartLayout : StyledObject2
{
    /// <summary>
    /// Child objects in the order WriteStyle emits them; created with this group as owner, returned
    /// by Key(), and appended to by the layout and draw methods below.
    /// </summary>
    private readonly ElementList children;

    internal ChartLayout(Document4 g, ElementProperties graphicsState = null) : base(g, graphicsState)
    {
        this.children = new ElementList(this);
    }

    public override StateKind Refresh
    {
        get { return StateKind.GroupObject; }
    }

    public override Rectangle ReadStyle
    {
        get
        {
            var matrix = this.GetFormat();

            // Merges the children's ReadStyle rectangles through GraphTraversal.Z and maps the
            // result through this group's own format; when Z yields null, the default Rectangle is
            // transformed instead.
            Rectangle? clipBounds = GraphTraversal.Z(this.children.OfType<StyledObject2>().Select(go => go.ReadStyle));
            return matrix.TransformQuad(clipBounds ?? default(Rectangle));
        }
    }

    /// <summary>
    /// Represents container with primitive graphic objects: pictures, lines, rectangles, pathes, etc.
    /// </summary>
    public ElementList Key()
    {
        return this.children;
    }

    /// <summary>
    /// Wraps one glyph run in a PathLengthTable, sets its dyf list to the font resource (marked
    /// read-only) followed by the format's jqz() value, and appends it as the last child.
    /// </summary>
    private void AppendRun(GlyphRun gframe, GlyphFormat letter, StyleBase font, Matrix2D matrix)
    {
        PathLengthTable newText = new PathLengthTable(((LayoutNode3)this).Key(), gframe);
        NodeList2 seq = NodeList2.GetEmpty();
        seq.Add(((DeferredBase)font).GetOrCreateResult().WithReadOnly(true));
        seq.Add(NumericValue.FromDouble(letter.jqz()));
        ((StyledObject2)newText).Key().u.dyf = seq;
        // A C() of zero skips the skew, leaving the matrix as passed.
        if (letter.C() != 0)
        {
            matrix.Skew(letter.C(), 0);
        }

        newText.SetFormat(matrix);
        ((StyledObject2)newText).Key().m = BooleanValue.u();
        ElementProperties state = ((StyledObject2)newText).Key();
        // The y and K properties stay null when the format's values equal the defaults in
        // ElementProperties.gzk and ChangeSet.dxv, so only differing values are set on the run.
        state.y = Object.Equals(ElementProperties.gzk.y.Value, letter.jra()) ? (ColorValue?)null : letter.jra();
        ((StyledObject2)newText).Key().u.K = Object.Equals(ChangeSet.dxv.K.Z(), letter.u()) ? null : NumericValue.FromDouble(letter.u());
        this.Key().AddLast(newText);
    }

    /// <summary>
    /// Emits glyphs in [positionStart, positionEnd) left to right, moving initialtextMatrix forward
    /// by each advance. Glyphs whose jhc() is true produce nothing and add no advance here. Runs
    /// are cut wherever the GlyphFormat changes or ResolveEncoding returns a different font object,
    /// because each AppendRun call carries one format and one font.
    /// </summary>
    private void LayoutGlyphs(TextLine2 ts, Matrix2D initialtextMatrix, int positionStart, int positionEnd)
    {
        int position;
        double ly;
        double bounds;
        List<VisitableNode> textItems = new List<VisitableNode>();
        List<char> glyphs = new List<char>();
        while (positionStart < positionEnd)
        {
            if (ts.Glyphs()[positionStart].jhc())
            {
                positionStart++;
                continue;
            }

            position = positionStart;
            GlyphFormat textStyle = ts.Glyphs()[positionStart].jhf();
            FontSubsetter subsetter = ((LayoutNode3)this).Key().GetResources().Z(textStyle.Z(), true, true);
            StyleBase fontInfo = subsetter.ResolveEncoding(ts.Glyphs()[positionStart].jhb(), ts.Glyphs()[positionStart].Z());
            do
            {
                // Grows the run until positionEnd, a jhc() glyph, a change of format, or a glyph
                // whose resolved font differs by reference from fontInfo; position then marks the
                // run's exclusive end.
                if (++position == positionEnd || ts.Glyphs()[position].jhc() || !textStyle.Equals(ts.Glyphs()[position].jhf()))
                    break;
            } while (fontInfo == subsetter.ResolveEncoding(ts.Glyphs()[position].jhb(), ts.Glyphs()[position].Z()));

            while (positionStart < position)
            {
                // A glyph with several placements, or whose single placement has Z() equal to
                // zero, is drawn one placement at a time inside a container whose dictionary holds
                // the glyph's source text under Symbol.h.
                if (ts.Glyphs()[positionStart].Z().Length > 1 ||
                    ts.Glyphs()[positionStart].Z()[0].Z() == 0)
                {
                    HashDictionary xd = HashDictionary.CreateDefault();
                    StringValue textValue = StringValue.Z(new string(TextIterators.ToCharSequence(ts.Glyphs()[positionStart].jhb())
                        .ToArray()));
                    xd[Symbol.h] = textValue;
                    this.Key().AddLast(new ContainerState(((LayoutNode3)this).Key(), ContainerKind.Start, new Name2(EmbeddedStrings.GetString(-1351951864)), FlagWrapper.Wrap(xd)));
                    // The glyph's jhi() offset shifts the pen before its first placement.
                    initialtextMatrix.Translate(ts.Glyphs()[positionStart].jhi(), 0);
                    foreach (GlyphPlacement glyphIndex in ts.Glyphs()[positionStart].Z())
                    {
                        // Each placement is drawn at the pen moved by its u() and C(); laq() then
                        // advances the pen for the next placement.
                        Matrix2D matrix = initialtextMatrix;
                        matrix.Translate(glyphIndex.u(), glyphIndex.C());
                        this.AppendRun(
                            GlyphRun.Z(fontInfo.Parse(new char[] { (char)glyphIndex.Z() })),
                            textStyle, fontInfo, matrix);
                        initialtextMatrix.Translate(glyphIndex.laq(), 0);
                    }

                    // After the placements the format's y() is added to the pen, the same trailing
                    // term LayoutSegment counts in each glyph's width.
                    ly = ts.Glyphs()[positionStart].jhf().y();
                    initialtextMatrix.Translate(ly, 0);
                    positionStart++;
                    // Closes the container opened above for this glyph.
                    this.Key().AddEnd(null);
                }
                else
                {
                    // Builds one run from consecutive single-placement glyphs; bounds collects its
                    // width so the pen moves once after AppendRun.
                    textItems.Clear();
                    glyphs.Clear();
                    bounds = 0;
                    int start = positionStart;
                    // String of glyphIndex
                    while ((positionStart < position) &&
                           (ts.Glyphs()[positionStart].Z().Length == 1))
                    {
                        // The gap before a glyph is its jhi() plus the previous glyph's trailing
                        // y(); the first glyph of this run has no previous term.
                        double initOffset = ts.Glyphs()[positionStart].jhi() +
                                            (positionStart <= start ? 0 : ts.Glyphs()[positionStart - 1].jhf().y());
                        if (initOffset != 0)
                        {
                            // Pending characters are flushed first so the adjustment lands between
                            // the two strings it separates.
                            if (glyphs.Count > 0)
                            {
                                textItems.Add(fontInfo.Parse(glyphs.ToArray()));
                                glyphs.Clear();
                            }

                            // A gap after existing items becomes a number in thousandths of jqz(),
                            // negated: a gap of 2 with jqz() 10 gives -200. A gap before any item
                            // moves the matrix instead and is not counted in bounds.
                            if (textItems.Count > 0)
                            {
                                textItems.Add(NumericValue.FromDouble(-initOffset / textStyle.jqz() * 1000));
                                bounds += initOffset;
                            }
                            else
                            {
                                initialtextMatrix.Translate(initOffset, 0);
                            }
                        }

                        // FontBase fonts take every code from jhb() as a character; any other font
                        // takes the single jhe().Z() code.
                        if (fontInfo is FontBase)
                        {
                            glyphs.AddRange(ts.Glyphs()[positionStart].jhb().Select(code => (char)code));
                        }
                        else
                        {
                            glyphs.Add((char)ts.Glyphs()[positionStart].jhe().Z());
                        }

                        // jhg() adds to the run width, as it does in LayoutSegment's width sums.
                        bounds += ts.Glyphs()[positionStart].jhg();

                        positionStart++;
                    }

                    // Only the last glyph's trailing y() is added here, because each earlier one
                    // was already counted in the following glyph's gap.
                    bounds += ts.Glyphs()[positionStart - 1].jhf().y();

                    if (glyphs.Count > 0)
                    {
                        textItems.Add(fontInfo.Parse(glyphs.ToArray()));
                    }

                    // With one item the run is a single string; with several, strings and numbers
                    // go into one array. The pen then moves past the whole run.
                    this.AppendRun(textItems.Count > 1 ? GlyphRun.Z(NodeList2.FromArray<VisitableNode>(textItems.ToArray())) : GlyphRun.Z((StringValue)textItems.First()), textStyle, fontInfo, initialtextMatrix);
                    initialtextMatrix.Translate(bounds, 0);
                }
            }
        }
    }

    /// <summary>
    /// Mirror of LayoutGlyphs for right-to-left spans: the pen moves left, glyphs are visited in
    /// logical order, and characters and adjustments are inserted at index 0, so each run holds
    /// them in the reverse of the visit order.
    /// </summary>
    private void LayoutGlyphsReversed(TextLine2 ts, Matrix2D initialtextMatrix, int positionStart, int positionEnd)
    {
        int position;
        double ly;
        double bounds;
        List<VisitableNode> textItems = new List<VisitableNode>();
        List<char> glyphs = new List<char>();
        while (positionStart < positionEnd)
        {
            if (ts.Glyphs()[positionStart].jhc())
            {
                positionStart++;
                continue;
            }

            position = positionStart;
            GlyphFormat textStyle = ts.Glyphs()[positionStart].jhf();
            FontSubsetter subsetter = ((LayoutNode3)this).Key().GetResources().Z(textStyle.Z(), true, true);
            StyleBase fontInfo = subsetter.ResolveEncoding(ts.Glyphs()[positionStart].jhb(), ts.Glyphs()[positionStart].Z());
            do
            {
                if (++position == positionEnd || ts.Glyphs()[position].jhc() || !textStyle.Equals(ts.Glyphs()[position].jhf()))
                    break;
            } while (fontInfo == subsetter.ResolveEncoding(ts.Glyphs()[position].jhb(), ts.Glyphs()[position].Z()));

            while (positionStart < position)
            {
                if (ts.Glyphs()[positionStart].Z().Length > 1 ||
                    ts.Glyphs()[positionStart].Z()[0].Z() == 0)
                {
                    HashDictionary xd = HashDictionary.CreateDefault();
                    StringValue textValue = StringValue.Z(new string(TextIterators.ToCharSequence(ts.Glyphs()[positionStart].jhb())
                        .ToArray()));
                    xd[Symbol.h] = textValue;
                    this.Key().AddLast(new ContainerState(((LayoutNode3)this).Key(), ContainerKind.Start, new Name2(EmbeddedStrings.GetString(-1351951864)), FlagWrapper.Wrap(xd)));
                    // Moves left by jhi() before the cluster.
                    initialtextMatrix.Translate(-ts.Glyphs()[positionStart].jhi(), 0);
                    foreach (GlyphPlacement glyphIndex in ts.Glyphs()[positionStart].Z())
                    {
                        // Each placement first steps left by its laq(), so it is drawn at the left
                        // edge of the space it takes.
                        initialtextMatrix.Translate(-glyphIndex.laq(), 0);
                        Matrix2D matrix = initialtextMatrix;
                        matrix.Translate(glyphIndex.u(), glyphIndex.C());
                        this.AppendRun(
                            GlyphRun.Z(fontInfo.Parse(new char[] { (char)glyphIndex.Z() })),
                            textStyle, fontInfo, matrix);
                    }

                    ly = ts.Glyphs()[positionStart].jhf().y();
                    // Then steps left by the format's trailing y().
                    initialtextMatrix.Translate(-ly, 0);
                    positionStart++;
                    this.Key().AddEnd(null);
                }
                else
                {
                    {
                        // String of glyphIndex
                        while ((positionStart < position) &&
                               (ts.Glyphs()[positionStart].Z().Length == 1))
                        {
                            // Each pass builds one sub-run; the accumulators reset here rather
                            // than once per span as in LayoutGlyphs.
                            textItems.Clear();
                            glyphs.Clear();
                            bounds = 0;
                            // zero is true when every code of the first glyph is whitespace, and
                            // an empty jhb() also counts as whitespace because All returns true on
                            // empty input; the loop below stops at the first glyph that differs,
                            // so whitespace and other text never share a run.
                            bool zero = ts.Glyphs()[positionStart].jhb().All(TextIterators.IsWhiteSpace);
                            int length = 0;
                            int ptr = positionStart;
                            while ((positionStart < position) &&
                                    (ts.Glyphs()[positionStart].Z().Length == 1) &&
                                    (zero == ts.Glyphs()[positionStart].jhb().All(TextIterators.IsWhiteSpace)))
                            {
                                // Same gap formula as LayoutGlyphs, with ptr as the sub-run's
                                // first glyph.
                                double initOffset =
                                    ts.Glyphs()[positionStart].jhi() +
                                    (positionStart <= ptr ? 0 : ts.Glyphs()[positionStart - 1].jhf().y());
                                if (initOffset != 0)
                                {
                                    if (glyphs.Count > 0)
                                    {
                                        textItems.Insert(0, fontInfo.Parse(glyphs.ToArray()));
                                        glyphs.Clear();
                                    }

                                    if (textItems.Count > 0)
                                    {
                                        textItems.Insert(0, NumericValue.FromDouble(-initOffset / textStyle.jqz() * 1000));
                                    }

                                    // Unlike LayoutGlyphs, every gap, leading ones included, goes
                                    // into bounds; the pen isn't moved until the sub-run is
                                    // complete.
                                    bounds += initOffset;
                                }

                                if (fontInfo is FontBase)
                                {
                                    // length counts the characters added and decides whether the
                                    // run gets a wrapping container.
                                    length += ts.Glyphs()[positionStart].jhb().Length;
                                    foreach (int code in ts.Glyphs()[positionStart].jhb())
                                        glyphs.Insert(0, (char)code);
                                }
                                else
                                {
                                    length += 1;
                                    glyphs.Insert(0, (char)ts.Glyphs()[positionStart].jhe().Z());
                                }

                                bounds += ts.Glyphs()[positionStart].jhg();
                                positionStart++;
                            }

                            bounds += ts.Glyphs()[positionStart - 1].jhf().y();

                            if (glyphs.Count > 0)
                            {
                                textItems.Insert(0, fontInfo.Parse(glyphs.ToArray()));
                            }

                            // The pen moves left by the full run width first, so AppendRun places
                            // the run at its left end.
                            initialtextMatrix.Translate(-bounds, 0);
                            // Runs of more than one character are bracketed by AddStart with a
                            // named container and by AddEnd; single characters are appended bare.
                            if (length > 1) this.Key().AddStart(new Name2(EmbeddedStrings.GetString(-1351748882)), null);
                            this.AppendRun(textItems.Count > 1 ? GlyphRun.Z(NodeList2.FromArray<VisitableNode>(textItems.ToArray())) : GlyphRun.Z((StringValue)textItems.First()), textStyle, fontInfo, initialtextMatrix);
                            if (length > 1) this.Key().AddEnd(null);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Lays out glyphs from position onward that sit at or above minLevel, returns the width used,
    /// and leaves position at the first glyph not consumed. jhh() is compared as the level, and C()
    /// chooses between the reversed and forward layout.
    /// </summary>
    private double LayoutSegment(TextLine2 ts, Matrix2D m, int minLevel, ref int position)
    {
        int levelEnd;
        double offset;

        int level = ts.Glyphs()[position].jhh();
        bool isRight = ts.Glyphs()[position].C();
        double middleOffset = 0;

        // When the first glyph's level has a different parity than minLevel, the glyphs above
        // minLevel are measured first and the matrix jumps to their far end. Example: widths 12
        // and 8 give middleOffset 20, so the matrix moves +20 with isRight and -20 otherwise. At
        // level 1 with isRight, a trailing stretch of whitespace or jhc() glyphs at this level
        // (addressOffset) is left out of the jump.
        if ((minLevel & 1) != (level & 1))
        {
            levelEnd = position;
            double addressOffset = 0;

            while (levelEnd < ts.Glyphs().Length && ts.Glyphs()[levelEnd].jhh() > minLevel)
            {
                double nextLetterOfset = ts.Glyphs()[levelEnd].jhg() + ts.Glyphs()[levelEnd].jhi() +
                                    ts.Glyphs()[levelEnd].jhf().y();
                if (ts.Glyphs()[levelEnd].jhh() == level &&
                    (ts.Glyphs()[levelEnd].jhb().All(TextIterators.IsWhiteSpace) || ts.Glyphs()[levelEnd].jhc()))
                {
                    // addressOffset sums only the latest unbroken tail of whitespace or jhc()
                    // glyphs at exactly this level; any other glyph resets it to 0.
                    addressOffset += nextLetterOfset;
                }
                else
                {
                    addressOffset = 0;
                }

                levelEnd++;
                middleOffset += nextLetterOfset;
            }

            if (isRight)
            {
                m.Translate(level == 1 ? middleOffset - addressOffset : middleOffset, 0);
            }
            else
            {
                m.Translate(-middleOffset, 0);
            }

            // The measured width is discarded, so the result reports only what the loop below
            // adds.
            middleOffset = 0;
        }

        while (position < ts.Glyphs().Length)
        {
            offset = 0;

            levelEnd = position;
            var v = levelEnd;
            // Collects consecutive glyphs with the same direction at or above minLevel and sums
            // jhg() + jhi() + y() as their width. Example: two glyphs of 10 + 0 + 2 each give
            // offset 24.
            while (levelEnd < ts.Glyphs().Length &&
                   (ts.Glyphs()[levelEnd].C() == isRight && ts.Glyphs()[levelEnd].jhh() >= minLevel))
            {
                offset += ts.Glyphs()[levelEnd].jhg() + ts.Glyphs()[levelEnd].jhi() +
                          ts.Glyphs()[levelEnd].jhf().y();
                levelEnd++;
            }

            // process these lines
            if (levelEnd > v)
            {
                // Both layout methods start from the same m; the pen is moved by offset
                // afterwards.
                if (isRight)
                {
                    this.LayoutGlyphsReversed(ts, m, v, levelEnd);
                }
                else
                {
                    this.LayoutGlyphs(ts, m, v, levelEnd);
                }

                position = levelEnd;
            }
            else if (ts.Glyphs()[position].jhh() > level)
            {
                // A glyph that failed the test above but sits at a deeper level starts a nested
                // segment, and its returned width becomes this step's offset.
                offset = this.LayoutSegment(ts, m, level, ref position);
            }
            else
            {
                // Anything else, at a lower level, ends this segment and is left for the caller.
                break;
            }

            // Right-to-left segments advance the matrix leftwards, while middleOffset keeps the
            // positive total.
            m.Translate(isRight ? -offset : offset, 0);
            middleOffset += offset;
        }

        return middleOffset;
    }

    private void ApplyLine(TextLine2 ts, Matrix2D m)
    {
        // Shifts by the line's alignment and down to its baseline, then lays out top-level
        // segments, each returned width advancing the matrix.
        m.Translate(ts.AlignmentShift(), -ts.Baseline());
        int position = 0;
        while (position < ts.Glyphs().Length)
        {
            m.Translate(this.LayoutSegment(ts, m, 0, ref position), 0);
        }
    }

    private void ApplyLines(TextLine2[] ts, Matrix2D m)
    {
        // Starts at the total height of all lines and moves down by each line's height after
        // drawing it. Example: heights 10 and 12 start at y 22 and draw the second line at y 12.
        m.Translate(0, ts.Sum(x => x.Height()));
        foreach (TextLine2 t in ts)
        {
            this.ApplyLine(t, m);
            m.Translate(0, -t.Height());
        }
    }

    /// <summary>
    /// Inserts graphic object into this one.
    /// </summary>
    /// <param name="gobj">Objects to insert.</param>
    /// <param name="dlocation">Offset, relative to the current viewpoint.</param>
    public void DrawAt(af gobj, PageSize dlocation)
    {
        // Uses a pure translation, with dlocation's width and height as the x and y offsets.
        this.DrawWithMatrix(gobj, new Matrix2D(1, 0, 0, 1, dlocation.GetWidth(), dlocation.GetHeight()));
    }

    /// <summary>
    /// Inserts graphic object into this one.
    /// </summary>
    /// <param name="gobj">Objects to insert.</param>
    /// <param name="matrix">Transform.</param>
    public void DrawWithMatrix(af gobj, Matrix2D matrix)
    {
        if (gobj == null)
            throw new ArgumentNullException("gobj");
        TextLine2[] pathes = gobj.LayoutGlyphs();
        // Any scale, rotation or skew puts the lines in a new child group that carries the matrix
        // and is laid out from identity; a pure translation is applied to the glyph positions
        // directly, with no extra group.
        if (matrix.M11() != 1 || matrix.M12() != 0 ||
            (matrix.M21() != 0 || matrix.M22() != 1))
        {
            ChartLayout tempObj = this.Key().AddGroup(null);
            tempObj.SetFormat(matrix);
            tempObj.ApplyLines(pathes, Matrix2D.Identity());
        }
        else
        {
            this.ApplyLines(pathes, matrix);
        }
    }

    /// <summary>
    /// Inserts graphic object into this one.
    /// </summary>
    /// <param name="path">Objects to insert.</param>
    /// <param name="dlocation">Offset.</param>
    public void DrawLineAt(TextLine2 path, PageSize dlocation)
    {
        if (path == null)
            throw new ArgumentNullException("path");
        // The line's height is added to the y offset, matching where ApplyLines starts a one-line
        // block.
        this.ApplyLine(path, new Matrix2D(1, 0, 0, 1, dlocation.GetWidth(), path.Height() + dlocation.GetHeight()));
    }

    /// <summary>
    /// Draws the raster image at the specified point.
    /// </summary>
    /// <param name="gobj">Source drawing.</param>
    /// <param name="dlocation">Offset.</param>
    public void DrawImageAt(ImageResource gobj, PageSize dlocation)
    {
        if (gobj == null)
            throw new ArgumentNullException("gobj");
        // The scale comes from gobj.Z() and the translation from dlocation.
        this.DrawImageWithMatrix(gobj,
            new Matrix2D(gobj.Z().u(), 0, 0, gobj.Z().Z(), dlocation.GetWidth(),
                dlocation.GetHeight()));
    }

    /// <summary>
    /// Draws the raster image at the specified point using the specified scale.
    /// </summary>
    /// <param name="gobj">Source image.</param>
    /// <param name="dlocation">Offset.</param>
    /// <param name="scale">Scale factor.</param>
    public void DrawImageScaled(ImageResource gobj, PageSize dlocation, Size2D2 scale)
    {
        // The scale comes from the scale argument rather than from the image.
        this.DrawImageWithMatrix(gobj,
            new Matrix2D(scale.Width(), 0, 0, scale.Height(), dlocation.GetWidth(), dlocation.GetHeight()));
    }


    /// <summary>
    /// Draws the raster image using the specified transformation.
    /// </summary>
    /// <param name="gobj">Source image.</param>
    /// <param name="matrix">Transforming of the gobj</param>
    public void DrawImageWithMatrix(ImageResource gobj, Matrix2D matrix)
    {
        // Each image gets its own new child group, with the matrix set on the ImagePage inside it.
        ImagePage obj = new ImagePage(((LayoutNode3)this).Key(), false, null);
        obj.SetClipPath(gobj);
        ((StyledObject2)obj).SetFormat(matrix);
        this.Key().AddGroup(null).Key().AddLast(obj);
    }

    /// <summary>
    /// Builds the text layout of this container.
    /// </summary>
    /// <param name="offset">Settings used to build the layout.</param>
    /// <returns></returns>
    public TextRun3 BuildLayout(SharedSettings offset)
    {
        if (offset == null)
        {
            throw new ArgumentNullException("offset");
        }

        // shaderCache is disposed once the layout is returned, so it lives only for this call.
        using (ShaderCache shaderCache = new ShaderCache())
        {
            SkiaRenderer shadowGraph =
                SkiaRenderer.Create(this, offset.GetMode(), this.GetFormat(), true, false, false, true, shaderCache, null);
            LayoutNode5 disposeGraph1 = new LayoutNode5();

            Dictionary<FontReader, double> dictionary = new Dictionary<FontReader, double>();
            // Memoises one width per FontReader: GetAdvance(32) of the font itself, else of the
            // face found by PreferredFamily among the primary links, else offset.MeasureWidth().
            System.Func<FontReader, double> func = delegate(FontReader ft)
            {

                double? factor;
                if (dictionary.TryGetValue(ft, out var value))
                {
                    return value;
                }

                factor = ft.GetAdvance(32);

                if (!factor.HasValue)
                {
                    factor = FontFaceParser.FindBestFaceByName(PackageLocator.GetPrimaryLinks(), ft.PreferredFamily(), null, FontSlant.Normal, FontWeight.Normal, FontStretch.Normal, true)?.Z()?.GetFontFace().GetAdvance(32);
                }

                // When both lookups return null the fallback is stored, so each font is resolved
                // once.
                dictionary[ft] = !factor.HasValue ? offset.MeasureWidth() : factor.Value;
                return dictionary[ft];
            };
            SegmentChain middleAScale;
            SegmentChain middleDScale;
            SegmentChain descentScale;
            // Ks.Literal selects one flag set for all three hierarchies; otherwise the fill layer
            // uses 7 instead of 6 and the flags differ. The three are built at 0, 90 and 270 and
            // passed to TextRun3 in that order.
            if (offset.GetIndentStyle() == Ks.Literal)
            {
                middleAScale = PageLayout.BuildHierarchy(shadowGraph.GetFillLayer(), 0, 6d, false, false, true, 0, disposeGraph1, func);
                middleDScale = PageLayout.BuildHierarchy(shadowGraph.GetStrokeLayer(), 0, 6d, false, false, true, 90, disposeGraph1, func);
                descentScale = PageLayout.BuildHierarchy(shadowGraph.GetClipLayer(), 0, 6d, false, false, true, 270, disposeGraph1, func);
            }
            else
            {
                middleAScale = PageLayout.BuildHierarchy(shadowGraph.GetFillLayer(), 0, 7d, true, true, false, 0, disposeGraph1, func);
                middleDScale = PageLayout.BuildHierarchy(shadowGraph.GetStrokeLayer(), 0, 6d, true, true, false, 90, disposeGraph1, func);
                descentScale = PageLayout.BuildHierarchy(shadowGraph.GetClipLayer(), 0, 6d, true, true, false, 270, disposeGraph1, func);
            }

            // The shape layer is converted into the same LayoutNode5 after the three hierarchies
            // are built.
            PageLayout.ConvertSourceSegments(shadowGraph.GetShapeLayer(), disposeGraph1);

            return TextRun3.Create(this, offset, disposeGraph1, func, new SegmentChain[] { middleAScale, middleDScale, descentScale });
        }
    }

    /// <summary>
    /// Builds the text layout of this container with the default settings.
    /// </summary>
    public TextRun3 BuildDefaultLayout()
    {
        return this.BuildLayout(SharedSettings.Instance());
    }

    /// <summary>
    /// Returns a string that represents the current page.
    /// </summary>
    /// <returns>Text representation of the whole page.</returns>
    public override string ToString()
    {
        // Concatenates the text of every PathLengthTable in the tree with no separator.
        return string.Join((string)null, this.Key().GetTreeEnumerator().OfType<PathLengthTable>().Select(go => go.ToString()));
    }

    internal override void ApplyStyleAction(System.Action<StyledObject2, ElementProperties> a, bool recursive = true)
    {
        // Only the outermost call runs Refresh; children are visited with recursive false, yet a
        // nested group's override still walks its own children, so the whole tree receives a.
        if (recursive)
        {
            ((LayoutNode3)this).Refresh();
        }

        a(this, base.Key());

        foreach (StyledObject2 gobj in this.Key().OfType<StyledObject2>())
        {
            gobj.ApplyStyleAction(a, false);
        }
    }

    internal override void WriteStyle(IDrawingVisitor pdfContent, Matrix2D matrix)
    {
        pdfContent.PFFgZ(this);

        // The group's own format is multiplied ahead of the parent's, so children get the combined
        // transform; the PFFgZ calls before and after bracket them.
        matrix = Matrix2D.Multiply(this.GetFormat(), matrix);

        foreach (StyledObject2 gobj in this.Key().OfType<StyledObject2>())
        {
            gobj.WriteStyle(pdfContent, matrix);
        }

        pdfContent.PFFgZ();
    }

    internal override LayoutNode3 CreateChild(Document4 g)
    {
        // Builds a deep copy in g: style and format are copied, then each child copies itself
        // through CreateChild.
        var copy = new ChartLayout(g);
        copy.SetStyle(this.GetStyleAccessor());
        copy.SetFormat(this.GetFormat());

        foreach (LayoutNode3 gobject in this.Key())
        {
            copy.Key().AddLast(gobject.CreateChild(g));
        }

        return copy;
    }
}

/// <summary>
/// Defaults: a name, resolver, style node and display level 5.
/// </summary>
internal static class PrimaryDefaults
{
    public static string Name = StringTable.zh;
    public static IResolver Mode = RuleSets.NodeRuleBH;
    public static INode Style = PropertyDefaults.PropertyDefault194;
    public static DisplayMode2 Level = (DisplayMode2)5;
}
