/*
 * Base container for flowing content: it appends paragraphs, tables, shapes and pictures in order
 * and remembers the last paragraph added. Table cells override its members to mark content as
 * in-table and to nest tables one level deeper.
 */
using System.Drawing;

namespace PrivovanSoft.Document.Html
{
	internal class RtfTextContent : RtfContent
	{
		//==============================================
		//	Properties
		//==============================================
		
		private RtfParagraph lastParagraph;
		
		/// <summary>
		/// Only AddParagraph sets this, so other items added afterwards do not change it.
		/// </summary>
		internal RtfParagraph LastParagraph
		{
			get
			{
				return lastParagraph;
			}
		}
		
		/// <summary>
		/// Scans content in order and returns null when no paragraph has been added.
		/// </summary>
		internal RtfParagraph FirstParagraph
		{
			get
			{
				foreach (RtfRenderable obj in content)
					if (obj is RtfParagraph)
						return obj as RtfParagraph;
				return null;
			}
		}
		
		internal int TextWidth
		{
			get
			{
				return GetTextWidth();
			}
		}
		
		/// <summary>
		/// Returns -1 here; cells override it with their inner width.
		/// </summary>
		protected virtual int GetTextWidth()
		{
			return -1;
		}

		public virtual RtfParagraph AddParagraph()
		{
			RtfParagraph paragraph = new RtfParagraph();
			AddItem(paragraph);
			lastParagraph = paragraph;
			return paragraph;
		}
		
		public virtual RtfTable AddTable(int RowCount, int ColCount, int[] RowHeights, int[] ColWidths)
		{
			// Tables added here start at nesting level 1.
			RtfTable table = new RtfTable(1, RowCount, ColCount, RowHeights, ColWidths);
			AddItem(table);
			return table;
		}

		public virtual RtfTable AddTable()
		{
			RtfTable table = new RtfTable(1);
			AddItem(table);
			return table;
		}
		
		public virtual RtfShape AddShape(ShapeType type)
		{
			RtfShape shape = new RtfShape(type);
			AddItem(shape);
			return shape;
		}
		
		public virtual RtfShape AddShapeGroup()
		{
			RtfShape shapegroup = new RtfShapeGroup();
			AddItem(shapegroup);
			return shapegroup;
		}
		
		public virtual RtfPicture AddPicture(Image image)
		{
			RtfPicture picture = new RtfPicture(image);
			AddItem(picture);
			return picture;
		}
		
		internal RtfTextContent() : base()
		{
			lastParagraph = null;
		}
	}
}
