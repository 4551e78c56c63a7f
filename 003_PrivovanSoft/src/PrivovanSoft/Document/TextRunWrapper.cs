/*
 * A control type that adds nothing to ControlBase; it passes on the context, a fixed CurveDefaults
 * value, an optional name and no flags.
 */
using SkiaSharp;

namespace PrivovanSoft.Document
{
	internal sealed class TextRunWrapper : ControlBase
	{
		public TextRunWrapper(ContainerContext context, string name = null) : base(context, CurveDefaults.hh, name, ElementFlags.None)
		{
		}
	}
}
