using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace cyvera.pdf
{
	/// <summary>
	/// Pairs one path instruction with its operands and the graphics state in force when it runs.
	/// </summary>
	public class GraphicsRenderInfo
	{
		private GraphicsState m_gs;
		private GraphicOperator m_operator;
		private float[] m_args;

		internal GraphicsRenderInfo(GraphicsState gs, GraphicOperator oper, float[] args)
		{
			// The state and the operand array are kept by reference, not copied, so later changes
			// made by the caller show through GetGraphicsState and Args.
			m_gs = gs;
			m_operator = oper;
			m_args = args;
		}

		/** Returns the <code>GraphicsState</code> to effect while rendering the operation.*/
		internal GraphicsState GetGraphicsState()
		{
			return m_gs;
		}

		/** Returns the PDF operator for this instruction.*/
		public GraphicOperator Operator
		{
			get
			{
				return m_operator;
			}
		}

		/** Returns an array of the operands for this instruction.*/
		public float[] Args
		{
			get
			{
				return m_args;
			}
		}

		/** Deifines PDF operators using the enum below.*/
		public enum GraphicOperator
		{
			PathBegin,
			PathAppendLine,
			PathAppendCubicBezier123,
			PathAppendCubicBezier23,
			PathAppendCubicBezier13,
			PathClose,
			PathAppendRectangle,
			PathStroke,
			PathCloseStroke,
			PathFillNonZeroWinding,
			PathFillEvenOdd,
			PathFillStrokeNonZeroWinding,
			PathFillStrokeEvenOdd,
			PathCloseFillStrokeNonZeroWinding,
			PathCloseFillStrokeEvenOdd,
			PathEndPath,
			ClippingPathModifyNonZeroWinding,
			ClippingPathModifyEvenOdd
		}
	}
}
