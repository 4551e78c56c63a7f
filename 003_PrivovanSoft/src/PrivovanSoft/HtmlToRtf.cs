using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using AngleSharp.Dom;
using AngleSharp.Html.Dom;
using AngleSharp.Html.Parser;

namespace PrivovanSoft
{
    /// <summary>
    /// Turns HTML into RTF for the Document HTML reader, which loads the RTF with the RTF reader.
    /// AngleSharp parses the HTML. The RTF carries the page size, orientation and margins, headings,
    /// paragraphs and other blocks, bold, italic and underlined runs, line breaks and tables; the
    /// text is plain ASCII, with other characters written as \uN.
    /// </summary>
    internal partial class HtmlToRtf
    {
        public enum eOutputFormat
        {
            Rtf
        }

        // Default font sizes of h1..h6 in half-points, as browsers give them against 12 pt text.
        private static readonly int[] HeadingSizes = { 48, 36, 28, 24, 20, 16 };

        private static readonly HashSet<string> Blocks = new HashSet<string>
        {
            "p", "div", "address", "article", "aside", "blockquote", "center", "dd", "dl", "dt", "fieldset",
            "figcaption", "figure", "footer", "form", "header", "hr", "li", "main", "nav", "ol", "ul", "pre",
            "section", "table", "caption", "thead", "tbody", "tfoot", "tr", "td", "th"
        };

        private StringBuilder _rtf;
        private string _props;   // paragraph properties of the block being written
        private bool _open;      // a paragraph is started and takes the next text
        private bool _pend;      // a started paragraph still wants its \par
        private bool _space;     // the text written last ends in white space (or nothing is written yet)
        private int _depth;      // table nesting
        private int _textWidth;  // twips between the margins

        /// <summary>
        /// The licence is DocumentCore's: it checks the serial when the RTF is loaded and saved.
        /// </summary>
        public HtmlToRtf(string serial)
        {
        }

        public eOutputFormat OutputFormat { get; set; }

        public PageStyleSettings PageStyle { get; } = new PageStyleSettings();

        /// <summary>
        /// Tables take the text width between the margins, split evenly over the columns; otherwise
        /// each column is as wide as its longest cell text.
        /// </summary>
        public bool TableFitWidthByPage { get; set; }

        // The reader sets these three; nothing here reads them. No images or links are written: the
        // RTF reader's hyperlink fields fail on load (Hyperlink.Address), and each table takes one pass.
        public string BaseURL { get; set; }

        public bool TableFastProcessing { get; set; }

        public bool PreserveHyperlinks { get; set; }

        public string ConvertString(string html)
        {
            this._rtf = new StringBuilder();
            this._props = "";
            this._open = this._pend = false;
            this._space = true;
            this._depth = 0;

            // Landscape lays the longer side across; a size given as the page lies stays.
            double w = PageStyle.PageSize.Width._value, h = PageStyle.PageSize.Height._value;
            bool landscape = PageStyle.PageOrientation._landscape;
            if (landscape && w < h)
            {
                double t = w; w = h; h = t;
            }
            this._textWidth = Twips(w) - Twips(PageStyle.PageMarginLeft._value) - Twips(PageStyle.PageMarginRight._value);
            _rtf.Append(@"{\rtf1\ansi\ansicpg1252\deff0\uc1{\fonttbl{\f0\froman Times New Roman;}}").Append('\n');
            _rtf.AppendFormat(CultureInfo.InvariantCulture, @"\paperw{0}\paperh{1}\margl{2}\margr{3}\margt{4}\margb{5}{6}",
                Twips(w), Twips(h), Twips(PageStyle.PageMarginLeft._value), Twips(PageStyle.PageMarginRight._value),
                Twips(PageStyle.PageMarginTop._value), Twips(PageStyle.PageMarginBottom._value), landscape ? @"\landscape" : "").Append('\n');

            IHtmlDocument document = new HtmlParser().ParseDocument(html ?? "");
            if (document.Body != null)
                Walk(document.Body, 0, 24);
            if (this._pend)
                _rtf.Append(@"\par");
            return _rtf.Append("}").ToString();
        }

        private static int Twips(double points)
        {
            return (int)Math.Round(points * 20);
        }

        /// <summary>
        /// Writes the children of a node. Flags: 1 bold, 2 italic, 4 underline; fs in half-points.
        /// </summary>
        private void Walk(INode node, int flags, int fs)
        {
            foreach (INode n in node.ChildNodes)
            {
                if (n is IText)
                {
                    Text(((IText)n).Data, flags, fs);
                    continue;
                }
                IElement e = n as IElement;
                if (e == null)
                    continue;
                string name = e.LocalName;
                switch (name)
                {
                    case "script": case "style": case "template": case "noscript": case "head": case "title":
                        continue;
                    case "br":
                        if (!this._open)
                            Start();
                        _rtf.Append(@"\line ");
                        this._space = true;
                        continue;
                    case "b": case "strong":
                        Walk(e, flags | 1, fs);
                        continue;
                    case "i": case "em": case "cite": case "var": case "dfn":
                        Walk(e, flags | 2, fs);
                        continue;
                    case "u": case "ins":
                        Walk(e, flags | 4, fs);
                        continue;
                    case "table":
                        if (this._depth == 0)
                        {
                            Table((IHtmlTableElement)e, flags, fs);
                            continue;
                        }
                        break;
                }
                if (name.Length == 2 && name[0] == 'h' && name[1] >= '1' && name[1] <= '6')
                    Block(e, @"\keepn\sb240\sa120", flags | 1, HeadingSizes[name[1] - '1']);
                else if (Blocks.Contains(name))
                    Block(e, name == "p" ? @"\sb120\sa120" : "", flags, fs);
                else
                    Walk(e, flags, fs);
            }
        }

        private void Block(IElement e, string props, int flags, int fs)
        {
            string outer = this._props;
            this._props = props;
            Break();
            Walk(e, flags, fs);
            Break();
            this._props = outer;
        }

        private void Break()
        {
            this._open = false;
            this._space = true;
        }

        private void Start()
        {
            if (this._pend)
                _rtf.Append(@"\par").Append('\n');
            _rtf.Append(@"\pard\plain").Append(this._depth > 0 ? @"\intbl" : "").Append(this._props);
            this._open = this._pend = true;
        }

        /// <summary>
        /// White space folds to one space, and none opens a paragraph.
        /// </summary>
        private void Text(string text, int flags, int fs)
        {
            if (!this._open)
                this._space = true;
            StringBuilder run = new StringBuilder();
            foreach (char c in text)
            {
                if (c == ' ' || c == '\t' || c == '\n' || c == '\r' || c == '\f')
                {
                    if (!this._space)
                        run.Append(' ');
                    this._space = true;
                    continue;
                }
                this._space = false;
                if (c == '\\' || c == '{' || c == '}')
                    run.Append('\\').Append(c);
                else if (c > 127)
                    run.Append(@"\u").Append((int)(short)c).Append('?');
                else
                    run.Append(c);
            }
            if (run.Length == 0)
                return;
            if (!this._open)
                Start();
            _rtf.Append(@"{\fs").Append(fs).Append((flags & 1) != 0 ? @"\b" : "").Append((flags & 2) != 0 ? @"\i" : "")
                .Append((flags & 4) != 0 ? @"\ul" : "").Append(' ').Append(run).Append('}');
        }

        /// <summary>
        /// One RTF row per HTML row; th cells are bold and centred. A table with a border
        /// attribute other than 0 gets single cell borders. Tables inside cells come as blocks.
        /// </summary>
        private void Table(IHtmlTableElement table, int flags, int fs)
        {
            int cols = 0;
            foreach (IHtmlTableRowElement row in table.Rows)
                cols = Math.Max(cols, row.Cells.Length);
            if (cols == 0)
                return;
            if (this._pend)
                _rtf.Append(@"\par").Append('\n');
            this._pend = false;
            Break();

            int[] widths = new int[cols];
            if (TableFitWidthByPage)
                Array.Fill(widths, this._textWidth / cols);
            else
                foreach (IHtmlTableRowElement row in table.Rows)
                    for (int i = 0; i < row.Cells.Length; i++)
                        widths[i] = Math.Max(widths[i], 216 + 120 * string.Join(" ", row.Cells[i].TextContent.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)).Length);
            string border = table.GetAttribute("border");
            border = border != null && border.Trim() != "0" ? @"\clbrdrt\brdrs\brdrw10\clbrdrl\brdrs\brdrw10\clbrdrb\brdrs\brdrw10\clbrdrr\brdrs\brdrw10" : "";

            string outer = this._props;
            this._depth++;
            foreach (IHtmlTableRowElement row in table.Rows)
            {
                if (row.Cells.Length == 0)
                    continue;
                _rtf.Append(@"\trowd\trgaph108");
                int x = 0;
                for (int i = 0; i < row.Cells.Length; i++)
                    _rtf.Append(border).Append(@"\cellx").Append(x += widths[i]);
                _rtf.Append('\n');
                foreach (IHtmlTableCellElement cell in row.Cells)
                {
                    bool th = cell.LocalName == "th";
                    this._props = th ? @"\qc" : "";
                    Break();
                    Walk(cell, th ? flags | 1 : flags, fs);
                    if (!this._pend)
                        Start();
                    _rtf.Append(@"\cell").Append('\n');
                    this._pend = false;
                }
                _rtf.Append(@"\row").Append('\n');
            }
            this._depth--;
            this._props = outer;
            Break();
        }
    }
}
