/*
 * Turns closed integer polygons into rings of TreeNode edges and a list of ChainNode events
 * ordered by descending Timestamp. Triangulate strips repeated and collinear vertices from each
 * path and links the remaining ones into a ring through parent and firstChild. ProcessBound then
 * walks the ring, chaining runs of edges through nextSibling and recording one event at each start
 * point it finds. Each ring is kept in outputPolygons, and ResetEdges, RemoveFirstEvent and
 * GetBounds read the events through eventHead and sweepCursor. Once any coordinate exceeds the
 * smaller limit, useLargeRange switches the cross-product tests to WideInteger.
 */
using System.Collections.Generic;

internal class PolygonTriangulator
{
    /// <summary>
    /// Sentinel stored in ratio for an edge whose two endpoints share the same second coordinate;
    /// it is tested by exact equality.
    /// </summary>
    private const double Horizontal = -3.4e+38;

    /// <summary>
    /// Head of the event list, which InsertEvent keeps sorted with the largest Timestamp first.
    /// </summary>
    internal ChainNode eventHead = null;
    /// <summary>
    /// Read position in the event list: ResetEdges sets it to eventHead and RemoveFirstEvent
    /// advances it.
    /// </summary>
    internal ChainNode sweepCursor;
    /// <summary>
    /// Stays set until Reset, so once one path raises it, every later path uses WideInteger
    /// products and the larger coordinate limit.
    /// </summary>
    internal bool useLargeRange = false;

    /// <summary>
    /// One edge list per accepted path, holding the nodes linked into that path's ring.
    /// </summary>
    internal List<List<TreeNode>> outputPolygons = new();

    internal PolygonTriangulator()
    {
        eventHead = null;
        sweepCursor = null;

        useLargeRange = false;
    }

    protected bool IsSamePoint(LongPair _p0, LongPair _p1)
    {
        return _p0.First == _p1.First && _p0.Second == _p1.Second;
    }

    /// <summary>
    /// Follows left links from edges back to edges and returns true only when pt equals one of the
    /// ring's item points exactly; the interior is not tested. The left chain must close on itself.
    /// </summary>
    internal bool IsPointInside(LongPair pt, BoundsRange edges)
    {
        BoundsRange pNext = edges;
        do
        {
            if (IsSamePoint(pNext.item, pt))
            {
                return true;
            }
            pNext = pNext.left;
        } while (pNext != edges);
        return false;
    }

    /// <summary>
    /// Even-odd crossing test. Each edge from item to right.item whose second-coordinate span
    /// contains pt.Second, lower end included and upper excluded, flips res when pt.First lies left
    /// of the edge at that height. For example, with the square (0,0),(4,0),(4,4),(0,4) and pt
    /// (1,1), only the two vertical edges span 1; the x=4 edge flips and the x=0 edge does not,
    /// giving true.
    /// </summary>
    internal bool IsPointInsidePolygon(LongPair pt, BoundsRange edges, bool mul)
    {
        BoundsRange pNext = edges;
        bool res = false;
        if (mul)
        {
            do
            {
                if ((pNext.item.Second <= pt.Second && pt.Second < pNext.right.item.Second) || (pNext.right.item.Second <= pt.Second && pt.Second < pNext.item.Second))
                {
                    // The same test with the product done in WideInteger, so it cannot overflow
                    // when coordinates are in the large range; the division truncates as in the
                    // other branch.
                    if (new WideInteger(pt.First - pNext.item.First) < WideInteger.Multiply(pNext.right.item.First - pNext.item.First, pt.Second - pNext.item.Second) / new WideInteger(pNext.right.item.Second - pNext.item.Second))
                        res = !res;
                }
                pNext = pNext.left;
            } while (pNext != edges);
        }
        else
        {
            do
            {
                if ((pNext.item.Second <= pt.Second && pt.Second < pNext.right.item.Second) || (pNext.right.item.Second <= pt.Second && pt.Second < pNext.item.Second))
                {
                    // The half-open span rejects horizontal edges, so the divisor is never zero,
                    // and it keeps a vertex lying exactly at pt.Second from being counted twice.
                    if (pt.First - pNext.item.First < (pNext.right.item.First - pNext.item.First) * (pt.Second - pNext.item.Second) / (pNext.right.item.Second - pNext.item.Second))
                        res = !res;
                }
                pNext = pNext.left;
            } while (pNext != edges);
        }

        return res;
    }

    /// <summary>
    /// Compares the slopes of two edges by cross-multiplying their extents rather than dividing. An
    /// edge with no change in the second coordinate matches only another such edge, and likewise
    /// for the first coordinate.
    /// </summary>
    internal bool AreCollinear(TreeNode e1, TreeNode e2, bool mul)
    {
        if (e1.endOffset == e1.limit)
        {
            return e2.endOffset == e2.limit;
        }

        if (e1.startOffset == e1.total)
        {
            return e2.startOffset == e2.total;
        }

        if (mul)
        {
            return WideInteger.Multiply(e1.limit - e1.endOffset, e2.total - e2.startOffset) == WideInteger.Multiply(e1.total - e1.startOffset, e2.limit - e2.endOffset);
        }
        else
        {
            return (e1.limit - e1.endOffset) * (e2.total - e2.startOffset) - (e1.total - e1.startOffset) * (e2.limit - e2.endOffset) == 0L;
        }
    }

    /// <summary>
    /// True when the three points lie on one line, by the cross product of p0-p1 and p1-p2. For
    /// example, (0,0),(1,1),(2,2) gives (-1)(-1) on both sides, so the result is true. When p0 and
    /// p1 share a coordinate, the method only compares that coordinate with p2.
    /// </summary>
    protected bool AreCollinear(LongPair p0, LongPair p1, LongPair _p2, bool mul)
    {
        if (p0.Second == p1.Second)
        {
            return p1.Second == _p2.Second;
        }

        if (p0.First == p1.First)
        {
            return p1.First == _p2.First;
        }

        if (mul)
        {
            return WideInteger.Multiply(p0.Second - p1.Second, p1.First - _p2.First) == WideInteger.Multiply(p0.First - p1.First, p1.Second - _p2.Second);
        }
        else
        {
            return (p0.Second - p1.Second) * (p1.First - _p2.First) - (p0.First - p1.First) * (p1.Second - _p2.Second) == 0L;
        }
    }

    /// <summary>
    /// The same cross-product test asks whether segment p0-p1 is parallel to segment p2-p3; the two
    /// segments need not share a point.
    /// </summary>
    protected bool AreCollinear(LongPair p0, LongPair p1, LongPair _p2, LongPair _p3, bool mul)
    {
        if (p0.Second == p1.Second)
        {
            return _p2.Second == _p3.Second;
        }

        if (p0.First == p1.First)
        {
            return _p2.First == _p3.First;
        }

        if (mul)
        {
            return WideInteger.Multiply(p0.Second - p1.Second, _p2.First - _p3.First) == WideInteger.Multiply(p0.First - p1.First, _p2.Second - _p3.Second);
        }
        else
        {
            return (p0.Second - p1.Second) * (_p2.First - _p3.First) - (p0.First - p1.First) * (_p2.Second - _p3.Second) == 0L;
        }
    }

    ~PolygonTriangulator()
    {
        Reset();
    }

    /// <summary>
    /// Empties the event list and the cursor, nulls every stored edge before clearing the lists,
    /// and drops large-range mode so the next path starts with the smaller limit.
    /// </summary>
    public virtual void Reset()
    {
        Clear();

        for (int c1 = 0; c1 < outputPolygons.Count; c1++)
        {
            for (int c2 = 0; c2 < outputPolygons[c1].Count; c2++)
            {
                outputPolygons[c1][c2] = null;
            }
            outputPolygons[c1].Clear();
        }
        outputPolygons.Clear();
        useLargeRange = false;
    }

    /// <summary>
    /// Unlinks the event list one node at a time from the head.
    /// </summary>
    private void Clear()
    {
        while (eventHead != null)
        {
            ChainNode tmp = eventHead.Next;
            eventHead = null;
            eventHead = tmp;
        }

        sweepCursor = null;
    }

    /// <summary>
    /// Adds each path in turn and returns true if at least one was accepted. A rejected path does
    /// not stop the rest, but an out-of-range path throws and ends the call.
    /// </summary>
    public bool Triangulate(List<List<LongPair>> poly, FillMode to)
    {
        bool res = false;
        for (int i = 0; i < poly.Count; i++)
        {
            if (Triangulate(poly[i], to))
                res = true;
        }
        return res;
    }

    /// <summary>
    /// Adds one closed path. Returns false when fewer than three usable vertices remain after
    /// cleaning, and throws GeometryException when a coordinate exceeds the large limit.
    /// </summary>
    public bool Triangulate(List<LongPair> pt, FillMode a)
    {
        int count = pt.Count;
        if (count < 3)
            return false;

        // Holds the cleaned vertices. last indexes the newest kept one, and slots past last may
        // hold stale points that later vertices overwrite.
        var anchorList = new List<LongPair>(count);
        anchorList.Add(new LongPair(pt[0].First, pt[0].Second));

        int last = 0;

        for (int c = 0; c < count; c++)
        {
            long result;

            if (useLargeRange)
                result = 6521908912666391106L;
            else
                result = 1518500249L;

            // A coordinate beyond the current limit either switches to large-range mode, when the
            // larger limit still holds, or throws.
            if (System.Math.Abs(pt[c].First) > result ||
                System.Math.Abs(pt[c].Second) > result)
            {
                if (useLargeRange)
                    throw new GeometryException("Out of range");

                result = 6521908912666391106L;
                if (System.Math.Abs(pt[c].First) > result ||
                    System.Math.Abs(pt[c].Second) > result)
                    throw new GeometryException("Out of range");

                useLargeRange = true;
            }

            // Consecutive repeats are skipped. For example, (0,0),(1,0),(2,0),(2,2) becomes
            // (0,0),(2,0),(2,2): (2,0) is collinear with the two before it and so replaces (1,0),
            // while (2,2) is not collinear and is appended.
            if (!IsSamePoint(anchorList[last], pt[c]))
            {
                if (last > 0 &&
                    AreCollinear(anchorList[last - 1], anchorList[last], pt[c], useLargeRange))
                {
                    // A point that returns to the vertex before last forms a spike. Stepping last
                    // back drops the spike's tip, and the assignment below rewrites that vertex
                    // with the same point.
                    if (IsSamePoint(anchorList[last - 1], pt[c]))
                        last--;
                }
                else
                {
                    last++;
                }

                if (last < anchorList.Count)
                {
                    anchorList[last] = pt[c];
                }
                else
                {
                    var clone = new LongPair(pt[c].First, pt[c].Second);
                    anchorList.Add(clone);
                }
            }
        }

        if (last < 2)
            return false;

        // end is one past last, so the loop below can tell whether a pass removed anything.
        int end = last + 1;

        // Each pass removes at most one vertex where the path's end meets its start: a closing
        // duplicate, a start point equal or collinear to its neighbours (replaced by the last
        // vertex), a last vertex collinear with its neighbours, or the middle of the first three.
        // The loop stops when a pass changes nothing or fewer than three vertices remain, which
        // keeps the indexes 2 and last - 1 in range.
        while (true)
        {
            if (IsSamePoint(anchorList[last], anchorList[0]))
            {
                last--;
            }
            else if (IsSamePoint(anchorList[0], anchorList[1]) ||
                     AreCollinear(anchorList[last], anchorList[0],
                               anchorList[1], useLargeRange))
            {
                anchorList[0] = anchorList[last--];
            }
            else if (AreCollinear(anchorList[last - 1], anchorList[last],
                               anchorList[0], useLargeRange))
            {
                last--;
            }
            else if (AreCollinear(anchorList[0], anchorList[1], anchorList[2], useLargeRange))
            {
                for (int u5 = 2; u5 <= last; u5++)
                {
                    anchorList[u5 - 1] = anchorList[u5];
                }
                last--;
            }

            if (last == end - 1 || last < 2)
                break;

            end = last + 1;
        }

        if (last < 2)
            return false;

        // One TreeNode per kept vertex; the list is stored in outputPolygons before the nodes are
        // initialized.
        var edges = new List<TreeNode>(end);

        for (int j = 0; j < end; j++)
        {
            edges.Add(new TreeNode());
        }

        outputPolygons.Add(edges);
        // InitEdge reads the parent's size and weight, so edge 0 receives its point first. The
        // remaining edges are then filled from end-1 down to 1, each after its parent at the next
        // index, and edge 0 goes last.
        edges[0].size = anchorList[0].First;
        edges[0].weight = anchorList[0].Second;
        InitEdge(edges[end - 1], edges[0], edges[end - 2], anchorList[end - 1], a);

        for (int c = end - 2; c > 0; c--)
        {
            InitEdge(edges[c], edges[c + 1], edges[c - 1], anchorList[c], a);
        }
        InitEdge(edges[0], edges[1], edges[end - 1], anchorList[0], a);

        TreeNode preEdge = edges[0];
        TreeNode pNext = preEdge;

        // Sets size and weight back to startOffset and endOffset, and leaves pNext at the edge
        // with the smallest limit.
        do
        {
            preEdge.size = preEdge.startOffset;
            preEdge.weight = preEdge.endOffset;
            if (preEdge.limit < pNext.limit)
                pNext = preEdge;
            preEdge = preEdge.parent;
        } while (preEdge != edges[0]);


        // From that edge the start moves forward past an edge with positive depth, then past a
        // horizontal one, before ProcessBound begins.
        if (pNext.depth > 0) pNext = pNext.parent;
        if (pNext.ratio == Horizontal) pNext = pNext.parent;
        preEdge = pNext;

        // Each call returns the edge where the next call starts, and the calls repeat until they
        // reach the chosen edge again.
        do
        {
            preEdge = ProcessBound(preEdge);
        }
        while (preEdge != pNext);

        return true;
    }

    /// <summary>
    /// Links x0 into the ring, with the next edge as parent and the previous edge as firstChild,
    /// and stores x0's point in size and weight. The endpoint with the larger second coordinate
    /// goes to startOffset/endOffset and the other to total/limit. depth is 1 when x0's own point
    /// is the larger one, ties included, and -1 otherwise.
    /// </summary>
    private void InitEdge(TreeNode x0, TreeNode x1, TreeNode x2, LongPair x3, FillMode x4)
    {
        x0.parent = x1;
        x0.firstChild = x2;

        x0.size = x3.First;
        x0.weight = x3.Second;

        if (x0.weight >= x0.parent.weight)
        {
            x0.startOffset = x0.size;
            x0.endOffset = x0.weight;
            x0.total = x0.parent.size;
            x0.limit = x0.parent.weight;
            x0.depth = 1;
        }
        else
        {
            x0.total = x0.size;
            x0.limit = x0.weight;
            x0.startOffset = x0.parent.size;
            x0.endOffset = x0.parent.weight;
            x0.depth = -1;
        }

        SetDx(x0);
        x0.kind = x4;
        x0.flags = -1;
    }

    /// <summary>
    /// ratio is the change in the first coordinate per unit of the second. For example,
    /// startOffset/endOffset (0,10) with total/limit (5,0) gives (5-0)/(0-10) = -0.5. Edges with
    /// equal second coordinates get Horizontal instead, so no division by zero occurs.
    /// </summary>
    private void SetDx(TreeNode _d0)
    {
        if (_d0.endOffset == _d0.limit)
        {
            _d0.ratio = Horizontal;
            return;
        }
        _d0.ratio = (double)(_d0.total - _d0.startOffset) / (double)(_d0.limit - _d0.endOffset);
    }

    /// <summary>
    /// Starting after _p0, walks forward through parent links to the next start point and records
    /// one event there. It then walks to the end of that run and returns the edge that follows it.
    /// </summary>
    private TreeNode ProcessBound(TreeNode _p0)
    {
        // Clearing nextSibling ends the previous run's chain at _p0.
        _p0.nextSibling = null;
        _p0 = _p0.parent;

        // Each edge visited points its nextSibling back at the edge before it. The walk stops at a
        // non-horizontal edge whose current second coordinate matches the previous edge's, or at a
        // horizontal edge whose neighbour conditions hold.
        while (true)
        {
            if (_p0.ratio == Horizontal)
            {
                if (_p0.parent.limit < _p0.limit && _p0.parent.startOffset > _p0.firstChild.startOffset)
                    break;
                if (_p0.total != _p0.firstChild.startOffset)
                    SwapX(_p0);
                _p0.nextSibling = _p0.firstChild;
            }
            else
            {
                if (_p0.weight == _p0.firstChild.weight)
                    break;
                _p0.nextSibling = _p0.firstChild;
            }
            _p0 = _p0.parent;
        }

        // The event's Timestamp is the previous edge's endOffset. Right takes _p0 when _p0 is
        // horizontal or has the smaller ratio; otherwise it takes the previous edge, and the other
        // edge becomes Left.
        ChainNode hNew = new ChainNode();
        hNew.Next = null;
        hNew.Timestamp = _p0.firstChild.endOffset;
        if (_p0.ratio == Horizontal)
        {
            if (_p0.startOffset != _p0.firstChild.startOffset)
                SwapX(_p0);
            hNew.Left = _p0.firstChild;
            hNew.Right = _p0;
        }
        else if (_p0.ratio < _p0.firstChild.ratio)
        {
            hNew.Left = _p0.firstChild;
            hNew.Right = _p0;
        }
        else
        {
            hNew.Left = _p0;
            hNew.Right = _p0.firstChild;
        }
        hNew.Left.owner = EdgeSide.Left;
        hNew.Right.owner = EdgeSide.Right;
        InsertEvent(hNew);
        // Continues forward, linking each edge to the next one through nextSibling, until the next
        // edge has the same limit and is not horizontal; horizontal edges passed on the way may be
        // swapped.
        while (true)
        {
            if (_p0.parent.limit == _p0.limit && _p0.parent.ratio != Horizontal)
                break;
            _p0.nextSibling = _p0.parent;
            _p0 = _p0.parent;
            if (_p0.ratio == Horizontal)
            {
                if (_p0.startOffset != _p0.firstChild.total)
                    SwapX(_p0);
            }
        }
        return _p0.parent;
    }

    /// <summary>
    /// Keeps Timestamp descending, and a new node goes ahead of existing nodes with an equal
    /// Timestamp. For example, inserting 5 into 9,5,2 gives 9,5(new),5,2.
    /// </summary>
    private void InsertEvent(ChainNode _b0)
    {
        if (eventHead == null)
        {
            eventHead = _b0;
            return;
        }

        if (_b0.Timestamp >= eventHead.Timestamp)
        {
            _b0.Next = eventHead;
            eventHead = _b0;
        }
        else
        {
            ChainNode pNext = eventHead;
            while (pNext.Next != null && _b0.Timestamp < pNext.Next.Timestamp)
                pNext = pNext.Next;
            _b0.Next = pNext.Next;
            pNext.Next = _b0;
        }
    }

    /// <summary>
    /// Advances the read position by one event and does nothing once it has reached the end.
    /// </summary>
    protected void RemoveFirstEvent()
    {
        if (sweepCursor == null)
            return;
        sweepCursor = sweepCursor.Next;
    }

    /// <summary>
    /// Exchanges startOffset and total with size as the temporary, so size is left holding the
    /// former total.
    /// </summary>
    private void SwapX(TreeNode p0)
    {
        p0.size = p0.total;
        p0.total = p0.startOffset;
        p0.startOffset = p0.size;
    }

    /// <summary>
    /// Moves the read position to the first event. For each event it walks the Left and Right
    /// chains through nextSibling, returning size and weight to startOffset and endOffset, setting
    /// owner to the chain's side and setting flags to -1.
    /// </summary>
    protected virtual void ResetEdges()
    {
        sweepCursor = eventHead;
        for (ChainNode cList = eventHead; cList != null; cList = cList.Next)
        {
            TreeNode p3 = cList.Left;
            for (; p3 != null; p3 = p3.nextSibling)
            {
                p3.size = p3.startOffset;
                p3.weight = p3.endOffset;
                p3.owner = EdgeSide.Left;
                p3.flags = -1;
            }
            p3 = cList.Right;
            for (; p3 != null; p3 = p3.nextSibling)
            {
                p3.size = p3.startOffset;
                p3.weight = p3.endOffset;
                p3.owner = EdgeSide.Right;
                p3.flags = -1;
            }
        }
    }

    /// <summary>
    /// Builds the bounding rectangle of the edges reachable from the events, or returns a default
    /// Rectangle64 when there are none. Bottom is the largest Left endOffset. Left and Right come
    /// from every chained startOffset plus the total of each chain's last edge, and Top is the
    /// smallest limit among those last edges.
    /// </summary>
    public Rectangle64 GetBounds()
    {
        Rectangle64 res = new Rectangle64();
        ChainNode pNext = eventHead;
        if (pNext == null)
        {
            return res;
        }
        res.Left = pNext.Left.startOffset;
        res.Top = pNext.Left.endOffset;
        res.Right = pNext.Left.startOffset;
        res.Bottom = pNext.Left.endOffset;
        for (; pNext != null; pNext = pNext.Next)
        {
            if (pNext.Left.endOffset > res.Bottom)
            {
                res.Bottom = pNext.Left.endOffset;
            }
            // The body runs twice per event, first on the Left chain and then on the Right chain.
            // The break fires on the second pass, when osa holds the Right chain's first edge.
            TreeNode p0 = pNext.Left;
            while (true)
            {
                TreeNode osa = p0;
                for (; p0.nextSibling != null; p0 = p0.nextSibling)
                {
                    if (p0.startOffset < res.Left)
                    {
                        res.Left = p0.startOffset;
                    }
                    if (p0.startOffset > res.Right)
                    {
                        res.Right = p0.startOffset;
                    }
                }
                if (p0.startOffset < res.Left)
                {
                    res.Left = p0.startOffset;
                }
                if (p0.startOffset > res.Right)
                {
                    res.Right = p0.startOffset;
                }
                if (p0.total < res.Left)
                {
                    res.Left = p0.total;
                }
                if (p0.total > res.Right)
                {
                    res.Right = p0.total;
                }
                if (p0.limit < res.Top)
                {
                    res.Top = p0.limit;
                }
                if (osa != pNext.Left)
                {
                    break;
                }
                p0 = pNext.Right;
            }
        }
        return res;
    }
}
