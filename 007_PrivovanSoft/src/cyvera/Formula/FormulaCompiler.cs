using cyvera.Core;

namespace cyvera.Formula
{
    /// <summary>
    /// Описывает класс обеспечивающий компиляцию формул.
    /// </summary>
    internal class FormulaCompiler
    {
        private Lexer lexer;

        private FunctionList functionList;

        private SyntaxParser syntaxParser;

        private IExternalAccessor externalAccessor;


        /// <summary>
        /// Инициализирует новый экземпляр класса.
        /// </summary>
        /// <param name="externalAccessor">Объект обеспечивающий доступ к данным.</param>
        /// <param name="functionList">Список функций.</param>
        public FormulaCompiler(IExternalAccessor externalAccessor, FunctionList functionList)
        {
            this.functionList = functionList;
            this.externalAccessor = externalAccessor;
        }

        /// <summary>
        /// Производит компиляцию формулы.
        /// </summary>
        /// <param name="source">Исходный код.</param>
        /// <param name="sheetIndex">Позиция текущего листа в списке listsRefs.</param>
        /// <param name="shared">Признак того, что формула shared.</param>
        /// <returns>Синтаксическое дерево или <c>null</c> в случае неудачи.</returns>
        public SyntaxItem Compile(string source, int sheetIndex, bool shared)
        {
            lexer = new Lexer();
            syntaxParser = new SyntaxParser(functionList, externalAccessor, sheetIndex);
            // Both Analyse and Parse signal success with 1, and any other value leaves the tree
            // null.
            int ret = lexer.Analyse(source);
            if (ret == 1)
            {
                ret = this.syntaxParser.Parse(lexer.Tokens, shared);
            }
            SyntaxItem tree = null;
            if (ret == 1)
            {
                tree = this.syntaxParser.Tree;
            }
            // The lexer and parser are rebuilt on every call and released afterwards, so no state
            // is carried over between compilations.
            lexer = null;
            syntaxParser = null;
            return tree;
        }
    }
}
