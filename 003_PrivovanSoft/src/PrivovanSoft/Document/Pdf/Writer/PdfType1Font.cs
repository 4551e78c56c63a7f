/*
 * Writes a Type 1 font dictionary that holds only a base font name, with no widths, descriptor or
 * font program. The name is derived from the family and the bold and italic flags.
 */
namespace PrivovanSoft.Document.Pdf.Writer
{
    internal class PdfType1Font : PdfFont
    {
        /// <summary>
        /// Family name supplied by the caller; only Times, Helvetica and Courier receive style
        /// suffixes.
        /// </summary>
        private string _familyName;

        public override void Render(PdfWriter writer)
        {
            // object dictionary
            writer.BeginObject(this.ObjectNumber);
            writer.BeginDict();

            writer.WriteLine("/Type /Font");
            writer.WriteLine("/Subtype /Type1");

            string fontFamily = this._familyName;
            // Times has no bare form, so regular becomes Times-Roman and styled variants become
            // Times-Bold, Times-Italic or Times-BoldItalic. Helvetica and Courier stay bare when
            // regular and otherwise take -Bold, -Oblique or -BoldOblique. Any other family is
            // written unchanged, ignoring the style flags.
            switch (this._familyName)
            {
                case "Times":
                    fontFamily += "-";
                    if (!this.DocumentFont.IsBold && !this.DocumentFont.IsItalic)                    
                        fontFamily += "Roman";                    
                    else
                    {
                        if (this.DocumentFont.IsBold)                        
                            fontFamily += "Bold";                        

                        if (this.DocumentFont.IsItalic)                        
                            fontFamily += "Italic";                        
                    }

                    break;
                case "Helvetica":
                case "Courier":
                    if (this.DocumentFont.IsBold || this.DocumentFont.IsItalic)
                    {
                        fontFamily += "-";
                        if (this.DocumentFont.IsBold)                        
                            fontFamily += "Bold";                        

                        if (this.DocumentFont.IsItalic)                        
                            fontFamily += "Oblique";                        
                    }

                    break;
            }

            writer.WriteLine("/BaseFont /" + fontFamily);

            writer.EndDict();
            writer.EndObject();
        }

        public PdfType1Font(int objectNumber, string familyName, DocumentFont documentFont)
            : base(objectNumber, documentFont)
        {
            this._familyName = familyName;
        }
    }
}
