/*
 * Groups a vertical offset, a list of positions and a ByteClass stream. Both filling constructors
 * create their own ArrayList and ByteClass instead of sharing the caller's, but the list elements
 * are added as they are.
 */
namespace cyvera
{
  public class FootNote
  {
    public float addUpY;//добавляет к нижней границе
    public System.Collections.ArrayList arPos;
    public ByteClass Stream;

    public FootNote()
      {
      addUpY = 0;
      arPos = new System.Collections.ArrayList();
      Stream = new ByteClass();
      }

    /// <summary>
    /// Pos must not be null; an empty Pos gives an empty arPos.
    /// </summary>
    public FootNote(float Y, System.Collections.ArrayList Pos, ByteClass str)
      {
      addUpY = Y;
      arPos = new System.Collections.ArrayList();
      for (int a = 0; a < Pos.Count; a++) { arPos.Add(Pos[a]); }
      Stream = new ByteClass();
      Stream.Add(str);
      }

    public FootNote(FootNote fn)
      {
      addUpY = fn.addUpY;
      arPos = new System.Collections.ArrayList();
      for (int a = 0; a < fn.arPos.Count; a++) { arPos.Add(fn.arPos[a]); }
      Stream = new ByteClass();
      Stream.Add(fn.Stream);
      }
    }
}
