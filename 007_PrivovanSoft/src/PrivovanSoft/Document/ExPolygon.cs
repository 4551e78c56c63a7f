/*
 * Pairs one outer point list with any number of hole point lists.
 */
using System.Collections.Generic;

namespace PrivovanSoft.Document
{
    class ExPolygon
    {
        public List<IntPoint> outer;
        public List<List<IntPoint>> holes;
    }
}
