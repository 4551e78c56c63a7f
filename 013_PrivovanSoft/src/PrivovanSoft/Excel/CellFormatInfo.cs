using System;
using SkiaSharp;

namespace PrivovanSoft.Excel
{
    /// <summary>
    /// One cell format record: alignment, fill, protection, number format, font and borders. A
    /// shared record (IsShared()) sits in the workbook's style table and may be used by many cells, so
    /// it is cloned before a change.
    /// </summary>
    internal sealed class CellFormatInfo
    {
        /// <summary>
        /// Which properties a style has set itself.
        /// </summary>
        [Flags]
        internal enum ChangedProperties
        {
            None = 0,
            HorizontalAlignment = 1 << 0,
            VerticalAlignment = 1 << 1,
            FillPattern = 1 << 2,
            FillPatternForeground = 1 << 3,
            FillPatternBackground = 1 << 4,
            Indentation = 1 << 5,
            Rotation = 1 << 6,
            Locked = 1 << 7,
            Hidden = 1 << 8,
            WrapText = 1 << 9,
            AdjustToSize = 1 << 10,
            NumberFormat = 1 << 11,
            FontName = 1 << 12,
            FontSize = 1 << 13,
            FontColor = 1 << 14,
            FontWeight = 1 << 15,
            FontItalic = 1 << 16,
            FontStrikeout = 1 << 17,
            FontUnderline = 1 << 18,
            FontScript = 1 << 19
        }

        /// <summary>
        /// Font part of the record. Sizes are in twips (twentieths of a point).
        /// </summary>
        internal sealed class FontInfo
        {
            internal string name;
            internal int size;
            internal SKColor color = SKColors.Black;
            internal int weight = 400;
            internal bool italic;
            internal bool strikeout;
            internal UnderlineStyle underline;
            internal int script;

            internal FontInfo Clone()
            {
                return (FontInfo)MemberwiseClone();
            }

            internal bool SameAs(FontInfo other)
            {
                return name == other.name && size == other.size && color == other.color && weight == other.weight && italic == other.italic && strikeout == other.strikeout && underline == other.underline && script == other.script;
            }
        }

        /// <summary>
        /// Built-in number format id; 0 is General.
        /// </summary>
        internal sealed class FormatId
        {
            internal int value;
        }

        private WorkbookStyles owner;
        private bool shared;

        internal HorizontalAlignmentStyle horizontalAlignment;
        internal VerticalAlignmentStyle verticalAlignment = VerticalAlignmentStyle.Bottom;
        internal FillPattern fillPattern;
        internal SKColor fillPatternColor = SKColors.White;
        internal SKColor fillBackColor = SKColors.White;
        internal int indent;
        internal int rotation;
        internal bool locked = true;
        internal bool formulaHidden;
        internal bool wrapText;
        internal bool shrinkToFit;
        internal string formatString = string.Empty;
        internal FontInfo font = new FontInfo();
        internal FormatId formatId = new FormatId();
        /// <summary>Border colours: top, bottom, left, right, diagonal.</summary>
        internal SKColor[] lineColors = new SKColor[] { SKColors.Black, SKColors.Black, SKColors.Black, SKColors.Black, SKColors.Black };
        /// <summary>Border line styles, in the order of lineColors.</summary>
        internal LineStyle[] lineStyles = new LineStyle[5];
        /// <summary>Borders set on this record.</summary>
        internal MultipleBorders borders;

        internal CellFormatInfo(WorkbookStyles owner, bool shared, string fontName, int fontSizeTwips)
        {
            this.owner = owner;
            this.shared = shared;
            font.name = fontName;
            font.size = fontSizeTwips;
        }

        internal WorkbookStyles GetOwner()
        {
            return owner;
        }

        internal bool IsShared()
        {
            return shared;
        }

        /// <summary>
        /// An unshared copy that belongs to styles.
        /// </summary>
        internal CellFormatInfo CloneUnshared(WorkbookStyles styles)
        {
            CellFormatInfo copy = (CellFormatInfo)MemberwiseClone();
            copy.owner = styles;
            copy.shared = false;
            copy.font = font.Clone();
            copy.formatId = new FormatId { value = formatId.value };
            copy.lineColors = (SKColor[])lineColors.Clone();
            copy.lineStyles = (LineStyle[])lineStyles.Clone();
            return copy;
        }

        /// <summary>
        /// The shared record of the style table equal to this one.
        /// </summary>
        internal CellFormatInfo GetShared()
        {
            if (shared || owner == null)
            {
                return this;
            }
            return owner.Intern(this);
        }

        internal CellFormatInfo MakeShared()
        {
            CellFormatInfo copy = CloneUnshared(owner);
            copy.shared = true;
            return copy;
        }

        internal bool SameAs(CellFormatInfo other)
        {
            if (horizontalAlignment != other.horizontalAlignment || verticalAlignment != other.verticalAlignment || fillPattern != other.fillPattern || fillPatternColor != other.fillPatternColor || fillBackColor != other.fillBackColor || indent != other.indent || rotation != other.rotation
                || locked != other.locked || formulaHidden != other.formulaHidden || wrapText != other.wrapText || shrinkToFit != other.shrinkToFit || formatString != other.formatString || formatId.value != other.formatId.value || borders != other.borders || !font.SameAs(other.font))
            {
                return false;
            }
            for (int i = 0; i < lineStyles.Length; i++)
            {
                if (lineStyles[i] != other.lineStyles[i] || lineColors[i] != other.lineColors[i])
                {
                    return false;
                }
            }
            return true;
        }
    }
}
