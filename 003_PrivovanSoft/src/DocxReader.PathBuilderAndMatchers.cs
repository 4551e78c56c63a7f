/*
 * Supplies small helpers for the DOCX reader: relationship forwarding to the URI-based part
 * lookup, matcher objects whose single method compares a content-control item, an element name or
 * a package relationship against stored or table strings, and a builder that turns a textual
 * custom-shape path into CustomPath objects on a CustomGeometry. The builder lowercases the path
 * and splits it into regex tokens in its constructor. BuildPath then walks the tokens once,
 * treating command tokens as dispatch keys and pulling numeric arguments through ReadNumbers,
 * which shares the TokenIndex cursor with it. Fill and stroke flags gathered while walking are
 * written back to the paths created since the previous fill-group end. A block context holds a
 * root, a current node, an ancestor stack and two result slots exposed through getters.
 */
using PrivovanSoft.Document;
using PrivovanSoft.Document.CustomMarkups;
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.Document.Drawing.Charts;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

internal sealed partial class DocxReader : DocumentLoaderBase
{
    /// <summary>
    /// Forwards the relationship's TargetUri to the URI overload of ResolvePart; a null
    /// relationship throws NullReferenceException before any lookup.
    /// </summary>
    PackagePart ResolvePart(PackageRelationship relationship)
    {
        return this.ResolvePart(relationship.TargetUri);
    }

    /// <summary>
    /// Resolves exactly as ResolvePart(PackageRelationship) does, through the same URI overload, so
    /// either name gives the same part for the same relationship.
    /// </summary>
    PackagePart ResolveTargetPart(PackageRelationship relationship)
    {
        return this.ResolvePart(relationship.TargetUri);
    }

    /// <summary>
    /// Carries a display name to compare list items against; the comparison is an instance method
    /// so it can serve as a predicate over ContentControlListItem.
    /// </summary>
    private sealed class ContentControlItemContext
    {
        public string DisplayName;

        /// <summary>
        /// string.Equals is ordinal and case-sensitive; two null names count as equal, a null and a
        /// non-null do not.
        /// </summary>
        internal bool MatchesDisplayName(ContentControlListItem item)
        {
            return string.Equals(item.DisplayName, this.DisplayName);
        }
    }

    /// <summary>
    /// Same shape as ContentControlItemContext but keyed on the item's Value instead of its
    /// DisplayName.
    /// </summary>
    private sealed class ListItemMatcher
    {
        public string ExpectedValue;

        /// <summary>
        /// Ordinal, case-sensitive match; a null ExpectedValue matches only items whose Value is
        /// also null.
        /// </summary>
        internal bool MatchesValue(ContentControlListItem item)
        {
            return string.Equals(item.Value, this.ExpectedValue);
        }
    }

    /// <summary>
    /// Parses a path string of command and number tokens into CustomPath objects added to Geometry,
    /// subtracting Origin from absolute coordinates and sizing every new path with PathSize.
    /// </summary>
    private sealed class CustomPathBuilder
    {
        private CustomGeometry Geometry;

        private Point Origin;

        private Size PathSize;

        /// <summary>
        /// Values referenced by index from tokens that begin with '@'; an index at or past the end
        /// reads as 0.
        /// </summary>
        private int[] Values;

        /// <summary>
        /// Regex matches of the lowercased path; BuildPath and ReadNumbers both move through them
        /// with TokenIndex.
        /// </summary>
        private MatchCollection Tokens;

        /// <summary>
        /// Shared cursor: BuildPath leaves it on a command token and ReadNumbers leaves it on the
        /// last argument token it consumed.
        /// </summary>
        private int TokenIndex;

        /// <summary>
        /// 4/3·(√2−1) ≈ 0.5523, the usual ratio for placing cubic Bézier control points so that one
        /// segment approximates a quarter of a circle or ellipse.
        /// </summary>
        private static readonly double ArcControlFactor = 1.3333333333333333 * (Math.Sqrt(2.0) - 1.0);

        public CustomPathBuilder(string path, CustomGeometry geometry, int[] values, Point origin, Size size)
        {
            this.Geometry = geometry;
            this.Values = values;
            this.Origin = origin;
            this.PathSize = size;
            // The regex is built and compiled again for each builder, and its matches over
            // path.ToLower() become the token list, so every token BuildPath compares is
            // lowercase.
            Regex regex = new Regex(StringTable.Z(-1806858677), RegexOptions.Compiled);
            this.Tokens = regex.Matches(path.ToLower());
        }

        /// <summary>
        /// Reads the argument tokens after the current command as integers, stopping at the first
        /// token that is not a comma, an '@' reference, a digit or a sign. Commas mark empty slots:
        /// a leading comma, two commas in a row and a trailing comma each yield a 0. For tokens
        /// ",", "5", ",", ",", "7", "," the result is [0, 5, 0, 7, 0].
        /// </summary>
        int[] ReadNumbers()
        {
            List<int> list = new List<int>();
            bool isFirst = true;
            bool afterComma = false;
            // Step past the command token itself before reading arguments.
            this.TokenIndex++;
            while (this.TokenIndex < this.Tokens.Count)
            {
                char c = this.Tokens[this.TokenIndex].Value[0];
                if (c == ',')
                {
                    // A comma with no number since the previous comma, or one at the very start,
                    // stands for an omitted value.
                    if (afterComma || isFirst)
                    {
                        list.Add(0);
                    }
                    afterComma = true;
                }
                else if (c == '@')
                {
                    afterComma = false;
                    int index;
                    // The text after '@' is the index into Values; an index that fails to parse or
                    // is not below Values.Length adds 0 instead.
                    if (int.TryParse(this.Tokens[this.TokenIndex].Value.Substring(1), out index) && index < this.Values.Length)
                    {
                        list.Add(this.Values[index]);
                    }
                    else
                    {
                        list.Add(0);
                    }
                }
                else
                {
                    // Any other first character ends the argument list; the token is left for
                    // BuildPath to read as the next command.
                    if (c < '0' || c > '9')
                    {
                        if (c != '+' && c != '-')
                        {
                            break;
                        }
                    }
                    afterComma = false;
                    int number;
                    // A token that starts with a digit or sign but does not parse as an int, for
                    // example one too large for int, adds 0.
                    if (int.TryParse(this.Tokens[this.TokenIndex].Value, out number))
                    {
                        list.Add(number);
                    }
                    else
                    {
                        list.Add(0);
                    }
                }
                this.TokenIndex++;
                isFirst = false;
            }
            // A comma as the last argument still stands for one trailing omitted value, whether
            // the read ended at the token list's end or at a command.
            if (afterComma)
            {
                list.Add(0);
            }
            // Back up one so that the increment at the end of BuildPath's loop lands on the token
            // that stopped the read rather than skipping it.
            this.TokenIndex--;
            return list.ToArray();
        }

        /// <summary>
        /// Every subpath becomes its own CustomPath in Geometry, sized with PathSize and begun at
        /// start.
        /// </summary>
        CustomPath BeginPath(Point start)
        {
            CustomPath customPath = this.Geometry.AddPath(this.PathSize);
            customPath.MoveTo(start);
            return customPath;
        }

        /// <summary>
        /// Writes the fill rule and stroke flag to paths from startIndex to the current end of
        /// Geometry, which is how flags seen anywhere within a fill group reach paths created
        /// before them.
        /// </summary>
        void ApplyFillMode(int startIndex, bool windingFill, bool noStroke)
        {
            for (int i = startIndex; i < this.Geometry.Count; i++)
            {
                this.Geometry[i].FillMode = (windingFill ? PathFillMode.Winding : PathFillMode.Alternate);
                this.Geometry[i].Stroke = !noStroke;
            }
        }

        /// <summary>
        /// Walks all tokens once, keeping the pen point, the open path and the fill flags of the
        /// current group. Commands whose argument count is wrong are skipped without effect;
        /// drawing commands with no open path start one at (0,0). Absolute coordinates have Origin
        /// subtracted; relative ones are added to the pen point.
        /// </summary>
        public void BuildPath()
        {
            CustomPath customPath = null;
            Point point = new Point(0.0, 0.0);
            bool windingFill = false;
            bool noStroke = false;
            // Index in Geometry of the first path in the current fill group; paths from here
            // onward receive the group's flags.
            int firstPathIndex = 0;
            this.TokenIndex = 0;
            while (this.TokenIndex < this.Tokens.Count)
            {
                string command = this.Tokens[this.TokenIndex].Value;
                // Move: needs exactly two values, any other count ignores the command. It starts a
                // new path without closing the open one. Example: values [300, 200] with Origin
                // (100, 50) start a path at (200, 150).
                if (command == StringTable.Z(-1806845491))
                {
                    int[] values = this.ReadNumbers();
                    if (values.Length == 2)
                    {
                        point = new Point(values[0] - this.Origin.X, values[1] - this.Origin.Y);
                        customPath = this.BeginPath(point);
                    }
                }
                else if (command == StringTable.Z(-1806855252))
                {
                    // Line: pairs of absolute points, each appended as a line and becoming the new
                    // pen point.
                    int[] values = this.ReadNumbers();
                    if (values.Length != 0 && values.Length % 2 == 0)
                    {
                        if (customPath == null)
                        {
                            point = new Point(0.0, 0.0);
                            customPath = this.BeginPath(point);
                        }
                        for (int i = 0; i < values.Length; i += 2)
                        {
                            point = new Point(values[i] - this.Origin.X, values[i + 1] - this.Origin.Y);
                            customPath.AddLine(point);
                        }
                    }
                }
                else if (command == StringTable.Z(-1806765693))
                {
                    // Absolute curve: each group of six values gives the first control point, the
                    // second control point and the end point, in that order; the end point becomes
                    // the pen point.
                    int[] values = this.ReadNumbers();
                    if (values.Length != 0 && values.Length % 6 == 0)
                    {
                        if (customPath == null)
                        {
                            point = new Point(0.0, 0.0);
                            customPath = this.BeginPath(point);
                        }
                        for (int i = 0; i < values.Length; i += 6)
                        {
                            point = new Point(values[i + 4] - this.Origin.X, values[i + 5] - this.Origin.Y);
                            Point control1 = new Point(values[i] - this.Origin.X, values[i + 1] - this.Origin.Y);
                            Point control2 = new Point(values[i + 2] - this.Origin.X, values[i + 3] - this.Origin.Y);
                            customPath.AddCubicBezier(control1, control2, point);
                        }
                    }
                }
                else if (command == StringTable.Z(-1806815685))
                {
                    // Closing ends the open path; the pen point is kept, but the next line or
                    // curve command starts a fresh path at (0,0) since none is open.
                    if (customPath != null)
                    {
                        customPath.ClosePath();
                    }
                    customPath = null;
                }
                else if (command == StringTable.Z(-1806845499))
                {
                    // Ends a fill group: the flags collected so far go to every path added since
                    // firstPathIndex, then the flags reset and the next group starts at the
                    // current path count.
                    this.ApplyFillMode(firstPathIndex, windingFill, noStroke);
                    firstPathIndex = this.Geometry.Count;
                    customPath = null;
                    windingFill = false;
                    noStroke = false;
                }
                else if (command == StringTable.Z(-1806762236))
                {
                    // Relative move: every pair is added to the pen point in turn and only the
                    // final sum starts a new path. With pen (10, 10) and values [5, 5, 1, 2] the
                    // path starts at (16, 17).
                    int[] values = this.ReadNumbers();
                    if (values.Length != 0 && values.Length % 2 == 0)
                    {
                        for (int i = 0; i < values.Length; i += 2)
                        {
                            point = new Point(values[i] + point.X, values[i + 1] + point.Y);
                        }
                        customPath = this.BeginPath(point);
                    }
                }
                else if (command == StringTable.Z(-1806869933))
                {
                    // Relative line: each pair is an offset from the previous point, so the pen
                    // advances segment by segment.
                    int[] values = this.ReadNumbers();
                    if (values.Length != 0 && values.Length % 2 == 0)
                    {
                        if (customPath == null)
                        {
                            point = new Point(0.0, 0.0);
                            customPath = this.BeginPath(point);
                        }
                        for (int i = 0; i < values.Length; i += 2)
                        {
                            point = new Point(values[i] + point.X, values[i + 1] + point.Y);
                            customPath.AddLine(point);
                        }
                    }
                }
                else if (command == StringTable.Z(-1806770206))
                {
                    // Relative curve: all three points in a group are offsets from the pen point
                    // at the start of that group; only after the segment is added does the pen
                    // move to its end.
                    int[] values = this.ReadNumbers();
                    if (values.Length != 0 && values.Length % 6 == 0)
                    {
                        if (customPath == null)
                        {
                            point = new Point(0.0, 0.0);
                            customPath = this.BeginPath(point);
                        }
                        for (int i = 0; i < values.Length; i += 6)
                        {
                            Point end = new Point(values[i + 4] + point.X, values[i + 5] + point.Y);
                            Point control1 = new Point(values[i] + point.X, values[i + 1] + point.Y);
                            Point control2 = new Point(values[i + 2] + point.X, values[i + 3] + point.Y);
                            customPath.AddCubicBezier(control1, control2, end);
                            point = end;
                        }
                    }
                }
                else if (command == StringTable.Z(-1806845635))
                {
                    // Flags only take effect when a fill-group end or the end of the token list
                    // applies them.
                    windingFill = true;
                }
                else if (command == StringTable.Z(-1806845644))
                {
                    noStroke = true;
                }
                else if (command == StringTable.Z(-1806845653) || command == StringTable.Z(-1806845662))
                {
                    // Arc by center: groups of six values give center x and y (Origin subtracted),
                    // width and height (not shifted), and start and end angles. The second command
                    // of this pair starts the arc with MoveTo, the first joins it to the pen with
                    // a line.
                    bool moveToStart = command == StringTable.Z(-1806845662);
                    int[] values = this.ReadNumbers();
                    if (values.Length != 0 && values.Length % 6 == 0)
                    {
                        if (customPath == null)
                        {
                            point = new Point(0.0, 0.0);
                            customPath = this.BeginPath(point);
                        }
                        for (int i = 0; i < values.Length; i += 6)
                        {
                            double centerX = values[i] - this.Origin.X;
                            double centerY = values[i + 1] - this.Origin.Y;
                            double width = values[i + 2];
                            double height = values[i + 3];
                            // Angles are divided by 65536, so a raw 5898240 becomes 90.0; the
                            // sweep passed on is end minus start.
                            double startAngle = values[i + 4] / 65536.0;
                            double endAngle = values[i + 5] / 65536.0;
                            // ArcConverter.Z receives half the width and height, the start angle
                            // and the sweep; its result is read as a start point followed by
                            // groups of three points.
                            Point[] points = ArcConverter.Z(width / 2.0, height / 2.0, startAngle, endAngle - startAngle);
                            // An empty result draws nothing and leaves the pen where it was.
                            if (points.Length != 0)
                            {
                                Matrix transform = new Matrix();
                                // The points pass through a Matrix set up from the center
                                // coordinates before any of them are drawn.
                                transform.Z(centerX, centerY);
                                points = transform.Z(points);
                                point = points[0];
                                if (moveToStart)
                                {
                                    customPath.MoveTo(point);
                                }
                                else
                                {
                                    customPath.AddLine(point);
                                }
                                // From index 1 the points are taken three at a time as control,
                                // control and end of each Bézier segment.
                                for (int j = 1; j < points.Length; j += 3)
                                {
                                    customPath.AddCubicBezier(points[j], points[j + 1], points[j + 2]);
                                }
                                // The pen ends at the last returned point, so a following command
                                // continues from the arc's end.
                                point = points[points.Length - 1];
                            }
                        }
                    }
                }
                else if (command == StringTable.Z(-1806761084) || command == StringTable.Z(-1806755465) || command == StringTable.Z(-1806845671) || command == StringTable.Z(-1806845680))
                {
                    // Arc in a box: groups of eight values give the bounding box's left, top,
                    // right and bottom, then a point fixing the start angle and a point fixing the
                    // end angle, all shifted by Origin. Two of the four commands start a new path
                    // at the arc's first point; the other two join the arc to the open path with a
                    // line.
                    bool startsNewPath = command == StringTable.Z(-1806755465) || command == StringTable.Z(-1806845680);
                    // The two commands flagged here get a negative sweep, the other two a positive
                    // one.
                    bool counterClockwise = command == StringTable.Z(-1806761084) || command == StringTable.Z(-1806755465);
                    int[] values = this.ReadNumbers();
                    if (values.Length != 0 && values.Length % 8 == 0)
                    {
                        if (startsNewPath)
                        {
                            // Dropping the open path here makes the first drawn arc below start a
                            // fresh path at its own first point.
                            customPath = null;
                        }
                        else if (customPath == null)
                        {
                            point = new Point(0.0, 0.0);
                            customPath = this.BeginPath(point);
                        }
                        for (int i = 0; i < values.Length; i += 8)
                        {
                            double left = values[i] - this.Origin.X;
                            double top = values[i + 1] - this.Origin.Y;
                            double right = values[i + 2] - this.Origin.X;
                            double bottom = values[i + 3] - this.Origin.Y;
                            // The box's half width and half height are the radii and its middle is
                            // the center. Example: box (0,0)-(200,100) gives radii 100 and 50 and
                            // center (100, 50).
                            double radiusX = (right - left) / 2.0;
                            double radiusY = (bottom - top) / 2.0;
                            double centerX = left + radiusX;
                            double centerY = top + radiusY;
                            // Start and end points are made relative to the center so Atan2 yields
                            // their angles around it.
                            Point start = new Point(values[i + 4] - this.Origin.X - centerX, values[i + 5] - this.Origin.Y - centerY);
                            Point end = new Point(values[i + 6] - this.Origin.X - centerX, values[i + 7] - this.Origin.Y - centerY);
                            // Atan2 returns radians in −π..π; multiplying by 180/π gives degrees
                            // in −180..180.
                            double startAngle = Math.Atan2(start.Y, start.X) * 57.29577951308232;
                            double endAngle = Math.Atan2(end.Y, end.X) * 57.29577951308232;
                            // Example: start 90 and end 0 give −90, which the positive branch
                            // turns into 270 and the negative branch keeps. Start 0 and end 90
                            // give 90, which the negative branch turns into −270. Equal angles
                            // give 0, which becomes a full −360 in the negative branch but stays 0
                            // in the other.
                            double sweepAngle = endAngle - startAngle;
                            if (counterClockwise)
                            {
                                // Subtracting a full turn from a non-negative sweep makes the sweep
                                // run the other way around the ellipse.
                                if (sweepAngle >= 0.0)
                                {
                                    sweepAngle -= 360.0;
                                }
                            }
                            else if (sweepAngle < 0.0)
                            {
                                sweepAngle += 360.0;
                            }
                            Point[] points = ArcConverter.Z(radiusX, radiusY, startAngle, sweepAngle);
                            if (points.Length != 0)
                            {
                                Matrix transform = new Matrix();
                                transform.Z(centerX, centerY);
                                points = transform.Z(points);
                                point = points[0];
                                // Once a group has been drawn there is an open path, so later
                                // groups in the same command join with a line to the previous
                                // arc's end.
                                if (customPath == null)
                                {
                                    customPath = this.BeginPath(point);
                                }
                                else
                                {
                                    customPath.AddLine(point);
                                }
                                for (int j = 1; j < points.Length; j += 3)
                                {
                                    customPath.AddCubicBezier(points[j], points[j + 1], points[j + 2]);
                                }
                                point = points[points.Length - 1];
                            }
                        }
                    }
                }
                else if (command == StringTable.Z(-1806845689) || command == StringTable.Z(-1806845570))
                {
                    // Quarter-ellipse segments to absolute points, alternating orientation each
                    // pair: the first command starts with a segment leaving the pen horizontally,
                    // the second with one leaving vertically.
                    int[] values = this.ReadNumbers();
                    if (values.Length != 0 && values.Length % 2 == 0)
                    {
                        if (customPath == null)
                        {
                            point = new Point(0.0, 0.0);
                            customPath = this.BeginPath(point);
                        }
                        bool horizontalFirst = command == StringTable.Z(-1806845689);
                        for (int i = 0; i < values.Length; i += 2)
                        {
                            Point target = new Point(values[i] - this.Origin.X, values[i + 1] - this.Origin.Y);
                            Point control1;
                            Point control2;
                            if (horizontalFirst)
                            {
                                // Example: from (0,0) to (100,100) horizontally first, the control
                                // points are (55.23, 0) and (100, 44.77), so the curve leaves
                                // along x and arrives along y.
                                control1 = new Point(point.X + (target.X - point.X) * ArcControlFactor, point.Y);
                                control2 = new Point(target.X, target.Y - (target.Y - point.Y) * ArcControlFactor);
                            }
                            else
                            {
                                control1 = new Point(point.X, point.Y + (target.Y - point.Y) * ArcControlFactor);
                                control2 = new Point(target.X - (target.X - point.X) * ArcControlFactor, target.Y);
                            }
                            customPath.AddCubicBezier(control1, control2, target);
                            point = target;
                            // The next segment uses the opposite orientation, so consecutive
                            // segments turn alternately.
                            horizontalFirst = !horizontalFirst;
                        }
                    }
                }
                else if (command == StringTable.Z(-1806845579))
                {
                    // Like the alternating command, but every segment leaves the pen vertically
                    // and arrives horizontally.
                    int[] values = this.ReadNumbers();
                    if (values.Length != 0 && values.Length % 2 == 0)
                    {
                        if (customPath == null)
                        {
                            point = new Point(0.0, 0.0);
                            customPath = this.BeginPath(point);
                        }
                        for (int i = 0; i < values.Length; i += 2)
                        {
                            Point target = new Point(values[i] - this.Origin.X, values[i + 1] - this.Origin.Y);
                            Point control1 = new Point(point.X, point.Y + (target.Y - point.Y) * ArcControlFactor);
                            Point control2 = new Point(target.X - (target.X - point.X) * ArcControlFactor, target.Y);
                            customPath.AddCubicBezier(control1, control2, target);
                            point = target;
                        }
                    }
                }
                // Advance to the next command; ReadNumbers has already left the cursor on the last
                // argument it consumed.
                this.TokenIndex++;
            }
            // Paths after the last fill-group end get the flags still pending, so a path string
            // with no group-end token still has its fill and stroke set.
            this.ApplyFillMode(firstPathIndex, windingFill, noStroke);
        }
    }

    /// <summary>
    /// Holds raw bytes and opens them as a stream on demand.
    /// </summary>
    private sealed class EmbeddedBlob
    {
        public byte[] Bytes;

        /// <summary>
        /// Each call returns a new MemoryStream positioned at 0 over Bytes, so callers read
        /// independently; a null Bytes makes the MemoryStream constructor throw
        /// ArgumentNullException.
        /// </summary>
        internal Stream OpenStream()
        {
            return new MemoryStream(this.Bytes);
        }
    }

    /// <summary>
    /// One shared Instance exposes the predicates and selectors as instance methods; the static
    /// Func fields have the matching XElement, Inline, PackageRelationship and PackagePart
    /// signatures.
    /// </summary>
    [Serializable]
    private sealed class PredicateCache
    {
        public static readonly PredicateCache Instance = new PredicateCache();

        public static Func<XElement, bool> ElementFilterOne;

        public static Func<XElement, bool> ElementFilterTwo;

        public static Func<XElement, bool> ElementFilterThree;

        public static Func<XElement, bool> ElementFilterFour;

        public static Func<XElement, bool> ElementFilterFive;

        public static Func<Inline, bool> InlineFilterA;

        public static Func<Inline, bool> InlineFilterB;

        public static Func<XElement, bool> ElementFilterSix;

        public static Func<XElement, bool> ElementFilterSeven;

        public static Func<XElement, bool> ElementFilterEight;

        public static Func<XElement, string> ElementTextReaderA;

        public static Func<XElement, bool> ElementFilterNine;

        public static Func<XElement, string> ElementTextReaderB;

        public static Func<XElement, bool> ElementFilterTen;

        public static Func<PackageRelationship, bool> RelationshipFilterOne;

        public static Func<PackageRelationship, bool> RelationshipFilterTwo;

        public static Func<PackageRelationship, bool> RelationshipFilterThree;

        public static Func<PackageRelationship, bool> RelationshipFilterFour;

        public static Func<PackageRelationship, bool> RelationshipFilterFive;

        public static Func<PackageRelationship, bool> RelationshipFilterSix;

        public static Func<PackageRelationship, bool> RelationshipFilterSeven;

        public static Func<PackageRelationship, bool> RelationshipFilterEight;

        public static Func<PackageRelationship, bool> RelationshipFilterNine;

        public static Func<PackageRelationship, bool> RelationshipFilterTen;

        public static Func<PackageRelationship, bool> RelationshipFilterEleven;

        public static Func<PackageRelationship, bool> RelationshipFilterTwelve;

        public static Func<PackageRelationship, bool> RelationshipFilterThirteen;

        public static Func<PackagePart, bool> PartFilterA;

        public static Func<PackageRelationship, bool> RelationshipFilterFourteen;

        public static Func<PackagePart, bool> PartFilterB;

        public static Func<XElement, bool> ElementFilterEleven;

        public static Func<XElement, bool> ElementFilterTwelve;

        internal bool ElementNameMatchOne(XElement element)
        {
            // Local-name comparisons ignore the element's namespace and are ordinal and
            // case-sensitive.
            return element.Name.LocalName == StringTable.Z(-1806856247);
        }

        internal bool ElementNameMatchTwo(XElement element)
        {
            // Compares against the same table entry as ElementNameMatchOne.
            return element.Name.LocalName == StringTable.Z(-1806856247);
        }

        internal bool ElementNameMatchThree(XElement element)
        {
            return element.Name.LocalName == StringTable.Z(-1806856389);
        }

        internal bool ElementNameMatchFour(XElement element)
        {
            return element.Name.LocalName == StringTable.Z(-1806856407);
        }

        internal bool ElementNameMatchIgnoreCase(XElement element)
        {
            // Unlike the other name matchers, this one ignores case, still comparing ordinally.
            return element.Name.LocalName.Equals(StringTable.Z(-1806856422), StringComparison.OrdinalIgnoreCase);
        }

        internal bool HasSpecialInlineFlag(Inline inline)
        {
            // Returns whatever the inline reports from that member, unchanged.
            return inline.el4b3vfhd59s2v9f4cpdcb4tdd9h4em5FgZ();
        }

        internal bool IsIndexOrTocField(Inline inline)
        {
            Field field = inline as Field;
            // Non-field inlines give false; among fields only the Index, TOC, TOA and Bibliography
            // types match.
            return field != null && (field.FieldType == FieldType.Index || field.FieldType == FieldType.TOC || field.FieldType == FieldType.TOA || field.FieldType == FieldType.Bibliography);
        }

        internal bool ElementNameMatchFive(XElement element)
        {
            return element.Name.LocalName == StringTable.Z(-1806856438);
        }

        internal bool ElementNameMatchSix(XElement element)
        {
            return element.Name.LocalName == StringTable.Z(-1806856324);
        }

        internal bool ElementNameMatchSeven(XElement element)
        {
            return element.Name.LocalName == StringTable.Z(-1806740098);
        }

        internal string ReadElementTextOne(XElement element)
        {
            // Reads the element's value attribute as a string through ValueConverter, using the
            // gje name from WordNamespaces.
            return ValueConverter.ReadValueAttribute<string>(element, WordNamespaces.gje);
        }

        internal bool ElementNameMatchEight(XElement element)
        {
            return element.Name.LocalName == StringTable.Z(-1806748647);
        }

        internal string ReadElementTextTwo(XElement element)
        {
            // Same read as ReadElementTextOne.
            return ValueConverter.ReadValueAttribute<string>(element, WordNamespaces.gje);
        }

        internal bool ElementNameMatchNine(XElement element)
        {
            return element.Name.LocalName == StringTable.Z(-1806746079);
        }

        /// <summary>
        /// Relationship matchers compare RelationshipType ordinally and case-sensitively against
        /// one, two or four table strings.
        /// </summary>
        internal bool RelTypeMatchOne(PackageRelationship relationship)
        {
            return relationship.RelationshipType == StringTable.Z(-1806856340) || relationship.RelationshipType == StringTable.Z(-1806856557);
        }

        internal bool RelTypeMatchTwo(PackageRelationship relationship)
        {
            return relationship.RelationshipType == StringTable.Z(-1806856506) || relationship.RelationshipType == StringTable.Z(-1806856586);
        }

        internal bool RelTypeMatchThree(PackageRelationship relationship)
        {
            return relationship.RelationshipType == StringTable.Z(-1806859854) || relationship.RelationshipType == StringTable.Z(-1806859809);
        }

        internal bool RelTypeMatchFour(PackageRelationship relationship)
        {
            return relationship.RelationshipType == StringTable.Z(-1806860008) || relationship.RelationshipType == StringTable.Z(-1806859964);
        }

        internal bool RelTypeMatchFive(PackageRelationship relationship)
        {
            return relationship.RelationshipType == StringTable.Z(-1806860036) || relationship.RelationshipType == StringTable.Z(-1806860250);
        }

        internal bool RelTypeMatchSix(PackageRelationship relationship)
        {
            return relationship.RelationshipType == StringTable.Z(-1806860196) || relationship.RelationshipType == StringTable.Z(-1806859381);
        }

        internal bool RelTypeMatchSeven(PackageRelationship relationship)
        {
            return relationship.RelationshipType == StringTable.Z(-1806859322) || relationship.RelationshipType == StringTable.Z(-1806859406);
        }

        internal bool RelTypeMatchEight(PackageRelationship relationship)
        {
            // This matcher accepts any of four relationship types.
            return (relationship.RelationshipType == StringTable.Z(-1806859606) || relationship.RelationshipType == StringTable.Z(-1806859559) || relationship.RelationshipType == StringTable.Z(-1806859768) || relationship.RelationshipType == StringTable.Z(-1806859709));
        }

        internal bool RelTypeMatchNine(PackageRelationship relationship)
        {
            return relationship.RelationshipType == StringTable.Z(-1806858754) || relationship.RelationshipType == StringTable.Z(-1806858966);
        }

        internal bool RelTypeMatchTen(PackageRelationship relationship)
        {
            return relationship.RelationshipType == StringTable.Z(-1806858910) || relationship.RelationshipType == StringTable.Z(-1806859121);
        }

        internal bool RelTypeMatchEleven(PackageRelationship relationship)
        {
            return relationship.RelationshipType == StringTable.Z(-1806859064);
        }

        internal bool RelTypeMatchTwelve(PackageRelationship relationship)
        {
            return relationship.RelationshipType == StringTable.Z(-1806859148);
        }

        internal bool IsInternalTargetOne(PackageRelationship relationship)
        {
            // True only for Internal target mode; External relationships are rejected.
            return relationship.TargetMode == TargetMode.Internal;
        }

        internal bool IsTextPartOne(PackagePart part)
        {
            // Null parts are rejected first; a part then matches when its content type starts with
            // one table string yet is not equal to another, both checked ignoring case with the
            // invariant culture.
            return part != null &&
                !part.ContentType.Equals(StringTable.Z(-1806858341), StringComparison.InvariantCultureIgnoreCase) && part.ContentType.StartsWith(StringTable.Z(-1806858291), StringComparison.InvariantCultureIgnoreCase);
        }

        internal bool IsInternalTargetTwo(PackageRelationship relationship)
        {
            return relationship.TargetMode == TargetMode.Internal;
        }

        internal bool IsTextPartTwo(PackagePart part)
        {
            // Same test as IsTextPartOne.
            return part != null &&
                !part.ContentType.Equals(StringTable.Z(-1806858341), StringComparison.InvariantCultureIgnoreCase) && part.ContentType.StartsWith(StringTable.Z(-1806858291), StringComparison.InvariantCultureIgnoreCase);
        }

        internal bool ElementNameMatchTen(XElement element)
        {
            return element.Name.LocalName == StringTable.Z(-1806858488);
        }

        internal bool ElementNameMatchEleven(XElement element)
        {
            return element.Name.LocalName == StringTable.Z(-1806858375);
        }
    }

    /// <summary>
    /// Matches an element whose full name, namespace included, equals any of three stored names.
    /// </summary>
    private sealed class NameSetMatcher
    {
        public XName PrimaryName;

        public XName AlternateName;

        public XName TertiaryName;

        public Func<XElement, bool> ElementPredicate;

        internal bool MatchesAnyName(XElement element)
        {
            // A null stored name never matches, since Equals(null) is false for an element's name.
            return element.Name.Equals(this.PrimaryName) || element.Name.Equals(this.AlternateName) || element.Name.Equals(this.TertiaryName);
        }
    }

    private sealed partial class BlockContext
    {
        /// <summary>
        /// Reader that created this context, set once in the constructor.
        /// </summary>
        private DocxReader Owner;

        /// <summary>
        /// Root stays as given; Current starts there and is the node the getters below read.
        /// </summary>
        private XElement Root;
        private XNode Current;

        private Stack<XNode> Ancestors;

        private CellFormatBuilder ResultNode;

        private AltNodeResult BaseResultNode;
        /// <summary>
        /// Starts with Current at the root, an empty ancestor stack and both result slots null,
        /// then calls AdvanceToNextElement once, so the position seen after construction is the one
        /// that call leaves.
        /// </summary>
        public BlockContext(DocxReader owner, XElement root)
        {
            Owner = owner;
            this.Root = root;
            this.Current = root;
            this.ResultNode = null;
            this.BaseResultNode = null;
            this.Ancestors = new Stack<XNode>();
            this.AdvanceToNextElement();
        }

        /// <summary>
        /// Returns ResultNode, which is null until something assigns it.
        /// </summary>
        public CellFormatBuilder GetResultNode()
        {
            return this.ResultNode;
        }

        public AltNodeResult GetBaseResultNode()
        {
            return this.BaseResultNode;
        }

        /// <summary>
        /// Returns null whenever the current node is not an element, such as a text or comment
        /// node.
        /// </summary>
        public XElement GetCurrentElement()
        {
            return this.Current as XElement;
        }

    }
}
