/// <summary>
/// Extension methods that render an IWritable to a string, using a new TextFormatter for plain text
/// or a new RichTextFormatter for rich text.
/// </summary>
internal static class TextRenderExtensions
{
    public static string ToPlainText(this IWritable value)
    {
        return DocumentTextExtensions.ToDocumentTextWithFormat(value, new TextFormatter());
    }

    public static string ToRichText(this IWritable value)
    {
        return DocumentTextExtensions.ToDocumentTextWithFormat(value, new RichTextFormatter());
    }
}
