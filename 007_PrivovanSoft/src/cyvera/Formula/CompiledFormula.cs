namespace cyvera.Formula
{
    /// <summary>
    /// Описывает скомпилированную формулу.
    /// </summary>
    internal class CompiledFormula
    {
        private SyntaxItem tree;
        private bool inCalculate;
        private object valueResult;
        private uint changeId;
        private CalcRetCode retCode;

        /// <summary>
        /// Инициализирует новый экземпляр класса.
        /// </summary>
        /// <param name="tree">Синтаксическое дерево формулы.</param>
        public CompiledFormula(SyntaxItem tree)
        {
            this.tree = tree;
            inCalculate = false;
            changeId = 0;
            valueResult = null;
            retCode = CalcRetCode.Ok;
        }

        /// <summary>
        /// Возвращает копию формулы.
        /// </summary>
        /// <param name="rowDif">Смещение по вертикали.</param>
        /// <param name="colDif">Смещение по горизонтали.</param>
        /// <returns>Новый экземпляр класса.</returns>
        public CompiledFormula GetCopy(int rowDif, int colDif)
        {
            // The new copy starts with no cached value and changeId 0, so its first Calc with any
            // non-zero changeId evaluates it.
            return new CompiledFormula(tree.CopyObject(rowDif, colDif));
        }

        /// <summary>
        /// Возвращает копию формулы.
        /// </summary>
        /// <returns>Новый экземпляр класса.</returns>
        public CompiledFormula GetCopy()
        {
            return GetCopy(0, 0);
        }

        /// <summary>
        /// Возвращает копию формулы.
        /// </summary>
        /// <param name="rowBeg">Начальная строка диапазона.</param>
        /// <param name="rowEnd">Конечная строка диапазона.</param>
        /// <param name="colBeg">Начальный столбец диапазона.</param>
        /// <param name="colEnd">Конечный столбец диапазона.</param>
        /// <param name="rowDif">Смещение по вертикали.</param>
        /// <param name="colDif">Смещение по горизонтали.</param>
        /// <returns>Новый экземпляр класса.</returns>
        public CompiledFormula GetCopy(int rowBeg, int colBeg, int rowEnd, int colEnd, int rowDif, int colDif)
        {
            return new CompiledFormula(tree.CopyObject(rowBeg, colBeg, rowEnd, colEnd, rowDif, colDif));
        }

        /// <summary>
        /// Возвращает или задает признак того, производится ли расчет формулы.
        /// </summary>
        public bool InCalculate
        {
            get { return inCalculate; }
            set { inCalculate = value; }
        }

        /// <summary>
        /// Возвращает или задает идентификатор состояния.
        /// </summary>
        public uint ChangeId
        {
            get { return changeId; }
            set { changeId = value; }
        }

        /// <summary>
        /// Возвращает или задает результат расчёта.
        /// </summary>
        public object Value
        {
            get { return valueResult; }
            set { valueResult = value; }
        }

        /// <summary>
        /// Возвращает или задает код возврата при расчете.
        /// </summary>
        public CalcRetCode RetCode
        {
            get { return retCode; }
            set { retCode = value; }
        }

        /// <summary>
        /// Возвращает дерево, по которому строилась компиляция.
        /// </summary>
        public SyntaxItem Tree
        {
            get { return tree; }
        }
    }
}
