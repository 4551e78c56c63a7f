/// <summary>
/// DOM-facing CSSStyleRule exposing its style, which is mapped to the cssText property name.
/// </summary>
[DomName("CSSStyleRule")]
internal interface ICssStyleRule : ElementState, IWritable
{
	[DomName("style")]
	[PropertyName("cssText")]
	ElementKind2 Style { get; }
}
