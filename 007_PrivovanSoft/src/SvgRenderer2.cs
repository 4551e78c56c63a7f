/*
 * Turns laid-out pages into text output by handling the RenderContext callbacks (text runs,
 * polygons, paths, images, and node enter/leave) that a layout issues while it renders its
 * children. Text runs collect in textBuffer and stay in one open block while the matrix, style
 * key, spacing and glyph continuity all match. Any other callback closes that block through
 * EndTextBlock before it writes anything. Shapes and images each get their own group, positioned
 * from their bounds or matrix and wrapped in link or anchor fragments taken from nodeStack.
 * WriteDocument and Save set options and document, resolve paths, render pages into styleBuffer,
 * then WriteToStream emits that buffer with an optional wrapper.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;

internal sealed class SvgRenderer2 : DocumentWriterBase, DocumentWriterBase2, IStreamSerializer, RenderContext
{
    /// <summary>
    /// Characters of the pending text run, not yet written; FlushText empties it after writing them
    /// out.
    /// </summary>
    private CharBuffer textBuffer;

    /// <summary>
    /// Style of the pending run; FlushText and ResetState set it back to null.
    /// </summary>
    private PageRequest currentStyle;

    /// <summary>
    /// Metrics of the pending run; its source supplies the font name and data that FlushText
    /// writes.
    /// </summary>
    private BoxMetrics currentMetrics;

    /// <summary>
    /// ComputeKey result for the pending run, compared against each new run to decide whether the
    /// run can continue.
    /// </summary>
    private int currentKey;

    /// <summary>
    /// Matrix of the open text block, after the horizontal scale and vertical shift are applied; a
    /// run with a different matrix starts a new block.
    /// </summary>
    private AffineMatrix currentMatrix;

    /// <summary>
    /// Position where the pending run starts, divided by the run's horizontal scale.
    /// </summary>
    private double startOffset;

    /// <summary>
    /// Threshold of the pending run divided by its scale and rounded; it is written only when
    /// nonzero.
    /// </summary>
    private double spacing;

    /// <summary>
    /// Unscaled position just after the last appended run, used to check whether the next run
    /// follows on without a gap.
    /// </summary>
    private double endOffset;

    /// <summary>
    /// Nodes entered but not yet left; the link and anchor lookups search it from the top down.
    /// </summary>
    private Stack<TreeNode2> nodeStack;

    /// <summary>
    /// Set when BeginTextBlock opened a link fragment, so that EndTextBlock closes it exactly once.
    /// </summary>
    private bool linkOpen;

    /// <summary>
    /// True between BeginTextBlock and EndTextBlock; it makes EndTextBlock safe to call when no
    /// block is open.
    /// </summary>
    private bool blockOpen;

    /// <summary>
    /// Font names already exported, so each font is written and reported at most once per renderer
    /// instance.
    /// </summary>
    private List<string> writtenFonts = new List<string>();

    public SvgRenderer2()
    {
        textBuffer = new CharBuffer();
        this.nodeStack = new Stack<TreeNode2>();
    }

    /// <summary>
    /// Returns options cast to SizingPolicy, which gives access to the page selection and
    /// strictness settings.
    /// </summary>
    private SizingPolicy Settings()
    {
        return (SizingPolicy)options;
    }

    /// <summary>
    /// Tells whether filePath resolves to a location under folder once both paths are made
    /// absolute, so segments such as ".." cannot lead out of it.
    /// </summary>
    private static bool IsInsideFolder(string folder, string filePath)
    {
        string root = Path.GetFullPath(folder);
        // The trailing separator keeps a sibling such as "fontsX" from matching the root "fonts"
        // by a bare prefix test.
        if (!root.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
            root += Path.DirectorySeparatorChar;
        return Path.GetFullPath(filePath).StartsWith(root, StringComparison.Ordinal);
    }

    /// <summary>
    /// Formats all six matrix components with preciseFormat and fills them into one fixed template
    /// in index order 0 to 5.
    /// </summary>
    private string FormatMatrix(AffineMatrix matrix)
    {
        return string.Format(EmbeddedStrings.GetString(-1351948832), new object[]
        {
            matrix[0].ToString((IFormatProvider)preciseFormat),
            matrix[1].ToString((IFormatProvider)preciseFormat),
            matrix[2].ToString((IFormatProvider)preciseFormat),
            matrix[3].ToString((IFormatProvider)preciseFormat),
            matrix[4].ToString((IFormatProvider)preciseFormat),
            matrix[5].ToString((IFormatProvider)preciseFormat)
        });
    }

    /// <summary>
    /// Formats the point's Z() and u() values with preciseFormat, in that order, into one fixed
    /// template.
    /// </summary>
    private string FormatPoint(Point2D point)
    {
        return string.Format(EmbeddedStrings.GetString(-1351949310), (object)point.Z().ToString((IFormatProvider)preciseFormat), (object)point.u().ToString((IFormatProvider)preciseFormat));
    }

    /// <summary>
    /// Hashes the preloaded flag, expiry policy, source u() value, sliding flag and bottom spacing
    /// together. Two runs whose five values match produce the same key, so the text run handler
    /// keeps them in one text element.
    /// </summary>
    protected override int ComputeKey(PageRequest style, BoxMetrics metrics)
    {
        return HashCombiner.Combine(new int[]
        {
            style.IsPreloaded.Value.GetHashCode(),
            style.ExpiryPolicy.Value.GetHashCode(),
            metrics.GetSource().u().GetHashCode(),
            style.IsSliding.Value.GetHashCode(),
            metrics.GetBottomSpacing().GetHashCode()
        });
    }

    protected override void WriteDefinition(CharBuffer buffer, PageRequest style, BoxMetrics metrics)
    {
        // Size comes from the scale override in options when one is set; otherwise it comes from
        // the metrics' bottom spacing.
        if (options.GetScale().HasValue)
            buffer.Append(EmbeddedStrings.GetString(-1351949260) + base.FormatLength((double)options.GetScale().Value) + EmbeddedStrings.GetString(-1352013802));
        else
            buffer.Append(EmbeddedStrings.GetString(-1351949260) + base.FormatLength(metrics.GetBottomSpacing()) + EmbeddedStrings.GetString(-1352013802));

        // A non-empty source path in options replaces the font name; otherwise the source gives
        // u() when jzr() holds and C() when it does not.
        if (!string.IsNullOrEmpty(options.GetSourcePath()))
            buffer.Append(EmbeddedStrings.GetString(-1351949278) + options.GetSourcePath() + EmbeddedStrings.GetString(-1351949236));
        else
            buffer.Append(EmbeddedStrings.GetString(-1351949278) + (metrics.GetSource().jzr() ? metrics.GetSource().u() : metrics.GetSource().C()) + EmbeddedStrings.GetString(-1351949236));

        // The color is written either when an alignment override exists, which then supplies the
        // color, or when the expiry policy is neither mao() nor map().
        if ((!style.ExpiryPolicy.Value.mao() && !style.ExpiryPolicy.Value.map()) || options.GetAlignment().HasValue)
        {
            if (options.GetAlignment().HasValue)
                buffer.Append(EmbeddedStrings.GetString(-1351949243) + base.FormatColorWithMode(options.GetAlignment().Value, options.GetTag()) + EmbeddedStrings.GetString(-1352013802));
            else
                buffer.Append(EmbeddedStrings.GetString(-1351949243) + base.FormatColorWithMode(style.ExpiryPolicy.Value, options.GetTag()) + EmbeddedStrings.GetString(-1352013802));
        }

        // The flag fragments are appended after the other parts, first the preloaded one and then
        // the sliding one.
        if (style.IsPreloaded.Value)
            buffer.Append(EmbeddedStrings.GetString(-1351949193));

        if (style.IsSliding.Value)
            buffer.Append(EmbeddedStrings.GetString(-1351949156));
    }

    /// <summary>
    /// Writes the pending run as one text element and resets the per-run state. On a font's first
    /// use it also writes that font to the style folder, references it, and offers it to the export
    /// callback. Returns at once when the buffer is empty, so calling it repeatedly is harmless.
    /// </summary>
    private void FlushText()
    {
        if (textBuffer.GetCount() == 0)
            return;

        // Fonts whose source reports jzr() are skipped here. Every other font is handled only
        // once, keyed by its C() name.
        if (!currentMetrics.GetSource().jzr() && !this.writtenFonts.Contains(currentMetrics.GetSource().C()))
        {
            this.writtenFonts.Add(currentMetrics.GetSource().C());
            // Font files are written and referenced only when a style folder is configured.
            if (this.styleFilePath != null && this.styleFilePath != string.Empty)
            {
                // Bytes go to disk only when a source path is set, but the reference below is
                // appended whether or not they do.
                if (((FileHandler)options).GetSourcePath() != string.Empty)
                {
                    if (!string.IsNullOrWhiteSpace(this.styleFilePath) && !Directory.Exists(this.styleFilePath))
                        Directory.CreateDirectory(this.styleFilePath);

                    // The path is built from the folder, a fixed separator fragment, the font name
                    // and a fixed suffix. Because the font name comes from font data, the
                    // containment check decides whether the write takes place.
                    string fontPath = this.styleFilePath + EmbeddedStrings.GetString(-1351902771) + currentMetrics.GetSource().C() + EmbeddedStrings.GetString(-1351949182);
                    if (IsInsideFolder(this.styleFilePath, fontPath))
                    {
                        // The font stream is copied into memory so its whole content can be
                        // written out with one WriteAllBytes call.
                        MemoryStream fontData = new MemoryStream();
                        currentMetrics.GetSource().kaa().CopyTo((Stream)fontData);
                        fontData.Position = 0L;

                        File.WriteAllBytes(fontPath, fontData.ToArray());
                    }
                }

                mainBuffer.Append(EmbeddedStrings.GetString(-1351949127));
                mainBuffer.Append(EmbeddedStrings.GetString(-1351949150) + currentMetrics.GetSource().C() + EmbeddedStrings.GetString(-1351949105));
                // The reference path is made relative by removing the folder's parent directory
                // from styleFilePath, then dropping and replacing fixed fragments in both that
                // path and the font name.
                mainBuffer.Append(EmbeddedStrings.GetString(-1351949118) + this.styleFilePath.Replace(Path.GetDirectoryName(this.styleFilePath), string.Empty).Replace(EmbeddedStrings.GetString(-1351902771), string.Empty).Replace(EmbeddedStrings.GetString(-1352011435), EmbeddedStrings.GetString(-1352035575)) + EmbeddedStrings.GetString(-1352030071) + currentMetrics.GetSource().C().Replace(EmbeddedStrings.GetString(-1352011435), EmbeddedStrings.GetString(-1352035575)) + EmbeddedStrings.GetString(-1351949070));
                mainBuffer.Append(EmbeddedStrings.GetString(-1351949081));
            }

            // When an export callback is configured, it receives an entry holding the font data
            // with the font name as its label.
            if (options.GetExportOptions() != null)
            {
                PageEntry entry = new PageEntry(document, currentMetrics.GetSource().kaa());
                entry.SetLabel(currentMetrics.GetSource().C());
                PageEntry fontEntry = entry;
                options.GetExportOptions().dZFgZ(fontEntry);
                if (fontEntry.GetDataStream() != null)
                {
                    try
                    {
                        // A non-empty stream's length is recorded on the entry through
                        // SetPageIndex, cast to int.
                        if (fontEntry.GetDataStream().Length > 0L)
                            fontEntry.SetPageIndex((int)fontEntry.GetDataStream().Length);
                    }
                    finally
                    {
                        // The stream is flushed even when reading its length throws, and it is
                        // disposed only when the entry is not marked hidden.
                        fontEntry.GetDataStream().Flush();
                        if (!fontEntry.GetIsHidden())
                            fontEntry.GetDataStream().Dispose();
                    }
                }
            }
        }

        styleBuffer.Append(EmbeddedStrings.GetString(-1351948515));

        // Above InlineStyles the element refers to a shared definition obtained through
        // GetOrAddDefinition. Otherwise WriteDefinition writes the full definition inline.
        if (options.GetMode() > MY.InlineStyles)
        {
            styleBuffer.Append(EmbeddedStrings.GetString(-1351948530) + this.GetOrAddDefinition(currentStyle, currentMetrics) + EmbeddedStrings.GetString(-1352068081));
            styleBuffer.Append(string.Format(EmbeddedStrings.GetString(-1351948488), base.FormatLength(startOffset)));
        }
        else
        {
            styleBuffer.Append(EmbeddedStrings.GetString(-1351948509));
            this.WriteDefinition(styleBuffer, currentStyle, currentMetrics);
            styleBuffer.Append(string.Format(EmbeddedStrings.GetString(-1351948432), base.FormatLength(startOffset)));
        }

        // Spacing is written only when nonzero, so runs without a threshold get no spacing
        // attribute.
        if (spacing != 0.0)
            styleBuffer.Append(EmbeddedStrings.GetString(-1351948448) + base.FormatLength(spacing));

        styleBuffer.Append(EmbeddedStrings.GetString(-1351948408));

        for (int num = 0; num < textBuffer.GetCount(); num++)
        {
            char c = textBuffer[num];
            // A surrogate pair is written as one unit. For the text "a" plus an emoji the buffer
            // holds 'a', a high and a low surrogate; at index 1 both halves are written together
            // and num skips index 2.
            if (Char.IsHighSurrogate(c) && num < textBuffer.GetCount() - 1 && Char.IsLowSurrogate(textBuffer[num + 1]))
            {
                this.WriteChars(styleBuffer, new char[]
                {
                    c,
                    textBuffer[num + 1]
                });
                num++;
            }
            else
            {
                // A lone surrogate, or a high surrogate at the very end of the buffer, is written
                // by itself as a single char.
                this.WriteChar(styleBuffer, c);
            }
        }

        textBuffer.Clear();
        styleBuffer.Append(EmbeddedStrings.GetString(-1351948415));
        // Clearing the run state means the next run has nothing stale to merge with.
        currentStyle = null;
        currentMetrics = null;
        this.currentKey = 0;
        startOffset = 0.0;
        this.spacing = 0.0;
        this.endOffset = 0.0;
    }

    /// <summary>
    /// Opens a text group positioned by currentMatrix, and opens a link when the node on top of the
    /// stack is a HyperlinkField. Sets blockOpen so that EndTextBlock knows to close it.
    /// </summary>
    private void BeginTextBlock()
    {
        styleBuffer.Append(EmbeddedStrings.GetString(-1351948365));

        if (options.GetMode() > MY.InlineStyles)
        {
            styleBuffer.Append(EmbeddedStrings.GetString(-1351948382));
            styleBuffer.Append(EmbeddedStrings.GetString(-1351948340));
        }
        else
        {
            styleBuffer.Append(EmbeddedStrings.GetString(-1351948289));
        }

        // The translation part of the matrix (E and F) goes into the group's position rather than
        // into the transform.
        styleBuffer.Append(string.Format(EmbeddedStrings.GetString(-1351948771), base.FormatLength(currentMatrix.GetComponentE()), base.FormatLength(currentMatrix.GetComponentF())));

        // The linear part is written only when the first or fourth component differs from 1. It is
        // formatted with a zero translation because the translation is already in the position,
        // and the same string is placed into five templates.
        if (currentMatrix[0] != 1.0 || currentMatrix[3] != 1.0)
        {
            string transform = this.FormatMatrix(new AffineMatrix(currentMatrix[0], currentMatrix[1], currentMatrix[2], currentMatrix[3], 0.0, 0.0));
            styleBuffer.Append(string.Format(EmbeddedStrings.GetString(-1351948798), transform));
            styleBuffer.Append(string.Format(EmbeddedStrings.GetString(-1351948708), transform));
            styleBuffer.Append(string.Format(EmbeddedStrings.GetString(-1351948677), transform));
            styleBuffer.Append(string.Format(EmbeddedStrings.GetString(-1351948647), transform));
            styleBuffer.Append(string.Format(EmbeddedStrings.GetString(-1351948618), transform));
        }

        styleBuffer.Append(EmbeddedStrings.GetString(-1351948408));
        // Only the top of the stack is checked here, while the shape and image handlers search the
        // whole stack.
        HyperlinkField link = (this.nodeStack.Count > 0) ? this.nodeStack.Peek() as HyperlinkField : null;

        if (link != null)
        {
            // A visible link is written by its Index. Otherwise the target comes from Context2,
            // plus an optional extra attribute from Next when that is not blank.
            if (link.IsVisible())
            {
                styleBuffer.Append(string.Format(EmbeddedStrings.GetString(-1351948584), link.Index));
            }
            else
            {
                styleBuffer.Append(string.Format(EmbeddedStrings.GetString(-1351948546), link.Context2()));

                if (!string.IsNullOrWhiteSpace(link.Next()))
                    styleBuffer.Append(EmbeddedStrings.GetString(-1351948566) + link.Next() + EmbeddedStrings.GetString(-1352068081));

                styleBuffer.Append('>');
            }
            this.linkOpen = true;
        }

        this.blockOpen = true;
    }

    /// <summary>
    /// Writes any pending text, then closes the link (if one was opened) and then the group, in the
    /// reverse of the order BeginTextBlock opened them.
    /// </summary>
    private void EndTextBlock()
    {
        if (!this.blockOpen)
        {
            return;
        }

        this.FlushText();
        this.blockOpen = false;

        if (this.linkOpen)
        {
            styleBuffer.Append(EmbeddedStrings.GetString(-1351950054));
            this.linkOpen = false;
        }
        styleBuffer.Append(EmbeddedStrings.GetString(-1351950063));
    }

    /// <summary>
    /// Adds a text run. It stays in the open block when the adjusted matrix equals the block's
    /// matrix. Within that block it joins the pending element when key, spacing and glyph
    /// continuity match; otherwise that element is flushed first. Empty glyph or code point arrays
    /// are ignored.
    /// </summary>
    void RenderContext.aWFgZ(int[] codePoints, GlyphPlacement[] glyphs, PageRequest style, BoxMetrics metrics, AffineMatrix matrix, double position, bool flag)
    {
        if (glyphs.Length == 0 || codePoints.Length == 0)
            return;

        // The matrix is cloned because Multiply below would otherwise change the caller's
        // instance.
        matrix = matrix.Clone();
        // Example: top spacing 12 and bottom spacing 10 give a scale of 1.2. A threshold of 6 then
        // gives a spacing of round(6 / 1.2) = 5.
        double scale = Math.Round(metrics.GetTopSpacing() / metrics.GetBottomSpacing(), 1);
        double newSpacing = Math.Round(style.Threshold.Value / scale, 0);
        // Scales horizontally by scale and shifts vertically by minus the inner width, so the
        // block's matrix depends on the metrics as well as the caller's transform.
        matrix.Multiply(new AffineMatrix(scale, 0.0, 0.0, 1.0, 0.0, -metrics.GetInnerWidth()), false);

        if (!this.blockOpen || !matrix.Equals(currentMatrix))
        {
            this.EndTextBlock();

            currentMatrix = matrix;
            this.currentKey = ComputeKey(style, metrics);
            startOffset = position / scale;
            spacing = newSpacing;

            this.BeginTextBlock();
        }
        else
        {
            // The key is recomputed for every run, since the style can change while the metrics
            // instance stays the same.
            int key = ComputeKey(style, metrics);

            // With scale 1.2, spacing 5 and endOffset 100, a run at position 106 gives (106 - 100)
            // / 1.2 - 5 = 0, so it continues. A run at 110 gives 8.33 - 5 = 3.33, which is at
            // least 0.5, so the pending text is flushed and a new element starts.
            if (key != this.currentKey || this.spacing != newSpacing || (this.textBuffer.GetCount() > 0 && Math.Abs((position - endOffset) / scale - newSpacing) >= 0.5))
            {
                FlushText();
                startOffset = position / scale;
                spacing = newSpacing;
                currentKey = key;
            }
        }

        currentStyle = style;
        currentMetrics = metrics;

        // Code points are turned back into chars, so characters outside the basic plane arrive as
        // surrogate pairs that FlushText keeps together.
        foreach (char c in TextIterators.ToCharSequence((IEnumerable<int>)codePoints))
            textBuffer.Append(c);

        // Only the first glyph's laq() is added to the position to get the end offset.
        endOffset = position + glyphs[0].laq();
    }

    /// <summary>
    /// Writes a move to the first point and a fixed separator before each later point. The array
    /// must contain at least one point.
    /// </summary>
    private void WritePolygon(Point2D[] points)
    {
        styleBuffer.Append('M');
        styleBuffer.Append(this.FormatPoint(points[0]));
        for (int index = 1; index < points.Length; index++)
        {
            styleBuffer.Append(EmbeddedStrings.GetString(-1351950078));
            styleBuffer.Append(this.FormatPoint(points[index]));
        }
    }

    /// <summary>
    /// Writes the path segments as drawing commands with each point passed through matrix. The
    /// current point is kept in untransformed coordinates so arcs can be joined to where the
    /// previous segment ended.
    /// </summary>
    private void WritePath(IElementSink path, AffineMatrix matrix)
    {
        Point2D current = new Point2D(0.0, 0.0);
        foreach (ModelBase segment in path)
        {
            switch (segment.rkFgZ())
            {
                case ScopeKind.MoveTo:
                    {
                        current = (segment as MoveSegment).Z();
                        styleBuffer.Append(EmbeddedStrings.GetString(-1351950021));
                        styleBuffer.Append(this.FormatPoint(matrix.Transform(current)));
                        break;
                    }
                case ScopeKind.LineTo:
                    {
                        current = (segment as ScopeWrapper).Inner();
                        styleBuffer.Append(EmbeddedStrings.GetString(-1351950078));
                        styleBuffer.Append(this.FormatPoint(matrix.Transform(current)));
                        break;
                    }
                case ScopeKind.Close:
                    {
                        styleBuffer.Append(EmbeddedStrings.GetString(-1351950032));
                        break;
                    }
                case ScopeKind.Arc:
                    {
                        // The arc is approximated by points that are then shifted so the first one
                        // lies on the current point. After that, each group of three points
                        // starting at index 1 is written as one cubic segment.
                        Margins2 arc = (Margins2)segment;
                        Point2D[] arcPoints = ArcApproximator.Z(arc.Bottom(), arc.Left(), arc.Top(), arc.Right());
                        if (arcPoints.Length != 0)
                        {
                            AffineMatrix shift = new AffineMatrix();
                            // Example: an approximation starting at (10, 0) with the current point
                            // at (2, 3) is translated by (-8, 3).
                            shift.Translate(-arcPoints[0].Z() + current.Z(), -arcPoints[0].u() + current.u());
                            arcPoints = shift.TransformAll(arcPoints);
                            for (int index = 1; index < arcPoints.Length; index += 3)
                            {
                                styleBuffer.Append(EmbeddedStrings.GetString(-1351950039));
                                styleBuffer.Append(this.FormatPoint(matrix.Transform(arcPoints[index])));
                                styleBuffer.Append(' ');
                                styleBuffer.Append(this.FormatPoint(matrix.Transform(arcPoints[index + 1])));
                                styleBuffer.Append(' ');
                                styleBuffer.Append(this.FormatPoint(matrix.Transform(arcPoints[index + 2])));
                            }
                            // The last approximated point becomes the current point, still before
                            // matrix is applied.
                            current = arcPoints[arcPoints.Length - 1];
                        }
                        break;
                    }
                case ScopeKind.CubicTo:
                    {
                        styleBuffer.Append(EmbeddedStrings.GetString(-1351950039));
                        Point2D control1 = matrix.Transform((segment as TripleGroup).First());
                        Point2D control2 = matrix.Transform((segment as TripleGroup).Second());
                        current = (segment as TripleGroup).Third();
                        Point2D end = matrix.Transform(current);
                        styleBuffer.Append(this.FormatPoint(control1));
                        styleBuffer.Append(' ');
                        styleBuffer.Append(this.FormatPoint(control2));
                        styleBuffer.Append(' ');
                        styleBuffer.Append(this.FormatPoint(end));
                        break;
                    }
                case ScopeKind.QuadraticTo:
                    {
                        styleBuffer.Append(EmbeddedStrings.GetString(-1351949986));
                        Point2D control = matrix.Transform((segment as BinaryPair).Left());
                        current = (segment as BinaryPair).Right();
                        Point2D end = matrix.Transform(current);
                        styleBuffer.Append(this.FormatPoint(control));
                        styleBuffer.Append(' ');
                        styleBuffer.Append(this.FormatPoint(end));
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Writes a color and an opacity of alpha / 255 for a NestedStyleState fill, unless its Fork()
    /// reports mao(); an alpha of 255 gives 1 and 0 gives 0.
    /// </summary>
    private void WriteFill(ChainBuilder fill)
    {
        if (fill != null && fill is NestedStyleState)
        {
            if (!(fill as NestedStyleState).Fork().mao())
            {
                styleBuffer.Append(string.Format(EmbeddedStrings.GetString(-1351949993), this.FormatColorWithMode((fill as NestedStyleState).Fork(), options.GetTag()), ((fill as NestedStyleState).Fork().Z() / 255.0).ToString((IFormatProvider)preciseFormat)));
                return;
            }
        }

        // The fixed fallback is written for no fill, for any fill other than ImageFill, or for an
        // ImageFill that Accepts().
        if (fill == null || !(fill is ImageFill) || (fill as ImageFill).Accepts())
            styleBuffer.Append(EmbeddedStrings.GetString(-1351949924));
    }

    /// <summary>
    /// Writes stroke width, color, opacity, cap, join and dash for a stroke whose owner is a
    /// NestedStyleState, unless its color reports mao(). Otherwise nothing is written.
    /// </summary>
    private void WriteStroke(DocumentSettings stroke)
    {
        if (stroke != null && stroke.Owner() is NestedStyleState)
        {
            if (!(stroke.Owner() as NestedStyleState).Fork().mao())
            {
                string dash, join, cap;

                // Unrecognized join values fall back to the Round string.
                switch (stroke.ZoomMode())
                {
                    case GlowEffect.Miter:
                        join = EmbeddedStrings.GetString(-1352009412);
                        break;
                    case GlowEffect.Bevel:
                        join = EmbeddedStrings.GetString(-1352008756);
                        break;
                    case GlowEffect.Round:
                    default:
                        join = EmbeddedStrings.GetString(-1352009464);
                        break;
                }

                // Unrecognized cap values fall back to the Butt string.
                switch (stroke.FooterStyle())
                {
                    case KkKind.Round:
                        cap = EmbeddedStrings.GetString(-1352008756);
                        break;
                    case KkKind.Square:
                        cap = EmbeddedStrings.GetString(-1352015251);
                        break;
                    case KkKind.Butt:
                    default:
                        cap = EmbeddedStrings.GetString(-1352009451);
                        break;
                }

                // Unrecognized dash styles fall back to the Solid string.
                switch (stroke.HeaderStyle())
                {
                    case DashStyle.Dash:
                        dash = EmbeddedStrings.GetString(-1351894285);
                        break;
                    case DashStyle.Dot:
                        dash = EmbeddedStrings.GetString(-1351949941);
                        break;
                    case DashStyle.DashDot:
                        dash = EmbeddedStrings.GetString(-1351949951);
                        break;
                    case DashStyle.DashDotDot:
                        dash = EmbeddedStrings.GetString(-1351949904);
                        break;
                    case DashStyle.Solid:
                    default:
                        dash = EmbeddedStrings.GetString(-1352009287);
                        break;
                }

                styleBuffer.Append(string.Format(EmbeddedStrings.GetString(-1351949857), new object[]
                {
                    stroke.Scale().ToString((IFormatProvider)twoDigitFormat),
                    this.FormatColorWithMode((stroke.Owner() as NestedStyleState).Fork(), options.GetTag()),
                    ((stroke.Owner() as NestedStyleState).Fork().Z() / 255.0).ToString((IFormatProvider)preciseFormat),
                    cap,
                    join,
                    dash
                }));
            }
        }
    }

    /// <summary>
    /// Draws a polygon as its own group placed at the top-left of its bounds, with the points
    /// written relative to that corner. Any open text block is closed first, even when nothing ends
    /// up being drawn.
    /// </summary>
    void RenderContext.aWFgZ(Point2D[] points, DocumentSettings stroke, ChainBuilder fill, AffineMatrix matrix)
    {
        this.EndTextBlock();
        // A stroke whose owner Accepts() and a fill that Accepts() count as absent; when both are
        // absent the method returns without output.
        if (stroke == null || stroke.Owner().Accepts())
        {
            if (fill == null || fill.Accepts())
                return;
        }

        // The points are moved into page coordinates first, so the bounds and the written polygon
        // share one coordinate space.
        points = matrix.TransformAll(points);
        // The stroke width widens the bounds so the stroke is not cut off at the edge of the
        // group.
        double strokeWidth = (stroke != null && !stroke.Owner().Accepts()) ? stroke.Scale() : 0.0;
        Bounds bounds = ArcApproximator.Z((IEnumerable<Point2D>)points, strokeWidth);

        styleBuffer.Append(EmbeddedStrings.GetString(-1351948365));

        if (options.GetMode() > MY.InlineStyles)
        {
            styleBuffer.Append(EmbeddedStrings.GetString(-1351948382));
            styleBuffer.Append(EmbeddedStrings.GetString(-1351948340));
        }
        else
        {
            styleBuffer.Append(EmbeddedStrings.GetString(-1351948289));
        }
        styleBuffer.Append(string.Format(EmbeddedStrings.GetString(-1351950264), base.FormatLength(bounds.Z()), base.FormatLength(bounds.C())));

        // Enumerating a Stack goes from top to bottom, so the most recently entered HyperlinkField
        // wins.
        HyperlinkField link = System.Linq.Enumerable.FirstOrDefault<TreeNode2>((IEnumerable<TreeNode2>)nodeStack, (Func<TreeNode2, bool>)((TreeNode2 node) => node is HyperlinkField)) as HyperlinkField;
        if (link != null)
        {
            if (link.IsVisible())
            {
                styleBuffer.Append(string.Format(EmbeddedStrings.GetString(-1351948584), link.Index));
            }
            else
            {
                styleBuffer.Append(string.Format(EmbeddedStrings.GetString(-1351948546), link.Context2()));

                if (!string.IsNullOrWhiteSpace(link.Next()))
                    styleBuffer.Append(EmbeddedStrings.GetString(-1351948566) + link.Next() + EmbeddedStrings.GetString(-1352068081));

                styleBuffer.Append('>');
            }
        }

        // The nearest entered SceneNode2 with a non-null Uri adds an anchor: an absolute Uri is
        // written as AbsoluteUri, a relative one as OriginalString.
        SceneNode2 anchor = (SceneNode2)System.Linq.Enumerable.FirstOrDefault<TreeNode2>((IEnumerable<TreeNode2>)nodeStack, (Func<TreeNode2, bool>)((TreeNode2 node) => node is SceneNode2 && (node as SceneNode2).GetUri() != null));
        if (anchor != null)
        {
            if (anchor.GetUri().IsAbsoluteUri)
            {
                styleBuffer.Append(string.Format(EmbeddedStrings.GetString(-1351948546), anchor.GetUri().AbsoluteUri));
            }
            else
            {
                styleBuffer.Append(string.Format(EmbeddedStrings.GetString(-1351948546), anchor.GetUri().OriginalString));
            }
            styleBuffer.Append('>');
        }

        styleBuffer.Append(EmbeddedStrings.GetString(-1351950225));
        // Each size is converted from points to pixels, truncated to int and then increased by 1,
        // so a converted 13.9 gives 14 and an exact 14.0 gives 15.
        styleBuffer.Append(string.Format(EmbeddedStrings.GetString(-1351950141), ((int)UnitConverter2.ConvertUnits(bounds.U(), UnitKind.Point, UnitKind.Pixel) + 1).ToString(), ((int)UnitConverter2.ConvertUnits(bounds.b(), UnitKind.Point, UnitKind.Pixel) + 1).ToString()));
        if (options.GetMode() > MY.InlineStyles)
        {
            styleBuffer.Append(EmbeddedStrings.GetString(-1351950109));
        }
        else
        {
            styleBuffer.Append(EmbeddedStrings.GetString(-1351949557));
        }

        styleBuffer.Append(EmbeddedStrings.GetString(-1351949530));
        styleBuffer.Append(EmbeddedStrings.GetString(-1351949479));
        // Translating by minus the bounds origin moves the page-space points into the group's
        // local box.
        styleBuffer.Append(string.Format(EmbeddedStrings.GetString(-1351949454), this.FormatMatrix(new AffineMatrix(-bounds.Z(), -bounds.C()))));
        styleBuffer.Append(EmbeddedStrings.GetString(-1351949424));
        this.WritePolygon(points);
        styleBuffer.Append('\"');
        this.WriteStroke(stroke);
        this.WriteFill(fill);
        styleBuffer.Append(EmbeddedStrings.GetString(-1351949440));
        styleBuffer.Append(EmbeddedStrings.GetString(-1351949386));
        styleBuffer.Append(EmbeddedStrings.GetString(-1351949386));
        styleBuffer.Append(EmbeddedStrings.GetString(-1351949395));

        // The anchor is closed before the link, the reverse of the order in which they were
        // opened.
        if (anchor != null)
        {
            styleBuffer.Append(EmbeddedStrings.GetString(-1351950054));
        }
        if (link != null)
        {
            styleBuffer.Append(EmbeddedStrings.GetString(-1351950054));
        }
        styleBuffer.Append(EmbeddedStrings.GetString(-1351950063));
    }

    /// <summary>
    /// Draws a path with the same group, link and anchor layout as the polygon handler, using
    /// bounds computed from the path's approximated points.
    /// </summary>
    void RenderContext.aWFgZ(IElementSink path, DocumentSettings stroke, ChainBuilder fill, AffineMatrix matrix)
    {
        this.EndTextBlock();
        if (stroke == null || stroke.Owner().Accepts())
        {
            if (fill == null || fill.Accepts())
                return;
        }

        // The clone protects the caller's matrix. scaled refers to that same clone, so the Scale
        // call also changes the matrix used for the bounds and for WritePath.
        matrix = matrix.Clone();
        AffineMatrix scaled = matrix;
        SizeD size = path.Z();
        // A size of zero or below is replaced by 1 so the division cannot fail; a 200 by 100 size
        // gives a scale of 0.005 by 0.01.
        double height = size.u() <= 0.0 ? 1.0 : path.Z().u();
        double width = path.Z().Z() <= 0.0 ? 1.0 : path.Z().Z();
        scaled.Scale(1.0 / width, 1.0 / height);
        double strokeWidth = (stroke != null && !stroke.Owner().Accepts()) ? stroke.Scale() : 0.0;
        Bounds bounds = ArcApproximator.Z((IEnumerable<Point2D>)matrix.TransformAll(ArcApproximator.Z(path)), strokeWidth);

        styleBuffer.Append(EmbeddedStrings.GetString(-1351948365));

        if (options.GetMode() > MY.InlineStyles)
        {
            styleBuffer.Append(EmbeddedStrings.GetString(-1351948382));
            styleBuffer.Append(EmbeddedStrings.GetString(-1351948340));
        }
        else
        {
            styleBuffer.Append(EmbeddedStrings.GetString(-1351948289));
        }

        styleBuffer.Append(string.Format(EmbeddedStrings.GetString(-1351950264), base.FormatLength(bounds.Z()), base.FormatLength(bounds.C())));

        HyperlinkField link = System.Linq.Enumerable.FirstOrDefault<TreeNode2>((IEnumerable<TreeNode2>)nodeStack, (Func<TreeNode2, bool>)((TreeNode2 node) => node is HyperlinkField)) as HyperlinkField;
        if (link != null)
        {
            if (link.IsVisible())
            {
                styleBuffer.Append(string.Format(EmbeddedStrings.GetString(-1351948584), link.Index));
            }
            else
            {
                styleBuffer.Append(string.Format(EmbeddedStrings.GetString(-1351948546), link.Context2()));

                if (!string.IsNullOrWhiteSpace(link.Next()))
                    styleBuffer.Append(EmbeddedStrings.GetString(-1351948566) + link.Next() + EmbeddedStrings.GetString(-1352068081));

                styleBuffer.Append('>');
            }
        }

        SceneNode2 anchor = (SceneNode2)System.Linq.Enumerable.FirstOrDefault<TreeNode2>((IEnumerable<TreeNode2>)nodeStack, (Func<TreeNode2, bool>)((TreeNode2 node) => node is SceneNode2 && (node as SceneNode2).GetUri() != null));
        if (anchor != null)
        {
            if (anchor.GetUri().IsAbsoluteUri)
            {
                styleBuffer.Append(string.Format(EmbeddedStrings.GetString(-1351948546), anchor.GetUri().AbsoluteUri));
            }
            else
            {
                styleBuffer.Append(string.Format(EmbeddedStrings.GetString(-1351948546), anchor.GetUri().OriginalString));
            }
            styleBuffer.Append('>');
        }

        styleBuffer.Append(EmbeddedStrings.GetString(-1351950225));
        styleBuffer.Append(string.Format(EmbeddedStrings.GetString(-1351950141), ((int)UnitConverter2.ConvertUnits(bounds.U(), UnitKind.Point, UnitKind.Pixel) + 1).ToString(), ((int)UnitConverter2.ConvertUnits(bounds.b(), UnitKind.Point, UnitKind.Pixel) + 1).ToString()));
        if (options.GetMode() > MY.InlineStyles)
        {
            styleBuffer.Append(EmbeddedStrings.GetString(-1351950109));
        }
        else
        {
            styleBuffer.Append(EmbeddedStrings.GetString(-1351949557));
        }

        styleBuffer.Append(EmbeddedStrings.GetString(-1351949530));
        styleBuffer.Append(EmbeddedStrings.GetString(-1351949479));
        styleBuffer.Append(string.Format(EmbeddedStrings.GetString(-1351949454), this.FormatMatrix(new AffineMatrix(-bounds.Z(), -bounds.C()))));
        styleBuffer.Append(EmbeddedStrings.GetString(-1351949424));
        this.WritePath(path, matrix);
        styleBuffer.Append('\"');
        this.WriteStroke(stroke);
        this.WriteFill(fill);
        styleBuffer.Append(EmbeddedStrings.GetString(-1351949440));
        styleBuffer.Append(EmbeddedStrings.GetString(-1351949386));
        styleBuffer.Append(EmbeddedStrings.GetString(-1351949386));
        styleBuffer.Append(EmbeddedStrings.GetString(-1351949395));
        if (anchor != null)
        {
            styleBuffer.Append(EmbeddedStrings.GetString(-1351950054));
        }
        if (link != null)
        {
            styleBuffer.Append(EmbeddedStrings.GetString(-1351950054));
        }
        styleBuffer.Append(EmbeddedStrings.GetString(-1351950063));
    }

    /// <summary>
    /// Draws an image as a positioned group. Images with format None are skipped before any text
    /// block is closed, and Svg images are first converted to Png with 100 as the quality argument.
    /// </summary>
    void RenderContext.aWFgZ(Image image, Bounds area, AffineMatrix matrix)
    {
        if (image.Z() == ImageFormat.None)
            return;

        if (image.Z() == ImageFormat.Svg)
            image = BitmapConverter.ConvertFormat(image, ImageFormat.Png, 100);

        this.EndTextBlock();

        styleBuffer.Append(EmbeddedStrings.GetString(-1351948365));
        if (options.GetMode() > MY.InlineStyles)
        {
            styleBuffer.Append(EmbeddedStrings.GetString(-1351948382));
            styleBuffer.Append(EmbeddedStrings.GetString(-1351948340));
        }
        else
        {
            styleBuffer.Append(EmbeddedStrings.GetString(-1351948289));
        }
        // As with text blocks, the matrix translation becomes the position, and the linear part is
        // written only when the first or fourth component differs from 1.
        styleBuffer.Append(string.Format(EmbeddedStrings.GetString(-1351949346), base.FormatLength(matrix.GetComponentE()), base.FormatLength(matrix.GetComponentF())));

        if (matrix[0] != 1.0 || matrix[3] != 1.0)
        {
            string transform = this.FormatMatrix(new AffineMatrix(matrix[0], matrix[1], matrix[2], matrix[3], 0.0, 0.0));
            styleBuffer.Append(string.Format(EmbeddedStrings.GetString(-1351949370), transform));
            styleBuffer.Append(string.Format(EmbeddedStrings.GetString(-1351948708), transform));
            styleBuffer.Append(string.Format(EmbeddedStrings.GetString(-1351948677), transform));
            styleBuffer.Append(string.Format(EmbeddedStrings.GetString(-1351948647), transform));
            styleBuffer.Append(string.Format(EmbeddedStrings.GetString(-1351949343), transform));
        }

        styleBuffer.Append(EmbeddedStrings.GetString(-1351949822));
        HyperlinkField link = System.Linq.Enumerable.FirstOrDefault<TreeNode2>((IEnumerable<TreeNode2>)nodeStack, (Func<TreeNode2, bool>)((TreeNode2 node) => node is HyperlinkField)) as HyperlinkField;
        if (link != null)
        {
            if (link.IsVisible())
            {
                styleBuffer.Append(string.Format(EmbeddedStrings.GetString(-1351948584), link.Index));
            }
            else
            {
                styleBuffer.Append(string.Format(EmbeddedStrings.GetString(-1351948546), link.Context2()));

                if (!string.IsNullOrWhiteSpace(link.Next()))
                    styleBuffer.Append(EmbeddedStrings.GetString(-1351948566) + link.Next() + EmbeddedStrings.GetString(-1352068081));

                styleBuffer.Append('>');
            }
        }

        SceneNode2 anchor = (SceneNode2)System.Linq.Enumerable.FirstOrDefault<TreeNode2>((IEnumerable<TreeNode2>)nodeStack, (Func<TreeNode2, bool>)((TreeNode2 node) => node is SceneNode2 && (node as SceneNode2).GetUri() != null));
        if (anchor != null)
        {
            if (anchor.GetUri().IsAbsoluteUri)
            {
                styleBuffer.Append(string.Format(EmbeddedStrings.GetString(-1351948546), anchor.GetUri().AbsoluteUri));
            }
            else
            {
                styleBuffer.Append(string.Format(EmbeddedStrings.GetString(-1351948546), anchor.GetUri().OriginalString));
            }
            styleBuffer.Append('>');
        }

        styleBuffer.Append(EmbeddedStrings.GetString(-1351949768));
        if (options.GetMode() > MY.InlineStyles)
        {
            styleBuffer.Append(EmbeddedStrings.GetString(-1351949784));
            styleBuffer.Append(EmbeddedStrings.GetString(-1351948340));
        }
        else
        {
            styleBuffer.Append(EmbeddedStrings.GetString(-1351948289));
        }
        // The inner element is sized from the area's U() and b() values, formatted as lengths.
        styleBuffer.Append(string.Format(EmbeddedStrings.GetString(-1351949742), base.FormatLength(area.U()), base.FormatLength(area.b())));
        // When options.IsRequired() holds, the image data is written into the output; otherwise
        // SaveImage stores it and returns a fragment that is appended here.
        if (options.IsRequired())
            this.WriteImageData((Stream)image.kwd(), image.Z());
        else
        {
            string imageTag = this.SaveImage((Stream)image.kwd(), null, image.Z());

            styleBuffer.Append(imageTag);
        }
        styleBuffer.Append(EmbeddedStrings.GetString(-1351949711));
        if (anchor != null)
        {
            styleBuffer.Append(EmbeddedStrings.GetString(-1351950054));
        }
        if (link != null)
        {
            styleBuffer.Append(EmbeddedStrings.GetString(-1351950054));
        }
        styleBuffer.Append(EmbeddedStrings.GetString(-1351950063));
    }

    /// <summary>
    /// Entering a node ends the open text block so text before and inside the node stays separate,
    /// then pushes the node for the link and anchor lookups.
    /// </summary>
    void RenderContext.aWFgZ(TreeNode2 node)
    {
        this.EndTextBlock();
        this.nodeStack.Push(node);
    }

    /// <summary>
    /// Leaving a node closes text started inside it and pops the most recent node, so enter and
    /// leave calls must be balanced.
    /// </summary>
    void RenderContext.aWFgZ(Bounds area, AffineMatrix matrix)
    {
        this.EndTextBlock();
        this.nodeStack.Pop();
    }

    void RenderContext.aWFgZ(Point2D[] points, AffineMatrix matrix)
    {
    }

    void RenderContext.aWFgZ(IElementSink path, AffineMatrix matrix)
    {
    }

    void RenderContext.aWFgZ()
    {
    }

    /// <summary>
    /// Clears all per-page drawing state and the node stack so nothing carries over from one page
    /// to the next.
    /// </summary>
    private void ResetState()
    {
        currentMatrix = null;
        currentStyle = null;
        currentMetrics = null;
        this.currentKey = 0;
        startOffset = 0.0;
        this.spacing = 0.0;
        this.linkOpen = false;
        this.blockOpen = false;
        textBuffer.Clear();
        this.nodeStack.Clear();
    }

    /// <summary>
    /// Writes the page style fragment, adding the strict fragment only when the settings report
    /// IsStrict().
    /// </summary>
    private void WritePageStyle(CharBuffer buffer)
    {
        buffer.Append(EmbeddedStrings.GetString(-1351949724));
        if (this.Settings().IsStrict())
            buffer.Append(EmbeddedStrings.GetString(-1351949683));

        buffer.Append(string.Format(EmbeddedStrings.GetString(-1351949652), base.FormatLength(this.Settings().GetSourcePath()), base.FormatLength(this.Settings().GetSourcePath())));
        buffer.Append(EmbeddedStrings.GetString(-1351949619));
    }

    /// <summary>
    /// Writes one page: opens the page element sized from the page's width and height, renders the
    /// layout's children through this renderer's callbacks, then closes any trailing text and the
    /// page.
    /// </summary>
    private void WritePage(PathBuilder2 page, int? pageIndex)
    {
        BlockLayout layout = page.Source();
        PaintState state = new PaintState();
        FlagSet flags = new FlagSet();
        flags.IsEnabled(true);
        state.iqp = flags;
        // The paint state carries enabled flags, the layout's default document model and the
        // layout itself for the rendering call.
        state.u = ((LinkedNode)layout).GetDefaultValue() as DocumentModel;
        state.C = layout;

        if (options.GetMode() > MY.InlineStyles)
        {
            styleBuffer.Append(EmbeddedStrings.GetString(-1351949579));
            styleBuffer.Append(string.Format(EmbeddedStrings.GetString(-1351946985), base.FormatLength(page.GetWidth()), base.FormatLength(page.GetHeight())));
        }
        else
        {
            styleBuffer.Append(EmbeddedStrings.GetString(-1351946962));
            this.WritePageStyle(styleBuffer);
            styleBuffer.Append(string.Format(EmbeddedStrings.GetString(-1351946920), base.FormatLength(page.GetWidth()), base.FormatLength(page.GetHeight())));
        }

        // The page number is 1-based, so a pageIndex of 0 writes 1 in both of its places;
        // WriteDocument passes null and gets no number.
        if (pageIndex.HasValue)
            styleBuffer.Append(string.Format(EmbeddedStrings.GetString(-1351946888), pageIndex.Value + 1, pageIndex.Value + 1));

        // State is reset before rendering rather than after, so a page always starts with no open
        // block and an empty stack.
        this.ResetState();
        layout.RenderChildren(this, state, new AffineMatrix());
        // Text left open by the last run is written here before the page element is closed.
        this.EndTextBlock();
        styleBuffer.Append(EmbeddedStrings.GetString(-1351950063));
    }

    /// <summary>
    /// Appends the head to mainBuffer, including the page style, as opposed to the per-element
    /// output that goes to styleBuffer.
    /// </summary>
    private void WriteHead()
    {
        mainBuffer.Append(EmbeddedStrings.GetString(-1351946861));
        this.WritePageStyle(mainBuffer);
        mainBuffer.Append(EmbeddedStrings.GetString(-1351949081));
        mainBuffer.Append(EmbeddedStrings.GetString(-1351946880));
        mainBuffer.Append(EmbeddedStrings.GetString(-1351946790));
        mainBuffer.Append(EmbeddedStrings.GetString(-1351946779));
        mainBuffer.Append(EmbeddedStrings.GetString(-1351947202));
    }

    /// <summary>
    /// Writes styleBuffer to the stream, with a declaration, header and closing fragments around it
    /// unless options.IsHidden() holds. The writer is flushed but not disposed, so the output
    /// stream stays open for the caller.
    /// </summary>
    private void WriteToStream(Stream output)
    {
        StreamWriter writer = new StreamWriter(output, options.GetEncoding());

        if (!options.IsHidden())
        {
            base.WriteEncodingDeclaration(writer);
            writer.Write(EmbeddedStrings.GetString(-1351947173));
            writer.Write(EmbeddedStrings.GetString(-1351947188));
            this.WriteDocumentHeader(writer, base.GetDocumentTitle());
            writer.Write(EmbeddedStrings.GetString(-1351947168));
        }

        writer.Write(styleBuffer.GetBuffer(), 0, styleBuffer.GetCount());

        if (!options.IsHidden())
        {
            writer.Write(EmbeddedStrings.GetString(-1351947117));
            writer.Write(EmbeddedStrings.GetString(-1351947133));
        }

        writer.Flush();
    }

    /// <summary>
    /// Renders a single page without a page number. options and document must be set before path
    /// resolution and rendering, which read them.
    /// </summary>
    public void WriteDocument(PathBuilder2 page, Stream output, FileHandler handler)
    {
        options = (SizingPolicy)handler;
        document = (DocumentModel)((LinkedNode)page.Source()).GetDefaultValue();
        // External paths are resolved only in ExternalFiles mode; image and style paths are
        // resolved in every mode.
        if (options.GetMode() == MY.ExternalFiles)
            ResolvePaths();

        base.ResolveImagePaths();
        base.ResolveStylePaths();

        if (options.GetMode() > MY.InlineStyles)
            this.WriteHead();

        this.WritePage(page, null);
        this.WriteToStream(output);
    }

    /// <summary>
    /// Renders a page range of a document model. With no listed widths it writes every page from
    /// GetMinLength up to GetMinLength plus GetDescription; with a list it writes only the listed
    /// indices.
    /// </summary>
    public void Save(DocumentModel model, Stream output, FileHandler handler)
    {
        options = (SizingPolicy)handler;
        document = model;
        if (options.GetMode() == MY.ExternalFiles)
            ResolvePaths();

        base.ResolveImagePaths();
        base.ResolveStylePaths();

        if (options.GetMode() > MY.InlineStyles)
            this.WriteHead();

        int end, start;
        if (this.Settings().GetWidths().Length == 0)
        {
            start = this.Settings().GetMinLength();
            end = this.Settings().GetMinLength() + this.Settings().GetDescription();
        }
        else
        {
            start = System.Linq.Enumerable.Min((IEnumerable<int>)this.Settings().GetWidths());
            // For widths {2, 5}, start is 2 and end is 6. The walker receives 6, and the loop
            // writes pages 2 and 5 only.
            end = System.Linq.Enumerable.Max((IEnumerable<int>)this.Settings().GetWidths()) + 1;
        }

        TreeWalker walker = new TreeWalker(model, new FlagSet(), end);
        int i;
        // The loop stops at the walker's page count, so indices past the last produced page are
        // never written.
        for (i = start; i < walker.Z().Count; i++)
        {
            if (this.Settings().GetWidths().Length == 0 || System.Linq.Enumerable.Any((IEnumerable<int>)this.Settings().GetWidths(), (Func<int, bool>)((int page) => page == i)))
                this.WritePage(walker.Z()[i], i);
        }

        this.WriteToStream(output);
    }
}
