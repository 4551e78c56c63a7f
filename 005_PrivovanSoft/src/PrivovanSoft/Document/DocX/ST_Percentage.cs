using System;
using System.Globalization;
using System.Linq;

namespace PrivovanSoft.Document.DocX
{
    /// <summary>
    /// This is a valid percentage type, the range on this type is from 0.0% to 100.0%.
    /// </summary>
    internal struct ST_Percentage
    {
        double value;

        /// <summary>
        /// Create an instance of ST_Percentage struct.
        /// </summary>
        /// <param name="value">Double representation of scale(without '%' sign):
        /// 100 is 100%., 50.5 is 50.5 %</param>
        public ST_Percentage(double value)
        {
            this.value = value;
        }

        /// <summary>
        /// Convert to double(without % sign).
        /// </summary>
        public static implicit operator double(ST_Percentage scale)
        {
            return scale.value;
        }

        /// <summary>
        /// Convert to int(without % sign).
        /// </summary>
        public static implicit operator int(ST_Percentage scale)
        {
            // The cast truncates toward zero, so 50.9 gives 50 and -2.7 gives -2.
            return (int)scale.value;
        }

        /// <summary>
        /// Convert to string. percentScale = 50 -> convert to string -> "50%"
        /// </summary>
        public static implicit operator string(ST_Percentage scale)
        {
            return scale.ToString();
        }

        /// <summary>
        /// Convert double to ST_Percentage, 20.5 - > 20.5%
        /// </summary>
        public static implicit operator ST_Percentage(double value)
        {
            return new ST_Percentage(value);
        }

        /// <summary>
        /// Convert int to ST_Percentage, 20 -> 20.0%
        /// </summary>
        public static implicit operator ST_Percentage(int value)
        {
            return new ST_Percentage(value);
        }

        /// <summary>
        /// Convert string to ST_Percentage.
        /// </summary>
        /// <param name="value">string value is like "10.0%" or -2000.0f</param>
        public static implicit operator ST_Percentage(string value)
        {
            // A null or empty string falls through to zero rather than throwing.
            if (!String.IsNullOrEmpty(value))
            {
                value = value.Trim(' ');
                // A value ending in '%' is read as a plain percentage, so "10.0%" gives 10.
                if (value.EndsWith("%"))
                {
                    // Trim removes every trailing and leading '%', so "50%%" also parses as 50.
                    value = value.Trim('%');
                    double buffer = 0;
                    if (Double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out buffer))
                        return new ST_Percentage(buffer);
                }
                else
                {
                    // Without a '%' sign the number is taken in thousandths, so "-2000.0f" or
                    // "-2000" gives -2.
                    value = value.Trim('f');
                    double vlaueInFn;
                    if (Double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out vlaueInFn))
                        return new ST_Percentage((double)vlaueInFn / 1000);
                }
            }

            // Any text that fails to parse, such as "abc%" or "x", also yields zero, so a bad
            // value cannot be told from a real 0%.
            return new ST_Percentage(0);
        }

        /// <summary>
        /// Represents this scale as string. ST_Percentage p = new ST_Percentage(20);
        /// p.ToString() -> return "20%".
        /// </summary>
        public override string ToString()
        {
            // Uses the invariant culture's number format, matching what TryParse above expects.
            return this.value.ToString(CultureInfo.InvariantCulture) + "%";
        }
    }
}
