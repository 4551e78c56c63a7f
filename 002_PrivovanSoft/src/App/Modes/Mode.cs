/*
 * Enumerates three modes: Read is 0, Write is 1 and Append is 2 by default.
 */
namespace App.Modes {
    internal enum Mode
    {
        Read,
        Write,
        Append
    }
}
