/*
 * Extension methods render a YT text through TextFormatter, choosing plain or rich output by
 * visitor.
 */
#nullable disable
internal static class TextExtensions
{
  public static string ToPlainText(this YT text)
  {
    return TextFormatter.Z(text, (ITextVisitor) new PlainTextVisitor());
  }

  public static string ToRichText(this YT text)
  {
    return TextFormatter.Z(text, (ITextVisitor) new RichTextVisitor());
  }
}
