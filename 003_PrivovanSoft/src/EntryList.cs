/*
 * Presents style declarations as an editable list whose only storage is a container reached
 * through a delegate. Reads filter the container's key/value pairs by an optional media query.
 * Appends write a new key built from the declaration and that query. Replacing by index is
 * refused, insertion works only at the end, and removal finds the entry by value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

internal sealed class EntryList : ListBase<PropertyDictionaryReader>, IList, ICollection, IEnumerable, IList<PropertyDictionaryReader>, ICollection<PropertyDictionaryReader>, IEnumerable<PropertyDictionaryReader>
{
    /// <summary>
    /// Called with false when reading, where a null result means an empty list. Called with true
    /// when adding, where the result is used without a null check.
    /// </summary>
    private readonly Func<bool, NodeFlattener> _GetStyleData;

    internal EntryList(Func<bool, NodeFlattener> getStyleData) => _GetStyleData = getStyleData;

    internal override ParentedNode GetParent() => null;

    private protected override int GetCount()
    {
        // Count re-runs the full filtered query each time, so every call costs a pass over the
        // container.
        return GetEntries().Count();
    }

    private protected override bool IsReadOnly() => false;

    private protected override IEnumerable<PropertyDictionaryReader> GetEntries()
    {
        var styleData = _GetStyleData(false);
        if (styleData == null)
            return Enumerable.Empty<PropertyDictionaryReader>();
        var styleRoot = ((PdfNode)PropertyAccess.mfh((ChartNode)styleData)).GetContainer();
        if (styleRoot == null)
            return Enumerable.Empty<PropertyDictionaryReader>();

        var query = styleData.afvc();
        if (query.HasValue)
        {
            // With a query present, amrn() chooses an exact match on each key's abm(). Otherwise
            // any key whose text starts with mediaKey, compared ordinally, belongs here.
            var mediaKey = string.Format(Messages.qrh(-835440644), query.Value);
            if (styleData.amrn())
                return styleRoot.alxf()
                    .Where(pair => string.Equals(pair.Key.abm(), mediaKey))
                    .Select(pair => pair.Value);
            return styleRoot.alxf()
                .Where(pair => pair.Key.ToString().StartsWith(mediaKey, StringComparison.Ordinal))
                .Select(pair => pair.Value);
        }
        // With no query, only keys whose abm() is empty and which also pass akef() are listed.
        return styleRoot.alxf()
            .Where(pair => string.IsNullOrEmpty(pair.Key.abm()) && pair.Key.akef())
            .Select(pair => pair.Value);
    }

    private protected override void SetElementAt(int index, PropertyDictionaryReader declaraction)
    {
        throw ExceptionFactory.prg();
    }

    private protected override void Insert2(int index, PropertyDictionaryReader declaraction)
    {
        // Inserting anywhere but the end throws, so Insert(Count, x) behaves like Add.
        if (index != Count)
            throw ExceptionFactory.prg();
        AppendItem(declaraction);
    }

    private protected override void AppendItem(PropertyDictionaryReader declaraction)
    {
        if (declaraction == null)
            throw new ArgumentNullException(nameof(declaraction));

        var styleData = _GetStyleData(true);
        var styleDocument = styleData.amrv();
        if (styleDocument == null)
            throw new NotSupportedException(Messages.qrh(-835441131));
        var styleRoot = ((PdfNode)PropertyAccess.mfh((ChartNode)styleDocument)).GetContainer();
        if (styleRoot == null)
            return;

        // The declaration is refused if it already appears in the container, in amrr()'s entries,
        // or in this list.
        if (styleRoot.alxf().Any(pair => declaraction.Equals(pair.Value)))
            throw new ArgumentException(@"The style declaration is already added.");
        if (styleData.amrr().Any(e => declaraction.Equals(e.amrq())))
            throw new ArgumentException(@"The style declaration is already added.");
        if (this.Any(e => declaraction.Equals(e)))
            throw new ArgumentException(@"The style declaration is already added.");

        var query = styleData.afvc();
        // With query "print" and amrn() false, the key text is "@media print" followed directly by
        // amqy(); otherwise it is amqy() alone.
        styleRoot.alxf().acfb(StringValue.pjm(query.HasValue && !styleData.amrn() ? $"@media {query.Value}{declaraction.amqy()}" : declaraction.amqy(), EncodingProvider.kif(), NameFlags.ikk), declaraction);
    }

    private protected override void RemoveAt2(int index)
    {
        // The target is fetched through the indexer before the container is resolved, since
        // removal matches by value rather than by position.
        var value = this[index];
        var styleData = _GetStyleData(false);
        if (styleData == null)
            return;
        var styleDocument = styleData.amrv();
        if (styleDocument == null)
            throw new NotSupportedException(Messages.qrh(-835441131));
        var styleRoot = ((PdfNode)PropertyAccess.mfh((ChartNode)styleDocument)).GetContainer();
        if (styleRoot == null)
            return;

        var item = styleRoot.alxf().Where(pair => value.Equals(pair.Value)).FirstOrDefault();
        // FirstOrDefault yields a default pair when nothing matches, and in that case nothing is
        // removed.
        if (!item.Equals(default(KeyValuePair<StringValue, PropertyDictionaryReader>)))
            styleRoot.alxf().acfc(item.Key);
    }

    public PropertyDictionaryReader CreateAndAdd(string cssText)
    {
        var declaraction = PropertyDictionaryReader.amqx(cssText);
        AppendItem(declaraction);
        // ymt is raised only after AppendItem returns, so a rejected declaration leaves it
        // unchanged.
        ymt++;
        return declaraction;
    }

    public PropertyDictionaryReader CreateNamedEntry(string cssText)
    {
        // Null and empty text both raise ArgumentNullException.
        if (string.IsNullOrEmpty(cssText))
            throw new ArgumentNullException(nameof(cssText));
        var declaraction = PropertyDictionaryReader.amqu();
        declaraction.amqz();
        declaraction.aftj(cssText);
        AppendItem(declaraction);
        ymt++;
        return declaraction;
    }
}
