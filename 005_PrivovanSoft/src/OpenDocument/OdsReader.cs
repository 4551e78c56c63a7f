/*
 * Reads an OpenDocument spreadsheet package into the spreadsheet model through one XML reader
 * type, whose loops run while aspEeDojnO returns true for the name of the enclosing element.
 * Construct reads styles.xml, content.xml, settings.xml and meta.xml in that order. Fonts, named
 * styles, page layouts and master pages go into the shared OdsStyles dictionaries, keyed by name.
 * Content reading then looks them up while it walks each table. Rows and columns get sizes and
 * outline levels, and cells get styles, values, merges, comments, hyperlinks and pictures;
 * pictures that need row and column data are added when their table ends. Settings then set
 * per-sheet view options and panes, links that name a whole sheet are completed once every table
 * exists, and meta.xml fills the document properties.
 */
using cyvera.Spreadsheet;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Security;
using System.Text;

namespace OpenDocument
{
    // Parse ODS format
    internal partial class OdsReader : zJEqv5y9aH4DgN8d7SP.YyuIOwy3Cmd0QaNyBnH
	{
        // Larger repeat counts of rows or columns are reduced
        private const int MaxRepeatCount = 100;

        /// <summary>
        /// When true, Construct creates the extra object, and ReadDocumentProperties later stores
        /// the whole parsed meta.xml document in it. The two places depend on this one flag.
        /// </summary>
        private bool readDocumentProperties;
        /// <summary>
        /// When true, ReadCell ignores office:value-type and builds every value from paragraph
        /// text, as if every cell were a string cell.
        /// </summary>
        private bool calculate;
        /// <summary>
        /// Shared store filled by the style, font and page-layout readers and read by name when
        /// tables, cells, rows, columns and master pages are processed, so it must be complete
        /// before the content part is read.
        /// </summary>
        private OdsStyles styles;
        /// <summary>
        /// Collects internal links whose target may be a bare sheet name; Construct completes them
        /// only after all tables exist.
        /// </summary>
        private SheetHyperlinks sheetHyperlinks;

        /// <summary>
        /// Keyed by the xlink:href of a draw:image, so an image part referenced by several frames
        /// is read from the package once and the same MemoryStream goes to every picture that uses
        /// it.
        /// </summary>
        private Dictionary<string, MemoryStream> pictureStreams;

        /// <summary>
        /// Raised by ReadColumnOrRow to one past the highest start index it sees; a row or column
        /// starting at index 9 makes it at least 10. Rows and columns share this one value.
        /// </summary>
        internal int rowOrColumnEnd;

        /// <summary>
        /// Only stores the two flags and creates empty collections; no part is read until Construct
        /// runs.
        /// </summary>
        public OdsReader(Vq68f2PDO3Yl2VJFIDE.DWxx4rPSxd9qtSCRWTf document, ExcelFile spreadsheet, bool readDocProperties, bool calculate)
			: base(document, spreadsheet)
		{
			styles = new OdsStyles();
			sheetHyperlinks = new SheetHyperlinks();
			pictureStreams = new Dictionary<string, MemoryStream>();

			this.readDocumentProperties = readDocProperties;
			this.calculate = calculate;
		}

		/// <summary>
		/// The call order matters: the content part looks styles up by name, settings look
		/// worksheets up by name, and link completion needs the final list of sheets.
		/// </summary>
		public override void Construct()
		{
            if (readDocumentProperties)
            {
                // Created before any part is read, because ReadDocumentProperties casts
                // HYdsaHpnaf0 back to this type when readDocumentProperties is set.
                rKCO8XycGCYra2Fi8E0.qo4OTNyuaBbOe29sPjr spreadsheetExtra = new rKCO8XycGCYra2Fi8E0.qo4OTNyuaBbOe29sPjr();
                this.rXCy3nA0mn.HYdsaHpnaf0 = spreadsheetExtra;
                this.PrepareSpreadsheetExtra(spreadsheetExtra);
            }

            // Styles come first so that font names, cell styles, page layouts and master pages are
            // in the dictionaries before tables refer to them.
            this.ReadStylesPart();
			// The content part can hold its own automatic styles, which are added to the same
			// dictionaries before the body that uses them.
			this.ReadContentPart();
			// Runs after the content, because sheet settings and the active table select existing
			// worksheets by name.
			this.ReadSettingsPart();
			this.ReadMetaPart();

			// Runs only after every table has been added, since a link may name a sheet that
			// appears later in the document.
			sheetHyperlinks.Resolve(rXCy3nA0mn.Worksheets);
            rXCy3nA0mn.OFhsU2gd47F().K1mzvEChpW();
        }

        #region Styles

        // Parse styles.xml
        // Sections: office:font-face-decls, office:styles, office:automatic-styles, office:master-styles
        private void ReadStylesPart()
		{
            Stream stream = base.Gu6ynHfdUB.GetPart(this.skGyLI8l8g);

			using (fxcGJf2nEAEj4x0LiT.xd8ytNLZ2xj8wj4jPW reader = new fxcGJf2nEAEj4x0LiT.xd8ytNLZ2xj8wj4jPW(stream))
			{
				// Only the four known sections are dispatched; any other child of
				// office:document-styles falls through the switch unread.
				while (reader.aspEeDojnO("office:document-styles"))
				{
                    switch (reader.Name)
					{
						case "office:font-face-decls":
							this.ReadFontFaces(reader);
							break;
						case "office:styles":
							this.ReadOfficeStyles(reader);
							break;
						case "office:automatic-styles":
							this.ReadAutomaticStyles(reader);
							break;

						case "office:master-styles":
							this.ReadMasterStyles(reader);
							break;
					}
				}
			}
		}

		// Parse office:styles
		// Sections: style:default-style, style:style
		private void ReadOfficeStyles(fxcGJf2nEAEj4x0LiT.xd8ytNLZ2xj8wj4jPW reader)
        {
            while (reader.aspEeDojnO("office:styles"))
            {
                switch (reader.Name)
                {
                    case "style:default-style":
                        this.ReadDefaultStyle(reader);
                        break;

                    case "style:style":
                        this.ReadStyle(reader);
                        break;
                }
            }
        }

        // Parse default style
        // Sections: style:text-properties
		private void ReadDefaultStyle(fxcGJf2nEAEj4x0LiT.xd8ytNLZ2xj8wj4jPW reader)
        {
            // The family decides whether this default style matters; only table-cell defaults
            // change the workbook font.
            string familytype = reader.GetAttribute("style:family");
            // Default style for cell must be here only
            if (familytype != null && familytype == "table-cell")
            {
                // Several text-properties elements would each overwrite the default font; the last
                // one read wins.
                while (reader.aspEeDojnO("style:default-style"))
                {
                    if (reader.Name == "style:text-properties")
                    {
                        // A throwaway CellStyle only collects the font from ReadTextProperties;
                        // only its font name and size are kept.
                        CellStyle style = new CellStyle(rXCy3nA0mn);
                        this.ReadTextProperties(reader, style);

                        ExcelFont font = style.Font;
                        // Font name and size are copied into the workbook defaults. Color, weight
                        // and other font settings of this style are dropped.
                        rXCy3nA0mn.DefaultFontName = font.Name;
                        rXCy3nA0mn.DefaultFontSize = font.Size;
                    }
                }
            }
        }

        // Parse office:automatic-styles
        // Sections: style:style, style:page-layout
		private void ReadAutomaticStyles(fxcGJf2nEAEj4x0LiT.xd8ytNLZ2xj8wj4jPW reader)
        {
            // Shared by styles.xml and content.xml; both feed style:style into ReadStyle and page
            // layouts into ReadPageLayout.
            while (reader.aspEeDojnO("office:automatic-styles"))
            {
                switch (reader.Name)
                {
                    case "style:style":
                        this.ReadStyle(reader);
                        break;

                    case "style:page-layout":
                        this.ReadPageLayout(reader);
                        break;
                }
            }
        }

        #region Header/Footer

        // Parse office:master-styles
        // Sections: style:master-page
		private void ReadMasterStyles(fxcGJf2nEAEj4x0LiT.xd8ytNLZ2xj8wj4jPW reader)
        {
            // Master pages read here resolve their page layout lazily, so the layout only has to
            // be in PageLayouts when PrintOptions is first used.
            while (reader.aspEeDojnO("office:master-styles"))
            {
                if (reader.Name == "style:master-page")
                {
                    this.ReadMasterPage(reader);
                }
            }
        }

        // Parse style:master-page element
        // Sections: style:header, style:header-left, style:footer, style:footer-left
		private void ReadMasterPage(fxcGJf2nEAEj4x0LiT.xd8ytNLZ2xj8wj4jPW reader)
        {
            // The name is read with QAVKxETvmQ and becomes the MasterPages key; ReadTable later
            // finds the entry by the master-page-name of a table style.
            string name = AeJcJP7PCWNVR81dpt.pD8LyvjLyKG5DGYj4g.QAVKxETvmQ(reader, "style:name");
            MasterPageStyle masterStyle = new MasterPageStyle(name, styles);
            // Stored as a name only; the PrintOptions property turns it into the ExcelPrintOptions
            // from PageLayouts on each access.
            masterStyle.tIZyeBT22j = reader.GetAttribute("style:page-layout-name");

            // One header/footer object collects every section of this master page and is attached
            // once the loop ends.
            SheetHeaderFooter sheetHeaderFooter = new SheetHeaderFooter();

            while (reader.aspEeDojnO("style:master-page"))
            {
                switch (reader.Name)
                {
                    case "style:header":
                        {
                            string displayAttr = reader.GetAttribute("style:display");
                            // A hidden header undoes the header height that
                            // ApplyHeaderFooterMargins added: with HeaderMargin 2 and TopMargin
                            // 2.5, TopMargin goes back to 2.
                            if (displayAttr == "false")
                            {
                                // Without a header the top margin starts at the header margin.
                                if (masterStyle.PrintOptions != null)
                                {
                                    ExcelPrintOptions options = masterStyle.PrintOptions;
                                    options.TopMargin = options.HeaderMargin;
                                }
                            }
                            else
                            {
                                // Reading stops at the matching end element, so nested regions and
                                // paragraphs are consumed here and never seen by the outer loop.
                                sheetHeaderFooter.Header = ReadHeaderFooter(reader, "style:header");
                            }
                            break;
                        }
                    case "style:header-left":
                        {
                            string displayAttr = reader.GetAttribute("style:display");
                            // A shown left header marks the page as having different odd and even
                            // pages; the left header becomes the even-page header.
                            if (displayAttr != "false")
                            {
                                sheetHeaderFooter.DifferentOddEven = true;
                                sheetHeaderFooter.EvenHeader = ReadHeaderFooter(reader, "style:header-left");
                            }
                            break;
                        }
                    case "style:footer":
                        {
                            string displayAttr = reader.GetAttribute("style:display");
                            // Mirrors the header case: a hidden footer sets BottomMargin back to
                            // FooterMargin, removing the footer height added earlier.
                            if (displayAttr == "false")
                            {
                                // Without a footer the bottom margin starts at the footer margin.
                                if (masterStyle.PrintOptions != null)
                                {
                                    ExcelPrintOptions options = masterStyle.PrintOptions;
                                    options.BottomMargin = options.FooterMargin;
                                }
                            }
                            else
                            {
                                sheetHeaderFooter.Footer = ReadHeaderFooter(reader, "style:footer");
                            }
                            // When an even header was read earlier, the even footer starts as a
                            // copy of the normal footer; a later footer-left can replace it.
                            if (sheetHeaderFooter.DifferentOddEven)
                            {
                                sheetHeaderFooter.EvenFooter = sheetHeaderFooter.Footer;
                            }

                            break;
                        }
                    case "style:footer-left":
                        {
                            string displayAttr = reader.GetAttribute("style:display");
                            if (displayAttr != "false")
                            {
                                if (!sheetHeaderFooter.DifferentOddEven)
                                {
                                    sheetHeaderFooter.DifferentOddEven = true;
                                    sheetHeaderFooter.EvenHeader = sheetHeaderFooter.Footer;
                                }
                                // Text of the footer-left section becomes the even-page footer.
                                sheetHeaderFooter.EvenFooter = ReadHeaderFooter(reader, "style:footer-left");
                            }
                            break;
                        }
                }
            }
            // Attached after the loop so that every section, in any order, lands on the same
            // object.
            masterStyle.HYKyWAbvyy = sheetHeaderFooter;

            // Dictionary.Add throws on a duplicate key, so each master page name must be unique.
            styles.MasterPages.Add(name, masterStyle);
        }

        // Parse text of footer-right or header-right section
        private static string ReadHeaderFooter(fxcGJf2nEAEj4x0LiT.xd8ytNLZ2xj8wj4jPW reader, string endElement)
        {
            // Builds one string from either three regions or plain paragraphs.
            StringBuilder sb = new StringBuilder();
            // cellsCount tracks layout: 0 before any content, 1 once a region has been written, 2
            // after a first plain paragraph.
            int cellsCount = 0;   // zero - no regions yet,
            // 1 - regions have already been read,
            // 2 - no regions, plain paragraphs
            while (reader.aspEeDojnO(endElement))
            {
                switch (reader.Name)
                {
                    // The left region is never preceded by padding, since nothing comes before it
                    // in the line.
                    case "style:region-left":
                        cellsCount = 1;
                        sb.Append(ReadElementText(reader, "style:region-left", " "));
                        break;
                    case "style:region-center":
                        {
                            // Ten spaces separate regions only when an earlier region was written;
                            // a center region without a left one starts the line unpadded.
                            if (cellsCount == 1)
                            {
                                // Separate the center part: "LeftPart          CenterPart          RightPart"
                                sb.Append("          ");
                            }
                            sb.Append(ReadElementText(reader, "style:region-center", " "));
                            cellsCount = 1;
                            break;
                        }
                    case "style:region-right":
                        {
                            // Example: left "A", center "B", right "C" gives "A          B
                            // C", with ten spaces between parts.
                            if (cellsCount == 1)
                            {
                                // Separate the right part: "LeftPart          CenterPart          RightPart"
                                sb.Append("          ");
                            }
                            sb.Append(ReadElementText(reader, "style:region-right", " "));
                            // cellsCount is not changed here, so any region after the right one is
                            // appended with no padding.
                            break;
                        }
                    default:
                        {
                            // Plain paragraphs are joined with a newline: paragraphs "p1" and "p2"
                            // give "p1\np2". The first paragraph only switches cellsCount to 2.
                            if (reader.Name == "text:p")
                            {
                                if (cellsCount == 0)
                                {
                                    cellsCount = 2;
                                }
                                else
                                {
                                    sb.Append('\n');
                                }
                            }
                            // Any other element, including each text:p, has its text read up to
                            // its own end tag with no separator.
                            sb.Append(ReadElementText(reader, reader.Name, ""));
                            break;
                        }
                }
            }
            // An empty string results when the section has no regions or paragraphs with text.
            return sb.ToString();
        }

        // Read single element and return its value
        private static string ReadElementText(fxcGJf2nEAEj4x0LiT.xd8ytNLZ2xj8wj4jPW reader, string endElement, string separator)
        {
            // When seLEF0L6Yx is already true for the end name, there is no content to read and an
            // empty string is returned.
            if (reader.seLEF0L6Yx(endElement))
            {
                return "";
            }

            StringBuilder sb = new StringBuilder();
            bool isFirstParagraph = true;

            // Every node up to the end element is visited, so text inside spans and other nested
            // elements is included in order.
            while (reader.Read() && !reader.seLEF0L6Yx(endElement))
            {
                // The separator goes between paragraphs only, never before the first; paragraphs
                // "a" and "b" with separator " " give "a b".
                if (reader.NodeType == System.Xml.XmlNodeType.Element && reader.Name == "text:p")
                {
                    if (isFirstParagraph)
                    {
                        isFirstParagraph = false;
                    }
                    else
                    {
                        sb.Append(separator);
                    }
                }

                // Any node that carries a value is appended, not only text nodes.
                if (reader.HasValue)
                {
                    sb.Append(reader.Value);
                }
            }

            return sb.ToString();
        }

        #endregion

        // Parse style:page-layout element
        // Sections: style:page-layout-properties, style:header-style, style:footer-style, style:header-footer-properties
		private void ReadPageLayout(fxcGJf2nEAEj4x0LiT.xd8ytNLZ2xj8wj4jPW reader)
        {
            string name = reader.kq3EtjwG2u("style:name");
            ExcelPrintOptions options = new ExcelPrintOptions();

            // Header is the default target, so header-footer-properties seen before any
            // header-style or footer-style set the header height.
            bool changingHeader = true;
            // All four stay zero when the matching elements are missing, so margins then come out
            // as zero.
            double topMargin = 0, bottomMargin = 0, headerHeight = 0, footerHeight = 0;

            while (reader.aspEeDojnO("style:page-layout"))
            {
                switch (reader.Name)
                {
                    case "style:page-layout-properties":
                        {
                            // Top and bottom margins are returned instead of stored, because
                            // ApplyHeaderFooterMargins must combine them with the header and
                            // footer heights.
                            ReadPageLayoutProperties(reader, options, out topMargin, out bottomMargin);
                            break;
                        }

                    case "style:header-style":
                        {
                            // header-style and footer-style only switch the target; the following
                            // header-footer-properties element supplies the height.
                            changingHeader = true;
                            break;
                        }

                    case "style:footer-style":
                        {
                            changingHeader = false;
                            break;
                        }

                    case "style:header-footer-properties":
                        {
                            // A missing fo:min-height counts as 0, so the margin equals the page
                            // margin.
                            double minHeight = ReadLength(reader, "fo:min-height", 0, 0);

                            if (changingHeader)
                                headerHeight = minHeight;
                            else
                                footerHeight = minHeight;
                            break;
                        }
                }
            }

            // Runs after the loop, because the heights may be read after the
            // page-layout-properties element.
            ApplyHeaderFooterMargins(topMargin, bottomMargin, headerHeight, footerHeight, options);

            // Stored by layout name; master pages find the options through
            // MasterPageStyle.PrintOptions, and a duplicate name makes Add throw.
            styles.PageLayouts.Add(name, options);
        }

        // Parse style:page-layout-properties
		private static void ReadPageLayoutProperties(fxcGJf2nEAEj4x0LiT.xd8ytNLZ2xj8wj4jPW reader, ExcelPrintOptions options, out double topMargin, out double bottomMargin)
        {
            string printOrientation = reader.GetAttribute("style:print-orientation");
            if (printOrientation != null)
            {
                // Any orientation value other than "landscape" gives portrait.
                options.Portrait = printOrientation != "landscape";
            }

            string pageWidth = reader.GetAttribute("fo:page-width");
            string pageHeight = reader.GetAttribute("fo:page-height");
            // Paper size is set only when both dimensions are present; GetPaperSize returns 0 for
            // sizes it does not know.
            if (pageWidth != null && pageHeight != null)
            {
                options.PaperSize = GetPaperSize(new ukRrqXyMWGmCS2D1Fgs.D3PhPByYHdWE7S4osJC(pageWidth), new ukRrqXyMWGmCS2D1Fgs.D3PhPByYHdWE7S4osJC(pageHeight));
            }

            // Top and bottom margins default to 0 here, while left and right keep their current
            // value when the attribute is missing.
            topMargin = ReadLength(reader, "fo:margin-top", 0, 0);
            bottomMargin = ReadLength(reader, "fo:margin-bottom", 0, 0);
            options.LeftMargin = ReadLength(reader, "fo:margin-left", options.LeftMargin, 0);
            options.RightMargin = ReadLength(reader, "fo:margin-right", options.RightMargin, 0);

            string pageNumberAttr = reader.GetAttribute("style:first-page-number");
            // "continue" means the numbering runs on, so only an explicit number switches on a
            // start page number.
            if (pageNumberAttr != null && pageNumberAttr != "continue")
            {
                options.UseStartPageNumber = true;
                // Convert.ToInt32 throws FormatException on text that is not a whole number.
                options.StartPageNumber = Convert.ToInt32(pageNumberAttr, CultureInfo.InvariantCulture);
            }

            string printPageOrder = reader.GetAttribute("style:print-page-order");
            if (printPageOrder != null)
            {
                // "ltr" prints pages across in rows; any other value prints down in columns.
                options.PrintPagesInRows = printPageOrder == "ltr";
            }

            string printAttr = reader.GetAttribute("style:print");
            // A print list containing "annotations" switches on both cell notes and notes at the
            // end of the sheet.
            if (printAttr != null && printAttr.Contains("annotations"))
            {
                options.PrintCellNotes = options.PrintNotesSheetEnd = true;
            }

            string scaleToX = reader.GetAttribute("style:scale-to-X");
            string scaleToY = reader.GetAttribute("style:scale-to-Y");
            // Fit-to-pages is set only when both scale attributes are present; X gives the width
            // in pages and Y the height.
            if (scaleToX != null && scaleToY != null)
            {
                options.FitWorksheetHeightToPages = Convert.ToInt32(scaleToY, CultureInfo.InvariantCulture);
                options.FitWorksheetWidthToPages = Convert.ToInt32(scaleToX, CultureInfo.InvariantCulture);
            }
        }

        // Parse a length attribute
        private static double ReadLength(fxcGJf2nEAEj4x0LiT.xd8ytNLZ2xj8wj4jPW reader, string attr, double defaultValue, int converter)
        {
            // The value is parsed by D3PhPByYHdWE7S4osJC and converted with mlgMyx1JrN using the
            // given converter code.
            string value = reader.GetAttribute(attr);
            if (value != null)
            {
                return new ukRrqXyMWGmCS2D1Fgs.D3PhPByYHdWE7S4osJC(value).mlgMyx1JrN(converter);
            }
            // A missing attribute returns defaultValue unchanged, with no conversion.
            return defaultValue;
        }

        // Correct sheet header or footer margin
		private static void ApplyHeaderFooterMargins(double topMargin, double bottomMargin, double headerHeight, double footerHeight, ExcelPrintOptions options)
        {
            // In ODS the header lies inside the page margin.
            // The header starts at the page margin and the header height is added to the top margin.
            options.HeaderMargin = topMargin;
            // Example: margin-top 2 with header height 0.5 gives HeaderMargin 2 and TopMargin 2.5.
            options.TopMargin = topMargin + headerHeight;

            // In ODS the footer lies inside the page margin.
            // The footer starts at the page margin and the footer height is added to the bottom margin.
            options.FooterMargin = bottomMargin;
            // Example: margin-bottom 1.5 with footer height 0.4 gives FooterMargin 1.5 and
            // BottomMargin 1.9.
            options.BottomMargin = bottomMargin + footerHeight;
        }

        #endregion

        #region Style function

        // Parse style:style element
        // Sections: style:text-properties, style:table-cell-properties, style:paragraph-properties,
        // style:table-column-properties, style:table-row-properties, style:table-properties
        private void ReadStyle(fxcGJf2nEAEj4x0LiT.xd8ytNLZ2xj8wj4jPW reader)
        {
            // Name and family together form the dictionary key, so styles of different families
            // may share a name.
            string name = reader.kq3EtjwG2u("style:name");
            string family = reader.kq3EtjwG2u("style:family");

            // dsNyG88Cpm maps the family string to a kind; for an Unknown family nothing is
            // created or stored.
            zJEqv5y9aH4DgN8d7SP.YyuIOwy3Cmd0QaNyBnH.DKU1mMy5hccmBbNZ9QV typeCell = zJEqv5y9aH4DgN8d7SP.YyuIOwy3Cmd0QaNyBnH.dsNyG88Cpm(family);
            if (typeCell == zJEqv5y9aH4DgN8d7SP.YyuIOwy3Cmd0QaNyBnH.DKU1mMy5hccmBbNZ9QV.Unknown)
            {
                return;
            }

            // Holds the parts of one style: the CellStyle in VDFy1bWra1, the row or column
            // properties in LrLyf3vX17, and the table settings in J3ky8lfgN0.
            Oram32yX9tjmQiVpwNI cellStyle = new Oram32yX9tjmQiVpwNI(typeCell);

            // The master page name is kept so ReadTable can give the sheet print options and
            // headers/footers from that master page.
            string styleMaster = reader.GetAttribute("style:master-page-name");
            if (styleMaster != null)
            {
                // J3ky8lfgN0 is created only when needed; ReadTableProperties uses the same lazy
                // pattern, so either may create it first.
                if (cellStyle.J3ky8lfgN0 == null)
                {
                    cellStyle.J3ky8lfgN0 = new jfmHP8ypJMauGp648XL();
                }
                cellStyle.J3ky8lfgN0.pjoy6sk5BX = styleMaster;
            }

            // Used to set style property child elements
            while (reader.aspEeDojnO("style:style"))
            {
                switch (reader.Name)
                {
                    case "style:text-properties":
                        // Text, cell and paragraph properties all write into one CellStyle,
                        // created by whichever of the three comes first.
                        if (cellStyle.VDFy1bWra1 == null)
                        {
                            cellStyle.VDFy1bWra1 = new CellStyle(rXCy3nA0mn);
                        }

                        this.ReadTextProperties(reader, cellStyle.VDFy1bWra1);
                        break;

                    case "style:table-cell-properties":
                        if (cellStyle.VDFy1bWra1 == null)
                        {
                            cellStyle.VDFy1bWra1 = new CellStyle(rXCy3nA0mn);
                        }

                        this.ReadTableCellProperties(reader, cellStyle.VDFy1bWra1);
                        break;

                    case "style:paragraph-properties":
                        if (cellStyle.VDFy1bWra1 == null)
                        {
                            cellStyle.VDFy1bWra1 = new CellStyle(rXCy3nA0mn);
                        }
                        ReadParagraphProperties(reader, cellStyle.VDFy1bWra1);
                        break;

                    case "style:table-column-properties":
                    case "style:table-row-properties":
                        // Rows and columns share one reader; the flag chooses between the
                        // row-height and column-width attribute.
                        cellStyle.LrLyf3vX17 = ReadColumnRowProperties(reader, reader.Name == "style:table-row-properties");
                        break;

                    case "style:table-properties":
                        ReadTableProperties(reader, cellStyle);
                        break;
                }
            }

            // Stored as "family:name"; FindStyle and ReadTable build the same form of key, and a
            // duplicate key makes Add throw.
            styles.Styles.Add(family + ":" + name, cellStyle);
        }

        // Parse style:text-properties element
        // Sections: fo:color, fo:font-weight, fo:font-style, style:text-underline-style, style:text-line-through-style, fo:font-size, style:font-name
        private void ReadTextProperties(fxcGJf2nEAEj4x0LiT.xd8ytNLZ2xj8wj4jPW reader, CellStyle style)
        {
            // Changes go directly into the font of the given style; attributes that are missing
            // leave the current values untouched.
            ExcelFont font = style.Font;

            string fColor = reader.GetAttribute("fo:color");
            if (fColor != null)
            {
                font.Color = ParseColor(fColor);
            }

            string fWeight = reader.GetAttribute("fo:font-weight");
            if (fWeight != null)
            {
                // Keywords map to numeric weights: normal is 400 and bold is 700; any other value
                // such as "600" is parsed as a number.
                if (fWeight == "normal")
                {
                    font.Weight = 400;
                }
                else if (fWeight == "bold")
                {
                    font.Weight = 700;
                }
                else
                {
                    font.Weight = Convert.ToInt32(fWeight, CultureInfo.InvariantCulture);
                }
            }

            string fStyle = reader.GetAttribute("fo:font-style");
            if (fStyle != null)
            {
                // Oblique counts as italic; any other value, such as "normal", switches italic
                // off.
                font.Italic = (fStyle == "italic" || fStyle == "oblique");
            }

            string underlineStyle = reader.GetAttribute("style:text-underline-style");
            if (underlineStyle != null)
            {
                if (underlineStyle == "none")
                {
                    font.UnderlineStyle = UnderlineStyle.None;
                }
                else
                {
                    string underlineWeightAttr = reader.GetAttribute("style:text-underline-width");
                    string underlineTypeAttr = reader.GetAttribute("style:text-underline-type");
                    // Double underline results from a bold width or a double type; for example a
                    // width of "bold" with a single type still gives Double.
                    bool isBoldUnderline = (underlineWeightAttr == "bold") || (underlineTypeAttr == "double");
                    font.UnderlineStyle = isBoldUnderline ? UnderlineStyle.Double : UnderlineStyle.Single;
                }
            }

            string strikeStyle = reader.GetAttribute("style:text-line-through-style");
            if (strikeStyle != null)
            {
                // Any line-through style other than "none" turns strikeout on, whatever its line
                // shape.
                font.Strikeout = (strikeStyle != "none");
            }

            string fSize = reader.GetAttribute("fo:font-size");
            if (fSize != null)
            {
                // The converted size is cut to a whole number by the int cast, so any fraction is
                // dropped, not rounded.
                font.Size = (int)new ukRrqXyMWGmCS2D1Fgs.D3PhPByYHdWE7S4osJC(fSize).mlgMyx1JrN(6);
            }

            string styleName = reader.GetAttribute("style:font-name");
            if (styleName != null)
            {
                // The name is a key into font faces read from office:font-face-decls; the indexer
                // throws KeyNotFoundException if the face was not declared.
                font.Name = styles.FontFamilies[styleName];
            }
        }

        // Parse style:table-cell-properties element
        // Sections: style:vertical-align, style:direction, fo:background-color, borders, fo:wrap-option,
        // style:rotation-angle, style:cell-protect, style:shrink-to-fit
        private CellStyle ReadTableCellProperties(fxcGJf2nEAEj4x0LiT.xd8ytNLZ2xj8wj4jPW reader, CellStyle style)
        {
            // Only top, middle and bottom are mapped; any other value leaves the vertical
            // alignment as it was.
            string vAlign = reader.GetAttribute("style:vertical-align");
            if (vAlign != null)
            {
                switch (vAlign)
                {
                    case "top":
                        style.VerticalAlignment = VerticalAlignmentStyle.Top;
                        break;
                    case "middle":
                        style.VerticalAlignment = VerticalAlignmentStyle.Center;
                        break;
                    case "bottom":
                        style.VerticalAlignment = VerticalAlignmentStyle.Bottom;
                        break;
                }
            }

            string direction = reader.GetAttribute("style:direction");
            if (direction != null)
            {
                // Only "ttb" gives vertical text; any other direction clears it.
                style.IsTextVertical = (direction == "ttb");
            }

            string backColor = reader.GetAttribute("fo:background-color");
            // "transparent" leaves the fill alone; any other value must be a color that ParseColor
            // accepts, which starts with '#'.
            if (backColor != null && backColor != "transparent")
            {
                style.FillPattern.SetSolid(ParseColor(backColor));
            }

            // Borders come from attributes of this same element.
            ReadBorders(reader, style);

            string wrapOptionAttr = reader.GetAttribute("fo:wrap-option");
            if (wrapOptionAttr != null)
            {
                // Only "wrap" turns wrapping on; any other value turns it off.
                style.WrapText = wrapOptionAttr == "wrap";
            }

            string rotationAngle = reader.GetAttribute("style:rotation-angle");
            if (rotationAngle != null)
            {
                // Mapping examples: 45 stays 45, 135 becomes 90, 200 becomes -90, 315 becomes -45,
                // and 180 becomes 90.
                int angle = Convert.ToInt32(rotationAngle, CultureInfo.InvariantCulture);

                // ODS angles go from 0 to 359; the spreadsheet model accepts -90 to 90.
                if (angle >= 270)
                {
                    style.Rotation = angle - 360;
                }
                else if (angle > 180)
                {
                    style.Rotation = -90;
                }
                else if (angle > 90)
                {
                    style.Rotation = 90;
                }
                else
                {
                    style.Rotation = angle;
                }
            }

            // Possible values: none, hidden-and-protected, protected, formula-hidden, "protected formula-hidden"
            string cProtect = reader.GetAttribute("style:cell-protect");
            // Each protection value is matched as a whole string or by the words it contains.
            if (cProtect != null)
            {
                if (cProtect == "none")
                {
                    style.FormulaHidden = style.Locked = false;
                }

                if (cProtect == "hidden-and-protected")
                {
                    style.FormulaHidden = style.Locked = true;
                }

                else
                {
                    style.FormulaHidden = style.Locked = false;

                    // The else branch handles combined values by substring: "protected
                    // formula-hidden" sets both flags, "formula-hidden" sets only FormulaHidden.
                    if (cProtect.Contains("protected"))
                    {
                        style.Locked = true;
                    }

                    if (cProtect.Contains("formula-hidden"))
                    {
                        style.FormulaHidden = true;
                    }
                }
            }

            string shrinkToFit = reader.GetAttribute("style:shrink-to-fit");
            if (shrinkToFit != null)
            {
                // Convert.ToBoolean accepts "true" or "false" in any letter case and throws
                // FormatException on anything else.
                style.ShrinkToFit = Convert.ToBoolean(shrinkToFit, CultureInfo.InvariantCulture);
            }

            return style;
        }

        // Parse style:paragraph-properties element
        // Sections: fo:text-align, fo:margin-left
        private static CellStyle ReadParagraphProperties(fxcGJf2nEAEj4x0LiT.xd8ytNLZ2xj8wj4jPW reader, CellStyle style)
        {
            string hAlignment = reader.GetAttribute("fo:text-align");
            if (hAlignment != null)
            {
                // start and left map to Left, end and right to Right; unknown values leave the
                // alignment unchanged.
                switch (hAlignment)
                {
                    case "start":
                    case "left":
                        style.HorizontalAlignment = HorizontalAlignmentStyle.Left;
                        break;
                    case "center":
                        style.HorizontalAlignment = HorizontalAlignmentStyle.Center;
                        break;
                    case "end":
                    case "right":
                        style.HorizontalAlignment = HorizontalAlignmentStyle.Right;
                        break;
                    case "justify":
                        style.HorizontalAlignment = HorizontalAlignmentStyle.Justify;
                        break;
                    default:
                        break;
                }
            }

            string mLeft = reader.GetAttribute("fo:margin-left");
            if (mLeft != null)
            {
                // The left margin becomes the indent after conversion with mlgMyx1JrN(7), cut to a
                // whole number.
                style.Indent = (int)(new ukRrqXyMWGmCS2D1Fgs.D3PhPByYHdWE7S4osJC(mLeft).mlgMyx1JrN(7));
            }

            return style;
        }

        // Parse style:table-properties element
        // Sections: table:display
        private static void ReadTableProperties(fxcGJf2nEAEj4x0LiT.xd8ytNLZ2xj8wj4jPW reader, Oram32yX9tjmQiVpwNI style)
        {
            // Only table:display is read; ReadTable turns it into sheet visibility, with false
            // giving a hidden sheet.
            string displayAttr = reader.GetAttribute("table:display");
            if (displayAttr != null)
            {
                if (style.J3ky8lfgN0 == null)
                {
                    style.J3ky8lfgN0 = new jfmHP8ypJMauGp648XL();
                }

                // Convert.ToBoolean throws FormatException on values other than true or false.
                style.J3ky8lfgN0.mV4yPHWZOi = Convert.ToBoolean(displayAttr, CultureInfo.InvariantCulture);
            }
        }

        // Parse style:table-column-properties or style:table-row-properties element
        private static zJEqv5y9aH4DgN8d7SP.YyuIOwy3Cmd0QaNyBnH.GKlnPrykUSgxbTaU7A6 ReadColumnRowProperties(fxcGJf2nEAEj4x0LiT.xd8ytNLZ2xj8wj4jPW reader, bool isRow)
        {
            // A new object is made for each element, so a style keeps only the last row or column
            // properties it contains.
            zJEqv5y9aH4DgN8d7SP.YyuIOwy3Cmd0QaNyBnH.GKlnPrykUSgxbTaU7A6 item = new zJEqv5y9aH4DgN8d7SP.YyuIOwy3Cmd0QaNyBnH.GKlnPrykUSgxbTaU7A6();
            string fakeAttribute = isRow ? "style:row-height" : "style:column-width";
            // The length is kept unconverted; ReadColumnOrRow converts it with different codes for
            // rows and columns.
            string width = reader.GetAttribute(fakeAttribute);

            if (width != null)
            {
                item.Ykyy7yoxKa = new ukRrqXyMWGmCS2D1Fgs.D3PhPByYHdWE7S4osJC(width);
            }

            string breakBefore = reader.GetAttribute("fo:break-before");
            // Only the value "page" sets the break flag; other values leave it false.
            if (breakBefore == "page")
            {
                item.rWHyS43xIy = true;
            }

            return item;
        }

        // Parse border attributes of style:table-cell-properties
        // Sections: fo:border, fo:border-left, fo:border-top, fo:border-right, fo:border-bottom, style:diagonal-tl-br, style:diagonal-bl-tr
        private static void ReadBorders(fxcGJf2nEAEj4x0LiT.xd8ytNLZ2xj8wj4jPW reader, CellStyle style)
        {
            // One fo:border value sets all four outside borders alike, and then the per-side
            // attributes are not read.
            string borderTopAttr = reader.GetAttribute("fo:border");
            if (borderTopAttr != null && borderTopAttr != "none")
            {
                style.Borders.SetBorders(MultipleBorders.Outside, GetBorderColor(borderTopAttr), GetBorderLineStyle(borderTopAttr));
            }
            else
            {
                SetBorder(style, IndividualBorder.Top, reader.GetAttribute("fo:border-top"));
                SetBorder(style, IndividualBorder.Bottom, reader.GetAttribute("fo:border-bottom"));
                SetBorder(style, IndividualBorder.Left, reader.GetAttribute("fo:border-left"));
                SetBorder(style, IndividualBorder.Right, reader.GetAttribute("fo:border-right"));
            }

            // Diagonals are read in both branches, since fo:border does not cover them.
            SetBorder(style, IndividualBorder.DiagonalUp, reader.GetAttribute("style:diagonal-bl-tr"));
            SetBorder(style, IndividualBorder.DiagonalDown, reader.GetAttribute("style:diagonal-tl-br"));
        }

        // Sets cell border
        private static void SetBorder(CellStyle style, IndividualBorder borderType, string attribute)
        {
            // Missing or "none" leaves the border unchanged; other values need the "width style
            // color" form the helpers split.
            if (attribute != null && attribute != "none")
            {
                CellBorder border = style.Borders[borderType];
                border.LineStyle = GetBorderLineStyle(attribute);
                border.LineColor = GetBorderColor(attribute);
            }
        }

        // Return border style
        private static LineStyle GetBorderLineStyle(string attribute)
        {
            // Example: "0.06pt double #000000" splits into width, style and color, giving
            // DoubleLine; any other style gives Thin. Fewer than two parts throws.
            if (attribute.Split(' ')[1] == "double")
            {
                return LineStyle.DoubleLine;
            }

            return LineStyle.Thin;
        }

        // Return border color
        private static Color GetBorderColor(string attribute)
        {
            // The third space-separated part is the color; in "0.06pt solid #ff0000" that is
            // "#ff0000".
            return ParseColor(attribute.Split(' ')[2]);
        }

        #endregion

        #region Macro function

        // Parse "office:font-face-decls" element
        // Sections: style:font-face
        private void ReadFontFaces(fxcGJf2nEAEj4x0LiT.xd8ytNLZ2xj8wj4jPW reader)
        {
            while (reader.aspEeDojnO("office:font-face-decls"))
            {
                if (reader.Name == "style:font-face")
                {
                    string name = reader.GetAttribute("style:name");
                    string fontFamily = reader.GetAttribute("svg:font-family");
                    // Quotes are stripped only when the value has at least two characters and both
                    // ends are quote characters, so "'My Font'" becomes My Font.
                    if (fontFamily != null && fontFamily.Length > 1)
                    {
                        // Remove single and double quotes
                        if (fontFamily[0] == '\'' || fontFamily[0] == '"')
                        {
                            if (fontFamily[fontFamily.Length - 1] == '\'' || fontFamily[fontFamily.Length - 1] == '"')
                            {
                                fontFamily = fontFamily.Substring(1, fontFamily.Length - 2);
                            }
                        }
                    }

                    // A face without a name or family is skipped; a repeated name makes
                    // Dictionary.Add throw.
                    if (name != null && fontFamily != null)
                    {
                        styles.FontFamilies.Add(name, fontFamily);
                    }
                }
            }
        }

        // Return cell, row or column style
        private zJEqv5y9aH4DgN8d7SP.YyuIOwy3Cmd0QaNyBnH.Oram32yX9tjmQiVpwNI GetElementStyle(fxcGJf2nEAEj4x0LiT.xd8ytNLZ2xj8wj4jPW reader, zJEqv5y9aH4DgN8d7SP.YyuIOwy3Cmd0QaNyBnH.DKU1mMy5hccmBbNZ9QV family)
        {
            // Returns null when the element names no style, so callers must test for null.
            string styleName = reader.GetAttribute("table:style-name");
            if (styleName != null)
            {
                return FindStyle(family, styleName);
            }

            return null;
        }

        // Return row or column default cell style
        private zJEqv5y9aH4DgN8d7SP.YyuIOwy3Cmd0QaNyBnH.Oram32yX9tjmQiVpwNI GetDefaultCellStyle(fxcGJf2nEAEj4x0LiT.xd8ytNLZ2xj8wj4jPW reader)
        {
            // A missing default-cell-style-name yields null through FindStyle.
            string styleName = reader.GetAttribute("table:default-cell-style-name");
            return FindStyle(zJEqv5y9aH4DgN8d7SP.YyuIOwy3Cmd0QaNyBnH.DKU1mMy5hccmBbNZ9QV.Cell, styleName);
        }

        // Return element style as Style
        private zJEqv5y9aH4DgN8d7SP.YyuIOwy3Cmd0QaNyBnH.Oram32yX9tjmQiVpwNI FindStyle(zJEqv5y9aH4DgN8d7SP.YyuIOwy3Cmd0QaNyBnH.DKU1mMy5hccmBbNZ9QV family, string styleName)
        {
            if (styleName != null)
            {
                // LQhybusC4U turns the family back into the prefix ReadStyle stored, so for
                // example a cell style "ce1" is looked up under that prefix plus ":ce1".
                return styles.Styles[zJEqv5y9aH4DgN8d7SP.YyuIOwy3Cmd0QaNyBnH.LQhybusC4U(family) + ":" + styleName];
            }

            return null;
        }
        #endregion

        #region Content

        // Parse content.xml
        // Sections: office:body, office:automatic-styles
        private void ReadContentPart()
        {
			// The content part is read in one pass; its automatic styles precede the body in this
			// loop.
			Stream stream = base.Gu6ynHfdUB.GetPart(this.SIIyl4JOrv);

			using (fxcGJf2nEAEj4x0LiT.xd8ytNLZ2xj8wj4jPW reader = new fxcGJf2nEAEj4x0LiT.xd8ytNLZ2xj8wj4jPW(stream))
			{
				while (reader.aspEeDojnO("office:document-content"))
				{
                    switch (reader.Name)
					{
						case "office:automatic-styles":
							this.ReadAutomaticStyles(reader);

							break;

						case "office:body":
							this.ReadBody(reader);

							break;
					}
				}
			}
		}

		// Parse office:body
		// Sections: office:spreadsheet, table:table, table:named-expressions
		private void ReadBody(fxcGJf2nEAEj4x0LiT.xd8ytNLZ2xj8wj4jPW reader)
        {
            // ReadSpreadsheet reads only attributes, so the table:table and
            // table:named-expressions elements inside office:spreadsheet are met by this same
            // loop.
            while (reader.aspEeDojnO("office:body"))
            {
                switch (reader.Name)
                {
                    case "office:spreadsheet":
                        this.ReadSpreadsheet(reader);
                        break;

                    case "table:table":
                        this.ReadTable(reader);
                        break;

                    case "table:named-expressions":
                        this.ReadNamedExpressions(reader);
                        break;
                }
            }
        }

        // Parse "office:spreadsheet" element
        // https://docs.oasis-open.org/office/v1.2/os/OpenDocument-v1.2-os-part1.html#__RefHeading__1420556_253892949
        private void ReadSpreadsheet(fxcGJf2nEAEj4x0LiT.xd8ytNLZ2xj8wj4jPW reader)
        {
            string protectedAttr = reader.GetAttribute("table:structure-protected");
            if (protectedAttr != null)
            {
                // Protection of the workbook structure is taken from the attribute;
                // Convert.ToBoolean throws on values other than true or false.
                rXCy3nA0mn.Protected = Convert.ToBoolean(protectedAttr, CultureInfo.InvariantCulture);
            }
        }

        // Parse "table:table" element
		private void ReadTable(fxcGJf2nEAEj4x0LiT.xd8ytNLZ2xj8wj4jPW reader)
        {
            // The sheet is added before the count check, so it exists in the collection even when
            // its content is not read.
            string worksheetName = reader.kq3EtjwG2u("table:name");
            ExcelWorksheet worksheet = rXCy3nA0mn.Worksheets.Add(worksheetName);

            // Max sheet count - 5
            if (rXCy3nA0mn.Worksheets.Count > 5)
            {
                return;
            }

            string table = reader.GetAttribute("table:style-name");
            if (table != null)
            {
                // Table styles are stored with the "table:" prefix; the indexer throws if the
                // named style was not read.
                Oram32yX9tjmQiVpwNI style = styles.Styles["table:" + table];
                if (style.J3ky8lfgN0 != null)
                {
                    // Visibility is taken from the table:display value stored by
                    // ReadTableProperties.
                    worksheet.Visibility = style.J3ky8lfgN0.mV4yPHWZOi ? SheetVisibility.Visible : SheetVisibility.Hidden;

                    if (style.J3ky8lfgN0.pjoy6sk5BX != null)
                    {
                        // The master page gives the sheet its print options and headers/footers; a
                        // master page name not in the dictionary makes the indexer throw.
                        MasterPageStyle momaster = styles.MasterPages[style.J3ky8lfgN0.pjoy6sk5BX];
                        worksheet.ekBU6OY42y = momaster.PrintOptions;
                        worksheet.HeadersFooters = momaster.HYKyWAbvyy;
                    }
                }
            }

            string protectedAttr = reader.GetAttribute("table:protected");
            if (protectedAttr != null)
            {
                worksheet.Protected = Convert.ToBoolean(protectedAttr, CultureInfo.InvariantCulture);
            }

            // The print range is parsed by IhWAIvyj2InPg2CRWtX and stored as a sheet-level named
            // range called _xlnm.Print_Area.
            string printRanges = reader.GetAttribute("table:print-ranges");
            if (printRanges != null)
            {
                // Print area
                zJEqv5y9aH4DgN8d7SP.YyuIOwy3Cmd0QaNyBnH.IhWAIvyj2InPg2CRWtX printArea = new zJEqv5y9aH4DgN8d7SP.YyuIOwy3Cmd0QaNyBnH.IhWAIvyj2InPg2CRWtX(printRanges);
                worksheet.NamedRanges.Add("_xlnm.Print_Area", worksheet.Cells.GetSubrange(printArea.gTUMgnY1Ut(), printArea.A5eME3IHjk()), false);
            }

            // Empty worksheet
            if (reader.IsEmptyElement)
            {
                return;
            }

            // Pictures that need the final row and column layout are collected here and added
            // after the table has been read.
            List<DelayedPicture> delayedPictureCollection = new List<DelayedPicture>();

            // rowsRepeat holds the repeat count of the latest row, so cells know which rows they
            // belong to.
            int columnIndex = 0, rowIndex = 0, rowsRepeat = 1;
            // Header start and end stay -1 unless the matching header element is found; -1 means
            // no print titles for that direction.
            int columnHeaderEnd = -1, rowHeaderEnd = -1;
            int columnHeaderStart = -1, rowHeaderStart = -1;
            // groupLevel counts the row and column groups still open and becomes the outline level
            // of the rows and columns inside them.
            int groupLevel = 0;

            // The reader is advanced by hand until a node named table:table appears, which ends
            // this table.
            while (reader.Read() && reader.Name != "table:table")
            {
                if (reader.NodeType == System.Xml.XmlNodeType.Element)
                {
                    switch (reader.Name)
                    {
                        // Shapes that belong to the sheet rather than a cell are read here and
                        // always deferred, since they carry no cell anchor.
                        case "table:shapes":
                            this.ReadShapes(reader, worksheet, delayedPictureCollection);
                            break;

                        case "table:table-column":
                            // Column indexes add up across all column elements; the repeat count
                            // returned moves the index past repeated columns.
                            columnIndex += ReadColumnOrRow(reader, false, worksheet.Columns, worksheet.VerticalPageBreaks, columnIndex, groupLevel);
                            break;

                        case "table:table-row":
                            // rowIndex is advanced past the row at once, and the column index
                            // restarts for the row's cells.
                            rowsRepeat = ReadColumnOrRow(reader, true, worksheet.Rows, worksheet.HorizontalPageBreaks, rowIndex, groupLevel);
                            rowIndex += rowsRepeat;
                            columnIndex = 0;
                            break;

                        case "table:table-cell":
                            // Cells are read only while rowIndex is at most kCDsaRTWFPJ minus
                            // F2Psa5uFj9D; past that only the column counter advances.
                            if (rowIndex <= rXCy3nA0mn.kCDsaRTWFPJ - rXCy3nA0mn.F2Psa5uFj9D)
                            {
                                // Because rowIndex was already advanced, the cell covers rows
                                // rowIndex-rowsRepeat to rowIndex-1. Example: a row at 4 repeated
                                // 3 times gives rows 4 to 6.
                                columnIndex += ReadCell(reader, worksheet, rowIndex - rowsRepeat, rowIndex - 1, columnIndex, delayedPictureCollection);
                            }
                            else
                            {
                                columnIndex += AeJcJP7PCWNVR81dpt.pD8LyvjLyKG5DGYj4g.d2fKLpTKo4(reader, "table:number-columns-repeated", 1);
                            }

                            break;

                        case "table:covered-table-cell":
                            // Cells hidden under a merge hold no data of their own but still take
                            // column positions.
                            columnIndex += AeJcJP7PCWNVR81dpt.pD8LyvjLyKG5DGYj4g.d2fKLpTKo4(reader, "table:number-columns-repeated", 1);
                            break;

                        case "table:table-column-group":
                            // Opening a group marks the column just before it as collapsed, and
                            // only when at least two columns precede it.
                            if (columnIndex > 1)
                            {
                                worksheet.Columns[columnIndex - 1].Collapsed = true;
                            }

                            groupLevel++;
                            break;

                        case "table:table-row-group":
                            // Same rule for rows: the row before the group is marked collapsed
                            // once at least two rows precede it.
                            if (rowIndex > 1)
                            {
                                worksheet.Rows[rowIndex - 1].Collapsed = true;
                            }

                            groupLevel++;
                            break;

                        case "table:table-header-columns":
                            // Header start is the first index after the preceding columns, taken
                            // before the header columns are read.
                            columnHeaderStart = columnIndex;
                            break;

                        case "table:table-header-rows":
                            rowHeaderStart = rowIndex;
                            break;
                    }
                }
                else if (reader.NodeType == System.Xml.XmlNodeType.EndElement)
                {
                    switch (reader.Name)
                    {
                        case "table:table-column-group":
                        case "table:table-row-group":
                            // Closing either kind of group lowers the shared level, so rows and
                            // columns nest in one counter.
                            groupLevel--;
                            break;

                        // Example: header columns occupying indexes 0 and 1 leave columnIndex at
                        // 2, so the end becomes 1.
                        case "table:table-header-columns":
                            // Cause 0 index
                            columnHeaderEnd = columnIndex - 1;
                            break;

                        // Example: one header row at index 0 leaves rowIndex at 1, so the end
                        // becomes 0.
                        case "table:table-header-rows":
                            // Cause 0 index
                            rowHeaderEnd = rowIndex - 1;
                            break;
                    }
                }
            }

            string globalHeader = "";
            // Re6yFGgJuw turns the sheet name into the form used before "!" in the references
            // below.
            string globalSheet = pKtB7syGa0NucePpHoA.Re6yFGgJuw(worksheet.Name);
            if (columnHeaderStart != -1)
            {
                // Example: header columns 0 to 1 give a reference of the form sheet!$A:$B.
                globalHeader = globalSheet + "!$" + ExcelColumnCollection.ColumnIndexToName(columnHeaderStart) + ":$" + ExcelColumnCollection.ColumnIndexToName(columnHeaderEnd);
            }

            if (rowHeaderStart != -1)
            {
                if (!string.IsNullOrEmpty(globalHeader))
                {
                    globalHeader += ",";
                }

                // Index from 1
                globalHeader += globalSheet + "!$" + (rowHeaderStart + 1).ToString(CultureInfo.InvariantCulture) + ":$" + (rowHeaderEnd + 1).ToString(CultureInfo.InvariantCulture);
            }

            if (!string.IsNullOrEmpty(globalHeader))
            {
                // The print titles name is scoped to the sheet just added, which is the last one
                // in the collection.
                rXCy3nA0mn.DefinedNames.AddDefinedName("_xlnm.Print_Titles", globalHeader, rXCy3nA0mn.Worksheets.Count - 1);
            }

            foreach (DelayedPicture pictureItem in delayedPictureCollection)
            {
                // Pictures without an anchor are placed by their rectangle; anchored ones get an
                // end cell computed from their size.
                if (pictureItem.Anchor == null)
                {
                    worksheet.Pictures.Add(pictureItem.PictureStream, pictureItem.Bounds, pictureItem.Format);
                }
                else
                {
                    // Done after the whole table is read, so FindEndPosition walks rows and
                    // columns that already hold their final data.
                    AnchorCell anchor = GetPictureEndAnchor(pictureItem.Anchor, pictureItem.Bounds.Width, pictureItem.Bounds.Height);
                    worksheet.Pictures.Add(pictureItem.PictureStream, PositioningMode.Move, pictureItem.Anchor, anchor, pictureItem.Format);
                }
            }

            // Reset row and column styles; cells already carry their styles.
            for (int row = 0; row < worksheet.Rows.Count; row++)
            {
                // ReadCell has already copied row and column styles into the cells, so the row and
                // column styles are reset to plain new ones.
                worksheet.Rows[row].Style = new CellStyle(rXCy3nA0mn);
            }

            for (int col = 0; col < worksheet.Columns.Count; col++)
            {
                worksheet.Columns[col].Style = new CellStyle(rXCy3nA0mn);
            }
        }

        // Calculate the end anchor of a picture
        private static AnchorCell GetPictureEndAnchor(AnchorCell anchor, int pictureWidth, int pictureHeight)
        {
            // The sheet is reached through the anchor column, so the anchor must belong to a sheet
            // in the workbook.
            ExcelWorksheet param = anchor.Column.Parent.Parent;
            ExcelColumnCollection columns = param.Columns;
            ExcelRowCollection rows = param.Rows;

            // The start offset inside the anchor column is added to the picture width, so the end
            // is measured from the column's left edge.
            FindEndPosition(pictureWidth + (int)new ukRrqXyMWGmCS2D1Fgs.D3PhPByYHdWE7S4osJC(anchor.ColumnOffset, 9).mlgMyx1JrN(3), columns, anchor.Column.Index, 270d, 16384, out int columnNumber, out int columnOffset);
            // Same for height: the row offset is added before walking down the rows from the
            // anchor row.
            FindEndPosition(pictureHeight + (int)new ukRrqXyMWGmCS2D1Fgs.D3PhPByYHdWE7S4osJC(anchor.RowOffset, 9).mlgMyx1JrN(3), rows, anchor.Row.Index, 592d, 1048576, out int rowNumber, out int rowOffset);

            // The end anchor points to the found column and row, with the remainder as offsets
            // inside them.
            return new AnchorCell(columns[columnNumber], rows[rowNumber], columnOffset, rowOffset);
        }

        /// <summary>
        /// Walks items from fromIndex, adding their scaled sizes until the next item would reach
        /// the target, and returns that item with the rest as offset.
        /// </summary>
        private static void FindEndPosition(int pictureDimensionSize, ExcelRowColumnCollectionBase dimensionLengthCollection, int fromIndex, double dimensionDefaultSize, int dimensionLengthMaxIndex, out int endIndex, out int endOffset)
        {
            int offsetFromStart = 0;
            ukRrqXyMWGmCS2D1Fgs.D3PhPByYHdWE7S4osJC pixel = new ukRrqXyMWGmCS2D1Fgs.D3PhPByYHdWE7S4osJC(pictureDimensionSize, 3);
            // Rows and columns use different conversion codes, then the value is multiplied by the
            // default size.
            int targetSize = (int)(pixel.mlgMyx1JrN((dimensionLengthCollection is ExcelRowCollection) ? 6 : 8) * dimensionDefaultSize);
            // Example: target 1000 with items of size 400 gives 400, then 800, then stops at the
            // third item, so endIndex is fromIndex+2 and the offset 200.
            for (endIndex = fromIndex; endIndex < dimensionLengthMaxIndex; endIndex++)
            {
                int itemSize = dimensionLengthCollection.cXYDbn2MIlI(endIndex).wF2DbhBiboR() * (int)dimensionDefaultSize;
                // The test uses >=, so a picture ending exactly on a boundary ends in the next
                // item with an offset equal to that item's full size.
                if (offsetFromStart + itemSize >= targetSize)
                {
                    break;
                }
                offsetFromStart += itemSize;
            }

            // If the loop reaches the maximum index, endIndex equals that maximum and the offset
            // holds what is left of the target.
            endOffset = targetSize - offsetFromStart;
        }

        // Parse table:shapes element
        // Sections: draw:frame
        private void ReadShapes(fxcGJf2nEAEj4x0LiT.xd8ytNLZ2xj8wj4jPW reader, ExcelWorksheet worksheet, List<DelayedPicture> delayedPictureCollection)
        {
            while (reader.aspEeDojnO("table:shapes"))
            {
                if (reader.Name == "draw:frame")
                {
                    // -1 for row and column tells ReadFrame the frame has no cell anchor.
                    this.ReadFrame(reader, worksheet, -1, -1, delayedPictureCollection);
                }
            }
        }

        // Parse table column or table row, return its repeat count
        private int ReadColumnOrRow(fxcGJf2nEAEj4x0LiT.xd8ytNLZ2xj8wj4jPW reader, bool isRow, ExcelRowColumnCollectionBase collection, PageBreakCollection pageBreaks, int start, int outlineLevel)
        {
            // OpenOffice and LibreOffice repeat empty rows and columns up to the sheet limit,
            // so large repeat counts are reduced.
            string repeatedAttribute = isRow ? "table:number-rows-repeated" : "table:number-columns-repeated";
            int repeatCount;
            string attr = reader.GetAttribute(repeatedAttribute);
            // Convert.ToInt32 throws on non-numeric text; a missing attribute means one row or
            // column.
            repeatCount = attr == null ? 1 : Convert.ToInt32(attr, CultureInfo.InvariantCulture);
            // Example: a repeat of 1048000 becomes 2, while 50 stays 50; the reduced count is also
            // what the caller's index moves by.
            if (repeatCount > MaxRepeatCount)
            {
                repeatCount = 2;
            }

            // Updated before the limit check, so rows or columns beyond the limit still raise
            // rowOrColumnEnd.
            if (start >= rowOrColumnEnd)
            {
                rowOrColumnEnd = start + 1;
            }

            // Past the limit nothing is styled, but the repeat count is still returned so later
            // indexes stay in step.
            if (start >= rXCy3nA0mn.kCDsaRTWFPJ - rXCy3nA0mn.F2Psa5uFj9D)
            {
                return repeatCount;
            }

            Oram32yX9tjmQiVpwNI defaultCellStyle = GetDefaultCellStyle(reader);
            string attrVisibility = reader.GetAttribute("table:visibility");

            Oram32yX9tjmQiVpwNI style = GetElementStyle(reader, isRow ? zJEqv5y9aH4DgN8d7SP.YyuIOwy3Cmd0QaNyBnH.DKU1mMy5hccmBbNZ9QV.Row : zJEqv5y9aH4DgN8d7SP.YyuIOwy3Cmd0QaNyBnH.DKU1mMy5hccmBbNZ9QV.Column);
            // Only styles that had row or column properties carry LrLyf3vX17; others give null and
            // leave size and breaks alone.
            var item = style != null ? style.LrLyf3vX17 : null;
            // LimitCount only shortens the loop; the return value stays the full repeat count.
            int count = LimitCount(isRow, start, repeatCount);
            for (int index = start; index < start + count; index++)
            {
                // cXYDbn2MIlI gives the row or column at the index, and each repeated line is set
                // up the same way.
                ExcelColumnRowBase line = collection.cXYDbn2MIlI(index);
                // The default cell style goes onto the row or column; ReadCell later copies it
                // into cells that have no style of their own.
                if (defaultCellStyle != null && defaultCellStyle.VDFy1bWra1 != null)
                {
                    line.Style = defaultCellStyle.VDFy1bWra1;
                }

                // Default is visibility="visible"
                if (attrVisibility != null)
                {
                    // "collapse" hides the line; "filter" marks it collapsed; any other value
                    // leaves it shown.
                    switch (attrVisibility)
                    {
                        case "collapse":
                            line.Hidden = true;
                            break;

                        case "filter":
                            line.Collapsed = true;
                            break;
                    }
                }

                // Width of the column or height of the row
                if (item != null)
                {
                    if (item.Ykyy7yoxKa != null)
                    {
                        // Heights are converted with code 6 and widths with code 8, then cut to
                        // whole numbers.
                        if (isRow)
                        {
                            ((ExcelRow)line).Height = (int)item.Ykyy7yoxKa.mlgMyx1JrN(6);
                        }
                        else
                        {
                            ((ExcelColumn)line).Width = (int)item.Ykyy7yoxKa.mlgMyx1JrN(8);
                        }
                    }

                    if (item.rWHyS43xIy)
                    {
                        // The break is added at the start index on every pass of the loop.
                        if (isRow)
                        {
                            ((HorizontalPageBreakCollection)pageBreaks).Add(start);
                        }
                        else
                        {
                            ((VerticalPageBreakCollection)pageBreaks).Add(start);
                        }
                    }
                }

                // Each line takes the group depth open when its element was read.
                line.OutlineLevel = outlineLevel;
            }

            return repeatCount;
        }

        // Parse table:table-cell element
        // Sections: office:annotation, text:p, draw:frame
        private int ReadCell(fxcGJf2nEAEj4x0LiT.xd8ytNLZ2xj8wj4jPW reader, ExcelWorksheet worksheet, int start, int end, int column, List<DelayedPicture> delayedPictureCollection)
        {
            // Null when the cell names no style; the loop below then falls back to row or column
            // styles.
            Oram32yX9tjmQiVpwNI style = GetElementStyle(reader, zJEqv5y9aH4DgN8d7SP.YyuIOwy3Cmd0QaNyBnH.DKU1mMy5hccmBbNZ9QV.Cell);

            // A cell may be repeated over several columns; repeated rows only get the style.
            int columnRepeatedCount = AeJcJP7PCWNVR81dpt.pD8LyvjLyKG5DGYj4g.d2fKLpTKo4(reader, "table:number-columns-repeated", 1);
            // start equals end only when the row was not repeated; repeated rows get only styles,
            // not values, merges or content.
            bool firstRow = (start == end);
            // Columns are limited to 256 for the loops, but the full repeat count is returned.
            int repeatedCount = LimitCount(false, column, columnRepeatedCount);

            for (int rowIndex = start; rowIndex <= end; rowIndex++)
            {
                if (firstRow)
                {
                    // Merged cells
                    int colSpan = AeJcJP7PCWNVR81dpt.pD8LyvjLyKG5DGYj4g.d2fKLpTKo4(reader, "table:number-columns-spanned", 1);
                    int rowSpan = AeJcJP7PCWNVR81dpt.pD8LyvjLyKG5DGYj4g.d2fKLpTKo4(reader, "table:number-rows-spanned", 1);
                    if (colSpan > 1 || rowSpan > 1)
                    {
                        worksheet.Cells.GetSubrangeRelative(rowIndex, column, colSpan, rowSpan).Merged = true;
                    }
                }

                for (int columnIndex = column; columnIndex < column + repeatedCount; columnIndex++)
                {
                    if (style != null)
                    {
                        // A named style with no cell part leaves the cell's style unchanged.
                        if (style.VDFy1bWra1 != null)
                            worksheet.Cells[rowIndex, columnIndex].Style = style.VDFy1bWra1;
                    }
                    else
                    {
                        // Without a cell style the row or column style is used.
                        if (!worksheet.Rows[rowIndex].IsStyleDefault)
                            worksheet.Cells[rowIndex, columnIndex].Style = worksheet.Rows[rowIndex].Style;
                        else if (!worksheet.Columns[columnIndex].IsStyleDefault)
                            worksheet.Cells[rowIndex, columnIndex].Style = worksheet.Columns[columnIndex].Style;
                    }
                }

                if (!firstRow)
                {
                    continue;
                }

                ExcelCell mergeAndNoteCell = worksheet.Cells[rowIndex, column];

                string value = reader.GetAttribute("table:formula");
                if (!string.IsNullOrEmpty(value))
                {
                    // Everything before the first '=' is dropped, so "of:=SUM([.A1:.A3])" becomes
                    // "=SUM([.A1:.A3])".
                    mergeAndNoteCell.Formula = value.Substring(value.IndexOf('='));
                }

                string valueType = reader.GetAttribute("office:value-type");
                // Text cells, untyped cells, and every cell when calculate is set, take their
                // value from paragraph text in ReadCellContent.
                bool typeUnknown = (calculate) || valueType == null || valueType == "string";
                if (!typeUnknown)
                {
                    // A typed value is set before the content is read; ReadCellContent does not
                    // replace it, since typeText is false.
                    mergeAndNoteCell.Value = ReadCellValue(reader, valueType);
                }

                // The row passed is start, the row of this cell, since firstRow means start equals
                // end.
                this.ReadCellContent(reader, mergeAndNoteCell, start, column, typeUnknown, delayedPictureCollection, worksheet);
                // Apply all note,value for overlay cell
                for (int index = column + 1; index < column + repeatedCount; index++)
                {
                    // Copies of the first cell fill the other repeated columns: value, hyperlink,
                    // comment and formula are shared.
                    ExcelCell updateCell = worksheet.Cells[rowIndex, index];
                    updateCell.Value = mergeAndNoteCell.Value;
                    if (mergeAndNoteCell.HasHyperlink)
                    {
                        updateCell.Hyperlink = mergeAndNoteCell.Hyperlink;
                    }

                    if (mergeAndNoteCell.HasComment)
                    {
                        updateCell.Comment = mergeAndNoteCell.Comment;
                    }

                    if (mergeAndNoteCell.Formula != null)
                    {
                        updateCell.Formula = mergeAndNoteCell.Formula;
                    }
                }
            }

            return columnRepeatedCount;
        }

        // Parse cell content
        // Sections: office:annotation, text:p, draw:frame
        private void ReadCellContent(fxcGJf2nEAEj4x0LiT.xd8ytNLZ2xj8wj4jPW reader, ExcelCell mergeAndNoteCell, int rowIndex, int columnIndex, bool typeText, List<DelayedPicture> delayedPictureCollection, ExcelWorksheet worksheet)
        {
            bool hasParagraph = false;
            string text = string.Empty;

            // Reads the cell's child elements until its end tag.
            while (reader.aspEeDojnO("table:table-cell"))
            {
                switch (reader.Name)
                {
                    case "office:annotation":
                        mergeAndNoteCell.Comment = ReadComment(reader, worksheet);
                        break;

                    case "text:p":
                        if (typeText)
                        {
                            // Paragraphs are joined with CRLF: "a" and "b" give "a\r\nb".
                            if (hasParagraph)
                            {
                                text += "\r\n";
                            }
                            hasParagraph = true;
                            // Passing the cell lets ReadParagraph attach the first text:a link it
                            // finds.
                            text += ReadParagraph(reader, mergeAndNoteCell);
                        }

                        break;

                    case "draw:frame":
                        // The frame is anchored to this cell through its row and column indexes.
                        this.ReadFrame(reader, mergeAndNoteCell.Parent, rowIndex, columnIndex, delayedPictureCollection);
                        break;
                }
            }

            // Empty text leaves the value set earlier, which for text cells is none.
            if (typeText && !string.IsNullOrEmpty(text))
            {
                mergeAndNoteCell.Value = text;
            }
        }

        // Parse draw:frame element
        // Sections: draw:image
        private void ReadFrame(fxcGJf2nEAEj4x0LiT.xd8ytNLZ2xj8wj4jPW reader, ExcelWorksheet worksheet, int rowIndex, int columnIndex, List<DelayedPicture> delayedPictureCollection)
        {
            AnchorCell from = null;
            AnchorCell to = null;
            Rectangle rect;
            rect = default(Rectangle);
            // Size uses converter code 3 in both cases; position uses code 9 for in-cell frames
            // and 3 for free shapes.
            rect.Width = (int)ReadLength(reader, "svg:width", 0, 3);
            rect.Height = (int)ReadLength(reader, "svg:height", 0, 3);

            // Row and column of -1 mean a free shape; any other pair anchors the frame to that
            // cell.
            if (rowIndex != -1 && columnIndex != -1)
            {
                // A picture inside a cell is positioned by svg:x and svg:y relative to that cell.
                rect.X = (int)ReadLength(reader, "svg:x", 0, 9);
                rect.Y = (int)ReadLength(reader, "svg:y", 0, 9);
                // svg:x and svg:y become offsets inside the start cell.
                from = new AnchorCell(worksheet.Columns[columnIndex], worksheet.Rows[rowIndex], rect.X, rect.Y);
                string endAddress = reader.GetAttribute("table:end-cell-address");
                if (endAddress != null)
                {
                    // The end cell and its offsets give the picture size.
                    var endOffsetX = ReadLength(reader, "table:end-x", 0, 9);
                    var endOffsetY = ReadLength(reader, "table:end-y", 0, 9);

                    zJEqv5y9aH4DgN8d7SP.YyuIOwy3Cmd0QaNyBnH.IhWAIvyj2InPg2CRWtX endReference = new zJEqv5y9aH4DgN8d7SP.YyuIOwy3Cmd0QaNyBnH.IhWAIvyj2InPg2CRWtX(endAddress);
                    // The end reference gives the end row and column; end-x and end-y become
                    // offsets inside that cell.
                    CellRange.PositionToRowColumn(endReference.gTUMgnY1Ut(), out int row2, out int col2);
                    to = new AnchorCell(worksheet.Columns[col2], worksheet.Rows[row2], (int)endOffsetX, (int)endOffsetY);
                }
            }
            else
            {
                // A shape outside cells is positioned by draw:transform or by svg:x and svg:y.
                string attribute3 = reader.GetAttribute("draw:transform");
                // draw:transform wins over svg:x and svg:y; only one of the two sets the position.
                if (attribute3 != null)
                {
                    rect = ApplyTransform(rect, attribute3);
                }
                else
                {
                    rect.X = (int)ReadLength(reader, "svg:x", 0, 3);
                    rect.Y = (int)ReadLength(reader, "svg:y", 0, 3);
                }
            }

            while (reader.aspEeDojnO("draw:frame"))
            {
                // Only draw:image children are used; other frame content is skipped.
                if (reader.Name == "draw:image")
                {
                    string attribute4 = reader.GetAttribute("xlink:href");
                    if (attribute4 != null)
                    {
                        MemoryStream pictureStream;
                        // A cached stream is reused for every frame that names the same image.
                        if (pictureStreams.ContainsKey(attribute4))
                        {
                            // The same image part is read only once.
                            pictureStream = pictureStreams[attribute4];
                        }
                        else
                        {
                            // The href is relative inside the package, so a leading "/" is added
                            // to get the part name.
                            Stream stream = base.Gu6ynHfdUB.GetPart("/" + attribute4);
                            pictureStream = AeJcJP7PCWNVR81dpt.pD8LyvjLyKG5DGYj4g.UEZE50v7ja(stream);
                            pictureStreams.Add(attribute4, pictureStream);
                        }

                        if (rowIndex != -1 && columnIndex != -1)
                        {
                            // With an end cell both anchors are known and the picture is added
                            // now; without one its end is computed later in ReadTable.
                            if (to != null)
                            {
                                worksheet.Pictures.Add(pictureStream, PositioningMode.Move, from, to, ExcelPicture.a5cbHZZgya(attribute4));
                            }
                            else
                            {
                                delayedPictureCollection.Add(new DelayedPicture(pictureStream, from, rect, ExcelPicture.a5cbHZZgya(attribute4)));
                            }
                        }
                        else
                        {
                            // Free shapes are always deferred and placed only by their rectangle.
                            delayedPictureCollection.Add(new DelayedPicture(pictureStream, rect, ExcelPicture.a5cbHZZgya(attribute4)));
                        }
                    }
                }
            }
        }

        // Correct shape position for draw:transform element
        private static Rectangle ApplyTransform(Rectangle a, string transformAttr)
        {
            // Check: "translate(0.32cm -4.8983cm)"
            string[] split = transformAttr.Split(new char[] { '(', ' ', ')' });
            // mode 0 looks for "translate", mode 1 takes X, mode 2 takes Y and ends the loop.
            int mode = 0;

            // Example: "translate(0.32cm -4.8983cm)" splits into "translate", "0.32cm",
            // "-4.8983cm" and an empty string, so X and Y come from the second and third parts.
            for (int i = 0; i < split.Length; i++)
            {
                switch (mode)
                {
                    case 0:
                        {
                            if (split[i] == "translate")
                            {
                                mode = 1;
                            }
                            break;
                        }

                    case 1:
                        {
                            // Empty parts from consecutive separators, as in "translate (1cm
                            // 2cm)", are skipped before X is read.
                            if (!string.IsNullOrEmpty(split[i]) && split[i] != "(")
                            {
                                a.X = (int)new ukRrqXyMWGmCS2D1Fgs.D3PhPByYHdWE7S4osJC(split[i]).mlgMyx1JrN(3);
                                mode = 2;
                            }
                            break;
                        }

                    case 2:
                        {
                            if (!string.IsNullOrEmpty(split[i]))
                            {
                                a.Y = (int)new ukRrqXyMWGmCS2D1Fgs.D3PhPByYHdWE7S4osJC(split[i]).mlgMyx1JrN(3);
                                // Setting i to the length stops the loop once Y has been read.
                                i = (split.Length);
                            }
                            break;
                        }
                }
            }

            // Any other transform, such as rotate, is ignored; with no translate the rectangle
            // keeps position 0.
            return a;
        }

        // Check that cell range doesn't exceed maximum number of columns and rows
        private static int LimitCount(bool isRow, int start, int count)
        {
            // Limits are 65536 for rows and 256 for columns.
            int castedMax = isRow ? 65536 : 256;
            // Examples for columns: start 250 count 10 gives 6; start 10 count 5 gives 5; start
            // 300 keeps 10.
            int lastRowColIndex = start + count <= castedMax ? count : start >= castedMax ? count : castedMax - start;
            return lastRowColIndex;
        }

        // Parse cell data
        private static object ReadCellValue(fxcGJf2nEAEj4x0LiT.xd8ytNLZ2xj8wj4jPW reader, string valueType)
        {
            object value = null;
            switch (valueType)
            {
                case "float":
                case "percentage":
                    {
                        string attribute = reader.GetAttribute("office:value");
                        // "1.#INF" is kept as text, since double.Parse with InvariantCulture does
                        // not accept it.
                        if (attribute != null && attribute == "1.#INF")
                        {
                            value = attribute;
                        }
                        else
                        {
                            // The number is parsed with InvariantCulture, so "1.5" reads as 1.5 in
                            // any locale, then passed through Y9mKjAGR4y.
                            value = AeJcJP7PCWNVR81dpt.pD8LyvjLyKG5DGYj4g.Y9mKjAGR4y(double.Parse(attribute, NumberStyles.Float, CultureInfo.InvariantCulture));
                        }

                        break;
                    }

                case "currency":
                    {
                        value = AeJcJP7PCWNVR81dpt.pD8LyvjLyKG5DGYj4g.Y9mKjAGR4y(double.Parse(reader.GetAttribute("office:value"), NumberStyles.Float, CultureInfo.InvariantCulture));
                        break;
                    }

                case "date":
                    {
                        // DateTime.Parse throws FormatException when the date text cannot be read.
                        value = DateTime.Parse(reader.GetAttribute("office:date-value"), CultureInfo.InvariantCulture);
                        break;
                    }

                case "time":
                    {
                        // Time values are durations, so they are read by ParseDuration rather than
                        // as a time of day.
                        value = ParseDuration(reader.GetAttribute("office:time-value"));
                        break;
                    }

                case "boolean":
                    {
                        // bool.Parse accepts "true" or "false" in any letter case and throws on
                        // anything else.
                        value = bool.Parse(reader.GetAttribute("office:boolean-value"));
                        break;
                    }
            }


            // Types not listed return null, which leaves the cell value empty.
            return value;
        }

        // Parse time-value attribute
        private static DateTime ParseDuration(string inputTime)
        {
            // After 'T', an 'M' means minutes; before it, months.
            bool timeFlag = false;

            // The value is an ISO 8601 duration such as PT12H30M45S.
            string temp = string.Empty;
            // The duration is added to the default DateTime, so the result is that day plus the
            // duration.
            DateTime result = new DateTime();
            // Example: "PT12H30M45S" adds 12 hours, 30 minutes and 45 seconds, giving 12:30:45 on
            // the default day.
            foreach (char var in inputTime)
            {
                switch (var)
                {
                    // Years and months use int.Parse, so a fraction there throws; days, hours,
                    // minutes and seconds may have fractions.
                    case 'Y':
                        result = result.AddYears(int.Parse(temp, CultureInfo.InvariantCulture));
                        temp = string.Empty;
                        break;
                    case 'M':
                        if (timeFlag)
                        {
                            result = result.AddMinutes(double.Parse(temp, CultureInfo.InvariantCulture));
                        }
                        else
                        {
                            result = result.AddMonths(int.Parse(temp, CultureInfo.InvariantCulture));
                        }

                        temp = string.Empty;
                        break;
                    case 'D':
                        result = result.AddDays(double.Parse(temp, CultureInfo.InvariantCulture));
                        temp = string.Empty;
                        break;
                    case 'T':
                        timeFlag = true;
                        break;
                    case 'H':
                        result = result.AddHours(double.Parse(temp, CultureInfo.InvariantCulture));
                        temp = string.Empty;
                        break;
                    case 'S':
                        result = result.AddSeconds(double.Parse(temp, CultureInfo.InvariantCulture));
                        temp = string.Empty;
                        break;
                    default:
                        // Digits and the decimal point are kept, so "45.5S" reads as
                        // 45.5 seconds.
                        if (Char.IsNumber(var) || var == '.')
                        {
                            temp += var;
                        }

                        break;
                }
            }

            return result;
        }

        // Parse cell notes
        private ExcelComment ReadComment(fxcGJf2nEAEj4x0LiT.xd8ytNLZ2xj8wj4jPW reader, ExcelWorksheet worksheet)
        {
            ExcelComment note = new ExcelComment(worksheet);
            string visibilityAttr = reader.GetAttribute("office:display");
            // S6tf7E9TyX is given a new hDGi28H1jmLD0qAqDPc before any text is set.
            note.S6tf7E9TyX(new p3y4B3HrgpiqxDT5fh9.hDGi28H1jmLD0qAqDPc());
            // NOTE: Default is visibility="false" so we don't default it.
            if (visibilityAttr != null)
            {
                // Convert.ToBoolean throws on values other than true or false.
                note.IsVisible = Convert.ToBoolean(visibilityAttr, CultureInfo.InvariantCulture);
            }
            // Read element office:annotation
            bool isFText = false;
            string noteText = "";
            while (reader.aspEeDojnO("office:annotation"))
            {
                switch (reader.Name)
                {
                    case "dc:creator":
                        {
                            // KHREWha1GZ reads the creator as a string and it becomes the comment
                            // author.
                            note.Author = (string)reader.KHREWha1GZ(typeof(string));
                            break;
                        }
                    case "text:p":
                        {
                            // Paragraphs are joined with CRLF, and the first one adds no break.
                            if (isFText)
                            {
                                noteText += "\r\n";
                            }
                            else
                            {
                                isFText = true;
                            }

                            // null is passed as the cell so links in a comment are never turned
                            // into cell hyperlinks.
                            noteText += ReadParagraph(reader, null);
                            break;
                        }
                }
            }
            note.Text = noteText;
            return note;
        }

        // Parse text:p element
        private string ReadParagraph(fxcGJf2nEAEj4x0LiT.xd8ytNLZ2xj8wj4jPW reader, ExcelCell cell)
        {
            string text = "";
            // Empty text
            if (!reader.IsEmptyElement)
            {
                // Starts at the text:p element itself and stops at the next node named text:p, so
                // text in nested spans is collected.
                do
                {
                    if (reader.NodeType == System.Xml.XmlNodeType.Text)
                    {
                        text += reader.Value;
                    }
                    else if (reader.Name == "text:a" && reader.NodeType == System.Xml.XmlNodeType.Element && cell != null && string.IsNullOrEmpty(cell.Hyperlink.Location))
                    {
                        ReadHyperlink(reader, cell);
                    }
                }
                while (reader.Read() && reader.Name != "text:p");
            }

            return text;
        }

        // Parse text:a element
        private void ReadHyperlink(fxcGJf2nEAEj4x0LiT.xd8ytNLZ2xj8wj4jPW reader, ExcelCell cell)
        {
            SpreadsheetHyperlink hyperlink = cell.Hyperlink;
            string link = reader.GetAttribute("xlink:href");
            if (!string.IsNullOrEmpty(link))
            {
                // A leading '#' marks a link inside the workbook; anything else is treated as an
                // external file link.
                if (link[0] == '#')
                {
                    // Internal url
                    link = link.Substring(1);
                    if (link.Contains("!"))
                    {
                        // Example: "Sheet2!B3" is split at '!' by IhWAIvyj2InPg2CRWtX; an empty
                        // cell part falls back to A1.
                        zJEqv5y9aH4DgN8d7SP.YyuIOwy3Cmd0QaNyBnH.IhWAIvyj2InPg2CRWtX rangeReference = new zJEqv5y9aH4DgN8d7SP.YyuIOwy3Cmd0QaNyBnH.IhWAIvyj2InPg2CRWtX(link, '!');
                        hyperlink.Location = rangeReference.aCvMw1BZiA() + "!" + (string.IsNullOrEmpty(rangeReference.gTUMgnY1Ut()) ? "A1" : rangeReference.gTUMgnY1Ut());
                    }
                    else if (link.Contains("."))
                    {
                        // A dotted form such as "Sheet2.B3" is parsed with the default separator,
                        // also falling back to A1.
                        zJEqv5y9aH4DgN8d7SP.YyuIOwy3Cmd0QaNyBnH.IhWAIvyj2InPg2CRWtX rangeReference = new zJEqv5y9aH4DgN8d7SP.YyuIOwy3Cmd0QaNyBnH.IhWAIvyj2InPg2CRWtX(link);
                        hyperlink.Location = rangeReference.aCvMw1BZiA() + "!" + (string.IsNullOrEmpty(rangeReference.gTUMgnY1Ut()) ? "A1" : rangeReference.gTUMgnY1Ut());
                    }
                    else
                    {
                        // A name that isn't a cell reference may be a worksheet name
                        bool isValidRange;
                        // A plain name is checked with LjksCMxdua2; when it throws, the name is
                        // treated as if isValidRange were true.
                        try
                        {
                            CellRange.LjksCMxdua2(link, out int row, out int column, out isValidRange);
                        }
                        catch
                        {
                            isValidRange = true;
                        }

                        // Names with isValidRange true are stored unchanged and queued, so Resolve
                        // can add "!A1" if a sheet has that name.
                        if (isValidRange)
                        {
                            // Resolved after all worksheets are read
                            hyperlink.Location = link;
                            sheetHyperlinks.Add(hyperlink);
                        }
                        else
                        {
                            // Otherwise the current sheet name is put in front, for example "B3"
                            // on sheet Data gives "Data!B3".
                            hyperlink.Location = cell.Parent.Name + "!" + link;
                        }
                    }
                }
                else
                {
                    // A leading "../" is removed, so "../report.ods" becomes "report.ods".
                    if (link.IndexOf("../") == 0)
                    {
                        hyperlink.Location = link.Substring(3);
                    }
                    else
                    {
                        hyperlink.Location = link;
                    }

                    // File URL
                    hyperlink.IsExternal = true;
                }
            }
        }

        // Parse table:named-expressions element
        // Sections: table:named-range
        private void ReadNamedExpressions(fxcGJf2nEAEj4x0LiT.xd8ytNLZ2xj8wj4jPW reader)
        {
            while (reader.aspEeDojnO("table:named-expressions"))
            {
                if (reader.Name == "table:named-range")
                {
                    string range = reader.GetAttribute("table:cell-range-address");
                    zJEqv5y9aH4DgN8d7SP.YyuIOwy3Cmd0QaNyBnH.IhWAIvyj2InPg2CRWtX rangeReference = new zJEqv5y9aH4DgN8d7SP.YyuIOwy3Cmd0QaNyBnH.IhWAIvyj2InPg2CRWtX(range);
                    // The sheet part of the range selects the worksheet, which must already be in
                    // the collection.
                    ExcelWorksheet worksheet = rXCy3nA0mn.Worksheets[rangeReference.aCvMw1BZiA()];
                    // wd0aOw3VUv gets null as its first argument and true as its last.
                    worksheet.NamedRanges.wd0aOw3VUv(null, reader.GetAttribute("table:name"), worksheet.Cells.GetSubrange(rangeReference.gTUMgnY1Ut(), rangeReference.A5eME3IHjk()), true);
                }
            }
        }

        #endregion

        #region Settings file

        // Parse settings.xml
        // Sections: office:document-settings
        private void ReadSettingsPart()
        {
            Stream stream;

            // A package without a settings part, or one GetPart cannot read, leaves all view
            // settings at their defaults.
            try
            {
                stream = base.Gu6ynHfdUB.GetPart(FcJyTvAGLT);
            }
            catch
            {
                return;
            }

            using (fxcGJf2nEAEj4x0LiT.xd8ytNLZ2xj8wj4jPW reader = new fxcGJf2nEAEj4x0LiT.xd8ytNLZ2xj8wj4jPW(stream))
            {
                while (reader.aspEeDojnO("office:document-settings"))
                {
                    if (reader.Name == "config:config-item-set")
                    {
                        // Only the view and configuration sets are read; other config sets are
                        // skipped.
                        switch (reader.GetAttribute("config:name"))
                        {
                            case "ooo:view-settings":
                                ReadViewSettings(reader);
                                break;
                            case "ooo:configuration-settings":
                                ReadConfigurationSettings(reader);
                                break;
                        }
                    }
                }
            }
        }

        // Parse ooo:view-settings element
        // Sections: config:config-item-map-named, config:config-item
        private void ReadViewSettings(fxcGJf2nEAEj4x0LiT.xd8ytNLZ2xj8wj4jPW reader)
        {
            while (reader.aspEeDojnO("config:config-item-set"))
            {
                // Sheet settings
                if (reader.Name == "config:config-item-map-named" && reader.GetAttribute("config:name") == "Tables")
                {
                    ReadTableSettings(reader);
                }
                // Definitions
                else if (reader.Name == "config:config-item")
                {
                    switch (reader.GetAttribute("config:name"))
                    {
                        case "ShowPageBreakPreview":
                            {
                                // The page-break preview flag is applied to every worksheet, not
                                // only one.
                                bool show = (bool)reader.KHREWha1GZ(typeof(bool));
                                foreach (var item in rXCy3nA0mn.Worksheets)
                                {
                                    item.ViewOptions.ShowInPageBreakPreview = show;
                                }

                                break;
                            }

                        case "ActiveTable":
                            {
                                // The active table is found by name; the indexer result depends on
                                // the sheet existing.
                                rXCy3nA0mn.Worksheets.ActiveWorksheet = rXCy3nA0mn.Worksheets[(string)reader.KHREWha1GZ(typeof(string))];
                                break;
                            }

                        case "IsOutlineSymbolsSet":
                            {
                                // Outline symbols are switched on or off for all worksheets
                                // together.
                                bool outlineSet = (bool)reader.KHREWha1GZ(typeof(bool));
                                foreach (var item in rXCy3nA0mn.Worksheets)
                                {
                                    item.ViewOptions.ShowOutlineSymbols = outlineSet;
                                }

                                break;
                            }
                    }
                }
            }
        }

        // Parse config:config-item-map-named element
        // Sections: config:config-item-map-entry
        private void ReadTableSettings(fxcGJf2nEAEj4x0LiT.xd8ytNLZ2xj8wj4jPW reader)
        {
            while (reader.aspEeDojnO("config:config-item-map-named"))
            {
                if (reader.Name == "config:config-item-map-entry")
                {
                    // Each map entry describes one sheet, named by its config:name.
                    ReadSheetSettings(reader);
                }
            }
        }

        // Parse config:config-item-map-entry element
        // Sections: config:config-item
        private void ReadSheetSettings(fxcGJf2nEAEj4x0LiT.xd8ytNLZ2xj8wj4jPW reader)
        {
            // The sheet is found by the entry's config:name, so settings for unknown names depend
            // on the indexer.
            ExcelWorksheet worksheet = rXCy3nA0mn.Worksheets[reader.GetAttribute("config:name")];
            ExcelViewOptions options = worksheet.ViewOptions;
            // Stays null unless a split mode of 1 or 2 is read; null means no panes are created.
            PanesState? panesState = null;
            PanePosition position = PanePosition.BottomRight;
            int horizontalSlider = 0;
            int verticalSlider = 0;
            int positionLeft = 0;
            int positionRight = 0;
            int positionTop = 0;
            int positionBottom = 0;

            // Both outline button flags are cleared before the settings are read; no setting in
            // this loop sets them back.
            options.OutlineColumnButtonsRight = false;
            options.OutlineRowButtonsBelow = false;

            while (reader.aspEeDojnO("config:config-item-map-entry"))
            {
                if (reader.Name == "config:config-item")
                {
                    switch (reader.GetAttribute("config:name"))
                    {
                        case "ZoomValue":
                            options.Zoom = (int)reader.KHREWha1GZ(typeof(short));
                            break;

                        case "PageViewZoomValue":
                            options.PageBreakViewZoom = (int)reader.KHREWha1GZ(typeof(short));
                            break;

                        case "HorizontalSplitMode":
                        case "VerticalSplitMode":
                            int splitMode = (int)reader.KHREWha1GZ(typeof(short));
                            // Both split modes write one shared state; a value of 0 leaves it
                            // unchanged, so one frozen direction freezes the panes.
                            switch (splitMode)
                            {
                                case 1:
                                    panesState = PanesState.Split;
                                    break;
                                case 2:
                                    panesState = PanesState.Frozen;
                                    break;
                            }

                            break;

                        case "HorizontalSplitPosition":
                            horizontalSlider = (int)reader.KHREWha1GZ(typeof(short));
                            break;

                        case "VerticalSplitPosition":
                            verticalSlider = (int)reader.KHREWha1GZ(typeof(short));
                            break;

                        case "ActiveSplitRange":
                            // Codes 0 to 3 give the active pane; other codes keep BottomRight.
                            switch ((int)reader.KHREWha1GZ(typeof(short)))
                            {
                                case 0:
                                    position = PanePosition.TopLeft;
                                    break;
                                case 1:
                                    position = PanePosition.TopRight;
                                    break;
                                case 2:
                                    position = PanePosition.BottomLeft;
                                    break;
                                case 3:
                                    position = PanePosition.BottomRight;
                                    break;
                            }

                            break;

                        case "PositionLeft":
                            positionLeft = (int)reader.KHREWha1GZ(typeof(short));
                            break;

                        case "PositionRight":
                            positionRight = (int)reader.KHREWha1GZ(typeof(short));
                            break;

                        case "PositionTop":
                            positionTop = (int)reader.KHREWha1GZ(typeof(short));
                            break;

                        case "PositionBottom":
                            positionBottom = (int)reader.KHREWha1GZ(typeof(short));
                            break;
                    }
                }
            }

            // The left position becomes LtIULCCtFv in all cases.
            worksheet.LtIULCCtFv = positionLeft;

            if (!panesState.HasValue)
            {
                // Without panes the bottom position becomes cwYUlWADrT.
                worksheet.cwYUlWADrT = positionBottom;
            }
            else
            {
                worksheet.cwYUlWADrT = positionTop;
                // Frozen panes count cells: split position 3 with PositionLeft 0 gives 3. Split
                // panes convert the position with code 4 and multiply by 20.
                float horizontalSliderValue = panesState == PanesState.Frozen ? horizontalSlider - positionLeft : (float)(new ukRrqXyMWGmCS2D1Fgs.D3PhPByYHdWE7S4osJC(horizontalSlider, 3).mlgMyx1JrN(4) * 20);
                float verticalSliderValue = panesState == PanesState.Frozen ? verticalSlider - positionTop : (float)(new ukRrqXyMWGmCS2D1Fgs.D3PhPByYHdWE7S4osJC(verticalSlider, 3).mlgMyx1JrN(4) * 20);
                // The first cell of the bottom-right pane is built from PositionBottom and
                // PositionRight.
                worksheet.Panes = new WorksheetPanes(panesState.Value, horizontalSliderValue, verticalSliderValue, CellRange.RowColumnToPosition(positionBottom, positionRight), position);
            }
        }

        // Parse configuration-settings element
        // Sections: config:config-item
        private void ReadConfigurationSettings(fxcGJf2nEAEj4x0LiT.xd8ytNLZ2xj8wj4jPW reader)
        {
            while (reader.aspEeDojnO("config:config-item-set"))
            {
                // Definitions
                switch (reader.GetAttribute("config:name"))
                {
                    case "ShowZeroValues":
                        {
                            // Zero display, headers and grid are applied to every worksheet alike.
                            bool show = (bool)reader.KHREWha1GZ(typeof(bool));
                            foreach (var item in rXCy3nA0mn.Worksheets)
                            {
                                item.ViewOptions.ShowZeroValues = show;
                            }

                            break;
                        }

                    case "HasColumnRowHeaders":
                        {
                            bool rows = (bool)reader.KHREWha1GZ(typeof(bool));
                            foreach (var item in rXCy3nA0mn.Worksheets)
                            {
                                item.ViewOptions.ShowSheetHeaders = rows;
                            }

                            break;
                        }

                    case "ShowGrid":
                        {
                            bool show = (bool)reader.KHREWha1GZ(typeof(bool));
                            foreach (var item in rXCy3nA0mn.Worksheets)
                            {
                                item.ViewOptions.ShowGridLines = show;
                            }

                            break;
                        }
                }
            }
        }

        #endregion

        #region Meta file

        // Parse meta.xml
        // Sections: office:meta
        private void ReadMetaPart()
        {
            // The meta part is optional; it is read only when nxaoeapJMT contains its name.
            Stream stream = base.Gu6ynHfdUB.nxaoeapJMT.ContainsKey(aImymtP4Uj) ? base.Gu6ynHfdUB.GetPart(this.aImymtP4Uj) : null;
            if (stream != null)
            {
                System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
                // With no XmlResolver, the document loads without fetching external resources.
                xmlDocument.XmlResolver = null;
                xmlDocument.Load(stream);

                this.ReadDocumentProperties(xmlDocument);
            }
        }

        // Read document properties from meta.xml
        private void ReadDocumentProperties(System.Xml.XmlDocument xmlDocument)
        {
            System.Xml.XmlNode root = null;
            // The last office:meta child of the root is used when there are several.
            foreach (System.Xml.XmlNode node in xmlDocument.DocumentElement.ChildNodes)
            {
                if (node.Name == "office:meta")
                {
                    root = node;
                }
            }

            if (root == null)
            {
                return;
            }

            DocumentProperties documentProperties = rXCy3nA0mn.DocumentProperties;
            IDictionary<BuiltInDocumentProperties, string> builtin = documentProperties.BuiltIn;
            IDictionary<string, object> custom = documentProperties.Custom;

            string keywords = string.Empty;
            // Each known child sets one built-in property, and later duplicates overwrite earlier
            // ones.
            foreach (System.Xml.XmlNode node in root.ChildNodes)
            {
                switch (node.Name)
                {
                    case "meta:initial-creator":
                        builtin[BuiltInDocumentProperties.Author] = node.InnerText;
                        break;
                    case "dc:creator":
                        builtin[BuiltInDocumentProperties.LastSavedBy] = node.InnerText;
                        break;
                    case "dc:title":
                        builtin[BuiltInDocumentProperties.Title] = node.InnerText;
                        break;
                    case "dc:subject":
                        builtin[BuiltInDocumentProperties.Subject] = node.InnerText;
                        break;
                    case "meta:keyword":
                        // Keywords are joined with ", ", so "a" and "b" give "a, b".
                        keywords += string.Format("{0}{1}", string.IsNullOrEmpty(keywords) ? string.Empty : ", ", node.InnerText);
                        break;
                    case "dc:description":
                        builtin[BuiltInDocumentProperties.Comments] = node.InnerText;
                        break;
                    case "meta:user-defined":
                        System.Xml.XmlAttribute attrName = node.Attributes["meta:name"];
                        if (attrName != null)
                        {
                            // Custom values keep the inner XML of the element, so markup and
                            // escaped characters stay as written.
                            custom[attrName.Value] = node.InnerXml;
                        }

                        break;
                }
            }

            if (!string.IsNullOrEmpty(keywords))
            {
                builtin[BuiltInDocumentProperties.Keywords] = keywords;
            }

            // Built-in and custom properties are filled in either case; only the stored document
            // depends on the flag.
            if (readDocumentProperties)
            {
                ((rKCO8XycGCYra2Fi8E0.qo4OTNyuaBbOe29sPjr)rXCy3nA0mn.HYdsaHpnaf0).YeKMDUcy7p = xmlDocument;
            }
        }

        #endregion

		private void PrepareSpreadsheetExtra(rKCO8XycGCYra2Fi8E0.qo4OTNyuaBbOe29sPjr spreadsheetExtra)
        {
        }

        // Return color
        private static Color ParseColor(string htmlColor)
        {
            // The first character, normally '#', is dropped before iWQEOxfjvt parses the rest.
            return AeJcJP7PCWNVR81dpt.pD8LyvjLyKG5DGYj4g.iWQEOxfjvt(htmlColor.Substring(1));
        }

        // Match paper size
        private static int GetPaperSize(ukRrqXyMWGmCS2D1Fgs.D3PhPByYHdWE7S4osJC width, ukRrqXyMWGmCS2D1Fgs.D3PhPByYHdWE7S4osJC height)
        {
            // Both sides are rounded to whole numbers after conversion with code 1, so small
            // differences still match.
            int intWidth = (int)Math.Round(width.mlgMyx1JrN(1));
            int intHeight = (int)Math.Round(height.mlgMyx1JrN(1));

            // Sides are swapped so the width is never larger than the height, and a landscape size
            // matches its portrait entry.
            if (intWidth > intHeight)
            {
                AeJcJP7PCWNVR81dpt.pD8LyvjLyKG5DGYj4g.o6kEN3EM4R(ref intWidth, ref intHeight);
            }

            int[,] matcher = zJEqv5y9aH4DgN8d7SP.YyuIOwy3Cmd0QaNyBnH.XInypEieYC;

            // Each row of the table holds width, height and the paper code; the first exact match
            // wins.
            for (int i = 0; i < matcher.GetLength(0); i++)
            {
                if (matcher[i, 0] == intWidth && matcher[i, 1] == intHeight)
                {
                    return matcher[i, 2];
                }
            }

            return 0;         // Custom paper size
        }

        // Styles, fonts, master pages and page layouts read from the document
        private class OdsStyles
        {
            /// <summary>
            /// Keys are "family:name" for styles, the face name for fonts, and the plain name for
            /// master pages and page layouts.
            /// </summary>
            public Dictionary<string, zJEqv5y9aH4DgN8d7SP.YyuIOwy3Cmd0QaNyBnH.Oram32yX9tjmQiVpwNI> Styles;
            public Dictionary<string, string> FontFamilies;
            public Dictionary<string, MasterPageStyle> MasterPages;
            public Dictionary<string, ExcelPrintOptions> PageLayouts;

            public OdsStyles()
            {
                Styles = new Dictionary<string, zJEqv5y9aH4DgN8d7SP.YyuIOwy3Cmd0QaNyBnH.Oram32yX9tjmQiVpwNI>();
                FontFamilies = new Dictionary<string, string>();
                MasterPages = new Dictionary<string, MasterPageStyle>();
                PageLayouts = new Dictionary<string, ExcelPrintOptions>();
            }
        }

        // Master page with its page layout and header/footer
        private class MasterPageStyle : zJEqv5y9aH4DgN8d7SP.YyuIOwy3Cmd0QaNyBnH.XKg0ltyg5J7CpGdYpX1
        {
            /// <summary>
            /// Kept so PrintOptions can look up the page layout whenever it is asked.
            /// </summary>
            private OdsStyles styles;

            public MasterPageStyle(string name, OdsStyles styles)
            {
                this.styles = styles;
            }

            public ExcelPrintOptions PrintOptions
            {
                get
                {
                    // Returns null when the master page names no page layout; a name missing from
                    // PageLayouts makes the indexer throw.
                    if (tIZyeBT22j == null)
                    {
                        return null;
                    }

                    return styles.PageLayouts[tIZyeBT22j];
                }
            }
        }

        // Internal hyperlinks that may point to a whole worksheet
        private class SheetHyperlinks
        {
            /// <summary>
            /// Holds links whose location may be a bare sheet name until all sheets exist.
            /// </summary>
            private List<SpreadsheetHyperlink> hyperlinks;

            public void Add(SpreadsheetHyperlink hyperlink)
            {
                hyperlinks.Add(hyperlink);
            }

            // Links naming a worksheet point to its first cell
            public void Resolve(ExcelWorksheetCollection worksheets)
            {
                // Names are sorted so BinarySearch can be used; both use the same default
                // comparer.
                string[] names = worksheets.t3FaRiKfS9();
                Array.Sort(names);
                foreach (SpreadsheetHyperlink hyperlink in hyperlinks)
                {
                    // Only an exact match of the whole location adds "!A1"; for example "Data"
                    // becomes "Data!A1".
                    if (Array.BinarySearch(names, hyperlink.Location) >= 0)
                    {
                        hyperlink.Location += "!A1";
                    }
                }
            }

            public SheetHyperlinks()
            {
                hyperlinks = new List<SpreadsheetHyperlink>();
            }
        }

        // Picture added after the worksheet is read
        private partial struct DelayedPicture
        {
            /// <summary>
            /// The stream may be shared with other pictures through the pictureStreams cache.
            /// </summary>
            public MemoryStream PictureStream;
            public Rectangle Bounds;
            public ExcelPictureFormat Format;
            /// <summary>
            /// Null means the picture is placed by Bounds alone; otherwise ReadTable computes an
            /// end anchor from it.
            /// </summary>
            public AnchorCell Anchor;

            public DelayedPicture(MemoryStream pictureStream, Rectangle bounds, ExcelPictureFormat format)
            {
                PictureStream = pictureStream;
                Bounds = bounds;
                Format = format;
                // This constructor leaves the picture without an anchor, the form used for free
                // shapes.
                Anchor = null;
            }
        }
    }
}
