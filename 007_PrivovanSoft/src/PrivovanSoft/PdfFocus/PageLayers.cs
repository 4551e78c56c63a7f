    /// <summary>
    /// Snapshot of a PDF stream: its dictionary, length and filters are read once at construction.
    /// The two lazy resources give decoded and raw access to the same stream.
    /// </summary>
    internal sealed class PageLayers
    {
        private readonly HashDictionary _source;
        private readonly int _count;
        private readonly NameArrayList _format;
        private readonly LazyResource _firstLayer;
        private readonly LazyResource _secondLayer;

        public PageLayers(
            PdfStreamObject stream
        )
        {
            // These values are captured now, so later changes to the stream are not reflected in
            // them.
            _source = stream.GetDictionary();
            _count = stream.GetStreamLength();
            _format = stream.GetFilters();

            // Decoded access, with the filters applied.
            _firstLayer = new LazyResource(
                stream,
                StreamAccess.Decoded
            );
            // Raw access to the encoded bytes, with no filters applied.
            _secondLayer = new LazyResource(
                stream,
                StreamAccess.Raw
            );
        }

        /// <summary>
        /// Gets the dictionary of the stream.
        /// </summary>
        public HashDictionary GetSource()
        {
            return _source;
        }

        /// <summary>
        /// Gets the length of the stream.
        /// </summary>
        public int GetCount()
        {
            return _count;
        }

        /// <summary>
        /// Gets the filters of the stream.
        /// </summary>
        public NameArrayList GetFormat()
        {
            return _format;
        }

        /// <summary>
        /// Gets the first lazily loaded resource of the stream.
        /// </summary>
        public LazyResource GetFirstLayer()
        {
            return _firstLayer;
        }

        /// <summary>
        /// Gets the second lazily loaded resource of the stream.
        /// </summary>
        public LazyResource GetSecondLayer()
        {
            return _secondLayer;
        }
    }
