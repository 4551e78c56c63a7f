/*
 * Pairs a row height number with the HeightRule it is used under, as an immutable value whose
 * equality and hash cover both parts.
 */
namespace PrivovanSoft.Document.Tables
{
    internal struct TableRowHeight : System.IEquatable<TableRowHeight>
    {
        #region fields

        private HeightRule m_Rule;
        private double m_Value;

        #endregion

        #region constructors

        public TableRowHeight(double value, HeightRule rule)
        {
            m_Rule = rule;
            m_Value = value;
        }

        #endregion

        #region properties

        public HeightRule Rule
        {
            get { return m_Rule; }
        }
        public double Value
        {
            get { return m_Value; }
        }

        #endregion

        #region object overrides
        public bool Equals(TableRowHeight other)
        {
            return this == other;
        }

        public override bool Equals(object a)
        {
            return a is TableRowHeight && Equals((TableRowHeight)a);
        }

        /// <summary>
        /// Hashes the same two parts that == compares, so heights that compare equal give the same
        /// hash.
        /// </summary>
        public override int GetHashCode()
        {
            return HashUtils.CombineHashCodes(
                new int[] { Rule.GetHashCode(), Value.GetHashCode() });
        }

        /// <summary>
        /// Compares the doubles with ==, so a NaN value never equals anything, itself included;
        /// both Equals overloads route through this operator.
        /// </summary>
        public static bool operator ==(TableRowHeight a, TableRowHeight b)
        {
            return
                a.Rule == b.Rule &&
                a.Value == b.Value;
        }

        public static bool operator !=(TableRowHeight a, TableRowHeight b)
        {
            return !(a == b);
        }

        #endregion
    }
}
