/// <summary>
/// Element that carries an ElementOptions object, starting as a new instance and replaceable
/// internally, and that creates a DefaultElementState for its state.
/// </summary>
internal sealed class OptionedElement : ElementBase
{
	private ElementOptions options = new ElementOptions();

	[System.Runtime.CompilerServices.SpecialName]
	internal override ElementState CreateState()
	{
		return new DefaultElementState();
	}

	public ElementOptions GetOptions()
	{
		return options;
	}

	internal void SetOptions(ElementOptions value)
	{
		options = value;
	}
}
