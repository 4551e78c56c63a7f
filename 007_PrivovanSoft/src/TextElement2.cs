/*
 * Text node whose value is never null: the constructor and the setter put an empty string in place
 * of null. AttachNode copies the text from another source, and WriteTo writes it escaped through
 * the context's format for SecondName.
 */
using System.IO;

internal sealed class TextElement2 : ObjectNode, ITextSource, ElementState, IWritable
{
    private string text;

    internal TextElement2(Context2 context)
        : base(context, ElementKind4.Text)
    {
        this.text = string.Empty;
    }

    public string Text
    {
        get
        {
            return text;
        }
        set
        {
            this.text = value ?? string.Empty;
        }
    }

    protected override void AttachNode(ElementState state)
    {
        this.text = ((ITextSource)state).Text;
    }

    public override void WriteTo(TextWriter writer, WriteContext context)
    {
        writer.Write(context.Format(LookupKeys.SecondName, StringUtil.Escape(this.text)));
    }
}
