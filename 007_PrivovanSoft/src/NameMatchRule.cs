/*
 * Rule bound to one name. It always reports Specificity UnitZ, describes itself as a fixed prefix
 * plus the name, and passes the name to the writer when applied. It matches by calling the first
 * element's U.MCFgZ with the name and ignores the second argument.
 */
using System.Text;

internal sealed class NameMatchRule : IRule
{
    private readonly string name;

    public NameMatchRule(string name)
    {
        this.name = name;
    }

    public PackedVector4 Specificity
    {
        get
        {
            return PackedVector4.UnitZ;
        }
    }

    public string Description
    {
        get
        {
            return EmbeddedStrings.GetString(-1352013666) + this.name;
        }
    }

    public void Apply(ElementWriter writer)
    {
        writer.h2FgC(this.name);
    }

    public bool Matches(IMeasurable element, IMeasurable other)
    {
        return element.U.MCFgZ(this.name);
    }
}
