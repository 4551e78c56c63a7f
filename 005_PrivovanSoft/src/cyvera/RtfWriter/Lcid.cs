/*
 * Windows locale identifiers for the supported languages. Members are not in numeric order, and
 * Spanish (3082) and SimplifiedChinese (2052) lie outside the 1028 to 1042 band that the other
 * members fall in.
 */
namespace cyvera.RtfWriter {
	/// <summary>
	/// Locale Identifier http://msdn.microsoft.com/library/default.asp?url=/library/en-us/rose98/html/rosemsltid_locale_identifiers.asp
	/// </summary>
	public enum Lcid {
		TraditionalChinese = 1028,
		English = 1033,
		French = 1036,
		German = 1031,
		Italian = 1040,
		Japanese = 1041,
		Korean = 1042,
		SimplifiedChinese = 2052,
		Spanish = 3082
	}
}
