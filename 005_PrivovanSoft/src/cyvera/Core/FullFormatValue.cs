/*
 * Groups a format value, a font value and a number format string into one object filled by its
 * constructor.
 */
namespace cyvera.Core
{
    public class FullFormatValue
    {
        internal FormatValue Format;
        internal FontValue Font;
        internal string NumberFormat;
        public FullFormatValue(FormatValue xf, FontValue font, string numformat)
        {
            Format = xf;
            Font = font;
            NumberFormat = numformat;
        }
    }
}
