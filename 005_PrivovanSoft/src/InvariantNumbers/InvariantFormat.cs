/*
 * Provides one shared NumberFormatInfo whose decimal separator is ".", so parsing does not depend
 * on the current culture. The parse helpers turn text into numbers with that format and return 0
 * when parsing fails. They never throw on bad text.
 */
using System;
using System.Globalization;

namespace InvariantNumbers
{
	internal class InvariantFormat
	{
        private static NumberFormatInfo numberFormatInfo;
        private InvariantFormat()
		{
		}

        public static NumberFormatInfo GetFormat()
        {
            return numberFormatInfo;
        }

        static InvariantFormat()
        {
            // Built once, before the type's first use. The other properties keep their
            // NumberFormatInfo defaults.
            numberFormatInfo = new NumberFormatInfo();
            numberFormatInfo.NumberDecimalSeparator = ".";
        }

        public static bool IsUInt16(double x)
        {
            // Whole numbers from 0 to 65535 inclusive pass the test.
            return x >= 0 && x <= ushort.MaxValue && Math.Ceiling(x) == x;
        }

        public static float ParseSingle (string value)
        {
            double result = 0;
            // On failure TryParse leaves result at 0, so unparsable text reads as 0f. The cast to
            // float can round.
            double.TryParse(value, NumberStyles.Float, numberFormatInfo, out result);
            return (float)result;
        }

        public static int ParseInt32 (string value)
        {
            double result = 0;
            // The Integer style rejects a decimal point, so "12" gives 12, but "1.5" fails and
            // gives 0.
            double.TryParse(value, NumberStyles.Integer, numberFormatInfo, out result);
            return (int)result;
        }

        public static double ParseDouble (string value)
        {
            double result;
            double.TryParse(value, NumberStyles.Float, numberFormatInfo, out result);
            return result;
        }
    }
}
