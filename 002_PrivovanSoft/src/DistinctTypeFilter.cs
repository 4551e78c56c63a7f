/*
 * Walks every node from vqm, nested ones included, and yields an ehi() value each time it differs
 * from the last one stored under its runtime type name. Repeats of the stored instance are
 * skipped, but a different instance of a type name already seen is still yielded.
 */
using System.Collections.Generic;

internal sealed partial class DistinctTypeFilter
{
    public IEnumerable<Token> GetDistinctTypes()
    {
        var kyr = new Dictionary<string, Token>();

        using (var klj = vqm.GetNodes(true).GetEnumerator())
        {
            while (klj.MoveNext())
            {
                var id = klj.Current;
                if (!kyr.ContainsKey(id.ehi().GetType().Name))
                {
                    kyr.Add(id.ehi().GetType().Name, null);
                }

                // The key is always present by this point, so only the inequality decides whether
                // a value is yielded.
                if (kyr.ContainsKey(id.ehi().GetType().Name) && kyr[id.ehi().GetType().Name] != id.ehi())
                {
                    kyr[id.ehi().GetType().Name] = id.ehi();
                    yield return id.ehi();
                }
            }
        }
    }
}
