/*
 * Holds static defaults for style, brush, alignment and font name, taken from shared constant
 * tables; callers can reassign any of them.
 */
namespace PrivovanSoft.Document
{
	internal static class DefaultStyleSettings2
	{
		public static Binding DefaultStyle = ColorDefaults.dA;

		public static INode DefaultBrush = Catalog.BA;

		/// <summary>
		/// This is the enum's zero value.
		/// </summary>
		public static ElementKind3 DefaultAlignment = default(ElementKind3);

		public static string FontName = ResourceKeys.A9;
	}
}
