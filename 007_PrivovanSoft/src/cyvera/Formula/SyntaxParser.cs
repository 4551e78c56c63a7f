/*
 * Builds a tree of SyntaxItem nodes from a token list by recursive descent, and every level
 * returns 1 on success or -1 on error. Precedence runs from ParseExpression (comparisons, loosest)
 * through ParseAdditive, ParseMultiplicative, ParsePower and ParsePercent down to ParsePrimary,
 * and each level calls the next tighter one for its operands. All levels share the tokens cursor,
 * and each advances it past what it consumes. Operands that are words or addresses go to
 * ParseReference, which makes them boolean constants, cell ranges through SyntaxRangeItem, or
 * defined names through the external accessor. Parse must be the entry point, because it positions
 * the cursor and sets the formula-type flag that ParseReference reads.
 */
namespace cyvera.Formula
{
    /// <summary>
    /// Syntax parser class
    /// </summary>
    internal class SyntaxParser
    {
        /// <summary>
        /// Builded tokens list
        /// </summary>
        private Tokens tokens;
        /// <summary>
        /// Builded syntax tree
        /// </summary>
        private SyntaxItem tree;
        /// <summary>
        /// References to function list
        /// </summary>
        private FunctionList functions;
        /// <summary>
        /// References to external accessor
        /// </summary>
        private IExternalAccessor accessor;
        /// <summary>
        /// Number of sheet containing code
        /// </summary>
        private int sheetNumber;
        /// <summary>
        /// Number format interface
        /// </summary>
        private System.Globalization.CultureInfo culture;
        /// <summary>
        /// Type of formula - user or calculating
        /// </summary>
        private bool formulaType;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="functionList">references to function list</param>
        /// <param name="externalAccessor">references to external accessor</param>
        /// <param name="sheet">Number of sheet containing code</param>
        public SyntaxParser(FunctionList functionList, IExternalAccessor externalAccessor, int sheet)
        {
            functions = functionList;
            accessor = externalAccessor;
            sheetNumber = sheet;
            // The culture is captured once here and is used only to convert number tokens to
            // double in ParsePrimary.
            culture = Factory.FormulaCompiler.cultureInfo;
        }

        /// <summary>
        /// Build syntax tree
        /// </summary>
        /// <param name="tokenList">tokens</param>
        /// <param name="type">Type of formula - user or calculating</param>
        /// <returns>result: 1 - OK, -1 - error</returns>
        public int Parse(Tokens tokenList, bool type)
        {
            // formulaType is read only during this call, by ParseReference, and is reset to false
            // before returning.
            formulaType = type;
            tokens = tokenList;
            tree = null;
            tokens.GotoFirst();
            int result = ParseExpression(ref tree);
            // A successful parse that stops before the end of the tokens still fails. For example,
            // tokens for "1 2" parse "1" and leave "2", so the result becomes -1.
            if (result == 1 && !tokens.Eof) result = -1;
            // On any failure the tree is dropped, so Tree returns null rather than a partial tree.
            if (result != 1) tree = null;
            formulaType = false;
            return result;
        }

        /// <summary>
        /// Syntax tree after building
        /// </summary>
        public SyntaxItem Tree
        {
            get { return tree; }
        }

        /// <summary>
        /// Comparison expression (whole formula)
        /// </summary>
        /// <param name="node">root of expression</param>
        /// <returns>result: 1 - OK, -1 - error</returns>
        private int ParseExpression(ref SyntaxItem node)
        {
            SyntaxItem operand = null;
            int result = ParseAdditive(ref operand);
            if (result == 1)
            {
                // Only one comparison operator is looked for after the left operand. If none
                // follows, the additive result is the whole expression.
                switch (tokens.TokenType)
                {
                    case TokenType.LT_EQ:
                        node = new SyntaxItem(SyntaxItemType.SA_EQ, tokens.Value);
                        break;
                    case TokenType.LT_NE:
                        node = new SyntaxItem(SyntaxItemType.SA_NE, tokens.Value);
                        break;
                    case TokenType.LT_GE:
                        node = new SyntaxItem(SyntaxItemType.SA_GE, tokens.Value);
                        break;
                    case TokenType.LT_LE:
                        node = new SyntaxItem(SyntaxItemType.SA_LE, tokens.Value);
                        break;
                    case TokenType.LT_GT:
                        node = new SyntaxItem(SyntaxItemType.SA_GT, tokens.Value);
                        break;
                    case TokenType.LT_LT:
                        node = new SyntaxItem(SyntaxItemType.SA_LT, tokens.Value);
                        break;
                    default:
                        node = null;
                        break;
                }
                if (node == null)
                    node = operand;
                else
                {
                    // The operator token is consumed before the right side is parsed; otherwise
                    // the recursive call would start on the operator itself.
                    tokens.Next();
                    node.AddChild(operand);
                    // The right side recurses into ParseExpression rather than ParseAdditive, so
                    // comparisons nest to the right: "a=b<c" yields SA_EQ(a, SA_LT(b, c)).
                    result = ParseExpression(ref operand);
                    if (result == 1)
                        node.AddChild(operand);
                    else
                        node = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Addition, subtraction and concatenation
        /// </summary>
        private int ParseAdditive(ref SyntaxItem node)
        {
            TokenType type;
            SyntaxItem operand = null;
            int result = ParseMultiplicative(ref node);
            if (result == 1)
            {
                type = tokens.TokenType;
                // Each pass wraps the tree built so far as the left child, so the tree leans left
                // and evaluates left to right. For example, "1-2+3" becomes SA_ADD(SA_SUB(1,2),3).
                // The loop stops at the first token that is not plus, minus or concatenation.
                while (result == 1 && !tokens.Eof && (type == TokenType.LT_PLUS || type == TokenType.LT_MINUS || type == TokenType.LT_CONCAT))
                {
                    operand = node;
                    node = null;
                    switch (type)
                    {
                        case TokenType.LT_PLUS:
                            node = new SyntaxItem(SyntaxItemType.SA_ADD, tokens.Value);
                            break;
                        case TokenType.LT_MINUS:
                            node = new SyntaxItem(SyntaxItemType.SA_SUB, tokens.Value);
                            break;
                        case TokenType.LT_CONCAT:
                            node = new SyntaxItem(SyntaxItemType.SA_CONCAT, tokens.Value);
                            break;
                    }
                    tokens.Next();
                    node.AddChild(operand);
                    result = ParseMultiplicative(ref operand);
                    if (result == 1)
                        node.AddChild(operand);
                    else
                        node = null;
                    // The lookahead type is refreshed only on success. On failure node is already
                    // null and the loop ends on result.
                    if (result == 1)
                    {
                        type = tokens.TokenType;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Multiplication and division
        /// </summary>
        private int ParseMultiplicative(ref SyntaxItem node)
        {
            TokenType type;
            SyntaxItem operand = null;
            int result = ParsePower(ref node);
            if (result == 1)
            {
                type = tokens.TokenType;
                // This is the same left-leaning loop as in ParseAdditive, for multiply and divide:
                // "8/4/2" becomes SA_DIV(SA_DIV(8,4),2). It binds tighter than addition because
                // ParseAdditive gets its operands from here.
                while (result == 1 && !tokens.Eof && (type == TokenType.LT_MUL || type == TokenType.LT_DIV))
                {
                    operand = node;
                    node = null;
                    switch (type)
                    {
                        case TokenType.LT_MUL:
                            node = new SyntaxItem(SyntaxItemType.SA_MUL, tokens.Value);
                            break;
                        case TokenType.LT_DIV:
                            node = new SyntaxItem(SyntaxItemType.SA_DIV, tokens.Value);
                            break;
                    }
                    tokens.Next();
                    node.AddChild(operand);
                    result = ParsePower(ref operand);
                    if (result == 1)
                        node.AddChild(operand);
                    else
                        node = null;
                    if (result == 1)
                    {
                        type = tokens.TokenType;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Power
        /// </summary>
        private int ParsePower(ref SyntaxItem node)
        {
            SyntaxItem operand = null;
            int result = ParsePercent(ref node);
            if (result == 1)
            {
                // Power also loops left to right, so "2^3^2" becomes SA_POWER(SA_POWER(2,3),2).
                // Its operands come from ParsePercent, so percent binds tighter than power.
                while (result == 1 && !tokens.Eof && tokens.TokenType == TokenType.LT_POWER)
                {
                    operand = node;
                    node = new SyntaxItem(SyntaxItemType.SA_POWER, tokens.Value);
                    node.AddChild(operand);
                    tokens.Next();
                    // Unary signs are handled in ParsePrimary, below this level, so "-2^2" parses
                    // as SA_POWER(SA_UNARMINUS(2),2).
                    result = ParsePercent(ref operand);
                    if (result == 1)
                        node.AddChild(operand);
                    else
                        node = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Unary operators, groups, functions and operands
        /// </summary>
        private int ParsePrimary(ref SyntaxItem node)
        {
            int result;
            TokenType type = tokens.TokenType;
            SyntaxItem list;
            Token nextToken;
            int index;
            SyntaxItem child = null;

            result = 1;
            // An identifier is a function call only when the very next token is a left bracket.
            // Otherwise, including when it is the last token, it is retyped as a range, so
            // ParseReference treats it as an address, a boolean or a name.
            if (type == TokenType.LT_IDENT)
            {
                nextToken = tokens[1];
                if (nextToken != null)
                {
                    if (nextToken.Type != TokenType.LT_LBR)
                        type = TokenType.LT_RANGE;
                }
                else
                    type = TokenType.LT_RANGE;
            }
            switch (type)
            {
                case TokenType.LT_PLUS:
                case TokenType.LT_MINUS:
                    {
                        // Unary signs recurse into ParsePrimary, so they can stack ("--1" gives
                        // SA_UNARMINUS(SA_UNARMINUS(1))). Each sign applies only to the single
                        // primary that follows it.
                        if (type == TokenType.LT_PLUS) node = new SyntaxItem(SyntaxItemType.SA_UNARPLUS, tokens.Value);
                        else
                            node = new SyntaxItem(SyntaxItemType.SA_UNARMINUS, tokens.Value);
                        tokens.Next();
                        result = ParsePrimary(ref child);
                        if (result == 1)
                            node.AddChild(child);
                    }
                    break;
                case TokenType.LT_LBR:
                    {
                        // The group node holds the bracketed expression as its one child. The
                        // closing bracket must follow that expression directly, or the whole
                        // primary fails.
                        node = new SyntaxItem(SyntaxItemType.SA_GROUP, tokens.Value);
                        tokens.Next();
                        result = ParseExpression(ref child);
                        if (result == 1)
                        {
                            node.AddChild(child);
                            type = tokens.TokenType;
                            if (type != TokenType.LT_RBR)
                                result = -1;
                            else
                                tokens.Next();
                        }
                    }
                    break;
                case TokenType.LT_IDENT:
                    {
                        nextToken = tokens[1];
                        if (nextToken.Type != TokenType.LT_LBR)
                        {
                            tokens.Next();
                            result = -1;
                        }
                        else
                        {
                            // The two Next calls skip the function name and its opening bracket.
                            // If a closing bracket follows at once, the call has zero arguments
                            // and ParseArguments is not called.
                            node = new SyntaxItem(SyntaxItemType.SA_FUNC, tokens.Value);
                            tokens.Next();
                            tokens.Next();
                            if (tokens.TokenType != TokenType.LT_RBR)
                            {
                                result = ParseArguments(node);
                            }
                            // After the arguments the cursor must sit on the closing bracket. That
                            // bracket is consumed at the tokens.Next call further down, and only
                            // once the name has been resolved.
                            if (result == 1 && tokens.TokenType != TokenType.LT_RBR)
                            {
                                result = -1;
                            }
                            if (result == 1)
                            {
                                // FunctionPtg is looked up with the upper-cased name. A negative
                                // id either sends the node down the special-name path below or
                                // fails the parse.
                                node.IntValue = functions.FunctionPtg(node.Value.ToUpper());
                                if (node.IntValue < 0)
                                {
                                    // An unknown name is accepted only if it equals one fixed
                                    // string from t.ani. With one argument, the call node is
                                    // replaced by that argument, which is detached from it by
                                    // clearing Parent.
                                    if (node.Value.ToUpper() == t.ani(-1437609388))
                                    {
                                        if (node.Count == 1)
                                        {
                                            node = node[1];
                                            node.Parent = null;
                                        }
                                        else if (node.Count > 1)
                                        {
                                            // With two or more arguments, the call becomes an
                                            // SA_MEMFUNC over a chain of SA_LIST nodes built from
                                            // the last argument backwards. For arguments a,b,c,d
                                            // the loop gives list0=[inner1,d] and
                                            // inner1=[inner2,c], and then inner2=[a,b], so a and b
                                            // end up deepest. AddChild re-parents each argument to
                                            // its list.
                                            SyntaxItem memFunc = new SyntaxItem(SyntaxItemType.SA_MEMFUNC, string.Empty);
                                            list = new SyntaxItem(SyntaxItemType.SA_LIST, string.Empty);
                                            memFunc.AddChild(list);
                                            if (node.Count > 2)
                                            {
                                                for (index = node.Count; index > 2; index--)
                                                {
                                                    SyntaxItem inner =
                                                        new SyntaxItem(SyntaxItemType.SA_LIST, string.Empty);
                                                    list.AddChild(inner);
                                                    list.AddChild(node[index]);
                                                    list = inner;
                                                }
                                            }
                                            list.AddChild(node[1]);
                                            list.AddChild(node[2]);
                                            node = memFunc;
                                        }
                                    }
                                    else
                                    {
                                        // The break leaves the switch without consuming the
                                        // closing bracket. Because result is -1, node is cleared
                                        // at the end of the method.
                                        result = -1;
                                        break;
                                    }
                                }
                                tokens.Next();
                            }
                        }
                    }
                    break;
                case TokenType.LT_NUMBER:
                    node = new SyntaxItem(SyntaxItemType.SA_NUMBER, tokens.Value);
                    tokens.Next();
                    try
                    {
                        // The conversion uses the captured culture, so the decimal separator in
                        // the number text must match it. Any exception from the conversion marks
                        // this primary as an error.
                        node.DecValue = System.Convert.ToDouble(node.Value, culture);
                    }
                    catch
                    {
                        result = -1;
                    }

                    break;
                case TokenType.LT_STRING:
                    node = new SyntaxItem(SyntaxItemType.SA_STRING, tokens.Value);
                    tokens.Next();
                    break;
                case TokenType.LT_RANGE:
                case TokenType.LT_3DRANGE:
                    // Range tokens, 3D range tokens and identifiers not followed by a bracket all
                    // start as SA_RANGE nodes holding their text. ParseReference then rewrites the
                    // node's type, value and range data.
                    node = new SyntaxItem(SyntaxItemType.SA_RANGE, tokens.Value);
                    tokens.Next();
                    result = ParseReference(node, node.Value);
                    break;
                default: result = -1;
                    break;
            }
            // Every failing branch ends here, so callers never receive a half-built subtree.
            if (result != 1) node = null;
            return result;
        }

        /// <summary>
        /// Percent
        /// </summary>
        private int ParsePercent(ref SyntaxItem node)
        {
            SyntaxItem operand = null;
            int result = ParsePrimary(ref node);
            if (result == 1)
            {
                // Percent is a postfix operator that can repeat: "50%%" gives
                // SA_PERCENT(SA_PERCENT(50)). It takes no operand after itself.
                while (result == 1 && !tokens.Eof && tokens.TokenType == TokenType.LT_PERCENT)
                {
                    operand = node;
                    node = new SyntaxItem(SyntaxItemType.SA_PERCENT, tokens.Value);
                    node.AddChild(operand);
                    tokens.Next();
                }
            }
            return result;
        }

        /// <summary>
        /// Function arguments list
        /// </summary>
        private int ParseArguments(SyntaxItem function)
        {
            SyntaxItem argument = null;
            int result = 1;

            // Each leading separator adds an SA_MISSINGARG child, so "f(;x)" gets the children
            // [missing, x].
            while (tokens.TokenType == TokenType.LT_LISTSEP)
            {
                argument = new SyntaxItem(SyntaxItemType.SA_MISSINGARG, tokens.Value);
                tokens.Next();
                function.AddChild(argument);
            }
            if (tokens.TokenType != TokenType.LT_RBR)
            {
                result = ParseExpression(ref argument);
                if (result == 1)
                {
                    function.AddChild(argument);
                    while (result == 1 && tokens.TokenType == TokenType.LT_LISTSEP)
                    {
                        tokens.Next();
                        // A separator followed by another separator or by the closing bracket
                        // records a missing argument without advancing. The next loop pass, or the
                        // caller, then handles that token. Examples: "f(x;;y)" yields [x, missing,
                        // y] and "f(x;)" yields [x, missing].
                        if (tokens.TokenType == TokenType.LT_LISTSEP || tokens.TokenType == TokenType.LT_RBR)
                        {
                            argument = new SyntaxItem(SyntaxItemType.SA_MISSINGARG, tokens.Value);
                            function.AddChild(argument);
                        }
                        else
                        {
                            result = ParseExpression(ref argument);
                            if (result == 1)
                                function.AddChild(argument);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Defined name
        /// </summary>
        private int ParseName(SyntaxItem node, string text)
        {
            int externId;
            // bangPos > 0 needs at least one character before '!'. A leading '!' is therefore not
            // split off and stays part of the name text.
            int bangPos = text.IndexOf('!');
            int nameId;
            string book;
            int sheet = sheetNumber;

            externId = 0;
            if (bangPos > 0)
            {
                book = text.Substring(0, bangPos);
                text = text.Substring(bangPos + 1);
                // The book prefix is passed as both arguments of GetExternID, and a negative id
                // fails. On success, the name is looked up on the sheet that GetSheetIDs returns
                // in its middle output, not on the parser's own sheet.
                externId = accessor.GetExternID(book, book);
                if (externId < 0) return -1;
                int firstId, lastId;
                if (!accessor.GetSheetIDs(externId, out firstId, out sheet, out lastId)) return -1;
            }
            nameId = accessor.GetNameIDByName(text, sheet);
            // Name ids below 1 are treated as not found.
            if (nameId < 1) return -1;

            // The node becomes SA_NAME: IntValue holds the name id, and the range item carries
            // only the extern id, which is 0 when there was no book prefix.
            node.RangeValue = new SyntaxRangeItem();
            node.ItemType = SyntaxItemType.SA_NAME;
            node.Value = string.Empty;
            node.IntValue = nameId;
            node.RangeValue.ExternId = externId;
            return 1;
        }

        /// <summary>
        /// Boolean constant, range or defined name
        /// </summary>
        private int ParseReference(SyntaxItem node, string text)
        {
            int result = 1;
            // Two constant strings are checked first, both case-insensitively: the first sets
            // IntValue 1 and the second sets 0. Text matching either never reaches address or name
            // parsing.
            if (text.ToLower() == t.ani(-1438093368))
            {
                node.ItemType = SyntaxItemType.SA_BOOL;
                node.IntValue = 1;
                return result;
            }
            if (text.ToLower() == t.ani(-1438093314))
            {
                node.ItemType = SyntaxItemType.SA_BOOL;
                node.IntValue = 0;
                return result;
            }

            node.RangeValue = new SyntaxRangeItem();
            node.ItemType = SyntaxItemType.SA_RANGE;
            node.Value = string.Empty;
            // Text that does not parse as an address falls back to a defined-name lookup in the
            // else branch.
            result = node.RangeValue.ParseRange(text, accessor);
            if (result == 1)
            {
                // For formulas parsed with type true on a sheet number above 0, a 2D reference is
                // converted to 3D pointing at the parser's own sheet. REF2D becomes REF3D and
                // RANGE2D becomes RANGE3D, using the id from GetExternIDBySheetID. An id of 0 or
                // less fails the parse.
                if (formulaType && (node.RangeValue.RangeType == SyntaxRangeType.REF2D
                        || node.RangeValue.RangeType == SyntaxRangeType.RANGE2D) && sheetNumber > 0)
                {
                    int externId = accessor.GetExternIDBySheetID(sheetNumber, sheetNumber);
                    if (externId > 0)
                    {
                        node.RangeValue.ExternId = externId;
                        node.RangeValue.RangeType = node.RangeValue.RangeType == SyntaxRangeType.REF2D ?
                                                    SyntaxRangeType.REF3D : SyntaxRangeType.RANGE3D;
                    }
                    else
                        result = -1;
                }
            }
            else result = ParseName(node, text);
            return result;
        }
    }
}
