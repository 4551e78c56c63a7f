using System.Collections.Generic;

[DomName("MutationObserver")]
internal sealed partial class ChangeQueue
{
    /// <summary>
    /// Dequeuing empties the queue as the caller iterates; records left when iteration stops early
    /// stay queued.
    /// </summary>
    internal IEnumerable<BaseBuilder> DequeueAll()
    {
        // Return the records in the order in which they were added.
        while (fqx.Count > 0)
        {
            yield return fqx.Dequeue();
        }
    }
}
