/*
 * A table that reuses the cell layout fields for itself and adds a cell grid, null until assigned,
 * plus counts that start at zero.
 */
namespace cyvera.HtmlToRtf
{
    public class CHtmlToRtfTable : CHtmlToRtfCell
    {
        public CHtmlToRtfCell[,] cells;
        public bool borderCollapse;
        public int nestLevel;
        public int cols;
        public int rows;

        public CHtmlToRtfTable()
        {
            nestLevel = 0;
            cols = 0;
            rows = 0;
            borderCollapse = false;
        }
    }
    // end of CHtmlToRtfTable
}
