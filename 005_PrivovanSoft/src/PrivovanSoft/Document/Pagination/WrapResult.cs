/*
 * Three-way result of a wrap step: none, updated, or primary.
 */
namespace PrivovanSoft.Document.Pagination
{
    internal enum WrapResult { None, Updated, Primary };
}
