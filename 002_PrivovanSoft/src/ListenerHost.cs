internal sealed partial class ListenerHost : ListenerBase
{
}
