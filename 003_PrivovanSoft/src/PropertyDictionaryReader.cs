internal sealed class PropertyDictionaryReader : ChartNode {
    /// <summary>
    /// Lists the entries of the owner's dictionary as pairs.
    /// </summary>
    private sealed class DictionaryEntryEnumerable : ListBase<System.Collections.Generic.KeyValuePair<StringValue, PropertyBag>> {
        /// <summary>
        /// The reader that owns this enumerable.
        /// </summary>
        private readonly PropertyDictionaryReader owner;

        /// <summary>
        /// Initializes a new instance of the <see cref="DictionaryEntryEnumerable"/> class.
        /// </summary>
        /// <param name="value">The PDF dictionary object.</param>
        public DictionaryEntryEnumerable(PropertyDictionaryReader value) {
            owner = value;
        }
    }
}
