///<hidden/>

using System;
using System.Collections;


namespace PrivovanSoft.Document.MailMerging
{
	/// <summary>
	/// Represents a collection of field names (keys) associated with mapping details for each field.
	/// </summary>
	/// <remarks>
	/// The string comparison for all key names is case-insensitive.
	/// </remarks>
	internal sealed class FieldMappingDictionary : DictionaryBase<string, string>
	{
		// ReSharper disable once InconsistentNaming
		internal FieldMappingDictionary() : base(false, StringComparer.OrdinalIgnoreCase) {}

		// ReSharper disable once PossibleNullReferenceException
		protected override bool ValidateKeyValue(string key, string value) => !string.IsNullOrWhiteSpace(key) && 
		                                                                        !string.IsNullOrWhiteSpace(value);

	    /// <summary>
	    /// Blank keys or values fail ValidateKeyValue. Keys that differ only in case count as the
	    /// same key.
	    /// </summary>
	    public void Add(string key, string value) => base.Add(key, value); 
	} // class FieldMappingDictionary
}
