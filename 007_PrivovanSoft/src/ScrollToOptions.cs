/// <summary>
/// Exposes left and top as doubles under DOM names; the Behavior property reads and writes the
/// value named left.
/// </summary>
[DomName("ScrollToOptions")]
internal sealed class ScrollToOptions : ObjectBase
{
	private double left;
	private double top;

    public ScrollToOptions()
    {

    }

    [DomName("left")]
	public double Behavior
	{
		get
		{
			return left;
		}
		set
		{
			left = value;
        }
    }

    [DomName("top")]
	public double Top
	{
		get
		{
			return top;
		}
		set
		{
			top = value;
        }
    }
}
