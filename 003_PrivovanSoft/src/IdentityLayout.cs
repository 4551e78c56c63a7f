/*
 * Context-free layout with a fixed per-instance transform and a shared default range.
 */
using PrivovanSoft.Document.Drawing;
internal sealed partial class IdentityLayout : LayoutBase
{
	static IdentityLayout()
	{
		// Four 0-to-1 pairs.
		defaultRange = new double[8] { 0.0, 1.0, 0.0, 1.0, 0.0, 1.0, 0.0, 1.0 };
	}
	public IdentityLayout()
		: base(null)
	{
		layoutTransform = new Transform(this, 0.0, 0.0, 0.0, 1.0);
	}
}
