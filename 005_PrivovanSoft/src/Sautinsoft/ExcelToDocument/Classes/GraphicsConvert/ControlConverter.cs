/*
 * Turns a worksheet checkbox control into a borderless floating text box, placed in front of text,
 * that holds a checkbox content control followed by the control's caption. The box's position and
 * size are the control's rectangle multiplied by coeff. The box is appended to the first paragraph
 * of the section for the table that contains the control's anchor cell. Any other control type
 * returns false before the document is changed. If no table contains the anchor, it throws.
 */
using OfficeOpenXml;
using OfficeOpenXml.Drawing;
using OfficeOpenXml.Drawing.Controls;
using Sautinsoft.ExcelToDocument.Helpers;
using Sautinsoft.ExcelToDocument.Models;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.Document.Tables;
using PrivovanSoft.ExcelToDocument.Helpers;
using System;
using PrivovanSoft.Document.CustomMarkups;

namespace Sautinsoft.ExcelToDocument.Classes.GraphicsConvert
{
    internal class ControlConverter : IGraphicsElementConverter
    {
        internal ControlConverter() { }

        public bool Convert(ExcelDrawing graphicsElement, DocumentCore doc, SheetData sheetData, double coeff)
        {

            var control = graphicsElement as ExcelControl;
            InlineContentControl ctrl = null;
            // This check runs before any shape is built, so a non-checkbox control leaves the
            // document untouched.
            if (control.ControlType != eControlType.CheckBox)
            {
                return false;
            }

            // The rectangle is measured against sheetData. Left, Top, Width and Height are each
            // scaled by coeff below and treated as points from the margin.
            var rect = GraphicsHelper.GetPictureRect(control, sheetData);
            Shape rectangle = new PrivovanSoft.Document.Drawing.Shape(doc,
                PrivovanSoft.Document.Drawing.Layout.Floating(
                    new HorizontalPosition(rect.Left * coeff, LengthUnit.Point, 
                    HorizontalPositionAnchor.Margin), 
                    new VerticalPosition(rect.Top * coeff, LengthUnit.Point, 
                    VerticalPositionAnchor.Margin), 
                    new PrivovanSoft.Document.Drawing.Size((rect.Width) * coeff, 
                    (rect.Height) * coeff)));
            (rectangle.Layout as FloatingLayout).WrappingStyle =
                PrivovanSoft.Document.Drawing.WrappingStyle.InFrontOfText;

            // no default border for the rectangle shape
            rectangle.Outline.Fill.SetEmpty();

            // the zero rectangle inner-margins
            rectangle.Text.Margins = new PrivovanSoft.Document.Padding(0);

            // the vertical alignment of the rectangle content
            rectangle.Text.Anchoring = TextAnchoringType.Center;

            // no text wrapping in the rectangle content
            rectangle.Text.WrapText = false;

            // The zero-based row and column of the anchor are converted to one-based for the
            // table lookup.
            int tableNo = GraphicsHelper.GetTableNum(sheetData.tables,
                (control.From.Column + 1),
                (control.From.Row + 1));

            if (tableNo < 0)
            {
                // A negative table number means no table holds the anchor cell, and the whole
                // conversion is stopped here rather than the control being skipped.
                throw new Exception("Тable number not be -1");
            }

            switch (control.ControlType)
            {
                case eControlType.CheckBox:
                    ctrl = new InlineContentControl(doc, ContentControlType.CheckBox);
                    var checkBox = graphicsElement as ExcelControlCheckBox;

                    
                    var para = new Paragraph(doc);

                    ctrl.Properties.Title = checkBox.Text;
                    // The content control's checked state comes from the Excel state; only
                    // eCheckState.Checked counts as checked.
                    ctrl.Properties.Checked = checkBox.Checked == eCheckState.Checked;
                    // Both ballot-box symbols use the same font, so checked and unchecked boxes
                    // render at matching widths.
                    ctrl.Properties.CheckedSymbol.Character = '☑';
                    ctrl.Properties.CheckedSymbol.FontName = "MS Gothic";
                    ctrl.Properties.UncheckedSymbol.Character = '☐';
                    ctrl.Properties.UncheckedSymbol.FontName = "MS Gothic";
                    para.Inlines.Add(ctrl);


                    // Rich text keeps its formatting, scaled by coeff, and is appended after the
                    // checkbox. Otherwise the plain Text property is added as an unformatted run.
                    if (checkBox.RichText != null)
                    {
                        CellHelper.ExcelParagraphCollectionToParagraph(checkBox.RichText, para, coeff);
                    }
                    else
                    {
                        CharacterFormat chFormat = new CharacterFormat();
                        para.Inlines.Add(new Run(doc, checkBox.Text));
                    }

                    rectangle.Text.Blocks.Add(para);

                    break;

                default:
                    return false;

            }

            (sheetData.Sections[tableNo].Blocks[0] as Paragraph).Inlines.Add(rectangle);

            // True means the text box was attached to the document.
            return true;
        }
    }
}
