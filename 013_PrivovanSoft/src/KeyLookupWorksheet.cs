/*
 * Abstract worksheet base with a static helper that returns the key of the first config map entry
 * whose value equals a fixed string.
 */
using PrivovanSoft.Excel;

internal abstract class KeyLookupWorksheet : ExcelWorksheetBase
{
	public KeyLookupWorksheet(ConfigMap map, ExcelDocument document) : base(map, document)
	{
	}

	protected static string FindKeyByValue(ConfigMap map)
	{
		// Fallback result when map is null or no entry matches.
		string result = StringTable.Z(401853636);
		if (map != null)
		{
			foreach (object obj in map.ess)
			{
				System.Collections.DictionaryEntry dictionaryEntry = (System.Collections.DictionaryEntry)obj;
				if ((string)dictionaryEntry.Value == StringTable.Z(401853661))
				{
					result = (string)dictionaryEntry.Key;
					break;
				}
			}
		}
		return result;
	}
}
