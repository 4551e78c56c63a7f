/*
 * Serializes drawing shapes, shape groups and pictures as nested RTF groups made of control words
 * and named properties, with every keyword taken from StringTable. WriteShapeElement is the entry
 * point: inline pictures go to WritePicture, possibly inside a hyperlink field; other inline
 * shapes are wrapped in a field and followed by a rendered picture; floating shapes go straight to
 * WriteShape. WriteShape writes position, wrapping, geometry, outline, fill and text, and calls
 * WriteBrush for fills. It recurses into group children inside the still-open group. For
 * text-bearing shapes with custom geometry, it then writes a borderless duplicate after closing
 * its own group.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using PrivovanSoft.Document;
using Drawing = PrivovanSoft.Document.Drawing;

internal sealed partial class RtfDocumentWriter : RtfWriterBase
{
    /// <summary>
    /// Writes the fill properties of a brush into the current group.
    /// SolidColorBrush — fill type + color; PictureFillBrush — fill type + colors + picture.
    /// </summary>
    private void WriteBrush(Drawing.Brush brush)
    {
        // Sets the same key that WriteShape writes as 0 when the fill is empty, so the key marks
        // that some fill follows.
        this.WriteNamedInteger(StringTable.GetString(-1806939920), 1);

        Drawing.SolidColorBrush solid = brush as Drawing.SolidColorBrush;
        if (solid != null)
        {
            // An empty solid color writes nothing more, leaving only the flag set above.
            if (!solid.Color.IsEmpty)
            {
                // Fill type 0 goes with a single color; Color.White is passed to WriteNamedColor
                // as its default argument.
                this.WriteNamedInteger(StringTable.GetString(-1806939934), 0);
                this.WriteNamedColor(StringTable.GetString(-1806939949), solid.Color, Color.White);
            }
        }
        else if (brush is Drawing.PictureFillBrush picture)
        {
            // Stretched pictures use fill type 3 with no colors. Any other fill mode uses type 1,
            // plus whichever fore and back colors are set and not Auto.
            if (picture.ImageData.FillMode == Drawing.PictureFillMode.Stretch)
            {
                this.WriteNamedInteger(StringTable.GetString(-1806939934), 3);
            }
            else
            {
                this.WriteNamedInteger(StringTable.GetString(-1806939934), 1);

                if (!picture.ForeColor.IsEmpty && !picture.ForeColor.IsAuto)
                    this.WriteNamedColor(StringTable.GetString(-1806939949), picture.ForeColor, Color.White);
                if (!picture.BackColor.IsEmpty && !picture.BackColor.IsAuto)
                    this.WriteNamedColor(StringTable.GetString(-1806940108), picture.BackColor, Color.White);
            }
            // The image is written in both picture branches, sized by the image's own size rather
            // than the shape's.
            this.WriteNamedImage(StringTable.GetString(-1806939965), picture.ImageData, picture.ImageData.GetImageSize());
        }
    }

    /// <summary>
    /// isGroup set to true forces the group-child style of coordinates even for a top-level shape.
    /// The recursive call at the end uses it for duplicates of group children. The two braces
    /// opened here are closed near the end, after any group children, so children nest inside their
    /// parent.
    /// </summary>
    private void WriteShape(Drawing.ShapeBase shape, bool isGroup)
    {
        // Set only for non-inline shapes with custom geometry and text. After this shape's group
        // closes, it triggers a second, text-only copy.
        Drawing.Shape commands = null;

        this.AppendChar('{');

        // Groups and single shapes open with different destination keywords; everything after this
        // is shared.
        if (shape is Drawing.ShapeGroup)
            this.AppendControlWord(StringTable.GetString(-1806934518));
        else
            this.AppendControlWord(StringTable.GetString(-1806934508));

        this.AppendChar('{');

        this.AppendControlWord(StringTable.GetString(-1806760799));
        this.AppendControlWord(StringTable.GetString(-1806937240));

        // Top-level shapes take their position from a floating layout; children of groups, or
        // shapes written with isGroup true, read GroupLayout.Position instead.
        Drawing.Point pos;
        if (shape.IsTopLevel && isGroup == false)
        {
            if (shape.Layout is Drawing.FloatingLayout)
            {
                Drawing.FloatingLayout layout = (Drawing.FloatingLayout)shape.Layout;

                double x = 0, y = 0;

                // Only absolute positions supply coordinates. Other position types leave 0 here
                // and are written later as a named integer.
                if (layout.HorizontalPosition.PositionType == HorizontalPositionType.Absolute)
                    x = layout.HorizontalPosition.Value;

                if (layout.VerticalPosition.PositionType == VerticalPositionType.Absolute)
                    y = layout.VerticalPosition.Value;

                pos = new Drawing.Point(x, y);
            }
            else
            {
                pos = new Drawing.Point(0, 0);
            }
        }
        else
        {
            // Assumes the layout is a GroupLayout; any other layout makes the cast yield null and
            // the Position access throws.
            pos = (shape.Layout as Drawing.GroupLayout).Position;
        }

        Drawing.Size size = shape.Layout.Size;

        // For shapes rotated by 90°/270°, write the unrotated frame centered on the rotated bounds.
        Drawing.Size frameSize;
        Drawing.Point framePos;
        // The ranges 45–135° and 225–315° count as quarter turns. Example: a 100×50 shape at
        // (10,20) rotated 90° gets frame 50×100 at (10+50−25, 20+25−50) = (35, −5), so the frame
        // shares the shape's centre.
        if ((shape.Rotation >= 45 && shape.Rotation < 135) ||
            (shape.Rotation >= 225 && shape.Rotation < 315))
        {
            frameSize = new Drawing.Size(size.Height, size.Width);
            framePos = new Drawing.Point(
                pos.X + size.Width / 2 - size.Height / 2,
                pos.Y + size.Height / 2 - size.Width / 2);
        }
        else
        {
            frameSize = size;
            framePos = pos;
        }

        if (shape.IsTopLevel && isGroup == false)
        {
            // Top-level shapes write their frame as control words with values in twips (points ×
            // 20). For example, an X of 72 pt becomes 1440, and the right and bottom edges are
            // position plus frame size.
            this.AppendControlWordValue(
                StringTable.GetString(-1806939556),
                (int)LengthUnitConverter.Convert(framePos.X, LengthUnit.Point, LengthUnit.Twip));

            this.AppendControlWordValue(
                StringTable.GetString(-1806939570),
                (int)LengthUnitConverter.Convert(framePos.Y, LengthUnit.Point, LengthUnit.Twip));

            this.AppendControlWordValue(
                StringTable.GetString(-1806938700),
                (int)LengthUnitConverter.Convert(framePos.X + frameSize.Width, LengthUnit.Point, LengthUnit.Twip));

            this.AppendControlWordValue(
                StringTable.GetString(-1806938715),
                (int)LengthUnitConverter.Convert(framePos.Y + frameSize.Height, LengthUnit.Point, LengthUnit.Twip));

            if (shape.Layout is Drawing.FloatingLayout)
            {
                Drawing.FloatingLayout layout = (Drawing.FloatingLayout)shape.Layout;

                // Each anchor writes one keyword; anchors not listed write none. The keyword after
                // the switch is written in every case.
                switch (layout.HorizontalPosition.RelativeTo)
                {
                    case HorizontalPositionAnchor.Page:
                        this.AppendControlWord(StringTable.GetString(-1806938731));
                        break;
                    case HorizontalPositionAnchor.Margin:
                        this.AppendControlWord(StringTable.GetString(-1806938819));
                        break;
                    case HorizontalPositionAnchor.Column:
                        this.AppendControlWord(StringTable.GetString(-1806938855));
                        break;
                }
                this.AppendControlWord(StringTable.GetString(-1806938873));

                switch (layout.VerticalPosition.RelativeTo)
                {
                    case VerticalPositionAnchor.Page:
                        this.AppendControlWord(StringTable.GetString(-1806938747));
                        break;
                    case VerticalPositionAnchor.Margin:
                        this.AppendControlWord(StringTable.GetString(-1806938837));
                        break;
                    case VerticalPositionAnchor.Paragraph:
                        this.AppendControlWord(StringTable.GetString(-1806938635));
                        break;
                }
                this.AppendControlWord(StringTable.GetString(-1806938763));

                // Wrap codes are TopAndBottom 1, Square 2, Tight 4, Through 5, and 3 for both
                // BehindText and InFrontOfText. The flag below tells those last two apart.
                switch (layout.WrappingStyle)
                {
                    case Drawing.WrappingStyle.TopAndBottom: this.AppendControlWordValue(StringTable.GetString(-1806938651), 1); break;
                    case Drawing.WrappingStyle.Square:
                    case Drawing.WrappingStyle.Tight:
                        // Only Square and Tight also write a wrap side: Both 0, Left 1, Right 2,
                        // Largest 3.
                        if (layout.WrappingStyle == Drawing.WrappingStyle.Square)
                            this.AppendControlWordValue(StringTable.GetString(-1806938651), 2);
                        else
                            this.AppendControlWordValue(StringTable.GetString(-1806938651), 4);
                        switch (layout.WrapSide)
                        {
                            case Drawing.WrapSide.Both: this.AppendControlWordValue(StringTable.GetString(-1806939583), 0); break;
                            case Drawing.WrapSide.Left: this.AppendControlWordValue(StringTable.GetString(-1806939583), 1); break;
                            case Drawing.WrapSide.Right: this.AppendControlWordValue(StringTable.GetString(-1806939583), 2); break;
                            case Drawing.WrapSide.Largest: this.AppendControlWordValue(StringTable.GetString(-1806939583), 3); break;
                        }
                        break;
                    case Drawing.WrappingStyle.Through: this.AppendControlWordValue(StringTable.GetString(-1806938651), 5); break;
                    case Drawing.WrappingStyle.BehindText:
                    case Drawing.WrappingStyle.InFrontOfText: this.AppendControlWordValue(StringTable.GetString(-1806938651), 3); break;
                }
                this.AppendControlWordValue(StringTable.GetString(-1806938680), layout.ZOrder);

                // The enum values are cast straight to integers. Absolute positions and the Column
                // or Paragraph anchors are not written, so a reader falls back to its own default
                // for them.
                if (layout.HorizontalPosition.PositionType != HorizontalPositionType.Absolute)
                    this.WriteNamedInteger(StringTable.GetString(-1806939500), (int)layout.HorizontalPosition.PositionType);
                if (layout.HorizontalPosition.RelativeTo != HorizontalPositionAnchor.Column)
                    this.WriteNamedInteger(StringTable.GetString(-1806939486), (int)layout.HorizontalPosition.RelativeTo);

                if (layout.VerticalPosition.PositionType != VerticalPositionType.Absolute)
                    this.WriteNamedInteger(StringTable.GetString(-1806939397), (int)layout.VerticalPosition.PositionType);
                if (layout.VerticalPosition.RelativeTo != VerticalPositionAnchor.Paragraph)
                    this.WriteNamedInteger(StringTable.GetString(-1806939511), (int)layout.VerticalPosition.RelativeTo);

                if (layout.WrappingStyle == Drawing.WrappingStyle.BehindText)
                    this.WriteNamedBoolean(StringTable.GetString(-1806939408), true);

                this.WriteNamedBoolean(StringTable.GetString(-1806939430), layout.LayoutInCell);
                this.WriteNamedBoolean(StringTable.GetString(-1806939450), layout.AllowOverlap);

                this.WriteNamedBoolean(StringTable.GetString(-1806939081), layout.AspectRatioLocked);

                // Left and right distances are written only when they differ from 114305 EMU
                // (about 9 pt); top and bottom only when nonzero. Values are written in EMU, e.g.
                // 18 pt → 228600.
                if (layout.DistanceFromText.Left != LengthUnitConverter.ToPoints(114305d, LengthUnit.Emu))
                    this.WriteNamedInteger(StringTable.GetString(-1806939598), (int)LengthUnitConverter.Convert(layout.DistanceFromText.Left, LengthUnit.Point, LengthUnit.Emu));
                if (layout.DistanceFromText.Top != 0)
                    this.WriteNamedInteger(StringTable.GetString(-1806939619), (int)LengthUnitConverter.Convert(layout.DistanceFromText.Top, LengthUnit.Point, LengthUnit.Emu));
                if (layout.DistanceFromText.Right != LengthUnitConverter.ToPoints(114305d, LengthUnit.Emu))
                    this.WriteNamedInteger(StringTable.GetString(-1806939639), (int)LengthUnitConverter.Convert(layout.DistanceFromText.Right, LengthUnit.Point, LengthUnit.Emu));
                if (layout.DistanceFromText.Bottom != 0)
                    this.WriteNamedInteger(StringTable.GetString(-1806939533), (int)LengthUnitConverter.Convert(layout.DistanceFromText.Bottom, LengthUnit.Point, LengthUnit.Emu));
            }
            else
            {
                // Top-level shapes without a floating layout get a fixed anchoring and wrapping
                // setup: wrap code 3, side 0, anchor values 3, and several fixed booleans.
                this.AppendControlWord(StringTable.GetString(-1806938855));
                this.AppendControlWord(StringTable.GetString(-1806938873));
                this.AppendControlWord(StringTable.GetString(-1806938635));
                this.AppendControlWord(StringTable.GetString(-1806938763));
                this.AppendControlWordValue(StringTable.GetString(-1806938651), 3);
                this.AppendControlWordValue(StringTable.GetString(-1806939583), 0);
                this.AppendControlWordValue(StringTable.GetString(-1806938663), 0);
                this.WriteNamedInteger(StringTable.GetString(-1806939486), 3);
                this.WriteNamedInteger(StringTable.GetString(-1806939511), 3);
                this.WriteNamedBoolean(StringTable.GetString(-1806939450), true);
                this.WriteNamedBoolean(StringTable.GetString(-1806939408), false);
                this.WriteNamedBoolean(StringTable.GetString(-1806939430), true);
                this.WriteNamedBoolean(StringTable.GetString(-1806939466), true);
            }

            // Each flip flag is tested on its own bit, so a shape flipped both ways sets both
            // booleans.
            this.WriteNamedBoolean(StringTable.GetString(-1806936851), (shape.FlipOrientation & Drawing.FlipOrientation.Horizontal) == Drawing.FlipOrientation.Horizontal);
            this.WriteNamedBoolean(StringTable.GetString(-1806936880), (shape.FlipOrientation & Drawing.FlipOrientation.Vertical) == Drawing.FlipOrientation.Vertical);

            // Rotation is written as 16.16 fixed point, e.g. 30° × 65536 = 1966080, truncated
            // toward zero.
            this.WriteNamedInteger(StringTable.GetString(-1806850498), (int)(shape.Rotation * 65536d));
        }
        else
        {
            // Group children write their frame as named integers rather than control words, in the
            // same twip units. Flip uses different keys from the top-level branch; rotation uses
            // the same key.
            this.WriteNamedInteger(
                StringTable.GetString(-1806939390),
                (int)LengthUnitConverter.Convert(framePos.X, LengthUnit.Point, LengthUnit.Twip));

            this.WriteNamedInteger(
                StringTable.GetString(-1806939276),
                (int)LengthUnitConverter.Convert(framePos.Y, LengthUnit.Point, LengthUnit.Twip));

            this.WriteNamedInteger(
                StringTable.GetString(-1806939289),
                (int)LengthUnitConverter.Convert(framePos.X + frameSize.Width, LengthUnit.Point, LengthUnit.Twip));

            this.WriteNamedInteger(
                StringTable.GetString(-1806939304),
                (int)LengthUnitConverter.Convert(framePos.Y + frameSize.Height, LengthUnit.Point, LengthUnit.Twip));

            this.WriteNamedBoolean(StringTable.GetString(-1806936864), (shape.FlipOrientation & Drawing.FlipOrientation.Horizontal) == Drawing.FlipOrientation.Horizontal);
            this.WriteNamedBoolean(StringTable.GetString(-1806936893), (shape.FlipOrientation & Drawing.FlipOrientation.Vertical) == Drawing.FlipOrientation.Vertical);

            this.WriteNamedInteger(StringTable.GetString(-1806850498), (int)(shape.Rotation * 65536d));
        }

        if (shape is Drawing.ShapeGroup)
        {
            Drawing.ShapeGroup group = (Drawing.ShapeGroup)shape;

            // The group's child coordinate space runs from (0,0) to ChildSize in twips. Each child
            // is written recursively inside this group, before its braces close.
            this.WriteNamedInteger(StringTable.GetString(-1806938781), 0);
            this.WriteNamedInteger(StringTable.GetString(-1806938797), 0);
            this.WriteNamedInteger(StringTable.GetString(-1806938812), (int)LengthUnitConverter.Convert(group.ChildSize.Width, LengthUnit.Point, LengthUnit.Twip));
            this.WriteNamedInteger(StringTable.GetString(-1806938957), (int)LengthUnitConverter.Convert(group.ChildSize.Height, LengthUnit.Point, LengthUnit.Twip));

            foreach (Drawing.ShapeBase s in group.ChildShapes)
                this.WriteShape(s, false);
        }
        else
        {
            Drawing.Shape s = (Drawing.Shape)shape;

            if (s is Drawing.Picture)
            {
                Drawing.Picture picture = (Drawing.Picture)s;

                // Pictures inside shapes use shape type 75, and the image is sized to the frame
                // after any quarter-turn swap.
                this.WriteNamedInteger(StringTable.GetString(-1806940128), 75);

                this.WriteNamedImage(StringTable.GetString(-1806939380), picture.ImageData, new Drawing.Size(frameSize.Width, frameSize.Height));
            }
            else if (s.Geometry.IsPreset)
            {
                Drawing.PresetGeometry preset = (Drawing.PresetGeometry)s.Geometry;
                // Preset shape types are the Figure value plus one, with two values remapped:
                // 224+1=225 becomes 13, and 65534+1=65535 becomes 202.
                int index = (int)preset.Figure + 1;
                switch (index)
                {
                    case 225: index = 13; break;
                    case 65535: index = 202; break;
                }
                this.WriteNamedInteger(StringTable.GetString(-1806940128), index);
            }
            else
            {
                this.WriteNamedInteger(StringTable.GetString(-1806940128), 0);

                Drawing.CustomGeometry geom = (Drawing.CustomGeometry)s.Geometry;
                if (geom.Count > 0)
                {
                    // The first path's size sets the coordinate box (origin 0,0, written in EMU)
                    // for the whole geometry.
                    Drawing.Size sz = geom[0].Size;

                    this.WriteNamedInteger(StringTable.GetString(-1806940033), 0);
                    this.WriteNamedInteger(StringTable.GetString(-1806940047), 0);

                    this.WriteNamedInteger(StringTable.GetString(-1806940060), (int)LengthUnitConverter.Convert(sz.Width, LengthUnit.Point, LengthUnit.Emu));
                    this.WriteNamedInteger(StringTable.GetString(-1806940075), (int)LengthUnitConverter.Convert(sz.Height, LengthUnit.Point, LengthUnit.Emu));

                    StringBuilder vB = new StringBuilder();
                    StringBuilder vT = new StringBuilder();

                    // count tallies coordinate pairs written to vB, with a cubic adding 3. count1
                    // tallies segment entries in vT, including one end entry per path.
                    int count = 0, count1 = 0;
                    foreach (Drawing.CustomPath path in geom)
                    {
                        // Paths whose size differs from the first path stop the loop, so they and
                        // every path after them are left out.
                        if (path.Size != sz)
                            break;

                        // Example: MoveTo, LineTo, LineTo, Close gives count 3 and count1 4. The
                        // end entry after the loop makes count1 5.
                        foreach (Drawing.PathElement c in path)
                        {
                            switch (c.ElementType)
                            {
                                case Drawing.PathElementType.Close:
                                    vT.Append(StringTable.GetString(-1806939104));
                                    count1++;
                                    break;
                                case Drawing.PathElementType.MoveTo:
                                    Drawing.PathMoveTo move = (Drawing.PathMoveTo)c;

                                    vB.Append(string.Format(StringTable.GetString(-1806939117), (int)LengthUnitConverter.Convert(move.Point.X, LengthUnit.Point, LengthUnit.Emu), (int)LengthUnitConverter.Convert(move.Point.Y, LengthUnit.Point, LengthUnit.Emu)));
                                    vT.Append(StringTable.GetString(-1806939134));

                                    count++;
                                    count1++;
                                    break;
                                case Drawing.PathElementType.LineTo:

                                    Drawing.PathLineTo line = (Drawing.PathLineTo)c;

                                    vB.Append(string.Format(StringTable.GetString(-1806939117), (int)LengthUnitConverter.Convert(line.Point.X, LengthUnit.Point, LengthUnit.Emu), (int)LengthUnitConverter.Convert(line.Point.Y, LengthUnit.Point, LengthUnit.Emu)));
                                    vT.Append(StringTable.GetString(-1806939019));

                                    count++;
                                    count1++;
                                    break;
                                // A cubic contributes both control points and the end point as
                                // three coordinate pairs but only one segment entry.
                                case Drawing.PathElementType.CubicBezierTo:
                                    Drawing.PathCubicBezierTo cb = (Drawing.PathCubicBezierTo)c;

                                    vB.Append(string.Format(StringTable.GetString(-1806939117), (int)LengthUnitConverter.Convert(cb.ControlPoint1.X, LengthUnit.Point, LengthUnit.Emu), (int)LengthUnitConverter.Convert(cb.ControlPoint1.Y, LengthUnit.Point, LengthUnit.Emu)));
                                    vB.Append(string.Format(StringTable.GetString(-1806939117), (int)LengthUnitConverter.Convert(cb.ControlPoint2.X, LengthUnit.Point, LengthUnit.Emu), (int)LengthUnitConverter.Convert(cb.ControlPoint2.Y, LengthUnit.Point, LengthUnit.Emu)));
                                    vB.Append(string.Format(StringTable.GetString(-1806939117), (int)LengthUnitConverter.Convert(cb.EndPoint.X, LengthUnit.Point, LengthUnit.Emu), (int)LengthUnitConverter.Convert(cb.EndPoint.Y, LengthUnit.Point, LengthUnit.Emu)));
                                    vT.Append(StringTable.GetString(-1806939028));

                                    count += 3;
                                    count1++;
                                    break;
                            }
                        }

                        vT.Append(StringTable.GetString(-1806939040));
                        count1++;
                    }

                    // Each string is a header, then its element count, then the accumulated
                    // entries. The header and count must come before the entries appended above.
                    this.WriteNamedString(StringTable.GetString(-1806940144), StringTable.GetString(-1806939053) + count.ToString() + vB.ToString());
                    this.WriteNamedString(StringTable.GetString(-1806940091), StringTable.GetString(-1806939062) + count1.ToString() + vT.ToString());
                }
                // Only shapes reaching this custom-geometry branch can schedule the duplicate. The
                // duplicate gets a preset geometry, so it cannot schedule another and the
                // recursion ends after one copy.
                if (!(s.Layout is Drawing.InlineLayout) && s.Text.Blocks.Count > 0)
                    commands = s;
            }
            //misc
            if (s.Outline.Fill.IsEmpty)
            {
                // A missing outline is written as 0 under this key; otherwise WritePen writes the
                // full outline.
                this.WriteNamedInteger(StringTable.GetString(-1806939802), 0);
            }
            else
            {
                this.WritePen(s.Outline);
            }

            if (s.Fill.IsEmpty)
            {
                // The same key WriteBrush sets to 1 is written as 0 when there is no fill.
                this.WriteNamedInteger(StringTable.GetString(-1806939920), 0);
            }
            else
            {
                this.WriteBrush(s.Fill);
            }

            // Only the two fit modes write a flag; any other AutoFit value writes nothing.
            switch (s.Text.AutoFit)
            {
                case Drawing.ShapeAutoFit.FitTextToShape:
                    this.WriteNamedBoolean(StringTable.GetString(-1806939236), true);
                    break;
                case Drawing.ShapeAutoFit.FitShapeToText:
                    this.WriteNamedBoolean(StringTable.GetString(-1806939214), true);
                    break;
            }

            // Margins equal to 7.2 pt left/right or 3.6 pt top/bottom are omitted. Others are
            // written in EMU, e.g. 10 pt → 127000.
            if (s.Text.Margins.Left != 7.2)
                this.WriteNamedInteger(StringTable.GetString(-1806939258), (int)LengthUnitConverter.Convert(s.Text.Margins.Left, LengthUnit.Point, LengthUnit.Emu));
            if (s.Text.Margins.Top != 3.6)
                this.WriteNamedInteger(StringTable.GetString(-1806939147), (int)LengthUnitConverter.Convert(s.Text.Margins.Top, LengthUnit.Point, LengthUnit.Emu));
            if (s.Text.Margins.Right != 7.2)
                this.WriteNamedInteger(StringTable.GetString(-1806939163), (int)LengthUnitConverter.Convert(s.Text.Margins.Right, LengthUnit.Point, LengthUnit.Emu));
            if (s.Text.Margins.Bottom != 3.6)
                this.WriteNamedInteger(StringTable.GetString(-1806939181), (int)LengthUnitConverter.Convert(s.Text.Margins.Bottom, LengthUnit.Point, LengthUnit.Emu));
            // Only non-wrapping text writes this value (2); wrapping text writes nothing.
            if (s.Text.WrapText == false)
                WriteNamedInteger(StringTable.GetString(-1806939200), 2);
            if (s.Text.RotateWithShape == true)
                this.WriteNamedBoolean(StringTable.GetString(-1806939343), true);
            // TopToBottom writes 3 and BottomToTop writes 2; other directions write nothing.
            switch (s.Text.TextDirection)
            {
                case TextDirection.TopToBottom:
                    WriteNamedInteger(StringTable.GetString(-1806939361), 3);
                    break;
                case TextDirection.BottomToTop:
                    WriteNamedInteger(StringTable.GetString(-1806939361), 2);
                    break;
            }
            // Center writes 1 and Justified writes 2; Top and any other anchoring write nothing.
            if (s.Text.Anchoring != Drawing.TextAnchoringType.Top)
            {
                switch (s.Text.Anchoring)
                {
                    case Drawing.TextAnchoringType.Center:
                        WriteNamedInteger(StringTable.GetString(-1806939071), 1);
                        break;
                    case Drawing.TextAnchoringType.Justified:
                        WriteNamedInteger(StringTable.GetString(-1806939071), 2);
                        break;
                }
            }

            if (s.Text.Blocks.Count > 0)
            {
                // Unrotated text goes into a nested group through WriteElements. Rotated text is
                // written as named blocks plus two flags instead.
                if (s.Rotation == 0.0)
                {
                    this.AppendChar('{');
                    this.AppendControlWord(StringTable.GetString(-1806934403));

                    this.WriteElements(s.Text.Blocks, 0, null, 0, null, false, false);

                    this.AppendChar('}');
                }
                else
                {
                    this.WriteNamedBlocks(StringTable.GetString(-1806938192), s.Text.Blocks);
                    this.WriteNamedBoolean(StringTable.GetString(-1806938211), true);
                    this.WriteNamedBoolean(StringTable.GetString(-1806938231), true);

                    // The first Run anywhere in the blocks supplies the color, size and font for
                    // the whole rotated text. If no Run exists, none of these are written.
                    Run brc = s.Text.Blocks.GetChildElements(true, new ElementType[] { ElementType.Run }).FirstOrDefault() as Run;
                    if (brc != null)
                    {
                        // When the shape has no fill, the fill flag is switched on and given the
                        // run's font color.
                        if (s.Fill.IsEmpty)
                        {
                            this.WriteNamedBoolean(StringTable.GetString(-1806939920), true);
                            this.WriteNamedColor(StringTable.GetString(-1806939949), brc.CharacterFormat.FontColor, Color.White);
                        }
                        // Font size uses the same 16.16 fixed point as rotation, e.g. 11 pt →
                        // 720896.
                        this.WriteNamedInteger(StringTable.GetString(-1806938116), (int)(brc.CharacterFormat.Size * 65536));
                        this.WriteNamedString(StringTable.GetString(-1806938132), brc.CharacterFormat.FontName);
                    }
                }
            }
        }

        // These close the two groups opened at the start. The duplicate below is written after
        // them as a sibling, not a child.
        this.AppendChar('}');
        this.AppendChar('}');

        if (commands != null)
        {
            // The clone keeps the text and layout but drops the fill, outline, rotation and text
            // rotation, switches to a text-width rectangle and centres the text. It is then
            // written through the same path.
            Drawing.Shape dup = commands.Clone(true);
            dup.Geometry.SetPreset(Drawing.Figure.TextWidthRectangle);
            dup.Fill.SetEmpty();
            dup.Outline.Width = 0;
            dup.Outline.Fill.SetEmpty();
            dup.Rotation = 0;
            dup.Text.RotateWithShape = false;
            dup.Text.Anchoring = Drawing.TextAnchoringType.Center;
            // A group child's duplicate passes isGroup true, so it takes its coordinates from
            // GroupLayout like the original.
            this.WriteShape(dup, commands.Layout is Drawing.GroupLayout);
        }
    }

    /// <summary>
    /// Writes a picture as one group holding a property subgroup and the picture data. It is used
    /// for inline pictures and for the rendered image of inline shapes.
    /// </summary>
    private void WritePicture(Drawing.Picture picture)
    {
        this.AppendChar('{');
        this.AppendControlWord(StringTable.GetString(-1806849305));
        this.AppendChar('{');

        this.AppendControlWord(StringTable.GetString(-1806760799));
        this.AppendControlWord(StringTable.GetString(-1806937254));

        // Shape type 75 matches the value WriteShape uses for pictures.
        this.WriteNamedInteger(StringTable.GetString(-1806940128), 75);

        this.WriteNamedBoolean(StringTable.GetString(-1806936851), (picture.FlipOrientation & Drawing.FlipOrientation.Horizontal) == Drawing.FlipOrientation.Horizontal);
        this.WriteNamedBoolean(StringTable.GetString(-1806936880), (picture.FlipOrientation & Drawing.FlipOrientation.Vertical) == Drawing.FlipOrientation.Vertical);

        this.WriteNamedInteger(StringTable.GetString(-1806850498), (int)(picture.Rotation * 65536.0));

        this.WriteNamedInteger(StringTable.GetString(-1806939430), 1);

        // Pictures without a parent get this extra flag set.
        if (picture.Parent == null)
            this.WriteNamedBoolean(StringTable.GetString(-1806939466), true);

        // Outline and fill are written only when present. Unlike WriteShape, nothing is written
        // for the empty case.
        if (!picture.Outline.Fill.IsEmpty)
            this.WritePen(picture.Outline);

        if (!picture.Fill.IsEmpty)
            this.WriteBrush(picture.Fill);

        // Closes the property subgroup; the picture data follows inside the outer group.
        this.AppendChar('}');

        Drawing.Size size = picture.Layout.Size;
        // Quarter-turn rotations swap width and height with the same ranges as WriteShape, e.g.
        // 200×100 at 90° → 100×200.
        if ((picture.Rotation >= 45 && picture.Rotation < 135) ||
           (picture.Rotation >= 225 && picture.Rotation < 315))
        {
            size = new Drawing.Size(size.Height, size.Width);
        }
        WritePictureData(picture.ImageData, size);

        this.AppendChar('}');
    }

    /// <summary>
    /// Inline layouts need a wrapper, while floating ones are written by WriteShape alone.
    /// </summary>
    private void WriteShapeElement(Drawing.ShapeBase shape)
    {
        if (shape.Layout is Drawing.InlineLayout)
        {
            if (shape is Drawing.Picture)
            {
                // A hyperlink wraps the picture in a field: an instruction subgroup, then an
                // opened result group. That result group and the field are closed by the two
                // braces after the picture.
                if (shape.Hyperlink != null)
                {
                    this.AppendChar('{');
                    this.AppendControlWord(StringTable.GetString(-1806944270));
                    this.AppendChar('{');
                    this.AppendControlWord(StringTable.GetString(-1806760799));
                    this.AppendControlWord(StringTable.GetString(-1806944282));
                    // An absolute URI is written in full. Otherwise the original string of the
                    // relative Uri is written.
                    this.AppendText(@"HYPERLINK """ + (shape.Hyperlink.IsAbsoluteUri ? shape.Hyperlink.AbsoluteUri : shape.Hyperlink.OriginalString) + @""" ");
                    this.AppendChar('}');
                    this.AppendChar('{');
                    this.AppendControlWord(StringTable.GetString(-1806944433));
                }

                // The picture group is wrapped in one more group with its own keywords before
                // WritePicture writes the picture's own groups.
                this.AppendChar('{');
                this.AppendControlWord(StringTable.GetString(-1806760799));
                this.AppendControlWord(StringTable.GetString(-1806937277));
                this.WritePicture((Drawing.Picture)shape);
                this.AppendChar('}');

                if (shape.Hyperlink != null)
                {
                    AppendChar('}');
                    AppendChar('}');
                }
            }
            else
            {
                // Inline non-picture shapes always go inside a field whose instruction points to
                // "#". The shape and a rendered picture both sit in the field result.
                this.AppendChar('{');
                this.AppendControlWord(StringTable.GetString(-1806944270));
                this.AppendChar('{');
                this.AppendControlWord(StringTable.GetString(-1806760799));
                this.AppendControlWord(StringTable.GetString(-1806944282));
                this.AppendText(@"HYPERLINK ""#""");
                this.AppendChar('}');
                this.AppendChar('{');
                this.AppendControlWord(StringTable.GetString(-1806944433));

                this.WriteShape(shape, false);

                // The renderer is run only to get the shape's bounding rectangle. That rectangle
                // gives the pixel size of the bitmap that follows.
                ShapeRenderer2 writer = new ShapeRenderer2();
                writer.Write(shape, new RenderOptions() { document = document, paginatorOptions = new PaginatorOptions() }, new Matrix());
                Drawing.Rectangle r = writer.GetRectangle();
                try
                {
                    using (SkiaSharp.SKBitmap bitmap = new SkiaSharp.SKBitmap((int)LengthUnitConverter.Convert(r.Width, LengthUnit.Point, LengthUnit.Pixel), (int)LengthUnitConverter.Convert(r.Height, LengthUnit.Point, LengthUnit.Pixel), false))
                    {
                        System.IO.MemoryStream ms = new MemoryStream();
                        bitmap.Encode(ms, SkiaSharp.SKEncodedImageFormat.Png, 100);
                        // The encoded PNG stream is given to a new inline Picture sized to the
                        // rendered rectangle in points. That picture is written right after the
                        // shape.
                        Drawing.Picture picture = new Drawing.Picture(document, Drawing.Layout.Inline(new Drawing.Size(r.Width, r.Height)), ms);
                        this.WritePicture(picture);
                    }
                }
                catch { }
                // These close the result group and the field opened above. They are written
                // whether or not the block above threw, since the catch swallows any exception.
                this.AppendChar('}');
                this.AppendChar('}');
            }
        }
        else
        {
            // Non-inline shapes need no field or picture wrapper.
            this.WriteShape(shape, false);
        }
    }
}
