/*
 * Plain mutable holder of session fields.
 */
namespace Records
{
    internal class SessionRecord
    {
        internal bool IsEnabled;
        internal int Version;
        internal int Offset;
        internal int Length;
        internal int Flags;
        internal string Title;
        internal string Description;

        /// <summary>
        /// Sets nothing, so fields start false, zero or null.
        /// </summary>
        internal SessionRecord()
        {
        }
    }
}
