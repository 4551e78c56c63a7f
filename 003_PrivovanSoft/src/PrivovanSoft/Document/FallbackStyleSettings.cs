/*
 * Holds static fallback values for names, style, brush, name and alignment; any caller can
 * reassign them for the whole process.
 */
namespace PrivovanSoft.Document
{
	internal static class FallbackStyleSettings
	{
		/// <summary>
		/// Three names in a fixed order, kept in one shared array whose elements callers can
		/// overwrite.
		/// </summary>
		public static string[] FallbackNames = new string[] { ResourceKeys.xA, ResourceKeys.ZA, ResourceKeys.dA };

		public static Binding FallbackStyle = ColorDefaults.equ;

		public static INode FallbackBrush = Catalog.n;

		public static string FallbackName = ResourceKeys.OA;

		public static ElementKind3 FallbackAlignment = ElementKind3.Fallback;
	}
}
