/*
 * Works out where the text of a line can flow around floating objects, and how far a table must
 * move down to clear floating tables. Each dictionary entry maps a floating object to its wrap
 * geometry. The public Wrap collects, through the private Wrap, the horizontal span that each
 * non-rejected entry blocks on the line. It merges those spans and rebuilds the line's TextRegion
 * children from the gaps between them. Tight and Through shapes are intersected by one reused
 * Clipper on integer-scaled coordinates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Clipper = ClipperLib.Clipper;
using IntPoint = ClipperLib.IntPoint;
using PolyType = ClipperLib.PolyType;
using ClipType = ClipperLib.ClipType;
using Rectangle = PrivovanSoft.Document.Drawing.Rectangle;
using PrivovanSoft.Document.Drawing;


namespace PrivovanSoft.Document.Pagination
{
	/// <summary>
	/// Wrap geometry of one floating object. Both wrapping passes skip an entry whose State is
	/// Rejected.
	/// </summary>
	internal sealed class TextWrapItem
	{
        public AnchorState State;
		public Drawing.Rectangle FloatingBounds;
		/// <summary>
		/// Compared directly against line and table bounds in their relative coordinates, so it
		/// must be in that same space.
		/// </summary>
		public Drawing.Rectangle WrapBounds;
		/// <summary>
		/// Read only for the Tight and Through styles, as subject polygons for the clip.
		/// </summary>
		public Drawing.Point[][] WrapPolygons;
	}

	internal class TextWrapping : Dictionary<IWraping, TextWrapItem>
	{
        private FramesContainer context;
        private bool restartWhenChangeFloatingBounds;
        /// <summary>
        /// Shared by every call to the private Wrap and cleared before each polygon test, so no
        /// item's polygons carry over to the next.
        /// </summary>
        private Clipper clipper;

        /// <summary>
        /// This class only stores restartWhenChangeFloatingBounds and exposes it; the one-argument
        /// constructor sets it to false.
        /// </summary>
        public TextWrapping(FramesContainer context, bool restartWhenChangeFloatingBounds)
        {
            this.clipper = new Clipper();
            this.context = context;
            this.restartWhenChangeFloatingBounds = restartWhenChangeFloatingBounds;
        }
        public TextWrapping(FramesContainer context) : this(context, false) { }

        /// <summary>
        /// Clipper works on integers, so coordinates are multiplied by 20 and truncated: X = 1.23
        /// becomes 24, which reads back as 1.2.
        /// </summary>
        private static long scale = 20;
        /// <summary>
        /// Free gaps narrower than this width get no text region.
        /// </summary>
        private static double MinSizeInch = 0.05;
        public FramesContainer Context
        {
            get { return this.context; }
        }
        public bool RestartWhenChangeFloatingBounds
        {
            get { return this.restartWhenChangeFloatingBounds; }
        }
        private static List<IntPoint> ToIntPoints(Drawing.Point[] pts)
        {
            var result = new List<IntPoint>();
            foreach (Drawing.Point p in pts)
                result.Add(new IntPoint((long)(p.X * scale), (long)(p.Y * scale)));
            return result;
        }
        /// <summary>
        /// Returns the spans that one float blocks on line R, each with Top 0 and R's height and
        /// with X in R's coordinates. It returns null when the float misses the line vertically or
        /// misses frame F horizontally. It also returns null when the style finds no horizontal
        /// overlap and WrapSide does not block the whole line.
        /// </summary>
        private Rectangle[] Wrap(Rectangle F, Rectangle R, TextWrapItem item, IWraping wraping)
        {
			double left = R.Left;
			Padding distanceFromText = wraping.DistanceFromText;
			// Each line edge is pushed out by the float's distance on the opposite side, which is
			// the same as growing the float by its distance on every side.
			double left2 = left - distanceFromText.Right;
			double right = R.Right;
			distanceFromText = wraping.DistanceFromText;
			double right2 = right + distanceFromText.Left;
			double top = R.Top;
			distanceFromText = wraping.DistanceFromText;
			double top2 = top - distanceFromText.Bottom;
			double bottom = R.Bottom;
			distanceFromText = wraping.DistanceFromText;
			double bottom2 = bottom + distanceFromText.Top;
			Rectangle[] array = null;
			// The vertical test uses the expanded line, but the horizontal test uses the whole
			// frame F, so a float beside the line still reaches the WrapSide handling.
			if (item.WrapBounds.Top <= bottom2 && item.WrapBounds.Bottom >= top2 && item.WrapBounds.Left <= F.Right && item.WrapBounds.Right >= F.Left)
			{
				switch (wraping.WrappingStyle)
				{
				case WrappingStyle.Square:
					if (item.WrapBounds.Left < right2 && item.WrapBounds.Right > left2)
					{
						double left3 = R.Left;
						double left4 = item.WrapBounds.Left;
						distanceFromText = wraping.DistanceFromText;
						// Example: R spans 1..7, the float spans 3..4 and every distance is 0.1,
						// so the blocked span is max(1, 2.9) = 2.9 to min(7, 4.1) = 4.1.
						double num = Math.Max(left3, left4 - distanceFromText.Left);
						double right3 = R.Right;
						double right4 = item.WrapBounds.Right;
						distanceFromText = wraping.DistanceFromText;
						double num2 = Math.Min(right3, right4 + distanceFromText.Right);
						array = new Rectangle[1]
						{
							new Rectangle(num, 0.0, num2 - num, R.Height)
						};
					}
                    break;
				case WrappingStyle.TopAndBottom:
					// Blocks the whole line and returns at once, so WrapSide is not applied; the
					// caller finds no gap wide enough and gives the line no region.
					return new Rectangle[1]
					{
						R
					};
				case WrappingStyle.Tight:
				case WrappingStyle.Through:
					if (item.WrapBounds.Left < right2 && item.WrapBounds.Right > left2)
					{
						checked
						{
							this.clipper.Clear();
							// The expanded line rectangle is the clip and the float polygons are
							// the subjects, so each piece of the solution is part of the float
							// inside this line.
							this.clipper.AddPolygon(TextWrapping.ToIntPoints(new Drawing.Point[4]
							{
								new Drawing.Point(left2, top2),
								new Drawing.Point(left2, bottom2),
								new Drawing.Point(right2, bottom2),
								new Drawing.Point(right2, top2)
							}), PolyType.ptClip);
							Drawing.Point[][] wrapPolygons = item.WrapPolygons;
							for (int k = 0; k < wrapPolygons.Length; k++)
							{
								Drawing.Point[] pts = wrapPolygons[k];
								this.clipper.AddPolygon(TextWrapping.ToIntPoints(pts), PolyType.ptSubject);
							}
							List<List<IntPoint>> solution = new List<List<IntPoint>>();
							if (this.clipper.Execute(ClipType.ctIntersection, solution) && solution.Count != 0)
							{
								array = new Rectangle[solution.Count];
								for (int i = 0; i < array.Length; i++)
								{
                                    var solution2 = solution[i];
									// Only each piece's X extent is used. It is scaled back,
									// widened by the distance and clamped to R, just as the Square
									// style does.
									long val = solution2.Min((IntPoint x) => x.X);
									long val2 = solution2.Max((IntPoint x) => x.X);
									double left5 = R.Left;
									double num3 = (double)val / TextWrapping.scale;
									distanceFromText = wraping.DistanceFromText;
									double num4 = Math.Max(left5, num3 - distanceFromText.Left);
                                    double right5 = R.Right;
                                    double num5 = (double)val2 / TextWrapping.scale;
                                    distanceFromText = wraping.DistanceFromText;
									double num6 = Math.Min(right5, num5 + distanceFromText.Right);
									array[i] = new Rectangle(num4, 0.0, num6 - num4, R.Height);
                                }
							}
						}
					}
                    break;
				default:
					// Any WrappingStyle not handled above throws.
					throw new InvalidOperationException();
				}
			}
			else
			{
				return null;
			}
            // Left keeps text only to the left of the float, and Right only to its right; other
            // sides keep both gaps.
            switch (wraping.WrapSide)
			{
			case WrapSide.Left:
				if (array == null)
				{
					// With no overlap, this holds only when the float lies wholly left of the
					// line, so no text may stay on the line.
					if (left2 >= item.WrapBounds.Left)
					{
						array = new Rectangle[1]
						{
							R
						};
					}
				}
				else
				{
					// Example: blocked span 2.9..4.1 on R 1..7 becomes 2.9..7, which leaves only
					// the left gap.
					double num7 = array.Min((Rectangle x) => x.Left);
					array = new Rectangle[1]
					{
						new Rectangle(num7, 0.0, R.Right - num7, R.Height)
					};
				}
				break;
			case WrapSide.Right:
				if (array == null)
				{
					if (right2 <= item.WrapBounds.Right)
					{
						array = new Rectangle[1]
						{
							R
						};
					}
				}
				else
				{
					double num8 = array.Max((Rectangle x) => x.Right);
					array = new Rectangle[1]
					{
						new Rectangle(R.Left, 0.0, num8 - R.Left, R.Height)
					};
				}
				break;
			}
            return array;
		}

		/// <summary>
		/// Matches only if the counts are equal and every child, in order, is a TextRegion with the
		/// same Bounds; a child of another type makes the cast throw.
		/// </summary>
		private bool AreEqual(TextLine line, List<Rectangle> regions)
		{
			if (regions.Count != line.ChildFrames.Count())
			{
				return false;
			}
			int num = 0;
			checked
			{
				foreach (FrameBase childFrame in line.ChildFrames)
				{
					if (((TextRegion)childFrame).Bounds != regions[num])
					{
						return false;
					}
					num++;
				}
				return true;
			}
		}

		/// <summary>
		/// Moves the table down by the largest overlap with any floating table and returns whether
		/// it moved.
		/// </summary>
		public bool WrapTable(TableFrame tableFrame)
		{
			double num = 0;
            Rectangle relativeBounds = tableFrame.GetRelativeBounds((parent) => parent is Page);
            checked
			{
				new List<Rectangle>();
				foreach (KeyValuePair<IWraping, TextWrapItem> item in this)
				{

					if (item.Value.State == AnchorState.Rejected)
					{
						continue;
					}
                    Tables.Table val = item.Key as Tables.Table;
                    // Only keys that are tables not nested inside another table count; any other
                    // floating object is ignored here.
                    if ((val == null) || !val.Ancestors(false).Any((Element x) => x is Tables.Table))
					{
						Tables.Table val2 = item.Key as Tables.Table;
                        if (val2 != null)
                        {
							double left = relativeBounds.Left;
							double right = relativeBounds.Right;
							double top = relativeBounds.Top;
                            Padding distanceFromText = val2.DistanceFromText;
                            double top2 = top - distanceFromText.Bottom;
							double bottom = relativeBounds.Bottom;
							distanceFromText = val2.DistanceFromText;
							double bottom2 = bottom + distanceFromText.Top;

							if (item.Value.WrapBounds.Top <= bottom2 && item.Value.WrapBounds.Bottom >= top2 && item.Value.WrapBounds.Left <= right && item.Value.WrapBounds.Right >= left)
							{
								// Example: table top 5 with distance bottom 0.2 gives top2 4.8; a
								// float ending at 6 gives num 1.2, and the table top moves to 6.2.
								num = Math.Max(num, item.Value.WrapBounds.Bottom - top2);
							}
						}
					}
                }
				if (num > 0.0)
				{
					TableFrame tableFrame2 = tableFrame;
					Rectangle bounds = tableFrame.Bounds;
					double left2 = bounds.Left;
					bounds = tableFrame.Bounds;
					double num2 = bounds.Top + num;
					bounds = tableFrame.Bounds;
					double width = bounds.Width;
					bounds = tableFrame.Bounds;
					tableFrame2.Bounds = new Rectangle(left2, num2, width, bounds.Height);
					return true;
				}
				return false;
			}
		}

        /// <summary>
        /// Returns Primary when there are no floats or none blocks the line, None when the computed
        /// regions equal the current ones, and Updated after the line's regions have been rebuilt.
        /// </summary>
        public WrapResult Wrap(TextLine textLine, double height, double firstLineIndent)
        {
            if (this.Count == 0)
            {
                return WrapResult.Primary;
            }
            Rectangle relativeBounds = textLine.GetRelativeBounds(delegate (FramesContainer parent)
            {
                if (!(parent is Cell) && !(parent is Page))
                {
                    return parent is TextBox;
                }
                return true;
            });
            // The first fragment of a paragraph also covers the paragraph's top margin, so floats
            // in that band affect it.
            if (textLine.IsMasterFragment)
            {
                ParagraphFrame paragraphFrame = (ParagraphFrame)textLine.Parent;
                double left = relativeBounds.Left;
				Padding margins = paragraphFrame.Margins;
				relativeBounds = new Rectangle(left, relativeBounds.Top - margins.Top, relativeBounds.Width, relativeBounds.Height + paragraphFrame.Margins.Top);
            }
            // The test band is shortened by height from the bottom.
            relativeBounds = new Rectangle(relativeBounds.Left, relativeBounds.Top, relativeBounds.Width, relativeBounds.Height - height);
            // The frame used for horizontal tests is the line's first ancestor, taken relative to
            // the nearest Cell or TextBox.
            Rectangle relativeBounds2 = textLine.Ancestors(false).First().GetRelativeBounds(delegate (FramesContainer parent)
            {
                if (!(parent is Cell))
                {
                    return parent is TextBox;
                }
                return true;
            });
            List<Rectangle> list = new List<Rectangle>();
            foreach (KeyValuePair<IWraping, TextWrapItem> item2 in this)
            {
                if (item2.Value.State == AnchorState.Rejected)
                {
                    continue;
                }
                Rectangle[] array = Wrap(relativeBounds2, relativeBounds, item2.Value, item2.Key);
                if (array != null)
                {
                    list.AddRange(array);
                }
            }
            List<Rectangle> list2 = new List<Rectangle>();
            if (list.Count > 0)
            {
                // After sorting by Left, a span whose Right does not pass the previous span's
                // Right lies inside it and is dropped; i-- rechecks the same index.
                list.Sort((x, y) => x.Left.CompareTo(y.Left));
                for (int i = 1; i < list.Count; i++)
                {
                    if (list[i - 1].Right >= list[i].Right)
                    {
                        list.RemoveAt(i--);
                    }
                }
                // Free regions are relative to the line's left edge. Example: a line at 1..7 and a
                // blocked span at 2.9..4.1 give regions (0, 1.9) and (3.1, 2.9).
                if (list[0].Left - relativeBounds.Left >= MinSizeInch)
                {
                    list2.Add(new Rectangle(0, 0, list[0].Left - relativeBounds.Left, relativeBounds.Height));
                }
                int count = list.Count;
                for (int j = 0; j < count - 1; j++)
                {
                    // Overlapping spans that remain give a negative gap, which is skipped.
                    double num = list[j + 1].Left - list[j].Right;
                    if (!(num < MinSizeInch))
                    {
                        list2.Add(new Rectangle(list[j].Right - relativeBounds.Left, 0, num, relativeBounds.Height));
                    }
                }
                if (relativeBounds.Right - list[count - 1].Right >= MinSizeInch)
                {
                    list2.Add(new Rectangle(list[count - 1].Right - relativeBounds.Left, 0, relativeBounds.Right - list[count - 1].Right, relativeBounds.Height));
                }
                // The indent applies only when the first region starts after a float. Its width is
                // clamped at 0, so an indent of 0.5 on (3.1, 2.9) gives (3.6, 2.4).
                if (list2.Count > 0 && list2[0].Left > 0.0 && firstLineIndent != 0.0)
                {
                    Rectangle rectangle = list2[0];
                    list2[0] = new Rectangle(Math.Min(rectangle.Left + firstLineIndent, rectangle.Right), rectangle.Top, Math.Max(0.0, rectangle.Width - firstLineIndent), rectangle.Height);
                }
            }
            else
            {
                return WrapResult.Primary;
            }
            // Skips rebuilding when the layout is unchanged, so callers can stop repeating the
            // pass.
            if (this.AreEqual(textLine, list2))
            {
                return WrapResult.None;
            }
            // If the floats left no gap, the line is cleared and keeps no regions.
            textLine.Clear();
            foreach (Rectangle item3 in list2)
            {
                textLine.AddChild(new TextRegion(textLine)
                {
                    Bounds = item3
                });
            }
            return WrapResult.Updated;
        }

        /// <summary>
        /// A key that this dictionary already holds makes Add throw. The same TextWrapItem objects
        /// are then shared by both dictionaries.
        /// </summary>
        public void AddFrom(TextWrapping source)
		{
			foreach (KeyValuePair<IWraping, TextWrapItem> item in source)
			{
				this.Add(item.Key, item.Value);
			}
		}
	}
}
