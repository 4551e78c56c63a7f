using System;
using System.Linq;
using System.Globalization;

namespace PrivovanSoft.Document.DocX
{
    /// <summary>
    /// This is a valid percentage type, the range on this type is from 0.0% to 100.0%.
    /// </summary>
    internal struct ST_TextScale
    {
        double value;

        /// <summary>
        /// Create an instance of ST_TextScale struct.
        /// </summary>
        /// <param name="value">Double representation of scale(without '%' sign):
        /// 100 is 100%., 50.5 is 50.5 %</param>
        public ST_TextScale(double value)
        {
            this.value = value;
        }

        /// <summary>
        /// Convert to double(without % sign).
        /// </summary>
        public static implicit operator double(ST_TextScale scale)
        {
            return scale.value;
        }

        /// <summary>
        /// Convert to int(without % sign).
        /// </summary>
        public static implicit operator int(ST_TextScale scale)
        {
            // The cast truncates toward zero, so 99.5 gives 99.
            return (int)scale.value;
        }

        /// <summary>
        /// Convert to string. percentScale = 50 -> convert to string -> "50%"
        /// </summary>
        public static implicit operator string(ST_TextScale scale)
        {
            return scale.ToString();
        }

        /// <summary>
        /// Convert double to ST_TextScale, 20.5 - > 20.5%
        /// </summary>
        public static implicit operator ST_TextScale(double value)
        {
            return new ST_TextScale(value);
        }

        /// <summary>
        /// Convert int to ST_TextScale, 20 -> 20.0%
        /// </summary>
        public static implicit operator ST_TextScale(int value)
        {
            return new ST_TextScale(value);
        }

        /// <summary>
        /// Convert string to ST_TextScale.
        /// </summary>
        /// <param name="value">string value is like "10.0%"</param>
        public static implicit operator ST_TextScale(string value)
        {
            // Null or empty input gives a scale of zero, not an exception.
            if (!String.IsNullOrEmpty(value))
            {
                // Spaces and '%' are stripped from both ends, so "100%" and " 100 " both parse as
                // 100; unlike ST_Percentage there is no thousandths form here.
                value = value.Trim(' ', '%');
                double buffer = 0;
                if (Double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out buffer))
                    return new ST_TextScale(buffer);
            }

            // Unparsable text also yields zero, the same result as an empty string.
            return new ST_TextScale(0);
        }

        /// <summary>
        /// Represents this scale as string. ST_TextScale p = new ST_TextScale(20);
        /// p.ToString() -> return "20%".
        /// </summary>
        public override string ToString()
        {
            // Uses the invariant culture's number format, matching what TryParse above expects.
            return this.value.ToString(CultureInfo.InvariantCulture) + "%";
        }
    }
}
