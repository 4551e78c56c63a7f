/*
 * Holds a break's position and the first and last limits of its span, set by the constructor and
 * exposed through subclass properties.
 */
namespace cyvera.Spreadsheet
{
  public class PageBreak
  {
    internal int UPEGngEIo9;
    internal int SaBG3uXgRf;
    internal int KCBGInShba;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal PageBreak(int breakIndex, int firstLimit, int lastLimit)
    {
      UZWjNQnnkj1G7u3ltkF.DVjXpCnvjaulk9a97EF.aK8wehGzfkk0o();
      this.UPEGngEIo9 = breakIndex;
      this.SaBG3uXgRf = firstLimit;
      this.KCBGInShba = lastLimit;
    }
  }
}
