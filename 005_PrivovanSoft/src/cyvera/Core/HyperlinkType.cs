/*
 * Hyperlink kinds, with xlHltNone (3) placed after the three real targets.
 */
namespace cyvera.Core {
  public enum HyperlinkType {
    xlHltURL = 0,
    xlHltUNC = 1,
    xlHltFile = 2,
    xlHltNone = 3
  }
}
