/*
 * Immutable value that places something vertically: a position type, the anchor it is measured
 * from, and an offset in points. The length constructor converts its value to points and sets the
 * type to Absolute. The type constructor leaves the offset at zero. Equality and hashing both use
 * all three values, so equal positions get equal hash codes.
 */
using System;

namespace PrivovanSoft.Document
{
    internal struct VerticalPosition : IEquatable<VerticalPosition>
    {
        #region private fields

        VerticalPositionType positionType;
        VerticalPositionAnchor relativeTo;
        double offset;

        #endregion

        #region constructors

        public VerticalPosition(VerticalPositionType type, VerticalPositionAnchor relativeTo)
        {
            this.positionType = type;
            this.relativeTo = relativeTo;
            this.offset = 0;
        }

        public VerticalPosition(double value, LengthUnit unit, VerticalPositionAnchor relativeTo)
        {
            // The unit is not kept after conversion; Value reports points.
            this.offset = LengthUnitConverter.ToPoint(value, unit);
            this.positionType = VerticalPositionType.Absolute;
            this.relativeTo = relativeTo;
        }
        #endregion

        #region public properties

        public VerticalPositionType PositionType
        {
            get { return this.positionType; }
        }

        public VerticalPositionAnchor RelativeTo
        {
            get { return this.relativeTo; }
        }

        public double Value
        {
            // In points; zero for positions built from a type and anchor, and for
            // default(VerticalPosition).
            get { return this.offset; }
        }

        #endregion

        #region IEquatable<VerticalPosition> Members

        public bool Equals(VerticalPosition other)
        {
            return this == other;
        }

        #endregion

        #region overrides

        public override bool Equals(object obj)
        {
            // Null, or a boxed value of any other type, is unequal.
            return (obj is VerticalPosition) && this.Equals((VerticalPosition)obj);
        }

        public override int GetHashCode()
        {
            return HashUtils.CombineHashCodes(this.PositionType.GetHashCode(), this.RelativeTo.GetHashCode(), this.Value.GetHashCode());
        }

        public static bool operator ==(VerticalPosition a, VerticalPosition b)
        {
            // Offsets are compared with exact double equality, with no tolerance.
            return a.PositionType == b.PositionType && a.RelativeTo == b.RelativeTo && a.Value == b.Value;
        }

        public static bool operator !=(VerticalPosition a, VerticalPosition b)
        {
            return !(a == b);
        }

        #endregion
    }
}
