/*
 * Writes a document as text: options are cast to Xj, and the string from leb is written with the
 * encoding Xj.Z() supplies.
 */
using System.IO;

internal sealed class TextExporter : ExporterBase
{
	public TextExporter()
	{
	}

	public void WriteContent(DocumentContext context, Stream stream, Mk options)
	{
		Xj textOptions = (Xj)options;
		context.ibk(false);
		StreamWriter writer = new StreamWriter(stream, textOptions.Z());
		writer.Write(((ElementClone)context).u().leb(textOptions.u(), textOptions.kbr(), textOptions.C(), textOptions.y(), false, false, false, false));
		// Flushed but not disposed, so the caller's stream stays open.
		writer.Flush();
	}
}
