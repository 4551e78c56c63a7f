/*
 * Holds a percentage as a double that can be built from text or numbers, and prints it in the
 * invariant culture with a percent sign.
 */
using System;
using System.Globalization;

namespace PrivovanSoft.Document.DocX
{
    internal struct ST_Percentage
    {
        double _percentage;

        public static implicit operator double(ST_Percentage p) { return p._percentage; }
        /// <summary>
        /// Truncates toward zero, so 49.9 becomes 49.
        /// </summary>
        public static implicit operator int(ST_Percentage p) { return (int)p._percentage; }
        public static implicit operator string(ST_Percentage p) { return p.ToString(); }
        public static implicit operator ST_Percentage(double d) { return new ST_Percentage(d); }
        public static implicit operator ST_Percentage(int i) { return new ST_Percentage(i); }

        public static implicit operator ST_Percentage(string s)
        {
            if (!string.IsNullOrEmpty(s))
            {
                s = s.Trim(new char[] { ' ' });
                // A "%" suffix means the number is already the percentage, so "50%" gives 50. Trim
                // strips percent signs from both ends.
                if (s.EndsWith("%"))
                {
                    s = s.Trim(new char[] { '%' });
                    double percentage = 0;
                    if (double.TryParse(s, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out percentage))
                        return new ST_Percentage(percentage);
                }
                else
                {
                    // Without "%", 'f' characters are stripped from both ends and the number is
                    // read in thousandths, so "50000" gives 50.
                    s = s.Trim(new char[] { 'f' });
                    double fifty;
                    if (double.TryParse(s, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out fifty))
                        return new ST_Percentage((double)fifty / 1000);
                }
            }
            // Null, empty or unparsable text gives 0 instead of throwing.
            return new ST_Percentage(0);
        }

        public ST_Percentage(double percentage)
        {
            _percentage = percentage;
        }

        public override string ToString()
        {
            // 50 prints as "50%", which the string conversion reads back as 50.
            return (_percentage.ToString(CultureInfo.InvariantCulture) + "%");
        }
    }
}
