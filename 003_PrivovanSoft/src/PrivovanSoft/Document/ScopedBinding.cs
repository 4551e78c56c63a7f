/*
 * Event arguments that carry an ItemSource owner and a DispatchRequest target. The event kind
 * comes from the target: Dispatched when one is given, Cleared when it is null. The setters are
 * private, so both values are fixed once the object is built.
 */
namespace PrivovanSoft.Document;

internal sealed class ScopedBinding : EventArgsBase
{
    private ItemSource owner;

    private DispatchRequest target;

    public ScopedBinding(ItemSource pattern, DispatchRequest attributeData)
        : base(attributeData != null ? EventKind.Dispatched : EventKind.Cleared, false, false)
    {
        this.Target(attributeData);
        this.Owner(pattern);
    }

    public ItemSource Owner()
    {
        return this.owner;
    }

    private void Owner(ItemSource value)
    {
        this.owner = value;
    }

    public DispatchRequest Target()
    {
        return this.target;
    }

    private void Target(DispatchRequest value)
    {
        this.target = value;
    }
}
