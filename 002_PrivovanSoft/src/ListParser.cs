internal sealed partial class ListParser
{
}
