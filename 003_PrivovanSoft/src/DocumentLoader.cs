/*
 * Builds a DocumentLoader over a CurveContext and fills two tables during construction: the
 * entries table, whose fourth tuple value ApplyOffsets sets from a numeric array, and pagesByKey,
 * which maps key hash codes to PdfStream values. Initialize runs the base initialization, then
 * ApplyOffsets, then collects the streams. RenderPage later opens one of those streams by key and
 * passes it to OutputWriter.Z with a cloned state and the chosen settings.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed partial class DocumentLoader : oO
{
    private DocumentLoader(CurveContext source)
        : base(source, null)
    {
        // pagesByKey must exist before Initialize runs, because Initialize stores streams into it.
        pagesByKey = new Dictionary<int, PdfStream>();
        Initialize();
    }

    public BoundsRect GetDefaultSettings()
    {
        return BoundsRect.Z((ItemKey)DictionaryAccess.C(NodeResolver.Z((LazyNode)this), CurveProperties.zT, new DataTag[1] { DataTag.Array }));
    }

    public AffineMatrix ReadOptions()
    {
        // The type pattern means a missing value, or one that is not an ItemKey, falls back to the
        // parameterless AffineMatrix.Z() instead of throwing.
        if (DictionaryAccess.C(NodeResolver.Z((LazyNode)this), CurveProperties.yn, true, new DataTag[1] { DataTag.Array }) is ItemKey itemKey)
        {
            return AffineMatrix.Z(itemKey);
        }

        return AffineMatrix.Z();
    }

    private protected override FontFile2 GetDefaultRoot()
    {
        return null;
    }

    private protected override void LoadNumberedEntries(ItemKey array)
    {
        // Items before the first number start at code 0. Example: [5, a, b, 10, c] stores a at 5,
        // b at 6 and c at 10; numbers never become entries, and a repeated code overwrites the
        // earlier entry.
        int code = 0;
        for (int i = 0; i < array.Count; i++)
        {
            CurvePoint item = ArrayAccess.C(array, i, new DataTag[2]
            {
            DataTag.Number,
            DataTag.Name
            });
            if (item is EmphasisKind number)
            {
                code = number.Z();
                continue;
            }

            entries[code] = (null, System.Array.Empty<char>(), item.GetHashCode(), 0.0);
            code++;
        }
    }

    private protected override void LoadCustomKey(CurveProperties key)
    {
    }

    private protected override void ApplyOffsets()
    {
        ItemKey widths = (ItemKey)DictionaryAccess.C(NodeResolver.Z((LazyNode)this), CurveProperties.dd, true, new DataTag[1]
        {
        DataTag.Array
        });
        EmphasisKind first = (EmphasisKind)DictionaryAccess.C(NodeResolver.Z((LazyNode)this), CurveProperties.GT, true, new DataTag[1]
        {
        DataTag.Number
        });
        EmphasisKind last = (EmphasisKind)DictionaryAccess.C(NodeResolver.Z((LazyNode)this), CurveProperties.y0, true, new DataTag[1]
        {
        DataTag.Number
        });
        // All three values must be present; last takes part only in this check, and the loop
        // length comes from widths.Count.
        if (widths != null && first != null && last != null)
        {
            AffineMatrix matrix = ReadOptions();
            int start = first.Z();
            for (int i = 0; i < widths.Count; i++)
            {
                // Example: first = 32 with three widths updates keys 32, 33 and 34. Keys with no
                // entry are skipped. Each width becomes the point (width, 0), is transformed by
                // the ReadOptions matrix, and its Z() value is stored.
                int key = start + i;
                if (entries.TryGetValue(key, out var value))
                {
                    Point2D point = new Point2D(((FillSpec)ArrayAccess.C(widths, i, new DataTag[1]
                    {
                    DataTag.Number
                    })).Z(), 0.0);
                    point = matrix.Z(point);
                    entries[key] = (value.Item1, value.Item2, value.Item3, point.Z());
                }
            }
        }
    }

    public OutputWriter RenderPage(int pageKey, TextFormatState state, SettingsRegistry registry)
    {
        if (!pagesByKey.TryGetValue(pageKey, out var value))
        {
            return null;
        }

        using System.IO.Stream stream = value.Z(default(StreamReadMode), default(StreamWriteMode));
        // The using declaration disposes the stream when RenderPage returns, after OutputWriter.Z
        // has been called with it.
        CurveContext resources = DictionaryAccess.C(value.kww(), CurveProperties.VR, true, new DataTag[1]
        {
        DataTag.Dictionary
        }) as CurveContext;
        SettingsRegistry settings = (resources != null) ? SettingsRegistry.Create(resources) : registry;
        // state is replaced by the Clone result before Effects is reset, so the reset is made on
        // the returned object rather than through the caller's reference.
        state = state.Clone();
        state.Effects = AffineMatrix.Z();
        return OutputWriter.Z(((Dq)this).Z(), stream, state, settings);
    }

    internal override void Initialize()
    {
        // ApplyOffsets follows the base initialization and rewrites only keys that entries holds
        // at that point.
        base.Initialize();
        ApplyOffsets();
        if (DictionaryAccess.C(NodeResolver.Z((LazyNode)this), CurveProperties.h9, true, new DataTag[1]
        {
        DataTag.Dictionary
        }) is CurveContext dictionary)
        {
            // Only CurveProperties keys whose values are PdfStream are stored, each under the
            // key's hash code, so a later key with an equal hash code replaces an earlier one.
            foreach (CurveProperties item in dictionary.lhx().OfType<CurveProperties>())
            {
                if (DictionaryAccess.C(dictionary, item, true, new DataTag[1]
                {
                DataTag.Stream
            }) is PdfStream value)
                {
                    pagesByKey[item.GetHashCode()] = value;
                }
            }

        }
    }

    public static DocumentLoader Z(CurveContext source)
    {
        return NodeResolver.Z((IDataScope)source, () => new DocumentLoader(source));
    }
}
