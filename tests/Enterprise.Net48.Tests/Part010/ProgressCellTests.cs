using System.Drawing;
using System.Windows.Forms;
using progressCell;
using Xunit;

namespace Enterprise.Net48.Tests.Part010
{
    [Collection("Part010")]
    public class ProgressCellTests
    {
        /// <summary>Paints the cell into a 200 x 20 bitmap, as the grid does for one cell.</summary>
        class PaintedCell : DataGridViewProgressCell
        {
            public Bitmap Draw(int value)
            {
                Bitmap bitmap = new Bitmap(200, 20);
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    DataGridViewCellStyle style = new DataGridViewCellStyle();
                    style.BackColor = Color.White;
                    style.ForeColor = Color.Black;
                    style.Font = SystemFonts.DefaultFont;
                    style.Alignment = DataGridViewContentAlignment.MiddleLeft;
                    Rectangle bounds = new Rectangle(0, 0, 200, 20);
                    Paint(g, bounds, bounds, 0, DataGridViewElementStates.None, value, null, "", style, new DataGridViewAdvancedBorderStyle(), DataGridViewPaintParts.Background | DataGridViewPaintParts.ContentForeground);
                }
                return bitmap;
            }
        }

        public ProgressCellTests()
        {
            XDisplay.Ensure();
        }

        [Fact]
        public void HundredDrawsTheCompleteBar()
        {
            PaintedCell cell = new PaintedCell();
            cell.ProgressBarColor = Color.Blue;

            // The complete bar is 0.96 of the width from x = 2, so it reaches x = 193.
            using (Bitmap bitmap = cell.Draw(100))
            {
                Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(193, 10).ToArgb());
                Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(194, 10).ToArgb());
            }
        }

        [Fact]
        public void BelowZeroDrawsFailed()
        {
            PaintedCell cell = new PaintedCell();
            cell.ProgressBarColor = Color.Blue;

            // The red bar of a failure is as wide as a complete one.
            using (Bitmap bitmap = cell.Draw(-1))
            {
                Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(120, 10).ToArgb());
                Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(193, 10).ToArgb());
            }
        }
    }
}
