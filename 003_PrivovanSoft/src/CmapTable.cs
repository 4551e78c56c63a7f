internal sealed partial class CmapTable
{
}
