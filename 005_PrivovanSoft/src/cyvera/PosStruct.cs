/*
 * Stores a float position, an int position and one or two item numbers. The three-argument
 * constructor sets item2 to 0, and the copy constructor takes all four fields from ps.
 */
namespace cyvera
{
  public class PosStruct
  {
    public float bpos;
    public int epos;
    public int item;
    public int item2;

    public PosStruct()
      {
      bpos = 0;
      epos = 0;
      item = 0;
      item2 = 0;
      }

    public PosStruct(PosStruct ps)
      {
      bpos = ps.bpos;
      epos = ps.epos;
      item = ps.item;
      item2 = ps.item2;
      }
    public PosStruct(float b, int e, int n, int n2)
      {
      bpos = b;
      epos = e;
      item = n;
      item2 = n2;
      }
    public PosStruct(float b, int e, int n)
      {
      bpos = b;
      epos = e;
      item = n;
      item2 = 0;
      }
    }
}
