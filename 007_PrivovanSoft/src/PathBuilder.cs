/*
 * Builds and edits a list of binary metafile records and reads or writes them as a stream. A new
 * builder starts with five header records. Every Add method creates one record, sets it from its
 * arguments, appends it to Commands and returns it, so record order is call order. Width, Height
 * and their adjusters read and change the first PlaceableHeader, so they need one in the list.
 * LoadFromStream replaces the whole list, and SaveToStream fixes the checksum and terminator
 * before writing every record through a StreamFinalizer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using SkiaSharp;

internal sealed class PathBuilder
{
    #region Fields

    /// <summary>
    /// The position last set by MoveTo; AddLine saves it and restores it.
    /// </summary>
    private SKPoint currentPoint;

    private List<BinaryRecord4> commands;
    #endregion Fields

    #region Public Methods

    /// <summary>
    /// Seeds the list with the header records that FindStartCommand, FindEndCommand and the size
    /// methods look up.
    /// </summary>
    public PathBuilder()
    {
        this.Commands(new List<BinaryRecord4>());
        this.Commands().Add(new PlaceableHeader());
        this.Commands().Add(new MetafileHeader());
        this.Commands().Add(new Xl());
        this.Commands().Add(new SetWindowOrgRecord());
        this.Commands().Add(new SetWindowExtRecord());
    }

    public SKPoint CurrentPoint() => this.currentPoint;

    private void CurrentPoint(SKPoint point) => this.currentPoint = point;

    public List<BinaryRecord4> Commands() => this.commands;

    public void Commands(List<BinaryRecord4> commands) => this.commands = commands;

    /// <summary>
    /// Returns the first PlaceableHeader, or null if the list has none, for example after loading a
    /// stream without one.
    /// </summary>
    public PlaceableHeader FindStartCommand() => Commands().FirstOrDefault(command => command is PlaceableHeader) as PlaceableHeader;

    public MetafileHeader FindEndCommand() => Commands().FirstOrDefault(command => command is MetafileHeader) as MetafileHeader;

    /// <summary>
    /// Example: left 0 and right 1000 give a width of 1000.
    /// </summary>
    public int Width() => FindStartCommand().GetRight() - FindStartCommand().GetLeft();

    public void AdjustWidth(int width)
    {
        // Right is set to left plus width and cast to ushort, so a sum above 65535 wraps.
        FindStartCommand().SetRight((ushort)(FindStartCommand().GetLeft() + width));
        // When a SetWindowExtRecord is present it receives the new span, cast to short; otherwise
        // only the header changes.
        if (Commands().FirstOrDefault(command => command is SetWindowExtRecord) is SetWindowExtRecord extent)
        {
            extent.SetExtentY((short)(FindStartCommand().GetRight() - FindStartCommand().GetLeft()));
            return;
        }
    }

    public int Height() => FindStartCommand().GetBottom() - FindStartCommand().GetTop();

    public void AdjustHeight(int height)
    {
        this.FindStartCommand().SetBottom((ushort)(FindStartCommand().GetTop() + height));
        if (this.Commands().FirstOrDefault(command => command is SetWindowExtRecord) is SetWindowExtRecord extent)
        {
            extent.SetExtentX((short)(this.FindStartCommand().GetBottom() - this.FindStartCommand().GetTop()));
            return;
        }
    }

    public void LoadFromFile(string path)
    {
        using (FileStream fileStream = File.OpenRead(path))
        {
            this.LoadFromStream(fileStream);
        }
    }

    public void LoadFromStream(Stream stream)
    {
        // The list is replaced before reading, so the seeded header records are dropped and only
        // records from the stream remain.
        this.Commands(new List<BinaryRecord4>());
        using (var reader = new MetafileReader(stream))
        {
            while (!reader.AtEnd())
            {
                // An EndOfStreamException ends reading and keeps the records read so far. Other
                // exceptions propagate, with the list already replaced.
                try
                {
                    BinaryRecord4 item = reader.ReadRecord();
                    // Null results from ReadRecord are skipped rather than added.
                    if (item != null)
                    {
                        Commands().Add(item);
                    }
                }
                catch (EndOfStreamException)
                {
                    break;
                }
            }
        }
    }

    public void SaveToFile(string path)
    {
        // FileMode.Create truncates an existing file before writing.
        using (var fileStream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite))
        {
            this.SaveToStream(fileStream);
        }
    }

    /// <summary>
    /// The checksum is set first so the header that gets written carries it. A single terminator
    /// is kept as the last record, so saving twice adds only one.
    /// </summary>
    public void SaveToStream(Stream stream)
    {
        this.FindStartCommand().SetChecksum(this.FindStartCommand().ComputeChecksum());
        // If the last record is already a terminator, nothing is removed, so any terminators
        // earlier in the list stay where they are.
        if (!(this.Commands().LastOrDefault() is TerminatorRecord))
        {
            this.Commands().RemoveAll(command => command is TerminatorRecord);
            this.Commands().Add(new TerminatorRecord());
        }
        using (var finalizer = new StreamFinalizer(stream))
        {
            foreach (BinaryRecord4 current in this.Commands())
            {
                finalizer.Write(current);
            }
            // The header is rewritten only after every record has been written, so this call must
            // stay after the loop.
            finalizer.RewriteHeader();
            finalizer.PadToEven();
        }
    }

    public string ToText()
    {
        StringBuilder stringBuilder = new StringBuilder();
        foreach (BinaryRecord4 current in this.Commands())
        {
            // Each record's description is followed by a blank line.
            stringBuilder.AppendLine(current.Describe());
            stringBuilder.AppendLine();
        }
        return stringBuilder.ToString();
    }

    public void MoveTo(SKPoint point)
    {
        PixelPoint item = new PixelPoint();
        item.SetPoint(point);
        this.Commands().Add(item);
        this.CurrentPoint(point);
    }

    public void AddHorizontalLine(int value)
    {
        var record = new WordRecord();
        // The value is cast to ushort, so -1 is stored as 65535.
        record.SetWord((ushort)value);
        this.Commands().Add(record);
    }

    public void AddVerticalLine(int value)
    {
        var record = new ae();
        record.Z((ushort)value);
        this.Commands().Add(record);
    }

    /// <summary>
    /// Adds a PixelPoint at from, a PointRecord at to, then another PixelPoint back at the old
    /// current point. Three records are added, and CurrentPoint ends unchanged.
    /// </summary>
    public void AddLine(SKPoint from, SKPoint to)
    {
        SKPoint point = this.CurrentPoint();
        this.MoveTo(from);
        this.AddPoint(to.X, to.Y);
        this.MoveTo(point);
    }

    public PointRecord AddPoint(float x, float y)
    {
        PointRecord record = new PointRecord();
        record.SetPoint(new SKPoint(x, y));
        this.Commands().Add(record);
        return record;
    }

    public PolylineRecord AddPaths(IEnumerable<SKPoint> points)
    {
        // The points are materialized once so the stored count matches the stored points; the
        // count is cast to short.
        List<SKPoint> list = points.ToList();
        PolylineRecord polyline = new PolylineRecord();
        polyline.PointCount((short)list.Count);
        polyline.SetPoints(list);
        PolylineRecord polyline2 = polyline;
        this.Commands().Add(polyline2);
        return polyline2;
    }

    public PolygonRecord AddPolygon(IEnumerable<SKPoint> points)
    {
        List<SKPoint> list = points.ToList();
        PolygonRecord polygon = new PolygonRecord();
        polygon.PointCount((short)list.Count);
        polygon.SetPoints(list);
        PolygonRecord polygon2 = polygon;
        this.Commands().Add(polygon2);
        return polygon2;
    }

    public PolyPolygonRecord3 AddPaths(IEnumerable<IEnumerable<SKPoint>> polygons)
    {
        PolyPolygonRecord3 record;
        // For each polygon, its point count goes into the count list and its points into one flat
        // point list. For example, polygons of 3 and 4 points give counts 3 and 4 followed by
        // seven points in order.
        List<IEnumerable<SKPoint>> list = polygons.ToList();
        record = new PolyPolygonRecord3();
        record.SetPolyCount((short)list.Count);
        record.SetPointCounts(new List<int>());
        record.SetPointCounts(new List<SKPoint>());
        foreach (IEnumerable<SKPoint> current in list)
        {
            List<SKPoint> list2 = current.ToList();
            record.GetPointCounts().Add(list2.Count);
            foreach (SKPoint item in current)
            {
                record.GetPoints().Add(item);
            }
        }
        this.Commands().Add(record);
        return record;
    }

    /// <summary>
    /// Turns a position and size into edges: (10, 20, 30, 40) becomes left 10, top 20, right 40,
    /// bottom 60.
    /// </summary>
    public BinaryRecord4 AddRectangleWithRadius(int x, int y, int width, int height, int radius) => this.AddRectangle(new SKRect(x, y, x + width, y + height), radius);

    public BinaryRecord4 AddRoundedRect(SKPoint location, SKSize size, int radius) => this.AddRectangle(new SKRect(location.X, location.Y, location.X + size.Width, location.Y + size.Height), radius);

    public BinaryRecord4 AddRectangle(SKRect rect, int radius)
    {
        // A radius of zero or less gives a plain RectRecord; a positive radius gives an El record
        // built from the rect and the radius.
        if (radius <= 0)
        {
            RectRecord rectangle = new RectRecord();
            rectangle.SetBounds(rect);
            this.Commands().Add(rectangle);
            return rectangle;
        }
        El rounded = new El();
        rounded.Z(rect, radius);
        this.Commands().Add(rounded);
        return rounded;
    }

    public MetaEllipseRecord AddBox(int x, int y, int width, int height)
    {
        MetaEllipseRecord ellipse = new MetaEllipseRecord();
        ellipse.SetBounds(new SKRect(x, y, x + width, y + height));
        this.Commands().Add(ellipse);
        return ellipse;
    }

    public MetaEllipseRecord AddSegment(SKPoint center, SKPoint radius)
    {
        MetaEllipseRecord ellipse = new MetaEllipseRecord();
        ellipse.SetFromCenterAndRadius(center, radius);
        this.Commands().Add(ellipse);
        return ellipse;
    }

    /// <summary>
    /// Passes (x, y) as the center and size as both radius components to AddSegment.
    /// </summary>
    public MetaEllipseRecord AddSquare(int x, int y, int size) => this.AddSegment(new SKPoint(x, y), new SKPoint(size, size));

    public MetaEllipseRecord AddCircle(SKPoint center, int radius) => this.AddSegment(center, new SKPoint(radius, radius));

    public CompactBounds AddArc(SKRect rect, SKPoint start, SKPoint end)
    {
        CompactBounds arc = new CompactBounds();
        arc.SetFromBounds(rect, start, end);
        this.Commands().Add(arc);
        return arc;
    }

    public Gl AddText(Te text)
    {
        Gl record = new Gl();
        record.Z(text);
        this.Commands().Add(record);
        return record;
    }

    public BrushRecord AddFill(SKColor color, BrushStyle style, HatchStyle hatch)
    {
        BrushRecord brush = new BrushRecord();
        brush.SetColor(color);
        brush.SetBrushStyle(style);
        brush.SetHatchStyle(hatch);
        this.Commands().Add(brush);
        return brush;
    }

    public PenRecord2 AddGradient(SKColor color, PenStyle style, int width)
    {
        PenRecord2 pen = new PenRecord2();
        pen.Z(color);
        pen.Z(style);
        // The width is passed as both coordinates of a point.
        pen.Z(new SKPoint(width, width));
        this.Commands().Add(pen);
        return pen;
    }

    public FontRecord2 AddStyledText(string faceName, int height, int weight, bool italic, bool underline)
    {
        FontRecord2 font = new FontRecord2();
        font.Height((short)height);
        font.Weight((short)weight);
        font.IsItalic(italic);
        font.IsUnderline(underline);
        font.FaceName(faceName);
        this.Commands().Add(font);
        return font;
    }

    public SetTextAlignRecord2 AddImage(TextAlignment alignment)
    {
        SetTextAlignRecord2 record = new SetTextAlignRecord2();
        record.TextAlign(alignment);
        this.Commands().Add(record);
        return record;
    }

    public TextColorRecord AddColor(SKColor color)
    {
        TextColorRecord record = new TextColorRecord();
        record.SetTextColor(color);
        this.Commands().Add(record);
        return record;
    }

    public TextOutRecord AddLabel(string text, float x, float y)
    {
        TextOutRecord record = new TextOutRecord();
        record.Text(text);
        // Coordinates are cast to short, which truncates toward zero; for example, 12.7 becomes
        // 12.
        record.X((short)x);
        record.Y((short)y);
        this.Commands().Add(record);
        return record;
    }

    public TextOutRecord AddLabelAt(string text, SKPoint point) => this.AddLabel(text, point.X, point.Y);
    #endregion Public Methods
}
