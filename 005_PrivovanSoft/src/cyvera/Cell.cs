/*
 * Holds one cell's coordinates, integer settings and flags as public fields. It also holds
 * four-entry arrays of border color, width and type. Clear resets a cell, and CellCopy writes its
 * values into another cell.
 */
namespace cyvera
{
  public class Cell
  {
    public enum eBorder {Dotted_brdrdot,Dashed_brdrdash,Dashed_brdrdashsm,Solid_brdrs,Double_brdrdb,Groove__,Ridge__,Inset__,Outset__,Inherit__ }
    public float x1, y1, x2, y2;
    public int[] color;
    public double[] width;
    public eBorder[] borderType;
    public int brdr;
    public int mrg;
    public int mrg2;
    public int mrgv;
    public int btext;
    public int etext;
    public int bkcolor;
    public double shdng;
		public TextFormat tf_cell;
    public Table nested_table_in_next_page;
    public bool NoWrap;
    public bool TextNotExsist;

    /// <summary>
    /// The arrays are allocated before Clear runs, because Clear writes all four entries of each
    /// one.
    /// </summary>
    public Cell()
      {
      color = new int[4];
      width = new double[4];
      borderType = new eBorder[4];
      Clear();
      }

    public void Clear()
      {
      // Clear sets the integer settings and each color entry to -1, each width to 0 and each
      // border type to Solid_brdrs; tf_cell and nested_table_in_next_page are left untouched.
      x1 = y1 = x2 = y2 = 0;
      brdr = -1;
      mrg2 = mrg = mrgv = -1;
      btext = -1;
      etext = -1;
      for (int a = 0; a < 4; color[a++] = -1) { }
      for (int a = 0; a < 4; width[a++] = 0) { }
      for (int a = 0; a < 4; borderType[a++] = eBorder.Solid_brdrs) { }
      bkcolor = -1;
      shdng = -1;
      NoWrap = false;
      TextNotExsist = false;
      }

    /// <summary>
    /// Copies from this cell into cl, not the reverse. cl needs arrays of at least four entries,
    /// and tf_cell and nested_table_in_next_page are not copied.
    /// </summary>
    public void CellCopy(Cell cl)
      {
      cl.x1 = this.x1;
      cl.x2 = this.x2;
      cl.y1 = this.y1;
      cl.y2 = this.y2;      
      cl.brdr = this.brdr;
      cl.mrg = this.mrg; cl.mrg2 = this.mrg2;
      cl.mrgv = this.mrgv;
      cl.btext = this.btext;
      cl.etext = this.etext;
      for (int a = 0; a < 4; a++)
        {
        cl.color[a] = this.color[a];
        cl.width[a] = this.width[a];
        cl.borderType[a] = this.borderType[a];
        }            
      cl.bkcolor = this.bkcolor;
      cl.shdng = this.shdng;
      cl.NoWrap = this.NoWrap;
      cl.TextNotExsist = this.TextNotExsist;
      }
    }
}
