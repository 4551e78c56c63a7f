/*
 * Keeps document variables as string pairs, accepting an entry only when its key has a
 * non-whitespace character.
 */
using System.Collections;

namespace PrivovanSoft.Document
{
    /// <summary>
    /// Represents the collection of document variables.
    /// </summary>
    internal sealed class DocumentVariablesDictionary : DictionaryBase<string, string>
    {
        #region Constructors

        internal DocumentVariablesDictionary()
            : base(false)
        {
        }

        #endregion Constructors

        #region Protected Methods

        protected override bool ValidateKeyValue(string key, string value)
        {
            // Null, empty and whitespace-only keys such as " " are rejected, and values are never
            // checked.
            return !string.IsNullOrWhiteSpace(key);
        }

        #endregion Protected Methods
    }
}
