/// <summary>
/// Stores a name, an index, a signed offset and a rule, all fixed at construction. Description
/// formats the name and index together with the offset's sign and size. WriteTo passes all four
/// values to an ElementWriter. GetAxis always returns UnitZ.
/// </summary>
internal abstract class IndexedReference
{
    private readonly string name;

    private readonly int index;

    private readonly int offset;

    private readonly IRule rule;

    public IndexedReference(string name, int index, int offset, IRule rule)
    {
        this.name = name;
        this.index = index;
        this.offset = offset;
        this.rule = rule;
    }

    public PackedVector4 GetAxis()
    {
        return PackedVector4.UnitZ;
    }

    public string Description()
    {
        string text = index.ToString();
        string sign = string.Empty;
        string str = string.Empty;
        // The sign text and the number both stay empty when the offset is zero.
        if (offset > 0)
        {
            sign = EmbeddedStrings.GetString(-1352011427);
            int num = offset;
            str = num.ToString();
        }
        else if (offset < 0)
        {
            sign = EmbeddedStrings.GetString(-1352013697);
            int num = offset;
            // Negating the value gives its size, so an offset of -3 produces the number text "3".
            str = (-num).ToString();
        }

        return string.Format(EmbeddedStrings.GetString(-1352013705), new object[4] { name, text, sign, str });
    }

    public string Name()
    {
        return name;
    }

    public int GetIndex()
    {
        return index;
    }

    public int GetOffset()
    {
        return offset;
    }

    public IRule GetTarget()
    {
        return rule;
    }

    public void WriteTo(ElementWriter writer)
    {
        writer.WriteReference(name, index, offset, rule);
    }
}
