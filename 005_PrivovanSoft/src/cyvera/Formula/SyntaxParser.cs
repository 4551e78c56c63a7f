/*
 * Builds a SyntaxItem tree from a tokenized spreadsheet formula by recursive descent, with one
 * method per precedence level. From loosest to tightest the levels are comparisons,
 * add/subtract/concatenate, multiply/divide, power, postfix percent and single operands. The
 * methods return 1 on success and another value on failure. They all advance one shared Tokens
 * cursor, so each level starts right after its left operand. Function names resolve through the
 * FunctionList, and reference text that is neither boolean nor a range falls back to a defined
 * name via the IExternalAccessor. Tree holds the result of the last Parse.
 */
using System;


namespace cyvera.Formula
{
    public class SyntaxParser
    {
        private Tokens tokens;
        private SyntaxItem treeRoot;
        private FunctionList funcs;
        private IExternalAccessor externs;
        private int sheetId;
        /// <summary>
        /// Captured once from Factory.FormulaCompiler at construction and used to convert number
        /// tokens.
        /// </summary>
        private System.Globalization.CultureInfo cultureInfo;
        /// <summary>
        /// True only during a Parse call with SwitchTo3D set; it makes parse_RANGE turn plain cell
        /// and area references into 3D references to this parser's sheet.
        /// </summary>
        private bool useAreaVersionOfUnknownFunctionRef = false;

        public SyntaxParser(FunctionList Funcs, IExternalAccessor Extern, int SheetID)
        {
            funcs = Funcs;
            externs = Extern;
            sheetId = SheetID;
            cultureInfo = Factory.FormulaCompiler.cultureInfo;
        }

        public int Parse(Tokens tokens, bool SwitchTo3D)
        {
            useAreaVersionOfUnknownFunctionRef = SwitchTo3D;
            this.tokens = tokens;
            this.treeRoot = null;
            this.tokens.GotoFirst();
            // Leftover tokens after a complete expression fail the whole parse, e.g. the unmatched
            // ')' in 1+2).
            int res = parse_SA_EQUAL(ref this.treeRoot);
            if (res == 1)
            {
                if (!this.tokens.Eof)
                    res = -1;
            }

            // Tree is null after any failure, so a half-built tree is never exposed.
            if (res != 1)
                this.treeRoot = null;
            // Reset so the flag cannot carry into a later parse.
            useAreaVersionOfUnknownFunctionRef=false;
            return res;
        }
        public SyntaxItem Tree
        { 
            get
            { 
                return treeRoot;
            }
        }




        #region парсинг выражения
        /// <summary>
        /// Comparison level: the right side recurses into this same method, so comparisons nest to
        /// the right and a&lt;b=c becomes LT(a, EQ(b,c)); a lone operand is passed up unchanged.
        /// </summary>
        private int parse_SA_EQUAL(ref SyntaxItem parent)
        {
            SyntaxItem child = null;
            int res = 0;
            res = parse_SA_ADD_SUB_CONCAT(ref child);
            if (res != 1)
                return res;
            switch (this.tokens.TokenType)
            {
                case TokenType.LT_LT:
                    parent = new SyntaxItem(SyntaxItemType.SA_LT, this.tokens.Value);
                    break;
                case TokenType.LT_EQ:
                    parent = new SyntaxItem(SyntaxItemType.SA_EQ, this.tokens.Value);
                    break;
                case TokenType.LT_NE:
                    parent = new SyntaxItem(SyntaxItemType.SA_NE, this.tokens.Value);
                    break;
                case TokenType.LT_GE:
                    parent = new SyntaxItem(SyntaxItemType.SA_GE, this.tokens.Value);
                    break;
                case TokenType.LT_LE:
                    parent = new SyntaxItem(SyntaxItemType.SA_LE, this.tokens.Value);
                    break;
                case TokenType.LT_GT:
                    parent = new SyntaxItem(SyntaxItemType.SA_GT, this.tokens.Value);
                    break;
                default:
                    parent = null;
                    break;
            }
            if (parent == null)
            {
                parent = child;
                return res;
            }
            tokens.Next();
            parent.AddChild(child);
            // child is reused as the out slot for the right operand once it has been attached as
            // the left one.
            res = parse_SA_EQUAL(ref child);
            if (res == 1)
                parent.AddChild(child);
            else
                parent = null;
            return res;
        }

        /// <summary>
        /// Left-associative loop: each pass makes the tree built so far the left child of a new
        /// node, so 1-2-3 becomes SUB(SUB(1,2),3); &amp; shares precedence with + and -.
        /// </summary>
        private int parse_SA_ADD_SUB_CONCAT(ref SyntaxItem parent)
        {
            TokenType tokenType;
            SyntaxItem child = null;
            int res = 0;

            res = parse_SA_MUL_DIV(ref parent);

            if (res != 1)
                return res;
            tokenType = this.tokens.TokenType;
            while ((res == 1) && (!this.tokens.Eof) && ((tokenType == TokenType.LT_PLUS) || (tokenType == TokenType.LT_MINUS) || (tokenType == TokenType.LT_CONCAT)))
            {
                child = parent;
                parent = null;
                switch (tokenType)
                {
                    case TokenType.LT_PLUS:
                        parent = new SyntaxItem(SyntaxItemType.SA_ADD, this.tokens.Value);
                        break;
                    case TokenType.LT_MINUS:
                        parent = new SyntaxItem(SyntaxItemType.SA_SUB, this.tokens.Value);
                        break;
                    case TokenType.LT_CONCAT:
                        parent = new SyntaxItem(SyntaxItemType.SA_CONCAT, this.tokens.Value);
                        break;
                }
                this.tokens.Next();
                parent.AddChild(child);
                res = parse_SA_MUL_DIV(ref child);
                // On failure the partial node is dropped and the loop exits through its res check.
                if (res == 1)
                    parent.AddChild(child);
                else
                    parent = null;
                if (res == 1)
                    tokenType = this.tokens.TokenType;
            }
            return res;
        }

        /// <summary>
        /// Same loop one level tighter, so 1+2*3 becomes ADD(1, MUL(2,3)) and 8/4/2 becomes
        /// DIV(DIV(8,4),2).
        /// </summary>
        private int parse_SA_MUL_DIV(ref SyntaxItem parent)
        {
            TokenType tokenType;
            SyntaxItem child = null;
            int res = 0;
            res = parse_SA_POWER(ref parent);
            if (res != 1)
                return res;
            tokenType = this.tokens.TokenType;
            while ((res == 1) && (!this.tokens.Eof) && ((tokenType == TokenType.LT_MUL) || (tokenType == TokenType.LT_DIV)))
            {
                child = parent;
                parent = null;
                switch (tokenType)
                {
                    case TokenType.LT_MUL:
                        parent = new SyntaxItem(SyntaxItemType.SA_MUL, this.tokens.Value);
                        break;
                    case TokenType.LT_DIV:
                        parent = new SyntaxItem(SyntaxItemType.SA_DIV, this.tokens.Value);
                        break;
                }
                this.tokens.Next();
                parent.AddChild(child);
                res = parse_SA_POWER(ref child);
                if (res == 1)
                    parent.AddChild(child);
                else
                    parent = null;
                if (res == 1)
                    tokenType = this.tokens.TokenType;
            }
            return res;
        }

        /// <summary>
        /// A loop as well, so powers group to the left: 2^3^2 becomes POWER(POWER(2,3),2), i.e. 64.
        /// </summary>
        private int parse_SA_POWER(ref SyntaxItem parent)
        {
            SyntaxItem child = null;
            int res = 0;
            res = parse_SA_PERCENT(ref parent);
            if (res != 1)
                return res;
            while ((res == 1) && (!this.tokens.Eof) && (this.tokens.TokenType == TokenType.LT_POWER))
            {
                child = parent;
                parent = new SyntaxItem(SyntaxItemType.SA_POWER, this.tokens.Value);
                parent.AddChild(child);
                this.tokens.Next();
                res = parse_SA_PERCENT(ref child);
                if (res == 1)
                    parent.AddChild(child);
                else
                    parent = null;
            }
            return res;
        }

        /// <summary>
        /// Operand level. A sign binds before any power or percent around it, so -2^2 becomes
        /// POWER(UNARMINUS(2),2) and -5% becomes PERCENT(UNARMINUS(5)).
        /// </summary>
        private int parse_SA_UNARY(ref SyntaxItem parent)
        {
            TokenType tokenType = this.tokens.TokenType;
            SyntaxItem child = null;
            Token token;
            int res = 1;
            // An identifier is a function call only when tokens[1] is an opening bracket;
            // otherwise, including when tokens[1] is null, it is handled as a range or name.
            if (tokenType == TokenType.LT_IDENT)
            {
                token = (Token)this.tokens[1];
                if (token != null)
                {
                    if (token.Type != TokenType.LT_LBR)
                        tokenType = TokenType.LT_RANGE;
                }
                else
                    tokenType = TokenType.LT_RANGE;
            }
            switch (tokenType)
            {
                case TokenType.LT_PLUS:
                case TokenType.LT_MINUS:
                    if (tokenType == TokenType.LT_PLUS)
                        parent = new SyntaxItem(SyntaxItemType.SA_UNARPLUS, this.tokens.Value);
                    else
                        parent = new SyntaxItem(SyntaxItemType.SA_UNARMINUS, this.tokens.Value);
                    this.tokens.Next();
                    // Signs stack by recursion, so --1 gives UNARMINUS(UNARMINUS(1)).
                    res = parse_SA_UNARY(ref child);
                    if (res == 1)
                        parent.AddChild(child);
                    break;
                case TokenType.LT_LBR:
                    parent = new SyntaxItem(SyntaxItemType.SA_GROUP, this.tokens.Value);
                    this.tokens.Next();
                    res = parse_SA_EQUAL(ref child);
                    if (res == 1)
                    {
                        parent.AddChild(child);
                        tokenType = this.tokens.TokenType;
                        // The group must close with ')', consumed here; SA_GROUP keeps the
                        // brackets visible in the tree.
                        if (tokenType != TokenType.LT_RBR)
                            res = -1;
                        else
                            this.tokens.Next();
                    }
                    break;
                    

                case TokenType.LT_IDENT:
                    token = (Token)this.tokens[1];
                    if (token.Type != TokenType.LT_LBR)
                    {
                        this.tokens.Next();
                        res = -1;
                        break;
                    }
                    parent = new SyntaxItem(SyntaxItemType.SA_FUNC, this.tokens.Value);
                    // Skips the name and its '('; an immediate ')' means a call without arguments.
                    this.tokens.Next();
                    this.tokens.Next();
                    if (this.tokens.TokenType != TokenType.LT_RBR)
                        res = parse_SA_PARAMETERS(parent);
                    if ((res == 1) && (this.tokens.TokenType != TokenType.LT_RBR))
                        res = -1;
                    if (res == 1)
                    {
                        // The written name is upper-cased before lookup; a negative id means it is
                        // not in the function list.
                        parent.IntValue = funcs.FunctionPtg(parent.Value.ToUpper());
                        if (parent.IntValue < 0)
                        {
                            if (parent.Value.ToUpper() == "MEMFUNC")
                            {
                                // excel emulation
                                if (parent.Count == 1)
                                {
                                    // A one-argument MEMFUNC is replaced by that argument,
                                    // detached from the call node; children are indexed from 1.
                                    parent = parent[1];
                                    parent.Parent = null;
                                }
                                else if (parent.Count > 1)
                                {
                                    SyntaxItem res1, tmp1, tmp2;
                                    // Two or more arguments build a left-nested SA_LIST chain: a,b
                                    // gives MEMFUNC(LIST(a,b)), a,b,c gives
                                    // MEMFUNC(LIST(LIST(a,b),c)), a,b,c,d gives
                                    // MEMFUNC(LIST(LIST(LIST(a,b),c),d)).
                                    res1 = new SyntaxItem(SyntaxItemType.SA_MEMFUNC, "");
                                    tmp1 = new SyntaxItem(SyntaxItemType.SA_LIST, "");
                                    res1.AddChild(tmp1);
                                    if(parent.Count > 2)
                                    {
                                        for(int i = parent.Count;  i > 2; i--)
                                        {
                                            tmp2 = new SyntaxItem(SyntaxItemType.SA_LIST, "");
                                            tmp1.AddChild(tmp2);
                                            tmp1.AddChild(parent[i]);
                                            tmp1 = tmp2;
                                        }
                                    }
                                    tmp1.AddChild(parent[1]);
                                    tmp1.AddChild(parent[2]);
                                    parent = res1;
                                }
                            }
                            else
                            {
                                // Any other unknown function name fails the parse.
                                res = -1;
                                break;
                            }
                        }
                        // Consumes the ')' confirmed above.
                        this.tokens.Next();
                    }
                    break;
                case TokenType.LT_NUMBER:
                    parent = new SyntaxItem(SyntaxItemType.SA_NUMBER, this.tokens.Value);
                    this.tokens.Next();
                    
                    try
                    {
                        // Converted with the captured culture; text it cannot read fails the parse
                        // after the token has been consumed.
                        parent.DecValue = Convert.ToDouble(parent.Value, this.cultureInfo);
                    }
                    catch(Exception e)
                    {
                        res = -1;
                    }
                    break;
                case TokenType.LT_STRING:
                    parent = new SyntaxItem(SyntaxItemType.SA_STRING, this.tokens.Value);
                    this.tokens.Next();
                    break;
                case TokenType.LT_RANGE:
                case TokenType.LT_3DRANGE:
                    // parse_RANGE classifies the text further and may turn the node into a boolean
                    // or a name.
                    parent = new SyntaxItem(SyntaxItemType.SA_RANGE, this.tokens.Value);
                    this.tokens.Next();
                    res = parse_RANGE(parent, parent.Value);
                    break;
                default:
                    // Any other token, such as ')' or an operator where an operand is expected,
                    // fails.
                    res = -1;
                    break;
            }
            if (res != 1)
                parent = null;
            return res;
        }

        /// <summary>
        /// Postfix % can repeat: 50%% becomes PERCENT(PERCENT(50)).
        /// </summary>
        private int parse_SA_PERCENT(ref SyntaxItem parent)
        {
            SyntaxItem child = null;
            int res = 0;
            res = parse_SA_UNARY(ref parent);
            if (res == 1)
                while ((res == 1) && (!this.tokens.Eof) && (this.tokens.TokenType == TokenType.LT_PERCENT))
                {
                    child = parent;
                    parent = new SyntaxItem(SyntaxItemType.SA_PERCENT, this.tokens.Value);
                    parent.AddChild(child);
                    this.tokens.Next();
                }
            return res;
        }

        /// <summary>
        /// Adds one child per argument, with SA_MISSINGARG for empty slots: F(,,x) gets two missing
        /// arguments then x, and F(a,,b) gets a, a missing one and b. The cursor is left on the
        /// token after the last argument, and the caller checks that it is ')'.
        /// </summary>
        private int parse_SA_PARAMETERS(SyntaxItem parent)
        {
            SyntaxItem child = null;
            int res = 0;

            res = 1;
            while (tokens.TokenType == TokenType.LT_LISTSEP)
            {
                child = new SyntaxItem(SyntaxItemType.SA_MISSINGARG, this.tokens.Value);
                this.tokens.Next();
                parent.AddChild(child);
            }
            if (this.tokens.TokenType == TokenType.LT_RBR)
                return res;
            res = parse_SA_EQUAL(ref child);
            if (res != 1)
                return res;
            parent.AddChild(child);

            while ((res == 1) && (this.tokens.TokenType == TokenType.LT_LISTSEP))
            {
                this.tokens.Next();
                // An empty slot leaves its following separator or ')' unconsumed, so the loop or
                // the caller sees it next.
                if ((this.tokens.TokenType == TokenType.LT_LISTSEP) || (this.tokens.TokenType == TokenType.LT_RBR))
                {
                    child = new SyntaxItem(SyntaxItemType.SA_MISSINGARG, this.tokens.Value);
                    parent.AddChild(child);
                }
                else
                {
                    res = parse_SA_EQUAL(ref child);
                    if (res == 1)
                        parent.AddChild(child);
                }
            }
            return res;
        }

        /// <summary>
        /// Looks the text up as a defined name. A prefix before '!' (not at index 0) is resolved to
        /// an external id, and the second sheet id reported for it replaces this parser's sheet. An
        /// unknown prefix or a name id below 1 fails.
        /// </summary>
        private int parse_RANGE2parent(SyntaxItem parent, string range)
        {
            int parentSheetId, idx, externId = 0;
            parentSheetId = this.sheetId;
            idx = range.IndexOf('!');
            if (idx > 0)
            {
                string extName = range.Substring(0, idx);
                range = range.Substring(idx + 1);
                externId = this.externs.GetExternID(extName, extName);
                if (externId < 0)
                    return -1;
                if (!this.externs.GetSheetIDs(externId, out int relativeSheetInd, out parentSheetId, out int relativeSheetInd2))
                    return -1;
            }
            int nameId = this.externs.GetNameIDByName(range, parentSheetId);
            if (nameId < 1)
                return -1;

            // The node becomes SA_NAME: IntValue holds the name id and RangeValue carries only the
            // external id, 0 without a prefix.
            parent.RangeValue = new SyntaxRangeItem();
            parent.ItemType = SyntaxItemType.SA_NAME;
            parent.Value = string.Empty;
            parent.IntValue = nameId;
            parent.RangeValue.ExternId = externId;
            return 1;
        }
        private int parse_RANGE(SyntaxItem parent, string range)
        {
            // если не bool пробуем считать как CELL или AREA
            int res = 1;
            // true and false match in any letter case and become SA_BOOL with IntValue 1 or 0.
            if (range.ToLower() == "true")
            {
                parent.ItemType = SyntaxItemType.SA_BOOL;
                parent.IntValue = 1;
                return res;
            }
            else if (range.ToLower() == "false")
            {
                parent.ItemType = SyntaxItemType.SA_BOOL;
                parent.IntValue = 0;
                return res;
            }
            else
            {
                
                parent.RangeValue = new SyntaxRangeItem();
                parent.ItemType = SyntaxItemType.SA_RANGE;
                parent.Value = string.Empty;
                // ParseRange's result becomes this method's result unless the steps below change
                // it.
                res = parent.RangeValue.ParseRange(range, this.externs);
            }

            // Only text that ParseRange rejects is retried as a defined name.
            if (res == 1)
            {
                // With SwitchTo3D, a cell becomes RANGE3D and an area RANGE3D2D, both bound to the
                // external id of this parser's own sheet; a sheetId of 0 or below skips this.
                if (useAreaVersionOfUnknownFunctionRef && (parent.RangeValue.RangeType == SyntaxRangeType.CELL || parent.RangeValue.RangeType == SyntaxRangeType.RANGE2D) && this.sheetId > 0)
                {
                    // An id of 0 or less fails the parse without trying the name fallback.
                    int newExternId = this.externs.GetExternIDBySheetID(this.sheetId, this.sheetId);
                    if (newExternId > 0)
                    {
                        parent.RangeValue.ExternId = newExternId;
                        parent.RangeValue.RangeType = parent.RangeValue.RangeType == SyntaxRangeType.CELL ? SyntaxRangeType.RANGE3D : SyntaxRangeType.RANGE3D2D;
                    }
                    else
                        res = -1;
                }
            }
            else
                res = parse_RANGE2parent(parent, range);

            return res;
         }
#endregion
    }
}
