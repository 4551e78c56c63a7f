/*
 * A node that holds a text string and a ContextWindow; writing it outputs only the window's
 * GetContext() result, and attaching it does nothing.
 */
using System.IO;

internal sealed class RenderedNode : ObjectNode
{
	private readonly string text;

	private readonly ContextWindow content;

	public RenderedNode(Context2 container, string text, ContextWindow content)
		: base(container, default(ElementKind4))
	{
		this.text = text;
		this.content = content;
	}

	public string GetDocument()
	{
		return text;
	}

	public ContextWindow Content()
	{
		return content;
	}

	protected override void AttachNode(ElementState state)
	{
	}

	/// <summary>
	/// The stored text is not written here; only GetDocument returns it.
	/// </summary>
	public override void WriteTo(TextWriter writer, WriteContext context)
	{
		writer.Write(content.GetContext());
	}
}
