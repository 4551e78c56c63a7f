/*
 * Ten record statuses, numbered by declaration position: Draft zero, Restored nine.
 */
namespace Statuses
{
    internal enum RecordStatus
    {
        Draft,
        Published,
        Pending,
        Approved,
        Rejected,
        Archived,
        Deleted,
        Expired,
        Suspended,
        Restored
    }
}
