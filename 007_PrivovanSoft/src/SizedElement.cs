/// <summary>
/// Node whose two sizes are kept as strings in PropertyStore under PropertyKeys.a and
/// PropertyKeys.z. The setters write value.ToString(), and the getters pass the stored text and 1
/// to StringUtil.Z. GetStyleSheet reads the key that Width writes.
/// </summary>
[Marker]
internal sealed class SizedElement : NodeBase3 {
	public SizedElement(DocumentContext context, string name = null)
		: base(context, KeyNames.jA, name, (ElementFlags2)2u) {
	}

	public int GetStyleSheet() {
		return StringUtil.Z(PropertyStore.Z(this, PropertyKeys.a), 1);
	}

	public void Width(int value) {
		PropertyStore.Z(this, PropertyKeys.a, value.ToString(), false);
	}

	public int Height() {
		return StringUtil.Z(PropertyStore.Z(this, PropertyKeys.z), 1);
	}

	public void Height(int value) {
		PropertyStore.Z(this, PropertyKeys.z, value.ToString(), false);
	}
}
