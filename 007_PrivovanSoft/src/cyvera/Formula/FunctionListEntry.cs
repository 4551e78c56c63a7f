/*
 * Holds one function's table entry as FormulaStore reads it. It carries the token word written
 * after the function token and the argument count, where a negative count means variable arity
 * with an extra count byte. It also holds the return class and the per-argument classes with a
 * default.
 */
namespace cyvera.Formula
{
    class FunctionListEntry
    {
        string _name;
        int _ptg;
        int _argsCount;
        int _cols;
        int _return;
        int _volatile;
        int[] _classes;

        public FunctionListEntry(string name, int ptg, int ret, int args, int cols, int Vol)
            : this(name, ptg, ret, args, cols, Vol, null) { }

        public FunctionListEntry(string name, int ptg, int ret, int args, int cols, int Vol, int[] classes)
        {
            _name = name;
            _ptg = ptg;
            _argsCount = args;
            _cols = cols;
            _return = ret;
            _volatile = Vol;
            if (classes != null)
                _classes = classes;
        }

        public int Ptg
        {
            get { return _ptg; }
        }
        public int ArgsCount
        {
            get { return _argsCount; }
        }
        public string Name
        {
            get { return _name; }
        }
        public int RetClass
        {
            get { return _return; }
        }
        public int DefArgClass
        {
            get { return _cols; }
        }
        public int Vol
        {
            get { return _volatile; }
        }

        /// <summary>
        /// The argument index is 1-based. Without a class table, or past its end, the default class
        /// is returned: with a two-entry table, ArgClass(2) reads _classes[1] and ArgClass(3) falls
        /// back to DefArgClass.
        /// </summary>
        public int ArgClass(int i)
        {
            if (_classes == null || _classes.Length < i)
                return _cols;
            return _classes[i - 1];
        }
    }
}
