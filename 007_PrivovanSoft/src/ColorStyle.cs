/*
 * Holds one colour as a shape builder that is never top level; Create makes a new instance under
 * the given parent with the same colour.
 */
using SkiaSharp;

internal sealed class ColorStyle : ShapeBuilder
{
	private SKColor color;

	internal ColorStyle(ParentNode parent) : base(parent)
	{
	}

	public override bool IsTopLevel()
	{
		return false;
	}

	public SKColor CreateChild()
	{
		return color;
	}

	public void WithColor(SKColor value)
	{
		color = value;
	}

	internal override ShapeBuilder Create(ParentNode parent)
	{
		ColorStyle copy = new ColorStyle(parent);
		copy.WithColor(CreateChild());
		return copy;
	}
}
