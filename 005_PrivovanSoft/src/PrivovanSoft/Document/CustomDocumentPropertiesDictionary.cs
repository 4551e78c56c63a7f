/*
 * Custom document property store that accepts only non-blank keys and non-null values whose exact
 * runtime type is bool, DateTime, double, int or string, so a long or float is rejected.
 */
namespace PrivovanSoft.Document
{
    using System;

    internal sealed class CustomDocumentPropertiesDictionary : DictionaryBase<string, object>
    {
        internal CustomDocumentPropertiesDictionary() : base(false)
        {
        }

        protected override bool ValidateKeyValue(string key, object value) =>
            !string.IsNullOrWhiteSpace(key) && value != null && (value.GetType() == typeof(bool) || value.GetType() == typeof(DateTime) || value.GetType() == typeof(double) || value.GetType() == typeof(int) || value.GetType() == typeof(string));
    }
}
