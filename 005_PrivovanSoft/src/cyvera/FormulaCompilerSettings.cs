/*
 * Holds the decimal and list separators used when compiling formulas, defaulting to '.' and ';'.
 * It also exposes a culture whose decimal separator is kept equal to DecimalSeparator, while
 * ListSeparator is stored only here.
 */
using System.Globalization;

namespace cyvera
{
	public class FormulaCompilerSettings
	{
		private char FFDecSep;
		private char FFListSep;

		private CultureInfo InvCulture;

		internal FormulaCompilerSettings()
		{
			FFDecSep = '.';
			FFListSep = ';';

			// Passing false ignores the user's regional overrides, and a newly created culture has
			// an editable NumberFormat.
			InvCulture = new CultureInfo("en-US", false);
			InvCulture.NumberFormat.NumberDecimalSeparator = FFDecSep.ToString();
		}

		public char DecimalSeparator
		{
			get 
			{
				return FFDecSep;
			}
			set
			{
				FFDecSep = value;
				// The culture's decimal separator is updated with the field so that both stay the
				// same.
				InvCulture.NumberFormat.NumberDecimalSeparator = value.ToString();
			}
		}

		public CultureInfo cultureInfo
		{
			get
			{
				return InvCulture;
			}
		}

		public char ListSeparator
		{
			get
			{
				return FFListSep;
			}
			set
			{
				FFListSep = value;
			}
		}
	}
}
