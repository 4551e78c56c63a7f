using System;

namespace PrivovanSoft.Document
{
    internal struct HorizontalPosition : IEquatable<HorizontalPosition>
    {
        #region private fields

        HorizontalPositionType positionType;
        HorizontalPositionAnchor relativeTo;
        double offset;

        #endregion

        #region constructors

        /// <summary>
        /// Non-absolute positions always carry a zero offset.
        /// </summary>
        public HorizontalPosition(HorizontalPositionType type, HorizontalPositionAnchor relativeTo)
        {
            this.positionType = type;
            this.relativeTo = relativeTo;
            this.offset = 0;
        }

        /// <summary>
        /// The offset is converted to points here, so Value is always in points and the type is
        /// always Absolute.
        /// </summary>
        public HorizontalPosition(double value, LengthUnit unit, HorizontalPositionAnchor relativeTo)
        {
            this.offset = LengthUnitConverter.ToPoint(value, unit);
            this.positionType = HorizontalPositionType.Absolute;
            this.relativeTo = relativeTo;
        }
        #endregion

        #region public properties

        public HorizontalPositionType PositionType
        {
            get { return this.positionType; }
        }

        public HorizontalPositionAnchor RelativeTo
        {
            get { return this.relativeTo; }
        }

        public double Value
        {
            get { return this.offset; }
        }

        #endregion

        #region IEquatable<HorizontalPosition> Members

        public bool Equals(HorizontalPosition other)
        {
            return this == other;
        }

        #endregion

        #region overrides

        public override bool Equals(object obj)
        {
            return (obj is HorizontalPosition) && this.Equals((HorizontalPosition)obj);
        }

        public override int GetHashCode()
        {
            // The hash uses the same three fields that == compares, so equal positions hash alike.
            return HashUtils.CombineHashCodes(this.PositionType.GetHashCode(), this.RelativeTo.GetHashCode(), this.Value.GetHashCode());
        }

        public static bool operator ==(HorizontalPosition a, HorizontalPosition b)
        {
            // Offsets are compared exactly. A NaN offset makes a position unequal even to itself.
            return a.PositionType == b.PositionType && a.RelativeTo == b.RelativeTo && a.Value == b.Value;
        }

        public static bool operator !=(HorizontalPosition a, HorizontalPosition b)
        {
            return !(a == b);
        }

        #endregion
    }
}
