/*
 * A node with default name KeyNames.xA whose Id is kept as text under PropertyKeys.I in
 * PropertyStore.
 */
using System.Globalization;

internal sealed class NumericField : NodeBase3, Id, StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed
{
	public NumericField(DocumentContext document, string name = null, string prefix = null)
		: base(document, name ?? KeyNames.xA, prefix, ElementFlags2.Special | ElementFlags2.ImplicitlySelfClosing | ElementFlags2.ImpliedEnd)
	{
	}

	public int? Id
	{
		get
		{
			int value;
			// Parsed with the invariant culture as a plain integer: "12" gives 12, while a null
			// value, "1.5" or "abc" gives null.
			if (!int.TryParse(PropertyStore.Z((NodeBase)this, PropertyKeys.I), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
			{
				return null;
			}
			return value;
		}
		set
		{
			// Null is passed on as a null value; any number is written in its ToString form.
			PropertyStore.Z((NodeBase)this, PropertyKeys.I, value.HasValue ? value.Value.ToString() : null, false);
		}
	}
}
