/*
 * ProfileBase gives writer parts a lookup that scans an archive writer's custom properties for one
 * fixed value and returns that entry's key. LabelKey is an exception that carries either a
 * supplied message or an embedded default one.
 */
using System.Collections;

internal abstract class ProfileBase : PartWriterBase {
	public ProfileBase(ArchiveWriter writer, Workbook workbook)
		: base(writer, workbook) {
	}

	/// <summary>
	/// Starts from an embedded default and returns it unchanged when the writer is null or no value
	/// matches. Otherwise it returns the key of the first match. A non-string value makes the cast
	/// throw InvalidCastException.
	/// </summary>
	protected static string FindKeyForValue(ArchiveWriter writer) {
		string result = EmbeddedStrings.GetString(-1351933600);
		if (writer != null) {
			foreach (DictionaryEntry entry in writer.customProperties) {
				if ((string)entry.Value == EmbeddedStrings.GetString(-1351933559)) {
					result = (string)entry.Key;
					break;
				}
			}
		}

		return result;
	}
}

internal sealed class LabelKey : ProcessingException3 {
	internal LabelKey(string message)
		: base(message) {
	}

	internal LabelKey()
		: base(EmbeddedStrings.GetString(-1352120304)) {
	}
}
