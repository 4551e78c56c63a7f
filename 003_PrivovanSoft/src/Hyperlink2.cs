/// <summary>
/// A text record that stores a description and a second string in PropertyStore, keeps its location
/// as text content, and has QwFgu queue a change notification when the FieldKey.e flag is set.
/// </summary>
internal sealed class Hyperlink2 : TextRecord, IStyleRoot, IElementContainer, CallOptions, IElement, IBorderable, IContainer, IExportable, IChildCollection, IFieldBuilder, IDocumentNode, ZC
{
	public Hyperlink2(ContainerContext context, string name = null) : base(context, CurveDefaults.Ch, name, (ElementFlags)2048U){
		
	}
	
	public string GetDescription()
	{
		return PropertyStore.Z(this, FieldKey.A);
	}
	
	public void SetDescription(string description)
	{
		PropertyStore.Z(this, FieldKey.A, description, false);
	}
	
	/// <summary>
	/// Reads the string slot FieldKey.Z, the same slot PushSource writes.
	/// </summary>
	public string IsHidden()
	{
		return PropertyStore.Z(this, FieldKey.Z);
	}
	
	public void PushSource(string source)
	{
		PropertyStore.Z(this, FieldKey.Z, source, false);
	}
	
	public string Location
	{
		get
		{
			return this.GetTextContent();
		}
	}
	
	public void PushTarget(string target)
	{
		this.SetTextContent(target);
	}
	
	public override void QwFgu()
	{
		if (PropertyStore.klb(this, FieldKey.e))
		{
			this.QueueChangeNotification(true);
		}
	}
}
