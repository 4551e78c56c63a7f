using System;
using System.Text;

namespace PrivovanSoft.Document.Html
{
	internal class RtfShapeGroup : RtfShape
	{
		static private int ShapesComparer(RtfRenderable shape1, RtfRenderable shape2)
		{
			// Sorts ascending by ZOrder. An item that is not an RtfShape makes the cast yield null
			// and the comparison throw.
			return (
				(shape1 as RtfShape).ZOrder.CompareTo(
				(shape2 as RtfShape).ZOrder));
		}

		/// <summary>
		/// Get or set left position of the shape.
		/// </summary>
		public int GroupLeft
		{
			get { return properties[RtfProperty.sp_groupLeft].AsInt; }
			set { properties[RtfProperty.sp_groupLeft].AsInt = value; }
		}
		/// <summary>
		/// Get or set right position of the shape.
		/// </summary>
		public int GroupRight
		{
			get { return properties[RtfProperty.sp_groupRight].AsInt; }
			set { properties[RtfProperty.sp_groupRight].AsInt = value; }
		}
		/// <summary>
		/// Get or set top position of the shape.
		/// </summary>
		public int GroupTop
		{
			get { return properties[RtfProperty.sp_groupTop].AsInt; }
			set { properties[RtfProperty.sp_groupTop].AsInt = value; }
		}
		/// <summary>
		/// Get or set bottom position of the shape.
		/// </summary>
		public int GroupBottom
		{
			get { return properties[RtfProperty.sp_groupBottom].AsInt; }
			set { properties[RtfProperty.sp_groupBottom].AsInt = value; }
		}

		/// <summary>
		/// Get or set width of the shape.
		/// </summary>
		public int GroupWidth
		{
			get { return GroupRight - GroupLeft; }
			set
			{
				// A negative width shifts GroupLeft: left 100 with width -30 gives left 70 and
				// right 100.
				if (value < 0)
				{
					GroupLeft += value;
					value = -value;
				}
				GroupRight = GroupLeft + value;
			}
		}
		/// <summary>
		/// Get or set height of the shape.
		/// </summary>
		public int GroupHeight
		{
			get { return GroupBottom - GroupTop; }
			set
			{
				// Same for height: top 40 with height -10 gives top 30 and bottom 40.
				if (value < 0)
				{
					GroupTop += value;
					value = -value;
				}
				GroupBottom = GroupTop + value;
			}

		}

		internal void AddChildShape(RtfShape shape)
		{
			// Set before adding, so the child is already InGroup and its relative setters write to
			// its properties.
			shape.parent = this;
			AddItem(shape);
		}
		/// <summary>
		/// Creates new instance of RtfShape.
		/// </summary>
		/// <param name="type">Shape's type.</param>
		/// <returns>Shape's instance.</returns>
		public RtfShape AddShape(ShapeType type)
		{
			RtfShape shape = new RtfShape(type);
			AddChildShape(shape);
			return shape;
		}
		/// <summary>
		/// Creates new instance of child group.
		/// </summary>
		/// <returns>Group's instance.</returns>
		public RtfShapeGroup AddShapeGroup()
		{
			RtfShapeGroup sg = new RtfShapeGroup();
			AddChildShape(sg);
			return sg;
		}
		/// <summary>
		/// Sorts the shapes in group by z-order.
		/// </summary>
		public void Sort()
		{
			// List.Sort is not stable, so shapes with equal ZOrder may change order.
			content.Sort(new Comparison<RtfRenderable>(ShapesComparer));
		}
		#region Internals
		internal override void Render(RtfState state, StringBuilder sb)
		{
			// An empty group writes nothing at all, not even an empty \shpgrp.
			if (ItemCount == 0) return;
			RtfKeyword.kw_groupbegin.Render(sb);
			RtfKeyword.kw_shpgrp.Render(sb);
			RtfKeyword.kw_groupbegin.Render(sb);
			RtfKeyword.kw_star.Render(sb);
			RtfKeyword.kw_shpinst.Render(sb);
			if (!this.InGroup) RenderParameters(sb);
			// Unlike RtfShape.Render, the shape type property is not set here.
			Properties.Render(sb);
			sb.Append('\n');
			// Children are written in list order; call Sort first for z-order. An item that is not
			// an RtfShape throws on the cast.
			foreach (RtfRenderable o in content) ((RtfShape)o).Render(state, sb);
			RtfKeyword.kw_groupend.Render(sb);
			RtfKeyword.kw_groupend.Render(sb);
			sb.Append('\n');
		}
		/// <summary>
		/// Groups are built as Freeform shapes, so they start with square text wrapping.
		/// </summary>
		internal RtfShapeGroup()
			: base(ShapeType.Freeform)
		{
		}
		#endregion Internals
	}
}
