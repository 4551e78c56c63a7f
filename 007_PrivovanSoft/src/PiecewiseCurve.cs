/*
 * Function made of subfunctions, each covering one interval of the input domain, with the
 * intervals split at Breakpoints. Transform clamps the first input to the domain, finds its
 * interval, remaps it with that interval's Encode pair and hands the array to the matching
 * subfunction. Every array is resolved from the element's dictionary again on each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class PiecewiseCurve : PathElement
{
    private PiecewiseCurve(HashDictionary dictionary) : base(dictionary) {}

    public override SegmentKind GetSegmentKind() => SegmentKind.Array;

    public override int GetDimension()
    {
        // Uses the length of the resolved Range array when present, else the first subfunction's
        // dimension; with no subfunctions First throws InvalidOperationException.
        return (DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this), Symbol.Range, true, new[] { ValueKind.Array }) as NodeList2)?.Count
            ?? GetPointCount().First().GetDimension();
    }

    /// <summary>
    /// The sequence is lazy, so each enumeration calls PathElement.Create again for every entry.
    /// </summary>
    public IEnumerable<PathElement> GetPointCount() =>
        ((NodeList2)DictionaryChain.GetResolvedRequiredValue(ElementExtensions2.AsYhElement(this), Symbol.Functions, new[] { ValueKind.Array })).Select(x => PathElement.Create((ClonableNode)x.CanMerge()));

    public double[] Breakpoints() =>
        ((NodeList2)DictionaryChain.GetResolvedRequiredValue(ElementExtensions2.AsYhElement(this), Symbol.Bounds, new[] { ValueKind.Array })).Select(x => ((NumericValue)x).GetEmpty()).ToArray();

    public double[] GetCoordinates() =>
        ((NodeList2)DictionaryChain.GetResolvedRequiredValue(ElementExtensions2.AsYhElement(this), Symbol.Encode, new[] { ValueKind.Array })).Select(x => ((NumericValue)x).GetEmpty()).ToArray();

    public override double[] Transform(double[] input)
    {
        double[] bounds = this.Breakpoints();
        double[] domain = this.GetPointValues();
        double[] encode = this.GetCoordinates();
        PathElement[] functions = this.GetPointCount().ToArray();

        // The caller's array is changed in place, here and again before delegating.
        input[0] = PathElement.Clamp(input[0], domain[0], domain[1]);

        int i;
        // Finds the first breakpoint above the input: with bounds [0.5] and input 0.7, i ends at
        // 1, so the interval is [0.5, domain[1]] and functions[1] is used.
        for (i = 0; i < bounds.Length; i++)
        {
            if (input[0] < bounds[i])
            {
                break;
            }
        }

        double lower;
        double upper;

        // With no breakpoints and a single subfunction, the whole domain is the interval.
        if (i == 0 && functions.Length == 1)
        {
            lower = domain[0];
            upper = domain[1];
        }
        else if (i == 0)
        {
            lower = domain[0];
            upper = bounds[0];
        }
        else if (i == bounds.Length)
        {
            lower = bounds[bounds.Length - 1];
            upper = domain[1];
        }
        else
        {
            lower = bounds[i - 1];
            upper = bounds[i];
        }

        // Interval i uses the pair encode[2i] and encode[2i+1].
        input[0] = PathElement.Interpolate(input[0], lower, upper, encode[i * 2], encode[i * 2 + 1]);
        return functions[i].Transform(input);
    }

    public static PiecewiseCurve Create(HashDictionary dictionary) => ElementExtensions2.GetOrCreate(dictionary, () => new PiecewiseCurve(dictionary));
}
