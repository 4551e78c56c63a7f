/*
 * Mutable holder for an alignment, a Skia fill color, a scale and optional caption and footer
 * text, each read and set through a method pair.
 */
using SkiaSharp;

internal sealed class DisplayOptions
{
	public HorizontalAlignment Kind;

	private SKColor fillColor;

	private double scale;

	private string caption;

	private string footer;

	public SKColor GetFillColor()
	{
		return this.fillColor;
	}

	public void SetFillColor(SKColor A)
	{
		this.fillColor = A;
	}

	public double GetScale()
	{
		return this.scale;
	}

	public void SetScale(double A)
	{
		this.scale = A;
	}

	internal string GetCaption()
	{
		return this.caption;
	}

	internal void SetCaption(string A)
	{
		this.caption = A;
	}

	internal string GetFooter()
	{
		return this.footer;
	}

	internal void SetFooter(string A)
	{
		this.footer = A;
	}

	/// <summary>
	/// New instances start with General alignment, scale 0 and no caption or footer.
	/// </summary>
	public DisplayOptions()
	{
		this.Kind = HorizontalAlignment.General;
		this.SetScale(0.0);
		this.SetCaption((string)null);
		this.SetFooter((string)null);
	}
}
