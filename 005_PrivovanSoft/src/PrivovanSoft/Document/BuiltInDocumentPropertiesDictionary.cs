using System;

namespace PrivovanSoft.Document
{
    /// <summary>
    /// Represents a collection of built-in document properties.
    /// </summary>
    internal sealed class BuiltInDocumentPropertiesDictionary : DictionaryBase<BuiltInDocumentProperty, string>
    {
        /// <summary>
        /// Passes every BuiltInDocumentProperty value with string.Empty as the default, so a new
        /// enum member is included without changes here.
        /// </summary>
        internal BuiltInDocumentPropertiesDictionary()
            : base(true, (BuiltInDocumentProperty[])Enum.GetValues(typeof(BuiltInDocumentProperty)), string.Empty)
        {
        }
    }
}
