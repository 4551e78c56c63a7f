internal sealed class ElementSequence : ElementCollectionBase
{
}
