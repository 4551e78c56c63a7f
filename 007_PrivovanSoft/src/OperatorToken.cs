/*
 * Field token for a single operator. A static table maps four operator kinds to display names, and
 * a list holds five symbol characters.
 */
using System.Collections;

internal sealed class OperatorToken : FieldBase
{
    public static readonly Hashtable Names;
    public static readonly ArrayList Symbols;

    static OperatorToken()
    {
        Names = new Hashtable();
        Symbols = new ArrayList();
        Names[FieldKind2.Uplus] = EmbeddedStrings.GetString(-1352011427);
        Names[FieldKind2.Uminus] = EmbeddedStrings.GetString(-1352013697);
        Names[FieldKind2.Percent] = EmbeddedStrings.GetString(-1352019626);
        Names[FieldKind2.Parentheses] = EmbeddedStrings.GetString(-1352013637);
        // The characters are boxed into the ArrayList; the parentheses give two symbols but share
        // one Names entry.
        Symbols.AddRange(new char[] { '+', '-', '%', '(', ')' });
    }

    public OperatorToken(FieldKind2 kind) : base(kind, 1, (FieldFlags)2)
    {
    }

    public override string ToString()
    {
        // Looks up the value from oao, cast to FieldKind2, in Names; a kind with no entry gives
        // null.
        return Names[(FieldKind2)oao()] as string;
    }
}
