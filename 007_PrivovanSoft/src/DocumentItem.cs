/*
 * Text field node that keeps its title, column count and row count as strings in a PropertyStore
 * under fixed keys. Its text is routed through RenderText and AssignText, and its state is saved
 * and restored as an H3 handle.
 */
using System.Runtime.CompilerServices;

internal sealed class DocumentItem : TextFieldBase, St, StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed, IFormValidity
{
	public DocumentItem(DocumentContext context, string prefix = null) : base(context, KeyNames.ZA, prefix, ElementFlags2.LineTolerance)
	{
	}

	[SpecialName]
	public string Title() => PropertyStore.Z((NodeBase) this, PropertyKeys.bh);

	[SpecialName]
	public void Title(string value) => PropertyStore.Z((NodeBase) this, PropertyKeys.bh, value, false);

	[SpecialName]
	public override string Spacing() => this.RenderText();

	[SpecialName]
	public override void Caption(string value) => this.AssignText(value);

	[SpecialName]
	public int SelectAll() => this.StFgy().Length;

	/// <summary>
	/// The value is stored as a string and passed to StringUtil.Z with 2 as the second argument
	/// (Rows below passes 20); setters write value.ToString() back.
	/// </summary>
	[SpecialName]
	public int Columns() => StringUtil.Z(PropertyStore.Z((NodeBase) this, PropertyKeys.z), 2);

	[SpecialName]
	public void Columns(int value) => PropertyStore.Z((NodeBase) this, PropertyKeys.z, value.ToString(), false);

	[SpecialName]
	public int Rows() => StringUtil.Z(PropertyStore.Z((NodeBase) this, PropertyKeys.a), 20);

	[SpecialName]
	public void Rows(int value) => PropertyStore.Z((NodeBase) this, PropertyKeys.a, value.ToString(), false);

	[SpecialName]
	public string Kind() => KeyNames.ZA;

	internal bool IsLocked() => !this.StFgu() && !this.StFgy();

	internal override void WriteTo(PayloadBuilder builder, StyledNode owner) => this.AddFieldInfo(builder, this.Kind());

	internal override H3 GetHandle() => new H3(this.StFgZ(), this.Kind(), this.StFgy());

	/// <summary>
	/// Returns without change unless StringUtil.Z returns true both for state.C() against Kind()
	/// and for state.Z() against StFgZ(); only then is state.u() passed to StFgC.
	/// </summary>
	internal override void SetHandle(H3 state)
	{
		if (!StringUtil.Z(state.C(), this.Kind()) || !StringUtil.Z(state.Z(), this.StFgZ()))
			return;
		this.StFgC(state.u());
	}
}
