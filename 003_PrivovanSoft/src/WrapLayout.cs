/*
 * Keeps a map from floating elements to their FloatLock placement data and uses it to fit
 * paragraph lines around those floats. PlaceAroundWraps asks GetExclusions, for each visible
 * float, which horizontal spans of the line's absolute rectangle it blocks. It then merges those
 * spans and turns the gaps between them into child zones of the line container. GetExclusions
 * handles square, top-and-bottom and tight/through wrapping, then widens the spans by wrap side.
 * ShiftBelowWrapped instead moves a table layout down past the floats that overlap it. Every tight
 * or through computation resets and refills one shared PolygonClipper.
 */
using PrivovanSoft.Document;
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.Document.Tables;
using System;
using System.Linq;
using System.Collections.Generic;

internal sealed class WrapLayout : Dictionary<ElementKey, FloatLock>
{
    ElementGroup mDocument;
    bool mAllowOverlap;
    /// <summary>
    /// One clipper is shared by all tight/through computations and is reset at the start of each
    /// use.
    /// </summary>
    private PolygonClipper xBoundsCalculator = new PolygonClipper();

    public WrapLayout(ElementGroup owner, bool allowOverlap) : base() 
    {
        this.mDocument = owner;
        this.mAllowOverlap = allowOverlap;
    }
        
    //Multiplier to increase precision of Math.
    private static long s_multiplier = 20;
    //minimal distance to consider text wrapping
    private static double s_distanceThreshold = .05;


    public ElementGroup Owner()
    {
        return this.mDocument;
    }

    public bool AllowOverlap()
    {
        return this.mAllowOverlap;
    }

    /// <summary>
    /// Converts points.
    /// </summary>
    /// <param name="points"></param>
    /// <returns></returns>
    private static List<Annotation> ToPolygon(Point[] points)
    {
        List<Annotation> polygon = new List<Annotation>();
        foreach (Point point in points)
        {
            // Coordinates are multiplied by 20 and truncated to integers for the clipper; for
            // example, (3.14, 2.5) becomes (62, 50).
            polygon.Add(new Annotation((long)(point.X * s_multiplier), (long)(point.Y * s_multiplier)));
        }

        return polygon;
    }

    /// <summary>
    /// Returns the spans of rect that the float blocks, as rectangles with absolute left edges, top
    /// 0 and the line's height. It returns null when the float blocks nothing, and the whole rect
    /// when the line cannot be used at all.
    /// </summary>
    private Rectangle[] GetExclusions(Rectangle column, Rectangle rect, FloatLock floatLock, ElementKey element)
    {
        Rectangle[] result;
        var margin = element.yYFgZ();
        // Shapes get one extra unit of clearance on every side; other elements get none.
        double offset = element is Shape ? 1 : 0;
        // For example, a line from 100 to 300, both side margins 9, and a shape: left = 100 - 9 -
        // 1 = 90 and right = 300 + 9 + 1 = 310.
        double left = rect.Left - margin.Right - offset;// left adjacent boundary
        double right = rect.Right + margin.Left + offset;// right adjacent boundary
        double top = rect.Top - margin.Bottom - offset; // top adjacent boundary
        double bottom = rect.Bottom + margin.Top + offset; // bottom adjacent boundary
        result = null;

        var mP = floatLock.C;
        // The float must overlap the line's vertical band, widened by margins, and the column
        // horizontally; otherwise it does not affect this line.
        if (mP.Top < bottom && mP.Bottom > top && mP.Left < column.Right && mP.Right > column.Left)
        {
            List<List<Annotation>> current;
            switch (element.yYFgZ())
            {
                case WrappingStyle.Square:
                    if (mP.Left < right && mP.Right > left)
                    {
                        // The float's extent is widened by its own margins and clipped to the
                        // line; for example, a float from 150 to 200 with margins 9 on a line from
                        // 100 to 300 blocks 141 to 209.
                        var dleft = Math.Max(rect.Left, mP.Left - margin.Left);
                        var dright = Math.Min(rect.Right, mP.Right + margin.Right);
                        result = new Rectangle[] { new Rectangle(dleft, 0, dright - dleft, rect.Height) };
                    }
                    break;
                case WrappingStyle.TopAndBottom:
                    // Top-and-bottom wrapping blocks the whole line, whatever the wrap side.
                    return new Rectangle[] { rect };
                case WrappingStyle.Tight:
                case WrappingStyle.Through:
                    if (mP.Left < right && mP.Right > left)
                    {
                        this.xBoundsCalculator.Q1FgZ();
                        // The widened line rectangle goes in as the exclusion operand and each of
                        // the float's wrap polygons as trivial operands of the clip.
                        this.xBoundsCalculator.Z(WrapLayout.ToPolygon(new Point[] { new Point(left, top), new Point(left, bottom), new Point(right, bottom), new Point(right, top) }), D8.Exclusion);//exclude the page rectangle

                        foreach (Point[] zone in floatLock.y)
                        {
                            this.xBoundsCalculator.Z(WrapLayout.ToPolygon(zone), D8.Trivial);
                        }
                        current = new List<List<Annotation>>();
                        // Each polygon the clip produces becomes one span from its smallest to its
                        // largest X, divided by 20, widened by margins and clipped to the line; if
                        // the clip fails or returns nothing, result stays null.
                        if (this.xBoundsCalculator.Z(n1.Left2Right, current) && current.Count > 0)
                        {
                            result = new Rectangle[current.Count];
                            for (int i = 0; i < result.Length; i++)
                            {
                                var shape = current[i];
                                var dl = shape.Min(p => p.Z);
                                var dr = shape.Max(p => p.Z);
                                var dleft = Math.Max(rect.Left, (double)dl / WrapLayout.s_multiplier - margin.Left);
                                var dright = Math.Min(rect.Right, (double)dr / WrapLayout.s_multiplier + margin.Right);
                                result[i] = new Rectangle(dleft, 0, dright - dleft, rect.Height);
                            }
                        }
                    }
                    break;
                default:
                    // Any other wrapping style is rejected.
                    throw new InvalidOperationException();
            }
        }
        else
        {
            return null;
        }

        switch (element.yYFgZ())
        {
            // Left side: everything from the leftmost blocked edge to the line's right end is
            // blocked, so text can only sit left of the float. If nothing was blocked but the
            // float starts at or before the widened left boundary, the whole line is blocked.
            case WrapSide.Left:
                if (result == null)
                {
                    if (left >= mP.Left)
                        result = new Rectangle[] { rect };
                }
                else
                {
                    var dleft = result.Min(p => p.Left);
                    result = new Rectangle[] { new Rectangle(dleft, 0, rect.Right - dleft, rect.Height) };
                }
                break;
            case WrapSide.Right:
                // Right side mirrors Left: everything from the line's left end to the rightmost
                // blocked edge is blocked, or the whole line when the float ends at or past the
                // widened right boundary.
                if (result == null)
                {
                    if (right <= mP.Right)
                        result = new Rectangle[] { rect };
                }
                else
                {
                    var dright = result.Max(p => p.Right);
                    result = new Rectangle[] { new Rectangle(rect.Left, 0, dright - rect.Left, rect.Height) };
                }
                break;
        }

        // Any other wrap side keeps the spans as computed.
        return result;
    }

    /// <summary>
    /// Checks that the zones of the container match the list of rectangles.
    /// </summary>
    /// <param name="container"></param>
    /// <param name="zones"></param>
    /// <returns></returns>
    private bool SameZones(BlockContainer container, List<Rectangle> zones)
    {
        // Checks the count first, then each child's bounds in order; the same zones in a different
        // order count as different.
        if (zones.Count != container.Descendants().Count())
            return false;

        int i = 0;
        foreach (LayoutNode node in container.Descendants())
        {
            if (((ParagraphLayout2)node).Bounds() != zones[i])
            {
                return false;
            }
            i++;
        }

        return true;
    }
    
    /// <summary>
    /// Recalculates anchored objects vertically
    /// </summary>
    /// <param name="layout"></param>
    /// <returns></returns>
    public bool ShiftBelowWrapped(TableLayout layout)
    {
        // The bounds are measured relative to the enclosing page layout.
        var rect = layout.GetAbsoluteBounds(p => p is PageLayout);

        double max = 0;
        foreach (var floatParam in this)
        {
            if (floatParam.Value.Z != FloatState.Hidden)
            {
                if (floatParam.Key is Table)
                {
                    // A float that is a table nested inside another table is ignored.
                    if (((Table)floatParam.Key).Ancestors(false).Any(p => p is Table))
                        continue;
                }
                
                var left = rect.Left;
                var right = rect.Right;
                // The row's band is widened upward by the float's bottom margin and downward by
                // its top margin.
                var top = rect.Top - floatParam.Key.yYFgZ().Bottom;
                var bottom = rect.Bottom + floatParam.Key.yYFgZ().Top;

                // Edges that only touch count as overlap here (<= and >=), unlike the strict test
                // in GetExclusions.
                if (floatParam.Value.C.Top <= bottom && floatParam.Value.C.Bottom >= top && floatParam.Value.C.Left <= right && floatParam.Value.C.Right >= left)
                {
                    // This is the shift that moves the widened top below the float's bottom; for
                    // example, a float bottom of 500 and a widened top of 480 give 20. The largest
                    // value over all floats wins.
                    max = Math.Max(max, floatParam.Value.C.Bottom - top);
                }
            }
        }

        if (max > 0)
        {
            // Only Top changes and the size is kept; returning true tells the caller that the
            // layout moved.
            layout.Bounds(new Rectangle(layout.Bounds().Left, layout.Bounds().Top + max, layout.Bounds().Width, layout.Bounds().Height));
            return true;
        }
        return false;
    }

    /// <summary>
    /// Recalculates anchored objects horizontally
    /// </summary>
    /// <param name="layout"></param>
    /// <param name="reserved"></param>
    /// <param name="indent"></param>
    /// <returns></returns>
    public qk PlaceAroundWraps(BlockContainer layout, double reserved, double indent)
    {
        // With no floats, returns NoLinespace without touching the layout.
        if (this.Count == 0)
            return qk.NoLinespace;

        Rectangle rect = layout.GetAbsoluteBounds(p => p is PageLayout || p is HeaderFooterContainer);

        if (layout.GetPadding()) //Exception for header and footer, which start at (0,0) coordinates 
        {
            var r = (ParagraphLayout)layout.Group();
            // The top is raised by the paragraph's default top padding and the height grows by the
            // same amount, so the bottom stays in place.
            rect = new Rectangle(rect.Left, rect.Top - r.GetDefaultPadding().Top, rect.Width, rect.Height + r.GetDefaultPadding().Top);
        }

        rect = new Rectangle(rect.Left, rect.Top, rect.Width, rect.Height - reserved); //Apply supporting area to  page

        // The column bounds come from the first ContentNavigator that EnumerateNext(false) yields;
        // First throws if there is none.
        var wrap = layout.EnumerateNext(false).First(p => p is ContentNavigator).GetAbsoluteBounds(p => p is PageLayout);
        var exclusions = new List<Rectangle>();
        foreach (var zone in this)
        {
            // Hidden floats are skipped.
            if (zone.Value.Z != FloatState.Hidden) // Do not take hidden shapes
            {
                Rectangle[] areas = this.GetExclusions(wrap, rect, zone.Value, zone.Key);
                if (areas != null)
                {
                    exclusions.AddRange(areas);
                }
            }
        }
        List<Rectangle> normal = new List<Rectangle>();
        if (exclusions.Count > 0)
        {
            //Merge to remove overlaps
            exclusions.Sort((p, q) => p.Left.CompareTo(q.Left));
            // After sorting by Left, a span that does not reach past its predecessor's right edge
            // is dropped. Spans that only partly overlap are kept, and the gap between them comes
            // out negative, which the threshold below rejects.
            for (int i = 1; i < exclusions.Count; i++ )
            {
                if (exclusions[i - 1].Right >= exclusions[i].Right)
                {
                    exclusions.RemoveAt(i--);
                }
            }
            
            //Extract normal areas
            if (exclusions[0].Left - rect.Left >= s_distanceThreshold)
            {
                normal.Add(new Rectangle(0, 0, exclusions[0].Left - rect.Left, rect.Height));
            }

            var count = exclusions.Count;
            for (int i = 0; i < count - 1; i++)
            {
                // The gap between neighbouring spans, from one span's right edge to the next
                // span's left edge.
                var dleft = exclusions[i + 1].Left - exclusions[i].Right;
                if (dleft >= s_distanceThreshold)
                {
                    normal.Add(new Rectangle(exclusions[i].Right - rect.Left, 0, dleft, rect.Height));
                }
            }
            if (rect.Right - exclusions[count - 1].Right >= s_distanceThreshold)
            {
                normal.Add(new Rectangle(exclusions[count - 1].Right - rect.Left, 0, rect.Right - exclusions[count - 1].Right, rect.Height));
            }
            
            //Apply indentation

            if (normal.Count > 0)
            {
                var rectangle = normal[0];
                // Indent applies only when the first zone does not start at the line's left edge.
                // Its left edge moves right by indent but not past its right edge, and its width
                // shrinks by indent but not below zero.
                if (rectangle.Left > 0 && indent != 0)
                {
                    Rectangle first = normal[0];
                    normal[0] = new Rectangle(Math.Min(first.Left + indent, first.Right), first.Top, Math.Max(0, first.Width - indent), first.Height);
                }
            }
        }
        else  //no exclusions
        {
            return qk.NoLinespace;
        }

        // When the flag p on the paragraph's bounds is true, the zones are reversed into
        // right-to-left order.
        if (((ParagraphLayout)layout.Group()).Bounds().p.Value)
        {
            normal.Reverse();
        }

        // Skips rebuilding when the container already holds exactly these zones in this order.
        if (this.SameZones(layout, normal))
        {
            return qk.NotChanged; //no changes
        }
        
        //Update layout
        layout.LayoutFirst();
        // One ParagraphLayout2 child per zone, appended in list order with the computed bounds.
        foreach (Rectangle rectangle in normal)
        {
            ParagraphLayout2 zone = new ParagraphLayout2(layout);
            zone.Bounds(rectangle);
            layout.AppendChild(zone);
        }
        
        return qk.Changed;
    }

    public void AddAll(WrapLayout other)
    {
        foreach (var iv in other)
        {
            // Dictionary.Add throws when a key is already present, so the two maps must not share
            // any float.
            this.Add(iv.Key, iv.Value);
        }
    }
}
