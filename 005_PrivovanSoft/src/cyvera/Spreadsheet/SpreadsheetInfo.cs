using cyvera.OpenXml;
using System.Globalization;

namespace cyvera.Spreadsheet
{
	/// <summary>
	/// Provides information about the Professional Spreadsheet .NET library and its version.
	/// </summary>
	public sealed class SpreadsheetInfo
	{
		internal const string SPREADSHEET_NAMESPACE = "cyvera.Spreadsheet";
		private const string VERSION_TO_STRING = "33";
		private const string PRODUCT_VERSION = "3.3";
		private const string FILE_VERSION = "1";
		
		private const string PRODUCT_NAME = "cyvera.Spreadsheet Free 3.3";
		private const string BUILD_NUMBER = "1108";
		/// <summary>
		/// The title of the product.
		/// </summary>
		public const string Title = "cyvera.Spreadsheet Free 3.3 for .NET 3.0";
		/// <summary>
		/// The full version string.
		/// </summary>
		public const string FullVersion = "33.1.30.1108";

		/// <summary>
		/// Defines a lower bound of the range of the dll version.
		/// </summary>
		internal static int LOWER_VERSION;
		private static LicenseValidator validator;

		private SpreadsheetInfo()
		{ }

		//Checks prefered versions
		internal static void IsValidVersion(ExcelFile wordFile)
		{
			// The instance fields are passed by reference, so validation can change them on the
			// file.
			validator.ValidateInAndOut(LOWER_VERSION, ref wordFile.m_S, ref wordFile.m_P);
		}

		static SpreadsheetInfo()
		{
			// The lower bound is the version digits plus 2; with "33" it is 35.
			LOWER_VERSION = 2 + int.Parse(VERSION_TO_STRING, CultureInfo.InvariantCulture);
			validator = new LicenseValidator();
		}
	}
}
