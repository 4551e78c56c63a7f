/*
 * Vertical alignment starts at 1, so default(AlignVertical), which is 0, matches no named member.
 */
namespace cyvera.RtfWriter {
  public enum AlignVertical {
    Top = 1,
    Middle,
    Bottom
  }
}
