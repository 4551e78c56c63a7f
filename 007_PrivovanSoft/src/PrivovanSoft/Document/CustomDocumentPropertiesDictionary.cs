/*
 * A string-keyed dictionary of custom document properties. An entry is accepted only when its key
 * has non-whitespace text and its value's exact runtime type is bool, DateTime, double, int or
 * string, so a long or float is rejected.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace PrivovanSoft.Document
{
	/// <summary>
	/// Represents Custom Document Properties dictionary. 
	/// </summary>
	internal sealed class CustomDocumentPropertiesDictionary	: DictionaryBase<string, object>
	{
		internal CustomDocumentPropertiesDictionary() : base(false, (IEqualityComparer<string>)null)
		{}

		protected override bool ValidateKeyValue(string key, object value)
		{
			// http://www.datypic.com/sc/ooxml/e-docProps_custom_11.html
			return !string.IsNullOrWhiteSpace(key) && 
				(value.GetType() == typeof(bool) ||
				value.GetType() == typeof(DateTime) ||
				value.GetType() == typeof(double) ||
				value.GetType() == typeof(int) ||
				value.GetType() == typeof(string));
		}
	}
}
