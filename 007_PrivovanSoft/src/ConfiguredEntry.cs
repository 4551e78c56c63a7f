/// <summary>
/// A container shape element created with a fixed key name and no flags.
/// </summary>
sealed class ConfiguredEntry : ContainerShape, vE, IShapeMarker, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor
{
	public ConfiguredEntry( DocumentContext context, string qualifier = null )
	  : base( context, KeyNames.Bh, qualifier, ElementFlags2.NONE )
	{
	}
}
