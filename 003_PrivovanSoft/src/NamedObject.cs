/*
 * Keeps an element's name with a fallback chain and provides a field, made on first request. When
 * the field's text changes, the change is written to the element's JA property.
 */
using System;

internal sealed class NamedObject : ElementBase2, Fd, IElementContainer, CallOptions, IElement, IBorderable, IContainer, IExportable, IChildCollection, IFieldBuilder, IDocumentNode, DU
	{
	private string name;
	private string alternateName;
	private LC field;
	public NamedObject(ContainerContext writer, string text=null) : base(writer, CurveDefaults.Qh, text, 0)
		{
		}

	public string Name()
		{
		// Falls back to DefaultName, which prefers the alternate name. For example, name null and
		// alternate "A" gives "A", while name "N" and alternate "A" gives Name "N" but DisplayName
		// "A".
		return this.name??this.DefaultName();
		}

	public void SetName(string text)
		{
		this.name=text;
		}

	public override string DefaultName()
		{
		return this.alternateName??this.name??base.DefaultName();
		}

	public override void SetDefaultName(string text)
		{
		base.SetDefaultName(text);
		}

	public string DisplayName()
		{
		return this.DefaultName();
		}

	public void SetDisplayName(string text)
		{
		this.alternateName=text;
		}

	eC IFieldBuilder.FdFgZ()
		{
		// The field is created once and then kept; until then, NotifyObservers does nothing.
		if (field==null)
			{
			field=new LC(PropertyStore.Z(this, FieldKey.JA));
			field.eAFgZ(new Action<string>(this.OnFieldTextChanged));
			}
		return field;
		}

	public string Kind()
		{
		return CurveDefaults.Qh;
		}

	internal override void ResetAlternateName()
		{
		alternateName=null;
		}

	internal void NotifyObservers(string text)
		{
		field?.eAFgZ(text);
		}

	protected override bool IsNameReady()
		{
		return true;
		}

	private void OnFieldTextChanged(string text)
		{
		((ElementNode2)this).SetPropertyValue(FieldKey.JA, text);
		}
	}
