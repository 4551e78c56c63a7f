/// <summary>
/// Exposes opacity, offset, alignment and spacing as paired get and set methods that forward to
/// base accessors; the first three setters use overloads of base.Z.
/// </summary>
internal sealed class ShapeLayout : LayoutBase
{
	internal ShapeLayout(Ui owner) : base(owner)
	{
	}

	public double Opacity()
	{
		return this.iwn();
	}

	public void Opacity(double value)
	{
		base.Z(value);
	}

	public pi Offset()
	{
		return this.iwm();
	}

	public void Offset(pi value)
	{
		base.Z(value);
	}

	public Yb Alignment()
	{
		return this.iwl();
	}

	public void Alignment(Yb value)
	{
		base.Z(value);
	}

	public Vector? Spacing()
	{
		return this.MiFgZ();
	}

	public void Spacing(Vector? value)
	{
		this.MiFgZ(value);
	}
}
