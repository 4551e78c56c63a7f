/*
 * Three anchor states: not yet set, fixed, or rejected.
 */
namespace PrivovanSoft.Document.Pagination
{
    internal enum AnchorState {None, Fixed, Rejected };
}
