/*
 * Node with Parent and Sibling links, Left and Right vertices, and Start and End ClipRange values.
 */
using System;

namespace Sweep {
    internal class SweepNode {
        public int Index;
        public bool IsOpen;
        public SweepNode Parent;
        public SweepNode Sibling;
        public Polygons.VertexNode Left;
        public Polygons.VertexNode Right;
        public ClipRange Start;
        public ClipRange End;
    }
}
