/// <summary>
/// Factory for part of <see cref="FieldBase"/>.
/// </summary>
internal sealed class TokenFactory
{
    #region constructors
    /// <summary>
    /// Prevents a default instance of the <see cref="TokenFactory"/> class from being created.
    /// </summary>
    private TokenFactory()
    {
    }
    #endregion

    #region methods
    /// <summary>
    /// Converts the specified array.
    /// </summary>
    /// <param name="sheet">The reader.</param>
    /// <param name="data">The array.</param>
    /// <param name="index">The index.</param>
    /// <returns>The parsed array.</returns>
    public static FieldBase ReadToken(Worksheet sheet, byte[] data, int index)
    {
        // The byte at index is the token code. For example, with index 5, data[5] picks the token
        // kind and its payload starts at data[6].
        byte test = data[index];
        FieldBase c = CreateToken(sheet, test);
        // The token reads its own fields from the byte after the code, so the code byte is never
        // passed to it.
        c.LoadBytes(data, index + 1);
        return c;
    }

    /// <summary>
    /// Converts the specified formula.
    /// </summary>
    /// <param name="name">The formula.</param>
    /// <param name="scope">The optional number of arguments.</param>
    /// <param name="count">The number of args.</param>
    /// <returns>The token.</returns>
    public static FieldBase CreateFunction(string name, ItemScope scope, byte count)
    {
        // The outcome of the registry lookup decides which of two token families is built. The
        // scope then picks one of three kinds within that family.
        FieldBase result = null;
        ItemRegistry localText = ItemRegistry.GetInstance();
        // Gets the shared ItemRegistry instance, looks up the name and calls nlh on the entry it
        // finds. A true result leads to ItemReference, and a false result to ObjectReference.
        bool test = localText.FindByName(name).nlh();
        if (test)
        {
            switch (scope)
            {
                // Fix, Optional and Variable map in order to Func1, Func2 and Func3.
                case ItemScope.Fix:
                    result = new ItemReference(FieldKind2.Func1);
                    break;
                case ItemScope.Optional:
                    result = new ItemReference(FieldKind2.Func2);
                    break;
                case ItemScope.Variable:
                    result = new ItemReference(FieldKind2.Func3);
                    break;
            }
            // Tokens of this family receive only the name.
            result.LoadArguments(new object[] { name });
        }
        else
        {
            switch (scope)
            {
                // Fix, Optional and Variable map in order to FuncVar1, FuncVar2 and FuncVar3.
                case ItemScope.Fix:
                    result = new ObjectReference(FieldKind2.FuncVar1);
                    break;
                case ItemScope.Optional:
                    result = new ObjectReference(FieldKind2.FuncVar2);
                    break;
                case ItemScope.Variable:
                    result = new ObjectReference(FieldKind2.FuncVar3);
                    break;
            }
            // Tokens of this family also receive the argument count as a second argument, after
            // the name.
            result.LoadArguments(new object[] { name, count });
        }
        return result;
    }

    /// <summary>
    /// Creates the token for the given code.
    /// </summary>
    /// <param name="sheet">The reader.</param>
    /// <param name="kind">The code.</param>
    /// <returns>The new token.</returns>
    public static FieldBase CreateToken(Worksheet sheet, FieldKind2 kind)
    {
        // Maps each kind to one token class. Kinds sharing a class pass the kind on to it, so the
        // token keeps its exact variant, except where the class constructor takes no kind.
        FieldBase test = null;
        switch (kind)
        {
            // These four kinds share OperatorToken.
            case FieldKind2.Uplus:
            case FieldKind2.Uminus:
            case FieldKind2.Percent:
            case FieldKind2.Parentheses:
                test = new OperatorToken(kind);
                break;
            // All of these kinds share OperatorToken2, separate from the four kinds above.
            case FieldKind2.Add:
            case FieldKind2.Sub:
            case FieldKind2.Mul:
            case FieldKind2.Div:
            case FieldKind2.Power:
            case FieldKind2.Concat:
            case FieldKind2.Lt:
            case FieldKind2.Le:
            case FieldKind2.Eq:
            case FieldKind2.Ge:
            case FieldKind2.Gt:
            case FieldKind2.Ne:
            case FieldKind2.Isect:
            case FieldKind2.List:
            case FieldKind2.Range:
                test = new OperatorToken2(kind);
                break;
            case FieldKind2.Func1:
            case FieldKind2.Func2:
            case FieldKind2.Func3:
                test = new ItemReference(kind);
                break;
            case FieldKind2.FuncVar1:
            case FieldKind2.FuncVar2:
            case FieldKind2.FuncVar3:
                test = new ObjectReference(kind);
                break;
            case FieldKind2.MissArg:
                // MissArg, Str, Err, Bool, Int and Num build tokens whose constructors take no
                // kind or sheet.
                test = new XX();
                break;
            case FieldKind2.Str:
                test = new UnicodeStringValue();
                break;
            case FieldKind2.Err:
                test = new ReservedNames();
                break;
            case FieldKind2.Bool:
                test = new BoolValue();
                break;
            case FieldKind2.Int:
                test = new ShortRecord2();
                break;
            case FieldKind2.Num:
                test = new DoubleRecord();
                break;
            case FieldKind2.Array1:
            case FieldKind2.Array2:
            case FieldKind2.Array3:
                test = new PackedRecord(kind);
                break;
            case FieldKind2.Ref3d1:
            case FieldKind2.Ref3d2:
            case FieldKind2.Ref3d3:
                // The 3D reference kinds are one of the three groups that use the sheet, here
                // passed straight into PG.
                test = new PG(sheet, kind);
                break;
            case FieldKind2.Area3d1:
            case FieldKind2.Area3d2:
            case FieldKind2.Area3d3:
                // 3D area kinds take the sheet's parent book instead of the sheet. A null sheet
                // passes null and never calls GetParentBook.
                test = new SheetReference(kind, sheet == null ? null : sheet.GetParentBook());
                break;
            case FieldKind2.RefErr3d1:
            case FieldKind2.RefErr3d2:
            case FieldKind2.RefErr3d3:
                test = new LabelCaption(kind);
                break;
            case FieldKind2.AreaErr3d1:
            case FieldKind2.AreaErr3d2:
            case FieldKind2.AreaErr3d3:
                test = new FallbackEntry(kind);
                break;
            case FieldKind2.Name1:
            case FieldKind2.Name2:
            case FieldKind2.Name3:
                // Name kinds are the third group that uses the sheet.
                test = new IndexedStringValue(kind, sheet);
                break;
            case FieldKind2.RefErr1:
            case FieldKind2.RefErr2:
            case FieldKind2.RefErr3:
                test = new ParseFailure(kind);
                break;
            case FieldKind2.Ref1:
            case FieldKind2.Ref2:
            case FieldKind2.Ref3:
                test = new CellReference(kind);
                break;
            case FieldKind2.Area1:
            case FieldKind2.Area2:
            case FieldKind2.Area3:
                test = new TokenChecks(kind);
                break;
            case FieldKind2.Exp:
            case FieldKind2.Tbl:
            case FieldKind2.Attr:
                test = new FixedPayload(kind);
                break;
            default:
                // Any kind without a case, for example a code read from bad data, throws an
                // ArgumentException whose message ends with the kind.
                throw new System.ArgumentException(EmbeddedStrings.GetString(-1351985904) + kind);
        }

        return test;
    }

    /// <summary>
    /// Creates the token for the given code.
    /// </summary>
    /// <param name="sheet">The reader.</param>
    /// <param name="code">The code.</param>
    /// <returns>The new token.</returns>
    public static FieldBase CreateToken(Worksheet sheet, byte code)
    {
        // The byte is cast straight to FieldKind2 with no range check, so an unmatched value
        // reaches the default case and throws there.
        FieldKind2 wfvalue = (FieldKind2)code;
        return TokenFactory.CreateToken(sheet, wfvalue);
    }
    #endregion
}
