/*
 * Records a color, a shading value, two x and two y positions, and a posClose value; the default
 * constructor sets shading to 10000.
 */
namespace cyvera
{
  public class ColorBkStruct
  {
    public int color;
    public float bposx;
    public float dposx;
    public float bposy;
    public float dposy;
    public int posClose;
    public int shading;

    public ColorBkStruct()
      {
      color = 0;
      bposx = 0;
      bposx = 0;
      dposy = 0;
      dposy = 0;
      posClose = 0;
      shading = 10000;
      }

    /// <summary>
    /// Shading is the second argument, before the positions; TextFormatCopy passes its values in
    /// this order.
    /// </summary>
    public ColorBkStruct(int c, int shad, float bx, float ex, float by, float ey, int posCl)
      {
      color = c;
      bposx = bx;
      dposx = ex;
      bposy = by;
      dposy = ey;
      posClose = posCl;
      shading = shad;
      }
    }
}
