using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using cyvera.Spreadsheet;
using cyvera.Core;

namespace cyvera.Spreadsheet {
    /// <summary>
    /// Represents Worksheet's Picture
    /// </summary>
    public class ExcelPicture {
        /// <summary>
        /// These factors turn pixels and column or row size units into the anchor's internal unit.
        /// Every conversion between pixels and anchors goes through them.
        /// </summary>
        internal const double cpPointsPerPixel = 9078.0;
        internal const double cpPointsPerColumn = 270.0;
        internal const double cpPointsPerRow = 592.0;

        private Image mvarImage;
        private ExcelPictureCollection mvarParent;

        private int mvarIndex;
        /// <summary>
        /// Gets the picture image (photo)
        /// </summary>
        public Image Image {
            get { return mvarImage; }
        }

        private Rectangle mvarBoundingRectangle;
        /// <summary>
        /// Gets the rectangle that represents picture boundaries. If cells were changed, this will be recalculated
        /// dynamically this property rectangle (position) is relative to the shopsheet's "Range" or "Cells" property
        /// </summary>
        public Rectangle BoundingRectangle {
            get {
                // The rectangle is recomputed only when the anchor cells differ from the stored
                // copies. The copies are taken with new AnchorCell instances, so later changes
                // made to the live anchors are still detected.
                if (!object.Equals(mvarStoredTopLeftCell, TopLeftCell) || !object.Equals(mvarStoredBottomRightCell, BottomRightCell)) {// changed
                    mvarBoundingRectangle = ConvertToRectangle();// recalculate
                    mvarStoredTopLeftCell = new AnchorCell(TopLeftCell);// store for future comparing
                    mvarStoredBottomRightCell = new AnchorCell(BottomRightCell);
                }
                return mvarBoundingRectangle;
            }
        }

        private MemoryStream mvarImageStream;
        private ExcelPictureFormat mvarPictureFormat;

        private PositioningMode mvarPositioning;
        private AnchorCell mvarTopLeftCell;
        private AnchorCell mvarBottomRightCell;
        private AnchorCell mvarStoredTopLeftCell;
        private AnchorCell mvarStoredBottomRightCell;
        internal int Index {
            get { return mvarIndex; }
            set { mvarIndex = value; }
        }

        /// <summary>
        /// Gets the stream that contains image.
        /// </summary>
        public MemoryStream ImageStream {
            get { return mvarImageStream; }
        }
        /// <summary>
        /// Gets the pipcture format
        /// </summary>
        public ExcelPictureFormat PictureFormat {
            get { return mvarPictureFormat; }
        }

        /// <summary>
        /// Gets or sets the picture positioning mode
        /// </summary>
        public PositioningMode Positioning {
            get { return mvarPositioning; }
            set { mvarPositioning = value; }
        }
        /// <summary>
        /// Gets or sets the top-left anchor cell. If cell sizes are large enough and contain in "Cells" or "Range", will be used as
        /// upper-left corner of bounding rectangle
        /// </summary>
        public AnchorCell TopLeftCell {
            get { return mvarTopLeftCell; }
            set { mvarTopLeftCell = value; }
        }
        /// <summary>
        /// Gets or sets the bottom-right anchor cell. If cell sizes are large enough and contain in "Cells" or "Range", will be used as
        /// lower-right corner of bounding rectangle
        /// </summary>
        public AnchorCell BottomRightCell {
            get { return mvarBottomRightCell; }
            set { mvarBottomRightCell = value; }
        }

        /// <summary>
        /// Generates picture object
        /// </summary>
        internal ExcelPicture(ExcelPictureCollection parent, int index, Image image, Rectangle boundingRectangle) {
            mvarParent = parent;
            mvarIndex = index;
            mvarImage = image;
            mvarBoundingRectangle = boundingRectangle;
            mvarImageStream = new MemoryStream();
            // The image is always stored as PNG, whatever its source format, and PictureFormat is
            // left at its default.
            image.Save(mvarImageStream, ImageFormat.Png);
            // The anchor cells are derived here from the rectangle; the stream-based constructors
            // do not derive them.
            ConvertToAnchor();
        }

        /// <summary>
        /// Generates picture object
        /// </summary>
        internal ExcelPicture(ExcelPictureCollection parent, int index, MemoryStream imageStream, Rectangle boundingRectangle, ExcelPictureFormat format) {
            mvarParent = parent;
            mvarIndex = index;
            mvarImageStream = imageStream;
            mvarBoundingRectangle = boundingRectangle;
            mvarImage = Image.FromStream(imageStream);
            mvarPictureFormat = format;
        }
        /// <summary>
        /// Generates picture object
        /// </summary>
        internal ExcelPicture(ExcelPictureCollection parent, int index, MemoryStream imageStream, ExcelPictureFormat format) {
            mvarParent = parent;
            mvarIndex = index;
            mvarImageStream = imageStream;
            mvarImage = Image.FromStream(imageStream);
            mvarPictureFormat = format;
        }

        /// <summary>
        /// Deletes this picture from the worksheet, associated with it
        /// </summary>
        public void Delete() {
            mvarParent.RemovePictureAt(mvarIndex);
        }

        /// <summary>
        /// Adjust bounding rectangle by new values
        /// </summary>
        /// <param name="newRectangle">Rectangle to bound to</param>
        internal void AdjustRectangle(Rectangle newRectangle) {
            mvarBoundingRectangle = newRectangle;
        }

        /// <summary>
        /// Initializes a PictureFormat from file name given
        /// </summary>
        /// <param name="fileName">File name</param>
        /// <returns>PictureFormat</returns>
        internal static ExcelPictureFormat FormatFromFileName(string fileName) {
            // A name without an extension makes Substring(1) throw, and any unknown extension
            // falls back to PNG.
            string ext = Path.GetExtension(fileName).Substring(1).ToLower();
            switch (ext) {
                case "jpg": return ExcelPictureFormat.Jpeg;
                case "jpeg": return ExcelPictureFormat.Jpeg;
                case "gif": return ExcelPictureFormat.Gif;
                case "tif": return ExcelPictureFormat.Tiff;
                case "tiff": return ExcelPictureFormat.Tiff;
                case "emf": return ExcelPictureFormat.Emf;
                case "exif": return ExcelPictureFormat.Exif;
                case "ico": return ExcelPictureFormat.Ico;
                case "wmf": return ExcelPictureFormat.Wmf;
                case "bmp": return ExcelPictureFormat.Bmp;
                default: return ExcelPictureFormat.Png;
            }
        }

        /// <summary>
        /// Makes sure that positioning settings are valid
        /// </summary>
        internal void ValidatePositioningSettings(PositioningMode newPositioning, AnchorCell newTopLeft, AnchorCell newBottomRight) {
            string outLog = "Anchor cells are not valid. ";
            // Validation runs before any field is assigned, so an invalid pair leaves the current
            // positioning unchanged.
            if ((newTopLeft.Column.Index > newBottomRight.Column.Index) || (newTopLeft.Row.Index > newBottomRight.Row.Index)) {
                throw new SpreadsheetException(outLog + "Top left cell can't have smaller column or row index then bottom right cell.");
            }
            if ((newTopLeft.Column.Index == newBottomRight.Column.Index) && (newTopLeft.ColumnOffset > newBottomRight.ColumnOffset)) {
                throw new SpreadsheetException(outLog + "If both cells are in the same column, top left cell can't have smaller column offset then bottom right cell.");
            }
            if ((newTopLeft.Row.Index == newBottomRight.Row.Index) && (newTopLeft.RowOffset > newBottomRight.RowOffset)) {
                throw new SpreadsheetException(outLog + "If both cells are in the same row, top left cell can't have smaller row offset then bottom right cell.");
            }
            Positioning = newPositioning;
            TopLeftCell = newTopLeft;
            BottomRightCell = newBottomRight;
        }
        /// <summary>
        /// This walks the cells in order and adds up their scaled sizes until a position falls
        /// inside a cell, then records that cell and the remaining offset. The second search
        /// resumes from where the first stopped, so pos2 must not be less than pos1.
        /// </summary>
        private static void ConvertPointsToCell(ExcelRowColumnCollectionBase collection, int maxIndex, int pos1, int pos2, double coefficient, out int cell1, out int cell2, out long offset1, out long offset2) {
            int i = 0;
            double prev = 0, curValue = 0;
            double realPos1 = pos1 * cpPointsPerPixel;
            double realPos2 = pos2 * cpPointsPerPixel;

            cell1 = cell2 = 0;
            offset1 = offset2 = 0;

            for (; i < maxIndex; i++) {
                curValue = collection.GetItem(i).GetSize() * coefficient;
                if (realPos1 - prev < curValue) {
                    cell1 = i;
                    // The offset is measured in internal units from the start of the cell. For
                    // example, 10 pixels gives 90780, and in a first cell 100000 units wide the
                    // offset becomes 90780.
                    offset1 = Convert.ToInt64(realPos1 - prev);
                    break; // out of for 
                } else {
                    prev += curValue;
                }
            }

            for (; i < maxIndex; i++) {
                curValue = collection.GetItem(i).GetSize() * coefficient;
                if (realPos2 - prev < curValue) {
                    cell2 = i;
                    offset2 = Convert.ToInt64(realPos2 - prev);
                    break; // out of for 
                } else {
                    prev += curValue;
                }
            }

            // Reaching maxIndex means a corner lies past the last column or row. A first corner
            // past the end also ends here, because i is already at the limit.
            if (i == maxIndex) { // Let's throw an exception if we have the wrong rectangle given
                throw new SpreadsheetException("Rectangle isn't valid.");
            }
        }

        internal void ConvertToAnchor() {
            int cell1, cell2;
            long offset1, offset2;
            Rectangle rect = BoundingRectangle;
            // The rectangle is read through the property, which can recompute it from the current
            // anchors before new anchors replace them.
            Rectangle rc = new Rectangle(rect.Location, BoundingRectangle.Size);
            TopLeftCell = new AnchorCell();
            BottomRightCell = new AnchorCell();
            ExcelWorksheet sheet = mvarParent.GetWorksheet();

            // columns first
            ConvertPointsToCell(sheet.Columns, 16384, rc.Left, rc.Right, cpPointsPerColumn, out cell1, out cell2, out offset1, out offset2);
            TopLeftCell.Column = sheet.Columns[cell1];
            BottomRightCell.Column = sheet.Columns[cell2];
            TopLeftCell.ColumnOffset = offset1;
            BottomRightCell.ColumnOffset = offset2;

            // now rows
            ConvertPointsToCell(sheet.Rows, 1048576, rc.Top, rc.Bottom, cpPointsPerRow, out cell1, out cell2, out offset1, out offset2);
            TopLeftCell.Row = sheet.Rows[cell1];
            BottomRightCell.Row = sheet.Rows[cell2];
            TopLeftCell.RowOffset = offset1;
            BottomRightCell.RowOffset = offset2;
        }
        private Rectangle ConvertToRectangle() {
            int l, t, w, h;
            ExcelWorksheet sheet = mvarParent.GetWorksheet();
            ConvertCellToPoints(sheet.Columns, TopLeftCell.Column.Index, BottomRightCell.Column.Index, TopLeftCell.ColumnOffset, BottomRightCell.ColumnOffset, out l, out w, cpPointsPerColumn);
            ConvertCellToPoints(sheet.Rows, TopLeftCell.Row.Index, BottomRightCell.Row.Index, TopLeftCell.RowOffset, BottomRightCell.RowOffset, out t, out h, cpPointsPerRow);
            return new Rectangle(l, t, w, h);
        }
        private static void ConvertCellToPoints(ExcelRowColumnCollectionBase collection, int index1, int index2, long offset1, long offset2, out int point1, out int point2, double coefficient) {
            int i = 0, pos = 0;
            for (; i < index1; i++) {
                pos += collection.GetItem(i).GetSize();
            }
            // Sizes are summed as whole units and then scaled, so a rectangle converted to anchors
            // and back can differ by a pixel because of rounding.
            point1 = Convert.ToInt32((pos * coefficient + offset1) / cpPointsPerPixel);
            for (; i < index2; i++) {
                pos += collection.GetItem(i).GetSize();
            }
            int cend = Convert.ToInt32((pos * coefficient + offset2) / cpPointsPerPixel);
            // The end position is converted on its own and then made relative to the start, which
            // gives a width or height rather than a coordinate.
            point2 = cend - point1;
        }
    }
}
