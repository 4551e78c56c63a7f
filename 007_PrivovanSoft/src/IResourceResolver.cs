/// <summary>
/// Looks up a rule by its name.
/// </summary>
internal interface IResourceResolver {
 IRule Resolve(string name);
}
