/*
 * Lazily yields the values returned by GP.iet up to and including the first one whose kjn() equals
 * PP.a; options default to s3.gyn.
 */
using System.Collections.Generic;

internal static class Partitions
{
    public static IEnumerable<gP> Z(BS options = null, PP source = default, object filter = null)
    {
        BS resolvedOptions = options ?? s3.gyn;
        GP partitioner = new GP(source, resolvedOptions);
        gP currentPartition = null;
        if (filter != null) partitioner.Z(filter);
        // Because this is a do-while loop, at least one value is yielded.
        do
        {
            currentPartition = partitioner.iet();
            yield return currentPartition;
        }
        while (currentPartition.kjn() != PP.a);
    }
}
