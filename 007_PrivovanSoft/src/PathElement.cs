/*
 * Base for function objects read from a dictionary, or from a stream's dictionary. Create reads
 * the FunctionType number and hands the dictionary to one of four concrete kinds. Each instance
 * keeps its dictionary, registers itself as the dictionary's owner, and reads the Domain and Range
 * arrays on demand through DictionaryChain. Subclasses supply GetSegmentKind and may override
 * Transform and GetDimension, which otherwise return null and 0. The static Clamp and Interpolate
 * helpers handle limiting and linear mapping between ranges.
 */
using System.Collections.Generic;
using System.Linq;

internal abstract partial class PathElement : DeferredBase
{
    public abstract FunctionKind GetSegmentKind();

    /// <summary>
    /// Registers this element as the dictionary's owner, so the dictionary and the element refer to
    /// each other.
    /// </summary>
    public PathElement(HashDictionary dictionary)
    {
        this.dictionary = dictionary;
        ((TreeNodeBase)this.dictionary).Owner(this);
    }

    public static double Clamp(double value, double min, double max)
    {
        return System.Math.Min(System.Math.Max(value, min), max);
    }

    /// <summary>
    /// Linear mapping: value 5 from [0, 10] to [100, 200] gives 100 + 5 * 100 / 10 = 150. A
    /// zero-width source or target range returns toStart, which avoids division by zero.
    /// </summary>
    public static double Interpolate(double value, double fromStart, double fromEnd, double toStart, double toEnd)
    {
        if (fromStart == fromEnd)
        {
            return toStart;
        }
        if (toStart == toEnd)
        {
            return toStart;
        }
        return toStart + (value - fromStart) * (toEnd - toStart) / (fromEnd - fromStart);
    }

    internal override TreeNodeBase GetOrCreateResult()
    {
        return dictionary;
    }

    public int GetPointCount()
    {
        // Domain is read in pairs, so its element count is halved: an array of 4 numbers gives 2.
        return ((NodeList2)DictionaryChain.GetResolvedRequiredValue(ElementExtensions2.AsYhElement(this), Symbol.Domain, new ValueKind[] { ValueKind.Array })).Count / 2;
    }

    public virtual int GetDimension()
    {
        return 0;
    }

    public double[] GetPointValues()
    {
        NodeList2 domain = (NodeList2)DictionaryChain.GetResolvedRequiredValue(ElementExtensions2.AsYhElement(this), Symbol.Domain, new ValueKind[] { ValueKind.Array });
        return ((IEnumerable<VisitableNode>)domain).Select(node => ReadDouble(node)).ToArray();
    }

    public double[] GetCoordinates()
    {
        // The third argument is true only for kinds other than Sampled and Stitching. When the
        // lookup yields no array, null is returned.
        NodeList2 range = (NodeList2)DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this), Symbol.Range, GetSegmentKind() != FunctionKind.Sampled && GetSegmentKind() != FunctionKind.Stitching, new ValueKind[] { ValueKind.Array });
        if (range != null)
        {
            return ((IEnumerable<VisitableNode>)range).Select(node => ReadValue(node)).ToArray();
        }
        return null;
    }

    public virtual double[] Transform(double[] input)
    {
        return null;
    }

    public Document4 GetLayer()
    {
        // If GetOrCreateResult gives null, null is returned without calling ValidateWritable.
        return ((ClonableNode)GetOrCreateResult())?.ValidateWritable();
    }

    public static PathElement Create(ClonableNode node)
    {
        HashDictionary functionDictionary;
        PdfStreamObject stream = node as PdfStreamObject;
        // A stream contributes its dictionary; any other node is cast directly to HashDictionary,
        // so a node of another type throws InvalidCastException.
        functionDictionary = stream != null ? stream.GetDictionary() : (HashDictionary)node;
        IntegerValue type = (IntegerValue)DictionaryChain.GetResolvedRequiredValue(functionDictionary, Symbol.FunctionType, new ValueKind[] { ValueKind.Number });
        // Types 0, 2, 3 and 4 each go to their own factory. Every other number, including 1,
        // reaches the exception built by KeyedDefinition.CreateRoot.
        switch (type.GetEmpty())
        {
            case 0:
                return SampledGrid.Create(functionDictionary);
            case 2:
                return ExponentialFunction.Create(functionDictionary);
            case 3:
                return StitchingFunction.Create(functionDictionary);
            case 4:
                return PostScriptFunction.Create(functionDictionary);
            default:
                throw KeyedDefinition.CreateRoot(functionDictionary, Symbol.FunctionType, type, new ValueKind[] { ValueKind.Number });
        }
    }

    /// <summary>
    /// Each array entry must be a NumericValue, or the cast throws.
    /// </summary>
    private static double ReadDouble(VisitableNode node)
    {
        return ((NumericValue)node).GetEmpty();
    }

    private static double ReadValue(VisitableNode node)
    {
        return ((NumericValue)node).GetEmpty();
    }
}
