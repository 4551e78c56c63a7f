/*
 * Exposes six strings, each read once from a ResourceLookup.ResourceTable entry through GetText.
 */
namespace Resources
{
	internal class ResourceStrings
	{
		public static readonly string FirstResource;

		public static readonly string SecondResource;

		public static readonly string ThirdResource;

		public static readonly string FourthResource;

		public static readonly string FifthResource;

		public static readonly string SixthResource;

		/// <summary>
		/// Runs once before any of these fields is first read, so from then on each holds its text;
		/// an exception from GetText surfaces as a TypeInitializationException.
		/// </summary>
		static ResourceStrings()
		{
			ResourceStrings.FirstResource = ResourceLookup.ResourceTable.First.GetText();
			ResourceStrings.SecondResource = ResourceLookup.ResourceTable.Second.GetText();
			ResourceStrings.ThirdResource = ResourceLookup.ResourceTable.Third.GetText();
			ResourceStrings.FourthResource = ResourceLookup.ResourceTable.Fourth.GetText();
			ResourceStrings.FifthResource = ResourceLookup.ResourceTable.Fifth.GetText();
			ResourceStrings.SixthResource = ResourceLookup.ResourceTable.Sixth.GetText();
		}
	}
}
