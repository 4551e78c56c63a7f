/*
 * Classifies which of three optional nodes are set and turns them into a translation matrix.
 * Kind() picks a code from the pattern of nulls. Description() passes that code and the parts'
 * joined descriptions to StringUtil.mol. Convert() reads each part as a Length2 offset along one
 * axis.
 */
using System;

internal sealed class AxisCombo : IStyleConverter, IAxisLike, INode
{
    private readonly INode first;
    private readonly INode second;
    private readonly INode third;

    public AxisCombo(INode first, INode second, INode third)
    {
        this.first = first;
        this.second = second;
        this.third = third;
    }

    /// <summary>
    /// Only the three exact one-part patterns give X, P or G. Any other case with third null,
    /// including all three null, gives A. Third set together with another part gives K.
    /// </summary>
    public string Kind()
    {
        if (first != null && second == null && third == null)
        {
            return CharSets.X;
        }

        if (first == null && second != null && third == null)
        {
            return CharSets.P;
        }

        if (first == null && second == null && third != null)
        {
            return CharSets.G;
        }

        if (third == null)
        {
            return CharSets.A;
        }

        return CharSets.K;
    }

    public INode[] Parts()
    {
        return new[] { first, second, third };
    }

    public string Description()
    {
        return StringUtil.mol(Kind(), QueryExtensions.JoinDescriptions(Parts(), EmbeddedStrings.GetString(-1352013694)));
    }

    public INode First()
    {
        return first;
    }

    public INode Second()
    {
        return second;
    }

    public INode Third()
    {
        return third;
    }

    public Matrix4x4 Convert(IRenderOptions options)
    {
        // A part that is null or not a Length2 adds nothing on its axis.
        Length2 x = first as Length2? ?? Length2.Zero;
        Length2 y = second as Length2? ?? Length2.Zero;
        Length2 z = third as Length2? ?? Length2.Zero;

        // x and y convert against the horizontal and vertical aggregates, and z uses
        // AggregateKind.None. The three offsets follow the identity pattern of the first nine
        // matrix arguments.
        double tx = x.ToPixels(options, AggregateKind.Horizontal);
        double ty = y.ToPixels(options, AggregateKind.Vertical);
        double tz = z.ToPixels(options, AggregateKind.None);

        return new Matrix4x4(1d, 0d, 0d, 0d, 1d, 0d, 0d, 0d, 1d, tx, ty, tz, 0d, 0d, 0d);
    }
}
