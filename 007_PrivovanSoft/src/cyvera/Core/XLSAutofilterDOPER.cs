/*
 * Holds one filter condition of an autofilter: a value-type code from the vt constants, a
 * comparison code from the sgn constants, and the value itself. Codes are stored exactly as given,
 * with no check against the constants. Only Value can be changed after construction.
 */
namespace cyvera.Core
{
    /// <summary>
    /// Represents the DOPER structure
    /// </summary>
    internal class XLSAutofilterDOPER
    {

        #region Constants
        // vt
        public const byte vtNotUsed = 0x00;
        public const byte vtRKNumber = 0x02;
        public const byte vtIEEENumber = 0x04;
        public const byte vtString = 0x06;
        public const byte vtBool = 0x08;
        public const byte vtMatchAllBlanks = 0x0C;
        public const byte vtMatchAllNonBlanks = 0x0E;
        // sgn
        public const byte sgn_LT = 0x01;
        public const byte sgn_EQ = 0x02;
        public const byte sgn_LE = 0x03;
        public const byte sgn_GT = 0x04;
        public const byte sgn_NE = 0x05;
        public const byte sgn_GE = 0x06;
        #endregion
        #region Fields
        private byte c_VT;
        private byte c_sgn;
        /// <summary>
        /// The value's runtime type is not checked against c_VT.
        /// </summary>
        private object c_Value;
        #endregion
        #region Constructor
        /// <summary>
        /// Public constructor
        /// </summary>
        public XLSAutofilterDOPER(byte vt, byte sgn, object value)
        {
            this.c_VT = vt;
            this.c_sgn = sgn;
            this.c_Value = value;
        }
        #endregion
        #region Properties
        public byte DataType
        {
            get { return this.c_VT; }
        }
        public byte grbitSgn
        {
            get { return this.c_sgn; }
        }
        public object Value
        {
            get { return this.c_Value; }
            set { this.c_Value = value; }
        }
        #endregion
    }




}
