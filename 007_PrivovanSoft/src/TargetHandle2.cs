/*
 * Event carrying a Handle and a SourcePosition, created with type Constants.y and both boolean
 * base flags false. The handle is exposed as an integer and as description text.
 */
using System.Runtime.CompilerServices;
using System.Collections.Generic;

internal sealed class TargetHandle2 : DomEvent
{
	readonly Handle handle;
	readonly SourcePosition position;

	public TargetHandle2(Handle handle, SourcePosition position) : base(Constants.y, false, false)
	{
		this.handle = handle;
		this.position = position;
	}

	public SourcePosition GetParent()
	{
		return position;
	}

	public int GetHandleIndex()
	{
		return CommandExtensions.ToInt(handle);
	}

	public string GetHandleName()
	{
		return CollectionExtensions.GetDescription(handle);
	}
}
