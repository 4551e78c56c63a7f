/*
 * Holds a ByteClass address, two x and two y positions, a yImg value and posClose. Both
 * constructors give the instance its own ByteClass, and the second one fills it from Url with Add.
 */
namespace cyvera
{
  public class UrlStruct
  {
    public ByteClass UrlAddres;
    public float bposx;
    public float eposx;
    public float yImg;
    public float bposy;
    public float eposy;
    public int posClose;

    public UrlStruct()
      {
      UrlAddres = new ByteClass();
      bposx = 0;
      eposx = 0;
      bposy = 0;
      eposy = 0;
      posClose = 0;
      yImg = 0;
      }

    public UrlStruct(ByteClass Url, float bx, float ex, float by, float ey, float yIm, int posCl)
      {
      UrlAddres = new ByteClass();
      UrlAddres.Add(Url);
      bposx = bx;
      eposx = ex;
      bposy = by;
      eposy = ey;
      yImg = yIm;
      posClose = posCl;
      }
    }
}
