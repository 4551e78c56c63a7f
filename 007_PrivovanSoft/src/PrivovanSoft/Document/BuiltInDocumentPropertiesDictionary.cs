/*
 * A dictionary keyed by every BuiltInDocumentProperty enum value, built by passing Enum.GetValues,
 * string.Empty and a null comparer to DictionaryBase.
 */
using System;
using System.Collections.Generic;

namespace PrivovanSoft.Document
{
    internal sealed class BuiltInDocumentPropertiesDictionary : DictionaryBase<BuiltInDocumentProperty, string>
    {
        internal BuiltInDocumentPropertiesDictionary()
            : base(true, (BuiltInDocumentProperty[])Enum.GetValues(typeof(BuiltInDocumentProperty)), string.Empty, (IEqualityComparer<BuiltInDocumentProperty>)null)
        {
        }
    } 
}
