/// <summary>
/// DOM-facing CSSPseudoElement interface exposing its type string and its style object.
/// </summary>
[DomName("CSSPseudoElement")]
internal interface ICssPseudoElement : EventTarget
{
	[DomName("type")]
	string Type { get; }

	[DomName("style")]
	ElementKind2 Style { get; }
}
