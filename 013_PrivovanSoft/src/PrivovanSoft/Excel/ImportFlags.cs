using System;

namespace PrivovanSoft.Excel
{
    /// <summary>
    /// Extra streams read with an XLS file.
    /// </summary>
    [Flags]
    internal enum ImportFlags
    {
        None = 0,
        ReadVerifier = 1,
        ReadKeyInfo = 2,
        All = ReadVerifier | ReadKeyInfo
    }
}
