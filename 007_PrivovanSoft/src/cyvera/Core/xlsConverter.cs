/*
 * Static helpers that turn line breaks into carriage returns and convert between DateTime and
 * spreadsheet serial numbers in either the 1900 or the 1904 date system.
 */
using System;

using cyvera.Core.Escher;

namespace cyvera.Core
{
    internal class xlsConverter
    {
        public static String StringForExcel(String str)
        {
            str = str.Replace("\r\n", "\r");
            str = str.Replace('\n', '\r');
            return str;
        }

        public static System.DateTime FromOADate(double d, bool date1904)
        {
            // In the 1900 system, serials from 0 up to 60 are moved up one day before the .NET
            // conversion; 1904-based serials are moved onto the 1900 base.
            if ( !date1904 && (d >= 0.0) && (d < 60.0) )
			{
                d += 1;
			}
            if (date1904)
			{
                d += 1462; // 1904-1900
			}
            return System.DateTime.FromOADate(d);
        }
	
        public static double ToOADate(System.DateTime dt, bool date1904)
        {
            double v = dt.ToOADate();
	
            // Reverses FromOADate's one-day shift for OLE values from 1 up to 61.
            if ( (v >= 1.0) && (v < 61.0) )
                v -= 1;
            if (date1904)
                v -= 1462; // 1904-1900
            return v;
        }

    }
}
