internal sealed partial class AncestorNode : ChainNode,ChainInterface,AncestorInterface
{
}
