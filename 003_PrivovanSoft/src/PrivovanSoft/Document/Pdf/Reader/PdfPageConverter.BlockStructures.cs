/*
 * Builds the nested layout model that the page converter fills from PDF content. CBlock and its
 * text subclasses keep ordered child frames: chunks make up lines, lines make up paragraphs, and
 * the blocks offer region search, sorting and compatibility tests for merging. Polygons split
 * their sides into axis-aligned COrthoLine segments with CreateOrthoLines. CTableEdge gathers the
 * segments that share one position and turns them into CCellBorder values or fill-polygon sets.
 * CTable keeps rows of CTableCell whose borders and merged regions are shared objects between
 * neighbouring cells. VCompatibilityWith reads the gap arrays, so ComputeGaps must run first on
 * the block it is called on.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.IO.Compression;
using System.Linq;

using PrivovanSoft.Document;
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.Document.Tables;

namespace PrivovanSoft.Document.Pdf.Reader
{
    internal partial class PdfPageConverter : IRenderListener
    {
        #region [Class_Structures]

        protected partial class CBlock : CFrame {
			#region [Public_methods]
			
			/// <summary>
			/// Returns how many children fall in the z-order range [above, beyond) and inside rect
			/// on both axes. On the vertical axis an item passes when its inner span lies between
			/// rect.Bottom and rect.Top. With tb_allowcross it also passes when it overlaps and the
			/// overlap is at least tb_crossfactor of its inner height. Example: InnerTop 20,
			/// InnerBottom 10, rect.Top 15, rect.Bottom 5 gives (15-10)/10 = 0.5. The horizontal
			/// axis works the same way with Left/Right, Width and lr_crossfactor. A null list is
			/// replaced by a local one, so only the count reaches the caller.
			/// </summary>
			public int FindItems2(List<CFrame> found, uint above, uint beyond, RectangleF rect, bool tb_allowcross, bool lr_allowcross, float tb_crossfactor, float lr_crossfactor)
            {
                if (found == null)
                {
                    found = new List<CFrame>();
                }
                else
                {
                    // Reusing the caller's list means results from an earlier search are dropped
                    // first.
                    found.Clear();
                }

                foreach (CFrame item in list)
                {
                    if (item.ZOrder >= above && item.ZOrder < beyond &&
                        ((tb_allowcross && item.InnerTop > rect.Bottom && item.InnerBottom < rect.Top &&
                        (Math.Min(item.InnerTop, rect.Top) - Math.Max(item.InnerBottom, rect.Bottom)) / (item.InnerTop - item.InnerBottom) >= tb_crossfactor) ||
                        (item.InnerTop <= rect.Top && item.InnerBottom >= rect.Bottom)) &&
                        ((lr_allowcross && item.Left < rect.Right && item.Right > rect.Left &&
                        (Math.Min(item.Right, rect.Right) - Math.Max(item.Left, rect.Left)) / item.Width >= lr_crossfactor) ||
                        (item.Left >= rect.Left && item.Right <= rect.Right)))
                    {
                        found.Add(item);
                    }
                }

                return found.Count;
            }

            /// <summary>
            /// Searches the full z-order range; since beyond is exclusive, an item with ZOrder
            /// equal to uint.MaxValue is still left out.
            /// </summary>
            public int FindItems2(List<CFrame> found, RectangleF rect, bool tb_allowcross, bool lr_allowcross, float tb_crossfactor, float lr_crossfactor)
            {
                return FindItems2(found, 0, uint.MaxValue, rect, tb_allowcross, lr_allowcross, tb_crossfactor, lr_crossfactor);
            }

            /// <summary>
            /// List.Remove drops only the first occurrence of each item and skips items that are
            /// absent; bounds are not recomputed here, unlike Clear.
            /// </summary>
            public void RemoveItems(List<CFrame> items)
            {
                foreach (CFrame item in items)
                {
                    list.Remove(item);
                }
            }

			/// <summary>
			/// Uses FindItems with the same crossing flag for both axes; removal happens only when
			/// the search returns a positive count.
			/// </summary>
			public void RemoveItems(uint above, uint beyond, RectangleF rect, bool allowcross)
			{
				List<CFrame> found = new List<CFrame>();
				if (FindItems(found, above, beyond, rect, allowcross, allowcross) > 0) RemoveItems(found);
			}

			public void Clear()
			{
				list.Clear();
				// Bounds are recomputed so they match the now empty child list.
				ComputeBounds();
			}

			/// <summary>
			/// Refreshes each child's Area before adding it, so the sum is current; overlapping
			/// children are counted more than once.
			/// </summary>
			public float GetItemsArea()
			{
				float area = 0;
				foreach (CFrame item in list)
				{
					item.ComputeArea();
					area += item.Area;
				}
				return area;
			}

			/// <summary>
			/// Walks up the parent chain recursively and returns the nearest ancestor with the
			/// given order; the block itself is not tested, and the root yields null.
			/// </summary>
			public CBlock GetParentByOrder(EOrder order)
			{
				if (parent == null) return null;
				if (parent.order == order) return parent;
				return parent.GetParentByOrder(order);
			}

			/// <summary>
			/// Each sort reorders the child list in place with the named comparer; later
			/// index-based code such as ComputeGaps depends on the chosen order.
			/// </summary>
			public void SortByVertically(bool ascending)
			{
                if (ascending) list.Sort(VertComparerA);
                else list.Sort(VertComparerD);
			}

            public void SortByHorizontally(bool ascending)
			{
                if (ascending) list.Sort(HorizComparerA);
                else list.Sort(HorizComparerD);
			}

            public void SortByHorizontallyR(bool ascending)
            {
                if (ascending) list.Sort(HorizRComparerA);
                else list.Sort(HorizRComparerD);
            }

            public void SortByArea()
            {
                list.Sort(AreaComparer);
            }

            public void SortByWidth()
            {
                list.Sort(WidthComparer);
            }

            public void SortByHeight()
            {
                list.Sort(HeightComparer);
            }

            public void SortByZOrder()
            {
                list.Sort(ZOrderComparer);
            }
			
			#endregion

			#region [Constructors]
			
			/// <summary>
			/// The order is derived from the block type, so GetParentByOrder and the compatibility
			/// tests follow the type given here.
			/// </summary>
			public CBlock(CBlock parent, EBlockType type)
			{
				this.parent = parent;
				this.type = type;
				this.order = TypeToOrder(type);
				list = new List<CFrame>();
			}

			public CBlock() : this(null, EBlockType.Unknown)
			{
			}

			#endregion
		}

		/// <summary>
		/// Text container with a representative baseline (NaN until set) and an optional array of
		/// horizontal gaps between its children.
		/// </summary>
		protected class CTextBlock : CBlock
		{
			#region Public members

			public float baseline;

			#endregion

			#region Private members
			
			/// <summary>
			/// One row per gap, holding [start, end]. Row 0 runs from the parent's left edge to the
			/// first child, and the last row runs from the last child to the parent's right edge.
			/// The array stays null until ComputeGaps runs.
			/// </summary>
			float[,] gaps;

			/// <summary>
			/// Compares chunks by Baseline and text blocks by baseline; any mixed pair counts as
			/// equal.
			/// </summary>
			static int BaselineComparer(CFrame frame1, CFrame frame2)
			{
				if (frame1 is CChunk && frame2 is CChunk)
				{
					return ((frame1 as CChunk).Baseline.CompareTo((frame2 as CChunk).Baseline));
				} else if (frame1 is CTextBlock && frame2 is CTextBlock)
				{
					float baseline1 = (frame1 as CTextBlock).baseline;
					float baseline2 = (frame2 as CTextBlock).baseline;
					return (baseline1.CompareTo(baseline2));
				} else
				{
					return 0;
				}
			}

			/// <summary>
			/// The arguments are swapped, so lines with more non-space characters sort first;
			/// non-line pairs count as equal.
			/// </summary>
			static int CharNumberComparer(CFrame frame1, CFrame frame2)
			{
				if (frame1 is CTextLine && frame2 is CTextLine)
				{
					int Number1 = (frame1 as CTextLine).CharNumber;
					int Number2 = (frame2 as CTextLine).CharNumber;
					return (Number2.CompareTo(Number1));
				} else
				{
					return 0;
				}
			}

			/// <summary>
			/// With gaps, returns the overlap width of [begin, end] with the first gap it touches
			/// and that gap's index. Without gaps it returns the larger part of [begin, end] lying
			/// outside Left..Right, with index -1. Example: Left 100, Right 200, begin 50, end 120
			/// gives leftgap 50 and rightgap -80, so the result is 50. If no gap overlaps, the
			/// result is 0 with index -1.
			/// </summary>
			float FindGap(float begin, float end, out int gap)
			{
				if (gaps != null)
				{
					int count = gaps.GetLength(0);
					for (int i = 0; i < count; i++)
					{
						if (begin < gaps[i, 1] && end > gaps[i, 0])
						{
							gap = i;
							return Math.Min(end, gaps[i, 1]) - Math.Max(begin, gaps[i, 0]);
						}
					}
				} else
				{
					gap = -1;
					float leftgap = Math.Min(Left, end) - begin;
					float rightgap = end - Math.Max(Right, begin);
					return Math.Max(leftgap, rightgap);
				}
				gap = -1;
				return 0;
			}

			#endregion

			#region Public methods
			
			/// <summary>
			/// Needs at least one child and uses list order, so children should already be sorted
			/// left to right. Example: parent 0..300 with children [10,50] and [70,120] gives gaps
			/// [0,10], [50,70] and [120,300].
			/// </summary>
			public void ComputeGaps()
			{
				gaps = new float[list.Count+1, 2];
				gaps[0, 0] = parent != null ? parent.Left : Left;
				gaps[list.Count, 1] = parent != null ? parent.Right : Right;
				gaps[0, 1] = list[0].Left;
				gaps[list.Count, 0] = list[list.Count-1].Right;
				for (int i = 0; i < list.Count-1; i++)
				{
					gaps[i+1, 0] = list[i].Right;
					gaps[i+1, 1] = list[i+1].Left;
				}
			}
			
			/// <summary>
			/// Accepts only a horizontal block paired with a non-vertical one. Each inner gap of
			/// this block must meet a gap of at least minhgap in the other block, and for a
			/// horizontal partner the check also runs the other way. isnotexact stays true only
			/// while every matched gap has the same index on both sides. When it ends false, the
			/// pair is rejected if dist exceeds vmergenotexactdist.
			/// </summary>
			public bool VCompatibilityWith(CTextBlock block, float minhgap, float dist)
			{
                if (this.order != EOrder.Horizontal || block.order == EOrder.Vertical) return false;

				bool isnotexact = true;
				int gapi;
				// The first and last rows are the outer margins, so only the gaps between children
				// are tested.
				for (int i = 1; i < gaps.GetLength(0)-1; i++)
				{
					if (block.FindGap(gaps[i, 0], gaps[i, 1], out gapi) < minhgap) return false;
					isnotexact &= gapi == i;
				}

				if (block.order == EOrder.Horizontal)
				{
					for (int i = 1; i < block.gaps.GetLength(0) - 1; i++)
					{
						if (FindGap(block.gaps[i, 0], block.gaps[i, 1], out gapi) < minhgap) return false;
						isnotexact &= gapi == i;
					}
				} else
				{
					// A partner without columns can never line up index by index.
					isnotexact = false;
				}

				if (!isnotexact && dist > vmergenotexactdist) return false;

				return true;
			}

			/// <summary>
			/// Accepts only a vertical block sharing this block's parent. Each item may vertically
			/// overlap at most one item of the other block, and both items must be text lines. A
			/// second overlap, or an overlap involving a non-line, rejects the pair. Both
			/// directions are checked, so the match is one-to-one.
			/// </summary>
			public bool HCompatibilityWith(CTextBlock block)
			{
				if (this.order != EOrder.Vertical || this.parent != block.parent) return false;

				#region
				foreach (CFrame item in list)
				{
					CFrame found = null;
					foreach (CFrame blkitem in block.list)
					{
						// Overlap uses InnerBottom, which for lines is the lowest baseline, so
						// descenders touching the next line do not count.
						if (blkitem.Top >= item.InnerBottom && blkitem.InnerBottom <= item.Top)
						{
							if (found == null && blkitem is CTextLine && item is CTextLine)
							{
								found = blkitem;
							} else
							{
								return false;
							}
						}
					}
				}

				foreach (CFrame item in block.list)
				{
					CFrame found = null;
					foreach (CFrame blkitem in list)
					{
						if (item.Top >= blkitem.InnerBottom && item.InnerBottom <= blkitem.Top)
						{
							if (found == null && item is CTextLine && blkitem is CTextLine)
							{
								found = blkitem;
							} else
							{
								return false;
							}
						}
					}
				}
				#endregion

				return true;
			}

			public void SortByBaseline()
			{
                list.Sort(BaselineComparer);
			}

			/// <summary>
			/// After this sort the line with the most counted characters is first.
			/// </summary>
			public void SortByCharNumber()
			{
                list.Sort(CharNumberComparer);
			}
			
			#endregion
			
			#region Constructors
			
			public CTextBlock(CBlock parent, EBlockType type) : base(parent, type)
			{
				gaps = null;
				baseline = float.NaN;
			}

			public CTextBlock() : this(null, EBlockType.Unknown)
			{
			}

			#endregion
		}

		/// <summary>
		/// A line whose children are all CChunk; several members cast list items to CChunk
		/// directly.
		/// </summary>
		protected class CTextLine : CTextBlock
		{
			#region Public members
			
			/// <summary>
			/// Lowest chunk baseline, set by ComputeStats and used as InnerBottom.
			/// </summary>
			public float LowerBaseline;
			public float Linespacing;
			/// <summary>
			/// Count of chunks that are not filled spaces, set by ComputeStats.
			/// </summary>
			public int CharNumber;
			public float ExtraSpace;
			public float ExtraWidth;
			
			#endregion

			#region Private members
			
			/// <summary>
			/// Cache for GetTallestChar; only the constructor clears it, so chunks added after the
			/// first call are not considered.
			/// </summary>
			CChunk _tallest;
			
			#endregion

			#region Public methods
			
			/// <summary>
			/// Scans once and caches the result. A chunk replaces the current pick when either its
			/// FontSize or its Linespacing is larger, so a later chunk with smaller font but larger
			/// spacing can win. An empty line yields null.
			/// </summary>
			public CChunk GetTallestChar()
			{
				if (_tallest != null) return _tallest;
				foreach (CChunk item in list)
				{
					if (_tallest == null || item.FontSize > _tallest.FontSize || item.Linespacing > _tallest.Linespacing)
					{
						_tallest = item;
					}
				}
				return _tallest;
			}
			
			#endregion

			#region Public properties
			
			public CChunk LastChar
			{
				// Null when the last child is not a CChunk.
				get {return LastChild as CChunk;}
			}
			
			public CChunk FirstChar
			{
				get {return FirstChild as CChunk;}
			}

			/// <summary>
			/// Measures from the first chunk's left edge to the end of the first word, or returns 0
			/// when the line starts with a filled space. The walk stops before a hyphen, or when
			/// the next chunk lies at least spacewidth times spacefactor away. It ends at a
			/// following filled space's left edge, or at a word-boundary flag. Example with
			/// threshold 1: chunks [10,16], [16.5,22], [25,30] give a 0.5 gap, so the walk
			/// continues. The next gap is 3, so it stops and the result is 22-10=12.
			/// </summary>
			public float GetFirstWordWidth()
			{
				if (FirstChar.IsFilledSpace) return 0;
				float width = FirstChar.Right;
				for (int i = 0; i < list.Count; i++)
				{
					CChunk ch = list[i] as CChunk;
					if (CharUtils.IsHypen((ushort)ch.chunk))
					{
						break;
					}
					width = ch.Right;
					if (i < list.Count-1)
					{
						CChunk nextch = list[i+1] as CChunk;
						// The space width comes from the current chunk's font and size, so the
						// threshold changes along a line of mixed fonts.
						float spacewidth = ch.PdfFont.GetPdfSpaceWidth(ch.FontSize);
						if (nextch.Left - ch.Right < spacewidth * spacefactor)
						{
							if (nextch.IsFilledSpace)
							{
								width = nextch.Left;
								break;
							}
							else if (ch.LastInWord || nextch.FirstInWord)
							{
								break;
							}
						}
						else
						{
							break;
						}
					}
				}
				return width - FirstChar.Left;
			}

			/// <summary>
			/// Returning the lowest baseline keeps descenders out of vertical overlap and
			/// containment tests such as FindItems2 and HCompatibilityWith.
			/// </summary>
			public override float InnerBottom
			{
				get
				{
					return LowerBaseline;
				}
			}
			
			#endregion

			#region Public methods

			/// <summary>
			/// Every child is treated as a CChunk. The block baseline comes from the chunk with the
			/// greatest Height, the first one on ties. An empty line leaves LowerBaseline at
			/// float.MaxValue and baseline unchanged.
			/// </summary>
			public void ComputeStats()
			{
				CharNumber = 0;
				LowerBaseline = float.MaxValue;
				CChunk fsChar = null;
				foreach (CFrame item in list)
				{
					CChunk ch = item as CChunk;
					LowerBaseline = Math.Min(LowerBaseline, ch.Baseline);
					if (fsChar == null || ch.Height > fsChar.Height)
					{
						fsChar = ch;
					}
					if (!ch.IsFilledSpace)
					{
						CharNumber++;
					}
				}
				if (fsChar != null)
				{
					baseline = fsChar.Baseline;
				}
			}
			
			#endregion

			#region Constructors
			
			public CTextLine(CTextBlock parent) : base(parent, EBlockType.Line)
			{
				CharNumber = 0;
				ExtraSpace = ExtraWidth = 0;
				LowerBaseline = 0;
				Linespacing = 0;
				_tallest = null;
			}
			
			#endregion
		}

		protected class CParagraph : CTextBlock
		{
			#region Public members
			
			public float FirstLineIndent;
			public float LeftIndent;
			public float RightIndent;
			public float Linespacing;
            public Alignment Align;
			
			#endregion
			#region Public properties

			public CTextLine FirstLine
			{
				get { return FirstChild as CTextLine; }
			}

			public CTextLine LastLine
			{
				get { return LastChild as CTextLine; }
			}
			
			#endregion
			#region Public methods

			public override void ComputeBounds()
			{
				base.ComputeBounds();
				if (Linespacing > 0)
				{
					for (int i = 0; i < list.Count; i++)
					{
						CTextLine line = list[i] as CTextLine;
						float maxtop = float.MinValue, mintop = float.MaxValue;
						foreach (CChunk ch in line.list)
						{
							float linehtop = ch.Baseline + ch.Ascent;
							float linebottom = linehtop - (ch.Linespacing * this.Linespacing);
							maxtop = Math.Max(maxtop, linehtop);
							mintop = Math.Min(mintop, linebottom);
						}
						if (i == 0)
						{
							Top = maxtop;
							line.Top = maxtop;
							line.Bottom = mintop;
						} else
						{
							line.Top = (list[i-1] as CTextLine).Bottom;
							line.Bottom = line.Top - (maxtop - mintop);
						}
						Bottom = line.Bottom;
					}
				} else if (Linespacing < 0)
				{
					Top = FirstLine.Top;
					Bottom = Top + Linespacing*list.Count;
				}
			}

            internal enum Alignment
            {
                Left = 0,
                Centered = 1,
                Right = 2,
                Justified = 3
            }

			#endregion
			#region Constructors
			
			public CParagraph(CTextBlock parent) : base(parent, EBlockType.Paragraph)
			{
				Linespacing = 0;
				Align = Alignment.Left;
			}
			#endregion
		}

		protected class CWordArt : CTextBlock
		{
			#region [Public_members]

            public int perpendicular;

            #endregion
			#region [Constructors]
			
			public CWordArt() : base(null, EBlockType.WordArt)
			{
				perpendicular = 0;
			}
			#endregion
		}

        /// <summary>
        /// Frame that wraps an image object, which is stored as given and exposed read-only.
        /// </summary>
        protected class CPicture : CFrame
        {
			#region [Private_members]

            System.Drawing.Image picture;

            #endregion

			#region [Public_properties]

            public System.Drawing.Image Picture
            {
                get { return picture; }
            }

            public bool IsOriginalJpeg { get; set; }

            #endregion

			#region [Constructors]
			
			public CPicture(System.Drawing.Image picture)
            {
                this.picture = picture;
            }
			#endregion
		}

        protected class CShapeText : CFrame
        {
			#region [Private_members]

            private Shape _shape;

            #endregion

			#region [Public_properties]

            public Shape Shape
            {
                get { return _shape; }
            }

            #endregion

			#region [Constructors]
			
			public CShapeText(Shape shape)
            {
                this._shape = shape;
            }
			#endregion
		}

		/// <summary>
		/// Axis-aligned segment taken from a polygon side. position is the fixed coordinate,
		/// start..end the span along the axis, and minpos..maxpos the band covered by the stroke
		/// width.
		/// </summary>
		protected class COrthoLine
		{
			#region Public members
			
			public CPolygon polygon;
			public EOrder order;
			public float position;
			public float minpos, maxpos;			//minimum and maximum possible position
			public float start, end;
			
			#endregion
			#region Public properties
			
			public float Width
			{
				get {return (polygon != null ? polygon.linewidth : 0);}
			}
			
			public Color Color
			{
				get {return (polygon != null ? polygon.color : Color.Empty);}
			}
			
			public float Length
			{
				get {return (end-start);}
			}

			public uint ZOrder
			{
				get
				{
					return polygon.ZOrder;
				}
			}
			#endregion
			#region Constructors
			
			/// <summary>
			/// Equal X makes a vertical segment and equal Y a horizontal one, with start and end
			/// sorted ascending. A diagonal side gets order None and keeps position, start and end
			/// at 0. Example: linewidth 2 at position 100 gives band 99..101.
			/// </summary>
			public COrthoLine(CPolygon polygon, PointF p1, PointF p2)
			{
				this.polygon = polygon;
				if (p1.X == p2.X)
				{
					order = EOrder.Vertical;
					position = p1.X;
					if (p1.Y < p2.Y)
					{
						start = p1.Y;
						end = p2.Y;
					} else
					{
						start = p2.Y;
						end = p1.Y;
					}
				} else if (p1.Y == p2.Y)
				{
					order = EOrder.Horizontal;
					position = p1.Y;
					if (p1.X < p2.X)
					{
						start = p1.X;
						end = p2.X;
					} else
					{
						start = p2.X;
						end = p1.X;
					}				
				} else
				{
					order = EOrder.None;
				}
				minpos = position-polygon.linewidth/2;
				maxpos = minpos + polygon.linewidth;
			}

			/// <summary>
			/// Polygon-less line of zero thickness; Width and Color then report 0 and Empty, but
			/// ZOrder needs a polygon.
			/// </summary>
			public COrthoLine(float position, EOrder order)
			{
				polygon = null;
				this.position = minpos = maxpos = position;
				this.order = order;
			}

			#endregion
		}

		/// <summary>
		/// Path shape with stroke style. Orthogonal polygons also keep their sides as COrthoLine
		/// segments for fast table-edge tests.
		/// </summary>
		protected class CPolygon : CFrame
		{
			#region Public members
			
			public List<COrthoLine> ortholines;		//for orthogonal polygons only
			public PointF[] points;

			public bool stroke;
			public Color color;

			public float linewidth;
			public int linecap;
			public int linejoin;
			public bool linedashing;
			public float dashphase;
			public float[] dasharray;
			public float miterlimit;

			public bool orthogonal;
			public bool doubleline;
			#endregion
			#region Public properties
			/// <summary>
			/// Two points, zero height, width under 3 and no dashing; IsSolidVLine is the same test
			/// with zero width.
			/// </summary>
			public bool IsSolidHLine
			{
				get {return (points.Length == 2 && Height == 0 && linewidth < 3 && !linedashing);}
			}

			public bool IsSolidVLine
			{
				get {return (points.Length == 2 && Width == 0 && linewidth < 3 && !linedashing);}
			}

			/// <summary>
			/// Orthogonal, five points and closed, as PointsFromRectangle produces.
			/// </summary>
			public bool IsRectangle
			{
				get {return (orthogonal && points.Length == 5 && points[0] == points[4]);}
			}

            /// <summary>
            /// Number of the sides of the polygon that describe lines.
            /// </summary>
			public int LinesCount
			{
				get { return points.Length - 1; }
			}
			#endregion
			#region Public methods

			/// <summary>
			/// Clears first so repeated calls do not duplicate segments; each consecutive point
			/// pair gives one segment, diagonal ones included with order None.
			/// </summary>
			public void CreateOrthoLines()
			{
				ortholines.Clear();
				for (int i = 0; i < points.Length-1; i++)
				{
					COrthoLine ortholine = new COrthoLine(this, points[i], points[i+1]);
					ortholines.Add(ortholine);
				}
			}

            /// <summary>
            /// Orientation test with cross products. a and c give the sides of p21 and p22 relative
            /// to the first segment, and d and b give the sides of p11 and p12 relative to the
            /// second. A positive product means both points lie on the same side, so there is no
            /// crossing. Zero products, from touching or collinear points, count as intersecting.
            /// </summary>
            bool LinesIntersect(PointF p11, PointF p12, PointF p21, PointF p22)
            {
                float a = (p12.X - p11.X) * (p21.Y - p11.Y) - (p21.X - p11.X) * (p12.Y - p11.Y);
                float c = (p12.X - p11.X) * (p22.Y - p11.Y) - (p22.X - p11.X) * (p12.Y - p11.Y);
                if (a * c > 0)
                {
                    return false;
                }

                float d = (p22.X - p21.X) * (p11.Y - p21.Y) - (p11.X - p21.X) * (p22.Y - p21.Y);
                float b = (p22.X - p21.X) * (p12.Y - p21.Y) - (p12.X - p21.X) * (p22.Y - p21.Y);
                if (d * b > 0)
                {
                    return false;
                }

                return true;
            }

			/// <summary>
			/// Begins with the overload that checks bounds with tolerance. For two orthogonal
			/// polygons, line comes from this polygon and thisline from the argument. Parallel
			/// segments match when positions differ by less than roundrange and spans overlap;
			/// perpendicular ones match when they cross within the tolerance. Example: y=100 over x
			/// 0..50 and x=50.5 over y 100..200 with roundrange 1 match. Other polygons use the
			/// exact segment test.
			/// </summary>
			public bool IntersectWith(CPolygon polygon, float roundrange)
			{
				if (!IntersectWith(polygon.Bounds, roundrange)) return false;

				if (polygon.orthogonal && orthogonal)
				{
					foreach (COrthoLine line in ortholines)
					{
						float linestart = line.start - roundrange;
						float lineend = line.end + roundrange;
						foreach (COrthoLine thisline in polygon.ortholines)
						{
							if (line.order == thisline.order)
							{
								if (Math.Abs(line.position-thisline.position) < roundrange && lineend > thisline.start && linestart < thisline.end)
								{
									return true;
								}
							} else
							{
								if (thisline.position > linestart && thisline.position < lineend &&
									line.position > thisline.start-roundrange && line.position < thisline.end+roundrange)
								return true;
							}
						}
					}
				} else
				{
					for (int i = 0; i < points.Length-1; i++)
					{
						for (int j = 0; j < polygon.points.Length-1; j++)
						{
							if (LinesIntersect(points[i], points[i+1], polygon.points[j], polygon.points[j+1])) return true;
						}
					}
				}
				return false;
			}

			/// <summary>
			/// Each list item is cast to CPolygon, so any other frame type throws; an empty list
			/// returns false.
			/// </summary>
			public bool IntersectWith(List<CFrame> polygons, float roundrange)
			{
				foreach (CPolygon polygon in polygons)
				{
					if (IntersectWith(polygon, roundrange))
					{
						return true;
					}
				}
				return false;
			}

			/// <summary>
			/// Builds a closed ring from the bottom-left corner through top-left, top-right and
			/// bottom-right. It marks the polygon orthogonal and rebuilds its segments; bounds are
			/// not recomputed here.
			/// </summary>
			public void PointsFromRectangle(RectangleF rect)
			{
				points = new PointF[5];
				points[0] = new PointF(rect.Left, rect.Bottom);
				points[1] = new PointF(rect.Left, rect.Top);
				points[2] = new PointF(rect.Right, rect.Top);
				points[3] = new PointF(rect.Right, rect.Bottom);
				points[4] = points[0];
				orthogonal = true;
				CreateOrthoLines();
			}

			/// <summary>
			/// Cloning gives this polygon its own point array; segments are rebuilt only for
			/// orthogonal sources, otherwise ortholines keeps its previous content.
			/// </summary>
			public void PointsFromPolygon(CPolygon polygon)
			{
				points = (PointF[])polygon.points.Clone();
				orthogonal = polygon.orthogonal;
				if (orthogonal) CreateOrthoLines();
			}
			
			/// <summary>
			/// Right and Top start at 0 rather than at the minimum float, so they never come out
			/// below 0; the area is refreshed from the new bounds.
			/// </summary>
			public override void ComputeBounds()
			{
				Left = float.MaxValue;
				Bottom = float.MaxValue;
				Right = 0;
				Top = 0;
				for (int i = 0; i < points.Length; i++)
				{
					Left = Math.Min(Left, points[i].X);
					Bottom = Math.Min(Bottom, points[i].Y);
					Right = Math.Max(Right, points[i].X);
					Top = Math.Max(Top, points[i].Y);
				}
				ComputeArea();
			}
			
			#endregion

			#region Constructors
			
			public CPolygon()
			{
				ortholines = new List<COrthoLine>();
				linedashing = false;
				dashphase = 0;
				dasharray = null;
				linecap = 0;
				linejoin = 0;
				miterlimit = 0;
				ZOrder = 0;
				orthogonal = false;
				stroke = true;
				doubleline = false;
			}

			/// <summary>
			/// Copies stroke style and z-order but not points or segments; dasharray is cloned only
			/// when dashing is on, so a dashed source needs a non-null array.
			/// </summary>
			public CPolygon(CPolygon polygon) : this()
			{
				stroke = polygon.stroke;
				color = polygon.color;
				linewidth = polygon.linewidth;
				linecap = polygon.linecap;
				linejoin = polygon.linejoin;
				linedashing = polygon.linedashing;
				if (linedashing)
				{
					dashphase = polygon.dashphase;
					dasharray = (float[])polygon.dasharray.Clone();
				}
				miterlimit = polygon.miterlimit;
				doubleline = polygon.doubleline;
				ZOrder = polygon.ZOrder;
			}
			#endregion
		}

        /// <summary>
        /// Border of one table cell side; an empty color marks a virtual placeholder border.
        /// </summary>
        protected class CCellBorder
        {
            public Color color;
            public bool doubleline;
            
            public int width_tw;
            public float width_pt;

            /// <summary>
            /// Equality compares color, twip width and double-line flag; width_pt is ignored, so
            /// widths that truncate to the same twips compare equal.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (obj == this) return true;
                if (obj is CCellBorder)
                {
                    CCellBorder border = obj as CCellBorder;
                    return border.color == color && border.width_tw == width_tw && border.doubleline == doubleline;
                }
                return false;
            }

            public override int GetHashCode()
            {
                return base.GetHashCode();
            }

            public bool IsVirtual
            {
                get
                {
                    return color.IsEmpty;
                }
            }

            public void SetVirtual()
            {
                color = Color.Empty;
                width_pt = 0;
                width_tw = 0;
                doubleline = false;
            }

            /// <summary>
            /// The twip width is linewidth scaled by CharAutoSpacingPercent and truncated toward
            /// zero.
            /// </summary>
            public CCellBorder(Color color, float linewidth, bool doubleline)
            {
                this.color = color;
                width_pt = linewidth;
                width_tw = (int)(linewidth * CharAutoSpacingPercent);
                this.doubleline = doubleline;
            }

            public CCellBorder()
            {
                SetVirtual();
            }
        }

        /// <summary>
        /// Collects the segments lying on one table grid line and derives borders and fill changes
        /// for any span along it; width is the widest segment added.
        /// </summary>
        private class CTableEdge
        {
            List<COrthoLine> lines;
            public float width;
            public EOrder order;
            public float position;

            public void AddLine(COrthoLine line)
            {
                lines.Add(line);
                width = Math.Max(width, line.Width);
            }

            /// <summary>
            /// For each unstroked polygon whose segment covers enough of [start, end], either
            /// ortholineroundrange or 10% of the span, membership in fillpolygons is toggled. A
            /// polygon matched an even number of times ends up absent.
            /// </summary>
            public void UpdateFillPolygons(List<CPolygon> fillpolygons, float start, float end)
            {
                foreach (COrthoLine line in lines)
                {
                    if (!line.polygon.stroke && line.start < end && line.end > start)
                    {
                        float length = Math.Min(end, line.end) - Math.Max(start, line.start);
                        if (length >= ortholineroundrange || length / (end - start) >= 0.1f)
                        {
                            if (fillpolygons.Contains(line.polygon))
                            {
                                fillpolygons.Remove(line.polygon);
                            }
                            else
                            {
                                fillpolygons.Add(line.polygon);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Among stroked segments that overlap both the span and the band [minpos, maxpos],
            /// picks the one with the widest band overlap. Its length must reach min(span,
            /// ortholineroundrange). The pick is returned only when it covers the whole band.
            /// Example: band 10..12 with a segment band of 9..13 returns it, and one of 11..13
            /// returns null.
            /// </summary>
            public COrthoLine GetWideOrthoLine(float start, float end, float minpos, float maxpos)
            {
                COrthoLine found = null;
                float fpos = 0;

                foreach (COrthoLine line in lines)
                {
                    if (line.polygon.stroke && line.start < end && line.end > start && line.minpos < maxpos && line.maxpos > minpos)
                    {
                        float length = Math.Min(end, line.end) - Math.Max(start, line.start);
                        float width = Math.Min(maxpos, line.maxpos) - Math.Max(minpos, line.minpos);
                        if (length >= Math.Min(end-start, ortholineroundrange) && width > fpos)
                        {
                            found = line;
                            fpos = width;
                        }
                    }
                }
                if (fpos >= maxpos - minpos)
                {
                    return found;
                } else
                {
                    return null;
                }
            }

            /// <summary>
            /// Considers colored segments over the span whose color differs from backColor. A
            /// stroked segment replaces an unstroked pick. Among stroked segments the higher ZOrder
            /// wins, and a gap of at least dbllineminwhitespace between two of them sets
            /// doubleline. Coverage is the hull min..max and must reach min(span,
            /// ortholineroundrange). A double line gets half the chosen width.
            /// </summary>
            public CCellBorder GetCellBorder(float start, float end, Color backColor)
            {
                COrthoLine found = null;
                bool doubleline = false;
                float min = float.MaxValue, max = float.MinValue;

                foreach (COrthoLine line in lines)
                {
                    if (line.start < end && line.end > start)
                    {
                        if (!line.Color.IsEmpty && line.Color != backColor)
                        {
                            min = Math.Min(min, Math.Max(line.start, start));
                            max = Math.Max(max, Math.Min(line.end, end));
                            if (found == null)
                            {
                                found = line;
                            }
                            else
                            {
                                if (line.polygon.stroke)
                                {
                                    if (!found.polygon.stroke)
                                    {
                                        found = line;
                                    } 
                                    else
                                    {
                                        float space = 0;
                                        // For horizontal edges the current pick is expected above
                                        // the new segment, and for vertical edges to its left; a
                                        // negative space never sets doubleline.
                                        if (order == EOrder.Horizontal)
                                        {
                                            space = found.minpos - line.maxpos;
                                        } else
                                        {
                                            space = line.minpos - found.maxpos;
                                        }
                                        doubleline |= space >= dbllineminwhitespace;

                                        if (found.ZOrder < line.ZOrder)
                                        {
                                            found = line;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                if (found != null && max - min >= Math.Min(end-start, ortholineroundrange))
                {
                    return new CCellBorder(found.Color, doubleline ? found.Width / 2 : found.Width, doubleline);
                }
                return null;
            }

            public CTableEdge(float position, EOrder order)
            {
                lines = new List<COrthoLine>();
                this.position = position;
                this.order = order;
                width = 0;
            }
        }

		/// <summary>
		/// Table region carrying its own borders, fill, text flow and content; IsStartCell compares
		/// sr and sc with a cell's row and column.
		/// </summary>
		protected class CMergedRegion : CFrame
        {
            public CCellBorder brdleft, brdtop, brdright, brdbottom;
            public int sr, sc;
            public int mr, mc;
            public TextDirection textflow;
            public Color fillcolor;

            public CTextBlock text;

            public bool IsEmpty
            {
                get
                {
                    return text == null;
                }
            }

            /// <summary>
            /// Widens left and right by half the side border widths and moves the bottom by the
            /// full bottom width; the top is unchanged. Example: Left 100 with a 2 pt left border
            /// gives 99.
            /// </summary>
            public RectangleF OuterBounds
            {
                get
                {
                    float Left = this.brdleft == null ? this.Left : this.Left - this.brdleft.width_pt / 2;
                    float Right = this.brdright == null ? this.Right : this.Right + this.brdright.width_pt / 2;
                    float bottom = this.brdbottom == null ? this.Bottom : this.Bottom - this.brdbottom.width_pt;
                    return new RectangleF(Left, this.Top, Right - Left, bottom - Top);
                }
            }

            /// <summary>
            /// TopToBottom maps to 270, BottomToTop to 90, and any other direction to 0.
            /// </summary>
            public int TextAngle
            {
                get
                {
                    switch (textflow)
                    {
                        case TextDirection.TopToBottom: return 270;

                        case TextDirection.BottomToTop: return 90;

                        default: return 0;
                    }
                }
            }

            public CMergedRegion()
            {
                textflow = TextDirection.LeftToRight;
                mr = mc = 1;
                fillcolor = Color.Empty;
            }
        }

        /// <summary>
        /// Grid cell; region is shared by all cells that belong to the same merged region.
        /// </summary>
        protected class CTableCell
        {
            public CCellBorder brdleft, brdtop, brdright, brdbottom;
            public Color fillcolor;
            public uint fillorder;
            public float width;

            public CMergedRegion region;

            public CTableCell()
            {
                fillcolor = Color.Empty;
                fillorder = 0;
            }
        }

        /// <summary>
        /// Row with a fixed number of new cells; RemoveCol shifts later column indices left by one.
        /// </summary>
        protected class CTableRow
        {
            List<CTableCell> cells;

            public float height;

            public int ColCount
            {
                get
                {
                    return cells.Count;
                }
            }

            public void RemoveCol(int col)
            {
                cells.RemoveAt(col);
            }

            public CTableCell this[int index]
            {
                get
                {
                    return cells[index];
                }
            }

            public CTableRow(int col)
            {
                cells = new List<CTableCell>();
                for (int i = 0; i < col; i++)
                {
                    cells.Add(new CTableCell());
                }
            }
        }

        protected partial class CTable : CFrame
        {
            /// <summary>
            /// Rows are expected to share one column count, since ColCount reads only the first
            /// row.
            /// </summary>
            CBlock nestedtables;
            List<CTableRow> rows;
            CBlock mergedregions;

            public int RowCount
            {
                get
                {
                    return rows.Count;
                }
            }

            public int ColCount
            {
                get 
                {
                    if (RowCount > 0) return rows[0].ColCount;
                    return 0;
                }
            }

            public CTableCell this[int row, int col]
            {
                get
                {
                    return rows[row][col];
                }
            }

            public CTableRow GetRow(int index)
            {
                return rows[index];
            }

            /// <summary>
            /// True only for the cell where its merged region is anchored; other cells of that
            /// region, and cells with no region, return false.
            /// </summary>
            public bool IsStartCell(int row, int col)
            {
                CMergedRegion region = this[row, col].region;
                if (region == null || region.sr != row || region.sc != col) return false;
                return true;
            }

            /// <summary>
            /// Puts one shared virtual border under cell (r,c) and over (r+1,c), then steps left
            /// until both cells just handled have left borders. It returns at once when a bottom
            /// border already exists. Row r+1 must exist, and a column with both left borders must
            /// be reached before c drops below 0.
            /// </summary>
            public void SetLVBorder(int r, int c)
            {
                CCellBorder border = new CCellBorder();
                CTableCell cell, cell2;
                do
                {
                    cell = this[r, c];
                    cell2 = this[r + 1, c];
                    if (cell.brdbottom != null) return;
                    cell.brdbottom = cell2.brdtop = border;
                    --c;
                } while (cell.brdleft == null || cell2.brdleft == null);
            }

            /// <summary>
            /// Mirror of SetLVBorder stepping right until both cells have right borders.
            /// </summary>
            public void SetRVBorder(int r, int c)
            {
                CCellBorder border = new CCellBorder();
                CTableCell cell, cell2;
                do
                {
                    cell = this[r, c]; cell2 = this[r + 1, c];
                    if (cell.brdbottom != null) return;
                    cell.brdbottom = cell2.brdtop = border;
                    ++c;
                } while (cell.brdright == null || cell2.brdright == null);
            }

            /// <summary>
            /// Puts one shared virtual border between (r,c) and (r,c+1), then steps upward until
            /// both cells have top borders, stopping early at an existing right border.
            /// </summary>
            public void SetTVBorder(int r, int c)
            {
                CCellBorder border = new CCellBorder();
                CTableCell cell, cell2;
                do
                {
                    cell = this[r, c];
                    cell2 = this[r, c + 1];
                    if (cell.brdright != null) return;
                    cell.brdright = cell2.brdleft = border;
                    --r;
                } while (cell.brdtop == null || cell2.brdtop == null);
            }
        }

		#endregion
    }
}
