namespace PrivovanSoft.Document
{
    /// <summary>
    /// Supplies the border of one side when a MultipleBorders is read through the format it
    /// belongs to (style and inheritance chain); null means the side is not set.
    /// </summary>
    internal interface IMultipleBordersResolving
    {
        SingleBorder? GetSingleBorder(SingleBorderType borderType);
    }
}
