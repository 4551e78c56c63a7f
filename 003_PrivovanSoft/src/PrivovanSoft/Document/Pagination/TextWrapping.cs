/*
 * Keeps the floating objects that text must flow around, keyed by object, and splits text lines
 * into the horizontal pieces those objects leave free. Wrap turns each object's wrap style and
 * side into blocked spans of the line, merges them, and rebuilds the line's text regions from the
 * gaps, reporting whether anything changed. WrapTable instead pushes a whole table below a
 * floating table it overlaps. Tight and through wrapping intersect the line with the object's
 * polygons, using a shared Clipper instance on coordinates scaled to integers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Paths = System.Collections.Generic.List<System.Collections.Generic.List<PrivovanSoft.Document.IntPoint>>;

using PrivovanSoft.Document.Tables;
using PrivovanSoft.Document.Drawing;
using ClipperLib;

namespace PrivovanSoft.Document.Pagination
{
	/// <summary>
	/// Primary means nothing clips the line and it is left as is. None means clipping applies but
	/// the line already has exactly these regions. Updated means the line's regions were rebuilt.
	/// </summary>
	enum WrapResult
	{
		Primary,
		None,
		Updated
	}

	/// <summary>
	/// Per-object wrap data. State is checked so that rejected objects are skipped, WrapBounds
	/// drives the overlap tests, and WrapPolygons are used only by tight and through wrapping.
	/// </summary>
	sealed class TextWrapItem
	{
		public AnchorState State;
		public Rectangle FloatingBounds;
		public Rectangle WrapBounds;
		public Drawing.Point[][] WrapPolygons;
	}

	class TextWrapping : Dictionary<IWraping, TextWrapItem>
	{
		/// <summary>
		/// Scale applied before coordinates are cut to Clipper's integers, giving a resolution of
		/// 1/20 of a unit.
		/// </summary>
		static long ClippperPrecision = 20;
		/// <summary>
		/// Free gaps narrower than this do not become text regions. This also drops the negative
		/// widths that appear where blocked spans overlap.
		/// </summary>
		static double TwipRounding = 0.05;

		FramesContainer _context;
		public FramesContainer Context
		{
			get
			{
				return _context;
			}
		}

		bool _restartWhenChangeFloatingBounds;
		public bool RestartWhenChangeFloatingBounds
		{
			get
			{
				return _restartWhenChangeFloatingBounds;
			}
		}

		/// <summary>
		/// Reused across calls; CalcClipRegions clears it before each intersection.
		/// </summary>
		Clipper _clippper;

		public TextWrapping(FramesContainer context, bool restartWhenChangeFloatingBounds)
		{
			this._clippper = new Clipper();
			this._context = context;
			this._restartWhenChangeFloatingBounds = restartWhenChangeFloatingBounds;
		}

		public TextWrapping(FramesContainer context) : this(context, false)
		{
		}

		/// <summary>
		/// Scales each coordinate and truncates toward zero; for example, 12.34 becomes 246.
		/// </summary>
		static List<IntPoint> ToInt64Polygon(Drawing.Point[] points)
		{
			List<IntPoint> ret = new List<IntPoint>();
			foreach (var p in points)
			{
				ret.Add(new IntPoint((long)(p.X * ClippperPrecision), (long)(p.Y * ClippperPrecision)));
			}
			return ret;
		}

		/// <summary>
		/// Returns the spans of lineBounds that one object blocks, in the same horizontal
		/// coordinates as lineBounds and with top 0. It returns null when the object does not reach
		/// the line vertically or blocks nothing. The line is first grown by the object's distances
		/// from text, each side by the distance on the object's facing side, so the overlap tests
		/// include that gap.
		/// </summary>
		Rectangle[] CalcClipRegions(Rectangle lineBounds, TextWrapItem wi, IWraping layout)
		{
			double lineBounds_left = lineBounds.Left - layout.DistanceFromText.Right;
			double lineBounds_right = lineBounds.Right + layout.DistanceFromText.Left;
			double lineBounds_top = lineBounds.Top - layout.DistanceFromText.Bottom;
			double lineBounds_bottom = lineBounds.Bottom + layout.DistanceFromText.Top;

			Rectangle[] regions = null;
			if (wi.WrapBounds.Top <= lineBounds_bottom && wi.WrapBounds.Bottom >= lineBounds_top)
			{
				WrappingStyle ws = layout.WrappingStyle;

				switch (ws)
				{
					case WrappingStyle.Square:
						if (wi.WrapBounds.Left < lineBounds_right && wi.WrapBounds.Right > lineBounds_left)
						{
							double left = Math.Max(lineBounds.Left, wi.WrapBounds.Left - layout.DistanceFromText.Left);
							double right = Math.Min(lineBounds.Right, wi.WrapBounds.Right + layout.DistanceFromText.Right);

							regions = new Rectangle[] {
							new Rectangle(left, 0, right - left, lineBounds.Height)
						};
						}
						break;
					case WrappingStyle.TopAndBottom:
						// The whole line is blocked, and the wrap side is not consulted.
						return new Rectangle[] { lineBounds };
					case WrappingStyle.Tight:
					case WrappingStyle.Through:
						if (wi.WrapBounds.Left < lineBounds_right && wi.WrapBounds.Right > lineBounds_left)
						{
							_clippper.Clear();
							_clippper.AddPolygon(ToInt64Polygon(new Drawing.Point[] {
							new Drawing.Point(lineBounds_left, lineBounds_top),
							new Drawing.Point(lineBounds_left, lineBounds_bottom),
							new Drawing.Point(lineBounds_right, lineBounds_bottom),
							new Drawing.Point(lineBounds_right, lineBounds_top)
						}), PolyType.ptClip);

							foreach (var polygon in wi.WrapPolygons)
							{
								_clippper.AddPolygon(ToInt64Polygon(polygon), PolyType.ptSubject);
							}

							Paths paths = new Paths();
							// Each resulting polygon becomes one blocked span from its leftmost to
							// its rightmost x, widened by the distances from text and clamped to
							// the line.
							if (_clippper.Execute(ClipType.ctIntersection, paths) && paths.Count > 0)
							{
								regions = new Rectangle[paths.Count];

								for (int i = 0; i < regions.Length; i++)
								{
									List<IntPoint> path = paths[i];

									long pathLeft = path.Min(ip => ip.X);
									long pathRight = path.Max(ip => ip.X);

									double left = Math.Max(lineBounds.Left, (double)pathLeft / ClippperPrecision - layout.DistanceFromText.Left);
									double right = Math.Min(lineBounds.Right, (double)pathRight / ClippperPrecision + layout.DistanceFromText.Right);

									regions[i] = new Rectangle(left, 0, right - left, lineBounds.Height);
								}
							}
						}
						break;
					default:
						throw new InvalidOperationException();
				}
			}
			else
			{
				return null;
			}

			// Left keeps text only to the left of the object: blocked spans are merged and
			// extended to the line's right end, and a line starting at or after the object's left
			// edge is blocked entirely when nothing overlapped. Right mirrors this, and other
			// sides leave the spans as computed.
			switch (layout.WrapSide)
			{
				case WrapSide.Left:
					if (regions == null)
					{
						if (lineBounds_left >= wi.WrapBounds.Left)
						{
							regions = new Rectangle[] { lineBounds };
						}
					}
					else
					{
						double left = regions.Min(region => region.Left);
						regions = new Rectangle[] { new Rectangle(left, 0, lineBounds.Right - left, lineBounds.Height) };
					}
					break;
				case WrapSide.Right:
					if (regions == null)
					{
						if (lineBounds_right <= wi.WrapBounds.Right)
						{
							regions = new Rectangle[] { lineBounds };
						}
					}
					else
					{
						double right = regions.Max(region => region.Right);
						regions = new Rectangle[] { new Rectangle(lineBounds.Left, 0, right - lineBounds.Left, lineBounds.Height) };
					}
					break;
			}

			return regions;
		}

		/// <summary>
		/// Regions match only if their count and order agree with the line's existing children,
		/// each of which is cast to TextRegion.
		/// </summary>
		bool CompareRegions(TextLine line, List<Rectangle> regions)
		{
			if (regions.Count != line.ChildFrames.Count())
			{
				return false;
			}

			int i = 0;
			foreach (var child in line.ChildFrames)
			{
				if (((TextRegion)child).Bounds != regions[i])
				{
					return false;
				}
				i++;
			}

			return true;
		}

		/// <summary>
		/// Line bounds are in page coordinates. A line that is the master fragment is extended
		/// upward by its paragraph's top margin, so objects in that margin also clip it, and
		/// lineGap is removed from the bottom.
		/// </summary>
		public WrapResult Wrap(TextLine line, double lineGap)
		{
			if (this.Count == 0)
			{
				return WrapResult.Primary;
			}

			Rectangle lineBounds = line.GetRelativeBounds(rt => rt is Page);
			if (line.IsMasterFragment)
			{
				var p = (ParagraphFrame)line.Parent;
				lineBounds = new Rectangle(lineBounds.Left, lineBounds.Top - p.Margins.Top, lineBounds.Width, lineBounds.Height + p.Margins.Top);
			}
			lineBounds = new Rectangle(lineBounds.Left, lineBounds.Top, lineBounds.Width, lineBounds.Height - lineGap);

			List<Rectangle> clipRects = new List<Rectangle>();

			foreach (var wrapingKeyValue in this)
			{
				if (wrapingKeyValue.Value.State != AnchorState.Rejected)
				{
					Rectangle[] rects = CalcClipRegions(lineBounds, wrapingKeyValue.Value, wrapingKeyValue.Key);
					if (rects != null)
					{
						clipRects.AddRange(rects);
					}
				}
			}

			List<Rectangle> newTextRegions = new List<Rectangle>();
			if (clipRects.Count > 0)
			{
				// After sorting by left, a span whose right edge does not pass the previous span's
				// lies inside it and is dropped. i is stepped back so the next span is compared
				// with the same predecessor.
				clipRects.Sort((r1, r2) => r1.Left.CompareTo(r2.Left));
				for (int i = 1; i < clipRects.Count; i++)
				{
					if (clipRects[i - 1].Right >= clipRects[i].Right)
					{
						clipRects.RemoveAt(i--);
					}
				}

				// clip lineBounds
				if (clipRects[0].Left - lineBounds.Left >= TwipRounding)
				{
					newTextRegions.Add(new Rectangle(0, 0, clipRects[0].Left - lineBounds.Left, lineBounds.Height));
				}

				// New regions are offsets from the line's left. Example: a line from 100 to 500
				// with spans 150..250, 200..300 and 350..400 gives regions at 0 with width 50, at
				// 200 with width 50 and at 300 with width 100. The overlap between the first two
				// spans yields a negative gap and no region.
				int regionCount = clipRects.Count;

				for (int i = 0; i < regionCount - 1; i++)
				{
					double clipWidth = clipRects[i + 1].Left - clipRects[i].Right;
					if (clipWidth >= TwipRounding)
					{
						newTextRegions.Add(new Rectangle(clipRects[i].Right - lineBounds.Left, 0, clipWidth, lineBounds.Height));
					}
				}

				if (lineBounds.Right - clipRects[regionCount - 1].Right >= TwipRounding)
				{
					newTextRegions.Add(new Rectangle(clipRects[regionCount - 1].Right - lineBounds.Left, 0, lineBounds.Right - clipRects[regionCount - 1].Right, lineBounds.Height));
				}
			}
			else
			{
				return WrapResult.Primary;
			}

			if (CompareRegions(line, newTextRegions))
			{
				return WrapResult.None;
			}
			else
			{
				// The line's children are replaced by one new TextRegion per free gap.
				line.Clear();
				foreach (var region in newTextRegions)
				{
					var newTextRegion = new TextRegion(line);
					newTextRegion.Bounds = region;
					line.AddChild(newTextRegion);
				}
				return WrapResult.Updated;
			}
		}

		/// <summary>
		/// Moves the table down below the lowest floating table above it that it overlaps; the
		/// overlap test grows that table's band by its distance from text. Tables nested in other
		/// tables are ignored. Returns true when the table was moved and must be laid out again.
		/// </summary>
		public bool WrapTable(TableFrame tableFrame)
		{
			double shift = 0;
			Rectangle bounds = tableFrame.GetRelativeBounds(parent => parent is Page);
			foreach (KeyValuePair<IWraping, TextWrapItem> item in this)
			{
				Table table = item.Key as Table;
				if (item.Value.State == AnchorState.Rejected || table == null || table.Ancestors(false).Any(e => e is Table))
					continue;

				// Example: a table top of 200 and a floating table's distance below of 10 give a
				// top of 190. If that floating table's wrap bounds end at 250, shift is 60 and the
				// table's top moves to 260, which is 10 below the floating table.
				double top = bounds.Top - item.Key.DistanceFromText.Bottom;
				double bottom = bounds.Bottom + item.Key.DistanceFromText.Top;
				Rectangle wrap = item.Value.WrapBounds;
				if (wrap.Top <= bottom && wrap.Bottom >= top && wrap.Left <= bounds.Right && wrap.Right >= bounds.Left)
					shift = Math.Max(shift, wrap.Bottom - top);
			}
			if (shift <= 0)
				return false;

			tableFrame.Bounds = new Rectangle(tableFrame.Bounds.Left, tableFrame.Bounds.Top + shift, tableFrame.Bounds.Width, tableFrame.Bounds.Height);
			return true;
		}

		/// <summary>
		/// Shares the same TextWrapItem instances with source; Dictionary.Add throws if a key is
		/// already present.
		/// </summary>
		public void AddFrom(TextWrapping source)
		{
			foreach (KeyValuePair<IWraping, TextWrapItem> wrapingItem in source)
			{
				this.Add(wrapingItem.Key, wrapingItem.Value);
			}
		}
	}
}
