/*
 * Wraps a single point as a model whose scope kind is always Point; Clone passes the stored point
 * to a new wrapper.
 */
using PrivovanSoft.SfUtil;

using static PrivovanSoft.SfUtil.Global;
internal sealed class ScopeWrapper : ModelBase
	{
		private Point2D point;

		internal ScopeWrapper(Point2D point)
		{
			this.point = point;
		}

		public Point2D Inner()
		{
			return point;
		}

		public override ScopeKind Kind
		{
			get
			{
				return ScopeKind.Point;
			}
		}

		internal override ModelBase Clone()
		{
			return new ScopeWrapper(Inner());
		}
	}
