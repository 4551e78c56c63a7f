/*
 * Combinable bit flags; None is 0, and Note | List gives 3.
 */
using System;

namespace PrivovanSoft.Document.Pagination
{
    [Flags]
    internal enum InlineFlags
    {
        None = 0,
        Note = 1,
        List = 2,
        AutoUpdate = 4,
        TableOfEntries = 8,
    }
}
