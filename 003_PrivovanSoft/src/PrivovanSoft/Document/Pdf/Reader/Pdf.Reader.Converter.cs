/*
 * Turns PDF page content events into a layout tree of frames for later conversion into document
 * content. Text glyphs become CChunk frames, which go into one of three text blocks (0, 90 or 270
 * degrees relative to page rotation) or into per-line CWordArt blocks for other angles. Vector
 * path operators build a shared GraphicsPath that the stroke, fill and clip helpers consume.
 * Images and shadings become pictures and pattern polygons. Every emitted item takes the next
 * value of zordercounter, which Reset sets back to 1 before each page, so z-order follows drawing
 * order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Security.Cryptography.X509Certificates;
using System.Linq;

namespace PrivovanSoft.Document.Pdf.Reader
{
	internal partial class PdfPageConverter : IRenderListener{
		/// <summary>
		/// Rectangle in PDF-style coordinates where Top is above Bottom, so Height is Top minus
		/// Bottom and is positive for a well-formed frame. ZOrder holds the highest drawing index
		/// of the frame's content and MZorder the lowest.
		/// </summary>
		protected abstract class CFrame{
			public float Left, Top, Right, Bottom;
			public float Area;
			public UInt32 ZOrder, MZorder;
			public int Angle;
			
			public virtual float InnerTop{get{return Top;}}
			public virtual float InnerBottom{get{return Bottom;}}
			
			public RectangleF Bounds{
				// The rectangle's height is Bottom minus Top, which is negative, so the
				// RectangleF's Top is the frame's top and its Bottom is the frame's bottom. The
				// search methods below rely on this convention.
				get { return new RectangleF(Left, Top, Right - Left, Bottom - Top); }
				set {
					Left = value.Left;
					Top = value.Top;
					Right = value.Right;
					Bottom = value.Bottom;
				}
			}
			
			public virtual void ComputeBounds(){
			}
			
			/// <summary>
			/// Area is only refreshed when this is called; it is not kept in step with later edits
			/// to the edges.
			/// </summary>
			public virtual void ComputeArea(){
				Area = this.Width * this.Height;
			}
			
			/// <summary>
			/// Overlap test in the same upward-growing convention, widened by roundrange on every
			/// side. Example: a frame from Bottom 100 to Top 110 and a rect from Bottom 111 up to
			/// Top 120 overlap with roundrange 2, because 111 - 2 &lt;= 110.
			/// </summary>
			public bool IntersectWith(RectangleF rect, float roundrange){
				return rect.Top + roundrange >= this.Bottom
					&& rect.Bottom - roundrange <= this.Top
					&& rect.Left - roundrange <= this.Right
					&& rect.Right + roundrange >= this.Left;
			}
			
			/// <summary>
			/// Union of the two frames, with the height again negative (lower bottom minus higher
			/// top), so the result can be fed back into Bounds.
			/// </summary>
			public RectangleF BoundsWith(CFrame frame){
				float x = Math.Min(Left, frame.Left);
				float y = Math.Max(Top, frame.Top);
				float cx = Math.Max(Right, frame.Right) - x;
				float cy = Math.Min(Bottom, frame.Bottom) - y;
				return new RectangleF(x, y, cx, cy);
			}
			
			public float Height{get{return Top - Bottom;}}
			public float Width{get{return Right - Left;}}
		}
		
		/// <summary>
		/// One rendered glyph. chunk packs the character code: 0 marks filled space, and a nonzero
		/// upper 16 bits marks a surrogate pair that ToString expands.
		/// </summary>
		protected class CChunk : CFrame{
			public int chunk;
			public PdfDocumentFont PdfFont;
			public bool IsFilledSpace{get {return chunk==0;}}
			public bool LastInWord;
			public bool FirstInWord;
			public bool IsSurrogatePair{get{return ((chunk >> 16) & 0xffff) != 0;}}
			public float FontSize;
			public float ScaleX;
			public Color ForeColor;
			public UnderlineType Underline;
			public bool Strikeout;
			public bool Shadow;
			public bool ForceBold;
			public bool Outline;
			public float Ascent, XLine, Baseline, Descent, Linespacing;
			
			public URIAction Uri;
			public CChunk() : base(){
				this.LastInWord = false;
				this.FirstInWord = false;
				
				this.Underline = UnderlineType.None;
				this.Strikeout = false;
				this.Shadow = false;
				this.ForceBold = false;
				this.Outline = false;
				this.Uri = null;
				this.ScaleX = 1;
			}
			/// <summary>
			/// Copies font and vertical metrics but not the character, colour, horizontal extent or
			/// decorations. The result is a template on the same line, to be filled with a new
			/// glyph.
			/// </summary>
			public CChunk(CChunk chunk) : this(){
				this.PdfFont = chunk.PdfFont;
				this.FontSize = chunk.FontSize;
				this.ScaleX = chunk.ScaleX;
				this.Ascent = chunk.Ascent;
				this.XLine = chunk.XLine;
				this.Baseline = chunk.Baseline;
				this.Descent = chunk.Descent;
				this.Linespacing = chunk.Linespacing;
				this.Top = chunk.Top;
				this.Bottom = chunk.Bottom;
				this.Uri = chunk.Uri;
			}

			/// <summary>
			/// Orders chunks by baseline only; chunks on the same baseline compare equal.
			/// </summary>
			public int CompareTo(CChunk frame){
				return this.Baseline.CompareTo(frame.Baseline);
			}
			public override int GetHashCode(){
				return base.GetHashCode();
			}
			
			/// <summary>
			/// For glyphs the inner band runs from baseline to x-line instead of descent to ascent,
			/// so FindFirstItem and FindItems match on the body of lowercase letters.
			/// </summary>
			public override float InnerTop{get{return XLine;}}
			public override float InnerBottom{get{return Baseline;}}
			
			public override string ToString () {
				if (IsSurrogatePair)return new String(CharUtils.Surrogate2Chars(this.chunk));
				return ((char)this.chunk).ToString ();
			}
		}
		
		protected partial class CBlock : CFrame{
			/// <summary>
			/// order tells ComputeBoundsRecursive whether the block is a structured container.
			/// TypeToOrder gives the order each block type implies.
			/// </summary>
			public EOrder order = EOrder.None;
			public EBlockType type = EBlockType.None;
			public CBlock parent;
			public List<CFrame> list;
			
			private EOrder TypeToOrder(EBlockType type){
				switch(type){
					case EBlockType.Partition:
					case EBlockType.Line:
					case EBlockType.WhiteSpace:
						return EOrder.Horizontal;
					case EBlockType.Page:
					case EBlockType.Column:
						return EOrder.Vertical;
					default:
						return EOrder.None;
				}
			}
			
			public bool IsEmpty{get{return list.Count == 0;}}
			/// <summary>
			/// FirstChild and LastChild throw on an empty block, so check IsEmpty first.
			/// </summary>
			public CFrame FirstChild{get{return list[0];}}
			public CFrame LastChild{get{return list[ItemsCount - 1];}}
			/// <summary>
			/// Both sibling lookups use IndexOf on the parent list, which is a linear scan with
			/// reference comparison for these classes. They return null for a root or at either end
			/// of the list.
			/// </summary>
			public CFrame PrevSibling{
				get{
					if (parent != null){
						int i = parent.list.IndexOf(this);
						if (i > 0) return parent.list[i - 1];
					}
					return null;
				}
			}
			public CFrame NextSibling{
				get{
					if (parent != null){
						int i = parent.list.IndexOf(this);
						if (i < parent.ItemsCount - 1) return parent.list[i + 1];
					}
					return null;
				}
			}
			
			public int ItemsCount{get{return list.Count;}}
			public CFrame this[int index]{get{return list[index];}}
			
			#region comparers
			private static int VertComparerA(CFrame frame1, CFrame frame2){
				return frame1.Top.CompareTo(frame2.Top);
			}
			private static int VertComparerD(CFrame frame1, CFrame frame2){
				return -frame1.Top.CompareTo(frame2.Top);
			}
			private static int HorizComparerA(CFrame frame1, CFrame frame2){
				return frame1.Left.CompareTo(frame2.Left);
			}
			private static int HorizComparerD(CFrame frame1, CFrame frame2){
				return -frame1.Left.CompareTo(frame2.Left);
			}
			private static int HorizRComparerA(CFrame frame1, CFrame frame2){
				return frame1.Right.CompareTo(frame2.Right);
			}
			private static int HorizRComparerD(CFrame frame1, CFrame frame2){
				return -frame1.Right.CompareTo(frame2.Right);
			}
			private static int AreaComparer(CFrame frame1, CFrame frame2){
				return frame1.Area.CompareTo(frame2.Area);
			}
			private static int WidthComparer(CFrame frame1, CFrame frame2){
				return frame1.Width.CompareTo(frame2.Width);
			}
			private static int HeightComparer(CFrame frame1, CFrame frame2){
				return frame1.Height.CompareTo(frame2.Height);
			}
			private static int ZOrderComparer(CFrame frame1, CFrame frame2){
				return frame1.ZOrder.CompareTo(frame2.ZOrder);
			}
			#endregion
			
			/// <summary>
			/// Seeds the edges with extreme values so the first child replaces them. An empty list
			/// leaves inverted bounds (Left above Right, Bottom above Top), which Reset uses to
			/// clear the text blocks. ZOrder and MZorder become the highest and lowest child
			/// z-orders.
			/// </summary>
			public override void ComputeBounds(){
				Left = Single.MaxValue;
				Bottom = Single.MaxValue;
				Right = Single.MinValue;
				Top = Single.MinValue;
				ZOrder = 0;
				MZorder = 0xffffffff;
				foreach(CFrame frame in list){
					Left = Math.Min(Left, frame.Left);
					Bottom = Math.Min(Bottom, frame.Bottom);
					Right = Math.Max(Right, frame.Right);
					Top = Math.Max(Top, frame.Top);
					ZOrder = Math.Max(ZOrder, frame.ZOrder);
					MZorder = Math.Min(MZorder, frame.ZOrder);
				}
				ComputeArea();
			}
			/// <summary>
			/// Post-order walk: child blocks are updated before this block's own union. A block
			/// with no order is neither descended into nor recomputed when onlyordered is true.
			/// When onlyordered is false, only its own bounds are recomputed from its current
			/// children.
			/// </summary>
			public void ComputeBoundsRecursive(bool onlyordered){
				if (this.order != EOrder.None){
					foreach(CFrame frame in list)
						if (frame is CBlock) (frame as CBlock).ComputeBoundsRecursive(onlyordered);
					ComputeBounds();
				}else{
					if(!onlyordered) ComputeBounds();
				}
			}
			public void ComputeZOrder(){
				ZOrder = 0;
				MZorder = 0xffffffff;
				foreach(CFrame frame in list){
					ZOrder = Math.Max(ZOrder, frame.ZOrder);
					MZorder = Math.Min(MZorder, frame.ZOrder);
				}
			}
			
			public void AddItem(CFrame item){
				list.Add(item);
			}
			public void AddItems(CBlock block){
				list.AddRange(block.list);
			}
			public void AddItems(CBlock block, int index, int count){
				list.AddRange(block.list.GetRange(index, count));
			}
			public void InsertItem(CFrame item, int index){
				list.Insert(index, item);
			}
			public void ReplaceItem(CFrame item, int index){
				list[index] = item;
			}
			public void RemoveItem(int index){
				list.RemoveAt(index);
			}
			
			/// <summary>
			/// Returns the first child in list order whose ZOrder lies in the half-open range
			/// [above, beyond). With allowcross the child only has to overlap rect; otherwise it
			/// must lie strictly inside it. rect uses the negative-height convention, so rect.Top
			/// is the upper edge.
			/// </summary>
			public CFrame FindFirstItem(UInt32 above, UInt32 beyond, RectangleF rect, bool allowcross){
				if(allowcross){
					foreach(CFrame frame in list){
						if(frame.ZOrder >= above && frame.ZOrder < beyond)
							if (frame.InnerTop > rect.Bottom && frame.InnerBottom < rect.Top)
								if (frame.Left < rect.Right && frame.Right > rect.Left)
									return frame;
					}
				}else{
					foreach(CFrame frame in list){
						if(frame.ZOrder >= above && frame.ZOrder < beyond)
							if (frame.InnerTop < rect.Top && frame.InnerBottom > rect.Bottom)
								if (frame.Left > rect.Left && frame.Right < rect.Right)
									return frame;
					}
				}
				return null;
			}
			
			/// <summary>
			/// Vertical and horizontal tests are chosen separately: each axis passes either on
			/// overlap, when crossing is allowed for it, or on inclusive containment. Uses the same
			/// half-open z-order range as FindFirstItem. A list that is passed in is cleared first,
			/// so results never build up across calls.
			/// </summary>
			public int FindItems(List<CFrame> found, UInt32 above, UInt32 beyond, RectangleF rect, bool tb_allowcross, bool lr_allowcross){
				if(found == null)found = new List<CFrame>();
				else found.Clear();
				foreach(CFrame frame in list){
					if(frame.ZOrder >= above && frame.ZOrder < beyond)
						if(((tb_allowcross && frame.InnerTop > rect.Bottom && frame.InnerBottom < rect.Top) || (frame.InnerTop <= rect.Top && frame.InnerBottom >= rect.Bottom))
						&& ((lr_allowcross && frame.Left < rect.Right && frame.Right > rect.Left) || (frame.Left >= rect.Left && frame.Right <= rect.Right)))
							found.Add(frame);
				}
				return found.Count;
			}
			/// <summary>
			/// Searches the whole z-order range and passes true for both axis crossing flags.
			/// </summary>
			public int FindItems(List<CFrame> found, RectangleF rect, bool allowcross){return FindItems(found, 0, 0xffffffff, rect, true, true);}
			public int FindItems(List<CFrame> found, RectangleF rect, bool tb_allowcross, bool lr_allowcross){return FindItems(found, 0, 0xffffffff, rect, tb_allowcross, lr_allowcross);}
		}
		
		/// <summary>
		/// Rebuilds the default clipping polygon from the crop box corners in order: origin, right,
		/// top-right, top-left. It then empties every collected block so the converter can be
		/// reused for the next page.
		/// </summary>
		public virtual void Reset(){
			PointF[] ptclipping = new PointF[4];
			ptclipping[0] = cropBox.Location;
			ptclipping[1].X = ptclipping[0].X + cropBox.Width;
			ptclipping[1].Y = ptclipping[0].Y;
			ptclipping[2].X = ptclipping[1].X;
			ptclipping[2].Y = ptclipping[0].Y + cropBox.Height;
			ptclipping[3].X = ptclipping[0].X;
			ptclipping[3].Y = ptclipping[2].Y;
			defaultClipping = PointsToPolygon(ptclipping);
			
			text0.list.Clear();	text0.ComputeBounds(); text0.order = EOrder.None;
			text90.list.Clear();	text90.ComputeBounds(); text90.order = EOrder.None;
			text270.list.Clear();	text270.ComputeBounds(); text270.order = EOrder.None;
			polygons.list.Clear();
			wordarts.list.Clear();
			pictures.list.Clear();
			// Z-order numbering restarts at 1, so the first item drawn on the page gets 1.
			zordercounter = 1;
			_pageBackground = Color.White;
			_shapeItems.Clear();
			_defaultPageSetup = null;
		}

		public PdfPageConverter(DocumentCore document, PdfLoadOptions options){
			_options = options;
			_document = document;
			// A one-pixel bitmap at 1000 dpi is enough to get a Graphics context whose page unit
			// is the point.
			Bitmap drawBitmap = new System.Drawing.Bitmap(1, 1);
			drawBitmap.SetResolution(1000f, 1000f);
			graphics = System.Drawing.Graphics.FromImage(drawBitmap);
			graphics.PageUnit = GraphicsUnit.Point;
			
			graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
			clipperSolution = new List<ExPolygon>();
			clipper = new Clipper();
			
			text0 = new CTextBlock();
			text90 = new CTextBlock();
			text270 = new CTextBlock();
			wordarts = new CBlock();
			polygons = new CBlock();
			pictures = new CBlock();
			
			clippingTextOutline = new System.Drawing.Drawing2D.GraphicsPath();
			_shapeItems = new CBlock();
		}
		
		#region IRenderListener Members

		/// <summary>
		/// Turns one glyph into a CChunk unless it has no font, the clipping path is empty, it is
		/// invisible and hidden, or it lies wholly outside the clip.
		/// </summary>
		void IRenderListener.RenderText (TextRenderInfo renderInfo) {
			GraphicsState gs = renderInfo.GetGraphicsState();
			Matrix tm = renderInfo.GetTextMatrix();
			
			if(gs.font == null || gs.clippingPath.PointCount == 0)return;
			
			Color ncolor = gs.GetNonStrokingColor();
			Color scolor = gs.GetStrokingColor();
			
			// Render mode 3 is invisible text; when it is kept, it gets a transparent fill colour.
			if(gs.renderMode == 3){
				//invisible
				if(!_options.ShowInvisibleText)return;
				ncolor = Color.Transparent;
			}
			
			LineSegment baseline = renderInfo.GetBaseline();
			Vector start = baseline.GetStartPoint();
			Vector end = baseline.GetEndPoint();
			
			float baselineascent = gs.font.DocumentFont.Ascender;
			float baselinedescent = -Math.Abs(gs.font.DocumentFont.Descender);
			float baselinelinespacing = gs.font.DocumentFont.Linespacing;
			
			// Modes 4 to 7 add the glyph outline to the text clipping path, which
			// EndTextObjectEvent applies. Modes 4 to 6 still go on to produce a visible chunk.
			if(gs.renderMode > 3){
				int unicode = renderInfo.GetChunk();
				
				// hscale is the font's advance for the glyph in text space (width over 1000).
				// scalespace stretches the outline to the advance actually used. Example: font
				// width 500 gives hscale 0.5, and a rendered width of 0.6 gives scalespace 1.2.
				float hscale = gs.font.DocumentFont.GetWidth(unicode) / 1000f;
				float wordspace = renderInfo.GetUnscaledWidth();
				if (wordspace == 0) wordspace = (hscale != 0 ? hscale : gs.font.GetDefaultWidth()/1000f);
				float scalespace = (hscale != 0 ? wordspace / hscale : 1);
				
				GraphicsPath path = new GraphicsPath(FillMode.Winding);
				
				Font font = gs.font.DocumentFont.GetGDIFont();
				if (unicode >> 16 != 0)
					path.AddString(new string(CharUtils.Surrogate2Chars(unicode)), font.FontFamily, (int)font.Style, 1f, new PointF(0, 0), StringFormat.GenericTypographic);
				else
					path.AddString(((char)unicode).ToString(), font.FontFamily, (int)font.Style, 1f, new PointF(0, 0), StringFormat.GenericTypographic);
				
				// The text matrix's second column is negated to flip the GDI outline, whose y
				// grows downward, into PDF space. The translation by descent minus line spacing
				// minus rise moves the outline from the top of its em cell down to the baseline.
				System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix(tm[0], tm[1], -tm[3], -tm[4], tm[6], tm[7]);
				float bd = baselinedescent * gs.fontSize;
				float bl = baselinelinespacing * gs.fontSize;
				matrix.Translate(0, -bl + bd - gs.rise);
				matrix.Scale(scalespace * gs.fontSize, gs.fontSize);
				path.Transform(matrix);
				
				if(path.PointCount > 0)clippingTextOutline.AddPath(path, false);
				
				if(gs.renderMode == 7)return;//Clipping only
			}
			
			PointF p1 = new PointF(start[0], start[1]);
			PointF p2 = new PointF(end[0], end[1]);
			
			LineSegment asline = renderInfo.GetAscentLine();
			Vector pa1 = asline.GetStartPoint();
			Vector pa2 = asline.GetEndPoint();
			
			PointF pas1 = new PointF(pa1[0], pa1[1]);
			PointF pas2 = new PointF(pa2[0], pa2[1]);
			
			// Clips the quad between the baseline and the ascent line against the current clipping
			// path. A glyph with no visible area is dropped.
			clipper.Clear();
			UpdateClipper(gs.clippingPath, PolyType.ptClip);
			clipper.AddPolygon(PointsToPolygon(new[]{p1, p2, pas2, pas1}), PolyType.ptSubject);
			
			if(!clipper.Execute(ClipType.ctIntersection, clipperSolution) || clipperSolution.Count == 0)return;
			
			CChunk chunk = new CChunk();
			chunk.chunk = renderInfo.GetChunk();
			chunk.PdfFont = gs.font;
			chunk.LastInWord = renderInfo.LastInWord;
			chunk.FirstInWord = renderInfo.FirstInWord;
			// Font size in user space: absolute font size times the text matrix's vertical scale,
			// rounded by NumericUtils.Round49.
			chunk.FontSize = (float)NumericUtils.Round49(Math.Abs(gs.fontSize) * tm.GetYScale());
			
			chunk.ScaleX = renderInfo.GetGraphicsState().horizontalScaling;
			// Mode 1 (stroke only) takes the stroke colour as an outline; mode 2 (fill and stroke)
			// is shown as bold.
			chunk.Outline = (gs.renderMode == 1);
			chunk.ForeColor = chunk.Outline ? scolor : ncolor;
			// Post-increment, so each chunk takes the next free drawing index.
			chunk.ZOrder = this.zordercounter++;
			
			chunk.ForceBold |= (gs.renderMode == 2);
			
			Vector vector = end.Subtract(start).Normalize();
			// Baseline direction in whole degrees, normalised to 0 to 359. duangle is that angle
			// relative to the page rotation.
			int angle = (int)Math.Round(Math.Atan2(vector[Vector.I2], vector[Vector.I1])*180/Math.PI);
			if (angle < 0) angle += 360;
			
			int duangle = angle - this.pageRotation;
			if (duangle < 0) duangle += 360;
			
			// Only text at exactly 0, 90 or 270 degrees relative to the page goes into the three
			// text blocks. Upside-down text at 180 and every other angle falls through to the
			// word-art grouping below.
			switch(duangle){
				case 0:
				case 90:
				case 270: {
					// Maps the glyph into crop-box-relative coordinates turned so its baseline
					// runs left to right. Example: at angle 90 with crop box origin (0,0) and
					// width 612, a start of (100, 200) gives Left 200 and Baseline 512.
					switch(angle){
						case 90:
							chunk.Left = start[Vector.I2] - this.cropBox.Y;
							chunk.Right = end[Vector.I2] - this.cropBox.Y;
							chunk.Baseline = this.cropBox.Width - (start[Vector.I1] - this.cropBox.X);
							break;
						case 270:
							chunk.Left = this.cropBox.Height - (start[Vector.I2] - this.cropBox.Y);
							chunk.Right = this.cropBox.Height - (end[Vector.I2] - this.cropBox.Y);
							chunk.Baseline = start[Vector.I1] - this.cropBox.X;
							break;
						case 180:
							chunk.Left = this.cropBox.Width - (start[Vector.I1] - this.cropBox.X);
							chunk.Right = this.cropBox.Width - (end[Vector.I1] - this.cropBox.X);
							chunk.Baseline = this.cropBox.Height - (start[Vector.I2] - this.cropBox.Y);
							break;
						default:
							chunk.Left = start[Vector.I1] - this.cropBox.X;
							chunk.Right = end[Vector.I1] - this.cropBox.X;
							chunk.Baseline = start[Vector.I2] - this.cropBox.Y;
							break;
					}
					
					chunk.Ascent = chunk.FontSize * baselineascent;
					// The x-line is placed at 45% of the ascent above the baseline, as an estimate
					// of x-height.
					chunk.XLine = chunk.Baseline + chunk.FontSize * baselineascent * 0.45f;
					chunk.Descent = chunk.FontSize * baselinedescent;
					chunk.Linespacing = chunk.FontSize * baselinelinespacing;
					chunk.Top = chunk.Baseline + chunk.Ascent;
					chunk.Bottom = chunk.Baseline + chunk.Descent;
					
					switch(duangle){
						case 90:
							AddNewChar(this.text90, chunk);
							break;
						case 270:
							AddNewChar(this.text270, chunk);
							break;
						default:
							AddNewChar(this.text0, chunk);
							break;
					}
					
					return;
				}
			}
			
			// With start as a point with no homogeneous part, the z of its cross product with the
			// unit direction is the signed distance of the glyph's baseline line from the origin,
			// truncated to int. Glyphs sharing angle and distance are treated as one rotated line.
			int cross = (int)(start.Subtract(new Vector(0, 0, 1)).Cross(vector)[2]);
			
			CWordArt wordart = null;
			foreach(CWordArt b in wordarts.list)
				if(b.Angle == duangle && b.perpendicular == cross){wordart = b; break;}
			if(wordart == null){
				wordart = new CWordArt();
				wordart.Angle = duangle;
				wordart.perpendicular = cross;
				wordart.Left = wordart.Bottom = float.MaxValue;
				wordart.Right = wordart.Top = float.MinValue;
				wordarts.AddItem(wordart);
			}
			
			// Inside a word-art block, chunks use line-local coordinates: Left and Right are
			// projections onto the baseline direction, and the baseline itself is 0.
			chunk.Left = vector.Dot(start);
			chunk.Right = vector.Dot(end);
			chunk.Baseline = 0;
			chunk.Ascent = chunk.FontSize * baselineascent;
			chunk.XLine = chunk.FontSize * baselineascent * 0.45f;
			chunk.Descent = chunk.FontSize * baselinedescent;
			chunk.Linespacing = chunk.FontSize * baselinelinespacing;
			chunk.Top = chunk.Ascent;
			chunk.Bottom = chunk.Descent;
			
			LineSegment basearea = renderInfo.GetBaselineWithOffset(baselineascent);
			Vector pb = basearea.GetStartPoint();
			Vector pc = basearea.GetEndPoint();
			
			LineSegment extarea = renderInfo.GetBaselineWithOffset(baselinedescent);
			Vector pd = extarea.GetStartPoint();
			Vector pe = extarea.GetEndPoint();
			
			// Axis-aligned page-space box around the glyph's ascent and descent lines. The
			// word-art block's bounds grow to cover it, starting from the inverted sentinels set
			// when the block was created.
			float x1 = Math.Min(Math.Min(pb[0], pc[0]), Math.Min(pd[0], pe[0]));
			float x2 = Math.Max(Math.Max(pb[0], pc[0]), Math.Max(pd[0], pe[0]));
			float y1 = Math.Max(Math.Max(pb[1], pc[1]), Math.Max(pd[1], pe[1]));
			float y2 = Math.Min(Math.Min(pb[1], pc[1]), Math.Min(pd[1], pe[1]));
			
			wordart.Left = Math.Min(wordart.Left, x1);
			wordart.Right = Math.Max(wordart.Right, x2);
			wordart.Top = Math.Max(wordart.Top, y1);
			wordart.Bottom = Math.Min(wordart.Bottom, y2);
			
			wordart.ZOrder = Math.Max(wordart.ZOrder, chunk.ZOrder);
			wordart.AddItem(chunk);
		}

		/// <summary>
		/// Builds the shared graphicsPath operator by operator. lastPoint is the current point and
		/// firstPoint the subpath start used by the close operators. Painting operators reset the
		/// path after use.
		/// </summary>
		void IRenderListener.RenderGraphics (GraphicsRenderInfo renderInfo) {
			PointF p2, p3, p4, p5;
			
			GraphicsState gs = renderInfo.GetGraphicsState();
			
			switch (renderInfo.Operator) {
				case GraphicsRenderInfo.GraphicOperator.PathBegin:
					this.lastPoint = new PointF(renderInfo.Args[0], renderInfo.Args[1]);
					this.firstPoint = lastPoint;
					graphicsPath.StartFigure();
					break;
				case GraphicsRenderInfo.GraphicOperator.PathAppendLine:
					PointF point = new PointF(renderInfo.Args[0], renderInfo.Args[1]);
					// A segment to the current point is skipped, so no zero-length lines are
					// added.
					if (point != lastPoint) {
						graphicsPath.AddLine(lastPoint, point);
						lastPoint = graphicsPath.GetLastPoint();
					}
					break;
				case GraphicsRenderInfo.GraphicOperator.PathAppendCubicBezier123:
					p2 = new PointF(renderInfo.Args[0], renderInfo.Args[1]);
					p3 = new PointF(renderInfo.Args[2], renderInfo.Args[3]);
					p4 = new PointF(renderInfo.Args[4], renderInfo.Args[5]);
					graphicsPath.AddBezier(lastPoint, p2, p3, p4);
					lastPoint = graphicsPath.GetLastPoint();
					break;
				// This variant reuses the current point as the first control point; the next
				// variant uses the end point as the second control point.
				case GraphicsRenderInfo.GraphicOperator.PathAppendCubicBezier23:
					p3 = new PointF(renderInfo.Args[0], renderInfo.Args[1]);
					p4 = new PointF(renderInfo.Args[2], renderInfo.Args[3]);
					graphicsPath.AddBezier(lastPoint, lastPoint, p3, p4);
					lastPoint = graphicsPath.GetLastPoint();
					break;
				case GraphicsRenderInfo.GraphicOperator.PathAppendCubicBezier13:
					p2 = new PointF(renderInfo.Args[0], renderInfo.Args[1]);
					p3 = new PointF(renderInfo.Args[2], renderInfo.Args[3]);
					graphicsPath.AddBezier(lastPoint, p2, p3, p3);
					lastPoint = graphicsPath.GetLastPoint();
					break;
				case GraphicsRenderInfo.GraphicOperator.PathAppendRectangle:
					float x = renderInfo.Args[0];
					float y = renderInfo.Args[1];
					float w = renderInfo.Args[2];
					// A zero width or height is replaced by the line width so hairline rectangles
					// keep an area. Negative sizes move the origin so the rectangle always runs up
					// and to the right.
					if (w == 0) w = gs.lineWidth;
					if (w < 0) {
						x += w;
						w = -w;
					}
					float h = renderInfo.Args[3];
					if (h == 0) h = gs.lineWidth;
					if (h < 0) {
						y += h;
						h = -h;
					}
					if (w != 0 && h != 0) {
						graphicsPath.StartFigure();
						p2 = new PointF(x, y);
						p3 = new PointF(x + w, y);
						p4 = new PointF(x + w, y + h);
						p5 = new PointF(x, y + h);
						
						graphicsPath.AddLine(p2, p3);
						graphicsPath.AddLine(p3, p4);
						graphicsPath.AddLine(p4, p5);
						graphicsPath.AddLine(p5, p2);
						graphicsPath.CloseFigure();
						
						lastPoint = p2;
						firstPoint = p2;
					}
					break;
				case GraphicsRenderInfo.GraphicOperator.PathClose:
					graphicsPath.AddLine(lastPoint, firstPoint);
					graphicsPath.CloseFigure();
					break;
				case GraphicsRenderInfo.GraphicOperator.PathStroke:
					DoStrokePath(gs);
					graphicsPath.Reset();
					break;
				case GraphicsRenderInfo.GraphicOperator.PathCloseStroke:
					graphicsPath.AddLine(lastPoint, firstPoint);
					graphicsPath.CloseFigure();
					DoStrokePath(gs);
					graphicsPath.Reset();
					break;
				case GraphicsRenderInfo.GraphicOperator.PathFillNonZeroWinding:
					graphicsPath.FillMode = FillMode.Winding;
					DoFillPath(gs);
					graphicsPath.Reset();
					break;
				case GraphicsRenderInfo.GraphicOperator.PathFillEvenOdd:
					graphicsPath.FillMode = FillMode.Alternate;
					DoFillPath(gs);
					graphicsPath.Reset();
					break;
				case GraphicsRenderInfo.GraphicOperator.PathFillStrokeNonZeroWinding:
					graphicsPath.FillMode = FillMode.Winding;
					DoFillStroke(gs);
					graphicsPath.Reset();
					break;
				case GraphicsRenderInfo.GraphicOperator.PathFillStrokeEvenOdd:
					graphicsPath.FillMode = FillMode.Alternate;
					DoFillStroke(gs);
					graphicsPath.Reset();
					break;
				case GraphicsRenderInfo.GraphicOperator.PathCloseFillStrokeNonZeroWinding:
					graphicsPath.AddLine(lastPoint, firstPoint);
					graphicsPath.CloseFigure();
					graphicsPath.FillMode = FillMode.Winding;
					DoFillStroke(gs);
					graphicsPath.Reset();
					break;
				case GraphicsRenderInfo.GraphicOperator.PathCloseFillStrokeEvenOdd:
					graphicsPath.AddLine(lastPoint, firstPoint);
					graphicsPath.CloseFigure();
					graphicsPath.FillMode = FillMode.Alternate;
					DoFillStroke(gs);
					graphicsPath.Reset();
					break;
				// Clip operators leave the path in place; it is cleared by the next painting
				// operator or by the default branch.
				case GraphicsRenderInfo.GraphicOperator.ClippingPathModifyNonZeroWinding:
					graphicsPath.FillMode = FillMode.Winding;
					DoModifyClippingPath(gs, graphicsPath);
					break;
				case GraphicsRenderInfo.GraphicOperator.ClippingPathModifyEvenOdd:
					graphicsPath.FillMode = FillMode.Alternate;
					DoModifyClippingPath(gs, graphicsPath);
					break;
				default:
					graphicsPath.Reset();
					break;
			}
		}

		/// <summary>
		/// Adds an image as a CPicture when images are kept. Any failure while decoding or clipping
		/// skips the image silently.
		/// </summary>
		void IRenderListener.RenderImage (ImageRenderInfo renderInfo) {
			if(!this._options.PreserveImages)return;
			
			GraphicsState gs = renderInfo.GetGraphicsState();
			PdfImageObject imgIn = renderInfo.GetImage();
			if (imgIn == null) return;
			System.Drawing.Image imgOut;
			
			try {
				imgOut = imgIn.GetDrawingImage(gs);
				if(imgOut == null)return;
				
				if(gs.clippingPath.PointCount > 0){
					System.Drawing.Image dst = DoClipImage(renderInfo, imgOut);
					imgOut.Dispose();
					imgOut = dst;
				}
			}catch{
				return;
			}
			
			// Maps the unit square of image space through the CTM, turned back by the page
			// rotation. The lengths of the mapped x and y axes give the image size on the page.
			Matrix inverse = gs.ctm.Rotate(-this.pageRotation);
			
			Vector org = new Vector(0, 0, 1).Cross(inverse);
			Vector x = new Vector(1, 0, 1).Cross(inverse).Subtract(org);
			Vector y = new Vector(0, 1, 1).Cross(inverse).Subtract(org);
			
			var size = new SizeF(x.Length, y.Length);

			var angle = 360 - inverse.GetAngle(new Vector(1, 0, 1));
			angle = angle == 360 ? 0 : angle;
			
			// angley is shifted by 90 degrees so it can be compared with angle. A gap of more than
			// 90 degrees means the axes are mirrored. The image is then flipped horizontally, or
			// turned 180 and flipped, and the matching half-size offset changes sign.
			var angley = 360 - inverse.GetAngle(new Vector(0, 1, 1));
			angley = (angley < 270) ? (90 + angley) : (angley - 270);
			
			float dx = size.Width / 2, dy = size.Height / 2;
			int rotation = 0;
			RotateFlipType flip;
			if (angle - angley > 90){
				flip = RotateFlipType.RotateNoneFlipX;
				rotation = angley;
				dx = -dx;
			}else if (angley - angle > 90){
				flip = RotateFlipType.Rotate180FlipX;
				rotation = angle;
				dy = -dy;
			}else{
				rotation = angley;
				flip = RotateFlipType.RotateNoneFlipNone;
			}
			
			imgOut.RotateFlip(flip);
			// The half-size offset, rotated to the image's angle, moves the CTM origin to the
			// image centre. The bounds are built around that centre with a negative height to
			// match CFrame's convention.
			Vector add = new Vector(dx, dy, 1);
			add = add.Cross(new Matrix().Rotate(-rotation));
			
			var leftbottom = GetRotatedPoint(gs.ctm[Matrix.I31], gs.ctm[Matrix.I32]);
			leftbottom.X += add[0];
			leftbottom.Y += add[1];
			var bounds = new RectangleF(leftbottom.X - size.Width / 2, leftbottom.Y + size.Height / 2, size.Width, -size.Height);
			
			var picture = new CPicture(imgOut);
			picture.IsOriginalJpeg = imgIn.IsOriginalJpeg;
			picture.Angle = rotation;
			picture.Bounds = bounds;
			picture.ZOrder = this.zordercounter++;
			this.pictures.list.Add(picture);
		}

        /// <summary>
        /// Shadings are kept only when graphics are preserved, and are bounded by the current
        /// clipping path and CTM.
        /// </summary>
        void IRenderListener.RenderShading (ShadingRenderInfo renderInfo) {
        	if(!this._options.PreserveGraphics)return;
			
        	GraphicsState gs = renderInfo.GetGraphicsState();
			BaseShading shading = renderInfo.GetShading();
			
			CreatePatternPolygon(gs, shading, gs.clippingPath, gs.GetCTM());
        }
        
        #endregion
        
        #region Text Object Events
        /// <summary>
        /// Glyph outlines from clipping render modes are gathered per text object. They are applied
        /// as one clip at the object's end, then cleared.
        /// </summary>
        void IRenderListener.BeginTextObjectEvent (GraphicsState gs) {this.clippingTextOutline.Reset();}
        
        void IRenderListener.EndTextObjectEvent (GraphicsState gs) {
        	if(this.clippingTextOutline.PointCount > 0){
        		DoModifyClippingPath(gs, this.clippingTextOutline);
        		this.clippingTextOutline.Reset();
        	}
        }
        #endregion
    }
}
