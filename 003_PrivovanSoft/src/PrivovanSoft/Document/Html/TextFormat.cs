/*
 * Carries the formatting in effect for a run of HTML text: colours, font size and family,
 * alignments, spacing and indents, text effects, direction and a few tag details. Formats are
 * passed down by copying. Copy takes the character, colour and spacing fields; CopyParagraph takes
 * only alignment, direction and effects; FillDefault resets most fields from a default format;
 * Clone makes a shallow member-wise copy.
 */
using System;
using System.Drawing;
using PrivovanSoft.Document;

namespace PrivovanSoft.Document.Html
{
    class TextFormat : ICloneable
    {
       
        #region Public Variables

        internal int fontColor;
        internal int bgColor;
        internal int bgColorParagraph;
        internal float fontSize;
        internal int fontFamily;
        internal HtmlToRtf.eAlign alignTextH;
        internal HtmlToRtf.eAlign alignTextV;
        internal HtmlToRtf.eAlign floatCss;
        internal Direction dir;
        internal HtmlToRtf.eAlign align;
        internal int sb;
        internal int sa;
        internal float sl;
        internal int li;
        internal int fi;
        internal int ri;
        internal bool smallCaps;
        internal bool allCaps;
        internal bool bold;
        internal bool italic;
        internal bool underline;
        internal bool strike;
        internal bool super;
        internal bool sub;
        internal bool nobr;
        internal eTagName tagName;
        internal eCondition tagCondition;
        internal bool pageBreakAfter;
        internal TextTransformT textTransform;

        #endregion

        #region Public methods

        // formating functions

        public TextFormat()
        {
            // The fields align and alignTextV are not assigned here, so they keep the default
            // value of their enum type.
            fontColor = 0;
            bgColor = 0;
            bgColorParagraph = 0;
            fontSize = 12.0f;
            fontFamily = 0;
            alignTextH = HtmlToRtf.eAlign.Left;
            floatCss = HtmlToRtf.eAlign.Undefined;
            dir = Direction.ltr;
            sb = 0;
            sa = 0;
            sl = 0;
            li = 0;
            fi = 0;
            ri = 0;
            smallCaps = false;
            allCaps = false;
            bold = false;
            nobr = false;
            italic = false;
            underline = false;
            strike = false;
            super = false;
            sub = false;
            tagName = eTagName.undefined;
            tagCondition = eCondition.Undefined;
            pageBreakAfter = false;
            textTransform = TextTransformT.None;
        }

        /// <summary>
        /// Starts from the parameterless defaults, then sets fontSize, and both align and
        /// alignTextH, from the arguments.
        /// </summary>
        public TextFormat(HtmlToRtf.eFontFace defFontFamily, float defFontSize, Color defFontColor, HtmlToRtf.eAlign align)
            : this()
        {
            fontSize = defFontSize;
            this.align = align;
            alignTextH = align;
        }

        /// <summary>
        /// Copies colours, font, horizontal alignment, float, direction, spacing, indents, effects
        /// and text transform from old. The fields align, alignTextV, tagName, tagCondition and
        /// pageBreakAfter keep their current values.
        /// </summary>
        internal void Copy(TextFormat old)
        {
            fontColor = old.fontColor;
            bgColor = old.bgColor;
            bgColorParagraph = old.bgColorParagraph;
            fontSize = old.fontSize;
            fontFamily = old.fontFamily;
            alignTextH = old.alignTextH;
            floatCss = old.floatCss;
            dir = old.dir;
            sb = old.sb;
            sa = old.sa;
            sl = old.sl;
            li = old.li;
            fi = old.fi;
            ri = old.ri;
            smallCaps = old.smallCaps;
            allCaps = old.allCaps;
            bold = old.bold;
            nobr = old.nobr;
            italic = old.italic;
            underline = old.underline;
            strike = old.strike;
            super = old.super;
            sub = old.sub;
            textTransform = old.textTransform;
            
        }

        /// <summary>
        /// Copies only horizontal alignment, direction and the on/off effects. Colours, font size
        /// and family, spacing and indents are left as they were.
        /// </summary>
        internal void CopyParagraph(TextFormat old)
        {
            alignTextH = old.alignTextH;
            dir = old.dir;
            smallCaps = old.smallCaps;
            allCaps = old.allCaps;
            bold = old.bold;
            italic = old.italic;
            underline = old.underline;
            strike = old.strike;
            super = old.super;
            sub = old.sub;
            nobr = old.nobr;
        }

        /// <summary>
        /// Takes most fields from def but always sets dir to ltr, whatever def.dir holds. The
        /// fields floatCss, textTransform, alignTextV, tagName, tagCondition and pageBreakAfter are
        /// not touched.
        /// </summary>
        internal void FillDefault(TextFormat def)
        {
            fontColor = def.fontColor;
            bgColor = def.bgColor;
            bgColorParagraph = def.bgColorParagraph;
            fontSize = def.fontSize;
            fontFamily = def.fontFamily;
            alignTextH = def.alignTextH;
            align = def.align;
            dir = Direction.ltr;
            sb = def.sb;
            sa = def.sa;
            sl = def.sl;
            li = def.li;
            fi = def.fi;
            ri = def.ri;
            smallCaps = def.smallCaps;
            allCaps = def.allCaps;
            bold = def.bold;
            nobr = def.nobr;
            italic = def.italic;
            underline = def.underline;
            strike = def.strike;
            super = def.super;
            sub = def.sub;
        }

        public object Clone()
        {
            // MemberwiseClone copies every field into a new object without running a constructor.
            return this.MemberwiseClone();
        }     
        #endregion

        #region Direction of text RTL

        internal enum Direction { ltr, rtl};

        #endregion

    }
}
