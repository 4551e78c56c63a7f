internal partial class FontCollector : ContentCollection
{
}
