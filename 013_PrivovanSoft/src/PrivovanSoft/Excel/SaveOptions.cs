using System.Collections.Generic;
using System.Globalization;
using SkiaSharp;
using PrivovanSoft.Document;

namespace PrivovanSoft.Excel
{
    /// <summary>
    /// Base of the options for saving a document; the subclass chooses the format.
    /// </summary>
    public abstract class SaveOptions
    {
        internal eOutputFormat OutputFormat;

        internal CSheet Sheets = new CSheet();

        internal PageSettings PageStyle = new PageSettings();

        internal ConversionSettings Options = new ConversionSettings();

        /// <summary>
        /// Columns converted per sheet when saving to a document format (1 to 1000, the
        /// converter's own default).
        /// </summary>
        internal int ColumnsToConvertLimit = 1000;

        /// <summary>
        /// Page layout used when a workbook becomes a document.
        /// </summary>
        internal sealed class PageSettings
        {
            internal IntSetting PageScale = new IntSetting { Value = 100 };
            /// <summary>1 portrait, -1 landscape, 0 none.</summary>
            internal IntSetting PageOrientation = new IntSetting { Value = 1 };
            /// <summary>Height and width in points (custom paper); negative gives letter paper.</summary>
            internal SizeSetting PageSize = new SizeSetting { Height = -1f, Width = -1f };
            internal MarginSetting PageMarginTop = new MarginSetting { Value = 28.34f };
            internal MarginSetting PageMarginBottom = new MarginSetting { Value = 28.34f };
            internal MarginSetting PageMarginLeft = new MarginSetting { Value = 28.34f };
            internal MarginSetting PageMarginRight = new MarginSetting { Value = 28.34f };
            internal PageNumberSetting PageNumFormat = new PageNumberSetting();
        }

        internal sealed class IntSetting
        {
            internal int Value;
        }

        internal sealed class SizeSetting
        {
            internal float Height;
            internal float Width;
        }

        /// <summary>A page margin in points; 28.34 (about 1 cm) is the converter's own start value.</summary>
        internal sealed class MarginSetting
        {
            internal float Value;
        }

        /// <summary>
        /// Page number text, with [{pageOn}] and [{numPages}] for the fields; empty prints none.
        /// </summary>
        internal sealed class PageNumberSetting
        {
            internal string Text = string.Empty;
            internal string FontFace = "Arial";
            internal float FontSize = 10f;
            internal SKColor FontColor = SKColors.Black;
        }

        internal sealed class ConversionSettings
        {
            internal CultureInfo CultureInfo;
            internal PdfSecuritySetting PdfSecurity = new PdfSecuritySetting();
            internal PdfCompliance PdfVersion = PdfCompliance.PDF_12;
        }

        internal sealed class PdfSecuritySetting
        {
            internal PdfPermissions Permissions;
            internal PdfEncryptionAlgorithm EncryptionAlgorithm;
            internal string OwnerPassword = string.Empty;
            internal string UserPassword = string.Empty;
        }
    }

    /// <summary>
    /// Output formats of a save.
    /// </summary>
    internal enum eOutputFormat
    {
        Xlsx,
        Xls,
        Csv,
        Docx,
        Rtf,
        Pdf,
        Html
    }

    /// <summary>
    /// Sheets to save (null: all) and print areas by sheet index.
    /// </summary>
    internal sealed class CSheet
    {
        internal int[] Indexes;

        internal PrintedArea PrintArea = new PrintedArea();

        internal sealed class PrintedArea
        {
            internal List<SheetArea> Areas = new List<SheetArea>();

            /// <summary>
            /// Print area of the sheet SheetIndex: rows FirstRow to LastRow, columns FirstColumn to LastColumn.
            /// </summary>
            internal sealed class SheetArea
            {
                internal int SheetIndex;
                internal int FirstRow;
                internal int FirstColumn;
                internal int LastRow;
                internal int LastColumn;
            }
        }
    }
}
