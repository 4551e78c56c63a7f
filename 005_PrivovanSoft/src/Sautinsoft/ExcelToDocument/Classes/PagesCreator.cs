/*
 * Builds one page section per table of a sheet, gives each section the orientation, paper type and
 * margins from the conversion options, and records it both in the sheet's Sections list and in the
 * document. Create only counts sheet.tables; it does not read the tables' contents.
 */
using PrivovanSoft.Document;
using PrivovanSoft.ExcelToDocument.Classes;
using Sautinsoft.ExcelToDocument.Models;

namespace Sautinsoft.ExcelToDocument.Classes
{
    internal class PagesCreator : IPagesCreator
    {
        protected DocumentCore _doc;
        protected ConvertOptions _options;

        internal PagesCreator(DocumentCore doc, ConvertOptions options)
        {
            _doc = doc;
            _options = options;
        }

        public void Create(SheetData sheet)
        {
            for (int i = 0; i < sheet.tables.Count; i++)
            {
                /// Sets page options
                Section section = new Section(_doc);
                SetSectionOptions(section);

                /// Saves section in SheetData
                sheet.Sections.Add(section);

                /// Adds section to document
                _doc.Sections.Add(section);
            }
        }

        protected void SetSectionOptions(Section section)
        {
            section.PageSetup.Orientation = this._options.Orientation;
            section.PageSetup.PaperType = this._options.PaperType;
            section.PageSetup.PageMargins = this._options.PageMargins;

            // Explicit width and height are copied only for custom paper; for other paper types
            // this method leaves PageWidth and PageHeight untouched.
            if (this._options.PaperType == PaperType.Custom)
            {
                section.PageSetup.PageWidth = this._options.PageWidth;
                section.PageSetup.PageHeight = this._options.PageHeight;
            }
        }
    }
}
