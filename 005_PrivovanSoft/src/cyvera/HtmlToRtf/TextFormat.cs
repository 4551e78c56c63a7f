/*
 * Character and paragraph formatting state for one level of the tag structure. FillDefault loads
 * the defaults, Copy takes most fields from another format, and CopyParagraph takes only
 * alignment, direction and the style flags.
 */
namespace cyvera.HtmlToRtf
{
    public class TextFormat
    {
        public int fontColor;
        public int bgColor;
        public int bgColorParagraph;
        public float fontSize;
        public int fontFamily;
        public eAlign alignTextH;
        public eAlign alignTextV;
        public eDirection dir;
        public eAlign align;
        public int sb;
        public int sa;
        public int li;
        public int fi;
        public int ri;
        public bool bold, italic, underline, strike, super, sub, nobr;
        public eTagName tagName;
        public eCondition tagCondition;
        public bool pageBreakAfter;

        /// <summary>
        /// Leaves alignTextV, align, tagName, tagCondition and pageBreakAfter unchanged.
        /// </summary>
        public void Copy(TextFormat old)
        {
            fontColor = old.fontColor;
            bgColor = old.bgColor;
            bgColorParagraph = old.bgColorParagraph;
            fontSize = old.fontSize;
            fontFamily = old.fontFamily;
            alignTextH = old.alignTextH;
            dir = old.dir;
            sb = old.sb; sa = old.sa;
            li = old.li; fi = old.fi; ri = old.ri;
            bold = old.bold;
            nobr = old.nobr;
            italic = old.italic;
            underline = old.underline;
            strike = old.strike;
            super = old.super; sub = old.sub;
        }

        /// <summary>
        /// Fonts, colors, sizes and the sb, sa, li, fi and ri fields are not copied;
        /// HtmlFormatter.CopyParagraph fills the font values and li separately.
        /// </summary>
        public void CopyParagraph(TextFormat old)
        {
            alignTextH = old.alignTextH;
            dir = old.dir;
            bold = old.bold;
            italic = old.italic;
            underline = old.underline;
            strike = old.strike;
            super = old.super; sub = old.sub;
            nobr = old.nobr;
        }
        /// <summary>
        /// Sets dir to ltr whatever the default holds, and does not touch alignTextV, tagName,
        /// tagCondition or pageBreakAfter.
        /// </summary>
        public void FillDefault(TextFormatDefault def)
        {
            fontColor = def.fontColor; bgColor = def.bgColor; bgColorParagraph = def.bgColorParagraph;
            fontSize = def.fontSize; fontFamily = def.fontFamily; alignTextH = def.alignTextH; align = def.align; dir = eDirection.ltr;
            sb = def.sb; sa = def.sa; li = def.li; fi = def.fi; ri = def.ri;
            bold = def.bold;
            nobr = def.nobr;
            italic = def.italic;
            underline = def.underline;
            strike = def.strike;
            super = def.super;
            sub = def.sub;
        }
    }
    // end of TextFormat
}
