/*
 * Turns a document model into flowing HTML, written either as one file or split into several HTML
 * pages. Save stores the options and source document, then CollectParts walks each section's
 * blocks through WriteBlocks, which passes paragraphs, list items, tables and nested content to
 * WriteParagraph, WriteListItem and WriteTable; these append markup to the inherited ImageBuffer,
 * which GetOrCreateCurrentHtmlDocumentPart points at the body of the current HtmlPage. Section,
 * heading, page and column breaks can begin a new HtmlPage, but only once the current one holds
 * markup. After collection, Save writes the pages as one stream, as separate part files plus a
 * page of navigation links, or as separate parts with the first going to the caller's stream.
 * Paragraph CSS classes are cached by hash, and each rule is written once into CssBuffer.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.IO;
using System.Net;
using PrivovanSoft.Document.Drawing;
using SkiaSharp;

using PrivovanSoft.Document.Tables;
using DocumentColor = PrivovanSoft.Document.Color;
using PrivovanSoft.Document.CustomMarkups;

namespace PrivovanSoft.Document
{

    /// <summary>
    /// Keeps all export state in instance fields: _htmlDocumentParts and _knownClasses are created
    /// by the constructor and added to during Save but never cleared in this class, while the list
    /// counter and first-element flag are reset at the start of Save.
    /// </summary>
    internal sealed class FlowingHtmlWriter : HtmlExporter, RtfWriterBase
    {
        /// <summary>
        /// One output HTML page: the section that supplies its headers and footers in WriteBody,
        /// the element and split flags that started it, the heading level for heading splits, and
        /// the Body buffer that collects its markup while it is the current page.
        /// </summary>
        private sealed class HtmlPage
        {
            /// <summary>
            /// Copied from _section when the page is created; a page that is reused because its
            /// body is still empty keeps the section it was created with.
            /// </summary>
            public Section PageSection;
            /// <summary>
            /// Set to the section, break character or heading paragraph that triggered the split;
            /// SaveWithNavigation turns a heading paragraph stored here into the text of that
            /// page's navigation link.
            /// </summary>
            public Element PageElement;
            /// <summary>
            /// Flags OR-ed in by each trigger that landed on this page; CollectParts assigns
            /// SectionBreak outright, which replaces any earlier flags.
            /// </summary>
            public HtmlSplitCriteria SplitCriteria;
            public int HeadingLevel;
            /// <summary>
            /// Receives the page's markup because GetOrCreateCurrentHtmlDocumentPart makes it the
            /// ImageBuffer; its length decides whether the next split reuses this page or starts
            /// another.
            /// </summary>
            public CharBuffer Body = new CharBuffer();
        }

        /// <summary>
        /// Maps a ComputeParagraphKey hash to the generated paragraph class name; the number of
        /// entries provides the number for the next name, so names stay distinct as long as nothing
        /// is removed.
        /// </summary>
        private Dictionary<int, string> _knownClasses;
        /// <summary>
        /// Counts WriteListStyle calls so that every generated list and level name gets its own
        /// suffix; Save resets it to zero.
        /// </summary>
        private int _stylesfooterXCounter;
        /// <summary>
        /// True from the start of Save until WriteListRoot runs, which happens at most once, on the
        /// first WriteListStart in a non-inline CSS mode.
        /// </summary>
        private bool _isFirstElementInDocument;

        /// <summary>
        /// The section CollectParts is currently writing; new pages copy it into PageSection.
        /// </summary>
        private Section _section;
        /// <summary>
        /// True only while writing the main body flow; header and footer writing, nested content
        /// elements and navigation links turn it off, so breaks and headings met there never start
        /// a new page.
        /// </summary>
        private bool _isMainFlow;
        /// <summary>
        /// Raised by one on entering WriteTable and lowered on leaving, so it holds the table
        /// nesting depth; page, column and heading splits require it to be zero.
        /// </summary>
        private int _tableLevel; //we do not need to implement smart htm's spliting inside tables.
        /// <summary>
        /// Pages in document order; every save path iterates this list, and nothing here removes
        /// entries.
        /// </summary>
        private List<HtmlPage> _htmlDocumentParts;

        public FlowingHtmlWriter()
        {
            _knownClasses = new Dictionary<int, string>();

            _htmlDocumentParts = new List<HtmlPage>();
            _tableLevel = 0;
            _isMainFlow = true;
        }

        /// <summary>
        /// Options is assigned from the Save argument cast to HtmlFlowingSaveOptions, so this cast
        /// only holds once Save has stored the options.
        /// </summary>
        private HtmlFlowingSaveOptions SaveOptions()
        {
            return (HtmlFlowingSaveOptions)Options;
        }

        /// <summary>
        /// Returns the page that new markup should go to and makes its body the ImageBuffer. The
        /// last page is reused while its body is empty, so triggers with no markup between them
        /// share one page: a section that opens with a heading, after a section that produced
        /// markup, gets a single page carrying SectionBreak from CollectParts and then
        /// HeadingParagraph from WriteParagraph, with PageElement overwritten by the heading.
        /// </summary>
        private HtmlPage GetOrCreateCurrentHtmlDocumentPart()
        {
            HtmlPage htmlDocumentPart;
            if (_htmlDocumentParts.Count == 0)
            {
                htmlDocumentPart = new HtmlPage() { PageSection = _section };
                _htmlDocumentParts.Add(htmlDocumentPart);
            }
            else
            {
                htmlDocumentPart = _htmlDocumentParts[_htmlDocumentParts.Count - 1];
                // Any markup at all, even a lone closing tag, counts as content and forces a new
                // page.
                if (htmlDocumentPart.Body.GetLength() > 0)
                {
                    //start a new part
                    htmlDocumentPart = new HtmlPage() { PageSection = _section };
                    _htmlDocumentParts.Add(htmlDocumentPart);
                }
            }

            // The writer methods append to ImageBuffer, so re-pointing it here routes all later
            // output into the returned page, also when that page was reused.
            ImageBuffer = htmlDocumentPart.Body;
            return htmlDocumentPart;
        }

        /// <summary>
        /// Hashes the character properties that decide whether consecutive runs can share one span
        /// in WriteInlines; the border argument is not used. Two runs with equal formatting produce
        /// the same key, so their text is appended to one buffer and written by a single FlushText
        /// call.
        /// </summary>
        protected override int ComputeKey(TextStyle style, BorderStyle3 border)
        {
            return HashCombiner.Combine(new int[]
            {
                style.Bold.Value.GetHashCode(),
                style.HighlightColor.Value.GetHashCode(),
                style.BorderStyle.Value.GetHashCode(),
                style.Italic.Value.GetHashCode(),
                style.Strikethrough.Value.GetHashCode(),
                style.BackColor.Value.GetHashCode(),
                style.FontName.GetHashCode(),
                style.BorderColor.Value.GetHashCode(),
                style.Hidden.Value.GetHashCode(),
                style.Scaling.Value.GetHashCode(),
                style.Kerning.Value.GetHashCode(),
                style.Emboss.Value.GetHashCode(),
                style.Offset.Value.GetHashCode(),
                style.Weight.Value.GetHashCode(),
                style.Engrave.Value.GetHashCode(),
                style.Underline.Value.GetHashCode(),
                style.DoubleStrike.Value.GetHashCode(),
                style.Superscript.Value.GetHashCode()
            });
        }

        /// <summary>
        /// Writes the CSS declarations for one text style; WriteSpanStart uses it for inline style
        /// attributes and WriteListItem for the marker style of list items. The SingleFontSize,
        /// SingleFontFamily and SingleFontColor options, when set, replace the per-run value for
        /// every span.
        /// </summary>
        protected override void WriteDefinition(CharBuffer buffer, TextStyle style, BorderStyle3 border)
        {
            if (Options.SingleFontSize.HasValue) buffer.Append("font-size:" + FormatLength(Options.SingleFontSize.Value) + "pt;");
            else buffer.Append("font-size:" + FormatLength(style.Kerning.Value) + "pt;");

            // The font name, or the SingleFontFamily override when it is non-empty, goes through
            // HtmlWriter.CssStringEncode before being appended.
            if (!string.IsNullOrEmpty(Options.SingleFontFamily)) buffer.Append(PrivovanSoft.Document.Html.HtmlWriter.CssStringEncode(Options.SingleFontFamily) + ";");
            else buffer.Append(PrivovanSoft.Document.Html.HtmlWriter.CssStringEncode(style.FontName) + ";");

            // A colour declaration is written when SingleFontColor is set, or when the style
            // colour is neither empty nor auto and not black; a black run with no override enters
            // this block but writes nothing.
            if (!style.BackColor.Value.IsEmpty && !style.BackColor.Value.IsAuto || Options.SingleFontColor.HasValue)
            {
                if (Options.SingleFontColor.HasValue)
                {
                    var colorValue = $"color:{FormatColorAs(Options.SingleFontColor.Value, Options.CssColorType)};";
                    buffer.Append(colorValue);
                }
                else if (style.BackColor.Value != DocumentColor.Black)
                {
                    var colorValue = $"color:{FormatColorAs(style.BackColor.Value, Options.CssColorType)};";
                    buffer.Append(colorValue);
                }
            }

            // Letter spacing is written only for a non-zero value, in points.
            if (style.Offset.Value != 0d) buffer.Append("letter-spacing: " + FormatLength(style.Offset.Value) + "pt;");

            if (style.Italic.Value) buffer.Append("font-weight:bold;");
            if (style.Hidden.Value) buffer.Append("font-style:italic;");

            if (style.Bold.Value) buffer.Append("text-decoration:underline overline;");
            else if (style.Emboss.Value) buffer.Append("text-decoration:line-through;");

            if (style.Underline.Value != VerticalAlignment.Baseline || style.Engrave.Value || style.Strikethrough.Value)
            {
                buffer.Append("vertical-align:");
                if (style.Underline.Value != VerticalAlignment.Baseline)
                    buffer.Append("super");
                if (style.Engrave.Value || style.Strikethrough.Value)
                    buffer.Append(",small");
                buffer.Append(';');
            }

            // Only one background declaration is emitted: the highlight colour when it is set and
            // not auto, otherwise the other colour property checked below when it is set and not
            // auto.
            if (!style.HighlightColor.Value.IsEmpty && !style.HighlightColor.Value.IsAuto)
            {
                buffer.Append("background: " + FormatColorAs(style.HighlightColor.Value, Options.CssColorType) + ";");
            }
            else
            {
                //The character highlight specified through this property shall override any highlighting which was applied to the run's containing paragraph, including highlighting specified through the w:pPr > w:rPr > w:highlight element(§17.3.1.29).
                if (!style.BorderColor.Value.IsEmpty)
                {
                    if (!style.BorderColor.Value.IsAuto)
                        buffer.Append("background: " + FormatColorAs(style.BorderColor.Value, Options.CssColorType) + ";");
                }
            }

            // A non-zero value appends a second font-size declaration; since the later declaration
            // wins in CSS, it replaces the size written at the top, including a SingleFontSize
            // override.
            if (style.Scaling.Value != 0d)
                buffer.Append("font-size:" + FormatLength(style.Scaling.Value) + "pt;");

            // None and Nil produce no border declaration; any other style is handed to
            // WriteBorder, which still writes hidden for a zero width.
            if (style.BorderStyle.Value.Style != BorderStyle.None && style.BorderStyle.Value.Style != BorderStyle.Nil)
            {
                buffer.Append("border:");
                WriteBorder(buffer, style.BorderStyle.Value);
                buffer.Append(';');
            }
        }

        /// <summary>
        /// Hashes the eight paragraph properties that WriteParagraphStyle emits, so paragraphs that
        /// differ only in other properties share one CSS class.
        /// </summary>
        private int ComputeParagraphKey(ParagraphStyle2 paragraphStyle)
        {
            return HashCombiner.Combine(new int[]
            {
                paragraphStyle.Alignment.Value.GetHashCode(),
                paragraphStyle.LeftIndent.Value.GetHashCode(),
                paragraphStyle.LineSpacing.Value.GetHashCode(),
                paragraphStyle.LineSpacingRule.Value.GetHashCode(),
                paragraphStyle.RightIndent.Value.GetHashCode(),
                paragraphStyle.SpaceBefore.Value.GetHashCode(),
                paragraphStyle.SpaceAfter.Value.GetHashCode(),
                paragraphStyle.FirstLineIndent.Value.GetHashCode()
            });
        }

        /// <summary>
        /// Looks up or creates the CSS class for a paragraph style in non-inline CSS modes. On a
        /// miss it names the class from the current cache size and writes its rule into CssBuffer
        /// at once, so each distinct key produces one rule: the first style seen becomes "p.s1",
        /// the second "p.s2", and later paragraphs with a known key reuse the stored name.
        /// </summary>
        private string GetParagraphClass(ParagraphStyle2 paragraphStyle)
        {
            int hashCode = ComputeParagraphKey(paragraphStyle);
            if (_knownClasses.TryGetValue(hashCode, out var value))
            {
                return value;
            }

            value = "p.s" + (_knownClasses.Count + 1).ToString();

            _knownClasses.Add(hashCode, value);

            CssBuffer.Append("." + value);
            CssBuffer.Append("{");

            WriteParagraphStyle(CssBuffer, paragraphStyle);

            CssBuffer.Append("}");

            return value;
        }

        private string WriteListStyle(int number, string label)
        {
            _stylesfooterXCounter++;

            string listName = "numberingfooterX" + _stylesfooterXCounter.ToString();

            CssBuffer.Append("@list " + listName);
            CssBuffer.Append("{");

            string levelName = "levelfooterX" + _stylesfooterXCounter.ToString();

            CssBuffer.Append("@level" + levelName);
            if (number != 1)
            {
                CssBuffer.Append(' ');
                CssBuffer.Append((number - 1).ToString());
            }

            CssBuffer.Append("}");

            CssBuffer.Append("@list " + listName);
            CssBuffer.Append("{@ignore");
            // The formatted label text passes through WriteEscaped before it enters the rule.
            WriteEscaped(CssBuffer, label);
            CssBuffer.Append(StringTable.Get(-1806954524) + levelName + StringTable.Get(-1806954541) + levelName);
            CssBuffer.Append("}");

            return listName;
        }

        /// <summary>
        /// Writes a border shorthand value of width, style and colour without a property name, so
        /// callers wrap it in their own property and semicolon. Nil style or zero width writes
        /// hidden, and any style without a case here falls back to solid. An empty colour writes
        /// transparent and an auto colour writes no colour at all; a dashed border with width 1.5
        /// and a set colour becomes the formatted width, "dashed" and the formatted colour.
        /// </summary>
        private void WriteBorder(CharBuffer buffer, SingleBorder border)
        {
            if (border.Style != BorderStyle.Nil && border.Width != 0.0)
            {
                buffer.Append(FormatLength(border.Width));
                buffer.Append(' ');
                switch (border.Style)
                {
                    case BorderStyle.Dotted:
                        buffer.Append("dotted");
                        break;
                    case BorderStyle.Dashed:
                        buffer.Append("dashed");
                        break;
                    case BorderStyle.Double:
                        buffer.Append("double");
                        break;
                    case BorderStyle.Inset:
                        buffer.Append("inset");
                        break;
                    case BorderStyle.Outset:
                        buffer.Append("outset");
                        break;
                    case BorderStyle.Emboss3D:
                        buffer.Append("groove");
                        break;
                    case BorderStyle.Engrave3D:
                        buffer.Append("ridge");
                        break;
                    default:
                        buffer.Append("solid");
                        break;
                }

                if (border.Color.IsEmpty)
                {
                    buffer.Append(' ');
                    buffer.Append("transparent");
                }
                else if (!border.Color.IsAuto)
                {
                    buffer.Append(' ');
                    buffer.Append(FormatColorAs(border.Color.IsAuto ? DocumentColor.Black : border.Color, Options.CssColorType));
                }
            }
            else
            {
                buffer.Append("hidden");
            }
        }

        /// <summary>
        /// Maps paragraph spacing and indents onto CSS padding, choosing the shortest shorthand in
        /// top, right, bottom, left order: SpaceBefore is top, RightIndent right, SpaceAfter bottom
        /// and LeftIndent left. SpaceBefore 6, SpaceAfter 12 and both indents 18 reach the third
        /// branch and give padding of 6pt, 18pt and 12pt.
        /// </summary>
        private void WriteParagraphStyle(CharBuffer buffer, ParagraphStyle2 paragraphStyle)
        {
            if (paragraphStyle.LeftIndent.Value == paragraphStyle.SpaceBefore.Value && paragraphStyle.SpaceBefore.Value == paragraphStyle.RightIndent.Value && paragraphStyle.RightIndent.Value == paragraphStyle.SpaceAfter.Value)
            {
                // All four values equal, so one value covers every side.
                buffer.Append("padding:" + FormatLength(paragraphStyle.SpaceBefore.Value) + "pt;");
            }
            else if (paragraphStyle.LeftIndent.Value == paragraphStyle.RightIndent.Value && paragraphStyle.SpaceBefore.Value == paragraphStyle.SpaceAfter.Value)
            {
                // Equal indents and equal spacing need only two values, vertical then horizontal.
                buffer.Append("padding:" + FormatLength(paragraphStyle.SpaceBefore.Value) + "pt " + FormatLength(paragraphStyle.RightIndent.Value) + "pt;");
            }
            else if (paragraphStyle.LeftIndent.Value == paragraphStyle.RightIndent.Value && paragraphStyle.SpaceBefore.Value != paragraphStyle.SpaceAfter.Value)
            {
                // Equal indents with different spacing need three values, where the middle one
                // serves both sides.
                buffer.Append("padding:" + FormatLength(paragraphStyle.SpaceBefore.Value) + "pt " + FormatLength(paragraphStyle.RightIndent.Value) + "pt " + FormatLength(paragraphStyle.SpaceAfter.Value) + "pt;");
            }
            else
            {
                // Different indents need all four values.
                buffer.Append("padding:" + FormatLength(paragraphStyle.SpaceBefore.Value) + "pt " + FormatLength(paragraphStyle.RightIndent.Value) + "pt " + FormatLength(paragraphStyle.SpaceAfter.Value) + "pt " + FormatLength(paragraphStyle.LeftIndent.Value) + "pt;");
            }

            // A negative first-line indent is written unchanged, which gives a hanging indent.
            if (paragraphStyle.FirstLineIndent.Value != 0d)
                buffer.Append("text-indent:" + FormatLength(paragraphStyle.FirstLineIndent.Value) + "pt;");

            // Left alignment writes no text-align; the switch covers center, justify and right.
            if (paragraphStyle.Alignment.Value != HorizontalAlignment.Left)
            {
                buffer.Append("text-align:");
                switch (paragraphStyle.Alignment.Value)
                {
                    case HorizontalAlignment.Center:
                        buffer.Append("center");
                        break;
                    case HorizontalAlignment.Justify:
                        buffer.Append("justify");
                        break;
                    case HorizontalAlignment.Right:
                        buffer.Append("right");
                        break;
                }
                buffer.Append(';');
            }

            // Exactly gives a fixed height in points; Multiple gives a percentage truncated to an
            // integer, so 1.5 becomes 150%, and single spacing of exactly 1 writes nothing; every
            // other rule writes normal.
            switch (paragraphStyle.LineSpacingRule.Value)
            {
                case LineSpacingRule.Exactly:
                    buffer.Append("line-height: " + FormatLength(paragraphStyle.LineSpacing.Value) + "pt;");
                    break;
                case LineSpacingRule.Multiple:
                    if (paragraphStyle.LineSpacing.Value != 1)
                    {
                        int percent = (int)(paragraphStyle.LineSpacing.Value * 100.0);
                        buffer.Append("line-height: " + percent.ToString() + "%;");
                    }

                    break;
                default:
                    buffer.Append("line-height: normal;");
                    break;
            }
        }

        /// <summary>
        /// Writes one shape or picture as an image inside a positioned div, wrapped in up to two
        /// links. It opens the links, opens the div with float, centring or absolute positioning,
        /// chooses between the picture's own data and a rendered PNG, writes size, margins and the
        /// image source, then closes everything in reverse order.
        /// </summary>
        private void WriteShape(ShapeBase shape)
        {
            // A picture whose image data has an unknown format produces no output at all, not even
            // its links.
            if (shape is Drawing.Picture emptyPicture && emptyPicture.ImageData.Format == PictureFormat.Unknown) return;

            int marginX = 0;
            int marginY = 0;
            bool isAbsolute = false;

            // The first hyperlink found anywhere below the shape, searching deeply, wraps the
            // whole shape in a link.
            Hyperlink hyperlink = shape.GetChildElements(true, new ElementType[] { ElementType.Hyperlink }).FirstOrDefault() as Hyperlink;
            if (hyperlink != null)
            {
                ImageBuffer.Append(string.Format(StringTable.Get(-1806952811), WebUtility.HtmlEncode(hyperlink.Address)));
                if (!string.IsNullOrWhiteSpace(hyperlink.TargetFrame))
                    ImageBuffer.Append("<a target=\"" + WebUtility.HtmlEncode(hyperlink.TargetFrame) + "\"");
                ImageBuffer.Append('>');
            }

            // The shape's own link is opened after the nested one; an absolute URI is written in
            // its absolute form, anything else as its original string.
            if (shape.Hyperlink != null)
            {
                if (shape.Hyperlink.IsAbsoluteUri)
                    ImageBuffer.Append(string.Format(StringTable.Get(-1806952811), WebUtility.HtmlEncode(shape.Hyperlink.AbsoluteUri)));
                else
                    ImageBuffer.Append(string.Format(StringTable.Get(-1806952811), WebUtility.HtmlEncode(shape.Hyperlink.OriginalString)));
                ImageBuffer.Append('>');
            }

            // Distance from text becomes the image margin: the larger of left and right
            // horizontally and of top and bottom vertically, each converted from points to pixels
            // and truncated to an integer.
            if (shape.Layout is FloatingLayout fl)
            {
                Padding distanceFromText = fl.DistanceFromText;
                marginX = (int)LengthUnitConverter.Convert(Math.Max(distanceFromText.Left, distanceFromText.Right), LengthUnit.Point, LengthUnit.Pixel);
                marginY = (int)LengthUnitConverter.Convert(Math.Max(distanceFromText.Top, distanceFromText.Bottom), LengthUnit.Point, LengthUnit.Pixel);
                // Shapes behind or in front of text are positioned absolutely by their layout
                // offsets in points, with z-index 99999 in front and 0 behind; WriteParagraph
                // writes these before the paragraph's inlines, and WriteInlines skips them.
                if (fl.WrappingStyle == WrappingStyle.BehindText || fl.WrappingStyle == WrappingStyle.InFrontOfText)
                {
                    isAbsolute = true;
                    ImageBuffer.Append("<div style=\"z-index: ");
                    int value = ((fl.WrappingStyle == WrappingStyle.InFrontOfText) ? 99999 : 0);
                    ImageBuffer.Append(value.ToString());
                    ImageBuffer.Append(";position:absolute; transform:translate(");
                    ImageBuffer.Append(string.Format("{0}pt, {1}pt);", FormatLength(fl.HorizontalPosition.Value), FormatLength(fl.VerticalPosition.Value)));
                }
                else if (fl.HorizontalPosition.PositionType == HorizontalPositionType.Center)
                    ImageBuffer.Append("<div style=\"float: left;margin-left:50%;transform:translate(-50%,0);");
                else
                {
                    // The div opens with float left, then a second float declaration follows from
                    // the horizontal position; the later declaration wins in CSS, so
                    // right-positioned shapes float right.
                    ImageBuffer.Append("<div style=\"float: left;");
                    if (fl.HorizontalPosition.PositionType == HorizontalPositionType.Right)
                        ImageBuffer.Append("float: right;");
                    else
                        ImageBuffer.Append("float: left;");
                }
            }
            else
                ImageBuffer.Append("<div style=\"display:inline;");

            // The stream, whether from the picture, a PNG conversion or a rendered bitmap, is
            // disposed in the finally block even if writing the image throws.
            Stream stream = null;
            try
            {
                PictureFormat pictureFormat;
                int width;
                int height;
                // Only an unrotated picture (rotation a multiple of 360) with an empty outline
                // fill and no flip uses its own image data; every other shape, including rotated
                // or flipped pictures, is rendered to a bitmap in the else branch.
                if (shape is Drawing.Picture pz &&
                shape.Rotation % 360.0 == 0.0 &&
                ((shape as Drawing.Picture).Outline.Fill).IsEmpty &&
                shape.FlipOrientation == FlipOrientation.None)
                {
                    // SVG, WMF and EMF data are converted to PNG before writing; other formats are
                    // written as stored.
                    if (pz.ImageData.Format == PictureFormat.Svg || pz.ImageData.Format == PictureFormat.Wmf || pz.ImageData.Format == PictureFormat.Emf)
                    {
                        pictureFormat = PictureFormat.Png;
                        stream = ImageExtensions.ConvertFormat(pz.ImageData, PictureFormat.Png, 100).GetStream();
                    }
                    else
                    {
                        pictureFormat = (shape as Drawing.Picture).ImageData.Format;
                        stream = (shape as Drawing.Picture).ImageData.GetStream();
                    }
                    // The displayed size comes from the layout size in points, converted to pixels
                    // and truncated.
                    Size size = shape.Layout.Size;
                    width = (int)LengthUnitConverter.Convert(size.Width, LengthUnit.Point, LengthUnit.Pixel);
                    size = shape.Layout.Size;
                    height = (int)LengthUnitConverter.Convert(size.Height, LengthUnit.Point, LengthUnit.Pixel);
                }
                else
                {
                    // The rendering resolution is the larger pixel dimension of a picture's image,
                    // or 200 for other shapes; the bitmap's pixel size divided by it is treated as
                    // inches, so a 400-pixel-wide bitmap rendered at 200 counts as 2 inches before
                    // conversion to pixels.
                    pictureFormat = PictureFormat.Png;
                    stream = new MemoryStream();
                    Size? imageSize = (shape as Drawing.Picture)?.ImageData.GetSize();
                    int resolution = imageSize.HasValue ? (int)Math.Max(imageSize.Value.Width, imageSize.Value.Height) : 200;
                    using (SKBitmap bitmap = ShapeRenderer.Render(shape, resolution, DocumentColor.Auto))
                    {
                        BitmapEncoder.Encode(bitmap, stream, 100);
                        width = (int)LengthUnitConverter.Convert((double)bitmap.Width / (double)resolution, LengthUnit.Inch, LengthUnit.Pixel);
                        height = (int)LengthUnitConverter.Convert((double)bitmap.Height / (double)resolution, LengthUnit.Inch, LengthUnit.Pixel);
                    }
                }

                // The margin arguments are placed as index 3 then 2, so the CSS margin shorthand
                // gets the vertical value first and the horizontal second.
                ImageBuffer.Append(string.Format("width:{0}px;height:{1}px;margin: {3}px {2}px;", width.ToString(), height.ToString(), marginX.ToString(), marginY.ToString()));

                // EmbedImages puts the image data into the page as base64; otherwise SaveImage
                // stores the image and the reference text it returns is appended.
                if (Options.EmbedImages)
                {
                    WriteBase64Image(stream, pictureFormat);
                }
                else
                {
                    string imageReference = SaveImage(stream, shape, pictureFormat);
                    ImageBuffer.Append(imageReference);
                }

                ImageBuffer.Append("\"/>");
            }
            finally
            {
                stream?.Dispose();
            }

            // A non-null description is shown as HTML-encoded text in its own div after the image.
            if (shape.Description != null)
            {
                ImageBuffer.Append("<div>" + WebUtility.HtmlEncode(shape.Description) + "</div>");
            }

            ImageBuffer.Append("</div>");

            if (isAbsolute)
            {
                ImageBuffer.Append("</span>");
            }
            // Links close in the reverse order of opening: the shape's own link first, then the
            // one found among its children.
            if (shape.Hyperlink != null)
            {
                ImageBuffer.Append("</a>");
            }
            if (hyperlink != null)
            {
                ImageBuffer.Append("</a>");
            }
        }

        /// <summary>
        /// Opens a span for a text style: outside inline CSS mode it gets a class from EnsureStyle,
        /// in inline mode a style attribute built by WriteDefinition. The caller writes the closing
        /// tag.
        /// </summary>
        private void WriteSpanStart(TextStyle style)
        {
            ImageBuffer.Append("<span");
            if (Options.CssExportMode != CssExportMode.Inline)
                ImageBuffer.Append(" class=\"" + EnsureStyle(style, null) + '"');
            else
            {
                ImageBuffer.Append(" style=\"");
                WriteDefinition(ImageBuffer, style, null);
                ImageBuffer.Append('"');
            }

            ImageBuffer.Append('>');
        }

        /// <summary>
        /// Writes the pending text with one style and empties the buffer. A single space stays a
        /// normal character, but each run of two or more spaces becomes its own span holding the
        /// same number of no-break spaces, so the browser does not collapse them. For "a  b" the
        /// output is a span with "a", a span with two no-break spaces and a span with "b". Empty
        /// text or a null style returns without writing anything.
        /// </summary>
        private void FlushText(CharBuffer text, TextStyle style)
        {
            if (text.GetLength() == 0 || style == null)
            {
                return;
            }
            char[] chars = text.GetBuffer();
            bool spanOpen = false;
            if (style.DoubleStrike.Value)
                ImageBuffer.Append("<sup>");
            else if (style.Superscript.Value)
                ImageBuffer.Append("<sub>");
            // The loop bound is re-read on each pass, and the index is also advanced inside the
            // body for space runs and surrogate pairs.
            for (int i = 0; i < text.GetLength(); i++)
            {
                char c = chars[i];
                // A space starts a run only when the next character is also a space; a lone space
                // falls to the ordinary branch.
                if (c == ' ' && i < text.GetLength() - 1 && chars[i + 1] == ' ')
                {
                    if (spanOpen)
                    {
                        if (style.DoubleStrike.Value)
                            ImageBuffer.Append("</sup>");
                        else if (style.Superscript.Value)
                            ImageBuffer.Append("</sub>");
                        ImageBuffer.Append("</span>");
                    }

                    if (style.DoubleStrike.Value)
                        ImageBuffer.Append("<sup>");
                    else if (style.Superscript.Value)
                        ImageBuffer.Append("<sub>");
                    WriteSpanStart(style);
                    WriteChar(ImageBuffer, '\u00a0');
                    // The first no-break space is written just above; the loop then writes one for
                    // each further space and stops on the last character or on the first
                    // non-space, stepping the index back so the for loop's increment lands on that
                    // non-space.
                    i++;
                    while (true)
                    {
                        WriteChar(ImageBuffer, '\u00a0');
                        if (i >= text.GetLength() - 1)
                            break;
                        i++;
                        if (chars[i] == ' ')
                            continue;
                        i--;
                        break;
                    }

                    if (style.DoubleStrike.Value)
                        ImageBuffer.Append("</sup>");
                    else if (style.Superscript.Value)
                        ImageBuffer.Append("</sub>");
                    ImageBuffer.Append("</span>");
                    // After a space run no span is open, so the next ordinary character opens a
                    // fresh one.
                    spanOpen = false;
                }
                else
                {
                    if (!spanOpen)
                    {
                        WriteSpanStart(style);
                        spanOpen = true;
                    }
                    // A high surrogate followed by its low surrogate is written as one pair, so
                    // characters outside the basic plane are never split.
                    if (char.IsHighSurrogate(c) && i < text.GetLength() - 1 && char.IsLowSurrogate(chars[i + 1]))
                    {
                        WriteChars(ImageBuffer, new char[] { c, chars[i + 1] });
                        i++;
                    }
                    else
                    {
                        WriteChar(ImageBuffer, c);
                    }
                }
            }

            if (spanOpen)
            {
                if (style.DoubleStrike.Value)
                    ImageBuffer.Append("</sup>");
                else if (style.Superscript.Value)
                    ImageBuffer.Append("</sub>");
                ImageBuffer.Append("</span>");
            }
            // Clearing here lets WriteInlines keep reusing one buffer across style changes.
            text.Clear();
        }

        /// <summary>
        /// Writes a sequence of inlines, merging consecutive runs and special characters with the
        /// same style key into one text buffer that FlushText writes when the key changes, before
        /// any non-text inline, and at the end. Fields, content controls and hyperlinks recurse
        /// with their own buffer. A null paragraphStyle, as passed for hyperlink text, list labels
        /// and list item bodies, turns off page and column break splitting for that call.
        /// </summary>
        private void WriteInlines(InlineCollection inlines, ParagraphStyle2 paragraphStyle, int headingLevel)
        {
            CharBuffer texts = new CharBuffer();

            TextStyle currentStyle = null;
            int currentKey = 0;
            foreach (Inline inline in inlines)
            {
                if (inline is Run run)
                {
                    // The run's format is cloned into a TextStyle, and its key is compared with
                    // the key of the text already pending.
                    TextStyle style = (TextStyle)run.CharacterFormat.CloneFormat();
                    int key = ComputeKey(style, null);

                    if (currentStyle == null || currentKey != key)
                    {
                        FlushText(texts, currentStyle);
                        currentStyle = style;
                        currentKey = key;
                    }

                    texts.Append(run.GetText());
                }
                else if (inline is SpecialCharacter special)
                {
                    TextStyle style = (TextStyle)special.CharacterFormat.CloneFormat();
                    int key = ComputeKey(style, null);

                    // A symbol also forces a flush when text is pending, because the symbol is
                    // written straight to ImageBuffer rather than through the buffer, and flushing
                    // first keeps it after the earlier text.
                    if (currentStyle == null || currentKey != key || (special.CharacterType == SpecialCharacterType.Symbol && texts.GetLength() > 0))
                    {
                        FlushText(texts, currentStyle);
                        currentStyle = style;
                        currentKey = key;
                    }

                    if (special.CharacterType == SpecialCharacterType.ColumnBreak)
                    {
                        // A column break splits only when ColumnBreak splitting is on, a paragraph
                        // style was passed, the writer is outside tables and in the main flow. The
                        // open paragraph is closed in the current page; since that page now holds
                        // markup, the next call always starts a new page, where the paragraph
                        // reopens with the same style object but a zero first-line indent, so the
                        // continuation is not indented.
                        if ((SaveOptions().SplitCriteria & HtmlSplitCriteria.ColumnBreak) == HtmlSplitCriteria.ColumnBreak && paragraphStyle != null && _tableLevel == 0 && _isMainFlow)
                        {
                            WriteParagraphEnd(headingLevel);
                            HtmlPage currentPart = GetOrCreateCurrentHtmlDocumentPart();
                            currentPart.SplitCriteria |= HtmlSplitCriteria.ColumnBreak;
                            currentPart.PageElement = special;
                            paragraphStyle.FirstLineIndent = 0;
                            WriteParagraphStart(headingLevel, paragraphStyle);
                        }
                    }
                    else if (special.CharacterType == SpecialCharacterType.PageBreak) //page break
                    {
                        // Page breaks follow the same rules under the PageBreak flag.
                        if ((SaveOptions().SplitCriteria & HtmlSplitCriteria.PageBreak) == HtmlSplitCriteria.PageBreak && paragraphStyle != null && _tableLevel == 0 && _isMainFlow)
                        {
                            WriteParagraphEnd(headingLevel);
                            var currentPart = GetOrCreateCurrentHtmlDocumentPart();
                            currentPart.SplitCriteria |= HtmlSplitCriteria.PageBreak;
                            currentPart.PageElement = special;
                            paragraphStyle.FirstLineIndent = 0;
                            WriteParagraphStart(headingLevel, paragraphStyle);
                        }
                    }
                    else if (special.CharacterType == SpecialCharacterType.Symbol)
                    {
                        ImageBuffer.Append(" ");
                    }
                    else if (special.CharacterType == SpecialCharacterType.Tab || special.CharacterType == SpecialCharacterType.AbsoluteTab)
                        texts.Append('\t');
                }
                else if (inline is Field)
                {
                    // A field writes only its result inlines and passes on the paragraph style, so
                    // breaks inside the result can still split pages.
                    FlushText(texts, currentStyle);
                    WriteInlines((inline as Field).ResultInlines, paragraphStyle, headingLevel);
                }
                else if (inline is InlineContentControl)
                {
                    // Content controls are unwrapped the same way; the recursive call keeps its
                    // own text buffer and style state.
                    FlushText(texts, currentStyle);
                    WriteInlines((inline as InlineContentControl).Inlines, paragraphStyle, headingLevel);
                }
                else if (inline is BookmarkStart bookmarkStart) //start of Bookmark
                {
                    // The HTML-encoded bookmark name is both the anchor's id and its href target;
                    // the matching BookmarkEnd writes the closing tag.
                    string bookmarkName = WebUtility.HtmlEncode(bookmarkStart.Name);
                    ImageBuffer.Append("<a id=\"" + bookmarkName + "\" href=\"#" + bookmarkName + "\">");
                }
                else if (inline is BookmarkEnd)
                {
                    FlushText(texts, currentStyle);
                    ImageBuffer.Append("</a>"); //End of Bookmark
                }
                else if (inline is Hyperlink)
                {
                    FlushText(texts, currentStyle);
                    Hyperlink hyperlink = (Hyperlink)inline;
                    // Bookmark links point to "#" plus the address, other links to the address
                    // itself. Link text is written with a null paragraph style, so breaks inside
                    // it never split the page.
                    if (hyperlink.IsBookmarkLink)
                    {
                        ImageBuffer.Append("<a href=\"#" + WebUtility.HtmlEncode(hyperlink.Address) + "\">");
                        WriteInlines(hyperlink.DisplayInlines, null, 0);
                        ImageBuffer.Append("</a>");
                    }
                    else
                    {
                        ImageBuffer.Append("<a href=\"" + WebUtility.HtmlEncode(hyperlink.Address) + "\"");
                        if (!string.IsNullOrWhiteSpace(hyperlink.TargetFrame))
                            ImageBuffer.Append("<a target=\"" + WebUtility.HtmlEncode(hyperlink.TargetFrame) + "\"");
                        ImageBuffer.Append('>');
                        WriteInlines(hyperlink.DisplayInlines, null, 0);
                        ImageBuffer.Append("</a>");
                    }
                }
                else if (inline is ShapeBase)
                {
                    ShapeBase shapeBase = (ShapeBase)inline;
                    // WriteParagraph has already written the top-level shapes with these wrapping
                    // styles, ahead of the inlines.
                    if (shapeBase.Layout is FloatingLayout && ((shapeBase.Layout as FloatingLayout).WrappingStyle == WrappingStyle.BehindText || (shapeBase.Layout as FloatingLayout).WrappingStyle == WrappingStyle.InFrontOfText))
                    {
                        //we do not need to output this shape at the current stage, do nothing.
                    }
                    else
                    {
                        FlushText(texts, currentStyle);
                        WriteShape(shapeBase);
                    }
                }
            }
            // Writes the text still pending after the last inline.
            FlushText(texts, currentStyle);
        }

        /// <summary>
        /// A paragraph with no inlines gets a line break inside a span styled like its paragraph
        /// mark, so it still takes up one line in the browser.
        /// </summary>
        private void WriteEmptyParagraphMark(Paragraph paragraph)
        {
            TextStyle style = (TextStyle)paragraph.CharacterFormatForParagraphMark.CloneFormat();
            WriteSpanStart(style);
            ImageBuffer.Append("<br/>");
            ImageBuffer.Append("</span>");
        }

        /// <summary>
        /// Opens an h tag for heading levels 1 to 7 and a p tag for any other value, followed by
        /// the paragraph's class or inline style. In non-inline modes GetParagraphClass may write a
        /// new CSS rule as a side effect.
        /// </summary>
        private void WriteParagraphStart(int headingLevel, ParagraphStyle2 paragraphStyle)
        {
            if (headingLevel > 0 && headingLevel < 8)
                ImageBuffer.Append("<h" + headingLevel.ToString());
            else
                ImageBuffer.Append("<p");
            if (Options.CssExportMode != CssExportMode.Inline)
                ImageBuffer.Append(" class=\"" + GetParagraphClass(paragraphStyle));
            else
            {
                ImageBuffer.Append(" style=\"");
                WriteParagraphStyle(ImageBuffer, paragraphStyle);
            }

            ImageBuffer.Append("\"");
        }

        /// <summary>
        /// Must receive the same heading level as the matching WriteParagraphStart so that the
        /// closing tag matches the opening one.
        /// </summary>
        private void WriteParagraphEnd(int headingLevel)
        {
            if (headingLevel > 0 && headingLevel < 8)
                ImageBuffer.Append("</h" + headingLevel.ToString() + '>');
            else
                ImageBuffer.Append("</p>");
        }

        /// <summary>
        /// Writes a paragraph that is not emitted as an HTML list item. The cloned format's
        /// SpaceBefore and SpaceAfter are replaced by padding.Top and padding.Bottom, which
        /// WriteBlocks has already collapsed against the neighbouring paragraphs and increased by
        /// any carried-over space.
        /// </summary>
        private void WriteParagraph(Paragraph paragraph, Padding padding)
        {
            ParagraphStyle2 paragraphStyle = (ParagraphStyle2)paragraph.ParagraphFormat.CloneFormat();
            paragraphStyle.SpaceBefore = padding.Top;
            paragraphStyle.SpaceAfter = padding.Bottom;
            int headingLevel = ((paragraph.ParagraphFormat.Style != null) ? paragraph.ParagraphFormat.Style.GetHeadingLevel() : 0);
            // A heading whose level is between 1 and SplitHeadingLevel, in the main flow and
            // outside tables, marks the current page, or a new one if the current page already
            // holds markup, as started by this paragraph, so the heading opens its page and later
            // becomes its navigation link text.
            if ((SaveOptions().SplitCriteria & HtmlSplitCriteria.HeadingParagraph) == HtmlSplitCriteria.HeadingParagraph && headingLevel > 0 && headingLevel <= SaveOptions().SplitHeadingLevel && _tableLevel == 0 && _isMainFlow)
            {
                HtmlPage currentPart = GetOrCreateCurrentHtmlDocumentPart();
                currentPart.PageElement = paragraph;
                currentPart.SplitCriteria |= HtmlSplitCriteria.HeadingParagraph;
                currentPart.HeadingLevel = headingLevel;
            }

            WriteParagraphStart(headingLevel, paragraphStyle);

            //shapes, which are not related to Runs
            foreach (ShapeBase item in paragraph.GetChildElements(true, new ElementType[] { ElementType.Shape, ElementType.ShapeGroup, ElementType.Picture }))
            {
                if (item.IsTopLevel && item.Layout is FloatingLayout floatingLayout &&
                   (floatingLayout.WrappingStyle == WrappingStyle.BehindText || floatingLayout.WrappingStyle == WrappingStyle.InFrontOfText))
                {

                    WriteShape(item);

                }
            }


            ListItem listItem = paragraph.ListItem;
            // A list paragraph that reaches this method, such as a heading or one in inline-text
            // list mode, gets its label inlines written as ordinary text at the start of the
            // paragraph, with break splitting off.
            if (listItem != null)
                WriteInlines(listItem.Inlines, null, 0);  //draw text for current list item

            if (paragraph.Inlines.Count > 0)
                WriteInlines(paragraph.Inlines, paragraphStyle, headingLevel);
            else WriteEmptyParagraphMark(paragraph);

            WriteParagraphEnd(headingLevel);
        }

        /// <summary>
        /// Opens an li element for a list paragraph and writes its body; the li stays open until
        /// WriteBlocks or CloseLists closes it. padding.Left is the left indentation of the parent
        /// list item, so the indent becomes relative to the parent: an item at 72pt under a parent
        /// at 36pt gets a 36pt left indent.
        /// </summary>
        private void WriteListItem(Paragraph paragraph, Padding padding)
        {
            ImageBuffer.Append("<li style=\"");
            ParagraphStyle2 paragraphStyle = (ParagraphStyle2)paragraph.ParagraphFormat.CloneFormat();
            paragraphStyle.LeftIndent = paragraphStyle.LeftIndent.Value - padding.Left;
            paragraphStyle.SpaceBefore = padding.Top;
            paragraphStyle.SpaceAfter = padding.Bottom;

            if (Options.CssExportMode != CssExportMode.Inline)
                ImageBuffer.Append(" class=\"" + GetParagraphClass(paragraphStyle) + '"');

            ImageBuffer.Append(" style=\"");

            if (Options.CssExportMode == CssExportMode.Inline)
                WriteParagraphStyle(ImageBuffer, paragraphStyle);

            //get default text format for number.
            var firstInlineElement = paragraph.ListItem.Inlines.FirstOrDefault();

            if (firstInlineElement is Run run)
                WriteDefinition(ImageBuffer, (TextStyle)run.CharacterFormat.CloneFormat(), null);
            else if (firstInlineElement is SpecialCharacter ch)
                WriteDefinition(ImageBuffer, (TextStyle)ch.CharacterFormat.CloneFormat(), null);
            else if (firstInlineElement is ShapeBase sp)
                WriteDefinition(ImageBuffer, (TextStyle)sp.CharacterFormat.CloneFormat(), null);

            ImageBuffer.Append('"');
            ImageBuffer.Append('>');

            // The body is written with a null paragraph style, so breaks inside list items never
            // split pages.
            if (paragraph.Inlines.Count > 0)
                WriteInlines(paragraph.Inlines, null, 0);
            else
                WriteEmptyParagraphMark(paragraph);
        }

        /// <summary>
        /// Writes a table row by row, with each cell's blocks written through a nested WriteBlocks
        /// call. _tableLevel stays raised for the whole call, so breaks and headings inside cells
        /// never split pages.
        /// </summary>
        private void WriteTable(Table table, double leftMargin)
        {
            _tableLevel++;

            TableFormat2 tableFormat = (TableFormat2)table.TableFormat.CloneFormat();

            // Zero default cell spacing collapses adjacent cell borders; any other spacing keeps
            // them separate.
            if (table.TableFormat.DefaultCellSpacing == 0)
                ImageBuffer.Append("<table style=\"border-collapse:collapse;");
            else
                ImageBuffer.Append("<table style=\"border-collapse:separate;");

            if (table.TableFormat.Borders.IsDefined())
            {
                // The array is read as top, right, bottom, left, matching the property names
                // written below; four equal borders collapse into one border declaration.
                SingleBorder[] borders = table.TableFormat.Borders.GetAll();
                //there is the same border - we need 1 style, instead of 4 different styles

                if (borders[0] == borders[1] && borders[1] == borders[2] && borders[2] == borders[3])
                {
                    ImageBuffer.Append("border: ");
                    WriteBorder(ImageBuffer, table.TableFormat.Borders[SingleBorderType.Left]);
                    ImageBuffer.Append(';');
                }
                else
                {
                    ImageBuffer.Append("border-top: ");
                    WriteBorder(ImageBuffer, borders[0]);
                    ImageBuffer.Append(';');

                    ImageBuffer.Append("border-right: ");
                    WriteBorder(ImageBuffer, borders[1]);
                    ImageBuffer.Append(';');

                    ImageBuffer.Append("border-bottom: ");
                    WriteBorder(ImageBuffer, borders[2]);
                    ImageBuffer.Append(';');

                    ImageBuffer.Append("border-left: ");
                    WriteBorder(ImageBuffer, borders[3]);
                    ImageBuffer.Append(';');
                }
            }

            if (tableFormat.Height.Value != 0.0)
            {
                ImageBuffer.Append("cell-padding: " + FormatLength(tableFormat.Height.Value) + "pt;");
            }
            // A non-zero leftMargin becomes margin-left; for a centred table the "margin: 0 auto"
            // written next is the later declaration and replaces it.
            if (leftMargin != 0.0)
            {
                ImageBuffer.Append("margin-left:" + FormatLength(leftMargin) + "pt;");
            }
            // Right alignment uses an automatic left margin to push the table right; left
            // alignment adds nothing.
            switch (tableFormat.Alignment.Value)
            {
                case HorizontalAlignment.Center:
                    ImageBuffer.Append("margin: 0 auto;");
                    break;
                case HorizontalAlignment.Right:
                    ImageBuffer.Append("margin-left: auto;");
                    break;
            }
            if (!tableFormat.Color.Value.IsEmpty && !tableFormat.Color.Value.IsAuto)
            {
                ImageBuffer.Append("background-color: " + FormatColor(tableFormat.Color.Value) + ";");
            }

            // Point widths are written in pt and percentages rounded to two decimals with a %
            // sign; any other width unit writes no width.
            var tableWidth = tableFormat.TableWidth.Value;
            switch (tableWidth.Unit)
            {
                case TableWidthUnit.Point:

                    ImageBuffer.Append("width: " + FormatLength(tableWidth.Value) + "pt;");

                    break;
                case TableWidthUnit.Percentage:

                    ImageBuffer.Append("width: " + Math.Round(tableWidth.Value, 2).ToString(IntegerFormat) + "%;");

                    break;
            }

            ImageBuffer.Append("\">");

            // The grid width is that of the widest row, counting GridBefore, GridAfter and each
            // cell's ColumnSpan; a row with GridBefore 1 and cells spanning 2 and 1 needs 4
            // columns.
            int columnCount = 0;
            foreach (TableRow row in table.Rows)
            {
                int rowColumns = row.RowFormat.GridBefore + row.RowFormat.GridAfter;
                foreach (TableCell cell in row.Cells)
                {
                    rowColumns += cell.ColumnSpan;
                }
                columnCount = Math.Max(columnCount, rowColumns);
            }
            // Holds, for each grid column, the index of the first row no longer covered by a
            // vertically merged cell starting there. A cell spanning 3 rows from row 0 at column 1
            // stores 3, so the cells at column 1 in rows 1 and 2 are skipped while their
            // ColumnSpan still advances the column; this relies on the continuation cells starting
            // at the same column.
            int[] occupiedUntil = new int[columnCount];
            for (int j = 0; j < table.Rows.Count; j++)
            {
                TableRow tableRow = table.Rows[j];
                ImageBuffer.Append("<tr>");
                // Columns skipped by GridBefore count toward the position but get no td of their
                // own.
                int column = tableRow.RowFormat.GridBefore;
                foreach (TableCell firstCell in tableRow.Cells)
                {
                    if (occupiedUntil[column] > j)
                    {
                        column += firstCell.ColumnSpan;
                        continue;
                    }
                    occupiedUntil[column] = j + firstCell.RowSpan;
                    // The cloned cell format supplies alignment, padding, background and preferred
                    // width; the borders are read from the original format below.
                    CellFormat cellFormat = (CellFormat)firstCell.CellFormat.CloneFormat();
                    ImageBuffer.Append("<td");
                    if (firstCell.RowSpan > 1)
                        ImageBuffer.Append(" rowspan=\"" + firstCell.RowSpan.ToString(IntegerFormat) + "\"");
                    if (firstCell.ColumnSpan > 1)
                        ImageBuffer.Append(" colspan=\"" + firstCell.ColumnSpan.ToString(IntegerFormat) + "\"");
                    ImageBuffer.Append(" style=\"");
                    // Vertical alignments other than top, center and bottom add no vertical-align.
                    switch (cellFormat.Alignment.Value)
                    {
                        case VerticalAlignment.Top:
                            ImageBuffer.Append("vertical-align:top;");
                            break;
                        case VerticalAlignment.Center:
                            ImageBuffer.Append("vertical-align:middle;");
                            break;
                        case VerticalAlignment.Bottom:
                            ImageBuffer.Append("vertical-align:bottom;");
                            break;
                    }
                    // Padding follows the same shortest-shorthand rules as WriteParagraphStyle, in
                    // top, right, bottom, left order.
                    Padding padding = cellFormat.CellPadding.Value;
                    if (padding.Left == padding.Top && padding.Top == padding.Right && padding.Right == padding.Bottom)
                    {
                        ImageBuffer.Append("padding:" + FormatLength(padding.Top) + "pt;");
                    }
                    else if (padding.Left == padding.Right && padding.Top == padding.Bottom)
                    {
                        ImageBuffer.Append("padding:" + FormatLength(padding.Top) + "pt " + FormatLength(padding.Right) + "pt;");
                    }
                    else if (padding.Left == padding.Right && padding.Top != padding.Bottom)
                    {
                        ImageBuffer.Append("padding:" + FormatLength(padding.Top) + "pt " + FormatLength(padding.Right) + "pt " + FormatLength(padding.Bottom) + "pt;");
                    }
                    else
                    {
                        ImageBuffer.Append("padding:" + FormatLength(padding.Top) + "pt " + FormatLength(padding.Right) + "pt " + FormatLength(padding.Bottom) + "pt " + FormatLength(padding.Left) + "pt;");
                    }
                    if (!cellFormat.Background.Value.IsEmpty && !cellFormat.Background.Value.IsAuto)
                    {
                        string value = "background-color: " + FormatColorAs(cellFormat.Background.Value, Options.CssColorType) + ";";
                        ImageBuffer.Append(value);
                    }

                    // The width is the sum of the table's preferred column widths across the
                    // spanned columns, ignoring columns past Columns.Count; a cell at column 1
                    // spanning 2 over widths 72 and 36 is 108pt wide. When the sum is not
                    // positive, the cell's own preferred width is used if it is in points or
                    // percent.
                    double cellWidth = 0.0;
                    int lastColumn = column + firstCell.ColumnSpan;
                    for (int l = column; l < lastColumn && l < table.Columns.Count; l++)
                    {
                        cellWidth += table.Columns[l].PreferredWidth;
                    }

                    if (cellWidth > 0)
                    {
                        ImageBuffer.Append("width: " + FormatLength(cellWidth) + "pt;");

                    }
                    else
                    {
                        var preferredWidth = cellFormat.PreferredWidth.Value;
                        switch (preferredWidth.Unit)
                        {
                            case TableWidthUnit.Point:

                                ImageBuffer.Append("width: " + FormatLength(preferredWidth.Value) + "pt;");

                                break;
                            case TableWidthUnit.Percentage:

                                ImageBuffer.Append("width: " + Math.Round(preferredWidth.Value, 2).ToString(IntegerFormat) + "%;");

                                break;
                        }
                    }


                    SingleBorder[] cellBorders = firstCell.CellFormat.Borders.GetAll();
                    // Four equal borders collapse into one declaration, written only for a
                    // non-zero width; otherwise each side is written only when its style is
                    // neither None nor Nil.
                    if (cellBorders[0] == cellBorders[1] && cellBorders[1] == cellBorders[2] && cellBorders[2] == cellBorders[3])
                    {
                        if (cellBorders[0].Width != 0.0)
                        {
                            ImageBuffer.Append("border: ");
                            WriteBorder(ImageBuffer, firstCell.CellFormat.Borders[SingleBorderType.Left]);
                            ImageBuffer.Append(';');
                        }
                    }
                    else
                    {
                        if (cellBorders[0].Style != BorderStyle.None && cellBorders[0].Style != BorderStyle.Nil)
                        {
                            ImageBuffer.Append("border-top: ");
                            WriteBorder(ImageBuffer, cellBorders[0]);
                            ImageBuffer.Append(';');
                        }
                        if (cellBorders[1].Style != BorderStyle.None && cellBorders[1].Style != BorderStyle.Nil)
                        {
                            ImageBuffer.Append("border-right: ");
                            WriteBorder(ImageBuffer, cellBorders[1]);
                            ImageBuffer.Append(';');
                        }
                        if (cellBorders[2].Style != BorderStyle.None && cellBorders[2].Style != BorderStyle.Nil)
                        {
                            ImageBuffer.Append("border-bottom: ");
                            WriteBorder(ImageBuffer, cellBorders[2]);
                            ImageBuffer.Append(';');
                        }
                        if (cellBorders[3].Style != BorderStyle.None && cellBorders[3].Style != BorderStyle.Nil)
                        {
                            ImageBuffer.Append("border-left: ");
                            WriteBorder(ImageBuffer, cellBorders[3]);
                            ImageBuffer.Append(';');
                        }
                    }
                    ImageBuffer.Append("\">");
                    // Each cell starts with zero pending space, so spacing never carries between
                    // cells or out of the table, and the nested WriteBlocks closes any list opened
                    // in the cell before returning.
                    double cellMargin = 0.0;
                    WriteBlocks(firstCell.Blocks, ref cellMargin);
                    ImageBuffer.Append("</td>");
                    // Advancing by ColumnSpan keeps the column index aligned with the grid for the
                    // next cell and its occupiedUntil check.
                    column += firstCell.ColumnSpan;
                }
                ImageBuffer.Append("</tr>");
            }
            ImageBuffer.Append("</table>");
            _tableLevel--;
        }

        /// <summary>
        /// Pops open list items whose level number is above level, writing the closing li and then
        /// ul or ol as chosen from that item's own number style: bullet or none closes ul, anything
        /// else ol. WriteBlocks passes -1 to close the whole stack, or a level number to return to
        /// that depth.
        /// </summary>
        private void CloseLists(List<ListItem> openItems, int level)
        {
            while (openItems.Count > 0)
            {
                ListFormat listFormat = openItems.Last().Paragraph.ListFormat;
                if (listFormat.ListLevelNumber <= level)
                {
                    break;
                }
                ImageBuffer.Append("</li>");
                ListLevelFormat listLevelFormat = listFormat.ListLevelFormat;
                if (listLevelFormat.NumberStyle == NumberStyle.Bullet || listLevelFormat.NumberStyle == NumberStyle.None)
                {
                    ImageBuffer.Append("</ul>");
                }
                else
                {
                    ImageBuffer.Append("</ol>");
                }
                openItems.RemoveAt(openItems.Count - 1);
            }
        }

        /// <summary>
        /// Decides whether a list level's label can be shown with plain list tags. Bullets always
        /// qualify; letters and roman numerals only when the format is just their own placeholder;
        /// decimal levels with their own placeholder, or with every placeholder from 1 up to their
        /// own run together, provided every level up to this one is decimal.
        /// </summary>
        private bool IsSimpleNumbering(ListLevelFormat levelFormat)
        {
            // Level is zero-based while the placeholders in NumberFormat are one-based, so level
            // index 2 matches "%3".
            int levelNumber = levelFormat.Level + 1;
            string numberFormat = levelFormat.NumberFormat;
            switch (levelFormat.NumberStyle)
            {
                case NumberStyle.Bullet:
                    return true;
                case NumberStyle.Decimal:
                    {
                        string value = string.Format("%{0}", levelNumber.ToString());
                        if (numberFormat == value)
                        {
                            return true;
                        }
                        // Builds "%1%2...%N" with no separators, so "%1%2%3" at level index 2
                        // qualifies while "%1.%2.%3." does not; the loop returns false at the
                        // first level up to this one that is not decimal.
                        value = string.Empty;
                        for (int i = 1; i <= levelNumber; i++)
                        {
                            if ((((Format)levelFormat).GetOwner() as ListFormat).GetLevels()[i - 1].NumberStyle != NumberStyle.Decimal)
                            {
                                return false;
                            }
                            value += string.Format("%{0}", i.ToString());
                        }
                        if (numberFormat == value)
                        {
                            return true;
                        }
                        break;
                    }
                case NumberStyle.UpperRoman:
                case NumberStyle.LowerRoman:
                case NumberStyle.UpperLetter:
                case NumberStyle.LowerLetter:
                    {
                        string value2 = string.Format("%{0}", levelNumber.ToString());
                        if (numberFormat == value2)
                        {
                            return true;
                        }
                        break;
                    }
                // Every other number style returns false.
                default:
                    return false;
            }
            return false;
        }

        /// <summary>
        /// Appends the list root to CssBuffer and clears _isFirstElementInDocument, so it runs at
        /// most once per save.
        /// </summary>
        private void WriteListRoot()
        {
            CssBuffer.Append("<ul");
            CssBuffer.Append(">");
            _isFirstElementInDocument = false;
        }

        /// <summary>
        /// Opens the ul or ol for this paragraph's list level. For numbered lists the type
        /// attribute follows the number style (A, a, I, i, else 1), unless a decimal label with a
        /// format longer than three characters is shown through a generated list style; in that
        /// case the label is formatted from the item's numbers and WriteListStyle supplies the
        /// class name.
        /// </summary>
        private void WriteListStart(Paragraph paragraph, bool useListStyle)
        {
            if (_isFirstElementInDocument && Options.CssExportMode != CssExportMode.Inline)
            {
                WriteListRoot();
            }

            ListItem listItem = paragraph.ListItem;
            ListLevelFormat listLevelFormat = paragraph.ListFormat.ListLevelFormat;
            string numberFormat = listLevelFormat.NumberFormat;
            NumberStyle numberStyle = listLevelFormat.NumberStyle;
            int level = listLevelFormat.Level;

            if (numberStyle == NumberStyle.Bullet)
            {
                // Among bullets, only the format "o" opens an ol; every other bullet format opens
                // a ul.
                if (!(numberFormat == "o"))
                {
                    if (numberFormat == "•" || numberFormat == "–")
                    {
                        ImageBuffer.Append("<ul");
                    }
                    else
                    {
                        ImageBuffer.Append("<ul");
                    }
                }
                else
                {
                    ImageBuffer.Append("<ol");
                }

                if (Options.CssExportMode == CssExportMode.Inline)
                {
                    ImageBuffer.Append(" style=\"");
                }

                ImageBuffer.Append("\"");
            }
            else
            {
                ImageBuffer.Append("<ol");
                if (useListStyle && numberStyle == NumberStyle.Decimal && numberFormat.Length > 3)
                {
                    ImageBuffer.Append(" style=\"");
                }
                else
                {
                    switch (numberStyle)
                    {
                        case NumberStyle.UpperLetter:
                            ImageBuffer.Append(" type=\"A\"");
                            break;
                        case NumberStyle.LowerLetter:
                            ImageBuffer.Append(" type=\"a\"");
                            break;
                        case NumberStyle.UpperRoman:
                            ImageBuffer.Append(" type=\"I\"");
                            break;
                        case NumberStyle.LowerRoman:
                            ImageBuffer.Append(" type=\"i\"");
                            break;
                        default:
                            ImageBuffer.Append(" type=\"1\"");
                            break;
                    }
                }
                if (Options.CssExportMode == CssExportMode.Inline)
                {
                    ImageBuffer.Append(" style=\"");
                }

                ImageBuffer.Append("\"");
                // The item's number at its own level; a value other than 1 is emitted so that the
                // list continues from that number.
                int number = listItem.Numbers[level];
                if (number != 1)
                {
                    ImageBuffer.Append("<li value=\"" + number.ToString());
                    ImageBuffer.Append('"');
                }
                if (useListStyle && numberStyle == NumberStyle.Decimal && numberFormat.Length > 3)
                {
                    // The last three characters of the format are dropped before the label is
                    // formatted from nine level numbers, Numbers[0] to Numbers[8].
                    numberFormat = numberFormat.Remove(numberFormat.Length - 3, 3);
                    string[] numbers = new string[9];
                    for (int i = 0; i < 9; i++)
                    {
                        numbers[i] = listItem.Numbers[i].ToString();
                    }

                    string label = ListItem.FormatLabel(numberFormat, numbers);
                    string listName = WriteListStyle(number, label);
                    ImageBuffer.Append(" class=\"" + listName + "\"");
                }
            }
            ImageBuffer.Append('>');
        }

        /// <summary>
        /// Writes a block collection, managing HTML lists and paragraph spacing across it. list is
        /// a stack of open list items, one per open nesting level; pendingSpace carries space that
        /// the previous block did not emit itself, such as a list item's space after, into the top
        /// padding of the next block.
        /// </summary>
        private void WriteBlocks(BlockCollection blocks, ref double pendingSpace)
        {
            List<ListItem> list = new List<ListItem>();

            foreach (Block item in blocks)
            {
                if (item is Paragraph paragraph)
                {
                    // Spacing between neighbours is collapsed: a paragraph's top padding is only
                    // the part of its space before that exceeds the previous paragraph's space
                    // after, so the visible gap is the larger of the two.
                    Paragraph keepWithNextParagraph = paragraph.GetPreviousParagraph(false);
                    double spaceBefore;
                    if (keepWithNextParagraph != null)
                    {
                        // With NoSpaceBetweenParagraphsOfSameStyle set, a paragraph gets no space
                        // before when the paragraph held in keepWithNextParagraph has the same
                        // style.
                        if (paragraph.ParagraphFormat.NoSpaceBetweenParagraphsOfSameStyle && keepWithNextParagraph.ParagraphFormat.Style == paragraph.ParagraphFormat.Style)
                        {
                            spaceBefore = 0.0;
                        }
                        else
                        {
                            Block block = paragraph.GetPreviousBlock(false);
                            if (block == null || block is Table)
                            {
                                // After a table, auto spacing gives 14; with no previous block it
                                // gives 0; without auto spacing the explicit SpaceBefore is used.
                                spaceBefore = (paragraph.ParagraphFormat.BeforeAutospacing ? ((block == null) ? 0 : 14) : ((double)paragraph.ParagraphFormat.SpaceBefore));
                            }
                            else
                            {
                                // a is this paragraph's space before and b the earlier paragraph's
                                // space after, each 14 under auto spacing unless both paragraphs
                                // are in lists, then 0. Since b is already written as that
                                // paragraph's bottom padding or carried in pendingSpace, only
                                // max(0, a - b) is added: a = 12 and b = 6 give 6, a total gap of
                                // 12; a = 6 and b = 12 give 0.
                                double a = (paragraph.ParagraphFormat.BeforeAutospacing ? ((paragraph.ListFormat.IsList && keepWithNextParagraph.ListFormat.IsList) ? 0 : 14) : ((double)paragraph.ParagraphFormat.SpaceBefore));
                                double b = (keepWithNextParagraph.ParagraphFormat.AfterAutospacing ? ((keepWithNextParagraph.ListFormat.IsList && paragraph.ListFormat.IsList) ? 0 : 14) : keepWithNextParagraph.ParagraphFormat.SpaceAfter);
                                spaceBefore = Math.Max(0.0, a - b);
                            }
                        }
                    }
                    else
                    {
                        // With no earlier paragraph, auto spacing gives 0.
                        spaceBefore = (paragraph.ParagraphFormat.BeforeAutospacing ? 0 : paragraph.ParagraphFormat.SpaceBefore);
                    }
                    // Space after uses the same same-style rule against the paragraph from
                    // GetNextParagraph; auto spacing gives 14 unless this is the last block, or
                    // the next block is that paragraph and both are list paragraphs, which give 0.
                    Paragraph keepWithPrevParagraph = paragraph.GetNextParagraph(false);
                    double spaceAfter;
                    if (keepWithPrevParagraph != null)
                    {
                        if (paragraph.ParagraphFormat.NoSpaceBetweenParagraphsOfSameStyle && keepWithPrevParagraph.ParagraphFormat.Style == paragraph.ParagraphFormat.Style)
                        {
                            spaceAfter = 0.0;
                        }
                        else if (paragraph.ParagraphFormat.AfterAutospacing)
                        {
                            Block block2 = paragraph.GetNextBlock(false);
                            spaceAfter = ((block2 == null || (block2 == keepWithPrevParagraph && paragraph.ListFormat.IsList && keepWithPrevParagraph.ListFormat.IsList)) ? 0 : 14);
                        }
                        else
                        {
                            spaceAfter = paragraph.ParagraphFormat.SpaceAfter;
                        }
                    }
                    else
                    {
                        // With no later paragraph, auto spacing gives 0.
                        spaceAfter = (paragraph.ParagraphFormat.AfterAutospacing ? 0 : paragraph.ParagraphFormat.SpaceAfter);
                    }
                    ListItem listItem = paragraph.ListItem;
                    ListFormat listFormat = paragraph.ListFormat;
                    int headingLevel = ((paragraph.ParagraphFormat.Style != null) ? paragraph.ParagraphFormat.Style.GetHeadingLevel() : 0);
                    // The generated list style path needs a list item, a list export mode other
                    // than AsInlineText and a label that IsSimpleNumbering accepts.
                    bool useListStyle = listItem != null && SaveOptions().ListExportMode != HtmlListExportMode.AsInlineText && IsSimpleNumbering(listFormat.ListLevelFormat);
                    // List paragraphs that are not headings become HTML list items in ByHtmlTags
                    // mode or when useListStyle holds; everything else goes to WriteParagraph,
                    // which first closes any open lists.
                    if (listItem != null && headingLevel == 0 && SaveOptions().ListExportMode == HtmlListExportMode.ByHtmlTags | useListStyle)
                    {
                        // indent becomes the left indentation of the parent item, which
                        // WriteListItem subtracts from the item's own indent.
                        double indent = 0;
                        // Compares this item's level number with the top of the stack and breaks
                        // once the item has its place: a new nested list, the same list, or a list
                        // reopened after deeper ones are closed.
                        while (list.Count > 0)
                        {
                            IList<int> numbers = list.Last().Numbers;
                            ListFormat lastListFormat = list.Last().Paragraph.ListFormat;
                            int lastLevel = lastListFormat.ListLevelNumber;
                            if (lastLevel != listFormat.ListLevelNumber)
                            {
                                // When the previous paragraph sits one level index shallower than
                                // this one, or at level 0, a new list opens inside the still-open
                                // item and this item is pushed.
                                if (keepWithNextParagraph.ListFormat.ListLevelFormat.Level + 1 == paragraph.ListFormat.ListLevelFormat.Level
                                    || keepWithNextParagraph.ListFormat.ListLevelFormat.Level == 0)
                                {
                                    indent = list.Count > 0 ? list.Last().Paragraph.ParagraphFormat.LeftIndentation : 0;
                                    WriteListStart(paragraph, useListStyle);
                                    list.Add(listItem);
                                    break;
                                }
                                else if (list.Last().Paragraph.ListFormat.ListLevelFormat.NumberStyle == listFormat.ListLevelFormat.NumberStyle && listFormat.ListLevelFormat.NumberStyle != NumberStyle.Bullet)
                                {
                                    //avoiding double nested ol > ol, for ex. a,b,c => 1, a,b.c =>2
                                    CloseLists(list, listFormat.ListLevelNumber - 1);
                                    WriteListStart(paragraph, useListStyle);
                                }
                                else
                                {
                                    CloseLists(list, listFormat.ListLevelNumber);
                                }
                                indent = ((list.Count > 1) ? list[listFormat.ListLevelNumber - 1].Paragraph.ParagraphFormat.LeftIndentation : 0);
                                if (list.Count != 0)
                                {
                                    list.RemoveAt(list.Count - 1);
                                }
                                list.Add(listItem);
                                break;
                            }
                            // Deeper lists still open are closed down to this level, and the loop
                            // looks again at the new top.
                            if (lastLevel > listFormat.ListLevelNumber)
                            {
                                CloseLists(list, listFormat.ListLevelNumber);
                                continue;
                            }
                            if (lastLevel == listFormat.ListLevelNumber)
                            {
                                // Items whose level has no number style leave the stack unchanged.
                                if (listFormat.ListLevelFormat.NumberStyle == NumberStyle.None)
                                {
                                    break;
                                }
                                // A gap in numbering, where the previous item's number plus one
                                // differs from this item's, closes lists down to the level above;
                                // if that empties the stack, the check after the loop opens a new
                                // list, and WriteListStart writes this item's number.
                                if (numbers[lastLevel] + 1 != listItem.Numbers[lastLevel])
                                {
                                    CloseLists(list, lastLevel - 1);
                                    break;
                                }
                                // Consecutive items at the same level close the previous li and
                                // take its place on the stack.
                                list.RemoveAt(list.Count - 1);
                                indent = ((list.Count > 0) ? list.Last().Paragraph.ParagraphFormat.LeftIndentation : 0);
                                ImageBuffer.Append("</li>");
                                list.Add(listItem);
                                break;
                            }
                            // A deeper level that matched none of the cases above opens a nested
                            // list inside the current item.
                            indent = list.Last().Paragraph.ParagraphFormat.LeftIndentation;
                            WriteListStart(paragraph, useListStyle);
                            list.Add(listItem);
                            break;
                        }
                        // With no list open, a top-level list is started with no indent.
                        if (list.Count == 0)
                        {
                            indent = 0;
                            WriteListStart(paragraph, useListStyle);
                            list.Add(listItem);
                        }
                        // Bottom padding stays 0 because the li is not closed here; this item's
                        // space after is carried in pendingSpace into the next block's top
                        // padding. An item with space after 6 followed by a paragraph with space
                        // before 9 gives that paragraph a computed space before of 3 plus the
                        // carried 6, a top padding of 9.
                        Padding padding = new Padding(indent, spaceBefore + pendingSpace, 0.0, 0.0);
                        pendingSpace = spaceAfter;
                        WriteListItem(paragraph, padding);
                    }
                    else
                    {
                        // A plain paragraph closes every open list, uses up the carried space in
                        // its own top padding and writes its space after as bottom padding.
                        if (list.Count > 0)
                        {
                            CloseLists(list, -1);
                        }
                        Padding padding2 = new Padding(0.0, spaceBefore + pendingSpace, 0.0, spaceAfter);
                        pendingSpace = 0.0;
                        WriteParagraph(paragraph, padding2);
                    }
                }
                else
                {
                    // Any other block ends all open lists first.
                    if (list.Count > 0)
                    {
                        CloseLists(list, -1);
                    }
                    if (item is Table table)
                    {
                        // The carried space is handed to WriteTable and then reset.
                        WriteTable(table, pendingSpace);
                        pendingSpace = 0.0;
                    }
                    else if (item is IContentElement cs)
                    {
                        // Nested content is written with _isMainFlow off so its breaks and
                        // headings do not split pages; the earlier value is restored afterwards,
                        // so it stays off inside content that is itself nested.
                        bool isMainFlow = _isMainFlow;
                        _isMainFlow = false;
                        WriteBlocks(cs.Content.First() as BlockCollection, ref pendingSpace);
                        _isMainFlow = isMainFlow;
                    }
                }
            }
            // Lists still open at the end of the collection are closed, so each call leaves its
            // list tags balanced.
            if (list.Count > 0)
            {
                CloseLists(list, -1);
            }
        }

        /// <summary>
        /// Writes one header or footer into a new buffer and copies it to the writer inside a div
        /// with class "footerX", used for headers and footers alike. Splitting is off while its
        /// blocks are written; _isMainFlow is then set to true rather than restored, and
        /// ImageBuffer is left null, so any later writing must point it at a buffer first.
        /// </summary>
        private void WriteHeaderFooter(HeaderFooter headerFooter, StreamWriter writer)
        {
            _isMainFlow = false;
            double pendingSpace = 0.0;
            ImageBuffer = new CharBuffer();

            WriteBlocks(headerFooter.Blocks, ref pendingSpace);
            _isMainFlow = true;
            writer.Write("<div class=\"footerX\">");

            writer.Write(ImageBuffer.GetBuffer(), 0, ImageBuffer.GetLength());
            writer.Write("</div>");
            ImageBuffer = null;
        }

        /// <summary>
        /// First phase of Save: writes every section's blocks into pages. Each section asks for a
        /// page, so a section following one that produced markup always starts a new page whatever
        /// the split criteria, and SectionBreak splitting only labels that page. pendingSpace is
        /// shared across sections, so a list item's space after at the end of one section reaches
        /// the first block of the next.
        /// </summary>
        private void CollectParts()
        {
            double pendingSpace = 0.0;
            foreach (Section item in SourceDocument.Sections)
            {
                _section = item;

                HtmlPage htmlDocumentPart = GetOrCreateCurrentHtmlDocumentPart();
                if ((SaveOptions().SplitCriteria & HtmlSplitCriteria.SectionBreak) == HtmlSplitCriteria.SectionBreak)
                {
                    htmlDocumentPart.SplitCriteria = HtmlSplitCriteria.SectionBreak;
                    htmlDocumentPart.PageElement = item;
                }

                WriteBlocks(item.Blocks, ref pendingSpace);
            }
        }

        /// <summary>
        /// Writes one body element for a page, placing headers and footers around it according to
        /// HeadersFootersExportMode: the default header and footer on every page, the first-page
        /// variants on every page, or the header only on pages of a section with no previous
        /// sibling and the footer only on pages of one with no next sibling. Any other mode writes
        /// the body alone.
        /// </summary>
        private void WriteBody(StreamWriter writer, HtmlPage page)
        {
            Section section = page.PageSection;
            writer.Write("<body>");

            switch (SaveOptions().HeadersFootersExportMode)
            {
                case HtmlHeadersFootersExportMode.PerSection:
                    {
                        HeaderFooter headerFooter = section.HeadersFooters[HeaderFooterType.HeaderDefault];
                        if (headerFooter != null)
                        {
                            WriteHeaderFooter(headerFooter, writer);
                        }

                        writer.Write(page.Body.GetBuffer(), 0, page.Body.GetLength());

                        headerFooter = section.HeadersFooters[HeaderFooterType.FooterDefault];
                        if (headerFooter != null)
                        {
                            WriteHeaderFooter(headerFooter, writer);
                        }

                        break;
                    }

                case HtmlHeadersFootersExportMode.FirstPageHeaderFooterPerSection:
                    {
                        HeaderFooter headerFooter = section.HeadersFooters[HeaderFooterType.HeaderFirst];
                        if (headerFooter != null)
                        {
                            WriteHeaderFooter(headerFooter, writer);
                        }

                        writer.Write(page.Body.GetBuffer(), 0, page.Body.GetLength());

                        headerFooter = section.HeadersFooters[HeaderFooterType.FooterFirst];
                        if (headerFooter != null)
                        {
                            WriteHeaderFooter(headerFooter, writer);
                        }

                        break;
                    }

                case HtmlHeadersFootersExportMode.FirstSectionHeaderLastSectionFooter:
                    {
                        HeaderFooter headerFooter;
                        if (section.PreviousSibling == null)
                        {
                            headerFooter = section.HeadersFooters[HeaderFooterType.HeaderDefault];
                            if (headerFooter != null)
                            {
                                WriteHeaderFooter(headerFooter, writer);
                            }
                        }

                        writer.Write(page.Body.GetBuffer(), 0, page.Body.GetLength());

                        if (section.NextSibling == null)
                        {
                            headerFooter = section.HeadersFooters[HeaderFooterType.FooterDefault];
                            if (headerFooter != null)
                            {
                                WriteHeaderFooter(headerFooter, writer);
                            }
                        }

                        break;
                    }

                default:
                    writer.Write(page.Body.GetBuffer(), 0, page.Body.GetLength());
                    break;
            }
            writer.Write("</body>");
        }

        private void SaveSingle(Stream stream)
        {
            // The writer is flushed but not disposed, since disposing a StreamWriter would also
            // close the caller's stream.
            StreamWriter writer = new StreamWriter(stream, Options.Encoding);
            if (!Options.ProduceOnlyHtmlBody)
            {
                WriteDoctype(writer);
                writer.Write("<html>");
                writer.Write("<head>");
                WriteHead(writer, GetTitle());
                writer.Write("</head>");
            }

            // Every page becomes its own body element in the same stream, so a document with
            // several sections yields several body elements even when splitting is off.
            foreach (HtmlPage item in _htmlDocumentParts)
            {
                WriteBody(writer, item);
            }

            if (!Options.ProduceOnlyHtmlBody)
            {
                writer.Write("</html>");
                writer.Write("</body>");
            }

            writer.Flush();
        }

        /// <summary>
        /// Writes each page to its own part and writes to the caller's stream a page of links to
        /// those parts. Part names are the base name plus the one-based page number, so
        /// "Report.html" gives "Report1.html", "Report2.html" and so on; a PartSavingCallback may
        /// rename a part, supply its stream and ask for that stream to be kept open.
        /// </summary>
        private void SaveWithNavigation(Stream stream)
        {
            StreamWriter writer = new StreamWriter(stream, Options.Encoding);
            WriteDoctype(writer);
            writer.Write("<html>");
            writer.Write("<head>");

            // The head title is the output file name without extension, or empty when there is no
            // file name.
            string title = (string.IsNullOrWhiteSpace(Options.GetFileName()) ? string.Empty : Path.GetFileNameWithoutExtension(Options.GetFileName()));
            WriteHead(writer, title);

            writer.Write("</head>");
            CharBuffer links = new CharBuffer();
            string baseName = (!string.IsNullOrWhiteSpace(Options.GetFileName()) ? Path.GetFileNameWithoutExtension(Options.GetFileName()) : "WorkFile1");
            string extension = (!string.IsNullOrWhiteSpace(Options.GetFileName()) ? Path.GetExtension(Options.GetFileName()) : ".html");
            for (int i = 0; i < _htmlDocumentParts.Count; i++)
            {
                HtmlPage htmlDocumentPart = _htmlDocumentParts[i];
                bool keepPartStreamOpen = false;
                string partName = baseName + (i + 1).ToString();
                string partFileName = partName + extension;
                Stream partStream = null;
                if (SaveOptions().PartSavingCallback != null)
                {
                    HtmlDocumentPartSavingArgs args = new HtmlDocumentPartSavingArgs(SourceDocument)
                    {
                        PartFileName = partFileName
                    };
                    SaveOptions().PartSavingCallback.PartSaving(args);
                    keepPartStreamOpen = args.KeepPartStreamOpen;
                    partStream = args.PartStream;
                    partFileName = args.PartFileName;
                    partName = Path.GetFileNameWithoutExtension(partFileName);
                }

                // Each part is built in a MemoryStream first, then copied to the callback's stream
                // or to a file.
                using (StreamWriter streamWriter = new StreamWriter(new MemoryStream(), Options.Encoding))
                {
                    WriteDoctype(streamWriter);
                    streamWriter.Write("<html>");
                    streamWriter.Write("<head>");
                    WriteHead(streamWriter, partName);
                    streamWriter.Write("</head>");
                    WriteBody(streamWriter, htmlDocumentPart);
                    streamWriter.Write("</body>");
                    streamWriter.Write("</html>");
                    streamWriter.Flush();

                    // Without a callback stream, the part is written to a file created, or
                    // replaced if it exists, in the directory of the output file name, falling
                    // back to the current directory.
                    if (partStream == null)
                    {
                        string path;
                        if (string.IsNullOrWhiteSpace(Options.GetFileName()))
                        {
                            path = Directory.GetCurrentDirectory();
                        }
                        else
                        {
                            path = Path.GetDirectoryName(Options.GetFileName());
                            if (string.IsNullOrWhiteSpace(path))
                            {
                                path = Directory.GetCurrentDirectory();
                            }
                        }
                        path = Path.Combine(path, partFileName);
                        using FileStream destination = new FileStream(path, FileMode.Create, FileAccess.ReadWrite);
                        (streamWriter.BaseStream as MemoryStream).WriteTo(destination);
                    }
                    else
                    {
                        try
                        {
                            (streamWriter.BaseStream as MemoryStream).WriteTo(partStream);
                        }
                        finally
                        {
                            // A callback stream is disposed after copying, even if copying throws,
                            // unless the callback asked to keep it open.
                            if (!keepPartStreamOpen)
                            {
                                partStream.Dispose();
                            }
                        }
                    }
                }

                Paragraph navigationParagraph = null;
                // A page begun by a heading gets a link whose text is copies of the heading's
                // inlines, limited to the types the link can hold, inside a copy of the heading
                // paragraph; other pages get a link showing the part name.
                if ((htmlDocumentPart.SplitCriteria & HtmlSplitCriteria.HeadingParagraph) == HtmlSplitCriteria.HeadingParagraph && htmlDocumentPart.PageElement is Paragraph src)
                {
                    navigationParagraph = src.Clone(false);
                    Hyperlink hyperlink = new Hyperlink(SourceDocument, partFileName)
                    {
                        IsBookmarkLink = false
                    };
                    navigationParagraph.Inlines.Add(hyperlink);
                    foreach (Inline entryPoint in src.Inlines)
                    {
                        if (hyperlink.DisplayInlines.SupportedElementTypes.Contains(entryPoint.ElementType))
                        {
                            hyperlink.DisplayInlines.Add(entryPoint.Clone(true));
                        }
                    }
                }
                else if (!string.IsNullOrWhiteSpace(partFileName))
                {
                    navigationParagraph = new Paragraph(SourceDocument);
                    Hyperlink item = new Hyperlink(SourceDocument, partFileName, partName)
                    {
                        IsBookmarkLink = false
                    };
                    navigationParagraph.Inlines.Add(item);
                }

                // The link paragraph goes into the links buffer with _isMainFlow off, so it never
                // starts a page, and ImageBuffer is cleared afterwards.
                _isMainFlow = false;
                ImageBuffer = links;
                WriteParagraph(navigationParagraph, default(Padding));
                ImageBuffer = null;
            }

            writer.Write(links.GetBuffer(), 0, links.GetLength());
            writer.Write("</body>");
            writer.Write("</html>");
            writer.Flush();
        }

        /// <summary>
        /// Writes each page as a separate HTML document without a navigation page. The first page
        /// goes to the caller's stream under the base name; later pages get the base name plus
        /// their zero-based index, so "Report.html" is followed by "Report1.html" and
        /// "Report2.html", and only those later pages go through the PartSavingCallback.
        /// </summary>
        private void SaveSplit(Stream stream)
        {
            int partIndex = 0;
            foreach (var htmlDocumentPart in _htmlDocumentParts)
            {
                bool keepPartStreamOpen = false;
                string baseName = (!string.IsNullOrWhiteSpace(Options.GetFileName()) ? Path.GetFileNameWithoutExtension(Options.GetFileName()) : "WorkFile1");
                string extension = (!string.IsNullOrWhiteSpace(Options.GetFileName()) ? Path.GetExtension(Options.GetFileName()) : ".html");
                string partName = ((partIndex > 0) ? (baseName + partIndex.ToString()) : baseName);
                string partFileName = partName + extension;
                Stream partStream = null;
                if (partIndex == 0)
                {
                    // The caller owns the main stream, so it is marked to stay open and is never
                    // disposed here.
                    keepPartStreamOpen = true;
                    partStream = stream;
                }
                else if (SaveOptions().PartSavingCallback != null)
                {
                    HtmlDocumentPartSavingArgs args = new HtmlDocumentPartSavingArgs(SourceDocument)
                    {
                        PartFileName = partFileName
                    };
                    SaveOptions().PartSavingCallback.PartSaving(args);
                    keepPartStreamOpen = args.KeepPartStreamOpen;
                    partStream = args.PartStream;
                    partFileName = args.PartFileName;
                    partName = Path.GetFileNameWithoutExtension(partFileName);
                }

                using (StreamWriter streamWriter = new StreamWriter(new MemoryStream(), Options.Encoding))
                {
                    WriteDoctype(streamWriter);
                    streamWriter.Write("<html>");
                    streamWriter.Write("<head>");
                    WriteHead(streamWriter, partName);
                    streamWriter.Write("</head>");
                    WriteBody(streamWriter, htmlDocumentPart);
                    streamWriter.Write("</body>");
                    streamWriter.Write("</html>");
                    streamWriter.Flush();

                    if (partStream == null)
                    {
                        string path;
                        if (string.IsNullOrWhiteSpace(Options.GetFileName()))
                        {
                            path = Directory.GetCurrentDirectory();
                        }
                        else
                        {
                            path = Path.GetDirectoryName(Options.GetFileName());
                            if (string.IsNullOrWhiteSpace(path))
                            {
                                path = Directory.GetCurrentDirectory();
                            }
                        }
                        path = Path.Combine(path, partFileName);
                        using FileStream destination = new FileStream(path, FileMode.Create, FileAccess.ReadWrite);
                        (streamWriter.BaseStream as MemoryStream).WriteTo(destination);
                    }
                    else
                    {
                        try
                        {
                            (streamWriter.BaseStream as MemoryStream).WriteTo(partStream);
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

                partIndex++;
            }
        }

        /// <summary>
        /// Entry point: stores the options and document, prepares CSS and image paths, resets the
        /// list counter and first-element flag, collects all pages, then picks an output path. One
        /// stream is written when splitting is off, or when there is a single page and no
        /// navigation page is wanted; otherwise a navigation page is built if requested, else the
        /// pages are saved as separate parts.
        /// </summary>
        public void Save(DocumentCore document, Stream stream, SaveOptions options)
        {
            Options = (HtmlFlowingSaveOptions)options;
            SourceDocument = document;

            if (Options.CssExportMode == CssExportMode.External)
            {
                InitCssPaths();
            }

            base.InitImagePaths();
            _stylesfooterXCounter = 0;
            _isFirstElementInDocument = true;
            // The result is referenced again only by GC.KeepAlive at the end, which keeps it
            // reachable for the whole export.
            var listItems = SourceDocument.CalculateListItems(); //we need to render <li> items sequentialy

            CollectParts();

            if (SaveOptions().SplitCriteria == HtmlSplitCriteria.None || (_htmlDocumentParts.Count == 1 && !SaveOptions().BuildNavigationPage))
            {
                SaveSingle(stream);
            }
            else if (SaveOptions().BuildNavigationPage)
            {
                SaveWithNavigation(stream);
            }
            else
            {
                SaveSplit(stream);
            }

            GC.KeepAlive(listItems);
        }
    }
}
