/*
 * Holds an outer point ring and hole rings; both lists stay null until assigned.
 */
using System.Collections.Generic;

namespace PrivovanSoft.Document
{
    internal class ExPolygon
    {
        public List<IntPoint> outer;
        public List<List<IntPoint>> holes;

        public ExPolygon()
        {
        }
    }
}
