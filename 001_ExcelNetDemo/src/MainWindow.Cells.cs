using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using PrivovanSoft.Excel;

namespace Excel.Net_Demo
{
    public partial class MainWindow
    {
        /// <summary>
        /// Shows the cell's value in the TextBlock with the cell's font, alignment and wrapping. A
        /// cell with the default style gets the document's default font. Sizes stay in points, the
        /// unit the grid is laid out in. General alignment puts numbers and dates right and other
        /// values left, as Excel does.
        /// </summary>
        private void FillTextBlock(TextBlock textBlock, ExcelCell cell)
        {
            object value = cell.Value;
            textBlock.Text = value == null ? string.Empty : value.ToString();
            textBlock.Margin = new Thickness(2, 0, 2, 0);

            CellStyle style = cell.Style;
            if (style.IsDefault)
            {
                textBlock.FontFamily = new FontFamily(_excelDocument.DefaultFontName);
                textBlock.FontSize = _excelDocument.DefaultFontSize;
                textBlock.VerticalAlignment = VerticalAlignment.Bottom;
                textBlock.TextAlignment = IsNumber(value) ? TextAlignment.Right : TextAlignment.Left;
                textBlock.TextWrapping = TextWrapping.NoWrap;
                return;
            }

            ExcelFont font = style.Font;
            if (!string.IsNullOrEmpty(font.Name))
                textBlock.FontFamily = new FontFamily(font.Name);
            if (font.Size > 0)
                textBlock.FontSize = font.Size;
            textBlock.FontWeight = FontWeight.FromOpenTypeWeight(Math.Max(1, Math.Min(999, font.Weight)));
            textBlock.FontStyle = font.Italic ? FontStyles.Italic : FontStyles.Normal;
            textBlock.Foreground = new SolidColorBrush(Color.FromArgb(font.Color.Alpha, font.Color.Red, font.Color.Green, font.Color.Blue));
            TextDecorationCollection decorations = new TextDecorationCollection();
            if (font.UnderlineStyle != UnderlineStyle.None)
                decorations.Add(TextDecorations.Underline);
            if (font.Strikeout)
                decorations.Add(TextDecorations.Strikethrough);
            textBlock.TextDecorations = decorations;

            switch (style.HorizontalAlignment)
            {
                case HorizontalAlignmentStyle.Left:
                    textBlock.TextAlignment = TextAlignment.Left;
                    break;
                case HorizontalAlignmentStyle.Center:
                case HorizontalAlignmentStyle.CenterAcross:
                    textBlock.TextAlignment = TextAlignment.Center;
                    break;
                case HorizontalAlignmentStyle.Right:
                    textBlock.TextAlignment = TextAlignment.Right;
                    break;
                case HorizontalAlignmentStyle.Justify:
                case HorizontalAlignmentStyle.Distributed:
                    textBlock.TextAlignment = TextAlignment.Justify;
                    break;
                default:
                    textBlock.TextAlignment = IsNumber(value) ? TextAlignment.Right : TextAlignment.Left;
                    break;
            }

            switch (style.VerticalAlignment)
            {
                case VerticalAlignmentStyle.Top:
                    textBlock.VerticalAlignment = VerticalAlignment.Top;
                    break;
                case VerticalAlignmentStyle.Center:
                    textBlock.VerticalAlignment = VerticalAlignment.Center;
                    break;
                case VerticalAlignmentStyle.Justify:
                case VerticalAlignmentStyle.Distributed:
                    textBlock.VerticalAlignment = VerticalAlignment.Stretch;
                    break;
                default:
                    textBlock.VerticalAlignment = VerticalAlignment.Bottom;
                    break;
            }

            textBlock.TextWrapping = style.WrapText ? TextWrapping.Wrap : TextWrapping.NoWrap;
        }

        private static bool IsNumber(object value)
        {
            return value is double || value is float || value is decimal || value is int || value is long || value is short || value is DateTime;
        }
    }
}
