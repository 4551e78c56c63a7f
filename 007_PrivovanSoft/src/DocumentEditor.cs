/*
 * Builds one output document from page ranges taken out of other documents, then saves it. Each
 * load copies the chosen pages into the owned document and records which copy each source page
 * became; that map is then used to point link targets at the copies. Outlines, named entries and
 * the outline page mode are carried over only when a load imports every source page exactly once.
 * The output version is the highest one seen, and saving temporarily switches a process-wide
 * compatibility setting that all instances share through a counter and a lock.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.IO;
using System;

internal sealed class DocumentEditor : IDisposable
{
    private readonly Document4 document;
    private ObjectType version;
    public DocumentEditor()
    {
        document = new Document4();
        // A document without a version counts as Pdf17, both here and in LoadRanges.
        version = document.GetPdfVersion() ?? ObjectType.Pdf17;
    }
    private static readonly Object syncRoot = new Object();
    /// <summary>
    /// Number of saves in progress across all instances; the compatibility setting is restored only
    /// when this drops to zero.
    /// </summary>
    private static Int32 activeSaves = 0;
    /// <summary>
    /// Builds a new target from an existing one. The value from Z() is replaced by its entry in
    /// pageMap when it has one, the optional mlb() value is carried over, and the entries from
    /// position 1 on are replaced with merged copies of the source's entries. A value missing from
    /// pageMap is left as mle() created it.
    /// </summary>
    static ActionTarget RemapTarget(ActionTarget target, Dictionary<RotatedElement, RotatedElement> pageMap)
    {
        var result = ActionTarget.mle();
        if (pageMap.TryGetValue(target.Z(), out RotatedElement page))
        {
            result.Z(page);
        }
        if (target.mlb().HasValue)
        {
            result.Z(target.mlb());
        }
        ElementExtensions2.AsQhElement(result).RemoveAt(1);
        if (ElementExtensions2.AsQhElement(target).Count > 1)
        {
            for (var index = 1; index < ElementExtensions2.AsQhElement(target).Count; index++)
            {
                ElementExtensions2.AsQhElement(result).Add(ElementExtensions2.AsQhElement(target)[index].CanMerge());
            }
        }
        return result;
    }
    static void CopyOutlines(NodeList source, NodeList target, Dictionary<RotatedElement, RotatedElement> pageMap)
    {
        foreach (cr item in source)
        {
            var copy = target.AppendText(item.mgc());
            copy.Z(item.mfw());
            copy.Z(item.u());
            if (item.mfr().Any())
            {
                // When the item has an action list, only action dictionaries are copied. Each one
                // keeps a remapped target if it has one, otherwise its name if that is not empty;
                // otherwise it is dropped.
                foreach (var action in item.mfr().OfType<ActionDictionary>())
                {
                    if (action.GetTarget() is not null && action.GetTarget().Z() is not null)
                    {
                        copy.mfr().Z(RemapTarget(action.GetTarget(), pageMap));
                    }
                    else if (!String.IsNullOrEmpty(action.GetTargetName()))
                    {
                        copy.mfr().Z(action.GetTargetName());
                    }
                }
            }
            else if (item.mfs() is not null && item.mfs().Z() is not null)
            {
                copy.Z(RemapTarget(item.mfs(), pageMap));
            }
            else if (!String.IsNullOrEmpty(item.mft()))
            {
                copy.Z(item.mft());
            }
            // Recursing into the child lists mirrors the whole tree, not just the top level.
            CopyOutlines(item.mfv(), copy.mfv(), pageMap);
        }
    }
    public DocumentEditor LoadRanges(Stream stream, ChangeNotifier options, Size2D[] ranges)
    {
        // Returns before the stream is opened, so an empty range list reads nothing.
        if (ranges.Length == 0)
        {
            return this;
        }
        using (var source = Document4.LoadFromStream(stream, options))
        {
            version = version > (source.GetPdfVersion() ?? ObjectType.Pdf17) ? version : source.GetPdfVersion() ?? ObjectType.Pdf17;
            // Set of imported page indices. It becomes null on the first repeated index, so the
            // later check treats the load as partial.
            var imported = new HashSet<Int32>();
            var pageMap = new Dictionary<RotatedElement, RotatedElement>();
            var pageCount = source.GetPageCollection().Count;
            foreach (var range in ranges)
            {
                // Width is the first page and Height the count; adding them as Int64 keeps the sum
                // from overflowing. With 5 pages and a range of (3, 10), last is min(12, 4) = 4,
                // so pages 3 and 4 are copied; a start past the end copies nothing.
                var last = (Int32)Math.Min((Int64)range.Width() + range.Height() - 1, pageCount - 1);
                if (range.Width() <= last)
                {
                    for (var index = range.Width(); index <= last; index++)
                    {
                        var page = source.GetPageCollection()[index];
                        // A page named by more than one range maps to its last copy.
                        pageMap[page] = document.GetPageCollection().Z(page);
                        if (imported?.Add(index) == false)
                        {
                            imported = null;
                        }
                    }
                }
            }
            // Link targets in the copied pages still point at source pages. Each copy's action
            // dictionaries are paired by position with the source's and retargeted, which relies
            // on the copies keeping the same order and count.
            foreach (var pair in pageMap)
            {
                var sourceStyles = pair.Key.GetParent().OfType<ColorStyle2>().ToArray();
                var targetStyles = pair.Value.GetParent().OfType<ColorStyle2>().ToArray();
                for (var styleIndex = 0; styleIndex < sourceStyles.Length; styleIndex++)
                {
                    var sourceActions = sourceStyles[styleIndex].Elements().OfType<ActionDictionary>().ToArray();
                    var targetActions = targetStyles[styleIndex].Elements().OfType<ActionDictionary>().ToArray();
                    for (var actionIndex = 0; actionIndex < sourceActions.Length; actionIndex++)
                    {
                        var sourceAction = sourceActions[actionIndex];
                        var targetAction = targetActions[actionIndex];
                        if (sourceAction.GetTarget() is not null)
                        {
                            targetAction.SetTarget(RemapTarget(sourceAction.GetTarget(), pageMap));
                        }
                    }
                }
            }
            // A null set never equals the count, so repeated pages skip outline and named-entry
            // copying, just as a partial range does.
            if (imported?.Count == pageCount)
            {
                CopyOutlines(source.GetCustomInfo(), document.GetCustomInfo(), pageMap);
                // Named entries whose Z() is null are left out; the rest are remapped and replace
                // the target's entries.
                document.GetFontTable().Z().ReplaceEntries(
                    from g in source.GetFontTable().Z()
                    where g.Value.Z() is not null
                    select new KeyValuePair<StringValue, ActionTarget>(g.Key, RemapTarget(g.Value, pageMap)),
                    true);
                if (source.GetPageMode() == Tr.UseOutlines)
                {
                    document.SetPageMode(Tr.UseOutlines);
                }
            }
            return this;
        }
    }
    public DocumentEditor LoadRange(Stream stream, ChangeNotifier options, Int32 start, Int32 count)
    {
        // A negative start or count is rejected; a zero count returns without reading the stream.
        if (start < 0)
        {
            throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351749861));
        }
        if (count < 0)
        {
            throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351749874));
        }
        if (count == 0)
        {
            return this;
        }
        return LoadRanges(stream, options, new[] { new Size2D(start, count) });
    }
    public DocumentEditor Load(Stream stream)
    {
        // Int32.MaxValue as the count is clipped to the source's page count, so every page is
        // loaded.
        return LoadRange(stream, ChangeNotifier.Create(), 0, Int32.MaxValue);
    }
    public DocumentEditor LoadFile(String path, ChangeNotifier options, Size2D[] ranges)
    {
        // The file is opened read-only with shared reading and is closed when the load returns.
        using var file = new FileStream(Path.GetFullPath(path), FileMode.Open, FileAccess.Read, FileShare.Read);
        return LoadRanges(file, options, ranges);
    }
    public DocumentEditor LoadFileRange(String path, ChangeNotifier options, Int32 start, Int32 count)
    {
        using var file = new FileStream(Path.GetFullPath(path), FileMode.Open, FileAccess.Read, FileShare.Read);
        return LoadRange(file, options, start, count);
    }
    public DocumentEditor LoadFromPath(String path)
    {
        return LoadFileRange(path, ChangeNotifier.Create(), 0, Int32.MaxValue);
    }
    public void SaveTo(Stream stream)
    {
        // The setting is captured before this save changes it, and this call restores it only if
        // it is the last save to finish.
        var state = Document4.GetCompatibility();
        try
        {
            Interlocked.Increment(ref activeSaves);
            lock (syncRoot)
            {
                Document4.SetCompatibility(LicenseState.None);
            }
            var options = new ExportOptions();
            options.SetTargetVersion(version);
            document.SaveToStream(stream, options);
        }
        finally
        {
            Interlocked.Decrement(ref activeSaves);
            // While saves on other threads are still running, the setting stays at None until the
            // last of them finishes.
            if (activeSaves == 0)
            {
                lock (syncRoot)
                {
                    Document4.SetCompatibility(state);
                }
            }
        }
    }
    public void SaveToPath(String path)
    {
        var state = Document4.GetCompatibility();
        try
        {
            Interlocked.Increment(ref activeSaves);
            lock (syncRoot)
            {
                Document4.SetCompatibility(LicenseState.None);
            }
            var options = new ExportOptions();
            // Unlike SaveTo, this sets SetOwnsStream on the export options and writes to a path.
            options.SetOwnsStream(true);
            options.SetTargetVersion(version);
            document.SaveToFile(path, options);
        }
        finally
        {
            Interlocked.Decrement(ref activeSaves);
            if (activeSaves == 0)
            {
                lock (syncRoot)
                {
                    Document4.SetCompatibility(state);
                }
            }
        }
    }
    public void Dispose()
    {
        // Suppressing finalization stops the finalizer from disposing the document a second time.
        document?.Dispose();
        GC.SuppressFinalize(this);
    }
    ~DocumentEditor()
    {
        document?.Dispose();
    }
}
