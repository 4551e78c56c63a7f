/// <summary>
/// Maps a layout to a converter: EncodedImage gives StreamFactory, PictureNode gives
/// ShapeConverter, and anything else gives null.
/// </summary>
internal sealed class NodeFactory
{
    public NodeFactory()
    {
    }

    internal static ConverterBase Create(SegmentLayout layout)
    {
        if (layout is EncodedImage)
        {
            return new StreamFactory();
        }
        if (layout is PictureNode)
        {
            return new ShapeConverter();
        }
        return null;
    }
}
