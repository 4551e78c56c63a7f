/*
 * Node type whose state lives in PropertyStore rather than in fields. The caption pair
 * Caption12/Caption11 both go through PropertyKeys.D, and the IsEnabled getter and setter both use
 * PropertyKeys.p.
 */
using System.Runtime.CompilerServices;

[Marker]
internal sealed class EditableField : NodeBase3, Yd, StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed {
	public EditableField(DocumentContext context, string name = null)
		: base(context, KeyNames.rA, name, (ElementFlags2)8240u) {
	}

	[SpecialName]
	public string Caption12() {
		return PropertyStore.Z(this, PropertyKeys.D);
	}

	[SpecialName]
	public void Caption11(string value) {
		PropertyStore.Z(this, PropertyKeys.D, value, false);
	}

	[SpecialName]
	public bool IsEnabled() {
		return PropertyStore.mti(this, PropertyKeys.p);
	}

	[SpecialName]
	public void IsEnabled(bool value) {
		PropertyStore.Z(this, PropertyKeys.p, value);
	}
}
