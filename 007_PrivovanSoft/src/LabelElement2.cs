/*
 * A filter element over a form field. If the input element is a form field with a non-null uri,
 * the constructor builds a state holder from the field's style sheet and registers it under a uri
 * named from the field. Otherwise the holder stays null and both numeric getters return 0. Writing
 * emits two suffixed entries and the field's own entry, all under the field's group.
 */
using SkiaSharp;

/// <summary>
/// Label element bound to the target named by its form field.
/// </summary>
internal sealed class LabelElement2 : FilterBase{
	readonly StateHolder renderImages;

	public LabelElement2 (IInputElement element, string type) : base(element, type, true) {
		FormField pageData = null;
		
		if (element is FormField) {
			pageData = (FormField) element;
		}

		string baseURI = element.uri;
		if (pageData != null
			&& baseURI != null) {

			ParsedUri _baseURI = TreeExtensions.CreateNamed(pageData, baseURI);

			renderImages = new StateHolder(pageData.GetStyleSheet());
			PropertyStore.Register(pageData, renderImages, _baseURI);
		}
	}
	
	public int GetLabel() {
		return renderImages?.GetMinimum() ?? 0;
	}
	
	public int HasNonZeroRemainder() {
		return renderImages?.GetMaximum() ?? 0;
	}
	
	public override bool Accepts(StyledNode node) {
		return node == GetSource() && !string.IsNullOrEmpty(GetSource().Name);
	}
	
	public override void WriteTo (PayloadBuilder stream) {
		string name = GetSource().Name;
		string clone = GetSource().Value;

		// Both suffixed entries get the same fixed value. The plain-name entry is written only
		// when the field's value is non-empty.
		stream.SetNamedEntry(name + EmbeddedStrings.GetString(-1352067584), EmbeddedStrings.GetString(-1352016283),
		         GetSource().Group);
		stream.SetNamedEntry(name + EmbeddedStrings.GetString(-1352067527), EmbeddedStrings.GetString(-1352016283),
		         GetSource().Group);

		if (!string.IsNullOrEmpty(clone)) {
			stream.SetNamedEntry(name, clone, GetSource().Group);
		}
	}
}
