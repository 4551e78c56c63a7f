/*
 * Turns a worksheet's page setup and header/footer strings into document elements. GetPageBounds
 * picks a paper size in millimetres, orients it, subtracts values from options.leg() and converts
 * the result to the requested unit; CalculateScale combines those bounds with row and column sizes
 * to choose a print scale for each bf mode. RenderHeaderFooter replaces a token in each non-empty
 * header or footer string, ParseSections splits the string at three markers into right, center and
 * left pieces, and RenderPart turns each piece into a PlaceholderBlock of text runs, page fields,
 * line breaks and an optional picture. The picture list lives in a static field that
 * RenderHeaderFooter sets before parsing, so RenderPart depends on that call having run first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal sealed class HeaderFooterRenderer
{
    /// <summary>
    /// Picture list for the header/footer being rendered; RenderHeaderFooter replaces it at the
    /// start of each call, and RenderPart searches it by key, so it holds whatever the most recent
    /// call stored.
    /// </summary>
    private static List<Mf> images;

    /// <summary>
    /// Returns the area left on the page in the given unit: options.led() picks a size in
    /// millimetres, which is converted to points, reduced by values from options.leg(), and
    /// converted to unit. For A4 the starting size is 210 by 297; when leh() is not SZ.Portrait the
    /// two values trade places.
    /// </summary>
    public static PageMetrics GetPageBounds(MappingOptions options, PageSetupFlag unit)
    {
        double width = 0d;
        double height = 0d;
        // Each named size is stored smaller side first; a led() value that matches no case leaves
        // both at 0, so only the subtractions remain.
        switch (options.led())
        {
            case aQ.A0:
                width = 841d;
                height = 1189d;
                break;
            case aQ.A1:
                width = 594d;
                height = 841d;
                break;
            case aQ.A2:
                width = 420d;
                height = 594d;
                break;
            case aQ.A3:
                width = 297d;
                height = 420d;
                break;
            case aQ.A4:
                width = 210d;
                height = 297d;
                break;
            case aQ.A5:
                width = 148d;
                height = 210d;
                break;
            case aQ.A6:
                width = 105d;
                height = 148d;
                break;
            case aQ.A7:
                width = 74d;
                height = 105d;
                break;
            case aQ.B0:
                width = 1000d;
                height = 1414d;
                break;
            case aQ.B1:
                width = 707d;
                height = 1000d;
                break;
            case aQ.B2:
                width = 500d;
                height = 707d;
                break;
            case aQ.B3:
                width = 353d;
                height = 500d;
                break;
            case aQ.B4:
                width = 250d;
                height = 353d;
                break;
            case aQ.B5:
                width = 176d;
                height = 250d;
                break;
            case aQ.B6:
                width = 125d;
                height = 176d;
                break;
            case aQ.B7:
                width = 88d;
                height = 125d;
                break;
            case aQ.C0:
                width = 917d;
                height = 1297d;
                break;
            case aQ.C1:
                width = 648d;
                height = 917d;
                break;
            case aQ.C2:
                width = 458d;
                height = 648d;
                break;
            case aQ.C3:
                width = 324d;
                height = 458d;
                break;
            case aQ.C4:
                width = 229d;
                height = 324d;
                break;
            case aQ.C5:
                width = 162d;
                height = 229d;
                break;
            case aQ.C6:
                width = 114d;
                height = 162d;
                break;
            case aQ.C7:
                width = 81d;
                height = 114d;
                break;
            case aQ.EnvelopeC5:
                width = 162d;
                height = 229d;
                break;
            case aQ.EnvelopeC6:
                width = 114d;
                height = 162d;
                break;
            case aQ.EnvelopeDL:
                width = 110d;
                height = 220d;
                break;
            case aQ.Executive:
                width = 190d;
                height = 254d;
                break;
            case aQ.Ledger:
                width = 279d;
                height = 432d;
                break;
            case aQ.Legal:
                width = 216d;
                height = 356d;
                break;
            case aQ.Letter:
                width = 216d;
                height = 279d;
                break;
            case aQ.Tabloid:
                width = 279d;
                height = 432d;
                break;
            case aQ.Custom:
                // Custom sizes come from lee() and u() in points and are converted to millimetres,
                // so the shared conversion back to points below treats every case alike.
                width = NumberRounder.Z(options.lee(), PageSetupFlag.Point, PageSetupFlag.Millimeter);
                height = NumberRounder.Z(options.u(), PageSetupFlag.Point, PageSetupFlag.Millimeter);
                break;
        }
        // Only Custom sizes are swapped here, and the leh() choice below still applies afterwards:
        // a Custom 100 by 200 in SZ.Landscape becomes 200 by 100 here, and the width below then
        // starts from the 100.
        if (options.led() == aQ.Custom && options.leh() == SZ.Landscape)
        {
            double swap = width;
            width = height;
            height = swap;
        }
        // In SZ.Portrait the width starts from width, otherwise from height; after conversion to
        // points, leg() values U, b and C are subtracted, and the remainder is converted from
        // points to unit.
        double pageWidth = NumberRounder.Z(NumberRounder.Z(options.leh() == SZ.Portrait ? width : height, PageSetupFlag.Millimeter, PageSetupFlag.Point) - options.leg().U() - options.leg().b() - options.leg().C(), PageSetupFlag.Point, unit);
        // The height starts from the other side and subtracts four leg() values, D, Z, y and u,
        // while the width subtracts three.
        double pageHeight = NumberRounder.Z(NumberRounder.Z(options.leh() == SZ.Portrait ? height : width, PageSetupFlag.Millimeter, PageSetupFlag.Point) - options.leg().D() - options.leg().Z() - options.leg().y() - options.leg().u(), PageSetupFlag.Point, unit);
        return new PageMetrics(pageWidth, pageHeight, unit);
    }

    /// <summary>
    /// Copies leh(), led() and leg() onto page.ikb() through its Z overloads. lee() and u() are
    /// copied only for aQ.Custom, the same case in which GetPageBounds reads them.
    /// </summary>
    public static void WritePageSetup(PrintPage page, MappingOptions options)
    {
        page.ikb().Z(options.leh());
        page.ikb().Z(options.led());
        page.ikb().Z(options.leg());
        if (options.led() == aQ.Custom)
        {
            page.ikb().C(options.lee());
            page.ikb().u(options.u());
        }
    }

    /// <summary>
    /// Chooses the drawing factor from the bf value of options.Z(). Each measuring mode asks
    /// SheetMetrics for sizes at scale 1 and for the page bounds in points. It then divides
    /// page.u() by the summed Item1 values, or page.Z() by the summed Item2 values. A bf value with
    /// no case returns 1.
    /// </summary>
    public static double CalculateScale(MappingOptions options, PrivovanSoft.Excel.ExcelWorksheet worksheet)
    {
        Tuple<Dictionary<int, double>, Dictionary<int, double>> sizes;
        PageMetrics page;
        double scale = 1d;
        double columnsWidth, rowsHeight, widthScale, heightScale;
        switch (options.Z())
        {
            case bf.NoScaling:
                scale = 1d;
                break;
            case bf.Custom:
                // options.C() is used as given, with no clamping.
                scale = options.C();
                break;
            // Takes the smaller ratio so both directions fit. Example: page.u() 500 over columns
            // summing 1000 gives 0.5, and page.Z() 800 over 10 rows summing 400 gives 800 /
            // 400.32, about 2.0, so the scale is 0.5.
            case bf.FitToPage:
                sizes = SheetMetrics.GetRowAndColumnSizes(worksheet, options.lej(), 1d);
                page = GetPageBounds(options, PageSetupFlag.Point);
                // An empty sheet sums to 0, and dividing a positive double by 0 yields positive
                // infinity instead of throwing.
                columnsWidth = sizes.Item1.Sum(pair => pair.Value);
                rowsHeight = sizes.Item2.Sum(pair => pair.Value);
                widthScale = page.u() / columnsWidth;
                // Each row adds 0.032 to the summed height before dividing; the two height-only
                // modes below use the same padding.
                heightScale = page.Z() / (rowsHeight + sizes.Item2.Count * 0.032);
                if (widthScale > heightScale)
                {
                    scale = heightScale;
                }
                else
                {
                    scale = widthScale;
                }
                break;
            // Shrink modes cap the ratio at 1, so a small sheet stays unscaled; the Fit variants
            // keep any ratio and can enlarge.
            case bf.ShrinkToPageWidth:
                sizes = SheetMetrics.GetRowAndColumnSizes(worksheet, options.lej(), 1d);
                page = GetPageBounds(options, PageSetupFlag.Point);
                columnsWidth = sizes.Item1.Sum(pair => pair.Value);
                scale = page.u() / columnsWidth;
                if (scale > 1d)
                {
                    scale = 1d;
                }
                break;
            case bf.FitToPageWidth:
                sizes = SheetMetrics.GetRowAndColumnSizes(worksheet, options.lej(), 1d);
                page = GetPageBounds(options, PageSetupFlag.Point);
                columnsWidth = sizes.Item1.Sum(pair => pair.Value);
                scale = page.u() / columnsWidth;
                break;
            case bf.ShrinkToPageHeight:
                sizes = SheetMetrics.GetRowAndColumnSizes(worksheet, options.lej(), 1d);
                page = GetPageBounds(options, PageSetupFlag.Point);
                rowsHeight = sizes.Item2.Sum(pair => pair.Value);
                scale = page.Z() / (rowsHeight + sizes.Item2.Count * 0.032);
                if (scale > 1d)
                {
                    scale = 1d;
                }
                break;
            case bf.FitToPageHeight:
                sizes = SheetMetrics.GetRowAndColumnSizes(worksheet, options.lej(), 1d);
                page = GetPageBounds(options, PageSetupFlag.Point);
                rowsHeight = sizes.Item2.Sum(pair => pair.Value);
                scale = page.Z() / (rowsHeight + sizes.Item2.Count * 0.032);
                break;
            // Scales for the tallest block between the breaks in worksheet.jlv(), compared with
            // row indexes, and the widest block between the breaks in worksheet.jlw(), compared
            // with column indexes. Each break gives its index through Z(). A value of -1 marks a
            // direction where no block was measured.
            case bf.FitToPageBreaks:
                {
                    sizes = SheetMetrics.GetRowAndColumnSizes(worksheet, options.lej(), 1d);
                    page = GetPageBounds(options, PageSetupFlag.Point);
                    // Counts the rows of the tallest block, which feeds the per-row padding in the
                    // final height ratio.
                    int rowsOnPage = 0;
                    double maxWidth = -1d;
                    double maxHeight = -1d;
                    if (worksheet.jlv().inf() > 0)
                    {
                        int breakIndex = 0;
                        double height = 0d;
                        // Rows are read by dictionary key 0 through Count-1, and a missing key
                        // throws KeyNotFoundException. Example: 8 rows of 10 with breaks at rows 2
                        // and 5 give rows 0-2 (30, rowsOnPage 3), then rows 3-5 (30, not larger),
                        // then the tail 6-7 (20), so maxHeight is 30.
                        for (int row = 0; row < sizes.Item2.Count; row++)
                        {
                            if (row < worksheet.jlv()[breakIndex].Z())
                            {
                                height += sizes.Item2[row];
                            }
                            else
                            {
                                // The break row is added before the block closes, so a break at
                                // row 2 ends a block made of rows 0, 1 and 2.
                                height += sizes.Item2[row];
                                if (maxHeight < height)
                                {
                                    maxHeight = height;
                                    // Only a strictly taller block replaces the count, so among
                                    // equal heights the first block's count stays. The first block
                                    // counts from row 0, later ones from just after the previous
                                    // break.
                                    rowsOnPage = worksheet.jlv()[breakIndex].Z() - (breakIndex == 0 ? 0 : worksheet.jlv()[breakIndex - 1].Z()) + 1;
                                }
                                height = 0d;
                                breakIndex++;
                                // Stops after the last break; the rows below it form a last block.
                                if (breakIndex == worksheet.jlv().inf())
                                {
                                    double tailHeight = 0d;
                                    for (int r = row + 1; r < sizes.Item2.Count; r++)
                                        tailHeight += sizes.Item2[r];
                                    if (maxHeight < tailHeight)
                                    {
                                        maxHeight = tailHeight;
                                        // Count-1-row is the number of rows after the last break
                                        // row.
                                        rowsOnPage = sizes.Item2.Count - 1 - row;
                                    }
                                    break;
                                }
                            }
                        }
                        // A nonzero height means the rows ran out before the next break, so
                        // breakIndex is still below inf(). Example: 8 rows of 10 and one break at
                        // row 12 give 80 + 15 * (12 - 8) = 140, with rowsOnPage 12 + 1 = 13.
                        if (height != 0d)
                        {
                            height += 15 * (worksheet.jlv()[worksheet.jlv().inf() - 1].Z() - sizes.Item2.Count);
                            if (maxHeight < height)
                            {
                                maxHeight = height;
                                rowsOnPage = worksheet.jlv()[breakIndex].Z() - (breakIndex == 0 ? 0 : worksheet.jlv()[breakIndex - 1].Z()) + 1;
                            }
                        }
                    }
                    // Columns use the same walk, but with no count and no padding on the leftover
                    // width.
                    if (worksheet.jlw().inf() > 0)
                    {
                        int breakIndex = 0;
                        double width = 0d;
                        for (int column = 0; column < sizes.Item1.Count; column++)
                        {
                            if (column < worksheet.jlw()[breakIndex].Z())
                            {
                                width += sizes.Item1[column];
                            }
                            else
                            {
                                width += sizes.Item1[column];
                                if (maxWidth < width)
                                {
                                    maxWidth = width;
                                }
                                width = 0d;
                                breakIndex++;
                                if (breakIndex == worksheet.jlw().inf())
                                {
                                    double tailWidth = 0d;
                                    for (int c = column + 1; c < sizes.Item1.Count; c++)
                                        tailWidth += sizes.Item1[c];
                                    if (maxWidth < tailWidth)
                                        maxWidth = tailWidth;
                                    break;
                                }
                            }
                        }
                        // After an early stop width is 0, so this matters only when the columns
                        // ran out before the next break.
                        if (maxWidth < width)
                        {
                            maxWidth = width;
                        }
                    }
                    // A direction left at -1 takes the matching page value instead: page.u() for
                    // the first argument, page.Z() for the second.
                    PageMetrics breaks = new PageMetrics(maxWidth == -1d ? page.u() : maxWidth, maxHeight == -1d ? page.Z() : maxHeight);
                    // Pads with 0.05 per row of the tallest block, against 0.032 per row in the
                    // other height modes; the smaller of the two ratios is returned.
                    heightScale = page.Z() / (breaks.Z() + rowsOnPage * 0.05);
                    widthScale = page.u() / breaks.u();
                    if (widthScale > heightScale)
                    {
                        scale = heightScale;
                    }
                    else
                    {
                        scale = widthScale;
                    }
                    break;
                }
        }
        return scale;
    }

    /// <summary>
    /// RenderPart reads the static list only through GetImages.
    /// </summary>
    private static List<Mf> GetImages() => images;
    private static void SetImages(List<Mf> value) => images = value;

    /// <summary>
    /// Stores headerFooter.m as the picture list, then handles Header, Footer, EvenHeader,
    /// EvenFooter, FirstHeader and FirstFooter in that order. Each non-null, non-empty string has
    /// every occurrence of one string-table token replaced by tokenValue. It is then parsed into
    /// parts under its own QW kind, with hW.Left for text before any marker.
    /// </summary>
    public static void RenderHeaderFooter(nW parts, PrivovanSoft.Excel.ExcelHeaderFooter headerFooter, DocumentContext document, PageMetrics pageSize, double scale, string tokenValue)
    {
        // Must precede parsing, because RenderPart finds pictures through GetImages.
        SetImages(headerFooter.m);

        if (headerFooter.Header != null && headerFooter.Header != string.Empty)
        {
            ParseSections(parts, headerFooter.Header.Replace(StringTable.Z(401799042), tokenValue), QW.Header, pageSize, scale, document, hW.Left);
        }
        if (headerFooter.Footer != null && headerFooter.Footer != string.Empty)
        {
            ParseSections(parts, headerFooter.Footer.Replace(StringTable.Z(401799042), tokenValue), QW.Footer, pageSize, scale, document, hW.Left);
        }

        if (headerFooter.EvenHeader != null && headerFooter.EvenHeader != string.Empty)
        {
            ParseSections(parts, headerFooter.EvenHeader.Replace(StringTable.Z(401799042), tokenValue), QW.EvenHeader, pageSize, scale, document, hW.Left);
        }
        if (headerFooter.EvenFooter != null && headerFooter.EvenFooter != string.Empty)
        {
            ParseSections(parts, headerFooter.EvenFooter.Replace(StringTable.Z(401799042), tokenValue), QW.EvenFooter, pageSize, scale, document, hW.Left);
        }

        if (headerFooter.FirstHeader != null && headerFooter.FirstHeader != string.Empty)
        {
            ParseSections(parts, headerFooter.FirstHeader.Replace(StringTable.Z(401799042), tokenValue), QW.FirstHeader, pageSize, scale, document, hW.Left);
        }
        if (headerFooter.FirstFooter != null && headerFooter.FirstFooter != string.Empty)
        {
            ParseSections(parts, headerFooter.FirstFooter.Replace(StringTable.Z(401799042), tokenValue), QW.FirstFooter, pageSize, scale, document, hW.Left);
        }

    }
    /// <summary>
    /// Splits text at three string-table markers, which are named here R, C and L after the
    /// alignment the code gives each. Right pieces are handled first, then Center, then Left, and
    /// last any text before all markers, which uses the alignment argument. Example: "xLyCzRw"
    /// renders w Right, z Center, y Left, and x with alignment.
    /// </summary>
    private static void ParseSections(nW parts, string text, QW kind, PageMetrics pageSize, double scale, DocumentContext document, hW alignment)
    {
        // Split cuts at every R, but only sections[0] and sections[1] are read, so text after a
        // second R is not rendered.
        string[] sections = text.Split(new string[] { StringTable.Z(401799051) }, StringSplitOptions.None);
        // A piece that still holds a marker is parsed again with this piece's alignment, so its
        // leading text keeps it. Example: "xRyCz" recurses on "yCz", rendering z Center and y
        // Right, and then x gets the caller's alignment.
        if (sections.Length > 1 && sections[1] != string.Empty)
        {
            if (sections[1].Contains(StringTable.Z(401799051)) ||
               sections[1].Contains(StringTable.Z(401799056)) ||
               sections[1].Contains(StringTable.Z(401799065)))
            {
                ParseSections(parts, sections[1], kind, pageSize, scale, document, hW.Right);
            }
            else
            {
                // When parts[kind] is null, a CompositeElement for this kind is created and added
                // so later pieces of the same kind can reuse it; each RenderPart call adds its own
                // block.
                CompositeElement part = parts[kind];
                if (part == null)
                {
                    part = new CompositeElement(document, kind);
                    parts.Add(part);
                }
                RenderPart(part, sections[1], hW.Right, pageSize, scale);

            }
        }

        // C is searched only in the text before the first R; a C after R is handled by the
        // recursion above.
        sections = sections[0].Split(new string[] { StringTable.Z(401799065) }, StringSplitOptions.None);
        if (sections.Length > 1 && sections[1] != string.Empty)
        {
            if (sections[1].Contains(StringTable.Z(401799051)) ||
                sections[1].Contains(StringTable.Z(401799056)) ||
                sections[1].Contains(StringTable.Z(401799065)))
            {
                ParseSections(parts, sections[1], kind, pageSize, scale, document, hW.Center);
            }
            else
            {
                CompositeElement part = parts[kind];
                if (part == null)
                {
                    part = new CompositeElement(document, kind);
                    parts.Add(part);
                }
                RenderPart(part, sections[1], hW.Center, pageSize, scale);
            }
        }


        // L is likewise searched only in the text before the first C.
        sections = sections[0].Split(new string[] { StringTable.Z(401799056) }, StringSplitOptions.None);
        if (sections.Length > 1 && sections[1] != string.Empty)
        {
            if (sections[1].Contains(StringTable.Z(401799051)) ||
                sections[1].Contains(StringTable.Z(401799056)) ||
                sections[1].Contains(StringTable.Z(401799065)))
            {
                ParseSections(parts, sections[1], kind, pageSize, scale, document, hW.Left);
            }
            else
            {
                CompositeElement part = parts[kind];
                if (part == null)
                {
                    part = new CompositeElement(document, kind);
                    parts.Add(part);
                }
                RenderPart(part, sections[1], hW.Left, pageSize, scale);
            }
        }

        // Text before every marker uses the alignment passed in: hW.Left from RenderHeaderFooter,
        // or the enclosing piece's alignment in a recursive call.
        if (sections[0] != string.Empty)
        {
            CompositeElement part = parts[kind];
            if (part == null)
            {
                part = new CompositeElement(document, kind);
                parts.Add(part);
            }
            RenderPart(part, sections[0], alignment, pageSize, scale);
        }
    }

    /// <summary>
    /// Adds one PlaceholderBlock to part and fills it from text. The text is cut once at a
    /// string-table marker into a text piece and a picture piece, and each line of the text piece
    /// becomes runs, page fields and line breaks. When the marker is present, the matching picture,
    /// spacing and the picture piece's lines follow, positioned from alignment and scale.
    /// </summary>
    private static void RenderPart(CompositeElement part, string text, hW alignment, PageMetrics pageSize, double scale)
    {
        PlaceholderBlock page = new PlaceholderBlock(((ElementClone)part).Z());
        part.GetChildren().Add(page);

        page.mom().Z(alignment);
        page.mom().D(false);
        page.mom().t(false);
        page.mom().y(0d);
        page.mom().U(0d);
        page.mom().Z(qZ.Multiple);
        page.mom().u(1d);
        page.mom().y(true);
        // Read once, so both date tokens below come from the same instant.
        System.DateTime Now = System.DateTime.Now;
        // Tabs and carriage returns become spaces, so the \r of a \r\n pair ends each line below
        // as a trailing space. Two string-table tokens are replaced by Now in string-table
        // formats.
        string input = text.Replace('\t', ' ').Replace('\r', ' ').Replace(StringTable.Z(401799078), Now.ToString(StringTable.Z(401841749))).Replace(StringTable.Z(401799087), Now.ToString(StringTable.Z(401669814)));

        String[] section;

        // Only the first occurrence splits. The second piece starts two characters after the
        // marker's start, and later occurrences stay inside it. section.Length is 2 exactly when a
        // picture piece exists.
        if (input.Contains(StringTable.Z(401799092)))
        {
            section = new string[] { input.Substring(0, input.IndexOf(StringTable.Z(401799092))), input.Substring(input.IndexOf(StringTable.Z(401799092)) + 2) };
        }
        else
        {
            section = new string[] { input };
        }

        // Parse the first part.
        {
            string[] s;
            // Consecutive lines are separated by a LineBreak, with none after the last line.
            s = section[0].Split(new char[] { '\n' });
            for (int index = 0; index < s.Length; index++)
            {
                string line = s[index];
                // A line without the marker becomes one run sized 11 times scale; an empty line
                // adds only its separator.
                if (line.Contains(StringTable.Z(401702879)))
                {
                    // '&' starts a code: digits set the font size, a quoted font name is skipped, 'P' and 'N' insert page fields.
                    String block = string.Empty;
                    // foundDigit is set just after '&', foundSize while digits are read, and
                    // foundName while skipping to a closing quote. fontSize restarts at 11 on each
                    // line and carries across later codes in that line.
                    bool foundSize = false;
                    bool foundName = false;
                    bool foundDigit = false;
                    string digit = string.Empty;
                    int fontSize = 11;

                    string s1 = line;
                    for (int i = 0; i < s1.Length; i++)
                    {
                        char u = s1[i];
                        if (foundName)
                        {
                            if (u == '"')
                            {
                                foundName = false;
                            }
                        }
                        else if (foundDigit)
                        {
                            // Example: "Hi&12Hello&P" flushes "Hi" at 11 times scale, reads 12,
                            // and keeps 'H' as text. The next '&' flushes "Hello" at 12 times
                            // scale, and then 'P' adds a Page field.
                            if (u >= '0' && u <= '9')
                            {
                                foundSize = true;
                                digit += u.ToString();
                            }
                            else if (foundSize)
                            {
                                // The first non-digit ends the size and is kept as text unless it
                                // is '&', which starts the next code. A digit
                                // run too long for int makes int.Parse throw OverflowException.
                                // Digits at the end of a line never change the size.
                                foundSize = false;
                                fontSize = int.Parse(digit);
                                digit = string.Empty;
                                // foundDigit stays set here, so "&12&P" sets size 12 and then
                                // reads P as a code.
                                if (u == '&')
                                {
                                    continue;
                                }
                                block += u.ToString();
                                foundDigit = false;
                            }
                            else
                            {
                                // Any other character right after '&' is dropped, and so are the
                                // quote, 'P' and 'N' once they act.
                                if (u == '"')
                                {
                                    foundName = true;
                                }
                                if (u == 'P')
                                {
                                    // Add PageNumber object in the place of 'P' key.
                                    page.Z().Add(new FormField(((ElementClone)part).Z(), PrivovanSoft.Document.FieldType.Page));
                                }
                                if (u == 'N')
                                {
                                    // Add NumPages object in the place of 'N' key.
                                    page.Z().Add(new FormField(((ElementClone)part).Z(), PrivovanSoft.Document.FieldType.NumPages));
                                }
                                foundDigit = false;
                            }
                        }
                        else if (u == '&')
                        {
                            foundDigit = true;
                            // Pending text is flushed at the size in effect before the code is
                            // read, so runs and fields stay in reading order.
                            if (block != string.Empty)
                            {
                                ElementContainer format = new ElementContainer();
                                format.C(fontSize * scale);
                                page.Z().Add(new PlaceholderText(((ElementClone)part).Z(), block, format));
                            }
                            block = string.Empty;
                        }
                        else
                        {
                            block += u.ToString();
                        }
                    }

                    if (block != string.Empty)
                    {
                        ElementContainer format = new ElementContainer();
                        format.C(fontSize * scale);
                        page.Z().Add(new PlaceholderText(((ElementClone)part).Z(), block, format));
                    }
                }
                else if (line != string.Empty)
                {
                    ElementContainer format = new ElementContainer();
                    format.C(11d * scale);
                    PlaceholderText paragraph = new PlaceholderText(((ElementClone)part).Z(), line, format);
                    page.Z().Add(paragraph);
                }

                if (index < s.Length - 1)
                {
                    page.Z().Add(new SeparatorElement(((ElementClone)part).Z(), gc.LineBreak));
                }
            }
        }
        // Parse the second part (picture).
        if (section.Length > 1)
        {
            // Header kinds search one set of three keys and all other kinds another, chosen by
            // alignment. List.Find returns null when nothing matches, and picture is read directly
            // below, so a match must exist.
            Mf picture = null;
            // Take the picture for this position.
            if (part.GetMode() == QW.Header || part.GetMode() == QW.EvenHeader || part.GetMode() == QW.FirstHeader)
            {
                switch (alignment)
                {
                    case hW.Left:
                        picture = GetImages().Find(delegate (Mf item) { return item.Z() == StringTable.Z(401799121); });
                        break;
                    case hW.Right:
                        picture = GetImages().Find(delegate (Mf item) { return item.Z() == StringTable.Z(401799134); });
                        break;
                    case hW.Center:
                        picture = GetImages().Find(delegate (Mf item) { return item.Z() == StringTable.Z(401799143); });
                        break;
                }
            }
            else
            {
                switch (alignment)
                {
                    case hW.Left:
                        picture = GetImages().Find(delegate (Mf item) { return item.Z() == StringTable.Z(401799148); });
                        break;
                    case hW.Right:
                        picture = GetImages().Find(delegate (Mf item) { return item.Z() == StringTable.Z(401799157); });
                        break;
                    case hW.Center:
                        picture = GetImages().Find(delegate (Mf item) { return item.Z() == StringTable.Z(401779765); });
                        break;
                }
            }

            // Starts from MeasureText of the last added element's u() as a string, times 11 and
            // scale, or 0 when the block is empty. Left alignment keeps this value.
            double left = scale * 11 * MeasureText(page.Z().Count > 0 ? ((ElementClone)page.Z().Last()).u().ToString() : string.Empty);
            // If there's a picture, we should make an offset for text in the header/footer.
            double top = (-picture.iwj() + 11) * scale;
            // Left and Center keep Margin; only Right switches to RightMargin.
            iW anchor = iW.Margin;

            // Runs only if the block has content or the picture piece is non-empty. With iwj() 40
            // and scale 1, top is -29, and breaks are added for space 0, 13 and 26, stopping below
            // 40 - 13 = 27.
            if ((page.Z().Count > 0) || (section[1].Length > 0))
            {
                for (double space = 0; space < picture.iwj() * scale - 13; space += 13)
                {
                    page.Z().Add(new SeparatorElement(((ElementClone)part).Z(), gc.LineBreak));
                }

            }

            MemoryStream stream = new MemoryStream();

            // Encodes the picture as PNG into the stream through SkiaSharp, at quality 100.
            picture.iwi().Encode(stream, SkiaSharp.SKEncodedImageFormat.Png, 100);

            Rk image = new Rk(((ElementClone)part).Z(), stream);

            page.Z().Add(image);

            // Appends one string-table piece per 2.38 of iwh(), rounded up. iwh() 10 gives c = 0,
            // 2.38, 4.76, 7.14 and 9.52, so five pieces, added as one run at 11 times scale.
            string width = string.Empty;
            for (double c = 0; c < picture.iwh(); c += 2.38)
            {
                width += StringTable.Z(401677321);
            }
            ElementContainer widthFormat = new ElementContainer();
            widthFormat.C(11d * scale);
            page.Z().Add(new PlaceholderText(((ElementClone)part).Z(), width, widthFormat));

            // section now holds the picture piece's lines, so section[0] in the position math
            // below is its first line, raw codes included.
            section = section[1].Split(new char[] { '\n' });
            for (int index = 0; index < section.Length; index++)
            {
                string line = section[index];
                if (line.Contains(StringTable.Z(401702879)))
                {
                    String block = string.Empty;
                    bool foundSize = false;
                    bool foundName = false;
                    bool foundDigit = false;
                    string digit = string.Empty;
                    int fontSize = 11;

                    string s1 = line;
                    for (int i = 0; i < s1.Length; i++)
                    {
                        char u = s1[i];


                        if (foundName)
                        {
                            if (u == '"')
                            {
                                foundName = false;
                            }
                        }
                        else if (foundDigit)
                        {
                            if (u >= '0' && u <= '9')
                            {
                                foundSize = true;
                                digit += u.ToString();
                            }
                            else if (foundSize)
                            {
                                foundSize = false;
                                fontSize = int.Parse(digit);
                                digit = string.Empty;
                                if (u == '&')
                                {
                                    continue;
                                }
                                block += u.ToString();
                                foundDigit = false;
                            }
                            else
                            {
                                if (u == '"')
                                {
                                    foundName = true;
                                }

                                if (u == 'P')
                                {
                                    // Add PageNumber object in the place of 'P' key.
                                    page.Z().Add(new FormField(((ElementClone)part).Z(), PrivovanSoft.Document.FieldType.Page));
                                }
                                if (u == 'N')
                                {
                                    // Add NumPages object in the place of 'N' key.
                                    page.Z().Add(new FormField(((ElementClone)part).Z(), PrivovanSoft.Document.FieldType.NumPages));
                                }
                                foundDigit = false;
                            }
                        }
                        else if (u == '&')
                        {
                            foundDigit = true;
                            if (block != string.Empty)
                            {
                                ElementContainer format = new ElementContainer();
                                format.C(fontSize * scale);
                                page.Z().Add(new PlaceholderText(((ElementClone)part).Z(), block, format));
                            }
                            block = string.Empty;
                        }
                        else
                        {
                            block += u.ToString();
                        }

                    }

                    if (block != string.Empty)
                    {
                        ElementContainer format = new ElementContainer();
                        format.C(fontSize * scale);
                        page.Z().Add(new PlaceholderText(((ElementClone)part).Z(), block, format));
                    }

                }
                else if (line != string.Empty)
                {
                    ElementContainer format = new ElementContainer();
                    format.C(11d * scale);
                    PlaceholderText paragraph = new PlaceholderText(((ElementClone)part).Z(), line, format);
                    page.Z().Add(paragraph);
                }

                if (index < section.Length - 1)
                {
                    page.Z().Add(new SeparatorElement(((ElementClone)part).Z(), gc.LineBreak));
                }
            }

            // Right alignment offsets the picture from the right margin. Example: iwh() 20, a
            // first line measuring 5 and scale 1 give -(20 + 55) = -75.
            if (alignment == hW.Right)
            {
                anchor = iW.RightMargin;
                left = (-picture.iwh() - MeasureText(section[0]) * 11) * scale;
            }

            if (alignment == hW.Center)
            {
                // Example: pageSize.u() 500, left 0, iwh() 20, a line measuring 5 and scale 1 give
                // (500 - 20 - 55) / 2 = 212.5.
                left = (pageSize.u() + left - picture.iwh() * scale - MeasureText(section[0]) * 11 * scale) / 2;
            }

            // left and top are already scaled, but the box stores iwh() and iwj() unscaled. Size
            // is multiplied by scale only when passed to image.Z, with the horizontal position
            // against anchor and the vertical position against Rj.Paragraph.
            var bounds = new BoundingBox2(left, top, picture.iwh(), picture.iwj());
            image.Z((xk)xk.Z(new jW(bounds.GetLeft(), PageSetupFlag.Point, anchor), new wj(bounds.GetTop(), PageSetupFlag.Point, Rj.Paragraph), new PageMetrics(bounds.GetWidth() * scale, bounds.GetHeight() * scale)));
            (image.lwp() as Ek).Z(DW.InFrontOfText);
        }
    }

    // Sums the character widths of the string.
    private static double MeasureText(string s)
    {
        // The font is looked up by a string-table key on each call. Each char code goes to font.u,
        // and a null result adds 0, so an empty string gives 0. Callers multiply the sum by 11 and
        // scale.
        FontMetrics font = FontMetricsRegistry.Z()[StringTable.Z(401825995)].igz();

        double size = 0;
        for (int i = 0; i < s.Length; i++)
        {
            double? w = font.u((int)s[i]);
            size += w.HasValue ? w.Value : 0d;
        }

        return size;
    }
}
