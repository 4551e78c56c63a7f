/*
 * A DataGridView cell that draws an integer value as a percentage bar with the number shown as
 * text. A value of 100 or more is complete, 0 to 99 fills part of the cell, and a negative value
 * paints a full red bar labelled "Failed". The image cell's own content is suppressed by giving it
 * a blank 1×1 bitmap and by excluding ContentForeground from base painting. The base class
 * therefore draws only the background, borders and selection. The bar color sits in a static
 * field, so every progress cell shares it.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.ComponentModel;

namespace progressCell
{
    class DataGridViewProgressCell : DataGridViewImageCell
    {
        private static System.Drawing.Image emptyImage;
        private static Color _ProgressBarColor;
        public Color ProgressBarColor
        {
            get
            {
                return _ProgressBarColor; 
            }
            set
            {
                _ProgressBarColor = value;
            }
        }

        static DataGridViewProgressCell()
        {
            emptyImage = new Bitmap(1, 1, PixelFormat.Format32bppArgb);
        }
        public DataGridViewProgressCell() : base()
        {
            ValueType = typeof(System.Int32);
        }

        /// <summary>
        /// The grid's new row starts at 0 % rather than with the image cell's default picture,
        /// which Mono gives whatever the value type.
        /// </summary>
        public override object DefaultNewRowValue
        {
            get
            {
                return 0;
            }
        }

        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            // Every value formats to the same blank image, so the base image cell never draws a
            // picture or the raw number.
            return emptyImage;
        }

        protected override void Paint(System.Drawing.Graphics g, System.Drawing.Rectangle clipBounds, System.Drawing.Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            // A null value becomes 0. Convert also accepts numeric strings, while other text
            // throws.
            if (Convert.ToInt16(value) == 0 || value == null)
            {
                value = 0;
            }

            int progressVal = Convert.ToInt32(value); 
            // The percent becomes a fraction: 45 gives 0.45, 150 gives 1.5 and -1 gives -0.01.
            float percentage = ((float)progressVal / 100.0f);

            Brush backColorBrush = new SolidBrush(cellStyle.BackColor);
            Brush foreColorBrush = new SolidBrush(cellStyle.ForeColor);

            // Need to check the paint parts and exclude the content if it is the paint.
            base.Paint(g, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts & ~DataGridViewPaintParts.ContentForeground);

            float x = cellBounds.X;
            float y = cellBounds.Y;
            float strWidth;
            float strHeight;

            SizeF strSize = TextRenderer.MeasureText(progressVal.ToString() + "%", cellStyle.Font);
            strWidth = strSize.Width;
            strHeight = TextRenderer.MeasureText(progressVal.ToString() + "%", cellStyle.Font).Height;

            // The text position follows the cell's alignment, and Width / 2 and Height / 2 are
            // integer divisions. For MiddleCenter with X of 0, a width of 101 and text 30 px wide,
            // x = 0 + 50 - 15 = 35. Alignments not listed here, such as NotSet, leave the text at
            // the cell's top-left corner.
            switch (cellStyle.Alignment)
            {
                case DataGridViewContentAlignment.BottomCenter:
                    x = cellBounds.X + cellBounds.Width / 2 - strWidth / 2;
                    y = cellBounds.Y + cellBounds.Height - strHeight;
                    break;
                case DataGridViewContentAlignment.BottomLeft:
                    x = cellBounds.X;
                    y = cellBounds.Y + cellBounds.Height - strHeight;
                    break;
                case DataGridViewContentAlignment.BottomRight:
                    x = cellBounds.X + cellBounds.Width - strWidth;
                    y = cellBounds.Y + cellBounds.Height - strHeight;
                    break;
                case DataGridViewContentAlignment.MiddleCenter:
                    x = cellBounds.X + cellBounds.Width / 2 - strWidth / 2;
                    y = cellBounds.Y + cellBounds.Height / 2 - strHeight / 2;
                    break;
                case DataGridViewContentAlignment.MiddleLeft:
                    x = cellBounds.X;
                    y = cellBounds.Y + cellBounds.Height / 2 - strHeight / 2;
                    break;
                case DataGridViewContentAlignment.MiddleRight:
                    x = cellBounds.X + cellBounds.Width - strWidth;
                    y = cellBounds.Y + cellBounds.Height / 2 - strHeight / 2;
                    break;
                case DataGridViewContentAlignment.TopCenter:
                    x = cellBounds.X + cellBounds.Width / 2 - strWidth / 2;
                    y = cellBounds.Y;
                    break;
                case DataGridViewContentAlignment.TopLeft:
                    x = cellBounds.X;
                    y = cellBounds.Y;
                    break;
                case DataGridViewContentAlignment.TopRight:
                    x = cellBounds.X + cellBounds.Width - strWidth;
                    y = cellBounds.Y;
                    break;
            }

            // The bar is inset 2 px from the cell's top-left corner and is 5 px shorter than the
            // cell. Its width is percentage × cell width × 0.96, so 100 in a 100 px cell gives 96
            // px. The label reads "100%" even for larger values.
            if (percentage >= 1.0f) // complete
            {
                g.FillRectangle(new SolidBrush(_ProgressBarColor), cellBounds.X + 2, cellBounds.Y + 2, Convert.ToInt32((percentage * cellBounds.Width * (0.96))), (cellBounds.Height / 1) - 5);
                g.DrawString("100%", cellStyle.Font, foreColorBrush, x, y);
            }
            else if (percentage >= 0.0f) // progressing
            {
                // Partial progress scales the same way but by 0.95: 50 in a 100 px cell gives
                // 47.5, which Convert.ToInt32 rounds to even, 48 px.
                g.FillRectangle(new SolidBrush(_ProgressBarColor), cellBounds.X + 2, cellBounds.Y + 2, Convert.ToInt32((percentage * cellBounds.Width * (0.95))), (cellBounds.Height / 1) - 5);
                g.DrawString(progressVal.ToString() + "%", cellStyle.Font, foreColorBrush, x, y);
            }
            else // failed
            {
                // Negative values are forced to a full-length red bar, and the label is shifted 4
                // px left.
                percentage = 1.0f;
                g.FillRectangle(new SolidBrush(Color.Red), cellBounds.X + 2, cellBounds.Y + 2, Convert.ToInt32((percentage * cellBounds.Width * (0.96))), (cellBounds.Height / 1) - 5);
                g.DrawString("Failed", cellStyle.Font, foreColorBrush, x - 4, y);
            }
        }

        public override object Clone()
        {
            // Copying ProgressBarColor writes the same static field, so the clone and the original
            // share one color either way.
            DataGridViewProgressCell cell = base.Clone() as DataGridViewProgressCell;
            if (cell != null)
            {
                cell.ProgressBarColor = ProgressBarColor;
            }
            return cell;
        }

        internal void SetProgressBarColor(int rowIndex, Color value)
        {
            ProgressBarColor = value;
        }
    }
}
