/*
 * Holds three owner-bound lists of symbol entries, streams and declarations; only the stream list
 * adds behaviour, opening each stored stream item and wrapping it as a SymbolStream.
 */
using System.Collections.Generic;

internal sealed class ModuleSymbols : ChartNode
{
    private sealed class EntryCollection : ListBase<SymbolEntry>
    {
        private readonly ModuleSymbols owner;

        public EntryCollection(ModuleSymbols owner)
        {
            this.owner = owner;
        }
    }

    private sealed class StreamCollection : ListBase<SymbolStream>
    {
        private readonly ModuleSymbols owner;

        public StreamCollection(ModuleSymbols owner)
        {
            this.owner = owner;
        }

        public IEnumerable<SymbolStream> GetStreams()
        {
            TokenArray items = PropertyAccess.GetItems(this);
            if (items == null)
                yield break;

            // Version and count are captured once and rechecked before each item, so a change to
            // the list mid-enumeration throws instead of skipping or repeating items.
            int version = Version;
            int count = items.Count;
            for (int i = 0; i < count; i++)
            {
                if (version != Version || count != items.Count)
                    throw ExceptionFactory.CollectionModified();

                var value = (ConfigSource)TagHelpers.GetValue(items, i, new[] { ValueKind.Stream });
                // The source is disposed when the caller advances to the next item or stops
                // enumerating, not when the SymbolStream is created.
                using (var source = value.Open(ReadMode.Default, ReadOptions.None))
                {
                    yield return new SymbolStream(source);
                }
            }
        }
    }

    private sealed class DeclarationCollection : ListBase<SymbolDeclaration>
    {
        private readonly ModuleSymbols owner;

        public DeclarationCollection(ModuleSymbols owner)
        {
            this.owner = owner;
        }
    }
}
