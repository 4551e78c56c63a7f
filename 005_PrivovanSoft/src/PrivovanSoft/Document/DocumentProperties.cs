namespace PrivovanSoft.Document
{
    internal sealed class DocumentProperties
    {
        #region Private Members

        /// <summary>
        /// Both dictionaries are created once and never replaced, so callers can keep the
        /// references.
        /// </summary>
        private BuiltInDocumentPropertiesDictionary builtIn;
        private CustomDocumentPropertiesDictionary custom;

        #endregion Private Members

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the DocumentProperties class.
        /// </summary>
        internal DocumentProperties()
        {
            this.builtIn = new BuiltInDocumentPropertiesDictionary();
            this.custom = new CustomDocumentPropertiesDictionary();
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// Gets the collection of built-in document properties.
        /// </summary>
        public BuiltInDocumentPropertiesDictionary BuiltIn
        {
            get { return this.builtIn; }
        }

        /// <summary>
        /// Gets the collection of custom document properties.
        /// </summary>
        public CustomDocumentPropertiesDictionary Custom
        {
            get { return this.custom; }
        }

        #endregion Public Properties
    }
}
