namespace cyvera.Core
{
  /// <summary>
  /// Class that describes an operand of a comparison for the autofiltering
  /// </summary>
  public class XLSAutofilterDOPER
  {
    /// <summary> Defines not used operand </summary>
    public const byte vtNotUsed = 0x0;
    /// <summary> Defines a compacted numeric value (RK, 30 bit) </summary>
    public const byte vtRKNumber = 0x2;
    /// <summary> Defines a double constant (stored as IEEE 754) </summary>
    public const byte vtIEEENumber = 0x4;
    /// <summary> Defines a variable length Unicode string </summary>
    public const byte vtString = 0x6;
    /// <summary> Defines a boolean constant </summary>
    public const byte vtBool = 0x8;
    /// <summary> Defines that all records with a blank field in the appropriate column will be copied </summary>
    public const byte vtMatchAllBlanks = 0xc;
    /// <summary> Defines that all records with a value in the appropriate column will be copied </summary>
    public const byte vtMatchAllNonBlanks = 0xe;

    /// <summary> indicates that a record can be copied if its field value is less than the comparison value </summary>
    public const byte sgn_LT = 0x1;
    /// <summary> indicates that a record can be copied if its field value is equal to the comparison value </summary>
    public const byte sgn_EQ = 0x2;
    /// <summary> indicates that a record can be copied if its field value is less than or equal to the comparison value </summary>
    public const byte sgn_LE = 0x3;
    /// <summary> indicates that a record can be copied if its field value is greater than the comparison value </summary>
    public const byte sgn_GT = 0x4;
    /// <summary> indicates that a record can be copied if its field value is not equal to the comparison value </summary>
    public const byte sgn_NE = 0x5;
    /// <summary> indicates that a record can be copied if its field value is greater than or equal to the comparison value </summary>
    public const byte sgn_GE = 0x6;

    /// <summary>
    /// One of the vt... constants. The shown code does not check it against the constants.
    /// </summary>
    private byte m_datatype;
    /// <summary>
    /// One of the sgn... constants. Values 1 to 6 cover every ordering, with 2 (equal) and 5 (not
    /// equal) forming a complementary pair.
    /// </summary>
    private byte m_grbitsgn;

    /// <summary>
    /// The comparison value. Its runtime type is whatever the caller supplied and is not checked
    /// against DataType.
    /// </summary>
    private object m_value;

    /// <summary>
    /// Create and initialize the XLSAutofilterDOPER object
    /// </summary>
    /// <param name="adatatype">the type of the operand (vt...)</param>
    /// <param name="argbitsgn">the sign of the comparison (sgn...)</param>
    /// <param name="avalue">the comparison value</param>
    public XLSAutofilterDOPER(byte adatatype, byte argbitsgn, object avalue)
    {
      m_datatype = adatatype;
      m_grbitsgn = argbitsgn;
      m_value = avalue;
    }

    /// <summary>
    /// Gets the type of the operand
    /// </summary>
    public byte DataType
    {
      get { return m_datatype; }
    }

    /// <summary>
    /// Gets the sign of the comparison
    /// </summary>
    public byte grbitSgn
    {
      get { return m_grbitsgn; }
    }


    /// <summary>
    /// Gets or sets the comparison value
    /// </summary>
    public object Value
    {
      get { return m_value; }
      // Only the value can be replaced after construction. The type and sign stay fixed, so a new
      // value should match the existing DataType.
      set { m_value = value; }
    }
  }
}
