/*
 * Turns old-style paragraph numbering groups into list formats, and shape groups into drawing
 * objects. dest_pn.GetListFormat maps a group either to one multilevel list style shared by the
 * whole reader or to single-level styles that are reused when their number style and format match.
 * New styles are registered both in the document styles and in the reader's list table. For
 * shapes, each dest_sp pairs a name (dest_sn) with a value (dest_sv, text or picture data) and
 * hands the pair to its enclosing shape destination, which stores it in ShapeProperties.
 * dest_shpbase combines those properties with keyword-set bounds and anchors to build the shape
 * layout, and dest_shpgrp gathers its child shapes and shifts them relative to the group origin.
 */
using System;
using System.Text;
using System.Linq;
using System.Collections.Generic;
using rtf = PrivovanSoft.Document.Rtf;

namespace PrivovanSoft.Document.Rtf
{
    internal partial class RtfReader : IDocumentReader
    {
        #region Destinations

        private partial class dest_pn : DestinationBase
        {
            /// <summary>
            /// Builds the list format for the paragraph from the values gathered in this group.
            /// Non-simple groups all point at the shared multilevel style. Simple groups get a
            /// single-level style plus any per-paragraph overrides.
            /// </summary>
            public ListFormat GetListFormat()
            {
                // A continuation group yields no list format, so callers receive null.
                if (_pnlvlcont) return null;

                // Level defaults to 1 when absent, and values above 9 fall back to 1; for example,
                // 12 becomes level 1, which is list level index 0.
                int level = _pnlvl ?? 1;
                if (level > 9) level = 1;

                if (!_simple)
                {
                    // The multilevel style is created lazily on first need and is then shared by
                    // every later non-simple group read by this reader.
                    if (Reader._word95MultilevelNumbering == null)
                    {
                        Reader._word95MultilevelNumbering = Word95MultilevelNumbering();
                        // The new key is one past the largest existing key, or 1 for an empty
                        // table; keys {1, 4} give 5, so existing entries are never overwritten.
                        int n = Reader._listTable.Count == 0 ? 1 : Reader._listTable.Keys.Max() + 1;
                        Reader._document.Styles.AddInternal(Reader._word95MultilevelNumbering, true);
                        Reader._listTable[n] = Reader._word95MultilevelNumbering;
                    }

                    // ListLevelNumber is zero-based, so level 3 maps to index 2.
                    return new ListFormat
                    {
                        Style = Reader._word95MultilevelNumbering,
                        ListLevelNumber = level - 1
                    };
                }

                // The simple path marks the level format as old-style and puts a tab after the
                // number.
                _levelFormat.IsOld = true;
                _levelFormat.TrailingCharacter = ListTrailingCharacter.Tab;

                if (_levelFormat.NumberStyle == NumberStyle.Bullet)
                {
                    // For bullets, the text-before value is used as the bullet character, with
                    // U+2022 when it is empty.
                    _levelFormat.NumberFormat = string.IsNullOrEmpty(_pntxtb) ? "\u2022" : _pntxtb;
                }
                else
                {
                    // The %1 placeholder stands for the level's number; text-before "(" and
                    // text-after ")" produce "(%1)".
                    _levelFormat.NumberFormat = _pntxtb + "%1" + _pntxta;
                }

                ListStyle style = null;
                // Only bullets, or numbering without an explicit start value, may reuse an
                // existing style. A numbered group with a start value always gets a fresh style.
                // LastOrDefault picks the most recently added match.
                if (!_levelFormat.StartAt.HasValue || _levelFormat.NumberStyle == NumberStyle.Bullet)
                    style = Reader._word95SimpleNumbering.LastOrDefault(
                        s =>
                        {
                            ListLevelFormat f = s.ListLevelFormats[0];
                            return f.NumberStyle == _levelFormat.NumberStyle
                                && f.NumberFormat == _levelFormat.NumberFormat;
                        });

                ListFormat format;
                if (style == null)
                {
                    // A new style takes the group's level, character and paragraph data as its
                    // first level's direct data, so later matches compare against them.
                    style = new ListStyle("Word95 Simple Paragraph Numbering");
                    style.ListLevelFormats[0].SetDirectData(_levelFormat);
                    style.ListLevelFormats[0].CharacterFormat.SetDirectData(_characterFormat);
                    style.ListLevelFormats[0].ParagraphFormat.SetDirectData(_paragraphFormat);
                    Reader._word95SimpleNumbering.Add(style);
                    // Same key scheme as above: one past the largest key, or 1 when the table is
                    // empty.
                    int n = Reader._listTable.Count == 0 ? 1 : Reader._listTable.Keys.Max() + 1;
                    Reader._document.Styles.AddInternal(style, true);
                    Reader._listTable[n] = style;

                    format = new ListFormat();
                    format.Style = style;
                    format.ListLevelNumber = 0;
                }
                else
                {
                    // When a style is reused, differences are stored as overrides on this
                    // ListFormat's own level format, and the shared style stays unchanged.
                    format = new ListFormat();
                    format.Style = style;
                    format.ListLevelNumber = 0;

                    ListLevelFormat f = style.ListLevelFormats[0];
                    // Each of the three data sets is compared with Equals and copied only when it
                    // differs, so identical groups add no overrides.
                    if (!f.GetDirectData().Equals(_levelFormat))
                        format.ListLevelFormat.SetDirectData(_levelFormat);
                    if (!f.CharacterFormat.GetDirectData().Equals(_characterFormat))
                        format.ListLevelFormat.CharacterFormat.SetDirectData(_characterFormat);
                    if (!f.ParagraphFormat.GetDirectData().Equals(_paragraphFormat))
                        format.ListLevelFormat.ParagraphFormat.SetDirectData(_paragraphFormat);
                }

                return format;
            }

            /// <summary>
            /// Defaults are a simple group, empty before/after texts, NumberStyle.None and empty
            /// formats; they hold until the fields are changed while the group is read.
            /// </summary>
            public dest_pn(RtfReader reader)
                : base(reader)
            {
                _simple = true;
                _pntxta = String.Empty;
                _pntxtb = String.Empty;
                _pnlvlcont = false;
                _levelFormat = new ListLevelFormatData();
                _levelFormat.NumberStyle = NumberStyle.None;
                _characterFormat = new CharacterFormatData();
                _paragraphFormat = new ParagraphFormatData();
            }
        }

        #endregion

        #region Shape Destinations

        // shape property destination.
        private class dest_sp : DestinationBase
        {
            /// <summary>
            /// The property name, taken from the text of a dest_sn child.
            /// </summary>
            public string Name;
            /// <summary>
            /// The property value as produced by a dest_sv child: either picture data or text.
            /// </summary>
            public object Value;

            /// <summary>
            /// Picks up the results of finished child groups. Child types other than dest_sn and
            /// dest_sv are ignored, and a repeated child overwrites the earlier result.
            /// </summary>
            public override void HandleDestination(DestinationBase dest)
            {
                if (dest is dest_sn)
                    Name = (dest as dest_sn).GetText();
                else if (dest is dest_sv)
                    Value = (dest as dest_sv).Value;
            }

            public dest_sp(RtfReader reader)
                : base(reader)
            {
            }
        }

        // shape property name destination.
        private class dest_sn : TextCollector
        {
            /// <summary>
            /// Only collects text; the enclosing dest_sp reads it as the property name.
            /// </summary>
            public dest_sn(RtfReader reader)
                : base(reader)
            {
            }
        }

        // shape property value destination.
        private class dest_sv : TextCollector
        {
            /// <summary>
            /// Holds picture data when a dest_pict child appeared; otherwise it holds the collected
            /// text after release.
            /// </summary>
            public object Value;

            public override void HandleDestination(DestinationBase dest)
            {
                // Picture data from a nested dest_pict is stored as the value instead of text.
                if (dest is dest_pict)
                    Value = (dest as dest_pict).GetImageData();
            }

            public override void BeforeRelease()
            {
                // Collected text is used only when no picture was set, so a picture takes
                // precedence over any text in the same value group.
                if (Value == null) Value = GetText();
            }

            public dest_sv(RtfReader reader)
                : base(reader)
            {
                Value = null;
            }
        }

        // stores and returns shape properties.
        private class ShapeProperties
        {
            /// <summary>
            /// Raw values keyed by property name using the default case-sensitive comparer. Values
            /// are normally strings, but may be picture data.
            /// </summary>
            private Dictionary<string, object> _props;

            public void Add(string name, object value)
            {
                // Uses the indexer, so a repeated name replaces the earlier value instead of
                // throwing.
                _props[name] = value;
            }

            /// <summary>
            /// Returns null when the text is not an integer or overflows int.
            /// </summary>
            private int? StrToInt(string s)
            {
                int n;
                if (int.TryParse(s, out n))
                    return n;
                return null;
            }

            /// <summary>
            /// Returns the stored object as is, for example picture data, or null when the name is
            /// absent.
            /// </summary>
            public object GetValue(string name)
            {
                object value;
                if (_props.TryGetValue(name, out value))
                    return value;
                return null;
            }

            /// <summary>
            /// True for any nonzero integer text: "1" gives true and "0" gives false. A missing
            /// name, a non-string value or text such as "true" gives null.
            /// </summary>
            public bool? GetBool(string name)
            {
                object value;
                int n;
                if (_props.TryGetValue(name, out value) && value is string
                    && int.TryParse((string)value, out n))
                    return n != 0;
                return null;
            }

            /// <summary>
            /// Null when the name is missing, the value is not a string, or the text is not an
            /// integer.
            /// </summary>
            public int? GetInt(string name)
            {
                object value;
                if (_props.TryGetValue(name, out value) && value is string)
                    return StrToInt((string)value);
                return null;
            }

            /// <summary>
            /// Converts a twip integer to points; "1440" becomes 72 points. It returns null for
            /// non-numeric text.
            /// </summary>
            public double? GetTwips(string name)
            {
                object value;
                int? n;
                if (_props.TryGetValue(name, out value) && value is string
                    && (n = StrToInt((string)value)) != null)
                    return LengthUnitConverter.ToPoint(n.Value, LengthUnit.Twip);
                return null;
            }

            /// <summary>
            /// Reads 16.16 fixed-point text; "5898240" / 65536 gives 90. Present but unparseable
            /// text gives 0, not null.
            /// </summary>
            public double? GetFixed(string name)
            {
                object value;
                if (_props.TryGetValue(name, out value) && value is string)
                    return StrToInt((string)value).GetValueOrDefault() / 65536.0;
                return null;
            }

            /// <summary>
            /// Converts EMU text to points; "12700" gives 1 point. Present but unparseable text
            /// gives 0.
            /// </summary>
            public double? GetEMU(string name)
            {
                object value;
                if (_props.TryGetValue(name, out value) && value is string)
                    return LengthUnitConverter.ToPoint(StrToInt((string)value).GetValueOrDefault(), LengthUnit.Emu);
                return null;
            }

            /// <summary>
            /// Unpacks an integer color with the low byte first: 255 gives (255, 0, 0) as the three
            /// constructor arguments, and 0xFF0000 gives (0, 0, 255).
            /// </summary>
            public Color? GetColor(string name)
            {
                object value;
                if (_props.TryGetValue(name, out value) && value is string)
                {
                    int n = StrToInt((string)value).GetValueOrDefault();
                    return new Color((byte)(n & 0xFF), (byte)((n >> 8) & 0xFF), (byte)((n >> 16) & 0xFF));
                }
                return null;
            }

            /// <summary>
            /// Returns an empty string, never null, when the name is missing or the value is not a
            /// string.
            /// </summary>
            public string GetString(string name)
            {
                object value;
                if (_props.TryGetValue(name, out value) && value is string)
                    return (string)value;
                return string.Empty;
            }

            /// <summary>
            /// Parses "type;count;v1;v2;..." text. Only types 2 and 4 with a count of at least 1
            /// give values. The array length comes from the number of parts, not from count:
            /// "2;3;10;20;30" gives [10, 20, 30]. Anything else gives an empty array.
            /// </summary>
            public int[] GetArray(string name)
            {
                object value;
                if (_props.TryGetValue(name, out value) && value is string)
                {
                    string[] parts = ((string)value).Split(';');
                    if (parts.Length < 3)
                        return new int[0];

                    int type = StrToInt(parts[0]).GetValueOrDefault();
                    switch (type)
                    {
                        case 2: // move to points
                        case 4: // line to points
                            if (StrToInt(parts[1]).GetValueOrDefault() < 1)
                                return new int[0];
                            int[] a = new int[parts.Length - 2];
                            for (int i = 2; i < parts.Length; i++)
                                a[i - 2] = StrToInt(parts[i]).GetValueOrDefault();
                            return a;
                    }
                    return new int[0];
                }
                return new int[0];
            }

            /// <summary>
            /// Parses "8;count;(x,y);(x,y)..." into an N×2 array: "8;2;(0,0);(100,200)" gives
            /// {{0,0},{100,200}}. Any other type or a count below 1 gives an empty array.
            /// </summary>
            public int[,] GetDArray(string name)
            {
                object value;
                if (_props.TryGetValue(name, out value) && value is string)
                {
                    string[] parts = ((string)value).Split(';');
                    if (parts.Length < 3 || StrToInt(parts[0]).GetValueOrDefault() != 8)
                        return new int[0, 0];

                    if (StrToInt(parts[1]).GetValueOrDefault() < 1)
                        return new int[0, 0];

                    int[,] a = new int[parts.Length - 2, 2];
                    for (int i = 2; i < parts.Length; i++)
                    {
                        string[] pt = parts[i].Split(',');
                        // A part without a comma leaves its row at zero rather than shortening the
                        // array.
                        if (pt.Length >= 2)
                        {
                            a[i - 2, 0] = StrToInt(pt[0].TrimStart('(')).GetValueOrDefault();
                            a[i - 2, 1] = StrToInt(pt[1].TrimEnd(')')).GetValueOrDefault();
                        }
                    }
                    return a;
                }
                return new int[0, 0];
            }

            /// <summary>
            /// Parses the same "8;count;(x,y)..." form as GetDArray, but converts each coordinate
            /// from EMU to points. A part without a comma stays a default Point.
            /// </summary>
            public Drawing.Point[] GetPoints(string name)
            {
                object value;
                if (_props.TryGetValue(name, out value) && value is string)
                {
                    string[] parts = ((string)value).Split(';');
                    if (parts.Length < 3 || StrToInt(parts[0]).GetValueOrDefault() != 8)
                        return new Drawing.Point[0];

                    if (StrToInt(parts[1]).GetValueOrDefault() < 1)
                        return new Drawing.Point[0];

                    Drawing.Point[] a = new Drawing.Point[parts.Length - 2];
                    for (int i = 2; i < parts.Length; i++)
                    {
                        string[] pt = parts[i].Split(',');
                        if (pt.Length >= 2)
                        {
                            int x = StrToInt(pt[0].TrimStart('(')).GetValueOrDefault();
                            int y = StrToInt(pt[1].TrimEnd(')')).GetValueOrDefault();
                            a[i - 2] = new Drawing.Point(
                                LengthUnitConverter.Convert(x, LengthUnit.Emu, LengthUnit.Point),
                                LengthUnitConverter.Convert(y, LengthUnit.Emu, LengthUnit.Point));
                        }
                    }
                    return a;
                }
                return new Drawing.Point[0];
            }

            public ShapeProperties()
            {
                _props = new Dictionary<string, object>();
            }
        }

        // base class for shape and group shape destinations.
        private class dest_shpbase : DestinationBase
        {
            /// <summary>
            /// Shape bounds in twips as set by keywords; they are used when no rel* property
            /// overrides them.
            /// </summary>
            private int _shpleft;
            private int _shptop;
            private int _shpright;
            private int _shpbottom;
            /// <summary>
            /// Wrap mode from the keyword. When absent, GetDrawing treats it as 3, which maps to
            /// InFrontOfText.
            /// </summary>
            private int? _shpwr;
            private int? _shpwrk;
            private int? _shpfblwtxt;
            /// <summary>
            /// Z-order from the keyword; it defaults to 0 in the floating layout.
            /// </summary>
            private int? _shpz;
            /// <summary>
            /// Set when the anchor keyword says to ignore it. The posrel property, or its
            /// Column/Paragraph default, is then used instead of _hAnchor/_vAnchor.
            /// </summary>
            private bool _ignoreHAnchor;
            private bool _ignoreVAnchor;
            private HorizontalPositionAnchor? _hAnchor;
            private VerticalPositionAnchor? _vAnchor;
            /// <summary>
            /// Character format captured from the reader state at release; it is cloned onto the
            /// resulting shape.
            /// </summary>
            private CharacterFormat _format;

            /// <summary>
            /// Shared with subclasses; dest_shpgrp replaces it with a fresh instance in its
            /// constructor.
            /// </summary>
            protected ShapeProperties _props;

            /// <summary>
            /// Builds a GroupLayout in points from twip bounds. rel* properties, which are present
            /// for shapes inside a group, take precedence over keyword bounds. Width and height are
            /// right minus left and bottom minus top.
            /// </summary>
            protected virtual void FillShapeProperties(Drawing.ShapeBase shape)
            {
                int left = _props.GetInt("relLeft") ?? _shpleft;
                int top = _props.GetInt("relTop") ?? _shptop;
                int width = (_props.GetInt("relRight") ?? _shpright) - left;
                int height = (_props.GetInt("relBottom") ?? _shpbottom) - top;

                // Rotation is 16.16 fixed-point degrees, from "rotation" or else "relRotation",
                // defaulting to 0.
                shape.Rotation = _props.GetFixed("rotation") ?? _props.GetFixed("relRotation") ?? 0.0;
                // For rotations in [45,135) or [225,315), the box is swapped around its center.
                // For left 0, top 0, width 2000 and height 1000, l = 1000 - 500 = 500 and t = 500
                // - 1000 = -500, and the size becomes 1000 × 2000 twips. The halves use integer
                // division.
                if ((shape.Rotation >= 45 && shape.Rotation < 135) || (shape.Rotation >= 225 && shape.Rotation < 315))
                {
                    // swap html attributes width/height, left/top because we've got vertical shape
                    int l = (left + width / 2) - (height / 2);
                    int t = (top + height / 2) - (width / 2);
                    shape.Layout = new Drawing.GroupLayout(
                        new Drawing.Point(LengthUnitConverter.ToPoint(l, LengthUnit.Twip),
                            LengthUnitConverter.ToPoint(t, LengthUnit.Twip)),
                        new Drawing.Size(LengthUnitConverter.ToPoint(height, LengthUnit.Twip),
                            LengthUnitConverter.ToPoint(width, LengthUnit.Twip)));
                }
                else
                {
                    shape.Layout = new Drawing.GroupLayout(
                        new Drawing.Point(LengthUnitConverter.ToPoint(left, LengthUnit.Twip),
                            LengthUnitConverter.ToPoint(top, LengthUnit.Twip)),
                        new Drawing.Size(LengthUnitConverter.ToPoint(width, LengthUnit.Twip),
                            LengthUnitConverter.ToPoint(height, LengthUnit.Twip)));
                }

                // Horizontal flip adds 1 and vertical flip adds 2, so both flips give 3; the sum
                // is cast directly to FlipOrientation.
                int fhv = 0;
                if (_props.GetBool("fFlipH") ?? _props.GetBool("fRelFlipH") ?? false)
                    fhv++;
                if (_props.GetBool("fFlipV") ?? _props.GetBool("fRelFlipV") ?? false)
                    fhv += 2;
                shape.FlipOrientation = (Drawing.FlipOrientation)fhv;
            }

            /// <summary>
            /// Subclasses override this to build the actual shape; the base returns null.
            /// </summary>
            public virtual Drawing.ShapeBase GetShape()
            {
                return null;
            }

            /// <summary>
            /// Produces the final shape for the document. It clones the captured character format,
            /// then replaces the group layout with an inline layout of the same size or with a
            /// floating layout built from the position and wrap properties.
            /// </summary>
            public Drawing.ShapeBase GetDrawing()
            {
                Drawing.ShapeBase shape = GetShape();

                if (_format != null)
                    shape.CharacterFormat = _format.Clone();

                if (_props.GetBool("fPseudoInline") ?? false)
                {
                    // convert floating layout to inlined layout
                    shape.Layout = new Drawing.InlineLayout(shape.Layout.Size);
                }
                else
                {
                    // The cast relies on GetShape having set a GroupLayout through
                    // FillShapeProperties.
                    Drawing.GroupLayout glayout = (Drawing.GroupLayout)shape.Layout;

                    // horizontal position
                    HorizontalPosition hpos;
                    HorizontalPositionAnchor hAnchor;

                    // With no posrelh and the anchor not ignored, the keyword anchor is used, else
                    // Column. Otherwise posrelh is mapped, and an ignored anchor with no posrelh
                    // falls to 2, which is Column; posrelh 1 gives Page.
                    int? posrelh = _props.GetInt("posrelh");
                    if (posrelh == null && !_ignoreHAnchor)
                        hAnchor = _hAnchor ?? HorizontalPositionAnchor.Column;
                    else
                    {
                        switch (posrelh ?? 2)
                        {
                            case 0: hAnchor = HorizontalPositionAnchor.Margin; break;
                            case 1: hAnchor = HorizontalPositionAnchor.Page; break;
                            case 3: hAnchor = HorizontalPositionAnchor.Character; break;
                            case 4: hAnchor = HorizontalPositionAnchor.LeftMargin; break;
                            case 5: hAnchor = HorizontalPositionAnchor.RightMargin; break;
                            case 6: hAnchor = HorizontalPositionAnchor.InsideMargin; break;
                            case 7: hAnchor = HorizontalPositionAnchor.OutsideMargin; break;
                            default: hAnchor = HorizontalPositionAnchor.Column; break;
                        }
                    }
                    // posh 0 or absent places the shape at the layout's X in points. Values 1 to 5
                    // select an alignment, and any other value falls back to Left.
                    switch (_props.GetInt("posh") ?? 0)
                    {
                        case 0:
                            hpos = new HorizontalPosition(glayout.Position.X, LengthUnit.Point, hAnchor);
                            break;
                        case 1:
                            hpos = new HorizontalPosition(HorizontalPositionType.Left, hAnchor);
                            break;
                        case 2:
                            hpos = new HorizontalPosition(HorizontalPositionType.Center, hAnchor);
                            break;
                        case 3:
                            hpos = new HorizontalPosition(HorizontalPositionType.Right, hAnchor);
                            break;
                        case 4:
                            hpos = new HorizontalPosition(HorizontalPositionType.Inside, hAnchor);
                            break;
                        case 5:
                            hpos = new HorizontalPosition(HorizontalPositionType.Outside, hAnchor);
                            break;
                        default:
                            hpos = new HorizontalPosition(HorizontalPositionType.Left, hAnchor);
                            break;
                    }

                    // vertical position
                    VerticalPosition vpos;
                    VerticalPositionAnchor vAnchor;

                    // Same scheme as the horizontal anchor: keyword anchor or Paragraph when
                    // posrelv is absent and not ignored, otherwise the mapped posrelv, with 2 and
                    // unknown values giving Paragraph.
                    int? posrelv = _props.GetInt("posrelv");
                    if (posrelv == null && !_ignoreVAnchor)
                        vAnchor = _vAnchor ?? VerticalPositionAnchor.Paragraph;
                    else
                    {
                        switch (posrelv ?? 2)
                        {
                            case 0: vAnchor = VerticalPositionAnchor.Margin; break;
                            case 1: vAnchor = VerticalPositionAnchor.Page; break;
                            case 3: vAnchor = VerticalPositionAnchor.Line; break;
                            case 4: vAnchor = VerticalPositionAnchor.TopMargin; break;
                            case 5: vAnchor = VerticalPositionAnchor.BottomMargin; break;
                            case 6: vAnchor = VerticalPositionAnchor.InsideMargin; break;
                            case 7: vAnchor = VerticalPositionAnchor.OutsideMargin; break;
                            default: vAnchor = VerticalPositionAnchor.Paragraph; break;
                        }
                    }
                    // posv 0 or absent uses the layout's Y in points. Values 1 to 5 select an
                    // alignment, and other values fall back to Top.
                    switch (_props.GetInt("posv") ?? 0)
                    {
                        case 0:
                            vpos = new VerticalPosition(glayout.Position.Y, LengthUnit.Point, vAnchor);
                            break;
                        case 1:
                            vpos = new VerticalPosition(VerticalPositionType.Top, vAnchor);
                            break;
                        case 2:
                            vpos = new VerticalPosition(VerticalPositionType.Center, vAnchor);
                            break;
                        case 3:
                            vpos = new VerticalPosition(VerticalPositionType.Bottom, vAnchor);
                            break;
                        case 4:
                            vpos = new VerticalPosition(VerticalPositionType.Inside, vAnchor);
                            break;
                        case 5:
                            vpos = new VerticalPosition(VerticalPositionType.Outside, vAnchor);
                            break;
                        default:
                            vpos = new VerticalPosition(VerticalPositionType.Top, vAnchor);
                            break;
                    }

                    Drawing.FloatingLayout layout = new Drawing.FloatingLayout(hpos, vpos, shape.Layout.Size);
                    // fBehindDocument, when present, takes precedence over the wrap keyword: true
                    // gives BehindText and false gives InFrontOfText.
                    bool? fBehindDocument = _props.GetBool("fBehindDocument");
                    if (fBehindDocument != null)
                        layout.WrappingStyle = fBehindDocument.Value ? Drawing.WrappingStyle.BehindText : Drawing.WrappingStyle.InFrontOfText;
                    else
                    {
                        // Without a wrap keyword the value is 3, which like 0 and any unlisted
                        // value gives InFrontOfText.
                        switch (_shpwr ?? 3)
                        {
                            case 1: layout.WrappingStyle = Drawing.WrappingStyle.TopAndBottom; break;
                            case 2: layout.WrappingStyle = Drawing.WrappingStyle.Square; break;
                            case 4: layout.WrappingStyle = Drawing.WrappingStyle.Tight; break;
                            case 5: layout.WrappingStyle = Drawing.WrappingStyle.Through; break;
                            default: layout.WrappingStyle = Drawing.WrappingStyle.InFrontOfText; break;
                        }
                    }
                    // When absent, layout in cell defaults to false and overlap is allowed.
                    layout.LayoutInCell = _props.GetBool("fLayoutInCell") ?? false;
                    layout.AllowOverlap = _props.GetBool("fAllowOverlap") ?? true;
                    layout.ZOrder = _shpz ?? 0;
                    // Left and right wrap distances default to the same fixed EMU constant, and
                    // top and bottom default to 0. All four are converted from EMU to points.
                    double distLeft = _props.GetEMU("dxWrapDistLeft") ?? LengthUnitConverter.ToPoint(114305, LengthUnit.Emu);
                    double distTop = _props.GetEMU("dyWrapDistTop") ?? 0.0;
                    double distRight = _props.GetEMU("dxWrapDistRight") ?? LengthUnitConverter.ToPoint(114305, LengthUnit.Emu);
                    double distBottom = _props.GetEMU("dyWrapDistBottom") ?? 0.0;
                    layout.DistanceFromText = new Padding(distLeft, distTop, distRight, distBottom);
                    shape.Layout = layout;
                }
                return shape;
            }

            /// <summary>
            /// Records shape keywords; a keyword without a parameter stores 0. Unknown keywords go
            /// to the base handler, and handled ones return true.
            /// </summary>
            public override bool HandleKeyword(string keyword, int? parameter)
            {
                switch (keyword)
                {
                    case "shpleft":
                        _shpleft = parameter ?? 0;
                        break;
                    case "shptop":
                        _shptop = parameter ?? 0;
                        break;
                    case "shpright":
                        _shpright = parameter ?? 0;
                        break;
                    case "shpbottom":
                        _shpbottom = parameter ?? 0;
                        break;
                    case "shpwr":
                        _shpwr = parameter ?? 0;
                        break;
                    case "shpwrk":
                        _shpwrk = parameter ?? 0;
                        break;
                    case "shpfblwtxt":
                        _shpfblwtxt = parameter ?? 0;
                        break;
                    case "shpz":
                        _shpz = parameter ?? 0;
                        break;
                    // Anchor keywords simply overwrite each other, so the last one in the group
                    // wins.
                    case "shpbxpage":
                        _hAnchor = HorizontalPositionAnchor.Page;
                        break;
                    case "shpbxmargin":
                        _hAnchor = HorizontalPositionAnchor.Margin;
                        break;
                    case "shpbxcolumn":
                        _hAnchor = HorizontalPositionAnchor.Column;
                        break;
                    case "shpbxignore":
                        _ignoreHAnchor = true;
                        break;
                    case "shpbypage":
                        _vAnchor = VerticalPositionAnchor.Page;
                        break;
                    case "shpbymargin":
                        _vAnchor = VerticalPositionAnchor.Margin;
                        break;
                    case "shpbypara":
                        _vAnchor = VerticalPositionAnchor.Paragraph;
                        break;
                    case "shpbyignore":
                        _ignoreVAnchor = true;
                        break;
                    default:
                        return base.HandleKeyword(keyword, parameter);
                }
                return true;
            }

            /// <summary>
            /// Each finished property group is stored by name; a later property with the same name
            /// replaces the earlier value.
            /// </summary>
            public override void HandleDestination(DestinationBase dest)
            {
                if (dest is dest_sp)
                {
                    dest_sp d = (dest_sp)dest;
                    _props.Add(d.Name, d.Value);
                }
            }

            public override void BeforeRelease()
            {
                // The current character format is read from the reader state before the base
                // release logic runs.
                _format = Reader.GS.GetCharacterFormat(true);

                base.BeforeRelease();
            }

            public dest_shpbase(RtfReader reader)
                : base(reader)
            {
                // An empty character format and property set exist from the start, so GetDrawing
                // has both even before release.
                _format = new CharacterFormat();
                _props = new ShapeProperties();
            }
        }

        // group shape destination.
        private class dest_shpgrp : dest_shpbase
        {
            /// <summary>
            /// Group origin in points, subtracted from each child's position in GetShape.
            /// </summary>
            private double _groupLeft;
            private double _groupTop;
            private List<Drawing.ShapeBase> _childShapes;

            /// <summary>
            /// The group* properties define the child coordinate space; ChildSize is right minus
            /// left and bottom minus top, so groupLeft 0 and groupRight 2880 give a width of 144
            /// points. Left and top are kept for GetShape, and the base then fills the group's own
            /// layout.
            /// </summary>
            protected override void FillShapeProperties(Drawing.ShapeBase shape)
            {
                Drawing.ShapeGroup sg = (Drawing.ShapeGroup)shape;

                _groupLeft = _props.GetTwips("groupLeft") ?? 0.0;
                double groupTop = _props.GetTwips("groupTop") ?? 0.0;
                double groupRight = _props.GetTwips("groupRight") ?? 0.0;
                double groupBottom = _props.GetTwips("groupBottom") ?? 0.0;
                sg.ChildSize = new Drawing.Size(groupRight - _groupLeft, groupBottom - groupTop);
                _groupTop = groupTop;

                base.FillShapeProperties(sg);
            }

            /// <summary>
            /// Creates the group with an empty layout and fills it. It then shifts each child by
            /// the group origin, so a child at X 100 points with groupLeft 20 points ends at X 80.
            /// </summary>
            public override Drawing.ShapeBase GetShape()
            {
                Drawing.ShapeGroup shape = new Drawing.ShapeGroup(Reader._document,
                    new Drawing.GroupLayout(new Drawing.Point(), new Drawing.Size()));
                FillShapeProperties(shape);

                foreach (var ch in _childShapes)
                {
                    // Children come from GetShape rather than GetDrawing, so their layout is still
                    // a GroupLayout and this cast holds.
                    Drawing.GroupLayout chLayout = (Drawing.GroupLayout)ch.Layout;
                    chLayout.Position = new Drawing.Point(
                        chLayout.Position.X - _groupLeft,
                        chLayout.Position.Y - _groupTop);
                    shape.ChildShapes.Add(ch);
                }
                return shape;
            }

            public override void HandleDestination(DestinationBase dest)
            {
                // Nested shapes and groups are converted with GetShape only, keeping
                // group-relative layout without floating positioning. Other children, such as
                // property groups, go to the base handler.
                if (dest is dest_shpgrp || dest is dest_shp)
                {
                    Drawing.ShapeBase shape = ((dest_shpbase)dest).GetShape();
                    _childShapes.Add(shape);
                }
                else
                    base.HandleDestination(dest);
            }

            public dest_shpgrp(RtfReader reader)
                : base(reader)
            {
                // The base constructor already created a property set; it is replaced here with a
                // new empty one.
                _groupLeft = _groupTop = 0;
                _props = new ShapeProperties();
                _childShapes = new List<Drawing.ShapeBase>();
            }
        }

        // shape destination.
        private partial class dest_shp : dest_shpbase
        {
            private List<Block> _shapeText;
        }

        #endregion
    }
}
