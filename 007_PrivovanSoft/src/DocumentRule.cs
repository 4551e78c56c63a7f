/*
 * Holds a rule's condition list, parsed from text by FormulaParser with a factory reached through
 * the owner chain. GetText renders the list back to text, and WriteContent writes that text
 * together with the rendered children. SetText parses strictly and throws DomException on bad
 * syntax.
 */
using System.Collections.Generic;
using System.IO;

internal sealed class DocumentRule : ChildContainer, IHasContent, ITextValued, GroupNode, ElementState, IWritable
{
    // Fields
    private readonly ItemList5 conditions;

    // Methods
    internal DocumentRule(Context2 owner) : base(owner, ElementKind4.Document)
    {
        conditions = new ItemList5();
    }

    public string GetText()
    {
        return DocumentTextExtensions.ToDocumentText((IWritable)conditions);
    }

    public void SetText(string text)
    {
        TryLoadContent(text, true);
    }

    public IContentList GetContentList()
    {
        return conditions;
    }

    protected override void AttachNode(ElementState node)
    {
        base.AttachNode(node);
        var source = (IHasContent)(object)node;
        // Replaces this rule's conditions with those of the attached node.
        conditions.Clear();
        conditions.AddRange((IEnumerable<ITextSource2>)source.GetContentList());
    }

    public bool TryLoadContent(string text, bool throwOnError)
    {
        ObjectFactoryBase factory = ((ElementFlags3)((ObjectNode)this).OnFgZ()).MxFgZ().UAFgZ<ObjectFactoryBase>();
        IEnumerable<ITextSource2> parsed = FormulaParser.ParseFormula(text, factory);
        // The list is cleared before the parse result is checked, so a failed parse leaves it
        // empty.
        conditions.Clear();
        if (parsed != null)
        {
            conditions.AddRange(parsed);
            return true;
        }
        if (throwOnError)
        {
            throw new DomException(ErrorCode2.SyntaxError);
        }
        return false;
    }

    public override void WriteContent(TextWriter writer, WriteContext context)
    {
        string rules = context.RAFgC(Children());
        writer.Write(context.RAFgZ(LookupKeys.ThirdName, GetText(), rules));
    }
}
