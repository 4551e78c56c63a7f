/// <summary>
/// Sealed subclass of ValueSequenceBase that adds no members of its own.
/// </summary>
internal sealed class ItemWalker : ValueSequenceBase
{
}
