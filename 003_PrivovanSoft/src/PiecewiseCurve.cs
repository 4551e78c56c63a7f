/*
 * Evaluates a piecewise curve: the first input coordinate picks one of several child nodes by
 * where it falls among the breakpoints. That coordinate is then passed through CurveNode.Z with
 * the interval bounds and the child's pair of values before the child evaluates it. Children,
 * breakpoints and values are read as arrays on every call. Instances are obtained through Create.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class PiecewiseCurve : CurveNode
{
    private PiecewiseCurve(CurveContext context) : base(context)
    {
    }

    public override CurveKind Kind
    {
        get
        {
            return CurveKind.Stitching;
        }
    }

    public override int LeafCount
    {
        get
        {
            // When the NR entry is an ItemKey its count is used; otherwise the cast yields null
            // and the first child's leaf count is used, which throws if there are no children.
            ItemKey items = DictionaryAccess.C(NodeResolver.Z(this), CurveProperties.NR, true, new DataTag[]
            {
                DataTag.Array
            }) as ItemKey;
            if (items != null)
            {
                return items.Count;
            }
            return Enumerable.First<CurveNode>(Children()).LeafCount;
        }
    }

    public IEnumerable<CurveNode> Children()
    {
        return Enumerable.Select((ItemKey)DictionaryAccess.C(NodeResolver.Z(this), CurveProperties.An, new DataTag[]
        {
            DataTag.Array
        }), (CurvePoint point) => CurveNode.Z((ContextHost)point.fJFgZ()));
    }

    public double[] Breakpoints()
    {
        return Enumerable.ToArray(Enumerable.Select((ItemKey)DictionaryAccess.C(NodeResolver.Z(this), CurveProperties.hh, new DataTag[]
        {
            DataTag.Array
        }), (CurvePoint point) => ((FillSpec)point).Z()));
    }

    public double[] Values()
    {
        return Enumerable.ToArray(Enumerable.Select((ItemKey)DictionaryAccess.C(NodeResolver.Z(this), CurveProperties.gB, new DataTag[]
        {
            DataTag.Array
        }), (CurvePoint point) => ((FillSpec)point).Z()));
    }

    public override double[] Evaluate(double[] input)
    {
        double[] breakpoints = Breakpoints();
        CurveNode[] children = Enumerable.ToArray<CurveNode>(Children());
        double[] domain = iwt();
        double[] values = Values();
        input[0] = CurveNode.Z(input[0], domain[0], domain[1]);
        int index;
        // Stops at the first breakpoint strictly greater than the input, or at breakpoints.Length
        // if there is none. For example, breakpoints [0.3, 0.7] with input 0.5 gives index 1, and
        // input 0.3 also gives index 1.
        for (index = 0; index < breakpoints.Length; index++)
        {
            if (input[0] < breakpoints[index])
            {
                break;
            }
        }
        double lower;
        double upper;
        // A lone child spans the whole domain, and the edge intervals extend to the domain ends.
        if (index == 0 && children.Length == 1)
        {
            lower = domain[0];
            upper = domain[1];
        }
        else if (index == 0)
        {
            lower = domain[0];
            upper = breakpoints[0];
        }
        else if (index == breakpoints.Length)
        {
            lower = breakpoints[breakpoints.Length - 1];
            upper = domain[1];
        }
        else
        {
            lower = breakpoints[index - 1];
            upper = breakpoints[index];
        }
        // Values hold two entries per child, so index 1 uses values[2] and values[3].
        input[0] = CurveNode.Z(input[0], lower, upper, values[index * 2], values[index * 2 + 1]);
        return children[index].Evaluate(input);
    }

    public static PiecewiseCurve Create(CurveContext context)
    {
        // The constructor is private, so the factory lambda is handed to the resolver.
        return NodeResolver.Z<PiecewiseCurve>(context, () => new PiecewiseCurve(context));
    }
}
