using System;
using System.Globalization;

namespace PrivovanSoft.Document.DocX
{
    internal struct ST_TextScale
    {
        double _scale;

        public static implicit operator double(ST_TextScale p) { return p._scale; }
        /// <summary>
        /// Casting to int truncates toward zero, so 99.9 becomes 99.
        /// </summary>
        public static implicit operator int(ST_TextScale p) { return (int)p._scale; }
        public static implicit operator string(ST_TextScale p) { return p.ToString(); }

        public static implicit operator ST_TextScale(double d) { return new ST_TextScale(d); }
        public static implicit operator ST_TextScale(int i) { return new ST_TextScale(i); }
        public static implicit operator ST_TextScale(string s)
        {
            // Null, empty or unparsable text all give a scale of 0, which cannot be told apart
            // from an explicit "0%".
            if (!string.IsNullOrEmpty(s))
            {
                // Spaces and percent signs are stripped from both ends only, so "150 %" gives 150;
                // parsing uses the invariant culture.
                s = s.Trim(new char[] { ' ', '%' });
                double scale = 0;
                if (double.TryParse(s, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out scale))
                    return new ST_TextScale(scale);
            }
            return new ST_TextScale(0);
        }


        public ST_TextScale(double scale)
        {
            _scale = scale;
        }

        public override string ToString()
        {
            // Prints in the invariant culture with a percent suffix, so 150 prints as "150%".
            return (_scale.ToString(CultureInfo.InvariantCulture) + "%");
        }

    }
}
