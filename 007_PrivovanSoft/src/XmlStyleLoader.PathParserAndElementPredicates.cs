/*
 * Turns a list of path commands into drawing calls, and supplies the XML walkers and name tests
 * used while loading a document package. PathDataParser.BuildPath reads each command string in
 * order and pulls its integer arguments. It turns them into points: absolute points are offset by
 * origin, relative ones are built from the running point. It feeds them to an IElementSink segment
 * it creates on demand, and flag commands are gathered and flushed through SetPointFlags for each
 * run of pathSource entries. BlockScanner and ContainerContext each walk an XElement's children
 * with an explicit stack, absorbing some element kinds into objects they create, descending
 * through wrapper elements and stopping at the first element they don't handle. ElementPredicates
 * holds stateless tests on local names, relationship types and content types, and ElementCursor
 * holds the state and accessors of a similar cursor that advances on construction.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Xml.Linq;

internal sealed partial class XmlStyleLoader : ParserBase {
    private sealed partial class PathDataParser {
        /// <summary>
        /// Walks the commands from index 0 to the end and dispatches on each command's string
        /// value; unrecognized commands are stepped over. segment is the sink being drawn into, and
        /// current is the running point used by relative commands and curve control points. Both
        /// persist across commands until a command clears segment. firstFlag, secondFlag and
        /// segmentStart describe the run of pathSource entries since the last flush.
        /// </summary>
        public void BuildPath() {
            IElementSink segment = null;
            // current starts at (0, 0), so a relative command that comes before any absolute point
            // is measured from there.
            Point2D current = new Point2D(0.0, 0.0);
            bool firstFlag = false;
            bool secondFlag = false;
            int segmentStart = 0;
            // commandIndex is a field, so it is reset on every call; the increment at the bottom
            // of the loop runs once per pass, whatever the command was.
            this.commandIndex = 0;
            while (this.commandIndex < this.commands.Count) {
                string command = this.commands[this.commandIndex].Value;
                if (command == EmbeddedStrings.GetString(-1351912695)) {
                    // Needs exactly two arguments; any other count leaves segment and current
                    // unchanged. Example: with origin Z() = 100 and u() = 50, arguments [130, 70]
                    // give the point (30, 20), and a new segment is created there, replacing any
                    // earlier one without calling anything on it.
                    int[] args = this.ReadArguments();
                    if (args.Length == 2) {
                        current = new Point2D(args[0] - this.origin.Z(), args[1] - this.origin.u());
                        segment = this.CreateSegment(current);
                    }
                } else if (command == EmbeddedStrings.GetString(-1351910491)) {
                    // Accepts only a non-empty, even count of arguments, read as point pairs; an
                    // odd count is ignored entirely. If no segment is open, one is started at (0,
                    // 0) first, so the points always go to some segment.
                    int[] args = this.ReadArguments();
                    if (args.Length != 0 && args.Length % 2 == 0) {
                        if (segment == null) {
                            current = new Point2D(0.0, 0.0);
                            segment = this.CreateSegment(current);
                        }
                        for (int i = 0; i < args.Length; i += 2) {
                            // Each pair is offset by origin, as in the two-argument command, and
                            // passed to segment.u; current ends on the last pair.
                            current = new Point2D(args[i] - this.origin.Z(), args[i + 1] - this.origin.u());
                            segment.u(current);
                        }
                    }
                } else if (command == EmbeddedStrings.GetString(-1352131251)) {
                    // Arguments come in groups of six: two control points and an end point, all
                    // offset by origin. The count must be a non-zero multiple of six or the
                    // command does nothing. Only the end point becomes current.
                    int[] args = this.ReadArguments();
                    if (args.Length != 0 && args.Length % 6 == 0) {
                        if (segment == null) {
                            current = new Point2D(0.0, 0.0);
                            segment = this.CreateSegment(current);
                        }
                        for (int i = 0; i < args.Length; i += 6) {
                            current = new Point2D(args[i + 4] - this.origin.Z(), args[i + 5] - this.origin.u());
                            segment.Z(new Point2D(args[i] - this.origin.Z(), args[i + 1] - this.origin.u()), new Point2D(args[i + 2] - this.origin.Z(), args[i + 3] - this.origin.u()), current);
                        }
                    }
                } else if (command == EmbeddedStrings.GetString(-1352088955)) {
                    // Calls the parameterless u() on the open segment, if any, and then always
                    // drops it. The next drawing command therefore either creates a new segment or
                    // falls back to one at (0, 0).
                    if (segment != null) {
                        segment.u();
                    }
                    segment = null;
                } else if (command == EmbeddedStrings.GetString(-1351921645)) {
                    // Flushes the flags gathered since the last flush for the pathSource entries
                    // from segmentStart onward. It then marks the current count as the start of
                    // the next run and clears both flags and segment.
                    this.SetPointFlags(segmentStart, firstFlag, secondFlag);
                    segmentStart = this.pathSource.Count();
                    segment = null;
                    firstFlag = false;
                    secondFlag = false;
                } else if (command == EmbeddedStrings.GetString(-1352133684)) {
                    // Each pair is added to current in turn, and only the final sum becomes the
                    // new segment's start. Example: current (10, 10) and arguments [5, 0, 0, 5]
                    // give (15, 10), then (15, 15), and one segment is created at (15, 15). No
                    // origin offset applies here.
                    int[] args = this.ReadArguments();
                    if (args.Length != 0 && args.Length % 2 == 0) {
                        for (int i = 0; i < args.Length; i += 2) {
                            current = new Point2D(args[i] + current.Z(), args[i + 1] + current.u());
                        }
                        segment = this.CreateSegment(current);
                    }
                } else if (command == EmbeddedStrings.GetString(-1351896803)) {
                    // Relative form of the point-pair command: each pair is added to the running
                    // point and the result is passed to segment.u, so every step builds on the
                    // previous one. Example: current (0, 0) and arguments [10, 0, 0, 10] add (10,
                    // 0), then (10, 10).
                    int[] args = this.ReadArguments();
                    if (args.Length != 0 && args.Length % 2 == 0) {
                        if (segment == null) {
                            current = new Point2D(0.0, 0.0);
                            segment = this.CreateSegment(current);
                        }
                        for (int i = 0; i < args.Length; i += 2) {
                            current = new Point2D(args[i] + current.Z(), args[i + 1] + current.u());
                            segment.u(current);
                        }
                    }
                } else if (command == EmbeddedStrings.GetString(-1352125590)) {
                    int[] args = this.ReadArguments();
                    if (args.Length != 0 && args.Length % 6 == 0) {
                        if (segment == null) {
                            current = new Point2D(0.0, 0.0);
                            segment = this.CreateSegment(current);
                        }
                        for (int i = 0; i < args.Length; i += 6) {
                            // All three points in a group are relative to current as it stood
                            // before the group. current moves to the end point only after the
                            // call, so the next group builds on that end point. Example: current
                            // (10, 10) and group [0, 5, 5, 5, 5, 0] give controls (10, 15) and
                            // (15, 15) and end (15, 10).
                            Point2D endPoint = new Point2D(args[i + 4] + current.Z(), args[i + 5] + current.u());
                            segment.Z(new Point2D(args[i] + current.Z(), args[i + 1] + current.u()), new Point2D(args[i + 2] + current.Z(), args[i + 3] + current.u()), endPoint);
                            current = endPoint;
                        }
                    }
                } else if (command == EmbeddedStrings.GetString(-1351921653)) {
                    // These two commands take no arguments; they only set a flag that the next
                    // flush passes to SetPointFlags.
                    firstFlag = true;
                } else if (command == EmbeddedStrings.GetString(-1351921664)) {
                    secondFlag = true;
                } else if (command == EmbeddedStrings.GetString(-1351921607)) {
                    // Six arguments per arc: a position offset by origin, a width and height that
                    // are halved into radii, and start and end angle values divided by 65536.
                    // Example: 5898240 / 65536 = 90. The sweep passed on is end minus start with
                    // no adjustment, so it may be positive or negative.
                    int[] args = this.ReadArguments();
                    if (args.Length != 0 && args.Length % 6 == 0) {
                        if (segment == null) {
                            current = new Point2D(0.0, 0.0);
                            segment = this.CreateSegment(current);
                        }
                        for (int i = 0; i < args.Length; i += 6) {
                            double x = args[i] - this.origin.Z();
                            double y = args[i + 1] - this.origin.u();
                            double width = args[i + 2];
                            double height = args[i + 3];
                            double startAngle = args[i + 4] / 65536.0;
                            double endAngle = args[i + 5] / 65536.0;
                            // The result is read as a first point followed by groups of three
                            // points; stepping by three relies on the length being one plus a
                            // multiple of three. An empty result adds nothing and leaves current
                            // where it was.
                            Point2D[] points = ArcApproximator.Z(width / 2.0, height / 2.0, startAngle, endAngle - startAngle);
                            if (points.Length != 0) {
                                // A fresh matrix with only Translate(x, y) applied places the
                                // returned points at the arc's position before they reach the
                                // segment.
                                AffineMatrix matrix = new AffineMatrix();
                                matrix.Translate(x, y);
                                points = matrix.TransformAll(points);
                                current = points[0];
                                // The arc's first point goes to segment.u and each following
                                // triple to segment.Z; current ends on the last returned point.
                                segment.u(current);
                                for (int p = 1; p < points.Length; p += 3) {
                                    segment.Z(points[p], points[p + 1], points[p + 2]);
                                }
                                current = points[points.Length - 1];
                            }
                        }
                    }
                } else if (command == EmbeddedStrings.GetString(-1351921618)) {
                    // Same arithmetic as the previous arc command; the only difference is that the
                    // arc's first point goes to the one-argument segment.Z instead of segment.u.
                    int[] args = this.ReadArguments();
                    if (args.Length != 0 && args.Length % 6 == 0) {
                        if (segment == null) {
                            current = new Point2D(0.0, 0.0);
                            segment = this.CreateSegment(current);
                        }
                        for (int i = 0; i < args.Length; i += 6) {
                            double x = args[i] - this.origin.Z();
                            double y = args[i + 1] - this.origin.u();
                            double width = args[i + 2];
                            double height = args[i + 3];
                            double startAngle = args[i + 4] / 65536.0;
                            double endAngle = args[i + 5] / 65536.0;
                            Point2D[] points = ArcApproximator.Z(width / 2.0, height / 2.0, startAngle, endAngle - startAngle);
                            if (points.Length != 0) {
                                AffineMatrix matrix = new AffineMatrix();
                                matrix.Translate(x, y);
                                points = matrix.TransformAll(points);
                                current = points[0];
                                segment.Z(current);
                                for (int p = 1; p < points.Length; p += 3) {
                                    segment.Z(points[p], points[p + 1], points[p + 2]);
                                }
                                current = points[points.Length - 1];
                            }
                        }
                    }
                } else if (command == EmbeddedStrings.GetString(-1352011956)) {
                    // Eight arguments per arc: a bounding box (left, top, right, bottom, offset by
                    // origin) and two reference points whose directions from the box center give
                    // the start and end angles. Example: box 0, 0, 100, 50 with a zero origin
                    // gives radii 50 and 25 and center (50, 25). Reference points (100, 25) and
                    // (50, 0) then give angles 0 and -90 degrees.
                    int[] args = this.ReadArguments();
                    if (args.Length != 0 && args.Length % 8 == 0) {
                        if (segment == null) {
                            current = new Point2D(0.0, 0.0);
                            segment = this.CreateSegment(current);
                        }
                        for (int i = 0; i < args.Length; i += 8) {
                            double left = args[i] - this.origin.Z();
                            double top = args[i + 1] - this.origin.u();
                            double right = args[i + 2] - this.origin.Z();
                            double bottom = args[i + 3] - this.origin.u();
                            // Radii are half the box extents and the center is left and top plus
                            // those radii; a box with right below left yields a negative radius,
                            // which is passed on unchanged.
                            double radiusX = (right - left) / 2.0;
                            double radiusY = (bottom - top) / 2.0;
                            double centerX = left + radiusX;
                            double centerY = top + radiusY;
                            Point2D startPoint = new Point2D(args[i + 4] - centerX, args[i + 5] - centerY);
                            Point2D endPoint = new Point2D(args[i + 6] - centerX, args[i + 7] - centerY);
                            // Math.Atan2 returns radians between -π and π, and multiplying by
                            // 180/π gives degrees between -180 and 180.
                            double startAngle = Math.Atan2(startPoint.u(), startPoint.Z()) * 57.29577951308232;
                            double endAngle = Math.Atan2(endPoint.u(), endPoint.Z()) * 57.29577951308232;
                            // When the end angle is not below the start, 360 is subtracted, so the
                            // sweep is always negative, from -360 up to but not including 0. In
                            // the example above, end -90 is below start 0, so the sweep is -90.
                            // Start 0 and end 90 would give 90 - 360 = -270, and equal angles give
                            // a full -360 sweep.
                            Point2D[] points = ArcApproximator.Z(radiusX, radiusY, startAngle, endAngle - startAngle - (endAngle >= startAngle ? 360.0 : 0.0));
                            if (points.Length != 0) {
                                AffineMatrix matrix = new AffineMatrix();
                                matrix.Translate(centerX, centerY);
                                points = matrix.TransformAll(points);
                                current = points[0];
                                segment.u(current);
                                for (int p = 1; p < points.Length; p += 3) {
                                    segment.Z(points[p], points[p + 1], points[p + 2]);
                                }
                                current = points[points.Length - 1];
                            }
                        }
                    }
                } else if (command == EmbeddedStrings.GetString(-1352010282)) {
                    // Unlike the previous command, segment is cleared first, and the first arc
                    // starts a new segment at its own first point instead of at (0, 0). Later arcs
                    // in the same command continue that segment through segment.u. The angle and
                    // sweep arithmetic is the same, including the 360 adjustment.
                    int[] args = this.ReadArguments();
                    if (args.Length != 0 && args.Length % 8 == 0) {
                        segment = null;
                        for (int i = 0; i < args.Length; i += 8) {
                            double left = args[i] - this.origin.Z();
                            double top = args[i + 1] - this.origin.u();
                            double right = args[i + 2] - this.origin.Z();
                            double bottom = args[i + 3] - this.origin.u();
                            double radiusX = (right - left) / 2.0;
                            double radiusY = (bottom - top) / 2.0;
                            double centerX = left + radiusX;
                            double centerY = top + radiusY;
                            Point2D startPoint = new Point2D(args[i + 4] - centerX, args[i + 5] - centerY);
                            Point2D endPoint = new Point2D(args[i + 6] - centerX, args[i + 7] - centerY);
                            double startAngle = Math.Atan2(startPoint.u(), startPoint.Z()) * 57.29577951308232;
                            double endAngle = Math.Atan2(endPoint.u(), endPoint.Z()) * 57.29577951308232;
                            Point2D[] points = ArcApproximator.Z(radiusX, radiusY, startAngle, endAngle - startAngle - (endAngle >= startAngle ? 360.0 : 0.0));
                            if (points.Length != 0) {
                                AffineMatrix matrix = new AffineMatrix();
                                matrix.Translate(centerX, centerY);
                                points = matrix.TransformAll(points);
                                current = points[0];
                                // Only the first non-empty arc creates the segment. If every arc
                                // comes back empty, segment stays null after this command.
                                if (segment == null) {
                                    segment = this.CreateSegment(current);
                                } else {
                                    segment.u(current);
                                }
                                for (int p = 1; p < points.Length; p += 3) {
                                    segment.Z(points[p], points[p + 1], points[p + 2]);
                                }
                                current = points[points.Length - 1];
                            }
                        }
                    }
                } else if (command == EmbeddedStrings.GetString(-1351921625)) {
                    // Bounding-box arc like the earlier one, but the sweep is plain end minus
                    // start, so it can be positive. Example: reference angles 0 and 90 give a
                    // sweep of 90 here, where the adjusted form gives -270.
                    int[] args = this.ReadArguments();
                    if (args.Length != 0 && args.Length % 8 == 0) {
                        if (segment == null) {
                            current = new Point2D(0.0, 0.0);
                            segment = this.CreateSegment(current);
                        }
                        for (int i = 0; i < args.Length; i += 8) {
                            double left = args[i] - this.origin.Z();
                            double top = args[i + 1] - this.origin.u();
                            double right = args[i + 2] - this.origin.Z();
                            double bottom = args[i + 3] - this.origin.u();
                            double radiusX = (right - left) / 2.0;
                            double radiusY = (bottom - top) / 2.0;
                            double centerX = left + radiusX;
                            double centerY = top + radiusY;
                            Point2D startPoint = new Point2D(args[i + 4] - centerX, args[i + 5] - centerY);
                            Point2D endPoint = new Point2D(args[i + 6] - centerX, args[i + 7] - centerY);
                            double startAngle = Math.Atan2(startPoint.u(), startPoint.Z()) * 57.29577951308232;
                            double endAngle = Math.Atan2(endPoint.u(), endPoint.Z()) * 57.29577951308232;
                            Point2D[] points = ArcApproximator.Z(radiusX, radiusY, startAngle, endAngle - startAngle);
                            if (points.Length != 0) {
                                AffineMatrix matrix = new AffineMatrix();
                                matrix.Translate(centerX, centerY);
                                points = matrix.TransformAll(points);
                                current = points[0];
                                segment.u(current);
                                for (int p = 1; p < points.Length; p += 3) {
                                    segment.Z(points[p], points[p + 1], points[p + 2]);
                                }
                                current = points[points.Length - 1];
                            }
                        }
                    }
                } else if (command == EmbeddedStrings.GetString(-1351921572)) {
                    // Combines the fresh-segment handling of the adjusted command with the plain
                    // end-minus-start sweep. As there, the segment stays null if no arc returns
                    // points.
                    int[] args = this.ReadArguments();
                    if (args.Length != 0 && args.Length % 8 == 0) {
                        segment = null;
                        for (int i = 0; i < args.Length; i += 8) {
                            double left = args[i] - this.origin.Z();
                            double top = args[i + 1] - this.origin.u();
                            double right = args[i + 2] - this.origin.Z();
                            double bottom = args[i + 3] - this.origin.u();
                            double radiusX = (right - left) / 2.0;
                            double radiusY = (bottom - top) / 2.0;
                            double centerX = left + radiusX;
                            double centerY = top + radiusY;
                            Point2D startPoint = new Point2D(args[i + 4] - centerX, args[i + 5] - centerY);
                            Point2D endPoint = new Point2D(args[i + 6] - centerX, args[i + 7] - centerY);
                            double startAngle = Math.Atan2(startPoint.u(), startPoint.Z()) * 57.29577951308232;
                            double endAngle = Math.Atan2(endPoint.u(), endPoint.Z()) * 57.29577951308232;
                            Point2D[] points = ArcApproximator.Z(radiusX, radiusY, startAngle, endAngle - startAngle);
                            if (points.Length != 0) {
                                AffineMatrix matrix = new AffineMatrix();
                                matrix.Translate(centerX, centerY);
                                points = matrix.TransformAll(points);
                                current = points[0];
                                if (segment == null) {
                                    segment = this.CreateSegment(current);
                                } else {
                                    segment.u(current);
                                }
                                for (int p = 1; p < points.Length; p += 3) {
                                    segment.Z(points[p], points[p + 1], points[p + 2]);
                                }
                                current = points[points.Length - 1];
                            }
                        }
                    }
                } else if (command == EmbeddedStrings.GetString(-1351921579) || command == EmbeddedStrings.GetString(-1351921590)) {
                    // Two command strings share this branch and differ only in which form the
                    // first curve uses; the form alternates after each pair. Each pair is an end
                    // point offset by origin.
                    int[] args = this.ReadArguments();
                    if (args.Length != 0 && args.Length % 2 == 0) {
                        if (segment == null) {
                            current = new Point2D(0.0, 0.0);
                            segment = this.CreateSegment(current);
                        }
                        bool horizontalFirst = command == EmbeddedStrings.GetString(-1351921579);
                        int i = 0;
                        while (i < args.Length) {
                            Point2D endPoint = new Point2D(args[i] - this.origin.Z(), args[i + 1] - this.origin.u());
                            Point2D control1;
                            Point2D control2;
                            // With horizontalFirst set, the first control point moves from current
                            // along the first coordinate by arcControlFactor of the distance to
                            // the end. The second control point sits at the end point, pulled back
                            // along the second coordinate by the same fraction; otherwise the
                            // roles swap. Example with f = arcControlFactor: current (0, 0) and
                            // end (100, 50) give controls (100f, 0) and (100, 50 - 50f), and the
                            // next pair uses the other form.
                            if (horizontalFirst) {
                                control1 = new Point2D(current.Z() + (endPoint.Z() - current.Z()) * arcControlFactor, current.u());
                                control2 = new Point2D(endPoint.Z(), endPoint.u() - (endPoint.u() - current.u()) * arcControlFactor);
                            } else {
                                control1 = new Point2D(current.Z(), current.u() + (endPoint.u() - current.u()) * arcControlFactor);
                                control2 = new Point2D(endPoint.Z() - (endPoint.Z() - current.Z()) * arcControlFactor, endPoint.u());
                            }
                            segment.Z(control1, control2, endPoint);
                            current = endPoint;
                            i += 2;
                            horizontalFirst = !horizontalFirst;
                        }
                    }
                } else if (command == EmbeddedStrings.GetString(-1351921597)) {
                    // Single-form variant: every pair gets the control points of the second form
                    // in the alternating branch, with no alternation.
                    int[] args = this.ReadArguments();
                    if (args.Length != 0 && args.Length % 2 == 0) {
                        if (segment == null) {
                            current = new Point2D(0.0, 0.0);
                            segment = this.CreateSegment(current);
                        }
                        for (int i = 0; i < args.Length; i += 2) {
                            Point2D endPoint = new Point2D(args[i] - this.origin.Z(), args[i + 1] - this.origin.u());
                            Point2D control1 = new Point2D(current.Z(), current.u() + (endPoint.u() - current.u()) * arcControlFactor);
                            Point2D control2 = new Point2D(endPoint.Z() - (endPoint.Z() - current.Z()) * arcControlFactor, endPoint.u());
                            segment.Z(control1, control2, endPoint);
                            current = endPoint;
                        }
                    }
                }
                this.commandIndex++;
            }
            // Flushes the last run of flags; if no flush command appeared, this run covers the
            // whole path.
            this.SetPointFlags(segmentStart, firstFlag, secondFlag);
        }
    }

    /// <summary>
    /// Holds a byte array in data and hands out readable streams over it.
    /// </summary>
    private sealed class EmbeddedBlob {
        /// <summary>
        /// Wraps data in a new MemoryStream on each call, so every caller gets its own read
        /// position over the same bytes. The stream cannot grow past the array, and a null data
        /// field makes the MemoryStream constructor throw ArgumentNullException.
        /// </summary>
        internal Stream OpenStream() {
            return new MemoryStream(this.data);
        }

        public byte[] data;
    }

    /// <summary>
    /// Name tests used while reading the package. Element tests compare only Name.LocalName, so the
    /// namespace is ignored, and they use case-sensitive ordinal equality except for the heading
    /// test. Relationship tests compare RelationshipType exactly against one, two or four fixed
    /// strings. The class has no instance fields.
    /// </summary>
    [Serializable]
    private sealed class ElementPredicates {
        internal bool IsBlockElement(XElement element) {
            return element.Name.LocalName == EmbeddedStrings.GetString(-1351913954);
        }

        internal bool IsRowElement(XElement element) {
            return element.Name.LocalName == EmbeddedStrings.GetString(-1351913954);
        }

        internal bool IsCellElement(XElement element) {
            return element.Name.LocalName == EmbeddedStrings.GetString(-1351913968);
        }

        internal bool IsListItemElement(XElement element) {
            return element.Name.LocalName == EmbeddedStrings.GetString(-1351913922);
        }

        internal bool IsHeadingElement(XElement element) {
            // Either of two names matches, with case ignored under ordinal rules.
            return element.Name.LocalName.Equals(EmbeddedStrings.GetString(-1351913935), StringComparison.OrdinalIgnoreCase) || element.Name.LocalName.Equals(EmbeddedStrings.GetString(-1351913951), StringComparison.OrdinalIgnoreCase);
        }

        internal bool HasFormattingContent(NodeAxis node) {
            return node.G8FgU();
        }

        internal bool IsIndexOrTocField(NodeAxis node) {
            // A null node, or any node that isn't a FieldNode, gives false. Otherwise the result
            // is true for four field kinds: Index, TOC, TOA and Bibliography.
            FieldNode field = node as FieldNode;
            return field != null && (field.GetKind() == FieldType.Index || field.GetKind() == FieldType.TOC || field.GetKind() == FieldType.TOA || field.GetKind() == FieldType.Bibliography);
        }

        internal bool IsBreakElement(XElement element) {
            return element.Name.LocalName == EmbeddedStrings.GetString(-1351913906);
        }

        internal bool IsDeletedElement(XElement element) {
            return element.Name.LocalName == EmbeddedStrings.GetString(-1351913920);
        }

        internal bool IsTabElement(XElement element) {
            return element.Name.LocalName == EmbeddedStrings.GetString(-1352025658);
        }

        internal string GetNameValue(XElement element) {
            // Reads the value through XmlAttributeConverter.ReadDefaultAttribute as a string,
            // scoped by XmlNamespaces.DefaultNamespace.
            return XmlAttributeConverter.ReadDefaultAttribute<string>(element, XmlNamespaces.DefaultNamespace);
        }

        internal bool IsInsertedElement(XElement element) {
            return element.Name.LocalName == EmbeddedStrings.GetString(-1352017757);
        }

        internal string GetTitleValue(XElement element) {
            return XmlAttributeConverter.ReadDefaultAttribute<string>(element, XmlNamespaces.DefaultNamespace);
        }

        internal bool IsSmartTagElement(XElement element) {
            return element.Name.LocalName == EmbeddedStrings.GetString(-1352019285);
        }

        internal bool IsOfficeDocumentRelationship(PackageRelationship relationship) {
            return relationship.RelationshipType == EmbeddedStrings.GetString(-1351913872) || relationship.RelationshipType == EmbeddedStrings.GetString(-1351913767);
        }

        internal bool IsImageRelationKind(PackageRelationship relationship) {
            return relationship.RelationshipType == EmbeddedStrings.GetString(-1351915254) || relationship.RelationshipType == EmbeddedStrings.GetString(-1351915142);
        }

        internal bool IsAudioRelationship(PackageRelationship relationship) {
            return relationship.RelationshipType == EmbeddedStrings.GetString(-1351915082) || relationship.RelationshipType == EmbeddedStrings.GetString(-1351915035);
        }

        internal bool IsVideoRelationship(PackageRelationship relationship) {
            return relationship.RelationshipType == EmbeddedStrings.GetString(-1351915428) || relationship.RelationshipType == EmbeddedStrings.GetString(-1351915384);
        }

        internal bool IsPackageImageRelationship(PackageRelationship relationship) {
            return relationship.RelationshipType == EmbeddedStrings.GetString(-1351915328) || relationship.RelationshipType == EmbeddedStrings.GetString(-1351914710);
        }

        internal bool IsPackageLinkRelationship(PackageRelationship relationship) {
            return relationship.RelationshipType == EmbeddedStrings.GetString(-1351914656) || relationship.RelationshipType == EmbeddedStrings.GetString(-1351914543);
        }

        internal bool IsPackageStyleRelationship(PackageRelationship relationship) {
            return relationship.RelationshipType == EmbeddedStrings.GetString(-1351914998) || relationship.RelationshipType == EmbeddedStrings.GetString(-1351914890);
        }

        internal bool IsPackageFontRelationship(PackageRelationship relationship) {
            return relationship.RelationshipType == EmbeddedStrings.GetString(-1351914834) || relationship.RelationshipType == EmbeddedStrings.GetString(-1351920353) || relationship.RelationshipType == EmbeddedStrings.GetString(-1351920308) || relationship.RelationshipType == EmbeddedStrings.GetString(-1351920247);
        }

        internal bool IsPackageMetadataRelationship(PackageRelationship relationship) {
            return relationship.RelationshipType == EmbeddedStrings.GetString(-1351920190) || relationship.RelationshipType == EmbeddedStrings.GetString(-1351920594);
        }

        internal bool IsPackageCustomXmlRelationship(PackageRelationship relationship) {
            return relationship.RelationshipType == EmbeddedStrings.GetString(-1351920538) || relationship.RelationshipType == EmbeddedStrings.GetString(-1351920427);
        }

        internal bool IsPackageVbaRelationship(PackageRelationship relationship) {
            return relationship.RelationshipType == EmbeddedStrings.GetString(-1351919860);
        }

        internal bool IsPackageUserRelationship(PackageRelationship relationship) {
            return relationship.RelationshipType == EmbeddedStrings.GetString(-1351919752);
        }

        internal bool IsExternalTarget(PackageRelationship relationship) {
            return relationship.TargetMode == TargetMode.Internal;
        }

        internal bool IsXmlContentPart(PackagePart part) {
            // A null part gives false. Otherwise the content type must not equal one fixed type
            // and must start with a fixed prefix, both compared case-insensitively under the
            // invariant culture.
            return part != null && !part.ContentType.Equals(EmbeddedStrings.GetString(-1351919711), StringComparison.InvariantCultureIgnoreCase) && part.ContentType.StartsWith(EmbeddedStrings.GetString(-1351920109), StringComparison.InvariantCultureIgnoreCase);
        }

        internal bool IsInternalTarget(PackageRelationship relationship) {
            // True only for TargetMode.Internal; an External relationship gives false.
            return relationship.TargetMode == TargetMode.Internal;
        }

        internal bool IsXmlContentPartAlt(PackagePart part) {
            return part != null && !part.ContentType.Equals(EmbeddedStrings.GetString(-1351919711), StringComparison.InvariantCultureIgnoreCase) && part.ContentType.StartsWith(EmbeddedStrings.GetString(-1351920109), StringComparison.InvariantCultureIgnoreCase);
        }

        internal bool IsSettingsElement(XElement element) {
            return element.Name.LocalName == EmbeddedStrings.GetString(-1351920052);
        }

        internal bool IsCustomXmlElement(XElement element) {
            return element.Name.LocalName == EmbeddedStrings.GetString(-1351920001);
        }

        /// <summary>
        /// Single shared object through which the instance predicates are reached.
        /// </summary>
        public static readonly XmlStyleLoader.ElementPredicates Instance = new XmlStyleLoader.ElementPredicates();

        /// <summary>
        /// These public static delegate fields have no initializer in this class, so each is null
        /// until assigned, and invoking one before then throws NullReferenceException.
        /// </summary>
        public static Func<XElement, bool> IsSectionElement;

        public static Func<XElement, bool> IsParagraphElement;

        public static Func<XElement, bool> IsRunElement;

        public static Func<XElement, bool> IsTableElement;

        public static Func<XElement, bool> IsHyperlinkElement;

        public static Func<NodeAxis, bool> IsFieldNode;

        public static Func<NodeAxis, bool> IsIndexFieldNode;

        public static Func<XElement, bool> IsBookmarkElement;

        public static Func<XElement, bool> IsDrawingElement;

        public static Func<XElement, bool> IsPictureElement;

        public static Func<XElement, string> GetAltTextValue;

        public static Func<XElement, bool> IsCommentElement;

        public static Func<XElement, string> GetCommentIdValue;

        public static Func<XElement, bool> IsStyleElement;

        public static Func<PackageRelationship, bool> IsImageRelationship;

        public static Func<PackageRelationship, bool> IsHeaderRelationship;

        public static Func<PackageRelationship, bool> IsFooterRelationship;

        public static Func<PackageRelationship, bool> IsHyperlinkRelationship;

        public static Func<PackageRelationship, bool> IsNumberingRelationship;

        public static Func<PackageRelationship, bool> IsStylesRelationship;

        public static Func<PackageRelationship, bool> IsFontRelationship;

        public static Func<PackageRelationship, bool> IsCommentsRelationship;

        public static Func<PackageRelationship, bool> IsThemeRelationship;

        public static Func<PackageRelationship, bool> IsSettingsRelationship;

        public static Func<PackageRelationship, bool> IsCoreRelationship;

        public static Func<PackageRelationship, bool> IsExtendedRelationship;

        public static Func<PackageRelationship, bool> IsCustomRelationship;

        public static Func<PackagePart, bool> IsXmlPart;

        public static Func<PackageRelationship, bool> IsEmbeddedObjectRelationship;

        public static Func<PackagePart, bool> IsMediaPart;

        public static Func<XElement, bool> IsTextBoxElement;

        public static Func<XElement, bool> IsSymbolElement;
    }

    private sealed class ElementNameFilter {
        /// <summary>
        /// Compares the full XName, namespace included, against three names. A name field left null
        /// never matches, because element.Name is never null.
        /// </summary>
        internal bool MatchesAnyName(XElement element) {
            return element.Name.Equals(this.primaryName) || element.Name.Equals(this.alternateName) || element.Name.Equals(this.fallbackName);
        }

        public XName primaryName;

        public XName alternateName;

        public XName fallbackName;

        public Func<XElement, bool> fallbackFilter;
    }

    private sealed class BlockScanner {
        /// <summary>
        /// current starts at root, so the first Advance moves to root's first child. document and
        /// headerPart are created only when their elements appear, so the getters return null if
        /// none were seen.
        /// </summary>
        public BlockScanner(XmlStyleLoader owner, XElement root) {
            this.owner = owner;
            this.root = root;
            this.current = root;
            this.document = null;
            this.headerPart = null;
            this.pathStack = new Stack<XNode>();
            this.Advance();
        }

        public FontSettingsHolder GetDocument() {
            return this.document;
        }

        public StyleContext GetHeaderPart() {
            return this.headerPart;
        }

        /// <summary>
        /// Returns the element Advance stopped on, or null once the walk has run past the last
        /// node.
        /// </summary>
        public XElement GetCurrentElement() {
            return this.current as XElement;
        }

        /// <summary>
        /// Moves to the next element that this scanner doesn't absorb. Two element kinds are read
        /// into owned objects and skipped, and a wrapper element with a qualifying child is entered
        /// through the stack. The first other element stops the walk.
        /// </summary>
        public void Advance() {
            // The first call leaves root for its first child; later calls step past the node
            // returned before. After a null result current is null, so Advance must not be called
            // again once GetCurrentElement returns null.
            if (this.current != this.root) {
                this.current = this.current.NextNode;
            } else {
                this.current = this.root.FirstNode;
            }
            while (true) {
                // Text, comments and other non-element nodes are skipped.
                if (this.current != null && !(this.current is XElement)) {
                    this.current = this.current.NextNode;
                    continue;
                }
                // At the end of a child list the walk finishes if nothing is stacked; otherwise it
                // resumes at the sibling after the wrapper that was entered.
                if (this.current == null) {
                    if (this.pathStack.Count == 0) {
                        return;
                    }
                    this.current = this.pathStack.Peek().NextNode;
                    this.pathStack.Pop();
                    continue;
                }
                XElement element = this.current as XElement;
                string localName = element.Name.LocalName;
                // This element kind is absorbed: its children are read into one
                // FontSettingsHolder, created on first sight and shared by every later occurrence,
                // and the walk moves on.
                if (localName == EmbeddedStrings.GetString(-1351919925)) {
                    if (this.document == null) {
                        this.document = new FontSettingsHolder();
                    }
                    this.owner.ReadMetaChildren(element, this.document);
                    this.current = this.current.NextNode;
                } else if (localName == EmbeddedStrings.GetString(-1351919874)) {
                    if (this.headerPart == null) {
                        this.headerPart = new StyleContext(this.owner.document);
                    }
                    this.owner.ReadLayoutSettings(element, this.headerPart);
                    this.current = this.current.NextNode;
                } else {
                    // Any element other than the wrapper ends the step and becomes the current
                    // element.
                    if (localName != EmbeddedStrings.GetString(-1351919885)) {
                        return;
                    }
                    XElement body = null;
                    // Looks for the first child to descend into. That is either a child of one
                    // name whose keyed attribute is a key in XmlNamespaces.NamespacesByPrefix, or
                    // any child of a second name. A keyed child with an empty or unknown key is
                    // passed over and the search goes on.
                    foreach (XElement child in element.Elements()) {
                        if (child.Name.LocalName == EmbeddedStrings.GetString(-1351921382)) {
                            string key = XmlAttributeConverter.ReadAttributeByName<string>(child, EmbeddedStrings.GetString(-1351921393));
                            if (!string.IsNullOrEmpty(key) && XmlNamespaces.NamespacesByPrefix.ContainsKey(key)) {
                                body = child;
                                break;
                            }
                        } else if (child.Name.LocalName == EmbeddedStrings.GetString(-1351921346)) {
                            body = child;
                            break;
                        }
                    }
                    // On a match, the wrapper is pushed so the walk can return after it, and the
                    // walk continues inside the chosen child. Without a match, the wrapper and
                    // everything under it is skipped.
                    if (body != null) {
                        this.pathStack.Push(element);
                        this.current = body.FirstNode;
                    } else {
                        this.current = this.current.NextNode;
                    }
                }
            }
        }

        private XmlStyleLoader owner;

        private XElement root;

        private XNode current;

        /// <summary>
        /// Wrappers that have been entered, innermost on top; popping one resumes at its next
        /// sibling.
        /// </summary>
        private Stack<XNode> pathStack;

        private FontSettingsHolder document;

        private StyleContext headerPart;
    }

    private sealed class ContainerContext {
        /// <summary>
        /// contents starts as an empty ConfigurationState, sectionList stays null until its element
        /// appears, and currentSection is null before the first Advance.
        /// </summary>
        public ContainerContext(XmlStyleLoader owner, XElement root) {
            this.owner = owner;
            this.root = root;
            this.current = root;
            this.contents = new ConfigurationState();
            this.sectionList = null;
            this.pathStack = new Stack<XNode>();
            this.SetCurrentSection(null);
            this.Advance();
        }

        public ConfigurationState GetContents() {
            return this.contents;
        }

        public PropertyBag2 GetSectionList() {
            return this.sectionList;
        }

        public ContainerElement5 GetCurrentSection() {
            return this.currentSection;
        }

        private void SetCurrentSection(ContainerElement5 section) {
            this.currentSection = section;
        }

        public XElement GetCurrentElement() {
            return this.current as XElement;
        }

        /// <summary>
        /// Moves to the next element not absorbed here, tracking the section it sits in. Example,
        /// with P, Q and R as other elements: root children are a flags element, then section S
        /// with body [P, Q], then R. The first Advance reads the flags and stops on P with S
        /// current. The next stops on Q. The one after that finds no sibling after Q, pops S,
        /// clears currentSection and stops on R.
        /// </summary>
        public void Advance() {
            // As in BlockScanner, each later call steps past the last returned node, so Advance
            // must not be called again after GetCurrentElement returns null.
            if (this.current != this.root) {
                this.current = this.current.NextNode;
            } else {
                this.current = this.root.FirstNode;
            }
            while (true) {
                if (this.current != null && !(this.current is XElement)) {
                    this.current = this.current.NextNode;
                    continue;
                }
                if (this.current == null) {
                    if (this.pathStack.Count == 0) {
                        return;
                    }
                    // Popping an element with the section name ends that section, so
                    // currentSection goes back to null. Popping a plain body wrapper leaves it as
                    // it is.
                    if ((this.pathStack.Peek() as XElement).Name.LocalName == EmbeddedStrings.GetString(-1351921315)) {
                        this.SetCurrentSection(null);
                    }
                    this.current = this.pathStack.Peek().NextNode;
                    this.pathStack.Pop();
                    continue;
                }
                XElement element = this.current as XElement;
                string localName = element.Name.LocalName;
                // Read into contents with ReadFlagChildren. contents always exists, so repeated
                // occurrences all write into the same object.
                if (localName == EmbeddedStrings.GetString(-1351921325)) {
                    this.owner.ReadFlagChildren(element, this.contents);
                    this.current = this.current.NextNode;
                } else if (localName == EmbeddedStrings.GetString(-1351921338)) {
                    // The PropertyBag2 is created on first sight and filled through ReadChildren,
                    // with a null third argument.
                    if (this.sectionList == null) {
                        this.sectionList = new PropertyBag2();
                    }
                    this.owner.ReadChildren(element, this.sectionList, null);
                    this.current = this.current.NextNode;
                } else if (localName == EmbeddedStrings.GetString(-1351921315)) {
                    // A section element makes a new ContainerElement5 of kind Section. If it has a
                    // properties child, ReadBlockContent reads that child against
                    // section.Binding() and the result is passed to section.Z. If it has a body
                    // child, the section becomes current and the walk descends into that body;
                    // otherwise the section object is dropped and the walk moves on.
                    ContainerElement5 section = new ContainerElement5(this.owner.document, ContainerKind2.Section);
                    XElement propertiesElement = XmlElementExtensions.FirstElementByLocalName(element, XName.Get(EmbeddedStrings.GetString(-1351921288), XmlNamespaces.DefaultNamespace.NamespaceName));
                    if (propertiesElement != null) {
                        section.Z(this.owner.ReadBlockContent(propertiesElement, section.Binding()));
                    }
                    XElement bodyElement = XmlElementExtensions.FirstElementByLocalName(element, XName.Get(EmbeddedStrings.GetString(-1351921300), XmlNamespaces.DefaultNamespace.NamespaceName));
                    if (bodyElement != null) {
                        this.SetCurrentSection(section);
                        this.pathStack.Push(element);
                        this.current = bodyElement.FirstNode;
                    } else {
                        this.current = this.current.NextNode;
                    }
                } else {
                    // An element with the body name found at this level is pushed and entered
                    // without touching currentSection. Any other element stops the walk and
                    // becomes current.
                    if (localName != EmbeddedStrings.GetString(-1351921300)) {
                        return;
                    }
                    this.pathStack.Push(element);
                    this.current = element.FirstNode;
                }
            }
        }

        private XmlStyleLoader owner;

        private XElement root;

        private XNode current;

        private Stack<XNode> pathStack;

        private ConfigurationState contents;

        private PropertyBag2 sectionList;

        private ContainerElement5 currentSection;
    }

    private sealed partial class ElementCursor {
        /// <summary>
        /// Every field gets its starting value before Advance runs last. mainBody, context and
        /// numbering start as new empty objects, while the header part is whatever the caller
        /// passed, possibly null.
        /// </summary>
        public ElementCursor(XmlStyleLoader owner, XElement root, StyleContext header) {
            this.owner = owner;
            this.root = root;
            this.current = root;
            this.headerPart = header;
            this.mainBody = new CacheSettings();
            this.context = new ObjectStyle();
            this.numbering = new RenderSettings2();
            this.ancestors = new Stack<XNode>();
            // pendingParent and colors start null and are returned as they stand by
            // GetSectionElement and GetSectionProperties.
            this.pendingParent = null;
            this.colors = null;
            this.Advance();
        }

        /// <summary>
        /// Builds a cursor with no header part.
        /// </summary>
        public ElementCursor(XmlStyleLoader owner, XElement root) : this(owner, root, null) {
        }

        public CacheSettings GetMainBody() {
            return this.mainBody;
        }

        public CacheSettings GetAuxBody() {
            return this.auxBody;
        }

        public IndexedSlot GetBookmarks() {
            return this.bookmarks;
        }

        public ObjectStyle GetStyles() {
            return this.context;
        }

        public RenderSettings2 GetNumbering() {
            return this.numbering;
        }

        public StyleContext GetFooterPart() {
            return this.footerPart;
        }

        public BookmarkInfo GetSectionProperties() {
            return this.colors;
        }

        public XElement GetSectionElement() {
            return this.pendingParent;
        }

        public XElement GetCurrentElement() {
            return this.current as XElement;
        }

        private XmlStyleLoader owner;

        private XElement root;

        private XNode current;

        private Stack<XNode> ancestors;

        private CacheSettings mainBody;

        /// <summary>
        /// auxBody, bookmarks and footerPart are not set by either constructor, so they start as
        /// null and their getters return null until assigned.
        /// </summary>
        private CacheSettings auxBody;

        private IndexedSlot bookmarks;

        private ObjectStyle context;

        private RenderSettings2 numbering;

        private StyleContext headerPart;

        private StyleContext footerPart;

        private BookmarkInfo colors;

        private XElement pendingParent;
    }
}
