/*
 * Holds a column's preferred width, which is 0 when no width is given.
 */
namespace PrivovanSoft.Document.Tables
{
    internal sealed class TableColumn
    {
        public TableColumn()
        {
            this._preferredwidth = 0;
        }

        public TableColumn(double preferredWidth)
        {
            this._preferredwidth = preferredWidth;
        }

        public double PreferredWidth
        {
            get => (_preferredwidth);
            set => (_preferredwidth) = value;
        }

        private double _preferredwidth;
    }
}
