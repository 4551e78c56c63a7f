using System;
using System.Linq;

namespace cyvera.Core
{
    /// <summary>
    /// Additional information about column.
    /// </summary>
    public class ColumnInfo
    {
        #region Private fields
        /// <summary>
        /// 0x924 is 2340, which excel2width reads as a width of 8.43.
        /// </summary>
        internal ushort _width = 0x924;
        private int _xfindex = 15;
        private bool _hidden;
        private byte _outlinelevel;
        #endregion

        #region Public properties
        /// <summary>
        /// Default constructor.
        /// </summary>
        public ColumnInfo()
        {
        }

        /// <summary>
        /// Return true, when contained values is identical.
        /// </summary>
        /// <param name="Value">What will compare.</param>
        public override bool Equals(object Value)
        {
            ColumnInfo colinfo = Value as ColumnInfo;
            if (colinfo == null)
                return false;
            else
                return (colinfo._width == _width) &&
                    (colinfo._xfindex == _xfindex) &&
                    (colinfo._hidden == _hidden) &&
                    (colinfo._outlinelevel == _outlinelevel);
        }

        /// <summary>
        /// Hash function.
        /// </summary>
        public override int GetHashCode()
        {
            // Fields that Equals compares as equal give equal hashes, so this stays consistent
            // with Equals.
            return _width ^ _xfindex ^ _hidden.GetHashCode() ^ _outlinelevel;
        }

        /// <summary>
        /// Get/set column width.
        /// </summary>
        public double Width
        {
            get { return excel2width(_width); }
            set { _width = width2excel(value); }
        }

        /// <summary>
        /// Outline level of the current column.
        /// </summary>
        public int outlinelevel
        {
            // The level is stored zero-based and exposed one-based.
            get { return _outlinelevel + 1; }
            // Values outside 1..8 are ignored without any error, and the previous level is kept.
            set { if (value >= 1 && value <= 8) _outlinelevel = (byte)(value - 1); }
        }

        /// <summary>
        /// Is the current column hidden.
        /// </summary>
        public bool Hidden
        {
            get { return _hidden; }
            set { _hidden = value; }
        }

        /// <summary>
        /// Which FND_XF entry will be used.
        /// </summary>
        public int xfindex
        {
            get { return _xfindex; }
            set { _xfindex = value; }
        }
        #endregion

        #region Public Static functions

        #region width2excel(double value)
        /// <summary>
        /// Convert value from normal width to excel.
        /// </summary>
        public static ushort width2excel(double value)
        {
            // Splits the width into whole and fractional parts. For example, 8.43 has a whole part
            // of 8 and a fraction of 0.43, which gives 8*256+182+110 = 2340.
            int bef = (int) Math.Floor(value);
            // Whole widths of 1 or more add a fixed 182-unit padding. Widths below 1 use the 1.8
            // scale on the next line instead, so the two ranges do not share one formula.
            if (bef>0)
                return (ushort)((bef * 256 + 182) + Math.Round((value - bef) * 256));
            // Handles widths under 1. For example, 0.5 gives round(0.5*256*1.8) = 230.
            return (ushort)(Math.Round((value - bef) * 256 * 1.8));
        }
        #endregion
        #region excel2width(ushort value)
        public static double excel2width(ushort value)
        {
            // 438 is the stored value for width 1.0 (256+182). At or above it, the padding is
            // removed before dividing by 256. The result is rounded to two decimals, so a round
            // trip can move the width by up to 0.005.
            if (value >= 438)
                return Math.Round((value - 182) / 256.0 * 100) / 100;
            // Handles stored values below 438. This reverses the 1.8 scale: 256*1.8 = 460.8.
            return Math.Round(value / 460.8 * 100) / 100;
        }
        #endregion

        #endregion
    }
}
