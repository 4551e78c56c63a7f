/*
 * A control element with a flag kept in the shared property store and a plain label field.
 * ApplyFlag and ClearFlag set the flag, and ResetLabel clears it before setting the label.
 */
using PrivovanSoft.Document.Drawing;

internal sealed class LabeledObject : ControlBase, HU, IElementContainer, CallOptions, IElement, IBorderable, IContainer, IExportable, IChildCollection, IFieldBuilder, IDocumentNode
{
	private string label;

	public bool IsFlagged
	{
		get
		{
			return PropertyStore.kld(this, FieldKey.uh);
		}
		set
		{
			PropertyStore.Z(this, FieldKey.uh, value);
		}
	}

	public string Label
	{
		get
		{
			return label;
		}
		set
		{
			label = value;
		}
	}

	public LabeledObject(ContainerContext context, string name = null)
		: base(context, CurveDefaults.yA, name, default(ElementFlags))
	{
	}

	public void ApplyFlag(CallOptions options = null)
	{
		IsFlagged = true;
	}

	public void ClearFlag(CallOptions options = null)
	{
		IsFlagged = false;
	}

	/// <summary>
	/// The flag is cleared first, so a reset object is always unflagged; a null argument leaves the
	/// label null.
	/// </summary>
	public void ResetLabel(string value = null)
	{
		IsFlagged = false;
		Label = value;
	}
}
