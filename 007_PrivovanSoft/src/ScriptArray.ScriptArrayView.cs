internal sealed partial class ScriptArray : DeferredBase
{
    private sealed partial class ScriptArrayView : ListBase<DictionaryValueReader>
    {
        /// <summary>
        /// Registers this view as owner of the list node, and GetOrCreateResult hands back that
        /// same list.
        /// </summary>
        private ScriptArrayView(NodeList2 array)
              : base()
        {
            this.items = array;
            ((TreeNodeBase)this.items).Owner((DeferredBase)this);
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        internal override TreeNodeBase GetOrCreateResult()
        {
            return this.items;
        }

        private protected override DictionaryValueReader GetItemAt(int index)
        {
            // The element at index must resolve to a dictionary, and each access wraps it in a new
            // DictionaryValueReader.
            return DictionaryValueReader.Create((HashDictionary)ValueHelpers.C(this.items, index, new ValueKind[] { ValueKind.Dictionary }));
        }

        private protected override global::System.Collections.Generic.IEnumerable<DictionaryValueReader> GetItems()
        {
            // Snapshots the version counter and the count. If either changes while enumerating,
            // the next step throws; for example, with 3 items, appending one after the first yield
            // makes the count 4, and resuming fails.
            int version = this.dkm;
            int count = this.items.Count;
            for (int index = 0; index < count; index++)
            {
                if (version != this.dkm || count != this.items.Count)
                {
                    throw ExceptionFactory.InvalidStateDefault();
                }

                yield return DictionaryValueReader.Create((HashDictionary)ValueHelpers.C(this.items, index, new ValueKind[] { ValueKind.Dictionary }));
            }
        }

        private protected override void AppendItem(DictionaryValueReader item)
        {
            if (item == null)
            {
                throw new global::System.ArgumentNullException(EmbeddedStrings.GetString(-1351755867));
            }

            // Stores the reader's underlying dictionary element in the list, not the reader
            // object.
            this.items.Add(ElementExtensions2.AsYhElement((DeferredBase)item));
        }

        private protected override void InsertItem(int index, DictionaryValueReader item)
        {
            if (item == null)
            {
                throw new global::System.ArgumentNullException(EmbeddedStrings.GetString(-1351755816));
            }

            this.items.Insert(index, ElementExtensions2.AsYhElement((DeferredBase)item));
        }

        private protected override void RemoveItemAt(int index)
        {
            this.items.RemoveAt(index);
        }

        private protected override void ClearItems()
        {
            this.items.Clear();
        }

        /// <summary>
        /// Goes through GetOrCreate with the list node, and the lambda builds a view via the
        /// private constructor.
        /// </summary>
        public static ScriptArrayView Wrap(NodeList2 array)
        {
            return ElementExtensions2.GetOrCreate<ScriptArrayView>((TreeNodeBase)array, () => new ScriptArrayView(array));
        }
    }
}
