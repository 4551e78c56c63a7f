internal sealed partial class ElementHost : ElementBase,ElementInterface,DocumentInterface,IElement,IChildContainer,EventInterface,ElementTypeInterface,NodeInterface,TextInterface,CloneInterface,ContainerInterface
{
}
