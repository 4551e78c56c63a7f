/*
 * A string-to-string dictionary whose validation check accepts a key/value pair only when the key
 * contains non-whitespace text.
 */
using System.Collections;

namespace PrivovanSoft.Document
{
    public sealed class DocumentVariablesDictionary : DictionaryBase <string, string>
    {
        internal DocumentVariablesDictionary () :
            base (false, null)
        {
        }

        protected override bool ValidateKeyValue (string key, string value)
        {
            // Null, empty and whitespace-only keys fail; the value is never inspected, so null
            // values pass.
            return !string.IsNullOrWhiteSpace (key);
        }
    }
}
