/*
 * Represents a cell tied to a row and to a fixed index within that row, taking its nesting level
 * from the row. That level feeds the cell style and the level given to new child nodes, one
 * deeper. It also feeds the extra markers written after the base output when the cell has
 * children.
 */
namespace TableCells {
    using Documents;
    using System.Text;

    internal class TableCell
        : E98R6lanIZKoLxywheQ.CellBase
    {
        /// <summary>
        /// cellIndex selects this cell's element in the row's ZaQgom4d9 collection and is not
        /// checked against that collection's size.
        /// </summary>
        private int cellIndex;
        private VPESa3aGyiDAO0f7wj6.ChildNode row;
        internal TableCell(VPESa3aGyiDAO0f7wj6.ChildNode row, int cellindex)
        {
            this.blp = Configuration.DefaultValues.QnRgYGaoH;
            this.row = row;
            cellIndex = cellindex;
        }
                
        /// <summary> Returns the index of this cell in its row.
        /// </summary> 
        [System.Runtime.CompilerServices.SpecialName]
        public int GetCellIndex()
        {
            return this.cellIndex;
        }

        /// <summary> Returns the row element at this cell's index.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public GlD8qC2Rx6pk2eKyg71.CellValue GetCellElement()
        {
            // Reads the row's collection at cellIndex on each call, so the result reflects the
            // row's current contents.
            return (GlD8qC2Rx6pk2eKyg71.CellValue)(row.EtF4NwCou.ZaQgom4d9[cellIndex]);
        }

        public override WtYs1va0hbs0tLSX39Q.CellStyle BuildCellProperties()
        {
            WtYs1va0hbs0tLSX39Q.CellStyle cellStyle = base.BuildCellProperties();
            // Starts from the base style, then sets F2DYkinsZs to true and oJLYSwEl1R to the row's
            // nesting level.
            cellStyle.nLy29HrtY.F2DYkinsZs = true;
            cellStyle.nLy29HrtY.oJLYSwEl1R = row.VEjsf24HW.GetNestingLevel();
            return cellStyle;
        }

        public override ScopeTrees.ScopeNode CreateChildNode()
        {
            // The child is created one level deeper than the row, for example level 3 for a row at
            // level 2, and is attached to this cell before being returned.
            ScopeTrees.ScopeNode childNode = new ScopeTrees.ScopeNode(
                        this.row.VEjsf24HW.GetNestingLevel() + 1);
            this.UweMo0A1x(childNode);
            return childNode;
        }

        internal override void RenderTo(Rendering.WriteContext p0,
                StringBuilder p1) {
            base.RenderTo(p0, p1);
            // Extra markers follow only when the cell has children. The level marker is added only
            // beyond level 1, so a row at level 2 writes it with the value 2.
            if (this.QnRgYGaoH() > 0) {
                Markers.ChunkType.LineBreaker.xSnrL0YEm(p1);
                Markers.ChunkType.fThak1lsv.xSnrL0YEm(p1);
                Markers.ChunkType.mjEYeUNlBB.xSnrL0YEm(p1);
                
                if (this.row.VEjsf24HW.GetNestingLevel() > 1) {
                    Markers.ChunkType.YXGYESuaXH.rcbkpAqnm(p1,
                        this.row.VEjsf24HW.GetNestingLevel());
                }
            }
        }
    }
}
