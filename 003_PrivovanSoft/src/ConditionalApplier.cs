/// <summary>
/// Passes value to UpdateStyleValue when name matches FieldKey.b and target is an IElementContainer
/// or IIdentifiable.
/// </summary>
internal sealed class ConditionalApplier : IEventDispatcher
{
	void IEventDispatcher.Dispatch(CallOptions target, string name, string value)
	{
		if (Convert2.Z(name, FieldKey.b) && (target is IElementContainer || target is IIdentifiable))
		{
			StyleExtensions.UpdateStyleValue(target, value);
		}
	}
}
