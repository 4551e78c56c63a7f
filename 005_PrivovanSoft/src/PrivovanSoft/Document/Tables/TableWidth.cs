/*
 * Holds a table width as a number plus a TableWidthUnit, as an immutable value whose equality and
 * hash cover both parts.
 */
namespace PrivovanSoft.Document.Tables
{
    internal struct TableWidth : System.IEquatable<TableWidth>
    {
        #region fields

        private TableWidthUnit m_Unit;
        private double m_Value;

        #endregion

        #region static

        /// <summary>
        /// Auto width: value 0 in the Auto unit; it equals any TableWidth built with those two
        /// values.
        /// </summary>
        public static readonly TableWidth Auto = new TableWidth(0, TableWidthUnit.Auto);

        #endregion

        #region constructors

        public TableWidth(double value, TableWidthUnit unit)
        {
            this.m_Unit = unit;
            this.m_Value = value;
        }

        #endregion

        #region properties

        public TableWidthUnit Unit
        {
            get { return this.m_Unit; }
        }
        public double Value
        {
            get { return this.m_Value; }
        }

        #endregion

        #region object overrides
        /// <summary>
        /// Compares the doubles with ==, so a NaN value is unequal even to itself; both Equals
        /// overloads route through this operator, and GetHashCode uses the same two fields.
        /// </summary>
        public static bool operator ==(TableWidth a, TableWidth b)
        {
            return a.Unit == b.Unit && a.Value == b.Value;
        }

        public static bool operator !=(TableWidth a, TableWidth b)
        {
            return !(a == b);
        }
        public override bool Equals(object a)
        {
            return a is TableWidth && Equals((TableWidth)a);
        }
        public bool Equals(TableWidth other)
        {
            return this == other;
        }
        public override int GetHashCode()
        {
            return HashUtils.CombineHashCodes(
                new int[] { Unit.GetHashCode(), Value.GetHashCode() });
        }

        #endregion
    }
}
