/*
 * Places a worksheet picture into the document as a floating image in front of text. Its position
 * and size are the picture's rectangle multiplied by coeff. The image is added to the first
 * paragraph of the section for the table that holds its anchor cell. A picture with no From anchor
 * of its own, such as one inside a group, takes both its rectangle and its anchor from the parent
 * group.
 */
using OfficeOpenXml;
using OfficeOpenXml.Drawing;
using Sautinsoft.ExcelToDocument.Helpers;
using Sautinsoft.ExcelToDocument.Models;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Drawing;
using System;
using System.IO;

namespace Sautinsoft.ExcelToDocument.Classes.GraphicsConvert
{
    internal class ImageConverter : IGraphicsElementConverter
    {
        internal ImageConverter() { }


        public bool Convert(ExcelDrawing graphicsElement, PrivovanSoft.Document.DocumentCore doc,
            SheetData sheetData, double coeff)
        {
            var excelImage = graphicsElement as ExcelPicture;
            // The stream wraps the picture's raw bytes as stored in the workbook.
            Stream stream = new MemoryStream(excelImage.Image.ImageBytes);
            Rectangle rect;
            if (excelImage.From != null)
            {
                rect = GraphicsHelper.GetPictureRect(excelImage, sheetData);
            }
            else
            {
                rect = GraphicsHelper.GetPictureRect(graphicsElement.ParentGroup, sheetData);
            }
            // The format is always given as Png, whatever the stored image type is.
            Picture pic = new Picture(doc, stream,PrivovanSoft.Document.Drawing.PictureFormat.Png);

            pic.Layout = PrivovanSoft.Document.Drawing.Layout.Floating(
                new HorizontalPosition(rect.Left * coeff,
                LengthUnit.Point, HorizontalPositionAnchor.Margin),
                new VerticalPosition(rect.Top * coeff,
                LengthUnit.Point, VerticalPositionAnchor.Margin),
                new PrivovanSoft.Document.Drawing.Size(rect.Width * coeff,
                rect.Height * coeff));
            
            (pic.Layout as FloatingLayout).WrappingStyle =
                PrivovanSoft.Document.Drawing.WrappingStyle.InFrontOfText;

            // The same fallback picks the anchor cell for the lookup, where the zero-based row and
            // column are converted to one-based.
            var from = excelImage.From ?? graphicsElement.ParentGroup.From;
            int tableNo = GraphicsHelper.GetTableNum(sheetData.tables,
                (from.Column + 1),
                (from.Row + 1));

            // A negative table number means no table contains the anchor cell, so the conversion
            // stops with an exception rather than dropping the picture.
            if (tableNo < 0)
            {
                throw new Exception("Тable number not be -1");
            }

            (sheetData.Sections[tableNo].Blocks[0] as Paragraph).Inlines.Add(pic);


            // Always true once the picture has been attached.
            return true;
        }
    }
}
