/*
 * Maps each of fifteen operator kinds to its symbol string and back, and keeps a flat list of
 * those symbols, all built once in the static constructor from embedded string lookups. Tokens
 * created for a kind are flagged as infix, and converting one to text reads its symbol from the
 * kind-to-symbol table.
 */
using System.Collections;

internal sealed class OperatorToken2 : FieldBase
{
    /// <summary>
    /// Keys are boxed FieldKind2 values, so lookups must pass a FieldKind2 rather than its
    /// underlying integer; a boxed int does not equal a boxed enum and would find nothing.
    /// </summary>
    public static readonly Hashtable SymbolByOperator;
    /// <summary>
    /// Reverse of SymbolByOperator, keyed by the symbol strings; each symbol is stored under the
    /// same string id that was used for its kind in SymbolByOperator.
    /// </summary>
    public static readonly Hashtable OperatorBySymbol;
    /// <summary>
    /// Holds the same fifteen symbols as the two tables, in table order except that the Gt symbol
    /// comes before the Ge symbol, which matters to any caller that scans it in sequence.
    /// </summary>
    public static readonly ArrayList AllSymbols;
    /// <summary>
    /// Runs once before the class is first used; the three collections are created before any entry
    /// is written because every assignment below indexes into them.
    /// </summary>
    static OperatorToken2()
    {
        OperatorToken2.SymbolByOperator = new Hashtable();
        OperatorToken2.OperatorBySymbol = new Hashtable();
        OperatorToken2.AllSymbols = new ArrayList();
        // Assigning through the Hashtable indexer adds the key or replaces an existing value, so
        // repeating a kind here would keep only its last symbol.
        OperatorToken2.SymbolByOperator[FieldKind2.Add] = EmbeddedStrings.GetString(-1352011427);
        OperatorToken2.SymbolByOperator[FieldKind2.Sub] = EmbeddedStrings.GetString(-1352013697);
        OperatorToken2.SymbolByOperator[FieldKind2.Mul] = EmbeddedStrings.GetString(-1352013781);
        OperatorToken2.SymbolByOperator[FieldKind2.Div] = EmbeddedStrings.GetString(-1352030071);
        OperatorToken2.SymbolByOperator[FieldKind2.Power] = EmbeddedStrings.GetString(-1351913368);
        OperatorToken2.SymbolByOperator[FieldKind2.Concat] = EmbeddedStrings.GetString(-1352035744);
        OperatorToken2.SymbolByOperator[FieldKind2.Lt] = EmbeddedStrings.GetString(-1351913285);
        OperatorToken2.SymbolByOperator[FieldKind2.Le] = EmbeddedStrings.GetString(-1351913319);
        OperatorToken2.SymbolByOperator[FieldKind2.Eq] = EmbeddedStrings.GetString(-1352010006);
        OperatorToken2.SymbolByOperator[FieldKind2.Ge] = EmbeddedStrings.GetString(-1351913376);
        OperatorToken2.SymbolByOperator[FieldKind2.Gt] = EmbeddedStrings.GetString(-1352011453);
        OperatorToken2.SymbolByOperator[FieldKind2.Ne] = EmbeddedStrings.GetString(-1351913330);
        OperatorToken2.SymbolByOperator[FieldKind2.Isect] = EmbeddedStrings.GetString(-1352011435);
        OperatorToken2.SymbolByOperator[FieldKind2.List] = EmbeddedStrings.GetString(-1352019671);
        OperatorToken2.SymbolByOperator[FieldKind2.Range] = EmbeddedStrings.GetString(-1352013753);
        // Each string is fetched again rather than reused from the entries above, so the two
        // tables agree only because GetString returns equal strings for the same id.
        OperatorToken2.OperatorBySymbol[EmbeddedStrings.GetString(-1352011427)] = FieldKind2.Add;
        OperatorToken2.OperatorBySymbol[EmbeddedStrings.GetString(-1352013697)] = FieldKind2.Sub;
        OperatorToken2.OperatorBySymbol[EmbeddedStrings.GetString(-1352013781)] = FieldKind2.Mul;
        OperatorToken2.OperatorBySymbol[EmbeddedStrings.GetString(-1352030071)] = FieldKind2.Div;
        OperatorToken2.OperatorBySymbol[EmbeddedStrings.GetString(-1351913368)] = FieldKind2.Power;
        OperatorToken2.OperatorBySymbol[EmbeddedStrings.GetString(-1352035744)] = FieldKind2.Concat;
        OperatorToken2.OperatorBySymbol[EmbeddedStrings.GetString(-1351913285)] = FieldKind2.Lt;
        OperatorToken2.OperatorBySymbol[EmbeddedStrings.GetString(-1351913319)] = FieldKind2.Le;
        OperatorToken2.OperatorBySymbol[EmbeddedStrings.GetString(-1352010006)] = FieldKind2.Eq;
        OperatorToken2.OperatorBySymbol[EmbeddedStrings.GetString(-1351913376)] = FieldKind2.Ge;
        OperatorToken2.OperatorBySymbol[EmbeddedStrings.GetString(-1352011453)] = FieldKind2.Gt;
        OperatorToken2.OperatorBySymbol[EmbeddedStrings.GetString(-1351913330)] = FieldKind2.Ne;
        OperatorToken2.OperatorBySymbol[EmbeddedStrings.GetString(-1352011435)] = FieldKind2.Isect;
        OperatorToken2.OperatorBySymbol[EmbeddedStrings.GetString(-1352019671)] = FieldKind2.List;
        OperatorToken2.OperatorBySymbol[EmbeddedStrings.GetString(-1352013753)] = FieldKind2.Range;
        // AddRange appends, so the list would grow if this ran twice; the static constructor runs
        // only once.
        OperatorToken2.AllSymbols.AddRange(new string[]
        {
        EmbeddedStrings.GetString(-1352011427),
        EmbeddedStrings.GetString(-1352013697),
        EmbeddedStrings.GetString(-1352013781),
        EmbeddedStrings.GetString(-1352030071),
        EmbeddedStrings.GetString(-1351913368),
        EmbeddedStrings.GetString(-1352035744),
        EmbeddedStrings.GetString(-1351913285),
        EmbeddedStrings.GetString(-1351913319),
        EmbeddedStrings.GetString(-1352010006),
        EmbeddedStrings.GetString(-1352011453),
        EmbeddedStrings.GetString(-1351913376),
        EmbeddedStrings.GetString(-1351913330),
        EmbeddedStrings.GetString(-1352011435),
        EmbeddedStrings.GetString(-1352019671),
        EmbeddedStrings.GetString(-1352013753)
        });
    }
    /// <summary>
    /// Passes the kind through to the base with a fixed value of 1 and the Infix flag; any
    /// FieldKind2 is accepted, including kinds with no entry in the tables.
    /// </summary>
    public OperatorToken2(FieldKind2 kind) : base(kind, 1, FieldFlags.Infix)
    {
    }
    public override string ToString()
    {
        // The cast restores the enum type so the key matches the boxed FieldKind2 keys; for a kind
        // with no entry the indexer yields null, and so does this method.
        return OperatorToken2.SymbolByOperator[(FieldKind2)GetKind()] as string;
    }
}
