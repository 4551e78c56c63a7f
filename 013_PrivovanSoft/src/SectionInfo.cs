/*
 * Mutable holder for three integers and a list of Ka that starts empty.
 */
using System.Collections.Generic;

internal sealed class SectionInfo
{
    public int First;
    public int Second;
    public int Third;
    public List<Ka> Items = new List<Ka>();
}
