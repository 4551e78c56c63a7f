internal sealed partial class TextRunContainer : ChainNode,ChainInterface
{
}
