/*
 * Vertex in a doubly linked chain through Previous and Next.
 */
using System;

namespace Polygons {
    internal class VertexNode {
        public int Index;
        public cyvera.utils.IntPoint Point;
        public VertexNode Previous;
        public VertexNode Next;
    }
}
