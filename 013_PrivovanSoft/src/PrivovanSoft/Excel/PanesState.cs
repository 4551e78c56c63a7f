/*
 * Pane layout states frozen, frozen split and split, numbered 0 to 2.
 */
namespace PrivovanSoft.Excel
{
    internal enum PanesState
    {
        Frozen = 0,
        FrozenSplit = 1,
        Split = 2
    }
}
