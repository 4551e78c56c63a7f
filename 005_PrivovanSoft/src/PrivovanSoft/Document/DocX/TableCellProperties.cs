namespace PrivovanSoft.Document.DocX
{
    /// <summary>
    /// Represents properties of table cell.
    /// </summary>
    internal class TableCellProperties
    {
        PrivovanSoft.Document.Tables.TableCellFormat cellFormat;
        ST_Merge vMerge;
        ST_Merge hMerge;
        /// <summary>
        /// One means the cell spans a single grid column, the default set in the constructor.
        /// </summary>
        int gridSpan;

        /// <summary>
        /// Create an instance of TableCellProperties.
        /// </summary>
        public TableCellProperties()
        {
            cellFormat = new PrivovanSoft.Document.Tables.TableCellFormat();
            // Both merge directions start unmerged, so a fresh cell stands alone until set
            // otherwise.
            vMerge = ST_Merge.None;
            hMerge = ST_Merge.None;
            gridSpan = 1;
        }

        /// <summary>
        /// Gets cell format.
        /// </summary>
        public PrivovanSoft.Document.Tables.TableCellFormat CellFormat
        {
            get { return this.cellFormat; }
        }

        /// <summary>
        /// Gets or sets VerticalMerge of the cell.
        /// </summary>
        public ST_Merge VMerge
        {
            get { return this.vMerge; }
            set { this.vMerge = value; }
        }

        /// <summary>
        /// Gets or sets HorizontalMerge of the cell.
        /// </summary>
        public ST_Merge HMerge
        {
            get { return this.hMerge; }
            set { this.hMerge = value; }
        }

        /// <summary>
        /// Gets or sets GridSpan.
        /// </summary>
        public int GridSpan
        {
            get { return this.gridSpan; }
            set { this.gridSpan = value; }
        }
    }
}
