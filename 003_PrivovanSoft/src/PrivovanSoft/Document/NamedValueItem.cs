/*
 * An ElementNode2 whose constructor passes every argument through to the base class. Its only
 * added behaviour is resolving a string through PropertyStore.Resolve with itself as the owner.
 */
namespace PrivovanSoft.Document;

internal sealed class NamedValueItem : ElementNode2
{
    public NamedValueItem(ContainerContext type, string description, string syntax, string name, ElementFlags dataType = default)
        : base(type, description, syntax, name, dataType)
    {
    }

    public override CallOptions ResolveItem(string str)
    {
        return PropertyStore.Resolve(this, str);
    }
}
