/*
 * Builds a per-code table in gqg for this element's dictionary: BuildSlots assigns codes from an
 * array of numbers and names, and ApplyWidths then fills each slot's width from the width array
 * transformed by the Defaults matrix. Initialize also collects the stream entries of the
 * dictionary under Symbol.h9 into ecj, keyed by each name's hash code. Open turns one of those
 * streams into a Document3, or returns null for an unknown code.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal sealed partial class SectionIndex : FontBase
{
    public BoundingBox GetRoot()
    {
        return BoundingBox.FromHandle((NodeList2)DictionaryChain.GetResolvedRequiredValue(ElementExtensions2.AsYhElement(this), Symbol.zT, new ValueKind[1] { ValueKind.Array }));
    }

    public Matrix2D Defaults()
    {
        // A missing or non-array entry yields the identity matrix.
        if (!(DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this), Symbol.yn, true, new ValueKind[1] { ValueKind.Array }) is NodeList2 numbers))
        {
            return Matrix2D.Identity();
        }
        return Matrix2D.FromNumbers(numbers);
    }

    private protected override FontFace ComputeValue()
    {
        return null;
    }

    private protected override void BuildSlots(NodeList2 items)
    {
        int num = 0;
        for (int i = 0; i < items.Count; i++)
        {
            VisitableNode entry = ValueHelpers.C(items, i, new ValueKind[2] { ValueKind.Number, ValueKind.Name });
            // An integer sets the code for the entries that follow; each other entry takes the
            // current code and bumps it, so [5, a, b, 10, c] fills codes 5, 6 and 10.
            if (entry is IntegerValue integer)
            {
                num = integer.GetEmpty();
                continue;
            }
            // A new slot stores the entry's hash code and a zero width for ApplyWidths to fill.
            gqg[num] = (default(int?), Array.Empty<char>(), entry.GetHashCode(), 0.0);
            num++;
        }
    }

    private protected override void LoadEncoding(Symbol encoding)
    {
    }

    private protected override void ApplyWidths()
    {
        NodeList2 widths = (NodeList2)DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this), Symbol.dd, true, new ValueKind[1] { ValueKind.Array });
        IntegerValue firstChar = (IntegerValue)DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this), Symbol.GT, true, new ValueKind[1] { ValueKind.Number });
        IntegerValue lastChar = (IntegerValue)DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this), Symbol.y0, true, new ValueKind[1] { ValueKind.Number });
        // All three entries are needed; without any one the zero widths from BuildSlots stay.
        if (widths == null || firstChar == null || lastChar == null)
        {
            return;
        }
        Matrix2D matrix = Defaults();
        int num = firstChar.GetEmpty();
        for (int i = 0; i < widths.Count; i++)
        {
            // Width i belongs to code firstChar + i, so with firstChar 32 the fourth width goes to
            // code 35; codes without a slot are skipped.
            int key = num + i;
            if (!gqg.TryGetValue(key, out var value))
            {
                continue;
            }
            PageSize point = new PageSize(((NumericValue)ValueHelpers.C(widths, i, new ValueKind[1] { ValueKind.Number })).GetEmpty(), 0.0);
            // The width is carried as point (w, 0) through the matrix, and only the resulting
            // width replaces the slot's fourth item.
            point = matrix.TransformPoint(point);
            gqg[key] = (value.Item1, value.Item2, value.Item3, point.GetWidth());
        }
    }

    public Document3 Open(int code, ElementProperties properties, Registry registry)
    {
        if (!ecj.TryGetValue(code, out var value))
        {
            return null;
        }
        // The stream is disposed when Open returns, so FromStream has to read what it needs during
        // the call.
        using (Stream stream = value.OpenStream(StreamMode.Default, StreamAccess.Unspecified))
        {
            Registry dr;
            // A stream with its own resources dictionary gets a new registry built from it;
            // otherwise the caller's registry is used.
            if (!(DictionaryChain.GetResolvedValue(value.GetDictionary(), Symbol.VR, true, new ValueKind[1] { ValueKind.Dictionary }) is HashDictionary resources))
            {
                dr = registry;
            }
            else
            {
                Registry dr2 = Registry.Create(resources);
                dr = dr2;
            }
            registry = dr;
            properties = properties.Z();
            properties.I = Matrix2D.Identity();
            return Document3.FromStream(((PageElement)this).GetRoot(), stream, properties, registry);
        }
    }

    internal override void Initialize()
    {
        base.Initialize();
        ApplyWidths();
        if (DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(this), Symbol.h9, true, new ValueKind[1] { ValueKind.Dictionary }) is HashDictionary procedures)
        {
            foreach (Symbol item in procedures.GetKeyCollection().OfType<Symbol>())
            {
                if (DictionaryChain.GetResolvedValue(procedures, item, true, new ValueKind[1] { ValueKind.Stream }) is PdfStreamObject value)
                {
                    ecj[item.GetHashCode()] = value;
                }
            }
        }
    }

    public static SectionIndex FromNode(HashDictionary node)
    {
        return ElementExtensions2.GetOrCreate(node, () => new SectionIndex(node));
    }

    private SectionIndex(HashDictionary node)
        : base(node, null)
    {
        // ecj is created before Initialize, which fills it.
        ecj = new Dictionary<int, PdfStreamObject>();
        Initialize();
    }
}
