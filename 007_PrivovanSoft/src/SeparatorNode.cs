/*
 * A FontMetrics subtype whose level is always 0, created only through Create. ToString writes two
 * embedded heading lines and then the label at FontMetrics.LabelIndex.
 */
using System.Text;

internal sealed class SeparatorNode : FontMetrics
{
    private SeparatorNode(ArrayShape shape)
        : base(shape)
    {
    }

    public override int Level()
    {
        return 0;
    }

    public static FontMetrics Create(ArrayShape shape)
    {
        return new SeparatorNode(shape);
    }

    public override string ToString()
    {
        StringBuilder stringBuilder = new StringBuilder(EmbeddedStrings.GetString(-1352124526) + FontMetrics.LineBreak);
        stringBuilder.Append(EmbeddedStrings.GetString(-1352124508) + FontMetrics.LineBreak).Append(Labels[FontMetrics.LabelIndex]).Append(FontMetrics.LineBreak);
        return stringBuilder.ToString();
    }
}
