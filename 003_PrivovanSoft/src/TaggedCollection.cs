/// <summary>
/// Adds no members; all behaviour comes from ElementCollectionBase.
/// </summary>
internal sealed class TaggedCollection : ElementCollectionBase
{
}
