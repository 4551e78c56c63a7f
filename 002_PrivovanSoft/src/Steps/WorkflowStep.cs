/*
 * Five workflow steps, valued zero to four in declaration order.
 */
namespace Steps
{
    internal enum WorkflowStep
    {
        Start,
        Finish,
        Review,
        Approve,
        Publish
    }
}
