/*
 * Holds two metafile helpers. The first is a reader for the color-match-to-target record: it reads
 * four 32-bit fields, then a data block clamped to what the record's size leaves. The second is a
 * RenderContext that records, rather than draws, the transformed outline of each polygon and shape
 * rendered into it, together with a stroke width. Collect clears earlier results and renders a
 * scene node through the collector. GetBounds then unions each path's bounds, computed with its
 * stroke width, and GetPaths or GetTransformedPaths return the outlines.
 */
using System;
using System.Collections.Generic;
using System.IO;

[RecordAttribute(Type = RecordType.EMR_COLORMATCHTOTARGETW, Optional = true)]
internal sealed class ColorMatchToTargetRecord : RecordBase5
{
    private uint version;
    private uint flags;
    private uint offset;
    private uint length;
    private byte[] data;
    public ColorMatchToTargetRecord()
    {
    }
    public uint Version()
    {
        return version;
    }
    public void Version(uint version)
    {
        this.version = version;
    }
    public uint Flags()
    {
        return flags;
    }
    public void Flags(uint flags)
    {
        this.flags = flags;
    }
    public uint Offset()
    {
        return offset;
    }
    public void Offset(uint offset)
    {
        this.offset = offset;
    }
    public uint Length()
    {
        return length;
    }
    public void Length(uint length)
    {
        this.length = length;
    }
    public byte[] Data()
    {
        return this.data;
    }
    public void Data(byte[] data)
    {
        this.data = data;
    }
    public override void ReadContent(BinaryReader reader)
    {
        this.Version(reader.ReadUInt32());
        this.Flags(reader.ReadUInt32());
        this.Offset(reader.ReadUInt32());
        this.Length(reader.ReadUInt32());
        // The payload spans Offset plus Length bytes, added in long so two large uint values
        // cannot wrap. It is capped at Size minus 24, and never less than 0. For example, with
        // Size 40, Offset 0 and Length 100, only 16 bytes are read; with Size 20, none are read.
        long count = (long)this.Offset() + (long)this.Length();
        long available = Math.Max(0L, (long)this.Size() - 24L);
        if (count > available)
        {
            count = available;
        }
        // The extra cap at int.MaxValue keeps the cast to ReadBytes' int count in range.
        this.Data(reader.ReadBytes((int)Math.Min(count, (long)int.MaxValue)));
    }
}
internal sealed class PathBoundsCollector : RenderContext
{
    /// <summary>
    /// paths and strokeWidths run in parallel: strokeWidths[i] belongs to paths[i]. Each drawing
    /// method adds exactly one entry to each list, and GetBounds indexes them together.
    /// </summary>
    private List<Point2D[]> paths;
    private List<double> strokeWidths;
    public PathBoundsCollector()
    {
        paths = new List<Point2D[]>();
        this.strokeWidths = new List<double>();
    }
    public Point2D[][] GetPaths()
    {
        return paths.ToArray();
    }
    public Point2D[][] GetTransformedPaths(AffineMatrix transform)
    {
        Point2D[][] result = paths.ToArray();
        for (int i = 0; i < result.Length; i++)
        {
            result[i] = transform.TransformAll(result[i]);
        }
        return result;
    }
    /// <summary>
    /// Unions the bounds of every path. With no paths the extremes never change: left and top stay
    /// at double.MaxValue, and width and height overflow to negative infinity.
    /// </summary>
    public Bounds GetBounds()
    {
        int i;
        double left = double.MaxValue;
        double top = double.MaxValue;
        double right = double.MinValue;
        double bottom = double.MinValue;
        for (i = 0; i < paths.Count; i++)
        {
            Bounds bounds = ArcApproximator.GetBounds((IEnumerable<Point2D>)paths[i], this.strokeWidths[i]);
            left = Math.Min(left, bounds.Left());
            right = Math.Max(right, bounds.Right());
            top = Math.Min(top, bounds.Top());
            bottom = Math.Max(bottom, bounds.Bottom());
        }
        return new Bounds(left, top, right - left, bottom - top);
    }
    /// <summary>
    /// Glyphs, images, nodes and clipping add nothing to the collected outlines.
    /// </summary>
    void RenderContext.DrawGlyphs(int[] glyphs, GlyphPlacement[] placements, PageRequest page, BoxMetrics box, AffineMatrix transform, double size, bool flag)
    {
    }
    void RenderContext.DrawPolygon(Point2D[] points, DocumentSettings settings, ChainBuilder chain, AffineMatrix transform)
    {
        // Points are stored already transformed. The stroke width is settings.Scale() only when
        // settings exist and their Owner does not Accepts; otherwise it is 0.
        paths.Add(transform.TransformAll(points));
        if (settings != null && !settings.Owner().Accepts())
        {
            this.strokeWidths.Add(settings.Scale());
            return;
        }
        this.strokeWidths.Add(0d);
    }
    void RenderContext.DrawShape(IElementSink shape, DocumentSettings settings, ChainBuilder chain, AffineMatrix transform)
    {
        // The matrix is cloned so the caller's transform is not changed. It is then scaled by the
        // inverse of the shape's width and height, with sizes of 0 or less treated as 1 so nothing
        // is divided by zero. For example, a width of 200 scales by 0.005.
        transform = transform.Clone();
        transform.Scale(1d / (shape.GetSize().Width() <= 0d ? 1d : shape.GetSize().Width()), 1d / (shape.GetSize().Height() <= 0d ? 1d : shape.GetSize().Height()));
        paths.Add(transform.TransformAll(ArcApproximator.ToPolygon(shape)));
        if (settings != null && !settings.Owner().Accepts())
        {
            this.strokeWidths.Add(settings.Scale());
            return;
        }
        this.strokeWidths.Add(0d);
    }
    void RenderContext.DrawImage(Image image, Bounds bounds, AffineMatrix transform)
    {
    }
    void RenderContext.DrawNode(TreeNode2 node)
    {
    }
    void RenderContext.ClipRectangle(Bounds bounds, AffineMatrix transform)
    {
    }
    void RenderContext.ClipPolygon(Point2D[] points, AffineMatrix transform)
    {
    }
    void RenderContext.ClipShape(IElementSink shape, AffineMatrix transform)
    {
    }
    void RenderContext.EndClip()
    {
    }
    /// <summary>
    /// Clears both lists first, so each call replaces the earlier results instead of adding to
    /// them.
    /// </summary>
    public void Collect(SceneNode2 node, PaintState state, AffineMatrix transform)
    {
        paths.Clear();
        this.strokeWidths.Clear();
        node.Render(this, state, node.GetOwner().GetPaint(), transform);
    }
    /// <summary>
    /// Builds a default paint state with a disabled flag set and the node's context. The cast to
    /// TreeNode2 throws InvalidCastException if the node is not one.
    /// </summary>
    public void Collect(SceneNode2 node, AffineMatrix transform)
    {
        PaintState state = new PaintState();
        FlagSet flags = new FlagSet();
        flags.IsEnabled(false);
        state.Flags = flags;
        state.Context = ((TreeNode2)node).Context2();
        this.Collect(node, state, transform);
    }
}
