/*
 * Abstract base for renderers: subclasses implement the five draw methods, and the Worksheet given
 * at construction is returned by Context.
 */
using System.ComponentModel;
using SkiaSharp;

internal abstract partial class Renderer
{
	private Worksheet worksheet;

	[EditorBrowsable(EditorBrowsableState.Never)]
	protected Renderer(Worksheet worksheet)
	{
		this.worksheet = worksheet;
	}

	public abstract void DrawRun(BorderEdges edges, SKColor color, BorderStyle3 style);

	public abstract void DrawImage(ShapeAdapter image);

	public abstract void DrawText(string text);

	public abstract void DrawObject(object value);

	public abstract void DrawShape(StyleHandle style);

	internal Worksheet Context()
	{
		return worksheet;
	}

	internal void MarkMultiline(object value)
	{
		// Only a string containing '\n' sets the flag; a lone '\r' or a non-string value leaves it
		// unchanged.
		if (value is string str && str.IndexOf('\n') != -1)
		{
			sKFgZ().y(true);
		}
	}
}
