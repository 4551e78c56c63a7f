/// <summary>
/// Resolves a filter for an input element by name.
/// </summary>
internal interface IValueResolver {
 FilterBase ResolveValue(IInputElement input, string name);
}
