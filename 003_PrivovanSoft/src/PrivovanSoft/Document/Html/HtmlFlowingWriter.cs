/*
 * Converts a document model into flowing HTML, either as one page or split into several part files
 * with an optional navigation page. SaveDocument first renders every section into in-memory
 * DocumentPart buffers through BuildDocumentParts, WriteBlocks, WriteParagraph, WriteTable and
 * WriteInlines. All of these append to the shared _bodyStream, which NewDocumentPart redirects
 * whenever a split point starts a new part. CSS classes for character and paragraph formats are
 * added to _cssStream the first time each format is seen, keyed by format hashes. Only after all
 * parts exist are they wrapped with headers, footers and page scaffolding and written out, so
 * headers and footers are rendered per part at output time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.Document.Tables;

namespace PrivovanSoft.Document.Html
{
    /// <summary>
    /// Writes documents as flowing HTML on top of HtmlWriter, which supplies the CSS and body
    /// buffers, the string and colour helpers and image output. Its fields hold per-save state, so
    /// one save runs through SaveDocument from start to end.
    /// </summary>
    class HtmlFlowingWriter : HtmlWriter, IDocumentWriter
    {
        /// <summary>
        /// One output unit: the HTML body collected between two split points, plus what is needed
        /// to wrap and name it later.
        /// </summary>
        class DocumentPart
        {
            /// <summary>
            /// Section whose headers and footers WritePart places around this part; it is the
            /// section that was current when the part was started or reused.
            /// </summary>
            public Section Section;
            /// <summary>
            /// Element that caused the split: a section, a heading paragraph or a break character.
            /// The navigation page uses it when it is a heading paragraph.
            /// </summary>
            public Element Element;
            /// <summary>
            /// Split reasons for this part. NewDocumentPart may reuse an empty part, so break and
            /// heading reasons are combined with |=, while a section break assigns and replaces
            /// them.
            /// </summary>
            public HtmlSplitCriteria Criteria;
            /// <summary>
            /// Heading level of the paragraph that started the part, or 0.
            /// </summary>
            public int HeadingLevel;
            /// <summary>
            /// Rendered body markup. NewDocumentPart points _bodyStream at it, so every writer
            /// appends here while the part is current.
            /// </summary>
            public CharBuffer Body = new CharBuffer();
        }

        /// <summary>
        /// Maps a paragraph format hash to its generated class name, so equal formats share one
        /// .psN rule in the CSS.
        /// </summary>
        Dictionary<int, string> _paragraphCss = new Dictionary<int, string>();
        /// <summary>
        /// Last number used for mdlN and listcounterN names; SaveDocument resets it to 0, so names
        /// start at 1 on each save.
        /// </summary>
        int _multilevelDecimalListCounter;
        /// <summary>
        /// True until the default ol/ul CSS rules are written; WriteListsDefaultCss clears it so
        /// the rules appear only once.
        /// </summary>
        bool _writeListsDefaultCss;
        /// <summary>
        /// Section being rendered by BuildDocumentParts; it is copied into every part created or
        /// reused while it is current.
        /// </summary>
        Section _currentSection;
        /// <summary>
        /// Cleared while rendering headers and footers, table-of-entries content and navigation
        /// links, so headings and breaks there never start a new part.
        /// </summary>
        bool _allowSplitting = true;

        /// <summary>
        /// Depth of tables being written. Splits only happen at 0, because a part boundary inside a
        /// cell would cut the table markup in two.
        /// </summary>
        int _tableNestedLevel = 0;
        /// <summary>
        /// Parts in document order; output either concatenates them or writes each to its own file.
        /// </summary>
        List<DocumentPart> _documentParts = new List<DocumentPart>();

        /// <summary>
        /// Typed view of the base class options. SaveDocument stores an HtmlFlowingSaveOptions
        /// there, so the cast holds for the whole save.
        /// </summary>
        HtmlFlowingSaveOptions Options
        {
            get { return (HtmlFlowingSaveOptions)_options; }
        }

        // Methods
        DocumentPart NewDocumentPart()
        {
            // Starts a part at the current position and returns it. The first call always creates
            // a part. Later calls reuse the last part when nothing has been written to it yet, so
            // back-to-back split points, such as a section start followed at once by a heading,
            // give one part instead of an empty one. A reused part keeps its Criteria, and callers
            // then overwrite Element.
            DocumentPart part;
            if (_documentParts.Count == 0)
            {
                part = new DocumentPart() { Section = _currentSection };
                _documentParts.Add(part);
            }
            else
            {
                part = _documentParts[_documentParts.Count - 1];
                if (part.Body.Length > 0)
                {
                    part = new DocumentPart() { Section = _currentSection };
                    _documentParts.Add(part);
                }
                // Applies to a reused part too, so an empty part left over from the previous
                // section moves to the section whose content it will hold.
                part.Section = _currentSection;
            }

            // Redirects every later writer call into this part's buffer; content written before
            // this call stays in the previous part.
            _bodyStream = part.Body;

            return part;
        }

        /// <summary>
        /// Character format hash. WriteInlines uses it to detect where one formatting run ends. It
        /// covers every property WriteCharacterProps reads, plus Scaling. The Single* option
        /// overrides are left out because they apply to every format alike.
        /// </summary>
        protected override int CalcHash(CharacterFormatData format, CharMetrics metrics)
        {
            return HashUtils.CombineHashCodes(
                format.BackgroundColor.Value.GetHashCode(),
                format.Border.Value.GetHashCode(),
                format.Bold.Value.GetHashCode(),
                format.DoubleStrikethrough.Value.GetHashCode(),
                format.FontColor.Value.GetHashCode(),
                format.FontNameASCII.GetHashCode(),
                format.HighlightColor.Value.GetHashCode(),
                format.Italic.Value.GetHashCode(),
                format.Position.Value.GetHashCode(),
                format.Size.Value.GetHashCode(),
                format.Spacing.Value.GetHashCode(),
                format.Scaling.Value.GetHashCode(),
                format.Strikethrough.Value.GetHashCode(),
                format.UnderlineStyle.Value.GetHashCode()
            );
        }

        // Methods
        protected override void WriteCharacterProps(CharBuffer stream, CharacterFormatData format, CharMetrics metrics)
        {
            //font-family, font-size
            if (_options.SingleFontSize != null)
                stream.Append("font:" + Pt2Str((double)_options.SingleFontSize) + " '");
            
            else
                stream.Append("font:" + Pt2Str(format.Size.Value) + " '");

            // Completes the font shorthand opened above. A non-empty SingleFontFamily replaces
            // every run's family, and the name is CSS-string-encoded inside single quotes, giving
            // e.g. font:<size> 'Arial'; once the size is written.
            if (!string.IsNullOrEmpty(_options.SingleFontFamily))
                stream.Append(CssStringEncode(_options.SingleFontFamily) + "';");

            else
                stream.Append(CssStringEncode(format.FontNameASCII) + "';");

            //color
            if (!format.FontColor.Value.IsEmpty && !format.FontColor.Value.IsAuto)
            {
                // Colour is written only when the run has a real colour, neither empty nor auto.
                // SingleFontColor then replaces it, so runs with automatic colour stay unstyled
                // even when the override is set.
                if (_options.SingleFontColor != null)
                {
                    stream.Append(" color:" + Color2Str(_options.SingleFontColor.Value) + ";");
                }
                else
                {
                    stream.Append(" color:" + Color2Str(format.FontColor.Value) + ";");
                }
            }

            //letter-spacing
            if (format.Spacing.Value != 0) stream.Append(" letter-spacing:" + Pt2Str(format.Spacing.Value) + ";");

            //font-weight
            if (format.Bold.Value) stream.Append(" font-weight:bold;");

            //font-style
            if (format.Italic.Value) stream.Append(" font-style:italic;");

            //text-decoration
            if (format.UnderlineStyle.Value != UnderlineType.None || format.Strikethrough.Value ||
                format.DoubleStrikethrough.Value)
            {
                // Every underline style becomes a plain underline, and double strikethrough
                // becomes a single line-through. Both keywords can appear together, as in
                // text-decoration: underline line-through;.
                stream.Append(" text-decoration:");
                if (format.UnderlineStyle.Value != UnderlineType.None) stream.Append(" underline");
                if (format.Strikethrough.Value || format.DoubleStrikethrough.Value) stream.Append(" line-through");
                stream.Append(';');
            }

            //background-color
            if (!format.BackgroundColor.Value.IsEmpty && !format.BackgroundColor.Value.IsAuto)
                stream.Append(" background:" + Color2Str(format.BackgroundColor.Value) + ";");
            else if (!format.HighlightColor.Value.IsEmpty && !format.HighlightColor.Value.IsAuto)
                stream.Append(" background:" + Color2Str(format.HighlightColor.Value) + ";");

            //position:relative; top
            if (format.Position.Value != 0)
                stream.Append(" position:relative; top:" + Pt2Str(format.Position.Value) + ";");

            //border
            if (format.Border.Value.Style != BorderStyle.None && format.Border.Value.Style != BorderStyle.Nil)
            {
                // Borders with style None or Nil are skipped. Any other style is converted by
                // WriteBorderProps, e.g. border: <width> dotted <colour>;.
                stream.Append(" border: ");
                WriteBorderProps(stream, format.Border.Value);
                stream.Append(';');
            }
        }

        /// <summary>
        /// Paragraph format hash for GetOrAddParagraphCss. It covers exactly the eight properties
        /// WriteParagraphProps writes, so paragraphs with the same layout share a class.
        /// </summary>
        private int CalcHash(ParagraphFormatData format)
        {
            return HashUtils.CombineHashCodes(
                format.Alignment.Value.GetHashCode(),
                format.LeftIndentation.Value.GetHashCode(),
                format.LineSpacing.Value.GetHashCode(),
                format.LineSpacingRule.Value.GetHashCode(),
                format.RightIndentation.Value.GetHashCode(),
                format.SpaceBefore.Value.GetHashCode(),
                format.SpaceAfter.Value.GetHashCode(),
                format.SpecialIndentation.Value.GetHashCode()
                );
        }

        /// <summary>
        /// Returns the class for a paragraph format, creating it the first time the format is seen.
        /// Names are numbered by cache size: the first distinct format becomes ps1, with its rule
        /// .ps1 {margin-left:...} appended to the CSS buffer, and the second becomes ps2. A
        /// repeated format returns its existing name and writes no CSS.
        /// </summary>
        private string GetOrAddParagraphCss(ParagraphFormatData format)
        {
            int hash = CalcHash(format);
            string className;

            if (_paragraphCss.TryGetValue(hash, out className))
                return className;

            className = "ps" + (_paragraphCss.Count + 1).ToString();
            _paragraphCss.Add(hash, className);

            _cssStream.Append("." + className);
            _cssStream.Append(" {");
            WriteParagraphProps(_cssStream, format);
            _cssStream.Append("}\r\n");

            return className;
        }

        /// <summary>
        /// Each multilevel decimal list gets its own counter class. The counter is reset to start - 1,
        /// and the reset value is omitted when start is 1, the CSS default.
        /// </summary>
        private string AddMultilevelDecimalListCss(int start, string textBefore)
        {
            // Each call makes a new class, even for identical input, because every list needs its
            // own counter name.
            _multilevelDecimalListCounter++;

            string listCssClass = "mdl" + _multilevelDecimalListCounter.ToString();

            _cssStream.Append("ol." + listCssClass);
            _cssStream.Append(" {");
            string counterName = "listcounter" + _multilevelDecimalListCounter.ToString();
            _cssStream.Append("list-style-type:none;counter-reset:" + counterName);
            // counter-reset sets the value before the first increment, so it is set to start - 1
            // and counting begins at start.
            if (start != 1)
            {
                _cssStream.Append(' ');
                _cssStream.Append((start - 1).ToString());
            }
            _cssStream.Append("}\r\n");

            // Marker rule: with textBefore 3. and counter listcounter1, the items show 3.1., 3.2.
            // and so on. The list's own markers are hidden by list-style-type:none in the rule
            // above.
            _cssStream.Append("ol." + listCssClass);
            _cssStream.Append(" li:before {content:'");
            WriteCssString(_cssStream, textBefore);
            _cssStream.Append("' counter(" + counterName + ") '.';counter-increment:" + counterName);
            _cssStream.Append("}\r\n");

            return listCssClass;
        }

        /// <remarks>
        /// Very rough and ready conversion of a Border to css.
        /// </remarks>
        private void WriteBorderProps(CharBuffer stream, SingleBorder border)
        {
            // Writes the value part of a CSS border shorthand: width, style and colour. Width
            // comes from points via Pt2Str. Styles without a matching keyword here fall to solid.
            // An empty colour becomes transparent and an automatic one black.
            stream.Append(Pt2Str(border.Width));
            stream.Append(' ');

            switch (border.Style)
            {
                case BorderStyle.Dotted:
                    stream.Append("dotted");
                    break;

                case BorderStyle.Dashed:
                    stream.Append("dashed");
                    break;

                case BorderStyle.Double:
                    stream.Append("double");
                    break;

                case BorderStyle.Inset:
                    stream.Append("inset");
                    break;

                case BorderStyle.Outset:
                    stream.Append("outset");
                    break;

                default:
                    stream.Append("solid");
                    break;
            }

            stream.Append(' ');
            if (border.Color.IsEmpty)
            {
                stream.Append("transparent");
            }
            else
            {
                stream.Append(Color2Str(border.Color.IsAuto ? Color.Black : border.Color));
            }
        }

        /// <summary>
        /// Writes paragraph box CSS. All four margins and text-indent are always written, even when
        /// zero, so they replace the browser's default margins for p and h elements.
        /// </summary>
        private void WriteParagraphProps(CharBuffer stream, ParagraphFormatData format)
        {
            //margin-left, margin-top, margin-right, margin-bottom, text-indent
            stream.Append("margin-left:" + Pt2Str(format.LeftIndentation.Value) + ";");
            stream.Append(" margin-top:" + Pt2Str(format.SpaceBefore.Value) + ";");
            stream.Append(" margin-right:" + Pt2Str(format.RightIndentation.Value) + ";");
            stream.Append(" margin-bottom:" + Pt2Str(format.SpaceAfter.Value) + ";");

            stream.Append(" text-indent:" + Pt2Str(format.SpecialIndentation.Value) + ";");

            //text-align
            var alignment = format.Alignment.Value;
            // Left is the CSS default, so no text-align is written; only Center, Justify and Right
            // produce a keyword.
            if (alignment != HorizontalAlignment.Left)
            {
                stream.Append(" text-align:");
                switch (alignment)
                {
                    case HorizontalAlignment.Center:
                        stream.Append("center");
                        break;
                    case HorizontalAlignment.Justify:
                        stream.Append("justify");
                        break;
                    case HorizontalAlignment.Right:
                        stream.Append("right");
                        break;
                }

                stream.Append(';');
            }

            //line-height
            var lineSpacingRule = format.LineSpacingRule.Value;
            // Exactly gives a fixed line-height in points. Multiple gives a percentage, e.g. 1.5
            // becomes 150%, and writes nothing for single spacing. Every other rule falls back to
            // normal.
            switch (lineSpacingRule)
            {
                case LineSpacingRule.Exactly:
                    stream.Append(" line-height:" + Pt2Str(format.LineSpacing.Value) + ";");
                    break;
                case LineSpacingRule.Multiple:
                    if (format.LineSpacing != 1d)
                    {
                        // The int cast drops any fraction of a percent.
                        int percent = (int)(format.LineSpacing.Value * 100);
                        stream.Append(" line-height:" + percent.ToString() + "%;");
                    }
                    break;
                default:
                    stream.Append(" line-height:normal" + ";");
                    break;
            }
        }

        /// <summary>
        /// Writes one shape as an img element. Floating layouts use their distance from text as
        /// hspace and vspace in pixels, taking the larger of left/right and of top/bottom.
        /// Behind-text and in-front-of-text shapes are wrapped in a zero-height, absolutely
        /// positioned span. Other floating shapes float left or right, and inline shapes get a
        /// plain img.
        /// </summary>
        private void WriteDrawing(ShapeBase sb)
        {
            int margLeftAndRight = 0;
            int marginTop = 0;
            bool behindOrInFrontText = false;

            if (sb.Layout is FloatingLayout)
            {
                var layout = (FloatingLayout)sb.Layout;

                var marg = layout.DistanceFromText;
                margLeftAndRight = (int)LengthUnitConverter.Convert(Math.Max(marg.Left, marg.Right), LengthUnit.Point,
                    LengthUnit.Pixel);
                marginTop = (int)LengthUnitConverter.Convert(Math.Max(marg.Top, marg.Bottom), LengthUnit.Point,
                    LengthUnit.Pixel);
                if (layout.WrappingStyle == WrappingStyle.BehindText ||
                    layout.WrappingStyle == WrappingStyle.InFrontOfText)
                {
                    behindOrInFrontText = true;
                    _bodyStream.Append(@"<span style=""height:0pt;display:block;position:absolute;z-index:");
                    // In-front-of-text shapes get z-index 99999 and behind-text shapes 0. The
                    // image itself is absolute, offset by the layout's horizontal and vertical
                    // position values written as margins.
                    var zIndex = (layout.WrappingStyle == WrappingStyle.InFrontOfText) ? 99999 : 0;
                    _bodyStream.Append(zIndex.ToString());
                    _bodyStream.Append(@"""><img style=""position:absolute;");
                    _bodyStream.Append(@"margin-left:" + Pt2Str(layout.HorizontalPosition.Value) + ";margin-top:" +
                                       Pt2Str(layout.VerticalPosition.Value) + @"""");
                }
                else
                {
                    _bodyStream.Append(@"<img style=""float:");
                    // Only a right-anchored horizontal position floats right; every other position
                    // type floats left.
                    if (layout.HorizontalPosition.PositionType == HorizontalPositionType.Right)
                        _bodyStream.Append(@"right""");
                    else
                        _bodyStream.Append(@"left""");
                }
            }
            else
            {
                _bodyStream.Append("<img");
            }

            // The original image bytes are used only for a Picture with no rotation (a multiple of
            // 360 degrees) and an empty outline fill; any other shape is rasterized.
            var photoAvailable = sb is Picture && sb.Rotation % 360 == 0d && (sb as Picture).Outline.Fill.IsEmpty;

            PictureFormat format;
            Stream imageStream;
            int width, height;
            if (photoAvailable)
            {
                format = (sb as Picture).ImageData.Format;
                imageStream = (sb as Picture).ImageData.GetStream();
                // Size comes from the layout in points converted to pixels, not from the image's
                // own pixel size, so a scaled picture keeps its displayed size.
                width = (int)LengthUnitConverter.Convert(sb.Layout.Size.Width, LengthUnit.Point,
                    LengthUnit.Pixel);
                height = (int)LengthUnitConverter.Convert(sb.Layout.Size.Height, LengthUnit.Point,
                    LengthUnit.Pixel);
            }
            else
            {
                format = PictureFormat.Png;
                imageStream = new MemoryStream();
                // Rasterizing at 200 dpi and dividing the bitmap size by the same dpi gives the
                // displayed size in inches. For example, a 400 px wide bitmap is 2 inches, which
                // is then converted to pixel units for the width attribute.
                const int dpi = 200;
                using (var bitmap = _ir.Rasterize(sb, dpi, Color.Auto))
                {
                    bitmap.Save(imageStream, System.Drawing.Imaging.ImageFormat.Png);
                    width = (int)LengthUnitConverter.Convert((double)bitmap.Width / dpi, LengthUnit.Inch,
                        LengthUnit.Pixel);
                    height = (int)LengthUnitConverter.Convert((double)bitmap.Height / dpi, LengthUnit.Inch,
                        LengthUnit.Pixel);
                }
            }

            _bodyStream.Append(@" width=""" + width.ToString() + @""" height=""" + height.ToString() +
                               @""" hspace=""" + margLeftAndRight.ToString() + @""" vspace=""" + marginTop.ToString() +
                               @""" border=""0"" src=""");
            // With EmbedImages the image goes into src as base64 data. Otherwise WriteImage stores
            // it and returns the reference that becomes src.
            if (_options.EmbedImages)
            {
                WriteImageAsBase64(imageStream, format);
            }
            else
            {
                string imgSrc = WriteImage(imageStream, sb, format);
                _bodyStream.Append(imgSrc);
            }
            _bodyStream.Append(@""" />");

            // Closes the positioning span opened for behind-text or in-front-of-text shapes.
            if (behindOrInFrontText)
                _bodyStream.Append("</span>");
        }

        /// <summary>
        /// Opens a span that carries the run's character format, either as a shared class or, in
        /// Inline CSS mode, as a style attribute. Every caller writes the matching &lt;/span&gt;.
        /// </summary>
        private void WriteTextSpan(CharacterFormatData format)
        {
            _bodyStream.Append("<span ");
            if (_options.CssExportMode != CssExportMode.Inline)
            {
                _bodyStream.Append("class=\"" + GetOrAddCharacterCss(format, null) + "\"");
            }
            else
            {
                _bodyStream.Append("style=\"");
                WriteCharacterProps(_bodyStream, format, null);
                _bodyStream.Append('"');
            }

            _bodyStream.Append('>');
        }

        /// <summary>
        /// Flushes the buffered characters of one format run as spans, then empties the buffer. A
        /// space at the start, or any space followed by another, begins a run of spaces. That run
        /// is written as no-break spaces in its own span, so the browser cannot collapse it. A lone
        /// interior space stays ordinary. For example, a, two spaces, b becomes a span with a, a
        /// span with two no-break spaces, and a span with b.
        /// </summary>
        private void WriteText(CharBuffer buffer, CharacterFormatData format)
        {
            // Returns without clearing. In WriteInlines a null format only comes before any run
            // has been buffered, so the buffer is empty then anyway.
            if (buffer.Length == 0 || format == null) return;

            bool spanIsOpen = false;
            var buf = buffer.GetBuffer();

            for (int i = 0; i < buffer.Length; i++)
            {
                char ch = buf[i];

                if (ch == ' ' && (i == 0 || (i < buffer.Length - 1 && buf[i + 1] == ' ')))
                {
                    if (spanIsOpen) _bodyStream.Append("</span>");

                    WriteTextSpan(format);
                    // Consumes the whole run of spaces. On the first non-space, i is stepped back
                    // so the outer loop's increment lands on that character again.
                    for (; i < buffer.Length; i++)
                    {
                        if (buf[i] != ' ')
                        {
                            i--;
                            break;
                        }

                        WriteChar(_bodyStream, '\u00A0');
                    }

                    _bodyStream.Append("</span>");
                    spanIsOpen = false;
                }
                else
                {
                    if (!spanIsOpen)
                    {
                        WriteTextSpan(format);
                        spanIsOpen = true;
                    }

                    // A valid surrogate pair is written as one character, and both halves are
                    // consumed. An unpaired surrogate goes through WriteChar alone.
                    if (char.IsHighSurrogate(ch) && i < buffer.Length - 1 && char.IsLowSurrogate(buf[i + 1]))
                    {
                        WriteSurrogate(_bodyStream, new[] { ch, buf[i + 1] });
                        i++;
                    }
                    else
                    {
                        WriteChar(_bodyStream, ch);
                    }
                }
            }

            if (spanIsOpen) _bodyStream.Append("</span>");

            // Cleared so WriteInlines can keep appending the next format's text to the same
            // buffer.
            buffer.Clear();
        }

        /// <summary>
        /// Writes a sequence of inlines. Adjacent runs and special characters with the same format
        /// hash are merged into one buffer, so they share spans. paragraphFormat and headingLevel
        /// are passed for a paragraph's own text, including field results and bookmark link text.
        /// They are null and 0 for list markers and external hyperlink text, so a break there
        /// cannot split the document.
        /// </summary>
        private void WriteInlines(InlineCollection inlines, ParagraphFormatData paragraphFormat, int headingLevel)
        {
            CharBuffer buffer = new CharBuffer();
            CharacterFormatData formatLast = null;
            int hashCodeLast = 0;

            foreach (var inline in inlines)
            {
                if (inline is Run)
                {
                    Run run = (Run)inline;
                    CharacterFormatData format = run.CharacterFormat.GetInheritedData();
                    int hashCode = CalcHash(format, null);
                    // A change of format, or the first run, flushes what was buffered under the
                    // previous format before switching.
                    if (formatLast == null || hashCodeLast != hashCode)
                    {
                        WriteText(buffer, formatLast);
                        formatLast = format;
                        hashCodeLast = hashCode;
                    }

                    buffer.Append(run.Chars);
                }
                else if (inline is SpecialCharacter)
                {
                    SpecialCharacter run = (SpecialCharacter)inline;

                    CharacterFormatData format = run.CharacterFormat.GetInheritedData();
                    int hashCode = CalcHash(format, null);
                    if (formatLast == null || hashCodeLast != hashCode)
                    {
                        WriteText(buffer, formatLast);
                        formatLast = format;
                        hashCodeLast = hashCode;
                    }

                    // When splitting on column breaks is enabled and allowed here, a column break
                    // ends the paragraph in the current part and reopens it in a new part with the
                    // same format. Otherwise the break produces no output.
                    if (run.CharacterType == SpecialCharacterType.ColumnBreak)
                    {
                        if (Options.SplitCriteria.HasFlag(HtmlSplitCriteria.ColumnBreak)
                            && paragraphFormat != null && _tableNestedLevel == 0 && _allowSplitting)
                        {
                            WriteText(buffer, formatLast);
                            WriteParagraphEndTag(headingLevel);
                            var part = NewDocumentPart();
                            part.Criteria |= HtmlSplitCriteria.ColumnBreak;
                            part.Element = run;
                            // The continuation is not a new first line, so its first-line indent
                            // is dropped. This changes the format object the caller passed in.
                            paragraphFormat.SpecialIndentation = 0;
                            WriteParagraphStartTag(headingLevel, paragraphFormat);
                        }
                    }
                    else if (run.CharacterType == SpecialCharacterType.PageBreak)
                    {
                        // Same split sequence for page breaks, under the PageBreak criterion.
                        if (Options.SplitCriteria.HasFlag(HtmlSplitCriteria.PageBreak)
                            && paragraphFormat != null && _tableNestedLevel == 0 && _allowSplitting)
                        {
                            WriteText(buffer, formatLast);
                            WriteParagraphEndTag(headingLevel);
                            var part = NewDocumentPart();
                            part.Criteria |= HtmlSplitCriteria.PageBreak;
                            part.Element = run;
                            paragraphFormat.SpecialIndentation = 0;
                            WriteParagraphStartTag(headingLevel, paragraphFormat);
                        }
                    }
                    else if (run.CharacterType == SpecialCharacterType.LineBreak)
                    {
                        // Line breaks and tabs go into the buffer as characters in the surrounding
                        // run's format; WriteChar decides how they are written.
                        buffer.Append('\n');
                    }
                    else if (run.CharacterType == SpecialCharacterType.Tab ||
                             run.CharacterType == SpecialCharacterType.AbsoluteTab)
                    {
                        buffer.Append('\t');
                    }
                }
                else if (inline is Field)
                {
                    // A field writes only its result inlines, after flushing the text before it,
                    // through a nested call with its own buffer.
                    WriteText(buffer, formatLast);
                    WriteInlines(((Field)inline).ResultInlines, paragraphFormat, headingLevel);
                }
                else if (inline is Hyperlink)
                {
                    WriteText(buffer, formatLast);
                    var hyperlink = (Hyperlink)inline;

                    // Bookmark links keep only their display text, with no anchor element.
                    if (hyperlink.IsBookmarkLink)
                    {
                        WriteInlines(hyperlink.DisplayInlines, paragraphFormat, headingLevel);
                    }
                    else
                    {
                        // The address and target are HTML-encoded for the attribute. The display
                        // text is written with no paragraph format, so nothing inside the anchor
                        // can split the document.
                        _bodyStream.Append("<a href=\"" + WebUtility.HtmlEncode(hyperlink.Address) + "\"");
                        if (!string.IsNullOrWhiteSpace(hyperlink.TargetFrame))
                        {
                            _bodyStream.Append(" target=\"" + WebUtility.HtmlEncode(hyperlink.TargetFrame) + "\"");
                        }

                        _bodyStream.Append('>');
                        WriteInlines(hyperlink.DisplayInlines, null, 0);
                        _bodyStream.Append("</a>");
                    }
                }
                else if (inline is ShapeBase)
                {
                    var shape = (ShapeBase)inline;
                    // Behind-text and in-front-of-text floating shapes are skipped here;
                    // WriteParagraph writes the top-level ones before the text. Every other shape
                    // is written where it sits in the text.
                    if (!(shape.Layout is FloatingLayout &&
                          ((shape.Layout as FloatingLayout).WrappingStyle == WrappingStyle.BehindText ||
                           (shape.Layout as FloatingLayout).WrappingStyle == WrappingStyle.InFrontOfText)))
                    {
                        WriteText(buffer, formatLast);
                        WriteDrawing(shape);
                    }
                }
            }

            // Flushes the text left after the last inline.
            WriteText(buffer, formatLast);
        }

        /// <summary>
        /// Fills an empty paragraph with one no-break space in the paragraph mark's character
        /// format, so the element keeps a line of that format's height.
        /// </summary>
        private void WriteParagraphMark(Paragraph paragraph)
        {
            CharacterFormatData format = paragraph.CharacterFormatForParagraphMark.GetInheritedData();
            WriteTextSpan(format);
            WriteChar(_bodyStream, '\u00A0');
            _bodyStream.Append("</span>");
        }

        /// <summary>
        /// Opens an h1 to h7 element for heading levels 1 to 7, and a p otherwise, with the
        /// paragraph CSS as a class or as an inline style. The closing quote of either attribute is
        /// written last, together with the end of the tag.
        /// </summary>
        private void WriteParagraphStartTag(int headingLevel, ParagraphFormatData format)
        {
            if (headingLevel > 0 && headingLevel < 8)
            {
                _bodyStream.Append("\r\n\t\t<h" + headingLevel.ToString());
            }
            else
            {
                _bodyStream.Append("\r\n\t\t<p");
            }

            if (_options.CssExportMode != CssExportMode.Inline)
            {
                _bodyStream.Append(" class=\"" + GetOrAddParagraphCss(format));
            }
            else
            {
                _bodyStream.Append(" style=\"");
                WriteParagraphProps(_bodyStream, format);
            }

            _bodyStream.Append("\">\r\n\t\t\t");
        }

        /// <summary>
        /// Needs the same headingLevel as the matching WriteParagraphStartTag so the tags pair up,
        /// including when a break split reopens the paragraph in a new part.
        /// </summary>
        private void WriteParagraphEndTag(int headingLevel)
        {
            if (headingLevel > 0 && headingLevel < 8)
            {
                _bodyStream.Append("\r\n\t\t</h" + headingLevel.ToString() + ">");
            }
            else
            {
                _bodyStream.Append("\r\n\t\t</p>");
            }
        }

        /// <summary>
        /// Writes a paragraph as a p or heading element. margins.Top and margins.Bottom replace the
        /// format's space before and after with the collapsed spacing that WriteBlocks computed.
        /// </summary>
        private void WriteParagraph(Paragraph paragraph, Padding margins)
        {
            ParagraphFormatData format = paragraph.ParagraphFormat.GetInheritedData();
            format.SpaceBefore = margins.Top;
            format.SpaceAfter = margins.Bottom;

            int headingLevel = paragraph.ParagraphFormat.Style != null
                ? paragraph.ParagraphFormat.Style.GetHeadingLevel()
                : 0;

            // A heading whose level is from 1 to SplitHeadingLevel starts a new part before its
            // start tag, so the part begins with the heading. The part records the paragraph and
            // level for the navigation page.
            if (Options.SplitCriteria.HasFlag(HtmlSplitCriteria.HeadingParagraph)
                && headingLevel > 0 && headingLevel <= Options.SplitHeadingLevel
                && _tableNestedLevel == 0 && _allowSplitting)
            {
                var part = NewDocumentPart();
                part.Element = paragraph;
                part.Criteria |= HtmlSplitCriteria.HeadingParagraph;
                part.HeadingLevel = headingLevel;
            }

            WriteParagraphStartTag(headingLevel, format);

            // Write floating shapes in front of text or behind text wrapping style
            foreach (ShapeBase shape in paragraph.GetChildElements(true, ElementType.Shape, ElementType.ShapeGroup,
                ElementType.Picture))
            {
                // Behind-text and in-front-of-text shapes anywhere in the paragraph are written
                // first, right after the start tag; only top-level ones are taken.
                if (shape.IsTopLevel && shape.Layout is FloatingLayout &&
                    ((shape.Layout as FloatingLayout).WrappingStyle == WrappingStyle.BehindText ||
                     (shape.Layout as FloatingLayout).WrappingStyle == WrappingStyle.InFrontOfText))
                {
                    WriteDrawing(shape);
                }
            }

            // now write bullet or number before paragraph text if any
            var listItem = paragraph.ListItem;
            // When the paragraph is not written as an HTML list item, its marker text is written
            // as ordinary inline text before the content.
            if (listItem != null)
            {
                WriteInlines(listItem.Inlines, null, 0);
            }

            if (paragraph.Inlines.Count > 0)
            {
                WriteInlines(paragraph.Inlines, format, headingLevel);
            }
            else
                WriteParagraphMark(paragraph);

            WriteParagraphEndTag(headingLevel);
        }

        /// <summary>
        /// Writes one list paragraph as an opening li element plus its content. The li is left open
        /// because a nested list must go inside it; WriteBlocks or WriteAndPopListLevels writes
        /// &lt;/li&gt;.
        /// </summary>
        private void WriteListParagraph(Paragraph paragraph, Padding margins)
        {
            _bodyStream.Append("\r\n\t\t\t<li");
            ParagraphFormatData format = paragraph.ParagraphFormat.GetInheritedData();

            // Indentation is made relative to the enclosing list item, because a nested li already
            // sits inside its parent. An item indented 72pt under a parent at 36pt gets a
            // margin-left of 36 points.
            format.LeftIndentation= format.LeftIndentation.Value - margins.Left;
            format.SpaceBefore = margins.Top;
            format.SpaceAfter = margins.Bottom;
            // With class-based CSS the paragraph class is attached, and the style attribute below
            // holds only character properties. In Inline mode the style holds both.
            if (_options.CssExportMode != CssExportMode.Inline)
            {
                _bodyStream.Append(" class=\"" + GetOrAddParagraphCss(format) + "\"");
            }

            _bodyStream.Append(" style=\"");
            if (_options.CssExportMode == CssExportMode.Inline)
            {
                WriteParagraphProps(_bodyStream, format);
            }

            //apply character formatting from the first inline
            var firstInline = paragraph.ListItem.Inlines.FirstOrDefault();

            // The marker's character format is applied to the whole li, so the browser-drawn
            // bullet or number takes its font, size and colour.
            if (firstInline is Run)
            {
                WriteCharacterProps(_bodyStream, ((Run)firstInline).CharacterFormat.GetInheritedData(), null);
            }
            else if (firstInline is SpecialCharacter)
            {
                WriteCharacterProps(_bodyStream, ((SpecialCharacter)firstInline).CharacterFormat.GetInheritedData(),
                    null);
            }
            else if (firstInline is ShapeBase)
            {
                WriteCharacterProps(_bodyStream, ((ShapeBase)firstInline).CharacterFormat.GetInheritedData(), null);
            }

            _bodyStream.Append('\"');
            _bodyStream.Append('>');

            if (paragraph.Inlines.Count > 0)
            {
                WriteInlines(paragraph.Inlines, null, 0);
            }
            else
                WriteParagraphMark(paragraph);
        }

        /// <summary>
        /// Writes a table and raises the nesting depth so no split can happen inside it. Spacing
        /// owed from the block before arrives as yOffset and becomes margin-top. Alignment uses
        /// auto margins. An explicit width is written only when the table is not autofit, either in
        /// points or as a whole percentage.
        /// </summary>
        private void WriteTable(Table table, double yOffset)
        {
            _tableNestedLevel++;
            TableFormatData format = table.TableFormat.GetInheritedData();

            _bodyStream.Append("\r\n\t\t<table style=\"border-collapse:collapse;");
            if (format.IndentFromLeft.Value != 0d)
            {
                _bodyStream.Append("margin-left:" + Pt2Str(format.IndentFromLeft.Value) + ";");
            }

            if (yOffset != 0d)
            {
                _bodyStream.Append("margin-top:" + Pt2Str(yOffset) + ";");
            }

            HorizontalAlignment htmlAlignment = format.Alignment.Value;
            switch (htmlAlignment)
            {
                case HorizontalAlignment.Center:
                    _bodyStream.Append("margin-left:auto;margin-right:auto;");
                    break;
                case HorizontalAlignment.Right:
                    _bodyStream.Append("margin-left:auto;margin-right:0;");
                    break;
            }

            Color bgColor = format.BackgroundColor.Value;
            if (!bgColor.IsEmpty && !bgColor.IsAuto)
            {
                _bodyStream.Append("background-color:" + Color2Str(format.BackgroundColor.Value) + ";");
            }

            if (!format.AutomaticallyResizeToFitContents.Value)
            {
                TableWidth width = format.PreferredWidth.Value;
                if (width.Unit == TableWidthUnit.Point)
                {
                    _bodyStream.Append("width:" + Pt2Str(width.Value) + ";");
                }
                else if (width.Unit == TableWidthUnit.Percentage)
                {
                    _bodyStream.Append("width:" + ((int)width.Value).ToString(_nfi2) + "%;");
                }
            }

            _bodyStream.Append("\">");

            // The grid width is taken from the widest row: grid columns skipped before and after,
            // plus each cell's column span. It sizes the vertical-merge tracker.
            int columns = 0;
            foreach (var row in table.Rows)
            {
                int cols = row.RowFormat.GridBefore + row.RowFormat.GridAfter;
                foreach (TableCell cell in row.Cells)
                {
                    cols += cell.ColumnSpan;
                }

                columns = Math.Max(columns, cols);
            }

            // Holds, for each grid column, the row index at which that column becomes free again.
            // A cell with row span 2 starting in row 0 at column 1 sets entry 1 to 2. In row 1,
            // the cell found at column 1 has 2 > 1, so it is skipped as the covered part of the
            // merge, and the index still advances by its span.
            int[] countersRow = new int[columns];

            for (int i = 0; i < table.Rows.Count; i++)
            {
                TableRow row = table.Rows[i];
                _bodyStream.Append("\r\n\t\t\t<tr>");

                int countersRowIndex = row.RowFormat.GridBefore;
                foreach (TableCell cell in row.Cells)
                {
                    if (countersRow[countersRowIndex] > i)
                    {
                        countersRowIndex = countersRowIndex + cell.ColumnSpan;
                        continue;
                    }

                    // Records how far this cell reaches down. A row span of 1 gives the next row,
                    // so the column is free again there.
                    countersRow[countersRowIndex] = i + cell.RowSpan;

                    TableCellFormatData cellFormat = cell.CellFormat.GetInheritedData();

                    _bodyStream.Append("\r\n\t\t\t\t<td");

                    //rowspan, colspan
                    if (cell.RowSpan > 1) _bodyStream.Append(" rowspan=\"" + cell.RowSpan.ToString(_nfi2) + "\"");
                    if (cell.ColumnSpan > 1) _bodyStream.Append(" colspan=\"" + cell.ColumnSpan.ToString(_nfi2) + "\"");

                    _bodyStream.Append(" style=\"");

                    //vertical-align="baseline, sub, super, top, text-top, middle, bottom, text-bottom"
                    VerticalAlignment align = cellFormat.VerticalAlignment.Value;
                    switch (align)
                    {
                        case VerticalAlignment.Top:
                            _bodyStream.Append("vertical-align:top;");
                            break;
                        case VerticalAlignment.Center:
                            _bodyStream.Append("vertical-align:middle;");
                            break;
                        case VerticalAlignment.Bottom:
                            _bodyStream.Append("vertical-align:bottom;");
                            break;
                    }

                    //padding-left, padding-top, padding-right, padding-bottom
                    Padding padding = cellFormat.Padding.Value;
                    _bodyStream.Append("padding-left:" + Pt2Str(padding.Left) + ";");
                    _bodyStream.Append("padding-top:" + Pt2Str(padding.Top) + ";");
                    _bodyStream.Append("padding-right:" + Pt2Str(padding.Right) + ";");
                    _bodyStream.Append("padding-bottom:" + Pt2Str(padding.Bottom) + ";");

                    bgColor = cellFormat.BackgroundColor.Value;
                    if (!bgColor.IsEmpty && !bgColor.IsAuto)
                    {
                        _bodyStream.Append("background-color:" + Color2Str(cellFormat.BackgroundColor.Value) + ";");
                    }

                    // table column width of the current cell
                    double colsWidth = 0d;
                    // Width is the sum of the preferred widths of the table columns this cell
                    // covers, stopping at the table's column count. When that sum is 0, the cell's
                    // own preferred width is used instead.
                    for (int j = countersRowIndex + cell.ColumnSpan, k = countersRowIndex;
                        k < j && k < table.Columns.Count;
                        k++)
                    {
                        colsWidth += table.Columns[k].PreferredWidth;
                    }

                    if (colsWidth > 0)
                    {
                        _bodyStream.Append("width:" + Pt2Str(colsWidth) + ";");
                    }
                    else
                    {
                        // cell preferred width
                        TableWidth width = cellFormat.PreferredWidth.Value;
                        if (width.Unit == TableWidthUnit.Point)
                        {
                            _bodyStream.Append("width:" + Pt2Str(width.Value) + ";");
                        }
                        else if (width.Unit == TableWidthUnit.Percentage)
                        {
                            _bodyStream.Append("width:" + ((int)width.Value).ToString(_nfi2) + "%;");
                        }
                    }

                    // Inherited borders are indexed left, top, right, bottom, matching the CSS
                    // properties written; sides with None or Nil get no rule.
                    SingleBorder[] borders = cell.CellFormat.GetInheritedBorders();
                    if (borders[0].Style != BorderStyle.None && borders[0].Style != BorderStyle.Nil)
                    {
                        _bodyStream.Append("border-left: ");
                        WriteBorderProps(_bodyStream, borders[0]);
                        _bodyStream.Append(';');
                    }

                    if (borders[1].Style != BorderStyle.None && borders[1].Style != BorderStyle.Nil)
                    {
                        _bodyStream.Append("border-top: ");
                        WriteBorderProps(_bodyStream, borders[1]);
                        _bodyStream.Append(';');
                    }

                    if (borders[2].Style != BorderStyle.None && borders[2].Style != BorderStyle.Nil)
                    {
                        _bodyStream.Append("border-right: ");
                        WriteBorderProps(_bodyStream, borders[2]);
                        _bodyStream.Append(';');
                    }

                    if (borders[3].Style != BorderStyle.None && borders[3].Style != BorderStyle.Nil)
                    {
                        _bodyStream.Append("border-bottom: ");
                        WriteBorderProps(_bodyStream, borders[3]);
                        _bodyStream.Append(';');
                    }

                    _bodyStream.Append("\">");

                    // Cell content starts with no pending spacing. The parameter is reused as the
                    // running offset for the nested WriteBlocks call, which keeps its own list
                    // stack.
                    yOffset = 0;
                    WriteBlocks(cell.Blocks, ref yOffset);

                    _bodyStream.Append("\r\n\t\t\t\t</td>");
                    countersRowIndex = countersRowIndex + cell.ColumnSpan;
                }

                _bodyStream.Append("\r\n\t\t\t</tr>");
            }

            _bodyStream.Append("</table>");
            _tableNestedLevel--;
        }

        /// <summary>
        /// Closes open lists deeper than newLevel, starting from the top of the stack. Each pop
        /// ends the open li and its ul (bullet or none) or ol. newLevel -1 closes every open list;
        /// otherwise only items at levels up to newLevel remain.
        /// </summary>
        private void WriteAndPopListLevels(Stack<ListItem> listItems, int newLevel)
        {
            while (listItems.Count > 0)
            {
                ListFormat lf = listItems.Peek().Paragraph.ListFormat;
                if (lf.ListLevelNumber <= newLevel)
                    break;

                _bodyStream.Append("</li>");
                var format = lf.ListLevelFormat;
                if (format.NumberStyle == NumberStyle.Bullet || format.NumberStyle == NumberStyle.None)
                {
                    _bodyStream.Append("\r\n\t\t</ul>");
                }
                else
                {
                    _bodyStream.Append("\r\n\t\t</ol>");
                }

                listItems.Pop();
            }
        }

        /// <summary>
        /// Tells whether a list level's number format maps to a plain HTML list. Bullets always do.
        /// Letters and roman numerals do only with the pattern %N., where N is the one-based level.
        /// Decimal also accepts the full chain, so level index 1 accepts %2. and %1.%2.. Any other
        /// style or text returns false.
        /// </summary>
        private bool CanBeExportedAsHtmlNative(ListLevelFormat format)
        {
            int level = format.Level + 1;
            string fmt = format.NumberFormat;
            switch (format.NumberStyle)
            {
                case NumberStyle.Bullet:
                    return true;
                case NumberStyle.Decimal:
                    string s = string.Format("%{0}.", level.ToString());
                    if (fmt == s) return true;
                    s = "";
                    for (int i = 1; i <= level; i++)
                    {
                        s += string.Format("%{0}.", i.ToString());
                    }

                    if (fmt == s) return true;
                    break;
                case NumberStyle.UpperRoman:
                case NumberStyle.LowerRoman:
                case NumberStyle.UpperLetter:
                case NumberStyle.LowerLetter:
                    s = string.Format("%{0}.", level.ToString());
                    if (fmt == s) return true;
                    break;
                default:
                    return false;
            }

            return false;
        }

        /// <summary>
        /// Base rules for ol and ul, written once per save when CSS goes to a class-based
        /// stylesheet; Inline mode repeats them in each list's style attribute instead.
        /// </summary>
        private void WriteListsDefaultCss()
        {
            _cssStream.Append(@"ol {margin:0pt;padding:0pt;list-style-position:inside;}" + "\r\n");
            _cssStream.Append(@"ul {margin:0pt;padding:0pt;list-style-position:inside;}" + "\r\n");
            _writeListsDefaultCss = false;
        }

        /// <summary>
        /// Opens the ul or ol element for a list paragraph's level. The bullet type comes from the
        /// level's bullet text, and the ordered type from its number style. start is the item's
        /// current number at that level and is omitted when it is 1.
        /// </summary>
        private void WriteListProps(Paragraph paragraph, bool keepListFormat)
        {
            if (_writeListsDefaultCss && _options.CssExportMode != CssExportMode.Inline)
            {
                WriteListsDefaultCss();
            }

            ListItem listItem = paragraph.ListItem;
            NumberStyle nfc = paragraph.ListFormat.ListLevelFormat.NumberStyle;
            string fmt = paragraph.ListFormat.ListLevelFormat.NumberFormat;
            int level = paragraph.ListFormat.ListLevelFormat.Level;

            if (nfc == NumberStyle.Bullet)
            {
                //"UnorderedList" tag
                switch (fmt)
                {
                    // Only the texts o and § map to circle and square; any other bullet text
                    // writes disk.
                    case "o":
                        _bodyStream.Append("\r\n\t\t<ul type=\"circle\"");
                        break;
                    case "§":
                        _bodyStream.Append("\r\n\t\t<ul type=\"square\"");
                        break;
                    default:
                        _bodyStream.Append("\r\n\t\t<ul type=\"disk\"");
                        break;
                }
            }
            else
            {
                //"OrderedList" tag
                _bodyStream.Append("\r\n\t\t<ol type=\"");
                switch (nfc)
                {
                    case NumberStyle.UpperLetter:
                        _bodyStream.Append('A');
                        break;
                    case NumberStyle.LowerLetter:
                        _bodyStream.Append('a');
                        break;
                    case NumberStyle.UpperRoman:
                        _bodyStream.Append('I');
                        break;
                    case NumberStyle.LowerRoman:
                        _bodyStream.Append('i');
                        break;
                    default:
                        _bodyStream.Append('1');
                        break;
                }

                _bodyStream.Append('\"');

                //start
                int start = listItem.Numbers[level];
                if (start != 1)
                {
                    _bodyStream.Append(" start=\"" + start.ToString());
                    _bodyStream.Append('\"');
                }

                // A multilevel decimal format keeps the parent numbers through a CSS counter. The
                // last three characters, this level's %N., are removed, the rest is filled from
                // the item's numbers, and the result is shown before the counter. For %1.%2. with
                // numbers 3 and 1 the prefix is 3., giving 3.1., 3.2. and so on. A single-level
                // %1. is only three characters long and skips this.
                if (keepListFormat && nfc == NumberStyle.Decimal && fmt.Length > 3)
                {
                    fmt = fmt.Remove(fmt.Length - 3, 3);
                    // One string per level; Numbers is read for indexes 0 to 8.
                    string[] numbers = new string[9];
                    for (var i = 0; i < 9; i++)
                    {
                        numbers[i] = listItem.Numbers[i].ToString();
                    }

                    string textBefore = ListItem.FormatListText(fmt, numbers);
                    string listCssClass = AddMultilevelDecimalListCss(start, textBefore);
                    _bodyStream.Append(" class=\"" + listCssClass + "\"");
                }
            }

            // Inline CSS mode has no stylesheet, so the default list rules go on each list
            // element.
            if (_options.CssExportMode == CssExportMode.Inline)
            {
                _bodyStream.Append(" style=\"margin:0pt;padding:0pt;list-style-position:inside;\"");
            }

            _bodyStream.Append('>');
        }

        /// <summary>
        /// Renders a block sequence into _bodyStream. For each paragraph it computes collapsed
        /// spacing before and after, then writes the paragraph as an HTML list item or a plain
        /// paragraph. It also handles tables and table-of-entries blocks and skips any other block
        /// type. yOffset carries spacing still owed to the next block, across calls and sections.
        /// listItems holds one entry per open list level, each with an open li.
        /// </summary>
        private void WriteBlocks(BlockCollection blocks, ref double yOffset)
        {
            Stack<ListItem> listItems = new Stack<ListItem>();
            foreach (Block block in blocks)
            {
                //write paragraphs
                if (block is Paragraph)
                {
                    Paragraph paragraph = (Paragraph)block;
                    double spacingBefore;
                    double spacingAfter;

                    // Spacing before depends on the previous paragraph. It is zero between
                    // paragraphs of the same style when that option is set; otherwise it is
                    // collapsed against the previous paragraph's space after.
                    var previousParagraph = paragraph.GetPreviousParagraph(false);
                    if (previousParagraph != null)
                    {
                        if (paragraph.ParagraphFormat.NoSpaceBetweenParagraphsOfSameStyle
                            && previousParagraph.ParagraphFormat.Style == paragraph.ParagraphFormat.Style)
                        {
                            spacingBefore = 0d;
                        }
                        else
                        {
                            var previousBlock = paragraph.PreviousRenderableBlock(false);
                            // Nothing is collapsed at the start or after a table. Automatic
                            // spacing is 0 at the very start and 14 points after a table.
                            if (previousBlock == null || previousBlock is Table)
                            {
                                spacingBefore = paragraph.ParagraphFormat.BeforeAutospacing
                                    ? (previousBlock == null ? 0 : 14)
                                    : paragraph.ParagraphFormat.SpaceBefore;
                            }
                            else
                            {
                                // Collapsing: the previous paragraph's space after is already in
                                // the output, so only the excess is added. Space after 12 with
                                // space before 18 gives 6; space before 6 gives 0. Automatic
                                // spacing means 14 points, or 0 between two list paragraphs.
                                double effSpaceBefore = paragraph.ParagraphFormat.BeforeAutospacing
                                    ? paragraph.ListFormat.IsList && previousParagraph.ListFormat.IsList
                                        ? 0
                                        : 14
                                    : paragraph.ParagraphFormat.SpaceBefore;
                                double effSpaceAfter = previousParagraph.ParagraphFormat.AfterAutospacing
                                    ? previousParagraph.ListFormat.IsList && paragraph.ListFormat.IsList
                                        ? 0
                                        : 14
                                    : previousParagraph.ParagraphFormat.SpaceAfter;
                                spacingBefore = Math.Max(0, effSpaceBefore - effSpaceAfter);
                            }
                        }
                    }
                    else
                    {
                        // With no previous paragraph, automatic spacing is 0; otherwise the
                        // explicit space before is used.
                        spacingBefore = paragraph.ParagraphFormat.BeforeAutospacing
                            ? 0d
                            : paragraph.ParagraphFormat.SpaceBefore;
                    }

                    // Space after follows similar rules. It is zero before a same-styled paragraph
                    // when the option is set. Automatic spacing gives 14 points unless nothing
                    // renderable follows or a list paragraph is directly followed by another.
                    // There is no automatic spacing after the last paragraph.
                    var nextParagraph = paragraph.GetNextParagraph(false);
                    if (nextParagraph != null)
                    {
                        if (paragraph.ParagraphFormat.NoSpaceBetweenParagraphsOfSameStyle
                            && nextParagraph.ParagraphFormat.Style == paragraph.ParagraphFormat.Style)
                        {
                            spacingAfter = 0d;
                        }
                        else if (paragraph.ParagraphFormat.AfterAutospacing)
                        {
                            var nextBlock = paragraph.NextRenderableBlock(false);
                            spacingAfter = nextBlock == null || (nextBlock == nextParagraph
                                                                 && paragraph.ListFormat.IsList &&
                                                                 nextParagraph.ListFormat.IsList)
                                ? 0d
                                : 14d;
                        }
                        else
                        {
                            spacingAfter = paragraph.ParagraphFormat.SpaceAfter;
                        }
                    }
                    else
                    {
                        spacingAfter = paragraph.ParagraphFormat.AfterAutospacing
                            ? 0d
                            : paragraph.ParagraphFormat.SpaceAfter;
                    }


                    var listItem = paragraph.ListItem;
                    var listFormat = paragraph.ListFormat;
                    int headingLevel = paragraph.ParagraphFormat.Style != null
                        ? paragraph.ParagraphFormat.Style.GetHeadingLevel()
                        : 0;
                    // keepListFormat means the level can be shown with native HTML list markers
                    // and the mode does not ask for inline text. HTML list tags are used when
                    // ByHtmlTags is chosen or the format is native. Headings with list numbers are
                    // always written as plain paragraphs.
                    bool keepListFormat = listItem != null &&
                                          Options.ListExportMode != HtmlListExportMode.AsInlineText &&
                                          CanBeExportedAsHtmlNative(listFormat.ListLevelFormat);
                    if (listItem != null && headingLevel == 0 &&
                        (Options.ListExportMode == HtmlListExportMode.ByHtmlTags || keepListFormat))
                    {
                        double leftIndentation = 0d;

                        // Compares the new item with the innermost open level until its place in
                        // the list structure is found.
                        while (listItems.Count > 0)
                        {
                            IList<int> numbers = listItems.Peek().Numbers;
                            ListFormat listFormatLast = listItems.Peek().Paragraph.ListFormat;
                            ListStyle listLast = listFormatLast.Style;
                            int levelLast = listFormatLast.ListLevelNumber;
                            // A different list style closes every open level; the empty-stack
                            // branch below then opens a new list.
                            if (listLast != listFormat.Style)
                            {
                                WriteAndPopListLevels(listItems, -1);
                                break;
                            }

                            // Deeper levels are closed, and the loop looks again at the level that
                            // is now innermost.
                            if (levelLast > listFormat.ListLevelNumber)
                            {
                                WriteAndPopListLevels(listItems, listFormat.ListLevelNumber);
                            }
                            else if (levelLast == listFormat.ListLevelNumber)
                            {
                                NumberStyle system = listFormat.ListLevelFormat.NumberStyle;
                                bool unnumbered = system == NumberStyle.Bullet || system == NumberStyle.None;
                                // A numbered item that does not continue the previous number, e.g.
                                // 5 after 3, closes this level's list so a new ol opens with its
                                // own start attribute. Bullets never restart this way.
                                if (!unnumbered && (numbers[levelLast] + 1) != listItem.Numbers[levelLast])
                                {
                                    WriteAndPopListLevels(listItems, levelLast - 1);
                                    continue;
                                }

                                // A continuing item closes the previous li and replaces it on the
                                // stack. Its indentation is relative to the parent level, if there
                                // is one.
                                listItems.Pop();
                                leftIndentation = listItems.Count > 0
                                    ? listItems.Peek().Paragraph.ParagraphFormat.LeftIndentation
                                    : 0;
                                _bodyStream.Append("</li>");
                                listItems.Push(listItem);
                                break;
                            }
                            else
                            {
                                // A deeper level opens a nested list inside the still-open parent
                                // li, indented relative to that parent.
                                leftIndentation = listItems.Peek().Paragraph.ParagraphFormat.LeftIndentation;
                                WriteListProps(paragraph, keepListFormat);
                                listItems.Push(listItem);
                                break;
                            }
                        }

                        if (listItems.Count == 0)
                        {
                            leftIndentation = 0;
                            WriteListProps(paragraph, keepListFormat);
                            listItems.Push(listItem);
                        }

                        // List items get no bottom margin. Their space after is carried in yOffset
                        // and added to the next block's top margin.
                        Padding px = new Padding(leftIndentation, spacingBefore + yOffset,
                            0, 0);
                        yOffset = spacingAfter;
                        WriteListParagraph(paragraph, px);
                    }
                    else
                    {
                        // A plain paragraph ends all open lists. Its space after is written
                        // directly as bottom margin, so nothing is carried.
                        if (listItems.Count > 0)
                        {
                            WriteAndPopListLevels(listItems, -1);
                        }

                        Padding px = new Padding(0, spacingBefore + yOffset,
                            0, spacingAfter);
                        yOffset = 0;
                        WriteParagraph(paragraph, px);
                    }
                }
                else
                {
                    if (listItems.Count > 0)
                    {
                        WriteAndPopListLevels(listItems, -1);
                    }

                    if (block is Table)
                    {
                        // A table takes the pending spacing as margin-top and uses it up.
                        WriteTable((Table)block, yOffset);
                        yOffset = 0;
                    }
                    else if (block is TableOfEntries)
                    {
                        // Table-of-entries content is rendered in place with splitting off, so its
                        // headings and breaks stay in the current part; the previous setting is
                        // restored afterwards.
                        bool alSave = _allowSplitting;
                        _allowSplitting = false;
                        WriteBlocks(((TableOfEntries)block).Entries, ref yOffset);
                        _allowSplitting = alSave;
                    }
                }
            }

            // Lists still open at the end of the collection are closed, so list markup never spans
            // two WriteBlocks calls.
            if (listItems.Count > 0)
            {
                WriteAndPopListLevels(listItems, -1);
            }
        }

        /// <summary>
        /// Renders a header or footer into a temporary buffer with splitting off and writes it to
        /// sw inside a div. It replaces _bodyStream and leaves it null, so it runs only from
        /// WritePart after all parts are built. Afterwards splitting is allowed again, whatever it
        /// was before.
        /// </summary>
        private void WriteHeaderFooter(HeaderFooter headerFooter, StreamWriter sw)
        {
            _allowSplitting = false;
            double y = 0;

            _bodyStream = new CharBuffer();
            WriteBlocks(headerFooter.Blocks, ref y);
            _allowSplitting = true;

            sw.Write("\r\n\t\t<div>");
            sw.Write(_bodyStream.GetBuffer(), 0, _bodyStream.Length);
            sw.Write("\r\n\t\t</div>");

            _bodyStream = null;
        }

        /// <summary>
        /// Renders every section in order. Each section starts a part even when section breaks are
        /// not a split criterion, because a part's Section decides which headers and footers
        /// surround it. NewDocumentPart still merges a section into an empty previous part. Pending
        /// spacing carries across section boundaries.
        /// </summary>
        private void BuildDocumentParts()
        {
            double yOffset = 0;
            foreach (Section section in _document.Sections)
            {
                _currentSection = section;
                DocumentPart part = NewDocumentPart();
                if (Options.SplitCriteria.HasFlag(HtmlSplitCriteria.SectionBreak))
                {
                    // Assigned rather than combined, so it replaces any criteria left on a reused
                    // empty part.
                    part.Criteria = HtmlSplitCriteria.SectionBreak;
                    part.Element = section;
                }

                WriteBlocks(section.Blocks, ref yOffset);
            }
        }

        /// <summary>
        /// Writes one part inside a div, with the section's header and footer around the body as
        /// HeadersFootersExportMode chooses. Headers and footers are rendered fresh on each call,
        /// so every part of a section repeats them.
        /// </summary>
        private void WritePart(StreamWriter sw, DocumentPart part)
        {
            Section section = part.Section;

            sw.Write("\r\n\t<div>");

            switch (Options.HeadersFootersExportMode)
            {
                case HtmlHeadersFootersExportMode.PerSection:
                    HeaderFooter headerFooter = section.HeadersFooters[HeaderFooterType.HeaderDefault];
                    if (headerFooter != null)
                    {
                        WriteHeaderFooter(headerFooter, sw);
                    }

                    sw.Write(part.Body.GetBuffer(), 0, part.Body.Length);

                    headerFooter = section.HeadersFooters[HeaderFooterType.FooterDefault];
                    if (headerFooter != null)
                    {
                        WriteHeaderFooter(headerFooter, sw);
                    }

                    break;
                // Uses the first-page header and footer instead of the default ones.
                case HtmlHeadersFootersExportMode.FirstPageHeaderFooterPerSection:
                    headerFooter = section.HeadersFooters[HeaderFooterType.HeaderFirst];
                    if (headerFooter != null)
                    {
                        WriteHeaderFooter(headerFooter, sw);
                    }

                    sw.Write(part.Body.GetBuffer(), 0, part.Body.Length);

                    headerFooter = section.HeadersFooters[HeaderFooterType.FooterFirst];
                    if (headerFooter != null)
                    {
                        WriteHeaderFooter(headerFooter, sw);
                    }

                    break;
                // Writes the header only for the first section and the footer only for the last. A
                // section split into several parts repeats them in each of its parts.
                case HtmlHeadersFootersExportMode.FirstSectionHeaderLastSectionFooter:
                    if (section.PreviousSibling == null)
                    {
                        headerFooter = section.HeadersFooters[HeaderFooterType.HeaderDefault];
                        if (headerFooter != null)
                        {
                            WriteHeaderFooter(headerFooter, sw);
                        }
                    }

                    sw.Write(part.Body.GetBuffer(), 0, part.Body.Length);

                    if (section.NextSibling == null)
                    {
                        headerFooter = section.HeadersFooters[HeaderFooterType.FooterDefault];
                        if (headerFooter != null)
                        {
                            WriteHeaderFooter(headerFooter, sw);
                        }
                    }

                    break;
                // Any other mode writes the body alone.
                default:
                    sw.Write(part.Body.GetBuffer(), 0, part.Body.Length);
                    break;
            }

            sw.Write("\r\n\t</div>");
        }

        /// <summary>
        /// Writes all parts into one HTML page, one after another. With ProduceOnlyHtmlBody only
        /// the part divs are written, without html, head and body wrappers. The writer is flushed
        /// but not disposed, because disposing a StreamWriter closes the caller's stream.
        /// </summary>
        private void WriteSingleDocument(Stream stream)
        {
            var sw = new StreamWriter(stream, _options.Encoding);
            if (!_options.ProduceOnlyHtmlBody)
            {
                //write header
                WriteVersion(sw);
                sw.Write("<html ");
                sw.Write("xmlns=\"http://www.w3.org/1999/xhtml\">");
                WriteHeader(sw, _options.Title);
                sw.Write("\r\n<body>");
            }

            foreach (var part in _documentParts)
            {
                WritePart(sw, part);
            }

            if (!_options.ProduceOnlyHtmlBody)
            {
                sw.Write("\r\n</body>");
                sw.Write("\r\n</html>");
            }

            sw.Flush();
        }

        /// <summary>
        /// Writes each part to its own file or callback stream, and writes a navigation page with
        /// one link per part to the caller's stream. Part names are numbered from 1:
        /// FileNameForSave Report.html gives Report1.html, Report2.html, and with no file name they
        /// are Part1.html and so on.
        /// </summary>
        private void WriteSplittedDocumentWithNavigation(Stream stream)
        {
            var sw = new StreamWriter(stream, _options.Encoding);

            //write header
            WriteVersion(sw);
            sw.Write("<html ");
            sw.Write("xmlns=\"http://www.w3.org/1999/xhtml\">");
            string title = string.IsNullOrWhiteSpace(_options.FileNameForSave)
                ? string.Empty
                : Path.GetFileNameWithoutExtension(_options.FileNameForSave);

            WriteHeader(sw, title);
            sw.Write("<body>");

            CharBuffer navBody = new CharBuffer();
            string baseFileName = !string.IsNullOrWhiteSpace(_options.FileNameForSave)
                ? Path.GetFileNameWithoutExtension(_options.FileNameForSave)
                : "Part";

            string baseFileExt = !string.IsNullOrWhiteSpace(_options.FileNameForSave)
                ? Path.GetExtension(_options.FileNameForSave)
                : ".html";

            for (int i = 0; i < _documentParts.Count; i++)
            {
                DocumentPart part = _documentParts[i];

                bool keepPartStreamOpen = false;
                string shortFileName = baseFileName + (i + 1).ToString();
                string fileName = shortFileName + baseFileExt;
                Stream partStream = null;
                // The callback may rename the part, supply its stream and ask to keep that stream
                // open; the navigation link then uses the returned name.
                if (Options.PartSavingCallback != null)
                {
                    HtmlDocumentPartSavingArgs args = new HtmlDocumentPartSavingArgs(_document)
                    {
                        PartFileName = fileName
                    };
                    Options.PartSavingCallback.PartSaving(args);
                    keepPartStreamOpen = args.KeepPartStreamOpen;
                    partStream = args.PartStream;
                    fileName = args.PartFileName;
                    shortFileName = Path.GetFileNameWithoutExtension(fileName);
                }

                // Each part is built completely in a memory stream and then copied to its
                // destination.
                using (var partSw = new StreamWriter(new MemoryStream(), _options.Encoding))
                {
                    WriteVersion(partSw);
                    partSw.Write("<html ");
                    partSw.Write("xmlns=\"http://www.w3.org/1999/xhtml\">");

                    WriteHeader(partSw, shortFileName);
                    partSw.Write("<body>");

                    WritePart(partSw, part);

                    partSw.Write("</body>");
                    partSw.Write("</html>");
                    partSw.Flush();

                    // Without a callback stream, the part goes to a file in FileNameForSave's
                    // directory, or in the current directory when there is no name or no directory
                    // part; an existing file is replaced.
                    if (partStream == null)
                    {
                        string dir;
                        if (string.IsNullOrWhiteSpace(_options.FileNameForSave))
                        {
                            dir = Directory.GetCurrentDirectory();
                        }
                        else
                        {
                            dir = Path.GetDirectoryName(_options.FileNameForSave);
                            if (string.IsNullOrWhiteSpace(dir))
                            {
                                dir = Directory.GetCurrentDirectory();
                            }
                        }

                        dir = Path.Combine(dir, fileName);
                        using (FileStream fs = new FileStream(dir, FileMode.Create, FileAccess.ReadWrite))
                        {
                            ((MemoryStream)partSw.BaseStream).WriteTo(fs);
                        }
                    }
                    else
                    {
                        // A callback stream is disposed after writing unless the callback asked to
                        // keep it open.
                        try
                        {
                            ((MemoryStream)partSw.BaseStream).WriteTo(partStream);
                        }
                        finally
                        {
                            if (!keepPartStreamOpen)
                            {
                                partStream.Dispose();
                            }
                        }
                    }
                }

                Paragraph paragraph = null;

                // A part started by a heading is linked with a shallow clone of that heading. The
                // clone gets a hyperlink to the part file, whose display text copies those of the
                // heading's inlines that a hyperlink accepts. Other parts are linked with their
                // short file name as text.
                if (part.Criteria.HasFlag(HtmlSplitCriteria.HeadingParagraph) && part.Element is Paragraph)
                {
                    Paragraph par = (Paragraph)part.Element;
                    paragraph = par.Clone(false);
                    Hyperlink hyperlink = new Hyperlink(_document, fileName);
                    hyperlink.IsBookmarkLink = false;
                    paragraph.Inlines.Add(hyperlink);
                    foreach (var inline in par.Inlines)
                    {
                        if (hyperlink.DisplayInlines.SupportedElementTypes.Contains(inline.ElementType))
                        {
                            hyperlink.DisplayInlines.Add(inline.Clone(true));
                        }
                    }
                }
                else if (!string.IsNullOrWhiteSpace(fileName))
                {
                    paragraph = new Paragraph(_document);
                    var hyperlink = new Hyperlink(_document, fileName, shortFileName);
                    hyperlink.IsBookmarkLink = false;
                    paragraph.Inlines.Add(hyperlink);
                }

                // Splitting is switched off on every pass because WriteHeaderFooter, called from
                // WritePart above, turns it back on; with it off, a heading link cannot start a
                // document part.
                _allowSplitting = false;
                _bodyStream = navBody;
                WriteParagraph(paragraph, new Padding());
                _bodyStream = null;
            }

            sw.Write(navBody.GetBuffer(), 0, navBody.Length);

            sw.Write("</body>");
            sw.Write("</html>");
            sw.Flush();
        }

        /// <summary>
        /// Writes the parts as separate files without a navigation page. The first part goes to the
        /// caller's stream, which stays open, under the base name. Later parts are numbered from 1,
        /// so Report.html is followed by Report1.html and Report2.html, and the callback can
        /// redirect each of them.
        /// </summary>
        private void WriteSplittedDocument(Stream stream)
        {
            string baseFileName = !string.IsNullOrWhiteSpace(_options.FileNameForSave)
                ? Path.GetFileNameWithoutExtension(_options.FileNameForSave)
                : "Part";

            string baseFileExt = !string.IsNullOrWhiteSpace(_options.FileNameForSave)
                ? Path.GetExtension(_options.FileNameForSave)
                : ".html";

            for (int i = 0; i < _documentParts.Count; i++)
            {
                DocumentPart part = _documentParts[i];

                bool keepPartStreamOpen = false;
                string shortFileName = i > 0 ? baseFileName + i.ToString() : baseFileName;
                string fileName = shortFileName + baseFileExt;
                Stream partStream = null;
                if (i == 0)
                {
                    keepPartStreamOpen = true;
                    partStream = stream;
                }
                else if (Options.PartSavingCallback != null)
                {
                    HtmlDocumentPartSavingArgs args = new HtmlDocumentPartSavingArgs(_document)
                    {
                        PartFileName = fileName
                    };
                    Options.PartSavingCallback.PartSaving(args);
                    keepPartStreamOpen = args.KeepPartStreamOpen;
                    partStream = args.PartStream;
                    fileName = args.PartFileName;
                    shortFileName = Path.GetFileNameWithoutExtension(fileName);
                }

                // The same in-memory build and copy as for parts with a navigation page.
                using (var partSw = new StreamWriter(new MemoryStream(), _options.Encoding))
                {
                    WriteVersion(partSw);
                    partSw.Write("<html ");
                    partSw.Write("xmlns=\"http://www.w3.org/1999/xhtml\">");

                    WriteHeader(partSw, shortFileName);
                    partSw.Write("<body>");

                    WritePart(partSw, part);

                    partSw.Write("</body>");
                    partSw.Write("</html>");
                    partSw.Flush();

                    if (partStream == null)
                    {
                        string dir;
                        if (string.IsNullOrWhiteSpace(_options.FileNameForSave))
                        {
                            dir = Directory.GetCurrentDirectory();
                        }
                        else
                        {
                            dir = Path.GetDirectoryName(_options.FileNameForSave);
                            if (string.IsNullOrWhiteSpace(dir))
                            {
                                dir = Directory.GetCurrentDirectory();
                            }
                        }

                        dir = Path.Combine(dir, fileName);
                        using (FileStream fs = new FileStream(dir, FileMode.Create, FileAccess.ReadWrite))
                        {
                            ((MemoryStream)partSw.BaseStream).WriteTo(fs);
                        }
                    }
                    else
                    {
                        try
                        {
                            ((MemoryStream)partSw.BaseStream).WriteTo(partStream);
                        }
                        finally
                        {
                            if (!keepPartStreamOpen)
                            {
                                partStream.Dispose();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Saves the document to the stream.
        /// </summary>
        /// <param name="document">Document to write.</param>
        /// <param name="stream">Stream to write document into.</param>
        /// <param name="options">Write-specific save options.</param>
        public void SaveDocument(DocumentCore document, Stream stream, SaveOptions options)
        {
            // The options are cast to HtmlFlowingSaveOptions here, and the Options property relies
            // on that for the rest of the save.
            _options = (HtmlFlowingSaveOptions)options;
            _document = document;

            // The CSS file name and images folder are resolved before rendering, which writes CSS
            // and image references.
            if (_options.CssExportMode == CssExportMode.External)
            {
                ResolveCssFileName();
            }

            ResolveImagesFolderPath();

            // Per-save list state: class numbering restarts at mdl1, and the default list CSS is
            // due again.
            _multilevelDecimalListCounter = 0;
            _writeListsDefaultCss = true;
            // List items are calculated before rendering, which reads each paragraph's ListItem
            // and its Numbers. GC.KeepAlive at the end keeps the returned value reachable until
            // writing finishes.
            var l = _document.CalculateListItems();

            // All parts are rendered first, and their count then selects the output. It is one
            // page when no split criteria are set, or when only one part came out and no
            // navigation page is wanted. Otherwise it is a navigation page when one is requested,
            // and separate files if not.
            BuildDocumentParts();
            if (Options.SplitCriteria == HtmlSplitCriteria.None || (_documentParts.Count == 1 && !Options.BuildNavigationPage))
            {
                WriteSingleDocument(stream);
            }
            else if (Options.BuildNavigationPage)
            {
                WriteSplittedDocumentWithNavigation(stream);
            }
            else
            {
                WriteSplittedDocument(stream);
            }

            GC.KeepAlive(l);
        }
    }
}
